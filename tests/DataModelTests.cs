using System;
using System.IO;
using System.Linq;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.DataModels.Names;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class DataModelTests
    {
        /// <summary> Loads bu1236fle.dat, or the given copy of it. </summary>
        private static DataSet LoadOzoneFle(string path = null)
        {
            Assert.NotNull(FlightHarness.Window); // the window's start-up reads the data files the loader needs
            return new DataLoader(path ?? FlightHarness.Data("flights/bu1236fle.dat"), "", DataLoader.DataLoaderOptions.NONE, p => { }).Data;
        }

        [Fact]
        public void FleHeaderGivesDescriptionsAndLongColumnNames()
        {
            DataSet data = LoadOzoneFle();
            Assert.Equal("BU1236", data.DescriptionDict.ValueOf(DescriptionNames.FlightNumberStrings));
            Assert.Equal(0.020, data.DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.BackgroundCurrentStrings), 6);

            // "O3 P" in the file is stored under its long name and found by any alias.
            int o3 = data.HeaderDict.IndexOf(OzonesondeHeaderNames.OzonePressureStrings);
            Assert.Equal("Ozone Partial Pressure", data.HeaderDict.GetHeaderFieldName(o3));
            Assert.Equal(-1, data.HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerPressureStrings, false));
            Assert.Throws<ArgumentException>(() => data.HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerPressureStrings));
            Assert.Throws<ArgumentException>(() => data.DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerNumberStrings));
        }

        [Fact]
        public void UnitsLineShorterThanTheFieldsLineLoadsWithBlankUnits()
        {
            // The units line of the copy lacks the last two units ("[]" of O3 Flag, "[deg]" of GPS lat); the
            // loader drops one more and leaves the columns without a unit blank.
            string file = Path.Combine(FlightHarness.CopyToNewFolder("flights/bu1236fle.dat"), "bu1236fle.dat");
            File.WriteAllLines(file, File.ReadAllLines(file).Select(l => l.EndsWith("[deg]") ? l.Substring(0, l.LastIndexOf(',', l.LastIndexOf(',') - 1)) : l));
            Assert.Equal(new[] { "[mPa]", "", "", "" }, LoadOzoneFle(file).HeaderDict.GetHeaderFieldUnits().Skip(5));
        }

        [Fact]
        public void IcarttThetaInKelvinStaysInKelvin()
        {
            // A Theta column (K) is added to the copy of bu1246.ict.
            string file = Path.Combine(FlightHarness.CopyToNewFolder("inputs/bu1246.ict"), "bu1246.ict");
            var lines = File.ReadAllLines(file).ToList();
            lines[0] = "27, 1001";
            lines[9] = "6";
            lines[10] += ", 1";
            lines[11] += ", -9999";
            for (int i = lines.Count - 4; i < lines.Count; i++)
                lines[i] += i == lines.Count - 4 ? ", Theta" : ", 310.0";
            lines.Insert(17, "Theta, K, potential temperature");
            File.WriteAllLines(file, lines);
            DataSet data = new DataLoader(file, "", DataLoader.DataLoaderOptions.NONE, p => { }).Data;
            Assert.Equal(310.0, data[0][data.HeaderDict.IndexOf(RadiosondeHeaderNames.ThetaStrings)], 6);
        }

        [Fact]
        public void ColumnAddedToAnEmptySetGetsTheNextHeaderIndex()
        {
            var data = new DataSet();
            data.HeaderDict.AddHeaderField("Alt", "[km]", DataRow.FlagType.NONE, false);
            Assert.Equal(1, data.AddColumn(double.NaN, "X", "[]"));
            Assert.Equal(2, data.AddColumn(new double[0], "Y", "[]", DataRow.FlagType.NONE));
        }

        [Fact]
        public void OzoneFlagHidesTheOzoneValuesOfItsRowOnly()
        {
            DataSet data = LoadOzoneFle();
            int o3 = data.HeaderDict.IndexOf(OzonesondeHeaderNames.OzonePressureStrings);
            int temperature = data.HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeTemperatureStrings);

            // Row 2 carries O3 Flag 0: its ozone reads NaN through the flag, the raw value stays.
            Assert.True(double.IsNaN(data[2][o3]));
            Assert.Equal(3.3, data[2][o3, false, true], 6);
            Assert.Equal(3.4, data[1][o3], 6);
            Assert.Equal(13.2, data[2][temperature], 6);
        }
    }
}
