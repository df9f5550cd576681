using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.SoR.Data;
using DALSAFEN.Eval.SoR.ViewModels;
using Xunit;

// The sine-on-random module through SoRViewModel and SoRProfileViewModel on the shipped system
// 'Tremola TS-36' (TV-36 vibrator: 25 kg armature, 2200 kg body, 600 kg payload, tested 5 - 2000 Hz;
// random ratings 70 gn and 3570 kgf), and 'Tremola TS-120' where the field is lowered, with WPF absent.
public class SoRTests
{
    private const string System36 = "Tremola TS-36";
    private const string System120 = "Tremola TS-120";

    // The tab's view model, with the protected methods its commands run.
    private class SoR : SoRViewModel
    {
        public SoRProfileViewModel Profile { get { return (SoRProfileViewModel)ProfileViewModel; } }
        public SystemData System { get { return SystemData; } }
        public void Select(string system) { DoSelectSystem(system); }
        public void Recalculate() { DoReCalculate(); }
        public void FieldChange() { DoFieldChanged(); }
        public void Save() { DoSaveProject(); }
        public void Open(string path) { DoOpenProject(path); }

        // What the maximum user load search asks of each trial mass.
        public bool Exceeds(double fraction)
        {
            CheckSystemLimits(fraction);
            return LimitExceeded;
        }
    }

    private class Reports : SoRReportsViewModel
    {
        public Reports(SoR sor) : base(sor, sor.System) { }

        public string Text(int tab)
        {
            SelectedIndex = tab;
            return GetReportText();
        }
    }

    private static void Run(SoRProfileViewModel profile, string method, params object[] args)
    {
        TestSupport.Run(profile, method, args);
    }

    // A refused profile shows an error or warning message.
    private static void AssertRefused(SoRProfileViewModel profile, string method, params object[] args)
    {
        TestSupport.AssertReachesWpf("PresentationFramework", () => Run(profile, method, args));
        Assert.False(profile.ProfileValid);
    }

    // The TS-36 with an example profile accepted in the profile dialog (OK runs DoCloseView) and taken
    // over as DoDefineProfile does once the dialog has closed.
    private static SoR Evaluated(string example = "Random", double userLoad = 0.0, string system = System36)
    {
        var sor = new SoR();
        sor.Select(system);
        sor.UserLoad = userLoad;
        Run(sor.Profile, "DoExampleProfile", example);
        Run(sor.Profile, "DoCloseView");
        sor.ProfileValid = sor.Profile.ProfileValid;
        sor.Recalculate();
        return sor;
    }

    // ---- what the tab does ----

    [Fact]
    public void SineOnRandomProfileIsDefinedAndEvaluatedAgainstTheSystem()
    {
        var sor = Evaluated();
        var profile = sor.Profile;

        Assert.True(sor.SystemValid && sor.ProfileValid);
        Assert.Equal("System is defined.", sor.ErrorMessage);
        Assert.Equal("10 Hz - 2000 Hz", profile.FrequencyBand);
        // Random part: 8.70 grms over 10 - 2000 Hz; tones of 10, 20 and 10 gn peak add 50 + 200 + 50 gn².
        Assert.Equal(8.6987, profile.BroadbandResult.Acceleration, 3);
        Assert.Equal(Math.Sqrt(300.0), profile.NarrowbandResult.Acceleration, 9);
        Assert.Equal(19.3821, sor.TotalAcceleration, 3);
        // Force is acceleration times the moving mass; percentages are against the random ratings.
        Assert.Equal(sor.TotalAcceleration * 25.0, sor.TotalForce, 9);
        Assert.Equal(Math.Round(sor.TotalAcceleration / 70.0 * 100.0, 1), sor.AccelerationPercent);
        Assert.Equal(Math.Round(sor.TotalForce / 3570.0 * 100.0, 1), sor.ForcePercent);
        Assert.True(sor.TotalCurrent > 0.0 && sor.TotalVoltage > 0.0 && sor.CurrentPercent > 0.0 && sor.VoltagePercent > 0.0);
        Assert.Equal(profile.ExpectedResult.Displacement * (1.0 + 25.0 / 2200.0), sor.TotalDisplacement, 9);

        // A random segment rising 3 dB/octave adds its velocity, (g/2π)²·psd2/f2·ln(f2/f1), beside a
        // flat one's (g/2π)²·psd/f1·(1 - f1/f2).
        profile.UseLfRollOff = false;
        profile.RandomData.Clear();
        profile.RandomData.Add(new RandomProfileData(10.0, 0.01));
        profile.RandomData.Add(new RandomProfileData(20.0, 0.02));
        profile.RandomData.Add(new RandomProfileData(2000.0, 0.02));
        Run(profile, "DoCalculate");
        Assert.Equal(9.80665 / (2.0 * Math.PI) * Math.Sqrt(0.001 * Math.Log(2.0) + 0.00099), profile.BroadbandResult.Velocity, 9);
    }

    [Fact]
    public void UserLoadScalesTheForceAndTheMaximumSearchTestsItAgainstTheLimits()
    {
        var sor = Evaluated();
        double bareForce = sor.TotalForce;

        sor.UserLoad = 75.0;
        sor.Recalculate();
        Assert.Equal(bareForce * (25.0 + 75.0) / 25.0, sor.TotalForce, 9);
        // The current comes nearest its limit: 86.8 % of the amplifier's 400 A.
        Assert.Equal(86.8, sor.CurrentPercent);
        Assert.True(sor.Exceeds(0.8));
        Assert.False(sor.Exceeds(0.9));
    }

    [Fact]
    public void ReportsGiveTheResultDetailsAndSystemEvaluationOfTheEvaluatedSystem()
    {
        var sor = Evaluated(userLoad: 50.0);
        var reports = new Reports(sor);

        Assert.Equal(4, reports.SelectedIndex);
        string evaluation = reports.Text(4);
        Assert.StartsWith("System Evaluation\r\nVibrator: Tremola TV-36\r\nAmplifier: Tremola TA-40 (40 KVA)", evaluation);
        Assert.Contains("Spectrum: 10 Hz - 2000 Hz", evaluation);
        Assert.Contains(string.Format("Isolated Trunnion, Test Load {0:N1} kg\r\n", 50.0), evaluation);
        Assert.Contains(string.Format("Accel: gn {0:F2}%", sor.AccelerationPercent), evaluation);

        string details = reports.Text(1);
        Assert.StartsWith("Vibrator: Tremola TV-36\nAmplifier: Tremola TA-40 40 KVA", details);
        Assert.Contains("Coupling: None Selected", details);
        Assert.Contains("Data Spectrum: 5 Hz to 2000 Hz", details);
        Assert.Equal(sor.TotalAcceleration, reports.ResultDetails.RequiredAcceleration);
        Assert.Equal(sor.TotalForce, reports.ResultDetails.RequiredForce);

        // The other tabs have no text to save, copy or export.
        Assert.Equal(string.Empty, reports.Text(2));
        Assert.False(reports.CanStoreReport);
        Assert.Equal("Tremola TV-36 from 5 to 2000 Hz", reports.VibratorDetails.Description);

        // A load above the payload rating is named in the same unit.
        sor.UserLoad = 700.0;
        Assert.Contains("Maximum Test Load 600 kg Exceeded\r\n", new Reports(sor).Text(4));
    }

    [Fact]
    public void ProfileFileIsSavedAndReopened()
    {
        var profile = Evaluated("Sine").Profile;
        var reopened = new SoRProfileViewModel(profile.Units);

        reopened.FromXml(XElement.Parse(profile.ToXml().ToString()));

        Assert.True(reopened.ProfileValid);
        Assert.Equal("Sine Tone Example", reopened.Description);
        Assert.True(reopened.SingleNotMultiTone && reopened.UseAdvancedProfile);
        Assert.Equal(profile.RandomData.Select(d => (d.Frequency, d.PSD)), reopened.RandomData.Select(d => (d.Frequency, d.PSD)));
        Assert.Equal(profile.SineToneData.Select(d => (d.Frequency1, d.Frequency2, d.Acceleration1, d.Acceleration2)),
            reopened.SineToneData.Select(d => (d.Frequency1, d.Frequency2, d.Acceleration1, d.Acceleration2)));
        Assert.Equal(profile.ExpectedResult.Acceleration, reopened.ExpectedResult.Acceleration, 9);
    }

    [Fact]
    public void ProjectFileIsSavedAndReopened()
    {
        var sor = Evaluated(userLoad: 50.0, system: System120);
        sor.IsIsolatedTrunnion = false;
        sor.FieldLevel = 70;
        sor.FieldChange();
        string path = Path.Combine(Path.GetTempPath(), "sor-" + Guid.NewGuid() + ".vco");
        try
        {
            sor.ProjectFileName = path;
            sor.Save();
            Assert.Equal("SoR", XDocument.Load(path).Root.Name.LocalName);

            // Opened on a tab already in use: on a fresh tab the units set from the file recalculate
            // the empty profile, which shows an error message (WPF, absent here).
            var reopened = Evaluated("Sine");
            reopened.Open(path);

            Assert.Equal(path, reopened.ProjectFileName);
            Assert.Equal(System120, reopened.SystemDescription);
            Assert.True(reopened.SystemValid && reopened.ProfileValid);
            Assert.Equal(50.0, reopened.UserLoad);
            Assert.Equal(70, reopened.FieldLevel);
            Assert.False(reopened.IsIsolatedTrunnion);
            Assert.Equal(3.0, reopened.CrestFactor);
            Assert.Equal(24.0, reopened.LfRollOff);
            Assert.Equal(sor.TotalAcceleration, reopened.TotalAcceleration, 9);
            Assert.Equal(sor.TotalDisplacement, reopened.TotalDisplacement, 9);
            Assert.Equal(sor.ForcePercent, reopened.ForcePercent);
            Assert.Equal(sor.TotalCurrent, reopened.TotalCurrent, 9);
            Assert.Equal(sor.TotalVoltage, reopened.TotalVoltage, 9);
        }
        finally
        {
            File.Delete(path);
        }
    }

    // ---- the calculations and checks beneath it ----

    // The highest tone must end more than the frequency delta below the top of the random band,
    // a swept tone as well.
    [Theory]
    [InlineData(1996.0, 1997.0, 2.5, true)]
    [InlineData(1996.5, 1997.5, 2.5, false)]
    [InlineData(1995.0, 1996.0, 5.0, false)]
    [InlineData(1000.0, 2600.0, 2.5, false)]
    public void TonesMustStayWithinTheRandomBand(double toneStart, double toneEnd, double frequencyDelta, bool accepted)
    {
        var profile = Evaluated().Profile;
        var last = profile.SineToneData.Last();
        last.Frequency2 = toneEnd;
        last.Frequency1 = toneStart;
        profile.FrequencyDelta = frequencyDelta;

        if (accepted)
        {
            Run(profile, "DoCalculate");
            Assert.True(profile.ProfileValid);
        }
        else
        {
            AssertRefused(profile, "DoCalculate");
        }
    }

    // Multiple tones add their power, a single (swept) tone counts only its worst step; broadband and
    // narrowband add as root-sum-square, and the qualification values carry the crest factor.
    [Theory]
    [InlineData("Random", 300.0)]
    [InlineData("Sine", 200.0)]
    public void TotalsCombineBroadbandAndNarrowband(string example, double toneSquares)
    {
        var profile = Evaluated(example).Profile;
        var broad = profile.BroadbandResult;
        var narrow = profile.NarrowbandResult;

        Assert.Equal(Math.Sqrt(toneSquares), narrow.Acceleration, 9);
        Assert.Equal(Math.Sqrt(broad.Acceleration * broad.Acceleration + toneSquares), profile.OverallResult.Acceleration, 9);
        Assert.Equal(Math.Sqrt(broad.Velocity * broad.Velocity + narrow.Velocity * narrow.Velocity), profile.OverallResult.Velocity, 9);
        Assert.Equal(3.0 * profile.OverallResult.Acceleration, profile.ExpectedResult.Acceleration, 9);
        Assert.Equal(3.0 * profile.OverallResult.Velocity, profile.ExpectedResult.Velocity, 9);
        Assert.Equal(2.0 * 3.0 * profile.OverallResult.Displacement, profile.ExpectedResult.Displacement, 9);
    }

    // The random part needs two rising breakpoints with positive PSDs, a roll-off of 8 - 100 dB/octave
    // when used, and a crest factor of 1 - 12.
    [Theory]
    [InlineData("one point")]
    [InlineData("falling frequency")]
    [InlineData("zero psd")]
    [InlineData("roll-off")]
    [InlineData("crest factor")]
    public void RandomProfileIsRefusedWhenItBreaksARule(string fault)
    {
        var profile = Evaluated().Profile;
        profile.RandomNotSineTone = true;
        Run(profile, "DoCalculate");
        Assert.True(profile.ProfileValid);

        switch (fault)
        {
            case "one point": while (profile.RandomData.Count > 1) profile.RandomData.RemoveAt(1); break;
            case "falling frequency": profile.RandomData[2].Frequency = 15.0; break;
            case "zero psd": profile.RandomData[1].PSD = 0.0; break;
            case "roll-off": profile.LfRollOff = 6.0; break;
            case "crest factor": profile.CrestFactor = 13.0; break;
        }
        AssertRefused(profile, "DoCalculate");
    }

    // Both calculations read both tables, so whichever shows, a blank tone or an empty table is refused.
    [Theory]
    [InlineData(true, "blank tone")]
    [InlineData(true, "no tones")]
    [InlineData(false, "no random rows")]
    public void BothTablesAreCheckedWhicheverShows(bool randomShows, string fault)
    {
        var profile = Evaluated().Profile;
        profile.RandomNotSineTone = randomShows;
        switch (fault)
        {
            case "blank tone": profile.SineToneData.Add(new ToneProfileData()); break;
            case "no tones": profile.SineToneData.Clear(); break;
            case "no random rows": profile.RandomData.Clear(); break;
        }
        AssertRefused(profile, "DoCalculate");
    }

    // A profile outside the tested band and a load above the vibrator's payload are both named.
    [Fact]
    public void LimitsCheckNamesEachFailureAndTheIsolatedTrunnionAddsBodyMotion()
    {
        var sor = Evaluated(userLoad: 100.0);
        double isolated = sor.TotalDisplacement;
        sor.IsIsolatedTrunnion = false;
        sor.Recalculate();
        Assert.Equal(sor.TotalDisplacement * (1.0 + 125.0 / 2200.0), isolated, 9);

        sor.Profile.RandomData.Add(new RandomProfileData(2500.0, 0.01));
        Run(sor.Profile, "DoCloseView");
        sor.UserLoad = 700.0;
        sor.Recalculate();
        Assert.StartsWith("The profile exceeds the system capability.", sor.ErrorMessage);
        Assert.EndsWith("\n\nPayload exceeds the maximum payload: 600", sor.ErrorMessage);
    }

    // Rows are written tab-separated in the current culture and read back in either decimal mark.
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
        var reopened = new SoRProfileViewModel(profile.Units);
        reopened.FromXml(xml);
        Assert.Equal(profile.RandomData.Select(d => d.PSD), reopened.RandomData.Select(d => d.PSD));
        Assert.True(reopened.ProfileValid);
    }

    // The grid columns bind Frequency1 and Acceleration1, and the PSD header binds PSD. A unit switch
    // converts the PSDs by the unit factor, also with no result (Clear on the tones, one typed in).
    [Fact]
    public void ChangeNoticesNameTheBoundProperties()
    {
        var names = new List<string>();
        var tone = new ToneProfileData(100.0, 5.0);
        tone.PropertyChanged += (s, e) => names.Add(e.PropertyName);
        tone.Frequency1 = 90.0;
        tone.Acceleration1 = 4.0;
        Assert.Equal(new[] { "Frequency1", "Acceleration1" }, names);

        var sor = Evaluated();
        Run(sor.Profile, "DoClearProfile");
        sor.Profile.SineToneData[0] = new ToneProfileData(100.0, 5.0);
        var psds = sor.Profile.RandomData.Select(d => d.PSD).ToList();
        var units = sor.Units;
        units.PropertyChanged += (s, e) => names.Add(e.PropertyName);
        units.SetToMetric();
        Assert.Contains("PSD", names);
        Assert.All(sor.Profile.RandomData.Zip(psds), p => Assert.Equal(9.80665 * 9.80665, p.First.PSD / p.Second, 9));
    }
}
