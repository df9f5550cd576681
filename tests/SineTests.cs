using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Sine.Data;
using DALSAFEN.Eval.Sine.ViewModels;
using Xunit;

// The sine module through SineViewModel and SineProfileViewModel on the shipped system
// 'Tremola TS-36' (TV-36 vibrator: 25 kg armature, 2200 kg body, 600 kg payload, 51 mm stroke;
// sine ratings 3670 kgf, 100 gn, 2.0 m/s), with WPF absent.
public class SineTests
{
    private const string System36 = "Tremola TS-36";
    private const double Gn = 9.80665;

    // The tab's view model, with the protected methods its commands run.
    private class Sine : SineViewModel
    {
        public SineProfileViewModel Profile { get { return (SineProfileViewModel)ProfileViewModel; } }
        public SystemData System { get { return SystemData; } }
        public void Select(string system) { DoSelectSystem(system); }
        public void Recalculate() { DoReCalculate(); }
        public void SetUnitsTo(string unit) { DoSetUnits(unit); }
        public void Save() { DoSaveProject(); }
        public void Open(string path) { DoOpenProject(path); }

        // What the maximum user load search asks of each trial mass.
        public bool Exceeds(double fraction)
        {
            CheckSystemLimits(fraction);
            return LimitExceeded;
        }
    }

    private class Reports : SineReportsViewModel
    {
        public Reports(Sine sine) : base(sine, sine.System) { }

        public string Text(int tab)
        {
            SelectedIndex = tab;
            return GetReportText();
        }
    }

    private static void Run(SineProfileViewModel profile, string method)
    {
        TestSupport.Run(profile, method);
    }

    // A refused profile shows an error message.
    private static void AssertRefused(SineProfileViewModel profile)
    {
        TestSupport.AssertReachesWpf("PresentationFramework", () => Run(profile, "DoCalculate"));
        Assert.False(profile.ProfileValid);
    }

    // The TS-36 with an example profile accepted in the profile dialog (OK runs DoCloseView) and taken
    // over as DoDefineProfile does once the dialog has closed.
    private static Sine Evaluated(string example = "DoExampleProfile1", double userLoad = 0.0)
    {
        var sine = new Sine();
        sine.Select(System36);
        sine.UserLoad = userLoad;
        Run(sine.Profile, example);
        Run(sine.Profile, "DoCloseView");
        sine.ProfileValid = sine.Profile.ProfileValid;
        sine.Recalculate();
        return sine;
    }

    private static void SetRows(SineProfileViewModel profile, params ProfileData[] rows)
    {
        profile.ProfileData.Clear();
        foreach (var row in rows)
            profile.ProfileData.Add(row);
    }

    // ---- what the tab does ----

    [Fact]
    public void SineProfileIsDefinedWithBlankFrequenciesWorkedOutAndEvaluatedAgainstTheSystem()
    {
        var sine = Evaluated();
        var profile = sine.Profile;

        Assert.True(sine.SystemValid && sine.ProfileValid);
        // 10 mm pk-pk from 5 Hz, 0.5 m/s, then 10 gn to 2000 Hz: the blank frequencies are where the
        // limits meet, v = pi f d and a = 2 pi f v.
        Assert.Equal(new[] { 5.0, 15.915494, 31.215536, 2000.0 }, profile.ProfileData.Select(r => Math.Round(r.Frequency, 6)));
        Assert.Equal("[5-2000]", profile.FrequencyBand);
        Assert.Equal(10.0, profile.Displacement, 6);
        Assert.Equal(0.5, profile.Velocity, 6);
        Assert.Equal(10.0, profile.Acceleration, 6);

        // Force is the peak acceleration on the armature; the isolated trunnion adds the body motion.
        Assert.Equal(250.0, sine.TotalForce, 6);
        Assert.Equal(10.0 * (1.0 + 25.0 / 2200.0), sine.TotalDisplacement, 9);
        Assert.Equal(10.0, sine.AccelerationPercent);
        Assert.Equal(6.8, sine.ForcePercent);
        Assert.Equal(25.0, sine.VelocityPercent);
        Assert.Equal(19.6, sine.DisplacementPercent);
        Assert.Null(sine.ErrorMessage);
    }

    [Fact]
    public void UserLoadAddsToTheMovingMassAndTheMaximumSearchTestsItAgainstTheLimits()
    {
        var sine = Evaluated();

        // DefineUserLoad takes the mass dialog's total and recalculates.
        sine.UserLoad = 100.0;
        sine.Recalculate();
        Assert.Equal(10.0 * 125.0, sine.TotalForce, 6);
        Assert.Equal(10.0 * (1.0 + 125.0 / 2200.0), sine.TotalDisplacement, 9);

        // At 80 % force runs out first: 0.8 x 3670 kgf / 10 gn - 25 kg = 268.6 kg.
        sine.UserLoad = 268.5;
        Assert.False(sine.Exceeds(0.8));
        sine.UserLoad = 268.7;
        Assert.True(sine.Exceeds(0.8));

        sine.UserLoad = 650.0;
        sine.Recalculate();
        Assert.Equal("Maximum PayLoad for Tremola TV-36 is 600", sine.ErrorMessage);
    }

    [Fact]
    public void ReportsGiveTheResultDetailsAndSystemEvaluationOfTheEvaluatedSystem()
    {
        var sine = Evaluated(userLoad: 50.0);
        var reports = new Reports(sine);

        Assert.Equal(4, reports.SelectedIndex);
        Assert.Contains("Tremola TV-36", reports.Text(4));
        Assert.Equal(sine.TotalForce, reports.SystemEvaluation.RequiredForce);
        Assert.Equal(sine.DisplacementPercent, reports.SystemEvaluation.DisplacementPercent);

        string details = reports.Text(1);
        Assert.StartsWith("VIBRATOR:   \tTremola TV-36\nAMPLIFIER:   \tTremola TA-40 (40 KVA max)\nTrunnion Type:\tIsolated, 50 kg PAYLOAD\nDirect Coupled\n", details);
        Assert.Contains("Frequency Band:\t[5-2000]", details);
        Assert.Contains("Force:       \tkgf, Req'd = 750, Avail = 3670", details);

        // The other tabs have no text to save, copy or export.
        Assert.Equal(string.Empty, reports.Text(2));
        Assert.False(reports.CanStoreReport);
        Assert.Equal(51.0, reports.VibratorDetails.SineDisplacement);
    }

    [Fact]
    public void ProfileFileIsSavedAndReopened()
    {
        var profile = Evaluated().Profile;
        XElement xml = profile.ToXml();
        Assert.Equal("Profile", xml.Name.LocalName);

        var reopened = new SineProfileViewModel(profile.Units);
        reopened.FromXml(XElement.Parse(xml.ToString()));

        Assert.True(reopened.ProfileValid);
        Assert.Equal(profile.Description, reopened.Description);
        Assert.Equal("[5-2000]", reopened.FrequencyBand);
        Assert.Equal(profile.ProfileData.Select(r => (r.Frequency, r.Acceleration, r.Velocity, r.Displacement)),
            reopened.ProfileData.Select(r => (r.Frequency, r.Acceleration, r.Velocity, r.Displacement)));
        Assert.Equal(profile.Displacement, reopened.Displacement);
    }

    [Fact]
    public void ProjectFileIsSavedAndReopened()
    {
        var sine = Evaluated("DoExampleProfile2", userLoad: 50.0);
        sine.IsIsolatedTrunnion = false;
        sine.Recalculate();
        string path = Path.Combine(Path.GetTempPath(), "sine-" + Guid.NewGuid() + ".vto");
        try
        {
            sine.ProjectFileName = path;
            sine.Save();
            Assert.Equal("Sine", XDocument.Load(path).Root.Name.LocalName);

            var reopened = new Sine();
            reopened.Open(path);

            Assert.Equal(path, reopened.ProjectFileName);
            Assert.Equal(System36, reopened.SystemDescription);
            Assert.True(reopened.SystemValid && reopened.ProfileValid);
            Assert.True(reopened.Units.IsUnitImperial);
            Assert.Equal(50.0, reopened.UserLoad);
            Assert.False(reopened.IsIsolatedTrunnion);
            Assert.Equal(sine.Profile.ProfileData.Select(r => r.Frequency), reopened.Profile.ProfileData.Select(r => r.Frequency));
            Assert.Equal(sine.TotalDisplacement, reopened.TotalDisplacement, 9);
            Assert.Equal(sine.ForcePercent, reopened.ForcePercent);
        }
        finally
        {
            File.Delete(path);
        }
    }

    // ---- the calculations and checks beneath it ----

    // A blank frequency is where the previous row's limit meets this row's, in either order: for a
    // pk-pk displacement d (mm), velocity v (m/s) and acceleration a (gn), v = pi f d and a = 2 pi f v.
    [Theory]
    [InlineData("d", 10.0, "v", 0.5, 15.915494)]
    [InlineData("v", 0.5, "d", 10.0, 15.915494)]
    [InlineData("d", 10.0, "a", 10.0, 22.289251)]
    [InlineData("a", 10.0, "d", 10.0, 22.289251)]
    [InlineData("v", 0.5, "a", 10.0, 31.215536)]
    [InlineData("a", 10.0, "v", 0.5, 31.215536)]
    public void CrossoverFrequencyIsWhereTheNeighbouringLimitsMeet(string first, double firstValue, string second, double secondValue, double crossover)
    {
        var profile = Evaluated().Profile;
        Func<double, string, double, ProfileData> row = (f, kind, x) =>
            new ProfileData(f, kind == "a" ? x : 0.0, kind == "v" ? x : 0.0, kind == "d" ? x : 0.0);
        SetRows(profile, row(5.0, first, firstValue), row(0.0, second, secondValue), new ProfileData(3000.0, 50.0, 0.0, 0.0));

        Run(profile, "DoCalculate");

        Assert.True(profile.ProfileValid);
        Assert.Equal(crossover, profile.ProfileData[1].Frequency, 6);
    }

    // The imperial example gives its limits in inches pk-pk and gn.
    [Fact]
    public void ImperialCrossoversConvertInchesToMillimetres()
    {
        var profile = Evaluated("DoExampleProfile2").Profile;

        Assert.True(profile.Units.IsUnitImperial);
        Assert.Equal(new[] { 5.0, 13.98552, 32.964186, 52.120955, 500.0 }, profile.ProfileData.Select(r => Math.Round(r.Frequency, 6)));
        Assert.Equal(0.2, profile.Displacement, 9);
    }

    // A profile needs rows, a first frequency, a value in every row and frequencies that rise.
    [Theory]
    [InlineData("no rows")]
    [InlineData("no first frequency")]
    [InlineData("row without a value")]
    [InlineData("falling frequency")]
    [InlineData("no crossover between two accelerations")]
    [InlineData("crossover below the previous row")]
    public void ProfileIsRefusedWhenItBreaksARule(string fault)
    {
        var profile = Evaluated().Profile;
        switch (fault)
        {
            case "no rows": profile.ProfileData.Clear(); break;
            case "no first frequency": profile.ProfileData[0].Frequency = 0.0; break;
            case "row without a value": profile.ProfileData.Insert(1, new ProfileData(10.0, 0.0, 0.0, 0.0)); break;
            case "falling frequency": SetRows(profile, new ProfileData(50.0, 1.0, 0.0, 0.0), new ProfileData(20.0, 1.0, 0.0, 0.0)); break;
            case "no crossover between two accelerations": SetRows(profile, new ProfileData(5.0, 1.0, 0.0, 0.0), new ProfileData(0.0, 2.0, 0.0, 0.0)); break;
            case "crossover below the previous row": SetRows(profile, new ProfileData(100.0, 0.0, 0.0, 10.0), new ProfileData(0.0, 0.0, 0.5, 0.0)); break;
        }
        AssertRefused(profile);
    }

    // A unit switch converts the entered rows, so the same profile gives the same percentages.
    [Fact]
    public void UnitSwitchConvertsTheRowsAndKeepsThePercentages()
    {
        var sine = Evaluated();
        var profile = sine.Profile;
        double forcePercent = sine.ForcePercent, displacementPercent = sine.DisplacementPercent;

        sine.SetUnitsTo("imperial");
        Assert.Equal(10.0 / 25.4, profile.ProfileData[0].Displacement, 9);
        Assert.Equal(0.5 / 0.0254, profile.ProfileData[1].Velocity, 9);
        Assert.Equal(10.0 / 25.4, profile.Displacement, 6);
        Assert.Equal(displacementPercent, sine.DisplacementPercent);

        sine.SetUnitsTo("metric");
        Assert.Equal(10.0 * Gn, profile.ProfileData[2].Acceleration, 9);
        Assert.Equal(10.0, profile.ProfileData[0].Displacement, 9);
        Assert.Equal(10.0 * Gn, sine.TotalAcceleration, 6);
        Assert.Equal(forcePercent, sine.ForcePercent);

        sine.SetUnitsTo("kN");
        Assert.Equal(250.0 * Gn / 1000.0, sine.TotalForce, 1e-9);
        Assert.Equal(forcePercent, sine.ForcePercent);
    }

    // Showing all values lists every quantity of every row; turning it off restores the rows entered.
    [Fact]
    public void ShowAllValuesExpandsTheRowsAndRestoresThem()
    {
        var profile = Evaluated().Profile;

        profile.ShowAllValues = true;
        Run(profile, "DoToggleShowAll");
        Assert.Equal(Math.Round(2.0 * Math.PI * Math.PI * 25.0 * 10.0 / 1000.0 / Gn, 8), profile.ProfileData[0].Acceleration);
        Assert.Equal(Math.Round(Math.PI * 5.0 * 10.0 / 1000.0, 8), profile.ProfileData[0].Velocity);

        profile.ShowAllValues = false;
        Run(profile, "DoToggleShowAll");
        Assert.Equal(new[] { 0.0, 0.0, 0.0 }, new[] { profile.ProfileData[0].Acceleration, profile.ProfileData[0].Velocity, profile.ProfileData[1].Displacement });
        Assert.Equal(10.0, profile.ProfileData[0].Displacement);

        // An example chosen while all values show, then OK, keeps the example's rows.
        profile.ShowAllValues = true;
        Run(profile, "DoToggleShowAll");
        Run(profile, "DoExampleProfile2");
        Run(profile, "DoCloseView");
        Assert.Equal(new[] { 0.2, 0.0, 0.036, 0.0, 0.0 }, profile.ProfileData.Select(row => row.Displacement));

        // A unit switch while all values show converts the rows kept for turning it off as well.
        profile.ShowAllValues = true;
        Run(profile, "DoToggleShowAll");
        profile.Units.SetToMetric();
        profile.ShowAllValues = false;
        Run(profile, "DoToggleShowAll");
        Assert.Equal(0.2 * 25.4, profile.ProfileData[0].Displacement, 9);
    }

    // A row holds one amplitude: entering one clears the other two.
    [Fact]
    public void RowKeepsOnlyTheAmplitudeLastEntered()
    {
        var row = new ProfileData(10.0, 5.0, 0.0, 0.0);
        row.Velocity = 0.3;
        Assert.Equal((0.0, 0.3, 0.0), (row.Acceleration, row.Velocity, row.Displacement));
        row.Displacement = 2.0;
        Assert.Equal((0.0, 0.0, 2.0), (row.Acceleration, row.Velocity, row.Displacement));
    }

    // The result details warn of a payload above the vibrator's limit and of any figure above 80 %.
    [Theory]
    [InlineData(50.0, null)]
    [InlineData(300.0, "Is Velocity or Force or Acceleration or Displacement % > 80%, you may experience distortion.")]
    [InlineData(700.0, "Maximum Payload for Tremola TV-36 is 600\nIs Velocity or Force or Acceleration or Displacement % > 80%, you may experience distortion.")]
    public void ResultDetailsWarnOfPayloadAndDistortion(double userLoad, string warning)
    {
        var reports = new Reports(Evaluated(userLoad: userLoad));
        Assert.Equal(warning, reports.ResultDetails.ErrorMessage);
    }

    // Rows are written in the current culture and read back in either decimal mark.
    [Theory]
    [InlineData("en-US")]
    [InlineData("de-DE")]
    public void ProfileRowsReadBackInTheCultureTheyWereWritten(string culture)
    {
        var profile = Evaluated().Profile;
        var saved = CultureInfo.CurrentCulture;
        XElement xml;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(culture);
            xml = profile.ToXml();
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }
        var reopened = new SineProfileViewModel(profile.Units);
        reopened.FromXml(xml);
        Assert.Equal(profile.ProfileData.Select(r => r.Frequency), reopened.ProfileData.Select(r => r.Frequency));
        Assert.True(reopened.ProfileValid);
    }
}
