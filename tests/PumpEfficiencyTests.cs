/*
 * Checks the default pump-efficiency tables read from pumpEff.xml. It compares interpolation in
 * log pressure with the linear reading, checks that the end values hold beyond the table, and
 * checks that NaN is passed through. It also writes the header description of a table of pressure
 * and correction pairs to a file and reads it back with DescriptionDictionary, under the keys the
 * loader uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.DataModels.Names;
using SkySonde_Processor.DataModels.PumpEfficiency;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class PumpEfficiencyTests
    {
        [Fact]
        public void ShippedDefaultTableInterpolatesInLogPressure()
        {
            // pumpEff.xml is read from the working directory, the folder the data files are copied to.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Tables are looked up by their display name. A second named table is checked to exist
            // as well.
            var pumpEfficiency = DefaultPumpEfficiencies.Instance.GetPumpEfficiencyByName("SkySonde Default (2ZNOAA)");
            Assert.True(DefaultPumpEfficiencies.Instance.CheckIfPumpEfficiencyExistsByName("5ANOAA"));
            // 15 hPa between 20 (1.032) and 10 (1.055): 1.055 - ln(1.5) / ln(2) * 0.023 = 1.0415;
            // linear in pressure (the traditional reading) it is halfway, 1.0435.
            Assert.Equal(1.0415, pumpEfficiency.GetPumpEfficiencyCorrection(15), 4);
            Assert.Equal(1.0435, pumpEfficiency.GetTraditionalPumpEfficiencyCorrection(15), 4);
            // Beyond the table the end values hold; no pressure, no correction.
            Assert.Equal(1.092, pumpEfficiency.GetPumpEfficiencyCorrection(2), 9);
            // 1100 hPa lies above the table's highest pressure, so the value at that end of the
            // table, 1.0, is returned.
            Assert.Equal(1.0, pumpEfficiency.GetPumpEfficiencyCorrection(1100), 9);
            Assert.True(double.IsNaN(pumpEfficiency.GetPumpEfficiencyCorrection(double.NaN)));
        }

        [Fact]
        public void HeaderDescriptionReadsBackUnderTheLoadersKeys()
        {
            // Invariant culture writes decimals with a point. A comma decimal would clash with the
            // comma between list items in "1.055,1.007".
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Pressures are given in descending order. They read back ascending as "10,100", and
            // the values are reordered with them to "1.055,1.007", so each correction stays with
            // its pressure.
            var pairs = new PressureCorrPairsPumpEfficiency("table", "", new List<double> { 100, 10 }, new List<double> { 1.007, 1.055 });
            Assert.Equal(3, pairs.GetHeaderDescriptionOutput(out string description));
            // LoadFromDE1File reads from a path, so the text goes through a temporary file that is
            // deleted once it is loaded.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, description);
            DescriptionDictionary dictionary = new DescriptionDictionary();
            dictionary.LoadFromDE1File(file);
            File.Delete(file);
            Assert.Equal("table", dictionary.ValueOf(OzonesondeDescriptionNames.CoefficientsStrings));
            Assert.Equal("10,100", dictionary.ValueOf(OzonesondeDescriptionNames.PumpEffCorrPressuresStrings));
            Assert.Equal("1.055,1.007", dictionary.ValueOf(OzonesondeDescriptionNames.PumpEffCorrValuesStrings));
        }
    }
}
