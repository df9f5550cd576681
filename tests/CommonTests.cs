using System.Linq;
using System.Xml.Linq;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.Reports;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Data;
using Xunit;

// The shared layer (DALSAFEN.Eval.Common) on the shipped databases, with WPF absent.
public class CommonTests
{
    [Fact]
    public void WithoutALicenceFileTheLicenceTypeIsNone()
    {
        Assert.Equal(LicenceType.None, Helper.GetUserLicenceType());
    }

    [Fact]
    public void UserLoadTotalsItsPartsAndRoundTripsThroughTheProjectXml()
    {
        var mass = new MassViewModel { TestLoad = 2, Fixture = 1.5, SlipTable = 0, HeadExpander = 0.5, Other = 3 };
        Assert.Equal(7.0, mass.TotalMass, 9);

        var reopened = new MassViewModel();
        reopened.FromXml(XElement.Parse(mass.ToXml().ToString()));
        Assert.Equal(7.0, reopened.TotalMass, 9);
        Assert.Equal(1.5, reopened.Fixture);
    }

    // TV-36 test record: 25 kg load, 51 mm, 2000 mm/s, 70 g; cornering at 12.5 Hz, plateau from 54.6 Hz.
    [Theory]
    [InlineData(5.0, 12.8318)]    // displacement limited: 2π²f²d / g
    [InlineData(30.0, 192.2120)]  // velocity limited: 2πfv / g
    [InlineData(100.0, 350.0)]    // acceleration limited: the rated acceleration
    public void ExpandedFrequencyDataWorksOutForceFactorInEachRegion(double frequency, double forceFactor)
    {
        var system = new SystemData(1, ProfileType.Sine);
        var point = new ExpandedFrequencyData(new FrequencyData(frequency, 40.0, 10.0), system.Vibrator.TestData, 25.0);
        Assert.Equal(forceFactor, point.ForceFactor, 3);
        Assert.Equal(4.0, point.Impedance, 9);
        Assert.Equal(0.4, point.PowerKVA, 9);
    }

    [Theory]
    [InlineData(1, "Direct", "")]
    [InlineData(2, "Autotransformer", "Autotransformer Ratio: ")]
    public void AmplifierDetailsTellTheCoupling(int systemId, string coupling, string ratioPrefix)
    {
        var details = new AmplifierDetails(new SystemData(systemId, ProfileType.Sine));
        Assert.Equal(coupling, details.Coupling);
        Assert.StartsWith(ratioPrefix, details.TxRatio);
        Assert.Contains("kVA", details.Description);
    }

    [Fact]
    public void GraphOpensWithoutToleranceBandsAndLimitsAroundTheProfile()
    {
        var profile = new[] { new GraphData(10, 0.5), new GraphData(100, 2.0), new GraphData(1000, 1.0) };
        var graph = new LogGraphViewModel(profile, new Units());
        Assert.Empty(graph.ProfilePlus);
        Assert.Empty(graph.ProfileMinus);
        Assert.Equal(2000, graph.MaximumX);
        Assert.Equal(5, graph.MinimumX);
        Assert.Equal(100, graph.MaximumY);
        Assert.Equal(0.01, graph.MinimumY, 9);

        var withEnvelope = new LogGraphViewModel(profile, new[] { new GraphData(10, 4.0) }, "Envelope", new Units());
        Assert.Equal(300, withEnvelope.MaximumY);

        // The gridlines command takes a bool: with no parameter it runs with false, as CanExecute
        // answers, and goes on to tell WPF's CommandManager.
        System.Windows.Input.ICommand gridlines = graph.Gridlines.Command;
        Assert.True(gridlines.CanExecute(null));
        TestSupport.AssertReachesWpf("PresentationCore", () => gridlines.Execute(null));
    }

    [Fact]
    public void UnitsConvertTheCatalogueFiguresAndTellEveryChange()
    {
        var units = new Units();
        int changes = 0;
        units.UnitsChanged += (s, e) => changes++;

        units.SetToGeneral();
        Assert.Equal(("gn", 1.0, 1.0, 1.0), (units.Acceleration, units.MpsOrGn, units.Speed, units.Distance));
        units.SetToImperial();
        Assert.Equal(("in/s", 50.8 / 25.4), (units.Velocity, 50.8 / units.Distance));
        Assert.Equal(2.0, 0.0508 / units.Speed, 9);
        units.SetToMetric();
        Assert.False(units.IsUnitGn);
        Assert.Equal(9.80665, 1.0 * units.MpsOrGn, 9);
        Assert.Equal(1.0, units.Gravity, 9);
        units.SetForceTokN();
        Assert.Equal(("kN", 1.0), (units.Force, 1000.0 / 9.80665 / units.Strength));
        Assert.Equal(4, changes);
    }

    [Fact]
    public void FileValuesReadInvariantWithDefaultsWhenMissing()
    {
        var element = XElement.Parse("<View Level='2.5' Type='Customer'><Row>7</Row></View>");
        Assert.Equal(2.5, element.GetAttributeValue<double>("Level"));
        Assert.Equal(LicenceType.Customer, element.GetAttributeValue<LicenceType>("Type"));
        Assert.Equal(100, element.GetAttributeValue<int>("Missing", 100));
        Assert.Null(element.GetAttributeValue("Missing"));
        Assert.Equal(7, element.GetChildElementValue<int>("Row"));
        Assert.Null(element.GetChildElementValue("Row2"));
    }
}
