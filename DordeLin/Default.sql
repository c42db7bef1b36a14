-- Default.db: products and device notifications read by DordeLin.Database.
-- Build: sqlite3 Default.db < Default.sql
-- ProductId values are the ids the program names (AppManager constants, ConetDevice catalogue,
-- ConetEnums.ProductTypes, IOLinkDevice keys). Thumbnail is relative to AppPath.PortalCachePath.
CREATE TABLE Products (
    ProductId INTEGER PRIMARY KEY,
    Name      TEXT NOT NULL,
    Thumbnail TEXT NOT NULL DEFAULT '_System/ProductImg/_dummy.png'
);
INSERT INTO Products (ProductId, Name) VALUES
    (131584,   'SC-HG1-USB'),
    (131840,   'SC-HG1-485'),
    (204800,   'HG-TC101'),
    (204801,   'HG-TC101-P'),
    (204802,   'HG-TC111'),
    (204803,   'HG-TC111-P'),
    (204804,   'HG-TC113'),
    (262912,   'PX300 (USB)'),
    (25344,    'HLG2 (IPv4)'),
    (212992,   'HLG2 (RS485)'),
    (208896,   'HLG1 (RS485)'),
    (16703488, 'IO-Link Device'),
    (16703489, 'IO-Link Port (Deactive)'),
    (16703490, 'IO-Link Port (DI)'),
    (16703491, 'IO-Link Port (DO)'),
    (16703492, 'IO-Link Port (Not Device)'),
    (16703493, 'IO-Link Port (Unknown Device)'),
    (786688,   'HG-C1030'),
    (786689,   'HG-C1050'),
    (786690,   'HG-C1100'),
    (786691,   'HG-C1200'),
    (786692,   'HG-C1400'),
    (787200,   'FX-551'),
    (790273,   'DP-101'),
    (790274,   'SC-LG2 (CEF)');

-- One row per error bit (the mask value, 1 << n) of the HL-G2 error register (ComError, 16 bits)
-- and of the HG-T controllers' error register (ComErrorState, 16 bits).
-- Type is ConetEnums.DeviceNotifyTypes: 1 = Error, 2 = Warning.
CREATE TABLE Notifications (
    ProductId   INTEGER NOT NULL,
    Bit         INTEGER NOT NULL,
    DisplayCode TEXT NOT NULL,
    Title       TEXT NOT NULL,
    Content     TEXT NOT NULL,
    Type        INTEGER NOT NULL,
    PRIMARY KEY (ProductId, Bit)
);
WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 15)
INSERT INTO Notifications
SELECT p.ProductId, 1 << n.i, printf('E%02d', n.i + 1), printf('Error %d', n.i + 1), '', 1
FROM Products p, n WHERE p.ProductId IN (25344, 212992, 204800, 204801, 204802, 204803, 204804);

-- PX (ComOperationStatus): a code that is no operation state is the unit's error code; one row per
-- code 0x0100-0x0FFF, the code as key (Bit) and shown in hex.
WITH RECURSIVE c(code) AS (SELECT 0x0100 UNION ALL SELECT code + 1 FROM c WHERE code < 0x0FFF)
INSERT INTO Notifications
SELECT 262912, c.code, printf('E%03X', c.code), printf('Error %03X', c.code), '', 1 FROM c;
