using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Shock.Data;
using DALSAFEN.Eval.Shock.ViewModels;
using Xunit;

// The shock module through ShockViewModel, ShockReportsViewModel and ShockMatrixViewModel on the
// shipped system 'Tremola TS-120' (TV-120 vibrator: 90 kg armature, 8500 kg body, 2000 kg payload, shock
// coils with a force factor of 20 ln(field) - 32.1, 0.15 ohm minimum impedance; TA-M40 amplifier at a
// 160 V shock tap: 160 V and 2000 A), with WPF absent.
public class ShockTests
{
    private const string System120 = "Tremola TS-120";
    private const double G = 9.80665;

    // The tab's view model, with the protected methods its commands run.
    private class Shock : ShockViewModel
    {
        public SystemData System { get { return SystemData; } }
        public void Select(string system) { DoSelectSystem(system); }
        public void Define() { DoDefineProfile(); }
        public void Optimise() { DoOptimalField(); }
        public void Recalculate() { DoReCalculate(); }
        public void Unit(string unit) { DoSetUnits(unit); }
        public void Save() { DoSaveProject(); }
        public void Open(string path) { DoOpenProject(path); }

        // What the maximum user load and maximum acceleration searches ask of each trial.
        public bool Exceeds(double fraction)
        {
            CheckSystemLimits(fraction);
            return LimitExceeded;
        }
    }

    private class Reports : ShockReportsViewModel
    {
        public Reports(Shock shock) : base(shock, shock.System) { }

        public string Text(int tab)
        {
            SelectedIndex = tab;
            return GetReportText();
        }
    }

    // A pulse defined on a selected system, as the pulse fields and the Define Pulse button do.
    private static Shock Evaluated(double acceleration = 40, double duration = 11, double prePost = 10,
        MainPulse main = MainPulse.HalfSine, PrePostPulse prePostPulse = PrePostPulse.Square, string system = System120)
    {
        var shock = new Shock();
        shock.Select(system);
        shock.TotalAcceleration = acceleration;
        shock.PulseDuration = duration;
        shock.PrePostPercent = prePost;
        shock.MainPulse = main;
        shock.PrePostPulse = prePostPulse;
        shock.Define();
        return shock;
    }

    // The matrix constructor ends by running the tab's ReCalculate command (CommandManager, WPF): it is run
    // on an allocated matrix so that what it built before that stays observable.
    private static ShockMatrixViewModel Matrix(Shock shock)
    {
        var matrix = (ShockMatrixViewModel)RuntimeHelpers.GetUninitializedObject(typeof(ShockMatrixViewModel));
        var constructor = typeof(ShockMatrixViewModel).GetConstructor(new[] { typeof(ShockViewModel) });
        TestSupport.AssertReachesWpf("PresentationCore", () => constructor.Invoke(matrix, new object[] { shock }));
        return matrix;
    }

    // ---- what the tab does ----

    [Fact]
    public void ShockPulseIsDefinedAndEvaluatedAgainstTheSystem()
    {
        var shock = Evaluated();

        Assert.True(shock.SystemValid && shock.ProfileValid);
        Assert.Null(shock.ErrorMessage);
        // Half sine: velocity A g T / pi; the 10 % square pre/post pulse carries that momentum at a tenth of A.
        double velocity = 40 * G * 0.011 / Math.PI;
        double prePost = velocity / (40 * G * 0.1);
        Assert.Equal(velocity, shock.TotalVelocity, 9);
        Assert.Equal(prePost * 1000, shock.PrePulseDuration, 9);
        double stroke = (velocity * velocity / (40 * G) + prePost * velocity / 2) * 1000;
        Assert.Equal(stroke * (1 + 90.0 / 8500), shock.TotalDisplacement, 9);
        Assert.Equal(40 * 90.0, shock.TotalForce, 9);
        Assert.Equal(3600 * G / (20 * Math.Log(100) - 32.1), shock.TotalCurrent, 9);
        Assert.Equal(50.0, shock.AccelerationPercent);
        Assert.Equal(Math.Round(velocity / 4.5 * 100, 1), shock.VelocityPercent);
        Assert.Equal(Math.Round(shock.TotalDisplacement / (76 * (1 + 90.0 / 8500)) * 100, 1), shock.DisplacementPercent);
        Assert.Equal(Math.Round(shock.TotalVoltage / 160 * 100, 1), shock.VoltagePercent);
        Assert.Equal(Math.Round(shock.TotalCurrent / 2000 * 100, 1), shock.CurrentPercent);
        Assert.StartsWith("Displacement: " + shock.TotalDisplacement, shock.Description);

        // The Pre/post duration field is told when a pulse changes it.
        shock.PrePostPercent = 20;
        Assert.PropertyChanged(shock, nameof(shock.PrePulseDuration), shock.Define);
    }

    [Fact]
    public void MaximumUserLoadAndMaximumAccelerationSitAtTheLimit()
    {
        var shock = Evaluated();

        // The search the user load matrix runs (the Maximum User Load dialog's search is the shared layer's).
        shock.CalculateMaxUserLoad(80);
        double load = shock.UserLoad;
        Assert.Equal(33.575, load);
        shock.UserLoad = load - 0.1;
        Assert.False(shock.Exceeds(0.8));
        shock.UserLoad = load + 0.1;
        Assert.True(shock.Exceeds(0.8));

        // Maximum Acceleration bisects the acceleration on the same test and keeps the last that passed
        // (TS-36, 3 ms, 10 % pre/post, at 80 %).
        var hammer = Evaluated(40, 3, system: "Tremola TS-36");
        hammer.CalculateMaxAcceleration(80);
        Assert.False(hammer.Exceeds(0.8));
        hammer.TotalAcceleration += 0.1;
        Assert.True(hammer.Exceeds(0.8));

        // The search ends on the last load that passed (TS-36, 20 gn for 6 ms, at 50 %).
        var ts36 = Evaluated(20, 6, system: "Tremola TS-36");
        ts36.CalculateMaxUserLoad(50);
        Assert.False(ts36.Exceeds(0.5));

        // Velocity is held to the chosen fraction too: 30 gn for 40 ms (200 % pre/post, 60 % field) is at
        // 83.2 % of the velocity limit, with every other quantity under 80 %.
        var fast = Evaluated(30, 40, 200);
        fast.FieldLevel = 60;
        Assert.True(fast.Exceeds(0.8));
    }

    [Fact]
    public void OptimalFieldLowersTheFieldToTheLeastVoltage()
    {
        // A long pulse: the coil term outweighs the minimum impedance, so a lower field needs less voltage.
        var shock = Evaluated(20, 30, 50);
        Assert.Equal(44.7, shock.VoltagePercent);

        TestSupport.AssertReachesWpf("PresentationFramework", shock.Optimise);

        Assert.Equal(66, shock.FieldLevel);
        Assert.Equal(44.0, shock.VoltagePercent);
        double current = shock.CurrentPercent;
        shock.Recalculate();
        Assert.Equal(current, shock.CurrentPercent);

        // Without shock coils the field can't be optimised: a message, and the field stays.
        var noCoils = Evaluated(system: "Tremola TS-36");
        TestSupport.AssertReachesWpf("PresentationFramework", noCoils.Optimise);
        Assert.Equal(100, noCoils.FieldLevel);
    }

    [Fact]
    public void ReportsGiveTheResultDetailsSystemEvaluationAndVibratorResponse()
    {
        var shock = Evaluated();
        var reports = new Reports(shock);

        Assert.Equal(4, reports.SelectedIndex);
        string evaluation = reports.Text(4);
        Assert.True(reports.CanStoreReport);
        Assert.StartsWith("Vibrator Description: Tremola TV-120", evaluation);
        Assert.Contains("Amplifier Description: Tremola TA-M40, 160 KVA", evaluation);
        Assert.Contains("Transformer Coupling 0.8, 160 Volts", evaluation);
        Assert.Contains("Profile Duration: 11 ms - HalfSine - 10 % Additional - Square", evaluation);
        Assert.Contains("Percent of Maximum Voltage:" + shock.VoltagePercent, evaluation);

        string details = reports.Text(1);
        Assert.StartsWith("[Test specification]       : Tremola TV-120", details);
        Assert.Contains("TRANSFORMER RATIO : 0.8 \u2013 160.0 VOLTS OUTPUT", details);
        Assert.Contains("[TOTAL DURATION] : = 81 ms", details);
        Assert.Equal(shock.TotalCurrent, reports.ResultDetails.RequiredAmps);

        // Only those two tabs have text to save, copy or export; the vibrator tab draws the graph.
        Assert.Equal(string.Empty, reports.Text(2));
        Assert.False(reports.CanStoreReport);
        Assert.True(reports.CanDisplayPlot);
        Assert.Equal(5.0, reports.FrequencyData.First().Frequency);
        Assert.Equal(2000.0, reports.FrequencyData.Last().Frequency);
        Assert.Equal(24480.0, reports.VibratorDetails.ShockForce);
        Assert.NotNull(reports.Matrix);
    }

    [Fact]
    public void ShockMatrixTabulatesTheSearchesOverAccelerationAndDuration()
    {
        var shock = Evaluated();
        var matrix = Matrix(shock);

        Assert.Equal(new double[] { 3, 6, 9, 11, 16, 18, 21, 24, 27, 30 }, matrix.MatrixXAxis);
        Assert.Equal(Enumerable.Range(0, 20).Select(i => 100.0 - 5 * i), matrix.MatrixYAxis);
        Assert.Equal(20, matrix.MatrixData.Count);
        Assert.All(matrix.MatrixData, row => Assert.Equal(10, row.Length));
        Assert.StartsWith("Maximum UserLoad (kg)", matrix.MatrixDescription);
        // Lighter pulses carry more load; a cell is the user load search at the full system limit.
        for (int j = 0; j < 10; j++)
            for (int i = 1; i < 20; i++)
                Assert.True(matrix.MatrixData[i][j] >= matrix.MatrixData[i - 1][j]);
        var cell = Evaluated(50, 11);
        cell.CalculateMaxUserLoad(100);
        Assert.Equal(cell.UserLoad, matrix.MatrixData[10][3]);
        // The tab's pulse and load are given back.
        Assert.Equal(40, shock.TotalAcceleration);
        Assert.Equal(11, shock.PulseDuration);
        Assert.Equal(0, shock.UserLoad);

        TestSupport.AssertReachesWpf("PresentationCore", () => matrix.MatrixType = ShockMatrixViewModel.ShockMatrixType.Velocity);
        Assert.StartsWith("Velocity (m/s)", matrix.MatrixDescription);
        Assert.Equal(50 * G * 0.011 / Math.PI, matrix.MatrixData[10][3], 9);
        // 100 gn for 30 ms is 9.4 m/s, over the 4.5 m/s limit: shown as 0.
        Assert.Equal(0, matrix.MatrixData[0][9]);
    }

    [Fact]
    public void ProjectFileIsSavedAndReopened()
    {
        var shock = Evaluated(30, 6, 20, MainPulse.TerminalPeakSawtooth, PrePostPulse.HalfSine);
        shock.UserLoad = 25;
        shock.IsIsolatedTrunnion = false;
        shock.FieldLevel = 80;
        shock.Recalculate();
        string path = Path.Combine(Path.GetTempPath(), "shock-" + Guid.NewGuid() + ".vcs");
        try
        {
            shock.ProjectFileName = path;
            shock.Save();
            var root = XDocument.Load(path).Root;
            Assert.Equal("Shock", root.Name.LocalName);
            Assert.Equal("TerminalPeakSawtooth", root.Element("Profile").Attribute("MainPulse").Value);
            Assert.Equal("HalfSine", root.Element("Profile").Attribute("PrePostPulse").Value);

            var reopened = new Shock();
            reopened.Open(path);

            Assert.Equal(System120, reopened.SystemDescription);
            Assert.True(reopened.SystemValid && reopened.ProfileValid);
            Assert.Equal(30, reopened.TotalAcceleration);
            Assert.Equal(6, reopened.PulseDuration);
            Assert.Equal(20, reopened.PrePostPercent);
            Assert.Equal(MainPulse.TerminalPeakSawtooth, reopened.MainPulse);
            Assert.Equal(PrePostPulse.HalfSine, reopened.PrePostPulse);
            Assert.Equal(25, reopened.UserLoad);
            Assert.Equal(80, reopened.FieldLevel);
            Assert.False(reopened.IsIsolatedTrunnion);
            Assert.Equal(shock.TotalDisplacement, reopened.TotalDisplacement, 9);
            Assert.Equal(shock.VoltagePercent, reopened.VoltagePercent);

            // An open that fails shows a message (WPF) and then gives the tab back the profile's pulse: the
            // tab's own, though never saved.
            var unsaved = Evaluated();
            TestSupport.AssertReachesWpf("PresentationFramework", () => unsaved.Open(path + ".missing"));
            var profile = (ShockProfileViewModel)unsaved.ProfileViewModel;
            Assert.Equal(new[] { 40, 11, 10.0 }, new[] { profile.TotalAcceleration, profile.PulseDuration, profile.PrePostPercent });
        }
        finally
        {
            File.Delete(path);
        }
    }

    // ---- the calculations and checks beneath it ----

    [Theory]
    [InlineData(0.5, 11, 10)]
    [InlineData(40, 0, 10)]
    [InlineData(40, 11, 0)]
    public void PulseBelowOneInAnyValueIsInvalidAndClearsThePercentages(double acceleration, double duration, double prePost)
    {
        var shock = Evaluated();
        shock.TotalAcceleration = acceleration;
        shock.PulseDuration = duration;
        shock.PrePostPercent = prePost;
        shock.Define();

        Assert.False(shock.ProfileValid);
        Assert.Equal(0, shock.AccelerationPercent);
        Assert.Equal(0, shock.VoltagePercent);
    }

    [Theory]
    [InlineData(MainPulse.HalfSine, PrePostPulse.Square, Math.PI, 1.0)]
    [InlineData(MainPulse.TerminalPeakSawtooth, PrePostPulse.Square, 4.0, 1.0)]
    [InlineData(MainPulse.HalfSine, PrePostPulse.HalfSine, Math.PI, Math.PI / 2)]
    public void PulseShapesSetTheVelocityAndThePrePostDuration(MainPulse main, PrePostPulse prePostPulse, double divisor, double prePostFactor)
    {
        var shock = Evaluated(main: main, prePostPulse: prePostPulse);

        double velocity = 40 * G * 0.011 / divisor;
        Assert.Equal(velocity, shock.TotalVelocity, 9);
        Assert.Equal(prePostFactor * velocity / (40 * G * 0.1) * 1000, shock.PrePulseDuration, 9);
    }

    [Theory]
    [InlineData(40, 0, null)]
    [InlineData(40, 2500, "Maximum payload 2000 kg")]
    // 90 gn passes the 80 gn limit, but the amplifier voltage, checked later, is the message shown.
    [InlineData(90, 0, "Amplifier voltage exceeded 160V")]
    public void TheLastExceededLimitInCheckingOrderIsTheErrorMessage(double acceleration, double load, string message)
    {
        var shock = Evaluated(acceleration);
        shock.UserLoad = load;
        shock.Recalculate();

        Assert.Equal(message, shock.ErrorMessage);
    }

    [Fact]
    public void IsolatedTrunnionAddsTheBodyMotionToTheStroke()
    {
        var shock = Evaluated();
        double isolated = shock.TotalDisplacement;

        shock.IsIsolatedTrunnion = false;
        shock.Recalculate();

        Assert.Equal(isolated / (1 + 90.0 / 8500), shock.TotalDisplacement, 9);
    }

    [Fact]
    public void MetricUnitsShowTheAccelerationInMetresPerSecondSquared()
    {
        var shock = Evaluated();

        shock.Unit("metric");
        Assert.Equal(40 * G, shock.TotalAcceleration, 9);
        Assert.Equal(50.0, shock.AccelerationPercent);
        Assert.Equal(40 * G * 0.011 / Math.PI, shock.TotalVelocity, 9);

        shock.Unit("general");
        Assert.Equal(40, shock.TotalAcceleration, 9);
    }
}
