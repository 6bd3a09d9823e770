using System;
using System.Collections.Generic;
using System.IO;
using AllenLib;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class TextDataFileParserTests
    {
        // The split the CFH NDACC Ames loader asks for (DataLoader.Load_NDACC_AMES_CFH_Data).
        private static TextDataFileParser ParseSample()
        {
            return new TextDataFileParser(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "ndf", "cfh_sample.ndf"),
                                          ":", StringSplitOptions.None, " ", StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void NdfFileSplitsIntoHeaderNamesRowAndDataRows()
        {
            TextDataFileParser parser = ParseSample();

            // The value keeps the delimiters after the first one.
            Assert.Equal("2021-06-15T10:20:30", parser.HeaderMetadataDict["Launch date [UTC]"].ValueString);
            Assert.Equal("Morten Brandt, example.org", parser.HeaderMetadataDict["PI Contact info"].ValueString);

            // The two numeric rows of missing-value codes stay in the header, adjacent, with no value.
            TextDataFileParser.HeaderMetadataField codes1 = parser.HeaderMetadataDict["99999.9 99999.9 9999.99"];
            TextDataFileParser.HeaderMetadataField codes2 = parser.HeaderMetadataDict["999.99 9999.99"];
            Assert.Equal(6, codes1.OrigRowIndex);
            Assert.Equal(7, codes2.OrigRowIndex);
            Assert.Equal("", codes2.ValueString);

            Assert.Equal(new List<string> { "UTC_time", "Pressure", "Altitude", "Temp", "RH", "TFp_Raw" }, parser.HeaderNameList);
            Assert.Equal(4, parser.HeaderNameIndexDict["RH"]);
            Assert.Equal(3, parser.DataRows.Count);
            Assert.Equal(37232.0, parser.DataRows[2].GetDouble(0));
        }

        [Fact]
        public void GetDoubleColumnTurnsTheColumnsMissingCodeIntoNaN()
        {
            TextDataFileParser parser = ParseSample();

            Assert.Equal(new List<double> { 1520.0, 1525.3, double.NaN }, parser.GetDoubleColumn(2, "99999.9"));
            Assert.Equal(new List<double> { 45.2, double.NaN, 45.0 }, parser.GetDoubleColumn(4, "999.99"));
        }
    }
}
