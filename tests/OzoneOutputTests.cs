/*
 * Runs sample ozonesonde flights through FlightHarness and checks the text files that the batch
 * window's option messages write. Output is the common path: it copies the flight into a folder,
 * loads its first file, sends each message as OPTIONS_MENU and reads the named file back from
 * FlightHarness.OutputDir. DatValue, Number and Fields then pull single values out of those lines.
 * Messages act in the order sent on whatever flight the harness last loaded, so steps within a
 * test depend on each other. WindowOptionsChangeTheResult replaces a global application setting
 * and puts it back in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using SkySonde_Processor.DataModels.PumpEfficiency;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// Ozonesonde flights through ControllerFactory and the messages the batch window sends for
    /// its outputs and flight options (BatchProcessingForm.cs, batch worker).
    /// </summary>
    public class OzoneOutputTests
    {
        private static readonly string[] Fle = { "flights/bu1236fle.dat" };
        /// <summary>
        /// The .de1 is copied beside the .dat; Output loads only the first file, and
        /// Fle2OfFltFlightUsesItsDe1 checks the sonde number the fle2 reports for this pair.
        /// </summary>
        private static readonly string[] Flt = { "flights/bu1235flt.dat", "flights/bu1235.de1" };
        // To 35 km with GPS and a descent: tropopause, stratosphere and winds for the outputs that need them.
        private static readonly string[] Strat = { "ozone/bu1250fle.dat" };

        /// <summary> Loads the flight (first file) from a new folder, sends the output messages and returns the named file's lines. </summary>
        private static string[] Output(string[] flight, string outputFile, params string[] messages)
        {
            // Every file of the flight is copied, but only flight[0] is loaded.
            string folder = FlightHarness.CopyToNewFolder(flight);
            FlightHarness.Load(Path.Combine(folder, Path.GetFileName(flight[0])));
            foreach (string message in messages)
                FlightHarness.Send(MessageCategory.OPTIONS_MENU, message);
            // Read from the harness output directory, not the copy folder; if the message wrote no
            // such file, ReadAllLines throws and the test fails there.
            return File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, outputFile));
        }

        /// <summary> A value of a .dat file (fle2/fleout): named column, data row (0 = first). </summary>
        private static double DatValue(string[] lines, string column, int row)
        {
            // First throws if no "Header lines =" line exists; int.Parse accepts the spaces around
            // the number after '='.
            int headerLines = int.Parse(lines.First(l => l.Contains("Header lines =")).Split('=')[1]);
            // With N header lines at indices 0..N-1, the column names sit at N-2 and data row r at
            // N+r; for N = 20, names are at index 18 and row 0 at index 20. A missing column gives
            // -1, and the Split indexing on the next line then throws.
            int c = Array.IndexOf(lines[headerLines - 2].Split(',').Select(s => s.Trim()).ToArray(), column);
            return Number(lines[headerLines + row].Split(',')[c]);
        }

        /// <summary>
        /// Invariant culture keeps "3.40" parsing as 3.4 whatever the machine's decimal separator.
        /// </summary>
        private static double Number(string s) { return double.Parse(s.Trim(), CultureInfo.InvariantCulture); }

        /// <summary>
        /// Commas and spaces both split and empty pieces are dropped, so "61200, 835.00" and
        /// space-aligned columns give the same bare tokens.
        /// </summary>
        private static string[] Fields(string line) { return line.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries); }

        [Fact]
        public void Fle2OfFltFlightUsesItsDe1()
        {
            string[] fle2 = Output(Flt, "bu1235fle2.dat", "Output fle2.dat file");
            Assert.Contains(fle2, l => l.Trim() == "Ozone sonde number = 2Z40001");
            // Row 1 is the second data row, compared to two decimals.
            Assert.Equal(3.40, DatValue(fle2, "O3 P", 1), 2);
        }

        [Fact]
        public void FleoutOfFleFlight()
        {
            string[] fleout = Output(Fle, "bu1236_2024_03_05_fleout.dat", "Output fleout.dat file");
            Assert.Contains(fleout, l => l.Trim() == "Flight number = BU1236");
            Assert.Equal(820.0, DatValue(fleout, "Press", 1), 2);
            // No line may end in a comma, that is, with an empty last field.
            Assert.DoesNotContain(fleout, l => l.EndsWith(","));
        }

        [Fact]
        public void FleMarkedOltmansCorrectedWithoutCellCurrentKeepsItsOzonePressure()
        {
            string file = Path.Combine(FlightHarness.CopyToNewFolder(Fle), "bu1236fle.dat");
            // Inserts the Oltmans line right after "pc3 = 0.0" and raises the header count from 20
            // to 21 so that the loader and DatValue still find the names line and the first data
            // row.
            File.WriteAllLines(file, File.ReadAllLines(file).SelectMany(l => l.Trim() == "pc3 = 0.0"
                ? new[] { l, "Oltmans solution correction = yes" } : new[] { l.Replace("Header lines = 20", "Header lines = 21") }));
            FlightHarness.Load(file);
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fleout.dat file");
            // ReadOutput reads the file from the output directory; row 0's O3 P must still be 3.5
            // to four places.
            Assert.Equal(3.5, DatValue(FlightHarness.ReadOutput("bu1236_2024_03_05_fleout.dat"), "O3 P", 0), 4);
        }

        [Fact]
        public void Icartt()
        {
            string[] ict = Output(Flt, "FRAPPE-DALMELIA-O3-Tether-Boulder_SONDES_20240305170000_R0.ict", "Output ICARTT file");
            Assert.EndsWith("1001", ict[0]);
            // Exact match on the names line; the first data row follows it directly.
            int names = Array.IndexOf(ict, "Time_UTC, Pressure, Geopot_Alt, Air_Temp, Theta, RS_RH, O3_PP, O3_MR");
            // 61200 s after midnight is 17:00:00 UTC, the same time as in the file name.
            Assert.Equal(new[] { "61200", "835.00" }, Fields(ict[names + 1]).Take(2));
        }

        [Fact]
        public void LevAndL100()
        {
            // Both come from one writer at two altitude steps: 0.25 km (lev2) and 0.1 km (l100).
            string[] lev = Output(Flt, "bu20240305.lev2", "Output lev file");
            Assert.Contains(lev, l => l.StartsWith("Flight Number  : BU1235"));
            // The first three fields are level, pressure and altitude: level 8 at 0.25 km per
            // level gives 2.000 km.
            Assert.Contains(lev, l => Fields(l).Take(3).SequenceEqual(new[] { "8", "809.9", "2.000" }));
            string[] l100 = Output(Flt, "bu1235_2024_03_05_17.l100", "Output l100 file");
            Assert.Contains(l100, l => l.StartsWith("Data are 0.10-km vertical averages"));
            // Level 19 at 0.1 km per level gives 1.900 km.
            Assert.Contains(l100, l => Fields(l).Take(3).SequenceEqual(new[] { "19", "820.0", "1.900" }));
        }

        [Fact]
        public void NdaccAmesOzone()
        {
            string[] ames = Output(Flt, "bu20240305.b17", "Output Ozonesonde NDACC Ames file");
            Assert.Contains("O3SONDE", ames[0]);
            Assert.Contains("05-MAR-2024 17:00:00", ames[0]);
            // The units line starts with seconds and hPa; the first data row is two lines below
            // it.
            int units = Array.FindIndex(ames, l => l.TrimStart().StartsWith("s     hPa"));
            Assert.Equal(new[] { "30.0", "820.00" }, Fields(ames[units + 2]).Take(2));
            // Both internal temperatures (pump, 25.00 deg C in the first row) in kelvin, as labelled.
            Assert.Contains(ames, l => l.Contains(" 298.150 298.150 "));
        }

        [Theory]
        [InlineData("Output l100 ozone pivot table file", "BU1236_2024_03_05_pivot.csv")]
        [InlineData("Output LEV ozone pivot table file", "BU1236_2024_03_05_LEV_pivot.csv")]
        [InlineData("Output 10M ozone pivot table file", "BU1236_2024_03_05_10M_pivot.csv")]
        public void OzonePivotTables(string message, string file)
        {
            // One row per level, no header row: level, press, alt, ... , flight number, launch date.
            string[] first = Output(Fle, file, message)[0].Split(',');
            // Fields 1 and 2 are pressure and altitude; field 0 is the level.
            Assert.Equal(new[] { "835.0", "1.743" }, first.Skip(1).Take(2));
            // Fields 14 and 15 hold the flight number and the launch date.
            Assert.Equal(new[] { "BU1236", "2024-03-05" }, first.Skip(14).Take(2));
        }

        [Fact]
        public void OzoneWaveLaminae()
        {
            string[] laminae = Output(Strat, "BU1250_2024_03_05_ozone_wave_laminae.csv", "Output ozone wave laminae file");
            Assert.Equal("Flight Number = BU1250", laminae[0]);
            // O3MR peaks near 22 km: 3.3 ppmv on the 50 m grid.
            Assert.Equal(3.3, Number(laminae.First(l => l.StartsWith("22000.0,")).Split(',')[1]), 1);
        }

        [Fact]
        public void OzoneLayeredTotalColumn()
        {
            string[] layers = Output(Strat, "BU1250_ozone_layered_total_column.csv", "Output ozone layered total column ozone file");
            string[] f = layers[0].Split(',').Select(s => s.Trim()).ToArray();
            // Field 0 is the flight number, field 1 the date with colons between its parts.
            Assert.Equal(new[] { "BU1250", "2024:03:05" }, f.Take(2));
            // Layers 1-8, 9, 10 and 11 all reached (turn at 6 hPa) and the column with SBUV residual.
            Assert.InRange(Number(f[2]), 150, 180);
            // Fields 3 to 5 are checked only to lie between 1 and 40.
            Assert.All(f.Skip(3).Take(3), v => Assert.InRange(Number(v), 1, 40));
            // Field 6 is the total column, expected between 230 and 270.
            Assert.InRange(Number(f[6]), 230, 270);
        }

        [Fact]
        public void MorganOzoneLowerStratAverage()
        {
            string[] lines = Output(Strat, "2024-03-05_BU1250_ben_ozone_lower_strat_average.csv", "TEST: Output Ben Ozone Lower Strat Average File");
            Assert.StartsWith("launch date [utc], launch time [utc], flight number, ozone du slice", lines[0]);
            string[] f = lines[1].Split(',').Select(s => s.Trim()).ToArray();
            Assert.Equal("BU1250", f[2]);
            // 13-24 km at 40 N; the tropopause of the standard atmosphere near 11.5 km.
            Assert.Equal(13.0, Number(f[4]), 0);
            // Field 9 is the tropopause height, in km.
            Assert.InRange(Number(f[9]), 11.0, 12.0);
        }

        [Fact]
        public void VeraOzoneStratRelative()
        {
            string[] lines = Output(Strat, "2024-03-05_BU1250_mara_ozone_trop_relative_bins.csv", "TEST: Output Mara Ozone Trop Relative File");
            Assert.StartsWith("date [yyyy/mm/dd UTC], flight number, trop height [km], bin start alt [km]", lines[0]);
            string[] f = lines[1].Split(',').Select(s => s.Trim()).ToArray();
            Assert.Equal("BU1250", f[1]);
            // First bin starts 2 km above the tropopause.
            Assert.Equal(Number(f[2]) + 2, Number(f[3]), 3);
        }

        [Fact]
        public void Vera1kmOzoneDUSlices()
        {
            string[] lines = Output(Strat, "2024-03-05_BU1250_mara_1km_ozone_du_slices.csv", "TEST: Output Mara 1KM Ozone Slice File");
            Assert.StartsWith("launch date [yyyy/mm/dd UTC], launch time [hh:mm:ss UTC], flight number, 0-1 km", lines[0]);
            string[] f = lines[1].Split(',').Select(s => s.Trim()).ToArray();
            Assert.Equal("BU1250", f[2]);
            // 21-22 km slice, near the ozone peak, holds more DU than the 5-6 km slice.
            Assert.True(Number(f[3 + 21]) > 5 * Number(f[3 + 5]));
        }

        [Fact]
        public void Vera1kmTropRelativeOzoneDUSlices()
        {
            string[] lines = Output(Strat, "2024-03-05_BU1250_mara_1km_trop_relative_ozone_du_slices.csv", "TEST: Output Mara 1KM Trop Relative Ozone Slice File");
            Assert.StartsWith("launch date [yyyy/mm/dd UTC], launch time [hh:mm:ss UTC], flight number, tropopause height [km]", lines[0]);
            string[] f = lines[1].Split(',').Select(s => s.Trim()).ToArray();
            Assert.Equal("BU1250", f[2]);
            // Field 3 is the tropopause height, which must lie between 11 and 12 km.
            Assert.InRange(Number(f[3]), 11.0, 12.0);
        }

        [Fact]
        public void StandardFiles()
        {
            // MultiController writes fle2, fleout, l100 and lev; OzonesondeController the NDACC Ames file.
            string[] fle2 = Output(Flt, "bu1235fle2.dat", "Output standard files");
            Assert.Contains(fle2, l => l.Trim() == "Flight number = BU1235");
            foreach (string f in new[] { "bu1235_2024_03_05_fleout.dat", "bu1235_2024_03_05_17.l100", "bu20240305.lev2", "bu20240305.b17" })
                Assert.True(File.Exists(Path.Combine(FlightHarness.OutputDir, f)), f);
        }

        [Theory]
        [InlineData("Output ICARTT file")]
        [InlineData("Output ICARTT DCOTSS file")]
        public void IcarttOfRadiosondeOnlyFlightIsRefusedAndLeavesNoFile(string message)
        {
            FlightHarness.LoadCopy("flights/bu1234fle2.dat");
            // ThrowsAny accepts any exception type; only the message text is pinned.
            Exception refusal = Assert.ThrowsAny<Exception>(() => FlightHarness.Send(MessageCategory.OPTIONS_MENU, message));
            Assert.Equal("Can't write ICARTT file for radiosonde-only flights", refusal.Message);
            // A refused write must leave no .ict file in the output directory.
            Assert.Empty(Directory.GetFiles(FlightHarness.OutputDir, "*.ict"));
        }

        [Fact]
        public void IcarttDcotss()
        {
            string[] ict = Output(Strat, "DCOTSS-Ozone_Sondes_20240305170000_RA_BoulderCO.ict", "Output ICARTT DCOTSS file");
            Assert.EndsWith("1001", ict[0]);
            int names = Array.FindIndex(ict, l => l.StartsWith("Time_Start, Geopot_Alt, Pressure"));
            // DCOTSS puts altitude before pressure, unlike the plain ICARTT column order.
            Assert.Equal(new[] { "61200", "1.743", "821.05" }, Fields(ict[names + 1]).Take(3));
        }

        [Fact]
        public void EclipseForecast()
        {
            string[] kml = Output(Strat, "eclipse forecast.kml", "*** Output test eclipse forecast file");
            Assert.Contains(kml, l => l.Trim() == "<name>Eclipse descent simulation using ascent winds</name>");
            // The first step below 14.557 km drifts east with the flight's westerly winds.
            string[] first = kml.First(l => l.EndsWith(",14547")).Trim().Split(',');
            // Longitude is the first field once the tag is stripped; a larger value means farther
            // east.
            Assert.True(Number(first[0].Replace("<coordinates>", "")) > -109.67266667);
        }

        [Fact]
        public void WindowOptionsChangeTheResult()
        {
            // The climatology is a global setting, saved here and put back in finally even when an
            // assertion fails.
            StringCollection saved = Properties.Settings.Default.flowrateClimatology;
            StringCollection climatology = new StringCollection();
            // Twelve monthly values with only March at 2.5; the flight launches in March, so the
            // climatology step must give 2.50.
            for (int month = 1; month <= 12; month++) climatology.Add(month == 3 ? "2.5" : "1.0");
            Properties.Settings.Default.flowrateClimatology = climatology;
            try
            {
                string folder = FlightHarness.CopyToNewFolder(Strat);
                FlightHarness.Load(Path.Combine(folder, "bu1250fle.dat"));
                // Each call writes the fle2 again over the same file name and rereads it, so every
                // step sees the latest state.
                Func<string[]> fle2 = () =>
                {
                    FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
                    return File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "bu1250fle2.dat"));
                };
                MessageCategory a = MessageCategory.ADJUST_VALUE, o = MessageCategory.OPTIONS_MENU;
                // In the window's order: message, its payload, the fle2 header line it leaves, the
                // column it changes at a stratospheric row (26.9 km).
                var steps = new (MessageCategory, string, object, string, string)[]
                {
                    (o, "Calculate pressure offset", null, "Pressure sensor offset = -0.350", "Press"),
                    (a, "Station Altitude", 1.9, "Launch altitude (km) = 1.900", "Alt"),
                    (a, "Adjust ozone background", 0.1, "Background current (uA) = 0.100", "O3 P"),
                    (a, "ozone rh correction", 3.0, "Dry flowrate correction = 3.00", "O3 P"),
                    (a, "Adjust ozone flowrate correction type", "Manual", "Flowrate corr type = Manual", null),
                    (o, "Adjust ozone flowrate correction using climatology", null, "Dry flowrate correction = 2.50", "O3 P"),
                    (a, "Adjust ozone flowrate correction type", "Measured", "Flowrate corr type = Measured", null),
                    (a, "ozonesonde solution", "1% Full Buffer", "Solution = 1% Full Buffer", null),
                    (a, "ozonesonde pump efficiency", DefaultPumpEfficiencies.Instance.GetPumpEfficiencyByName("5ANOAA"), "Coefficients = 5ANOAA", "O3 P"),
                    (a, "Station Location", "Table Mountain", "Location = Table Mountain", null),
                    (a, "Station Latitude", 40.1, "Latitude = 40.10000", "GPS Heading"),
                    (a, "Station Longitude", -105.3, "Longitude = -105.30000", "GPS Heading"),
                    (a, "oltmans solution correction", new List<double> { 1.0, 0.4 }, "Oltmans term B = 0.4000", "O3 P"),
                    (o, "Apply Ozonesonde Pump Temperature Correction", null, "Ozone pump temp correction = Yes", "O3 P"),
                    // Full buffer after 1991: IB2 0.060 is kept as the background.
                    (o, "Apply Ozonesonde Background Normalization", null, "Background current (uA) = 0.060", "O3 P"),
                    (o, "Use Prep Bkg #2 as Background", null, "Background current (uA) = 0.030", "O3 P"),
                    (a, "Apply 6A Sonde Type Correction", 5.0, "6A sonde type corr (%) = 5.00", "O3 P"),
                };
                // Baseline before any option, so the first step's column change is measured
                // against the unmodified flight.
                string[] before = fle2();
                foreach (var (category, name, data, header, column) in steps)
                {
                    // The payload travels with the message; null is used for the toggles sent as
                    // OPTIONS_MENU.
                    FlightHarness.Send(category, name, data);
                    string[] after = fle2();
                    // Every step must leave its header line, whether or not it changes a column.
                    Assert.True(after.Any(l => l.Trim() == header), name + ": " + header);
                    if (column != null)
                        Assert.True(DatValue(before, column, 69) != DatValue(after, column, 69), name + " changes " + column);
                    // Rolls the baseline forward so each step is judged only on its own effect.
                    before = after;
                }
                // No step in the whole sequence may report an options error.
                Assert.DoesNotContain(FlightHarness.Reports, r => r.StartsWith("ERROR: Options Error"));
            }
            finally
            {
                Properties.Settings.Default.flowrateClimatology = saved;
            }
        }

        [Fact]
        public void OptionsTheFlightHasNoDataForAreReported()
        {
            // bu1236fle has no prep backgrounds and no GPS altitude.
            string folder = FlightHarness.CopyToNewFolder(Fle);
            FlightHarness.Load(Path.Combine(folder, "bu1236fle.dat"));
            // Each of these three options needs data this flight lacks, and each must report its
            // own error without stopping the flight.
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Calculate pressure offset");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Apply Ozonesonde Background Normalization");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Use Prep Bkg #2 as Background");
            Assert.Contains("ERROR: Unable to calculate pressure offset", FlightHarness.Reports);
            Assert.Contains("ERROR: bkg normalization error", FlightHarness.Reports);
            Assert.Contains("ERROR: Options Error", FlightHarness.Reports);
            // The flight goes on with its own background.
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
            // The failed background options leave the file's own background of 0.020 uA in the
            // fle2.
            Assert.Contains(File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "bu1236fle2.dat")), l => l.Trim() == "Background current (uA) = 0.020");
        }
    }
}
