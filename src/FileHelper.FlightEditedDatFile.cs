/*
 * Writes a flight-edited text file from radiosonde data, adding ozonesonde, hygrometer and COBALD
 * data when those are passed in, and reports progress at 25, 50, 75 and 100. It first writes a
 * block of "label = value" metadata lines and two column header rows (names, then units) into a
 * memory stream. The columns come from a list of FieldInfo entries, and which entries are added
 * depends on the instruments present and on isFinalOutput. The buffered header is read back to
 * count its lines and its comma-separated columns, so the file can open with a produced-on line
 * and those two counts. The counts, the buffered header and one comma-separated row per data row
 * from the launch index onward go to a temporary file, which is copied over filename and then
 * deleted.
 */
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.Properties;
using SkySonde_Processor.DataModels.Names;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        #region Write Flight Edited .dat File

        // NOTE: Change to columns that are to be printed to FLEOUT files
        public static void WriteFlightEditedDatFile(string filename, bool isFinalOutput, RadiosondeData radiosondeData,
                                                    OzonesondeData ozonesondeData, HygrometerData hygrometerData,
                                                    COBALDData cobaldData, AbstractController.SetProgressDelegate setProgress)
        {
            // The radiosonde data is the one required input: it supplies the data set, the header
            // metadata and most of the columns, and the other three instruments are optional.
            if (radiosondeData == null)
                throw new Exception("Radiosonde data set is required for fle2/fleout output");

            // All columns, whichever instrument they belong to, index into this single radiosonde
            // data set; the ozone, hygrometer and COBALD objects only contribute column indexes
            // and header values.
            DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDictionary = dataSet.HeaderDict;

            // A negative index marks a missing column, and the corrected temperature column must
            // exist before anything is written.
            if (radiosondeData.RadiosondeCorrTemperatureIndex < 0)
                throw new Exception("No radiosonde corrected temperature for fle2/fleout output");

            // Create memory stream and stream writer
            MemoryStream memoryStream = new MemoryStream();
            // The header is buffered in memory rather than written straight to the file, because
            // the file's opening lines must state the header line count and the data column count,
            // and those are only known after the header has been produced.
            StreamWriter streamWriter = new StreamWriter(memoryStream);

            // Setup start time for the header
            DateTime now = DateTime.UtcNow;

            // Setup ozone pump efficiency source description string
            string pumpEffString = "";
            // The pump efficiency description is fetched up front but is written only inside the
            // ozonesonde block further down, so no ozone data means no pump efficiency line.
            if (ozonesondeData != null)
                ozonesondeData.PumpEfficiency.GetHeaderDescriptionOutput(out pumpEffString);

            // Create string builder with the manipulated data fields
            StringBuilder weightedAverageInfoBuilder = new StringBuilder();
            // Manipulated Data Fields
            for (int i = 0; i < dataSet.ManipulatedFieldsList.Count; i++)
            {
                // Joins the manipulated field names with ", ", so a list of "A" and "B" becomes
                // "A, B"; an empty list leaves the builder empty, and the Manipulated Data Fields
                // line is then skipped.
                weightedAverageInfoBuilder.Append(dataSet.ManipulatedFieldsList[i]);
                // The separator goes after every name except the last, so the joined text has no
                // trailing comma.
                if (i < dataSet.ManipulatedFieldsList.Count - 1)
                    weightedAverageInfoBuilder.Append(", ");
            }

            // get vaisala humicap sensor type
            string humicapTypeStr = dataSet.DescriptionDict.ValueOf(RadiosondeDescriptionNames.VaisalaHumicapSensorStrings, false);

            // flight edited file outputting

            // header line 1
            streamWriter.WriteLine(string.Format(@"              Flight number = {0}", radiosondeData.FlightNumber.ToUpper()));
            // The launch date is written day-month-year, zero-padded to two, two and four digits,
            // with hyphens; the time on the next line is hours, minutes and seconds, zero-padded
            // to two digits each.
            streamWriter.WriteLine(string.Format(@"                 Date [GMT] = {0:d2}-{1:d2}-{2:d4}",
                radiosondeData.LaunchDateTime.Day, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Year));
            streamWriter.WriteLine(string.Format(@"                 Time [GMT] = {0:d2}:{1:d2}:{2:d2}",
                radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second));
            // The labels in these literals are left-padded to 27 characters, so the " = "
            // separators line up across the header block.
            streamWriter.WriteLine(string.Format(@"                   Location = {0}", radiosondeData.StationLocation));
            // A NaN coordinate leaves the value empty, so the line ends right after "=" instead of
            // printing NaN.
            string longitudeValue = "";
            // A known longitude is written with five decimal places.
            if (!double.IsNaN(radiosondeData.StationLongitude))
                longitudeValue = String.Format("{0:0.00000}", radiosondeData.StationLongitude);
            // This line is written whether or not a value was formatted.
            streamWriter.WriteLine("                  Longitude = " + longitudeValue);
            string latitudeValue = "";
            // Latitude follows the same NaN rule and the same five-decimal format as longitude.
            if (!double.IsNaN(radiosondeData.StationLatitude))
                latitudeValue = String.Format("{0:0.00000}", radiosondeData.StationLatitude);
            // This line is written even when the latitude is NaN, with nothing after the equals
            // sign.
            streamWriter.WriteLine("                   Latitude = " + latitudeValue);
            // Altitudes and surface values are written with three decimals; the turn pressure two
            // lines on uses two.
            streamWriter.WriteLine(string.Format(@"       Launch altitude (km) = {0:0.000}", radiosondeData.LaunchAltitude));
            streamWriter.WriteLine(string.Format(@"      Surface pressure (mb) = {0:0.000}", radiosondeData.SurfacePressure));
            streamWriter.WriteLine(string.Format(@"  Surface temperature (deg) = {0:0.000}", radiosondeData.SurfaceTemperature));
            streamWriter.WriteLine(string.Format(@"       Surface humidity (%) = {0:0.000}", radiosondeData.SurfaceHumidity));
            // The two tropopause altitudes are written the same way, with three decimals.
            streamWriter.WriteLine(string.Format(@"       Trop 1 altitude (km) = {0:0.000}", radiosondeData.Trop1Altitude));
            streamWriter.WriteLine(string.Format(@"       Trop 2 altitude (km) = {0:0.000}", radiosondeData.Trop2Altitude));
            streamWriter.WriteLine(string.Format(@"         Turn altitude (km) = {0:0.000}", radiosondeData.TurnAltitude));
            streamWriter.WriteLine(string.Format(@"         Turn pressure (mb) = {0:0.00}", radiosondeData.TurnPressure));
            // The radiosonde number is written as it stands, with no format pattern.
            streamWriter.WriteLine(string.Format(@"          Radiosonde number = {0}", radiosondeData.RadiosondeNumber));
            // The radiosonde type enum is turned into its display text by
            // ExtraCalculations.GetStringFromRadiosondeType.
            streamWriter.WriteLine(string.Format(@"            Radiosonde type = {0}", ExtraCalculations.GetStringFromRadiosondeType(radiosondeData.RadiosondeType)));
            // The humicap sensor line is optional and appears only when the description dictionary
            // returned a non-empty value.
            if (humicapTypeStr != "")
                streamWriter.WriteLine(string.Format(@"     Vaisala humicap sensor = {0}", humicapTypeStr));
            // The correction-applied booleans are written as "Yes" or "No".
            streamWriter.WriteLine(string.Format(@"       Radiation correction = {0}", radiosondeData.SolarRadiationTemperatureCorrectionApplied ? "Yes" : "No"));
            streamWriter.WriteLine(string.Format(@"              RH correction = {0}", radiosondeData.HumidityCorrectionApplied ? "Yes" : "No"));

            // The pressure sensor offset is printed with three decimals, next to a Yes/No flag for
            // the geometric pressure offset correction.
            streamWriter.WriteLine(string.Format(@"     Pressure sensor offset = {0:0.000}", radiosondeData.CurrentPressureOffset));
            streamWriter.WriteLine(string.Format(@"     Geom Press Offset Corr = {0}", radiosondeData.GeometricPressureOffsetCorrectionApplied ? "Yes" : "No"));

            // Last Radiosonde Total Col. Water value.
            streamWriter.WriteLine(String.Format(@"Radiosonde Total Col. Water = {0:0.000}",
                                                 radiosondeData.DataSet[(radiosondeData.DataSet.Size() - 1)]
                                                               [radiosondeData.RadiosondeTotalColumnWaterLiquidIndex]));

            // Instrument type
            string instrumentTypeStr = "Radiosonde";
            // Picks the instrument label from which optional data sets are present: ozone alone
            // gives "Ozone Sonde", ozone with hygrometer gives "Water Vapor and Ozone Sonde",
            // hygrometer alone gives "Water Vapor Sonde" and neither gives "Radiosonde".
            if (ozonesondeData != null)
            {
                // The ozone branch is checked first, so hygrometer data only changes the label
                // inside it.
                instrumentTypeStr = "Ozone Sonde";
                if (hygrometerData != null)
                    instrumentTypeStr = "Water Vapor and Ozone Sonde";
            }
            else if (hygrometerData != null)
                instrumentTypeStr = "Water Vapor Sonde";
            // COBALD data is appended to whichever label was chosen, so a radiosonde-only flight
            // with COBALD becomes "Radiosonde and COBALD".
            if (cobaldData != null)
                instrumentTypeStr = instrumentTypeStr + " and COBALD";
            streamWriter.WriteLine(string.Format(@"            Instrument Type = {0}", instrumentTypeStr));

            // Original file source.
            string origFileSource = dataSet.DescriptionDict.ValueOf(DescriptionNames.OriginalFileSourceStrings, false);
            // The original file source line is included only when the description dictionary has a
            // non-empty value for it.
            if (origFileSource != "")
                streamWriter.WriteLine(@"       Original File Source = {0}", origFileSource);

            // Balloon Type Info
            if (radiosondeData.BalloonFillGas.Trim() != "")
                streamWriter.WriteLine(@"           Balloon fill gas = " + radiosondeData.BalloonFillGas.Trim());
            // Each balloon field is written only when its trimmed text is non-blank, and the
            // trimmed text is what gets written.
            if (radiosondeData.BalloonType.Trim() != "")
                streamWriter.WriteLine(@"               Balloon type = " + radiosondeData.BalloonType.Trim());
            // Weight fields are written as the text entered, without being parsed or reformatted.
            if (radiosondeData.BalloonWeight.Trim() != "")
                streamWriter.WriteLine(@"         Balloon weight (g) = " + radiosondeData.BalloonWeight.Trim());
            if (radiosondeData.BalloonOtherWeightWhileFilling.Trim() != "")
                streamWriter.WriteLine(@"   Other filling weight (g) = " + radiosondeData.BalloonOtherWeightWhileFilling.Trim());
            if (radiosondeData.BalloonPayloadWeight.Trim() != "")
                streamWriter.WriteLine(@"         Payload weight (g) = " + radiosondeData.BalloonPayloadWeight.Trim());
            if (radiosondeData.BalloonPayoffWeight.Trim() != "")
                streamWriter.WriteLine(@"          Payoff weight (g) = " + radiosondeData.BalloonPayoffWeight.Trim());
            // The lift percentage and the remaining balloon fields follow the same blank-skip
            // rule.
            if (radiosondeData.BalloonLiftPercentage.Trim() != "")
                streamWriter.WriteLine(@"    Balloon lift percentage = " + radiosondeData.BalloonLiftPercentage.Trim());
            if (radiosondeData.BalloonUnwinderLength.Trim() != "")
                streamWriter.WriteLine(@"        Unwinder length (m) = " + radiosondeData.BalloonUnwinderLength.Trim());
            if (radiosondeData.BalloonParachuteType.Trim() != "")
                streamWriter.WriteLine(@"             Parachute type = " + radiosondeData.BalloonParachuteType.Trim());

            // Additional info: observation time, notes
            if (radiosondeData.NotesAboutTheFlight.Trim().Contains(Environment.NewLine))
                throw new Exception(@"No newlines allowed in notes section for fle2 output... " +
                                    @"Morgan must have screwed up stripping them out");
            // Notes whose trimmed text contains Environment.NewLine were rejected just above, so
            // the note is written as one header line with its surrounding whitespace removed.
            if (radiosondeData.NotesAboutTheFlight.Trim() != "")
                streamWriter.WriteLine(@"     Notes about the flight = " + radiosondeData.NotesAboutTheFlight.Trim());

            // Ozonesonde info if exists
            if (ozonesondeData != null)
            {
                // The sonde number, solution name and Oltmans flag are written for every
                // ozonesonde flight; the Oltmans terms follow only when that correction was
                // applied.
                streamWriter.WriteLine(string.Format(@"         Ozone sonde number = {0}", ozonesondeData.OzonesondeNumber));
                streamWriter.WriteLine(string.Format(@"                   Solution = {0}", ozonesondeData.SolutionName));
                streamWriter.WriteLine(string.Format(@"Oltmans solution correction = {0}", ozonesondeData.OltmansSolutionCorrectionApplied ? "Yes" : "No"));
                if (ozonesondeData.OltmansSolutionCorrectionApplied)
                {
                    // The Oltmans terms are written with four decimals.
                    streamWriter.WriteLine(string.Format(@"             Oltmans term A = {0:0.0000}", ozonesondeData.OltmansTermA));
                    streamWriter.WriteLine(string.Format(@"             Oltmans term B = {0:0.0000}", ozonesondeData.OltmansTermB));
                }

                // The pump temperature correction flag is written as "Yes" or "No".
                streamWriter.WriteLine(string.Format(@" Ozone pump temp correction = {0}", ozonesondeData.PumpTemperatureCorrectionApplied ? "Yes" : "No"));
                // The value in parentheses is the total minus the column without residual, i.e.
                // the residual part; for example totals of 300.4 and 280.1 print as "300 (20)",
                // because "0." rounds each value to a whole number.
                streamWriter.WriteLine(string.Format(@"   Total ozone column (CMR) = {0:0.} ({1:0.})", ozonesondeData.TotalColumnOzoneWithCMR, ozonesondeData.TotalColumnOzoneWithCMR - ozonesondeData.TotalColumnOzoneWithoutResidual));
                streamWriter.WriteLine(string.Format(@"  Total ozone column (SBUV) = {0:0.} ({1:0.})", ozonesondeData.TotalColumnOzoneWithSBUV, ozonesondeData.TotalColumnOzoneWithSBUV - ozonesondeData.TotalColumnOzoneWithoutResidual));
                // The MLS total appears only when it is not NaN, and here the parenthesised value
                // is the stored MLS residual rather than a difference.
                if (!Double.IsNaN(ozonesondeData.TotalColumnOzoneMLS))
                    streamWriter.WriteLine(@"   Total ozone column (MLS) = {0:0.} ({1:0.})", ozonesondeData.TotalColumnOzoneMLS, ozonesondeData.TotalColumnOzoneMLSResidual);
                // The stop pressure, the 100 ml pump time and the dry flowrate correction are
                // always written in the ozone block; the background values after them are partly
                // optional.
                streamWriter.WriteLine(string.Format(@"  Total ozone stop pressure = {0:0.00}", ozonesondeData.PressureAtTotalOzoneStop));
                streamWriter.WriteLine(string.Format(@"  Time (sec) to pump 100 ml = {0:0.000}", ozonesondeData.T100Flowrate));
                streamWriter.WriteLine(string.Format(@"    Dry flowrate correction = {0:0.00}", ozonesondeData.T100FlowrateRHCorrection));
                // Each cell background value, and the 4-to-1.5 uA drop time, is written only when
                // it is not NaN, so a flight may carry any subset of these lines.
                if (!Double.IsNaN(ozonesondeData.CellBackgroundIB0))
                    streamWriter.WriteLine(string.Format(@"   Cell background IB0 (uA) = {0:0.000}", ozonesondeData.CellBackgroundIB0));
                if (!Double.IsNaN(ozonesondeData.TimeToDropFrom4To1p5uA))
                    streamWriter.WriteLine(string.Format(@"  Drop time 4 to 1.5 uA [s] = {0}", ozonesondeData.TimeToDropFrom4To1p5uA));
                if (!Double.IsNaN(ozonesondeData.CellBackgroundIB1))
                    streamWriter.WriteLine(string.Format(@"   Cell background IB1 (uA) = {0:0.000}", ozonesondeData.CellBackgroundIB1));
                if (!Double.IsNaN(ozonesondeData.CellBackgroundIB2))
                    streamWriter.WriteLine(string.Format(@"   Cell background IB2 (uA) = {0:0.000}", ozonesondeData.CellBackgroundIB2));
                // The background current is written unconditionally, with three decimals.
                streamWriter.WriteLine(string.Format(@"    Background current (uA) = {0:0.000}", ozonesondeData.BackgroundCurrent));
                // The pump efficiency text prepared before the header began is written here
                // exactly as GetHeaderDescriptionOutput returned it.
                streamWriter.WriteLine(pumpEffString);

                // Ozone info for flowrate correction
                if (ozonesondeData.LabTemperatureForFlowrate.Trim() != "")
                    streamWriter.WriteLine(@"  Flowrate lab temp (deg C) = " + ozonesondeData.LabTemperatureForFlowrate.Trim());
                // Like the balloon fields, each flowrate and solution entry is stored as text and
                // written only when it is non-blank after trimming.
                if (ozonesondeData.LabHumidityForFlowrate.Trim() != "")
                    streamWriter.WriteLine(@"  Flowrate lab humidity (%) = " + ozonesondeData.LabHumidityForFlowrate.Trim());
                if (ozonesondeData.PumpTempForFlowrate.Trim() != "")
                    streamWriter.WriteLine(@" Flowrate pump temp (deg C) = " + ozonesondeData.PumpTempForFlowrate.Trim());
                if (ozonesondeData.SamplingHumidityForFlowrate.Trim() != "")
                    streamWriter.WriteLine(@"  Flowrate sampling hum (%) = " + ozonesondeData.SamplingHumidityForFlowrate.Trim());
                if (ozonesondeData.LabPressureForFlowrate.Trim() != "")
                    streamWriter.WriteLine(@"    Flowrate lab press (mb) = " + ozonesondeData.LabPressureForFlowrate.Trim());
                // The solution volume, A/D system and flowrate correction type follow the same
                // blank-skip rule.
                if (ozonesondeData.SolutionVolume.Trim() != "")
                    streamWriter.WriteLine(@"    Ozone solution vol (cc) = " + ozonesondeData.SolutionVolume.Trim());
                if (ozonesondeData.ADSystem.Trim() != "")
                    streamWriter.WriteLine(@"                 A/D System = " + ozonesondeData.ADSystem.Trim());
                if (ozonesondeData.FlowrateCorrectionType.Trim() != "")
                    streamWriter.WriteLine(@"         Flowrate corr type = " + ozonesondeData.FlowrateCorrectionType.Trim());

                // 6A sondetype correction
                if (!Double.IsNaN(ozonesondeData.Ozonesonde6ASondeTypeCorrection))
                    if (ozonesondeData.OzonesondeNumber.ToUpper().StartsWith("6A"))
                        streamWriter.WriteLine(@"     6A sonde type corr (%) = {0:0.00}", ozonesondeData.Ozonesonde6ASondeTypeCorrection);
            }
            // Hygrometer info if exists
            if (hygrometerData != null)
            {
                // The hygrometer number written here is the thermistor number taken from the
                // hygrometer's thermistor calibration.
                streamWriter.WriteLine(string.Format(@"          Hygrometer number = {0}", hygrometerData.HygroThermistorCalibration.ThermistorNumber));
                // The hardware version line is skipped when its text is empty.
                if (hygrometerData.HygrometerHardwareVersion != "")
                    streamWriter.WriteLine(string.Format(@"Hygrometer hardware version = {0}", hygrometerData.HygrometerHardwareVersion));

                // Hygrometer calibration info if available
                if (hygrometerData.HygroThermistorCalibration.FitHighQuality != null)
                    streamWriter.Write(hygrometerData.HygroThermistorCalibration.FitHighQuality.GetFlightEditedHeaderString());
                else if (hygrometerData.HygroThermistorCalibration.Fit3PointHolger != null)
                    streamWriter.Write(hygrometerData.HygroThermistorCalibration.Fit3PointHolger.GetFlightEditedHeaderString());

                // The low temperature frostpoint correction is written as it stands; total column
                // water uses two decimals.
                streamWriter.WriteLine(string.Format(@" Low temperature correction = {0}", hygrometerData.LowTemperatureFrostpointCorrection));
                streamWriter.WriteLine(string.Format(@"    Total column water (mm) = {0:0.00}", hygrometerData.TotalColumnWaterLiquid));
            }
            // COBALD info if exists
            if (cobaldData != null)
            {
                // The COBALD block holds only the sonde serial number.
                streamWriter.WriteLine(@"       COBALD serial number = {0:d}", cobaldData.SondeNumber);
            }

            // Manipulated data fields
            if (weightedAverageInfoBuilder.Length > 0)
                streamWriter.WriteLine(string.Format(@"    Manipulated Data Fields = {0}", weightedAverageInfoBuilder.ToString()));

            // The pressure and altitude source strings and the altitude anchoring method are
            // written for every flight.
            streamWriter.WriteLine(@"       Pressure data source = " + radiosondeData.PressureSourceStr);
            streamWriter.WriteLine(@"       Altitude data source = " + radiosondeData.AltitudeSourceStr);
            // The pressure anchoring line below appears only when a GPS geopotential pressure
            // column exists.
            streamWriter.WriteLine(@"   Geo alt anchoring method = " + radiosondeData.GeopotAltitudeAnchoringMethod);
            if (radiosondeData.GPSGeopotPressureIndex >= 0)
                streamWriter.WriteLine(@" Geo press anchoring method = " + radiosondeData.GeopotPressureAnchoringMethod);
            // A blank line separates the metadata block from the two column header rows; it is
            // counted as a header line like the others.
            streamWriter.WriteLine();
            // First progress step: the metadata block is written.
            setProgress(25);

            // Setup fleout fields for outputting to the temporary file
            List<FieldInfo> fleoutFieldsList = new List<FieldInfo>();

            // Three kinds of FieldInfo are built below. An index entry reads a numeric column, a
            // FlagType entry writes a 0/1 flag, and a lambda entry builds its own text from the
            // row; the data loop tells them apart in that order.
            fleoutFieldsList.Add(new FieldInfo("Time", "[min]", radiosondeData.ElapsedMinutesIndex, @"{0,10:0.0000}", true));
            // Elapsed time is written twice, once in minutes with four decimals and once in
            // seconds with three.
            fleoutFieldsList.Add(new FieldInfo("Time Sec", "[sec]", radiosondeData.ElapsedSecondsIndex, @"{0,10:0.000}", true));

            // The custom string is written into data rows as it stands, without the field's
            // format. Its seven spaces plus the eight-character hh:mm:ss make 15 characters,
            // matching the {0,15} header width.
            fleoutFieldsList.Add(new FieldInfo("Time GMT", "[hh:mm:ss GMT]", (row =>
                String.Format(@"       {0:d2}:{1:d2}:{2:d2}", row.DateTime.Hour, row.DateTime.Minute, row.DateTime.Second)), @"{0,15}"));

            // Corrected pressure and raw pressure are written as neighbouring columns, both with
            // two decimals.
            fleoutFieldsList.Add(new FieldInfo("Press", "[hPa]", radiosondeData.PressureIndex, @"{0,10:0.00}", true));
            fleoutFieldsList.Add(new FieldInfo("Praw", "[hPa]", radiosondeData.RadiosondePressureRawIndex, @"{0,10:0.00}"));
            // Flag columns appear only in intermediate output; final output leaves them out
            // entirely, which also changes the data column count.
            if (!isFinalOutput)
                fleoutFieldsList.Add(new FieldInfo("RS P Flag", "[]", DataRow.FlagType.RS_PRESS_FLAG, @"{0,10:d}"));
            // Altitude is written in kilometres with four decimals.
            fleoutFieldsList.Add(new FieldInfo("Alt", "[km]", radiosondeData.AltitudeIndex, @"{0,10:0.0000}", true));

            // Corrected, processed and raw temperatures are written side by side so the
            // corrections can be compared row by row.
            fleoutFieldsList.Add(new FieldInfo("Tcorr", "[deg C]", radiosondeData.RadiosondeCorrTemperatureIndex, @"{0,10:0.00}", true));
            fleoutFieldsList.Add(new FieldInfo("Temp", "[deg C]", radiosondeData.RadiosondeTemperatureIndex, @"{0,10:0.00}", true));
            fleoutFieldsList.Add(new FieldInfo("Traw", "[deg C]", radiosondeData.RadiosondeRawTemperatureIndex, @"{0,10:0.00}"));
            if (!isFinalOutput)
                fleoutFieldsList.Add(new FieldInfo("RS T Flag", "[]", DataRow.FlagType.RS_TEMP_FLAG, @"{0,10:d}"));
            // Potential temperature, humidity and raw humidity follow, each with its own
            // precision.
            fleoutFieldsList.Add(new FieldInfo("Theta", "[K]", radiosondeData.RadiosondeThetaIndex, @"{0,10:0.000}", true));
            fleoutFieldsList.Add(new FieldInfo("RH", "[%]", radiosondeData.RadiosondeHumidityIndex, @"{0,10:0.00}", true));
            fleoutFieldsList.Add(new FieldInfo("RHraw", "[%]", radiosondeData.RadiosondeRawHumidityIndex, @"{0,10:0.00}"));
            if (!isFinalOutput)
                fleoutFieldsList.Add(new FieldInfo("RS U Flag", "[]", DataRow.FlagType.RS_HUM_FLAG, @"{0,10:d}"));
            // The radiosonde-derived frostpoint and column water carry a "V" suffix in their
            // names, which keeps them apart from the hygrometer's "FP" columns added later.
            fleoutFieldsList.Add(new FieldInfo("TFp V", "[deg C]", radiosondeData.RadiosondeFrostpointIndex, @"{0,10:0.000}", true));
            // This column uses a bare width-10 format with no numeric pattern and passes 3 as an
            // extra argument; the value is then rounded in the data loop when the field's SigFigs
            // is non-negative.
            fleoutFieldsList.Add(new FieldInfo("RS H2O Mr", "[ppmv]", radiosondeData.RadiosondeWaterVaporMixingRatioIndex, @"{0,10}", false, 3));
            fleoutFieldsList.Add(new FieldInfo("IPW V", "[mm]", radiosondeData.RadiosondeTotalColumnWaterLiquidIndex, @"{0,10:0.000}", true));
            // The housekeeping columns (internal temperature, battery and sensor temperatures) are
            // added without the true argument that most science columns carry.
            fleoutFieldsList.Add(new FieldInfo("TVaisI", "[deg C]", radiosondeData.RadiosondeInternalTemperatureIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("RS Bat", "[V]", radiosondeData.RadiosondeBatteryVoltageIndex, @"{0,10:0.0}"));
            fleoutFieldsList.Add(new FieldInfo("RS P Temp", "[deg C]", radiosondeData.RadiosondePressureSensorTemperatureIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("RS U Temp", "[deg C]", radiosondeData.RadiosondeHumiditySensorTemperatureIndex, @"{0,10:0.00}"));

            // Rise rate is written in metres per second with two decimals.
            fleoutFieldsList.Add(new FieldInfo("Rise Rate", "[m/s]", radiosondeData.RiseRateIndex, @"{0,10:0.00}"));

            // The ozone columns are added only when an ozonesonde data set was passed, and they
            // come between the radiosonde columns and the GPS columns.
            if (ozonesondeData != null)
            {
                // Cell current, partial pressure and mixing ratio are the first three ozone
                // columns.
                fleoutFieldsList.Add(new FieldInfo("O3 Cell I", "[uA]", ozonesondeData.OzoneCellCurrentIndex, @"{0,10:0.00000}", true));
                fleoutFieldsList.Add(new FieldInfo("O3 P", "[mPa]", ozonesondeData.OzonePressureIndex, @"{0,10:0.0000}", true));
                // The ozone mixing ratio uses the same bare format and extra 3 as the radiosonde
                // water vapour mixing ratio.
                fleoutFieldsList.Add(new FieldInfo("O3 Mr", "[ppmv]", ozonesondeData.OzoneMixingRatioIndex, @"{0,10}", true, 3));
                if (!isFinalOutput)
                    fleoutFieldsList.Add(new FieldInfo("O3 Flag", "[]", DataRow.FlagType.OZONE_FLAG, @"{0,10:d}"));
                // Pump temperature is written with two decimals.
                fleoutFieldsList.Add(new FieldInfo("T Pump", "[deg C]", ozonesondeData.PumpTemperatureIndex, @"{0,10:0.00}", true));
                // Only this ozone column is guarded by its index here; whether the other columns
                // are written is decided later for the data set by FieldIsAvailableForOutput.
                if (ozonesondeData.PumpTemperatureRawIndex >= 0)
                    fleoutFieldsList.Add(new FieldInfo("T Pump Raw", "[deg C]", ozonesondeData.PumpTemperatureRawIndex, @"{0,10:0.00}", false));
                // Battery voltage and pump current are written with one decimal and as a whole
                // number respectively.
                fleoutFieldsList.Add(new FieldInfo("O3Bat", "[V]", ozonesondeData.OzonesondeBatteryIndex, @"{0,10:0.0}"));
                fleoutFieldsList.Add(new FieldInfo("I Pump", "[mA]", ozonesondeData.PumpCurrentIndex, @"{0,10:0.}"));

                // Total ozone columns
                fleoutFieldsList.Add(new FieldInfo("Total Column O3", "[DU]", ozonesondeData.TotalColumnOzoneIndex, @"{0,20:0.00}", true));
                fleoutFieldsList.Add(new FieldInfo("Total w/ Extrap O3", "[DU]", ozonesondeData.TotalColumnOzoneWithExtrapolationIndex, @"{0,19:0.00}", true));
                fleoutFieldsList.Add(new FieldInfo("Total w/ SBUV O3", "[DU]", ozonesondeData.TotalColumnOzoneSBUVIndex, @"{0,17:0.00}", true));

                // Uncertainty columns
                fleoutFieldsList.Add(new FieldInfo("O3 Current Uncert", "[%]", ozonesondeData.CellAndBkgCurrentUncertaintyIndex, @"{0,18:0.000}", false));
                // The uncertainty columns are written in percent with three decimals.
                fleoutFieldsList.Add(new FieldInfo("O3 Conversion Uncert", "[%]", ozonesondeData.ConversionEfficiencyUncertaintyIndex, @"{0,21:0.000}", false));
                fleoutFieldsList.Add(new FieldInfo("O3 Flowrate Uncert", "[%]", ozonesondeData.FlowrateUncertaintyIndex, @"{0,19:0.000}", false));
                fleoutFieldsList.Add(new FieldInfo("O3 Pump Temp Uncert", "[%]", ozonesondeData.PumpTemperatureUncertaintyIndex, @"{0,20:0.000}", false));
                fleoutFieldsList.Add(new FieldInfo("O3 Total Uncert", "[%]", ozonesondeData.TotalUncertaintyIndex, @"{0,16:0.000}", false));
            }

            // GPS info
            fleoutFieldsList.Add(new FieldInfo("GPS lat", "[deg]", radiosondeData.GPSLatitudeIndex, @"{0,10:0.00000}"));
            // GPS position is written with five decimals, and GPS altitude in kilometres with
            // three.
            fleoutFieldsList.Add(new FieldInfo("GPS lon", "[deg]", radiosondeData.GPSLongitudeIndex, @"{0,10:0.00000}"));
            fleoutFieldsList.Add(new FieldInfo("GPS alt", "[km]", radiosondeData.GPSAltitudeIndex, @"{0,10:0.000}"));
            // The GPS flag column follows the same intermediate-only rule as the other flags.
            if (!isFinalOutput)
                fleoutFieldsList.Add(new FieldInfo("GPS Flag", "[]", DataRow.FlagType.GPS_FLAG, @"{0,10:d}"));
            // The satellite count uses "0." and so prints as a whole number.
            fleoutFieldsList.Add(new FieldInfo("GPS sats", "[]", radiosondeData.GPSNumSatsIndex, @"{0,10:0.}"));

            // The GPS time column is added only when its index exists, because the lambda reads
            // row[radiosondeData.GPSTimeIndex] directly and cannot rely on the later availability
            // check.
            if (radiosondeData.GPSTimeIndex >= 0)
                fleoutFieldsList.Add(new FieldInfo("GPS Time", "[hh:mm:ss GMT]", (row =>
                                                                                  {
                                                                                      // GPS time is stored as an OLE Automation date
                                                                                      // number, which DateTime.FromOADate converts below.
                                                                                      double gpsTime = row[radiosondeData.GPSTimeIndex];
                                                                                      // A NaN GPS time becomes STANDARD_ERROR_VALUE
                                                                                      // right-aligned in 15 characters, the same width as
                                                                                      // a valid time string.
                                                                                      if (Double.IsNaN(gpsTime))
                                                                                          return String.Format(@"{0,15:d}", STANDARD_ERROR_VALUE);
                                                                                      // The conversion runs only for non-NaN values.
                                                                                      DateTime gpsTimeAsDateTime = DateTime.FromOADate(gpsTime);
                                                                                      // Seven spaces plus hh:mm:ss keep the valid time at
                                                                                      // 15 characters too.
                                                                                      return String.Format(@"       {0:d2}:{1:d2}:{2:d2}",
                                                                                          gpsTimeAsDateTime.Hour, gpsTimeAsDateTime.Minute, gpsTimeAsDateTime.Second);
                                                                                  }), @"{0,15}"));

            // The GPS pressure, heading and elevation angle columns are added without their own
            // index guard.
            fleoutFieldsList.Add(new FieldInfo("GPS Press", "[mb]", radiosondeData.GPSGeopotPressureIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("GPS Heading", "[deg]", radiosondeData.GPSHeadingFromLaunchIndex, @"{0,15:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("GPS Elev Angle", "[deg]", radiosondeData.GPSElevationAngleFromLaunchIndex, @"{0,15:0.00}"));
            // The velocity and wind columns follow, each with two decimals.
            fleoutFieldsList.Add(new FieldInfo("GPS E Vel", "[m/s]", radiosondeData.GPSEastVelocityIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("GPS N Vel", "[m/s]", radiosondeData.GPSNorthVelocityIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("GPS Up Vel", "[m/s]", radiosondeData.GPSUpVelocityIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("Wind Speed", "[m/s]", radiosondeData.GPSWindSpeedIndex, @"{0,10:0.00}"));
            fleoutFieldsList.Add(new FieldInfo("Wind Dir", "[deg]", radiosondeData.GPSWindDirectionIndex, @"{0,10:0.00}"));

            // Hygrometer info
            if (hygrometerData != null)
            {
                // The hygrometer columns are added only when hygrometer data was passed, starting
                // with frostpoint and water vapour mixing ratio.
                fleoutFieldsList.Add(new FieldInfo("TFp Hyg", "[deg C]", hygrometerData.FrostpointIndex, @"{0,10:0.000}", true));
                // The water vapour mixing ratio uses the same bare format and extra 3 as the other
                // mixing ratios.
                fleoutFieldsList.Add(new FieldInfo("H2O Mr", "[ppmv]", hygrometerData.WaterVaporMixingRatioIndex, @"{0,10}", true, 3));
                // The hygrometer flag column, short-named "Fl", follows the same intermediate-only
                // rule.
                if (!isFinalOutput)
                    fleoutFieldsList.Add(new FieldInfo("Fl", "[]", DataRow.FlagType.HYGRO_FLAG, @"{0,10:d}"));
                // The "Co" column reads CondensateIndex from the hygrometer data, not COBALD data.
                fleoutFieldsList.Add(new FieldInfo("Co", "[]", hygrometerData.CondensateIndex, @"{0,10:0.}", true));
                // Relative humidity over water and over ice from the hygrometer are written with
                // three decimals.
                fleoutFieldsList.Add(new FieldInfo("RH FP", "[%]", hygrometerData.RelativeHumidityIndex, @"{0,10:0.000}", true));
                fleoutFieldsList.Add(new FieldInfo("RHI FP", "[%]", hygrometerData.RelativeHumidityOverIceIndex, @"{0,10:0.000}", true));
                fleoutFieldsList.Add(new FieldInfo("IPW FP", "[mm]", hygrometerData.TotalColumnWaterLiquidIndex, @"{0,10:0.00}", true));
                // ADC and PWM readings use "0.", so they print as whole numbers.
                fleoutFieldsList.Add(new FieldInfo("Frost", "[ADC]", hygrometerData.FrostCoverageIndex, @"{0,10:0.}"));
                fleoutFieldsList.Add(new FieldInfo("Filt Frost", "[ADC]", hygrometerData.FilteredFrostCoverageIndex, @"{0,10:0.}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Sun", "[ADC]", hygrometerData.SunIndex, @"{0,10:0.}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Heat", "[PWM]", hygrometerData.MirrorHeatIndex, @"{0,10:0.}"));
                // The optics block columns use width 12 to fit their longer names.
                fleoutFieldsList.Add(new FieldInfo("Hyg FPT ADC", "[ADC]", hygrometerData.FrostpointADCIndex, @"{0,12:0.}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Opt Temp", "[deg C]", hygrometerData.OpticsBlockTemperatureIndex, @"{0,12:0.0000}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Opt ADC", "[ADC]", hygrometerData.OpticsBlockTemperatureADCIndex, @"{0,12:0.}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Opt Heat", "[PWM]", hygrometerData.OpticsHeaterPWMIndex, @"{0,12:0.}"));
                // Hygrometer pressure, geopotential altitude and pressure sensor temperature are
                // written next to the radiosonde's own versions of these values.
                fleoutFieldsList.Add(new FieldInfo("Hyg Press", "[mb]", hygrometerData.HygrometerPressureIndex, @"{0,10:0.00}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Geo Alt", "[km]", hygrometerData.HygrometerGeopotAltitudeIndex, @"{0,12:0.0000}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg P Temp", "[deg C]", hygrometerData.HygrometerPressureSensorTemperatureIndex, @"{0,10:0.00}"));
                // The average frostpoint is written with "0.", so it appears as a whole number.
                fleoutFieldsList.Add(new FieldInfo("Hyg Avg FPT", "[deg C]", hygrometerData.AVRAverageFrostpointIndex, @"{0,12:0.}"));
                fleoutFieldsList.Add(new FieldInfo("Hyg Bat", "[V]", hygrometerData.HygrometerBatteryVoltageIndex, @"{0,10:0.00}"));

                // TP2 is written in volts with five decimals.
                fleoutFieldsList.Add(new FieldInfo("TP2", "[V]", hygrometerData.TP2Index, @"{0,10:0.00000}"));
            }

            // COBALD info
            if (cobaldData != null)
            {
                // COBALD backscatter and monitor counts are written as whole numbers, and its
                // temperature with two decimals.
                fleoutFieldsList.Add(new FieldInfo("Co Red S", "[counts]", cobaldData.RedBackscatterIndex, @"{0,10:0.}", true));
                fleoutFieldsList.Add(new FieldInfo("Co BlueS", "[counts]", cobaldData.BlueBackscatterIndex, @"{0,10:0.}", true));
                fleoutFieldsList.Add(new FieldInfo("Co Red M", "[counts]", cobaldData.RedMonitorIndex, @"{0,10:0.}", true));
                fleoutFieldsList.Add(new FieldInfo("Co BlueM", "[counts]", cobaldData.BlueMonitorIndex, @"{0,10:0.}", true));
                fleoutFieldsList.Add(new FieldInfo("Co Temp", "[deg C]", cobaldData.InternalTemperatureIndex, @"{0,10:0.00}", true));
                // The COBALD flag column follows the same intermediate-only rule as the others.
                if (!isFinalOutput)
                    fleoutFieldsList.Add(new FieldInfo("Co Flag", "[]", DataRow.FlagType.COBALD_FLAG, @"{0,10:d}"));
            }

            // Add the full date / time string to the output file if required
            if (isFinalOutput && Settings.Default.outputFullDateTimeColumnsInFleout)
            {
                // Builds a short zone label from the first letter of each word of the local
                // standard time zone name, truncated to three letters and uppercased. For example
                // "Mountain Standard Time" gives "MST", and a one-word name gives a single letter.
                string timezoneAbbreviated = TimeZoneInfo.Local.StandardName;
                StringBuilder abbreviationBuilder = new StringBuilder();
                // RemoveEmptyEntries drops empty words left by repeated spaces, so word[0] below
                // always has a character to read.
                string[] splitZoneName = timezoneAbbreviated.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                foreach (string word in splitZoneName)
                    abbreviationBuilder.Append(word[0]);
                // The abbreviation only labels the units of the local date and time columns; the
                // values themselves come from DateTime.ToLocalTime.
                string abbreviatedName = abbreviationBuilder.ToString();
                // Names with more than three words are cut to their first three initials.
                if (abbreviatedName.Length > 3)
                    abbreviatedName = abbreviatedName.Substring(0, 3);
                abbreviatedName = abbreviatedName.ToUpper();

                // In this custom string six spaces plus yyyy/mm/dd make 16 characters; in the time
                // string below, eight spaces plus hh:mm:ss also make 16, matching their {0,16}
                // headers.
                fleoutFieldsList.Add(new FieldInfo("Date GMT", "[yyyy/mm/dd GMT]", (row =>
                    String.Format(@"      {0:d4}/{1:d2}/{2:d2}", row.DateTime.Year, row.DateTime.Month, row.DateTime.Day)), @"{0,16}"));
                // This second "Time GMT" column sits at the end of the row and uses width 16,
                // whereas the earlier one uses width 15.
                fleoutFieldsList.Add(new FieldInfo("Time GMT", "[hh:mm:ss GMT]", (row =>
                    String.Format(@"        {0:d2}:{1:d2}:{2:d2}", row.DateTime.Hour, row.DateTime.Minute, row.DateTime.Second)), @"{0,16}"));
                // Each local component calls ToLocalTime separately and converts with the
                // machine's current time zone settings.
                fleoutFieldsList.Add(new FieldInfo("Date Local", "[yyyy/mm/dd " + abbreviatedName + "]", (row =>
                    String.Format(@"      {0:d4}/{1:d2}/{2:d2}",
                        row.DateTime.ToLocalTime().Year, row.DateTime.ToLocalTime().Month, row.DateTime.ToLocalTime().Day)), @"{0,16}"));
                fleoutFieldsList.Add(new FieldInfo("Time Local", "[hh:mm:ss " + abbreviatedName + "]", (row =>
                    String.Format(@"        {0:d2}:{1:d2}:{2:d2}",
                        row.DateTime.ToLocalTime().Hour, row.DateTime.ToLocalTime().Minute, row.DateTime.ToLocalTime().Second)), @"{0,16}"));
            }

            // Get the last field info from the output list (used in loops below)
            FieldInfo lastFieldInfo = fleoutFieldsList.LastOrDefault(f => f.FieldIsAvailableForOutput(dataSet));

            // Write out data to the STREAM
            foreach (FieldInfo fieldInfo in fleoutFieldsList)
            {
                // This pass writes the column-name row, skipping any field the data set cannot
                // supply.
                if (fieldInfo.FieldIsAvailableForOutput(dataSet))
                {
                    // Names are padded with HeaderFormat, not the data Format, so custom-string
                    // columns line up with their prebuilt text.
                    streamWriter.Write(fieldInfo.HeaderFormat, fieldInfo.Name);
                    // The comma is decided against lastFieldInfo, the last available entry of the list,
                    // the same way here, in the units row and in the data rows.
                    if (!fieldInfo.Equals(lastFieldInfo))
                        streamWriter.Write(@",");
                }
            }
            // Ends the name row; the Time entry in this row is what the counting scan below looks
            // for.
            streamWriter.WriteLine();
            // The units row is built with the same availability test and the same comma rule, so
            // it has exactly as many cells as the name row.
            foreach (FieldInfo fieldInfo in fleoutFieldsList)
            {
                // Skipping unavailable fields here as well keeps the units aligned under their
                // names.
                if (fieldInfo.FieldIsAvailableForOutput(dataSet))
                {
                    streamWriter.Write(fieldInfo.HeaderFormat, fieldInfo.Units);  // the second row of header, units
                    if (!fieldInfo.Equals(lastFieldInfo))
                        streamWriter.Write(@",");
                }
            }
            // The units row closes the buffered header.
            streamWriter.WriteLine();

            // Finished updating progress manager
            setProgress(50);

            // Written out, read back in stream, count header lines, write final output
            streamWriter.Flush();
            // The memory stream is rewound so the reader sees everything written since the stream
            // was created.
            memoryStream.Seek(0, SeekOrigin.Begin);

            // Count the header lines and the data columns
            int countOfHeaderLines = 0, countOfDataColumns = 0;
            // This reader is reused after the count to copy the header into the file.
            StreamReader streamReader = new StreamReader(memoryStream);
            while (!streamReader.EndOfStream)
            {
                // Every buffered line is counted, including the blank separator and both column
                // header rows.
                string line = streamReader.ReadLine();
                // Grab the headers
                if (line.Contains(@"      Time,"))
                {
                    // The column count comes from the comma-separated name row, which matches
                    // because the Time name is padded to follow six spaces. If no comma follows
                    // Time, or Time is not written at all, nothing matches and the exception below
                    // is thrown.
                    countOfDataColumns = line.Split(new[] {','}).Count();  // this is how headers are split by
                }
                // For example 40 metadata lines, the blank line and the two column rows give 43
                // here.
                ++countOfHeaderLines;
            }
            // A zero count means the name row was never recognised, so nothing is written to disk.
            if (countOfDataColumns == 0)
                throw new Exception(@"Could not find any data columns when scanning fle output");

            // Start writing the data to the temporary file, read the stream out line by line too
            string tempFilePath = filename + @".temporary";
            // The output goes to a ".temporary" sibling first, and filename is replaced only after
            // that file has been written and found non-empty; the finally block then removes the
            // temporary file.
            try
            {
                // Create the file stream for writing out data
                FileStream fileStream = new FileStream(tempFilePath, FileMode.Create);
                if (fileStream == null)
                    throw new Exception(@"Could not open " + tempFilePath + " for writing");
                // Using the stream...
                StreamWriter fileStreamWriter = new StreamWriter(fileStream);

                // With the three lines written next, 43 buffered lines become a stated count of
                // 46.
                countOfHeaderLines += 3; // 2 for date and 1 for DALMELIA/ALMEDOR
                // The produced-on time is the UtcNow value captured before the header was built,
                // and the version comes from the executing assembly.
                fileStreamWriter.WriteLine(
                    String.Format(@"DALMELIA/ALMEDOR sounding data file produced on {0:d4}/{1:d2}/{2:d2} {3:d2}:{4:d2}:{5:d2} GMT " +
                                  @"by SkySonde Processor version {6}", 
                                    now.Year, now.Month, now.Day, 
                                    now.Hour, now.Minute, now.Second,
                                    Assembly.GetExecutingAssembly().GetName().Version.ToString())
                );
                // The header line count counts itself and every line before the first data row.
                fileStreamWriter.WriteLine(@"               Header lines = {0:d}", countOfHeaderLines);
                // The column count is the value found in the name row scan.
                fileStreamWriter.WriteLine(@"               Data columns = {0:d}", countOfDataColumns);
                // Rewinding the underlying stream lets the same reader copy the buffered header
                // unchanged into the file after the three count lines.
                streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                while (!streamReader.EndOfStream)
                    fileStreamWriter.WriteLine(streamReader.ReadLine());
                // Closing the reader also closes the memory stream it wraps.
                streamReader.Close();

                // Write out the rest of the data to file...
                lastFieldInfo = fleoutFieldsList.LastOrDefault(f => f.FieldIsAvailableForOutput(dataSet));
                // Data rows start at the launch index, so rows recorded before launch are not
                // written.
                for (int row = dataSet.LaunchIndex; row < dataSet.Size(); ++row)
                {
                    // Each row is written with the same field list and availability test as the
                    // header rows, so its cells line up with the names and units.
                    DataRow dataRow = dataSet[row];
                    foreach (FieldInfo fieldInfo in fleoutFieldsList)
                    {
                        if (fieldInfo.FieldIsAvailableForOutput(dataSet))
                        {
                            // Numeric columns are checked first; a field with a non-negative index
                            // is written from the row even if it also has a flag type or custom
                            // string.
                            if (fieldInfo.Index >= 0)
                            {
                                // The row indexer receives isFinalOutput along with the column
                                // index, so the final and intermediate files can read different
                                // values.
                                double value = dataRow[fieldInfo.Index, isFinalOutput, true];
                                // Round the data to sig figs if required
                                if (fieldInfo.SigFigs >= 0)
                                    value = ExtraCalculations.RoundToSignificantDigits(value, fieldInfo.SigFigs);
                                // The value is written with the field's data Format, e.g.
                                // "{0,10:0.00}" right-aligns 3.14159 as "      3.14".
                                fileStreamWriter.Write(fieldInfo.Format, value);
                                if (!fieldInfo.Equals(lastFieldInfo))
                                    fileStreamWriter.Write(@",");
                            }
                            else if (!fieldInfo.FlagFieldType.Equals(DataRow.FlagType.NONE))
                            {
                                // A flag cell is written as 1 when the row's flag is set and 0
                                // otherwise, using the field's "{0,10:d}" format.
                                fileStreamWriter.Write(fieldInfo.Format, dataRow.GetFlag(fieldInfo.FlagFieldType) ? 1 : 0);
                                if (!fieldInfo.Equals(lastFieldInfo))
                                    fileStreamWriter.Write(@",");
                            }
                            else if (fieldInfo.CustomStringFromRow != null)
                            {
                                // Custom strings are written as returned, with no Format applied,
                                // so their built-in padding is what keeps them aligned.
                                fileStreamWriter.Write(fieldInfo.CustomStringFromRow(dataRow));
                                if (!fieldInfo.Equals(lastFieldInfo))
                                    fileStreamWriter.Write(@",");
                            }
                            else
                                throw new Exception(@"Invalid field in fieldlist for fle2 generation: " + fieldInfo.Name);
                        }
                    }
                    // Each data row ends without a trailing comma, because the last available
                    // field never gets one.
                    fileStreamWriter.WriteLine();
                }

                // Confirm the recent writes to the filestream
                setProgress(75);
                // The writer is flushed and closed before the size check, so the file length
                // reflects every row written.
                fileStreamWriter.Flush();
                fileStreamWriter.Close();
                FileInfo fileInfo = new FileInfo(tempFilePath);
                // An empty temporary file stops the copy, so an existing target file is left
                // untouched.
                if (fileInfo.Length <= 0)
                    throw new Exception(@"No fle2 data written to temporary file for some reason, critical failure");
                // The copy overwrites any existing file at filename.
                File.Copy(tempFilePath, filename, true);
            }
            finally
            {
                // This cleanup runs on success and on failure alike, and deletes the temporary
                // file only when it exists.
                FileInfo fileInfo = new FileInfo(tempFilePath);
                if (fileInfo.Exists)
                    fileInfo.Delete();
            }
            // Final progress step: the target file has been replaced and the temporary file
            // removed.
            setProgress(100);
        }

        #endregion
    }
}
