-- Stand-in for the HexMF database's data: the schema HexMFConnector reads and a few sample
-- probes with their tips. Make the database with: sqlite3 hexmf.db < stubs/hexmf/hexmf.sql
CREATE TABLE Probe (Id INTEGER PRIMARY KEY, AssemblyName TEXT);
CREATE TABLE Tip (ProbeId INTEGER NOT NULL REFERENCES Probe(Id), Name TEXT NOT NULL, Number INTEGER NOT NULL);

INSERT INTO Probe (Id, AssemblyName) VALUES (1, 'TP20_STAR'), (2, 'TESASTAR_M'), (3, 'SP25_2X50');
INSERT INTO Tip (ProbeId, Name, Number) VALUES
  (1, 'T1', 1), (1, 'T2', 2), (1, 'T3', 3), (1, 'T4', 4), (1, 'T5', 5),
  (2, 'T1A0B0', 1), (2, 'T2A90B0', 2), (2, 'T3A90B90', 3),
  (3, 'T1', 1), (3, 'T2', 2);
