-- Sample data for the audits console and the tests: load after welririx.sql and inventory.sql.
INSERT INTO welririx.employee VALUES ('E100', 'Jane Smith'), ('E200', 'Bob Jones');
INSERT INTO welririx.users VALUES ('jsmith', 'E100'), ('bjones', 'E200');
INSERT INTO welririx.userright VALUES ('jsmith', 10584);
INSERT INTO welririx.useraccess VALUES ('jsmith', 'Inventory Control/Stock Area/MAIN'), ('jsmith', 'Inventory Control/Stock Area/EAST'),
    ('bjones', 'Inventory Control/Stock Area/MAIN');

INSERT INTO inventory.part VALUES ('P-100', 'Hex bolt M8', 'FAST'), ('P-200', 'Hex nut M8', 'FAST'),
    ('P-300', 'Flat washer', 'FAST'), ('P-400', 'Spur gear', 'GEAR');
-- WEST is the stock area that jsmith has no access to
INSERT INTO inventory.stkarea VALUES ('MAIN', 'Main warehouse', 0), ('EAST', 'East store', 0), ('WEST', 'West store', 0);

-- stock keys 1 to 5
INSERT INTO inventory.stkinfo (prtno, stkarea, locname, adtcritfrmla, avgcost, lastcost, stdcost) VALUES
    ('P-100', 'MAIN', 'A-01', 0, 1.25, 1.30, 1.20),
    ('P-200', 'MAIN', 'A-02', 0, 0.40, 0.45, 0.00),
    ('P-300', 'EAST', 'B-01', 0, 0.10, 0.12, 0.10),
    ('P-400', 'WEST', 'C-01', 0, 12.00, 12.50, 11.75),
    ('P-100', 'EAST', 'B-02', 0, 1.25, 1.30, 1.20);
INSERT INTO inventory.prtltsk (stkkey, qty) VALUES (1, 100), (2, 50), (3, 200), (4, 12), (5, 30);

-- audits 1 to 8, one in each status: 1 open uncounted, 2 open counted, 3 reset, 4 closed with a
-- difference, 5 cancelled, 6 posted, 7 closed in WEST, 8 closed with no difference
INSERT INTO inventory.stkadt (stkkey, stkarea, status, schdate, qtyonhand, cntqty, cmpltby, cmpltdate, cmplthrs, qtyatadttm, addedby, addeddate) VALUES
    (1, 'MAIN', 'O', '2026-12-01', 100, NULL, NULL, NULL, NULL, NULL, 'E100', '2026-12-01'),
    (2, 'MAIN', 'O', '2026-12-01', 50, 48, 'E100', '2026-12-02 10:00', 1.5, NULL, 'E100', '2026-12-01'),
    (1, 'MAIN', 'R', '2026-11-01', 100, NULL, NULL, NULL, NULL, NULL, 'E100', '2026-11-01'),
    (2, 'MAIN', 'C', '2026-11-01', 50, 45, 'E100', '2026-11-02 10:00', 2, 50, 'E100', '2026-11-01'),
    (3, 'EAST', 'X', '2026-11-01', 200, NULL, NULL, NULL, NULL, NULL, 'E100', '2026-11-01'),
    (3, 'EAST', 'P', '2026-10-01', 195, 200, 'E100', '2026-10-02 10:00', 1, 195, 'E100', '2026-10-01'),
    (4, 'WEST', 'C', '2026-11-01', 12, 10, 'E100', '2026-11-02 10:00', 1, 12, 'E100', '2026-11-01'),
    (5, 'EAST', 'C', '2026-11-01', 30, 30, 'E100', '2026-11-02 10:00', 1, 30, 'E100', '2026-11-01');
INSERT INTO inventory.adjtrn (adtno, stkkey, qty, unitcost, trndate) VALUES (6, 3, 5, 0.10, '2026-10-03 09:00');
UPDATE inventory.stkadt SET adjtrnno = 2 WHERE adtno = 6;
