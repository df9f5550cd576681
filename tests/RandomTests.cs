using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Random.Data;
using DALSAFEN.Eval.Random.ViewModels;
using Xunit;

// The random module through RandomViewModel and RandomProfileViewModel on the shipped systems
// 'Tremola TS-36' (TV-36: 25 kg armature, 2200 kg body, 600 kg payload, tested 5 - 2000 Hz, random
// ratings 70 gn and 3570 kgf, shock 100 gn) and 'Tremola TS-120' (TV-120, whose shock force
// coefficients allow the field to be adjusted), with WPF absent.
public class RandomTests
{
    private const string System36 = "Tremola TS-36";
    private const string System120 = "Tremola TS-120";

    // The tab's view model, with the protected methods its commands run.
    private class RandomTab : RandomViewModel
    {
        public RandomProfileViewModel Profile { get { return (RandomProfileViewModel)ProfileViewModel; } }
        public SystemData System { get { return SystemData; } }
        public void Select(string system) { DoSelectSystem(system); }
        public void Recalculate() { DoReCalculate(); }
        public void FieldChange() { DoFieldChanged(); }
        public void ToggleDevelopmentMode() { DoToggleDevelopment(); }
        public void Save() { DoSaveProject(); }
        public void Open(string path) { DoOpenProject(path); }
        public void MaxUserLoad(double fraction) { SearchMaxUserLoad(fraction); }

        // What the maximum user load search asks of each trial mass.
        public bool Exceeds(double fraction)
        {
            CheckSystemLimits(fraction);
            return LimitExceeded;
        }
    }

    private class Reports : RandomReportsViewModel
    {
        public Reports(RandomTab tab) : base(tab, tab.System) { }

        public string Text(int tab)
        {
            SelectedIndex = tab;
            return GetReportText();
        }
    }

    private static void Run(RandomProfileViewModel profile, string method)
    {
        TestSupport.Run(profile, method);
    }

    // A refused profile shows an error or warning message.
    private static void AssertRefused(RandomProfileViewModel profile, string method)
    {
        TestSupport.AssertReachesWpf("PresentationFramework", () => Run(profile, method));
        Assert.False(profile.ProfileValid);
    }

    // A system with the example profile accepted in the profile dialog (OK runs DoCloseView) and taken
    // over as DoDefineProfile does once the dialog has closed.
    private static RandomTab Evaluated(string system = System36, double userLoad = 0.0)
    {
        var tab = new RandomTab();
        tab.Select(system);
        tab.UserLoad = userLoad;
        Run(tab.Profile, "DoExampleProfile");
        Run(tab.Profile, "DoCloseView");
        tab.ProfileValid = tab.Profile.ProfileValid;
        tab.Recalculate();
        return tab;
    }

    // ---- what the tab does ----

    [Fact]
    public void RandomProfileIsEvaluatedAgainstTheSelectedSystem()
    {
        var tab = Evaluated();
        var profile = tab.Profile;

        Assert.True(tab.SystemValid && tab.ProfileValid);
        Assert.Null(tab.ErrorMessage);
        Assert.Equal("Random Profile", profile.Description);
        // 10 - 20 Hz rising to 0.1 g²/Hz, flat to 500 Hz, falling to 0.01 g²/Hz at 1000 Hz, flat to 2000 Hz.
        Assert.Equal(8.6987, profile.Acceleration, 3);
        Assert.Equal(profile.Acceleration, tab.TotalAcceleration);
        Assert.Equal(tab.TotalAcceleration * 25.0, tab.TotalForce, 9);
        Assert.Equal(profile.Displacement * (1.0 + 25.0 / 2200.0), tab.TotalDisplacement, 9);
        Assert.Equal(Math.Round(tab.TotalAcceleration / 70.0 * 100.0, 1), tab.AccelerationPercent);
        Assert.Equal(Math.Round(tab.TotalForce / 3570.0 * 100.0, 1), tab.ForcePercent);
        Assert.Equal(Math.Round(tab.TotalVoltage / tab.MaxVoltage * 100.0, 1), tab.VoltagePercent);
        Assert.True(tab.TotalCurrent > 0.0 && tab.CurrentPercent > 0.0 && tab.VelocityPercent > 0.0 && tab.DisplacementPercent > 0.0);

        // The limits are worked out when read: each recalculation tells the tab to read them again.
        var told = new System.Collections.Generic.List<string>();
        tab.PropertyChanged += (s, e) => told.Add(e.PropertyName);
        tab.Recalculate();
        Assert.Contains("MaxForce", told);
        Assert.Contains("MaxCurrent", told);

        // A segment rising 3 dB/octave (the PSD doubling with the frequency) adds its velocity,
        // (g/2π)²·p1/f1·ln(f1/f0).
        profile.UseLfRollOff = false;
        profile.ProfileData.Clear();
        profile.ProfileData.Add(new ProfileData(10.0, 0.01));
        profile.ProfileData.Add(new ProfileData(20.0, 0.02));
        Run(profile, "DoCalculate");
        Assert.Equal(3.0 * 9.80665 / (2.0 * Math.PI) * Math.Sqrt(0.001 * Math.Log(2.0)), profile.Velocity, 9);
    }

    [Fact]
    public void ProfileEditorCommandsChangeTheBreakpoints()
    {
        var profile = Evaluated().Profile;
        double grms = profile.Acceleration;

        Run(profile, "DoPlus3dB");
        Assert.Equal(0.02, profile.ProfileData[0].PSD, 12);
        Assert.Equal(grms * Math.Sqrt(2.0), profile.Acceleration, 9);
        Run(profile, "DoMinus3dB");
        Assert.Equal(0.01, profile.ProfileData[0].PSD, 12);
        // Calculating writes each segment's slope in dB/octave: ten times over one octave is 10 dB.
        Assert.Equal(10.0, profile.ProfileData[0].Slope, 9);
        Assert.Equal(0.0, profile.ProfileData[1].Slope, 9);

        profile.SelectedIndex = 1;
        Run(profile, "DoInsertRow");
        Assert.Equal(6, profile.ProfileData.Count);
        Assert.Equal(0.0, profile.ProfileData[1].Frequency);
        Run(profile, "DoDeleteRow");
        Assert.Equal(new[] { 10.0, 20.0, 500.0, 1000.0, 2000.0 }, profile.ProfileData.Select(d => d.Frequency));

        bool closed = false;
        profile.CloseView += (s, e) => closed = true;
        Run(profile, "DoClearProfile");
        Assert.Single(profile.ProfileData);
        Assert.False(profile.ProfileValid);
        Assert.Equal(0.0, profile.Acceleration);
        // OK keeps the dialog open until the profile calculates.
        AssertRefused(profile, "DoCloseView");
        Assert.False(closed);
    }

    [Fact]
    public void UserLoadScalesTheForceAndTheMaximumSearchTestsItAgainstTheLimits()
    {
        var tab = Evaluated();
        double bareForce = tab.TotalForce;

        tab.UserLoad = 75.0;
        tab.Recalculate();
        Assert.Equal(bareForce * (25.0 + 75.0) / 25.0, tab.TotalForce, 9);
        Assert.False(tab.Exceeds(0.8));

        tab.UserLoad = 500.0;
        Assert.True(tab.Exceeds(0.8));

        // The Maximum User Load search keeps the largest load that passes the chosen fraction.
        tab.MaxUserLoad(0.8);
        double found = tab.UserLoad;
        Assert.False(tab.Exceeds(0.8));
        tab.UserLoad = found + 0.1;
        Assert.True(tab.Exceeds(0.8));
    }

    [Fact]
    public void FieldLevelAndDevelopmentModeChangeTheLimits()
    {
        var tab = Evaluated(System120);
        Assert.True(tab.AllowFieldAdjust);
        double fullForce = tab.MaxForce;

        tab.FieldLevel = 50;
        tab.FieldChange();
        Assert.Equal(fullForce * Math.Sqrt(0.5), tab.MaxForce, 9);
        Assert.Equal("Profile Error: FieldLevel must be set to 100", tab.ErrorMessage);

        // Development mode takes the vibrator's own ratings: a third of its shock acceleration.
        tab = Evaluated();
        Assert.Equal(70.0, tab.MaxAcceleration);
        tab.Development = true;
        tab.ToggleDevelopmentMode();
        Assert.Equal(100.0 / 3.0, tab.MaxAcceleration, 9);
        Assert.Equal(Math.Round(tab.TotalAcceleration / (100.0 / 3.0) * 100.0, 1), tab.AccelerationPercent);
    }

    [Fact]
    public void ReportsGiveTheResultDetailsAndSystemEvaluationOfTheEvaluatedSystem()
    {
        var tab = Evaluated(userLoad: 50.0);
        var reports = new Reports(tab);

        Assert.Equal(4, reports.SelectedIndex);
        string evaluation = reports.Text(4);
        Assert.StartsWith("System Summary\nVibrator: Tremola TV-36\nAmplifier: Tremola TA-40, 40 KVA", evaluation);
        Assert.Contains("\nSpectrum: 10.00 Hz - 2000.00 Hz", evaluation);
        Assert.Contains(string.Format("\nForce: {0} % (kgf)", tab.ForcePercent), evaluation);
        Assert.Contains(string.Format("\nAcceleration: {0} % (gn)", tab.AccelerationPercent), evaluation);
        Assert.True(reports.CanStoreReport);

        string details = reports.Text(1);
        Assert.StartsWith("Vibrator Description: Tremola TV-36, Amplifier Description: Tremola TA-40 (40.0 KVA)", details);
        Assert.Contains("Data Spectrum = 5 to 2000 Hz", details);
        Assert.Equal(tab.TotalForce, reports.ResultDetails.RequiredForce);

        // The vibrator tab has no text to save, copy or export, but plots the system's response.
        Assert.Equal(string.Empty, reports.Text(2));
        Assert.False(reports.CanStoreReport);
        Assert.True(reports.CanDisplayPlot);
        Assert.Same(tab.ExpandedFrequencyData, reports.FrequencyData);
        Assert.Equal("Tremola TV-36 Stinger 5 to 2000 Hz", reports.VibratorDetails.Description);

        // The texts name the load in kg and the field level set, and a failing system's line once.
        tab = Evaluated(userLoad: 650.0);
        tab.FieldLevel = 80;
        reports = new Reports(tab);
        Assert.Contains("User Load: 650 kg", reports.Text(4));
        Assert.EndsWith("\nErrors: \nLoad Exceeds Vibrator Max Payload (600)\nSystem Exceeds 80% Power" +
            "\nSystem will not produce required levels\nField Level < 100%", reports.Text(4));
        Assert.Contains("(TrunnionType: Isolated, Field_Level: 80%, UserTestLoad: 650, userTestLoad = kg)", reports.Text(1));
    }

    [Fact]
    public void ProfileFileIsSavedAndReopened()
    {
        var profile = Evaluated().Profile;
        profile.CrestFactor = 4.0;
        profile.UseLfRollOff = false;
        Run(profile, "DoToggleRollOff");
        Run(profile, "DoCalculate");
        var reopened = new RandomProfileViewModel(profile.Units);

        reopened.FromXml(XElement.Parse(profile.ToXml().ToString()));

        Assert.True(reopened.ProfileValid);
        Assert.Equal("Random Profile", reopened.Description);
        Assert.Equal(4.0, reopened.CrestFactor);
        Assert.False(reopened.UseLfRollOff);
        Assert.Equal(0.0, reopened.LfRollOff);
        Assert.Equal(profile.ProfileData.Select(d => (d.Frequency, d.PSD)), reopened.ProfileData.Select(d => (d.Frequency, d.PSD)));
        Assert.Equal(profile.Displacement, reopened.Displacement, 9);
    }

    [Fact]
    public void ProjectFileIsSavedAndReopened()
    {
        var tab = Evaluated(userLoad: 50.0);
        tab.IsIsolatedTrunnion = false;
        tab.Recalculate();
        string path = Path.Combine(Path.GetTempPath(), "random-" + Guid.NewGuid() + ".vpo");
        try
        {
            tab.ProjectFileName = path;
            tab.Save();
            Assert.Equal("Random", XDocument.Load(path).Root.Name.LocalName);

            // Opened on a tab already in use: on a fresh tab the units set from the file recalculate
            // the empty profile, which shows an error message (WPF, absent here).
            var reopened = Evaluated(System120);
            reopened.Open(path);

            Assert.Equal(path, reopened.ProjectFileName);
            Assert.Equal(System36, reopened.SystemDescription);
            Assert.True(reopened.SystemValid && reopened.ProfileValid);
            Assert.Equal(50.0, reopened.UserLoad);
            Assert.False(reopened.IsIsolatedTrunnion);
            Assert.Equal(3.0, reopened.CrestFactor);
            Assert.Equal(24.0, reopened.LfRollOff);
            Assert.Equal(tab.TotalDisplacement, reopened.TotalDisplacement, 9);
            Assert.Equal(tab.ForcePercent, reopened.ForcePercent);
            Assert.Equal(tab.CurrentPercent, reopened.CurrentPercent);
        }
        finally
        {
            File.Delete(path);
        }
    }

    // ---- the calculations and checks beneath it ----

    // Two rising breakpoints with positive PSDs, a roll-off of 8 - 100 dB/octave when used, and a
    // crest factor of 1 - 12.
    [Theory]
    [InlineData("one point")]
    [InlineData("falling frequency")]
    [InlineData("zero psd")]
    [InlineData("roll-off low")]
    [InlineData("roll-off high")]
    [InlineData("crest factor low")]
    [InlineData("crest factor high")]
    public void ProfileIsRefusedWhenItBreaksARule(string fault)
    {
        var profile = Evaluated().Profile;
        switch (fault)
        {
            case "one point": while (profile.ProfileData.Count > 1) profile.ProfileData.RemoveAt(1); break;
            case "falling frequency": profile.ProfileData[2].Frequency = 15.0; break;
            case "zero psd": profile.ProfileData[1].PSD = 0.0; break;
            case "roll-off low": profile.LfRollOff = 7.9; break;
            case "roll-off high": profile.LfRollOff = 100.1; break;
            case "crest factor low": profile.CrestFactor = 0.9; break;
            case "crest factor high": profile.CrestFactor = 12.1; break;
        }
        AssertRefused(profile, "DoCalculate");
    }

    // The roll-off below the first breakpoint adds displacement; switched off it is not checked.
    [Fact]
    public void RollOffAddsLowFrequencyDisplacementAndIsOnlyCheckedWhenUsed()
    {
        var profile = Evaluated().Profile;
        double withRollOff = profile.Displacement;
        double grms = profile.Acceleration;

        profile.UseLfRollOff = false;
        Run(profile, "DoToggleRollOff");
        Assert.Equal(0.0, profile.LfRollOff);
        Run(profile, "DoCalculate");
        Assert.True(profile.ProfileValid);
        Assert.True(profile.Displacement < withRollOff);
        Assert.Equal(grms, profile.Acceleration, 12);

        profile.UseLfRollOff = true;
        Run(profile, "DoToggleRollOff");
        Run(profile, "DoCalculate");
        Assert.Equal(withRollOff, profile.Displacement, 12);
    }

    // A profile outside the tested band and a load above the vibrator's payload are both named.
    [Fact]
    public void LimitsCheckNamesFrequencyRangeAndPayloadErrors()
    {
        var tab = Evaluated();
        tab.Profile.ProfileData.Add(new ProfileData(2500.0, 0.01));
        Run(tab.Profile, "DoCloseView");
        tab.UserLoad = 700.0;
        tab.Recalculate();

        Assert.Equal("Profile Error: Profile frequencies are outside of the range of the system (5 - 2000 Hz)" + Environment.NewLine +
            "Profile Error: User Load has exceeded the maximum for the vibrator (600 kg)", tab.ErrorMessage);
        Assert.Contains("Load Exceeds Vibrator Max Payload (600)", new Reports(tab).Text(4));
    }

    // A unit switch converts the PSDs even before the profile was first calculated, and the imperial
    // PSD label and the velocity unit are written out in the profile report.
    [Fact]
    public void UnitSwitchConvertsThePsdAndNamesTheUnits()
    {
        var tab = new RandomTab();
        var profile = tab.Profile;
        profile.ProfileData[0].Frequency = 20.0;
        profile.ProfileData[0].PSD = 0.04;
        profile.ProfileData[1].Frequency = 2000.0;
        profile.ProfileData[1].PSD = 0.04;

        tab.Units.SetToMetric();
        Assert.Equal(0.04 * 9.80665 * 9.80665, profile.ProfileData[0].PSD, 9);
        Assert.True(profile.ProfileValid);
        tab.Units.SetToImperial();
        Assert.Equal(0.04, profile.ProfileData[1].PSD, 12);

        string report = profile.ToString();
        Assert.Contains("PSD \r\ngn^2/Hz\r\n", report);
        Assert.Contains(string.Format("\r\nVmax = {0:0.00} in/s", profile.Velocity), report);
    }

    // Rows are written with a decimal point whatever the culture, and read back as written.
    [Theory]
    [InlineData("en-US")]
    [InlineData("de-DE")]
    public void ProfileRowsReadBackWhateverTheCultureTheyWereWrittenIn(string culture)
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
        var reopened = new RandomProfileViewModel(profile.Units);
        reopened.FromXml(xml);
        Assert.Equal(profile.ProfileData.Select(d => d.PSD), reopened.ProfileData.Select(d => d.PSD));
        Assert.True(reopened.ProfileValid);
    }
}
