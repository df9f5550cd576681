using System;
using System.Data;
using System.Linq;
using DALSAFEN.Eval.Data;
using Xunit;

// The data layer on the shipped databases Eval.cfg and System, copied next to the test assembly.
public class DataTests
{
    // As MainViewModel.DoSelectSystem: the model from the list, its id, then the system.
    [Fact]
    public void EveryShippedSystemLoadsValidWithAmplifierVibratorTestAndRisingFrequencies()
    {
        var queries = new CommonQueries();
        var systems = queries.GetSystemList();
        Assert.True(systems.Count >= 2);
        foreach (var model in systems)
        {
            int id = queries.GetSystemId(model);
            var system = new SystemData(id, ProfileType.Sine);
            Assert.True(system.DataValid, model);
            Assert.True(system.Amplifier.DataValid && system.Vibrator.DataValid && system.Vibrator.TestData.DataValid, model);
            // Projects save the descriptions and reopen them through the Model lookups.
            Assert.Equal(model, system.Description);
            Assert.Equal(id, queries.GetSystemId(system.Description));
            Assert.NotEqual(0, queries.GetVibratorId(system.Vibrator.Description));
            Assert.NotEqual(0, queries.GetAmplifierId(system.Amplifier.Description));
            var points = system.Vibrator.TestData.FrequencyData;
            Assert.True(points.Count > 2, model);
            Assert.All(points, p => Assert.True(p.Volts > 0 && p.Amps > 0));
            for (int i = 1; i < points.Count; i++)
            {
                Assert.True(points[i].Frequency > points[i - 1].Frequency, model);
            }
        }
    }

    [Fact]
    public void AmplifierRatingsFollowTapVoltsAndInstalledKva()
    {
        // Transformer coupled: a 120 V random tap on the 200 V, 40 kVA TA-M40, with 120 kVA installed.
        var system = new SystemData(2, ProfileType.Random);
        var amplifier = system.Amplifier;
        Assert.Equal(0.6, amplifier.Ratio, 9);
        Assert.Equal(3.0, amplifier.TotalModules, 9);
        Assert.Equal(120.0, amplifier.TotalKVA);
        Assert.Equal(120.0, amplifier.MaxOutputVolts, 9);
        Assert.Equal(200.0 * 3 / 0.6, amplifier.MaxRandomAmps, 6);
        Assert.Equal(400.0 * 3 / 0.6, amplifier.MaxShockAmps, 6);
        Assert.Equal(180.0 * 0.6, amplifier.NomSineVolts, 9);
        Assert.Equal(0.04 * 0.36, amplifier.RegulationSlope, 9);
        Assert.True(amplifier.Modular);

        // Direct coupled: taps equal the TA-40's 100 V output, so the ratio is exactly 1 and the catalogue stands.
        var direct = new SystemData(1, ProfileType.Random).Amplifier;
        Assert.True(direct.Ratio.Equals(1.0));
        Assert.Equal(400.0, direct.MaxRandomAmps);
        Assert.Equal(100.0, direct.MaxOutputVolts);
        Assert.False(direct.Modular);
    }

    [Fact]
    public void UnknownIdsLoadInvalid()
    {
        var queries = new CommonQueries();
        var system = new SystemData(queries.GetSystemId("No such system"), ProfileType.Sine);
        Assert.False(system.DataValid);
        Assert.False(system.Amplifier.DataValid);
        Assert.False(system.Vibrator.DataValid);
        Assert.False(new SystemData(999, ProfileType.Shock).DataValid);
        Assert.False(new Vibrator(999).DataValid);
        Assert.False(new Amplifier(999).DataValid);
        // A quote in a model name stays inside the SQL literal.
        Assert.Equal(0, queries.GetVibratorId("O'Brien"));
        Assert.Equal(0, queries.GetAmplifierId("No such amplifier"));
    }

    [Fact]
    public void CommonQueriesGiveModelListsIdsAndDatabaseVersion()
    {
        var queries = new CommonQueries();
        Assert.Equal("1.0.0", queries.GetDatabaseVersion());
        Assert.Equal(new[] { "Tremola TS-120", "Tremola TS-36" }, queries.GetSystemList());
        Assert.Equal(new[] { "Tremola TV-120", "Tremola TV-36" }, queries.GetVibratorList());
        Assert.Equal(new[] { "Tremola TA-40", "Tremola TA-M40" }, queries.GetAmplifierList());
        Assert.Equal(2, queries.GetSystemId("Tremola TS-120"));
        Assert.Equal(2, queries.GetVibratorId("Tremola TV-120"));
        Assert.Equal(1, queries.GetAmplifierId("Tremola TA-40"));
        Assert.Contains("Tremola TV-36:Tremola TA-40", queries.GetVibratorAmplifierList());
        // The vibrator's frequency table in Eval.cfg is the one its test in System names.
        var table = queries.GetFrequencyTableName(2);
        var test = new Vibrator(2).TestData;
        Assert.Equal(test.FrequencyTable, table);
        Assert.Equal(test.FrequencyData.Select(p => p.Amps), queries.GetFrequencyData(table).Select(p => p.Amps));
    }

    // Each profile hands the amplifier its own tap (SoR the random one, Undefined none) and
    // Shock alone reads ShockKVA.
    [Theory]
    [InlineData(ProfileType.Sine, 100.0, 120.0)]
    [InlineData(ProfileType.Random, 120.0, 120.0)]
    [InlineData(ProfileType.SoR, 120.0, 120.0)]
    [InlineData(ProfileType.Shock, 160.0, 160.0)]
    [InlineData(ProfileType.Undefined, 0.0, 120.0)]
    public void ProfileChoosesTapVoltsAndKva(ProfileType profile, double tapVolts, double kva)
    {
        var system = new SystemData(2, profile);
        Assert.Equal(tapVolts, system.GetProfileTapVolts());
        Assert.Equal(kva, system.TotalKVA);
        Assert.Equal(kva, system.Amplifier.TotalKVA);
        Assert.Equal(tapVolts > 0 ? tapVolts / 200.0 : 1.0, system.Amplifier.Ratio, 9);
    }

    [Fact]
    public void AmplifierUpdateRescalesFromTheCatalogueAndZeroKeepsIt()
    {
        var amplifier = new Amplifier(2, 80.0, 100.0);
        amplifier.Update(80.0, 100.0);
        Assert.Equal(200.0 * 2 / 0.5, amplifier.MaxSineAmps, 6);
        amplifier.Update(0.0, 0.0);
        Assert.Equal(40.0, amplifier.TotalKVA);
        Assert.Equal(200.0, amplifier.MaxSineAmps);
        Assert.Equal(200.0, amplifier.MaxOutputVolts);
    }

    [Fact]
    public void ShockForceCoefficientsNeedPositiveGradientAndIntercept()
    {
        Assert.True(new Vibrator(2).ShockForceCoefficients);
        Assert.False(new Vibrator(1).ShockForceCoefficients);
    }

    // The readers never throw and return the default for any other stored type: why the
    // databases declare only INTEGER (long), REAL (double) and TEXT columns.
    [Theory]
    [InlineData("Long", 7L, 0.0, "", true)]
    [InlineData("Int", 0L, 0.0, "", false)]
    [InlineData("Double", 0L, 2.5, "", false)]
    [InlineData("Text", 0L, 0.0, "Sine", false)]
    [InlineData("Missing", 0L, 0.0, "", false)]
    public void RowReadersMatchOnlyTheirOwnType(string column, long asLong, double asDouble, string asString, bool asBool)
    {
        var table = new DataTable();
        table.Columns.Add("Long", typeof(long));
        table.Columns.Add("Int", typeof(int));
        table.Columns.Add("Double", typeof(double));
        table.Columns.Add("Text", typeof(string));
        var row = table.Rows.Add(7L, 7, 2.5, "Sine");
        Assert.Equal(asLong, row.GetLong(column));
        Assert.Equal(asDouble, row.GetDouble(column));
        Assert.Equal(asString, row.GetString(column));
        Assert.Equal(asBool, row.GetBool(column));
        Assert.Equal(asString == "Sine" ? ProfileType.Sine : ProfileType.Undefined, row.GetEnumString<ProfileType>(column));
    }
}
