-- Stand-in for the Welririx platform: the sign-in stand-in's schema (users, employees, rights, access paths).
DROP SCHEMA IF EXISTS welririx CASCADE;
CREATE SCHEMA welririx;
CREATE TABLE welririx.employee (employeeid varchar(20) PRIMARY KEY, name varchar(100) NOT NULL);
CREATE TABLE welririx.users (username varchar(40) PRIMARY KEY, employeeid varchar(20) NOT NULL REFERENCES welririx.employee);
CREATE TABLE welririx.userright (username varchar(40) REFERENCES welririx.users, rightno integer, PRIMARY KEY (username, rightno));
CREATE TABLE welririx.useraccess (username varchar(40) REFERENCES welririx.users, path varchar(200), PRIMARY KEY (username, path));
