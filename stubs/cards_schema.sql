-- Stand-in schema of the card database (a Jet .mdb on Windows) as SQLite, for 003_ObroLor:
-- the table that holds the sync server's refresh token, with its google row.
CREATE TABLE SynchronizeInfoTable (SynchronizeServer TEXT PRIMARY KEY, SynchronizeRefreshToken TEXT);
INSERT INTO SynchronizeInfoTable (SynchronizeServer, SynchronizeRefreshToken) VALUES ('google', NULL);
