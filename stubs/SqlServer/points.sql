-- A point table as TMSQLLayer reads it (FtrID int; Latitude, Longitude float; the rest text), with
-- a few points in downtown Chicago. Icon names a file in the layer's icon folder; Color is a .NET
-- colour name. TMSQLLayer.GetFtr reads no NULLs. Text sorts without regard to case, as in SQL
-- Server's default collation.
--   sqlite3 points.db < points.sql
CREATE TABLE [Points] (
  FtrID INTEGER PRIMARY KEY,
  Label TEXT COLLATE NOCASE NOT NULL,
  Latitude REAL NOT NULL,
  Longitude REAL NOT NULL,
  Description TEXT COLLATE NOCASE NOT NULL,
  Icon TEXT NOT NULL,
  Color TEXT NOT NULL
);
INSERT INTO [Points] VALUES (1, 'Engine 5', 41.8800, -87.6300, 'Fire station', 'fire.bmp', 'Red');
INSERT INTO [Points] VALUES (2, 'Medic 1', 41.8845, -87.6270, 'Ambulance', 'medic.bmp', 'Blue');
INSERT INTO [Points] VALUES (3, 'Engine 13', 41.8790, -87.6360, 'Fire station', 'fire.bmp', 'Red');
INSERT INTO [Points] VALUES (4, 'Police 1st District', 41.8740, -87.6280, 'Police station', 'police.bmp', 'Green');
INSERT INTO [Points] VALUES (5, 'Hydrant test', 41.8820, -87.6240, 'Hydrant, drawn without an icon', '', 'Yellow');
