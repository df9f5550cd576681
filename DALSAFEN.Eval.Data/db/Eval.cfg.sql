-- Eval.cfg: the catalogue CommonQueries reads (model lists and ids, the database version and the
-- vibrators' frequency tables). Ids agree with the System file; each Model equals the Description
-- of the same id there. Only INTEGER, REAL and TEXT: the DataRow readers return 0 for other types.
-- Rebuild with: python3 build.py

CREATE TABLE Applications (Id INTEGER PRIMARY KEY, Name TEXT, Version TEXT);
INSERT INTO Applications VALUES (1, 'Eval', '1.0.0');

CREATE TABLE Vibrators (Id INTEGER PRIMARY KEY, Model TEXT, FreqTable TEXT);
INSERT INTO Vibrators VALUES (1, 'Tremola TV-36', 'TV36');
INSERT INTO Vibrators VALUES (2, 'Tremola TV-120', 'TV120');

CREATE TABLE Amplifiers (Id INTEGER PRIMARY KEY, Model TEXT);
INSERT INTO Amplifiers VALUES (1, 'Tremola TA-40');
INSERT INTO Amplifiers VALUES (2, 'Tremola TA-M40');

CREATE TABLE Systems (Id INTEGER PRIMARY KEY, Model TEXT);
INSERT INTO Systems VALUES (1, 'Tremola TS-36');
INSERT INTO Systems VALUES (2, 'Tremola TS-120');

CREATE TABLE VibratorAmplifierSets (VibratorId INTEGER, AmplifierId INTEGER);
INSERT INTO VibratorAmplifierSets VALUES (1, 1);
INSERT INTO VibratorAmplifierSets VALUES (2, 2);

-- Frequency tables, named by Vibrators.FreqTable and the System file's Test.TableName: the
-- vibrator's test at its test load, frequency in Hz rising, with the volts and amps it took.
CREATE TABLE TV36 (Frequency REAL, TV36_Volts REAL, TV36_Amps REAL);
INSERT INTO TV36 VALUES (5, 8, 150);
INSERT INTO TV36 VALUES (10, 14, 210);
INSERT INTO TV36 VALUES (20, 26, 330);
INSERT INTO TV36 VALUES (50, 48, 420);
INSERT INTO TV36 VALUES (100, 52, 400);
INSERT INTO TV36 VALUES (200, 47, 390);
INSERT INTO TV36 VALUES (500, 55, 380);
INSERT INTO TV36 VALUES (1000, 68, 410);
INSERT INTO TV36 VALUES (2000, 85, 450);

CREATE TABLE TV120 (Frequency REAL, TV120_Volts REAL, TV120_Amps REAL);
INSERT INTO TV120 VALUES (5, 10, 450);
INSERT INTO TV120 VALUES (10, 17, 620);
INSERT INTO TV120 VALUES (20, 30, 880);
INSERT INTO TV120 VALUES (50, 58, 1100);
INSERT INTO TV120 VALUES (100, 64, 1060);
INSERT INTO TV120 VALUES (200, 60, 1020);
INSERT INTO TV120 VALUES (500, 66, 1000);
INSERT INTO TV120 VALUES (1000, 78, 1050);
INSERT INTO TV120 VALUES (2000, 92, 1150);
