-- System: the ratings SystemDatabase reads (SystemData, Vibrator, Amplifier, TestData). Ids agree
-- with Eval.cfg; each Description equals the Model of the same id there. Only INTEGER, REAL and
-- TEXT: the DataRow readers return 0 for other types. Rebuild with: python3 build.py
-- Units as the code uses them: forces in kgf (compared with g x kg), accelerations in g,
-- displacements in mm peak to peak, vibrator and system velocities in m/s, test velocity in mm/s,
-- masses in kg, volts, amps, ohms and kVA.

-- Catalogue amplifiers. TotalKVA is the catalogue rating (one module of a modular amplifier);
-- Amplifier scales the amps with the installed kVA and the volts with the tap over MaxOutputVolts.
CREATE TABLE Amplifier (AmplifierId INTEGER PRIMARY KEY, Description TEXT, MaxOutputVolts REAL,
    TotalKVA REAL, MaxSineAmps REAL, MaxRandomAmps REAL, MaxShockAmps REAL, SineRefAmpl REAL,
    RandRefAmpl2Ohm REAL, RandRefAmpl3Ohm REAL, RegulationSlope REAL, MinImpedance REAL,
    Modular INTEGER);
INSERT INTO Amplifier VALUES (1, 'Tremola TA-40', 100, 40, 400, 400, 800, 90, 80, 70, 0.02, 0.25, 0);
INSERT INTO Amplifier VALUES (2, 'Tremola TA-M40', 200, 40, 200, 200, 400, 180, 160, 140, 0.04, 1.0, 1);

CREATE TABLE Test (TestId INTEGER PRIMARY KEY, TableName TEXT, Mass REAL, Displacement REAL,
    Velocity REAL, Acceleration REAL);
INSERT INTO Test VALUES (1, 'TV36', 25, 51, 2000, 70);
INSERT INTO Test VALUES (2, 'TV120', 90, 76, 1800, 60);

-- ShockForceGradient and ShockForceIntercept give the shock force factor (N/A) over the field
-- level; zero means the vibrator has no shock coils.
CREATE TABLE Vibrator (VibratorId INTEGER PRIMARY KEY, TestId INTEGER, Description TEXT,
    ArmatureMass REAL, ArmatureDiameter REAL, ArmatureResonance REAL, SineDisplacement REAL,
    MaxPayLoad REAL, BodyMass REAL, FullFieldVelocity REAL, LowFieldVelocity REAL, ShockForce REAL,
    ShockAcceleration REAL, ShockDisplacement REAL, ShockVelocityFactor REAL, ShockForceFactor REAL,
    ShockMidBandMinZ REAL, ShockArmatureAmps REAL, RandomArmatureAmps REAL, ShockForceGradient REAL,
    ShockForceIntercept REAL);
INSERT INTO Vibrator VALUES (1, 1, 'Tremola TV-36', 25, 440, 2700, 51, 600, 2200, 2.0, 2.5, 7340,
    100, 51, 2.5, 40, 0.2, 1400, 500, 0, 0);
INSERT INTO Vibrator VALUES (2, 2, 'Tremola TV-120', 90, 640, 2000, 76, 2000, 8500, 1.8, 2.0, 24480,
    80, 76, 2.0, 60, 0.15, 4000, 1800, 20, 32.1);

-- System 1 is direct coupled (its taps equal the amplifier's 100 V output); system 2 is
-- transformer coupled (taps below the amplifier's 200 V) with three 40 kVA modules installed.
CREATE TABLE System (SystemId INTEGER PRIMARY KEY, AmplifierId INTEGER, VibratorId INTEGER,
    Description TEXT, ContinuousKVA REAL, ShockKVA REAL, SineTapVolts REAL, RandomTapVolts REAL,
    ShockTapVolts REAL, SineForce REAL, SineAcceleration REAL, SineVelocity REAL, RandomForce REAL,
    RandomAcceleration REAL, RandomVelocity REAL, ShockForce REAL, PowerRequirements REAL);
INSERT INTO System VALUES (1, 1, 1, 'Tremola TS-36', 40, 40, 100, 100, 100, 3670, 100, 2.0, 3570,
    70, 2.0, 7340, 60);
INSERT INTO System VALUES (2, 2, 2, 'Tremola TS-120', 120, 160, 100, 120, 160, 12240, 100, 1.8, 12000,
    60, 1.8, 24480, 180);
