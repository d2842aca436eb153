#!/usr/bin/env bash
# Installs Mono and PostgreSQL from Debian's packages when missing, starts PostgreSQL, creates the
# welririx role and database, and builds everything. "setup.sh sample" also loads the schemas and
# the sample data (the tests load them themselves).
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete postgresql >/dev/null
fi
pg_ctlcluster "$(ls /etc/postgresql | sort -n | tail -1)" main start 2>/dev/null || true
sql() { su postgres -c "psql -tAc \"$1\""; }
[ "$(sql "SELECT 1 FROM pg_roles WHERE rolname = 'welririx'")" = 1 ] || sql "CREATE ROLE welririx LOGIN PASSWORD 'welririx'"
[ "$(sql "SELECT 1 FROM pg_database WHERE datname = 'welririx'")" = 1 ] || su postgres -c "createdb -O welririx welririx"
dotnet build Welririx.Audits.slnx -v q -nologo
if [ "$1" = sample ]; then
    PGPASSWORD=welririx PGOPTIONS='-c client_min_messages=warning' psql -h localhost -U welririx -d welririx -q -v ON_ERROR_STOP=1 \
        -f stubs/Welririx/welririx.sql -f src/Database/inventory.sql -f examples/AuditsConsole/sample.sql
fi
