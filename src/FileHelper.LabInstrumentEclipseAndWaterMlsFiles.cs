/*
 * Writes five kinds of output file from the program's data models. The edited lab CSV and the two
 * NASA Ames 1001 text files come from a hygrometer lab data set. A KML descent path is simulated
 * from a radiosonde's ascent winds and descent rates. A CSV lines up satellite MLS water vapor
 * profiles against the launch. Each writer opens its own stream or XML writer, writes a fixed
 * header block and then one line per data row, and closes it at the end. The two NASA Ames writers
 * share the same loop, which puts rows on a whole-second grid and fills gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        /// <summary>
        /// Copies every header column except the flag column, matched by trimmed, lower-cased name,
        /// in original order, then appends the flag as the last column. Data rows skip the same
        /// index, so header and values stay aligned. If no column has that name, labDataIndex stays
        /// -1 and nothing is skipped.
        /// </summary>
        public static void WriteHygroLabInstrumentEditedCSVFile(string fileName, DataModels.HygrometerLabInstrumentData hygrometerLabInstrumentData)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);

            DataModels.DataSet labDataSet = hygrometerLabInstrumentData.DataSet;

            List<string> headerNames = labDataSet.HeaderDict.GetHeaderFieldNames();

            // The title line comes before the column names, so a reader must skip one line before
            // the header row.
            sw.WriteLine("Hygro Control Edited Lab Instrument Data");
            sw.Write("date [GMT], time [GMT], millisecond, ");
            int labDataIndex = -1;
            for (int i = 0; i < headerNames.Count; i++)
            {
                if (headerNames[i].Trim().ToLower() != "hygro lab instrument flag")
                    sw.Write((i == 0 ? "" : ", ") + headerNames[i]);
                else
                    labDataIndex = i;
            }
            sw.WriteLine(", hygro lab instrument flag");

            for (int rowIndex = 0; rowIndex < labDataSet.Size(); rowIndex++)
            {
                DataModels.DataRow row = labDataSet[rowIndex];

                // The three time columns are built from the row's DateTime: the year is
                // zero-padded to four digits, month, day, hour, minute and second to two, and
                // milliseconds are left unpadded.
                sw.Write(string.Format("{0:d4}/{1:d2}/{2:d2}, {3:d2}:{4:d2}:{5:d2}, {6:d}, ",
                    row.DateTime.Year, row.DateTime.Month, row.DateTime.Day, row.DateTime.Hour, row.DateTime.Minute, row.DateTime.Second,
                    row.DateTime.Millisecond));

                for (int i = 0; i < row.Size(); i++)
                {
                    if (i == labDataIndex)
                        continue;
                    // Values are written with five decimals. Data fields are joined by "," while
                    // the header uses ", ".
                    sw.Write((i == 0 ? "" : ",") + string.Format("{0:0.00000}", row[i]));
                }
                // The boolean flag is written as 1 or 0 in the final column, matching the header
                // added after the loop.
                sw.WriteLine(", " + (row.GoodHygroLabInstrumentFlag ? 1 : 0).ToString());
            }

            sw.Close();
        }

        /// <summary>
        /// Writes one line per whole second since midnight of the first row's date. Rows that fail
        /// the flag, and seconds with no row, are written as -99999 in every data column. The first
        /// row is read before anything else, so the data set must not be empty.
        /// </summary>
        public static void WriteHygroLabInstrumentNASAAmesFile(string fileName, DataModels.HygrometerLabInstrumentData hygrometerLabInstrumentData)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);

            DataModels.DataSet labDataSet = hygrometerLabInstrumentData.DataSet;

            // Only the first row's date is used, for the begin and revision dates in the header.
            DateTime launchDTG = labDataSet[0].DateTime;

            sw.WriteLine("36, 1001");
            sw.WriteLine("Doe, Jane; Roe, Richard; Smith, Alex");
            sw.WriteLine("NOAA, Earth System Research Laboratory, Global Monitoring Division");
            sw.WriteLine("NOAA Frostpoint Hygrometer Lab Instrument (FPH)");
            sw.WriteLine("AquaVIT 2");
            sw.WriteLine("1, 1");
            sw.WriteLine(string.Format("{0:d4}, {1:d2}, {2:d2}, {0:d4}, {1:d2}, {2:d2}", launchDTG.Year, launchDTG.Month, launchDTG.Day));
            sw.WriteLine("1");
            sw.WriteLine("Time_UTC, seconds, elapsed time from midnight UTC");
            // Three dependent variables follow. The next two lines give one scale factor and one
            // missing value for each, and the missing value matches the -99999 written in the data
            // loop.
            sw.WriteLine("3");
            sw.WriteLine("1, 1, 1");
            sw.WriteLine("-99999, -99999, -99999");
            sw.WriteLine("Pressure, hPa");
            sw.WriteLine("Frostpoint_Temperature, deg C, NOAA FPH frostpoint temperature");
            sw.WriteLine("Water_Vapor_Mixing_Ratio, ppmv, NOAA FPH water vapor mixing ratio");
            sw.WriteLine("1");
            sw.WriteLine("The mixing ratio calculation uses the Goff Gratch saturation vapor pressure over ice formulation from http://vaporpressure.example/vp.html, with the psat/(pressure-psat) mixing ratio equation");
            // Count of the normal comment lines that follow, ending with the column name line.
            // There are 18 from the contact line through the column names.
            sw.WriteLine("18");
            sw.WriteLine("PI_CONTACT_INFO: 555-010-0100, Jane Doe, NOAA R/GMD1, 1 Example Road, Sample Town XX 00000, jane.doe@mail.example, richard.roe@mail.example, alex.smith@mail.example");
            sw.WriteLine("PLATFORM: lab instrument");
            sw.WriteLine("LOCATION: AIDA Chamber, KIT Campus, Karlsruhe Germany");
            sw.WriteLine("ASSOCIATED_DATA: N/A");
            sw.WriteLine("INSTRUMENT_INFO: The NOAA FPH is a cryogenic frostpoint hygrometer, more info available at: http://www.esrl.noaa.gov/gmd/ozwv/wvap/");
            sw.WriteLine("DATA_INFO: mixing ratios are represented in ppmv");
            sw.WriteLine("UNCERTAINTY: +/- 10% for H2O_MR");
            sw.WriteLine("ULOD_FLAG: -7777");
            sw.WriteLine("ULOD_VALUE: N/A");
            sw.WriteLine("LLOD_FLAG: -8888");
            sw.WriteLine("LLOD_VALUE: N/A");
            sw.WriteLine("DM_CONTACT_INFO: N/A");
            sw.WriteLine("PROJECT_INFO: AquaVIT 2 Campaign, April 2-19 2013; KIT Campus, Karlsruhe Germany (http://www.imk-aaf.kit.edu/621.php)");
            sw.WriteLine("STIPULATIONS_ON_USE: N/A");
            sw.WriteLine("OTHER_COMMENTS: ");
            sw.WriteLine("REVISION: R0");
            sw.WriteLine("R0: Initial data with minimal editing.  ");
            sw.WriteLine("Time_UTC, Pressure, Frostpoint_Temperature, Water_Vapor_Mixing_Ratio");

            // All seconds are measured from midnight of the first row's day. A run that crosses
            // midnight keeps counting upward: a row at 00:00:05 the next day gives 86405.
            DateTime startOfDay = new DateTime(labDataSet[0].DateTime.Year, labDataSet[0].DateTime.Month, labDataSet[0].DateTime.Day, 0, 0, 0);

            // One below the first row's rounded second of day. This lets the loop start without
            // writing any gap-fill lines before the first row.
            int lastSec = (int)Math.Round((labDataSet[0].DateTime - startOfDay).TotalSeconds, 0) - 1;

            for (int rowIndex = 0; rowIndex < labDataSet.Count; rowIndex++)
            {
                DataModels.DataRow row = labDataSet[rowIndex];

                // Truncated to a whole second. Rows 100.2 s and 100.9 s after midnight both map to
                // 100, so only the first of them is kept by the check below.
                int newSec = (int)(row.DateTime - startOfDay).TotalSeconds;

                // Seconds must never decrease. A backward step stops the write with an exception,
                // and lines already written stay in the file.
                if (newSec < lastSec)
                    throw new Exception("Weird seconds since midnight direction reversal at row " + rowIndex.ToString());

                if (newSec == lastSec)
                {
                    continue;
                }

                // Fills each missing second with a line of missing values. With lastSec 100 and
                // newSec 103, lines for 101 and 102 are written, then the row for 103.
                while (newSec - lastSec > 1)
                {
                    sw.WriteLine(string.Format("{0:d}, {1:d}, {2:d}, {3:d}", ++lastSec, -99999, -99999, -99999));
                }

                if (row.GoodHygroLabInstrumentFlag)
                {
                    // Pressure is written with one decimal, and frostpoint and mixing ratio with
                    // three. Each is read through the column index held by the lab data object.
                    sw.WriteLine(string.Format("{0:d}, {1:0.0}, {2:0.000}, {3:0.000}",
                        newSec,
                        row[hygrometerLabInstrumentData.PressureIndex],
                        row[hygrometerLabInstrumentData.FrostpointDegCIndex],
                        row[hygrometerLabInstrumentData.WaterVaporMixingRatioIndex]));
                }
                else
                {
                    sw.WriteLine(string.Format("{0:d}, {1:d}, {2:d}, {3:d}",
                        newSec, -99999, -99999, -99999));
                }

                // Updated only after a line for newSec has been written, so a later row in the
                // same second is skipped.
                lastSec = newSec;
            }

            sw.Close();
        }

        /// <summary>
        /// Works exactly like the three-variable writer, with the liquid mixing ratio added as a
        /// fourth dependent variable. Every fill line, missing-value line and data line carries one
        /// more column.
        /// </summary>
        public static void WriteHygroLabInstrumentNASAAmesFileWithExtraMixingRatioCalcs(string fileName, DataModels.HygrometerLabInstrumentData hygrometerLabInstrumentData)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);

            DataModels.DataSet labDataSet = hygrometerLabInstrumentData.DataSet;

            DateTime launchDTG = labDataSet[0].DateTime;

            sw.WriteLine("38, 1001");
            sw.WriteLine("Doe, Jane; Roe, Richard; Smith, Alex");
            sw.WriteLine("NOAA, Earth System Research Laboratory, Global Monitoring Division");
            sw.WriteLine("NOAA Frostpoint Hygrometer Lab Instrument (FPH)");
            sw.WriteLine("AquaVIT 2");
            sw.WriteLine("1, 1");
            sw.WriteLine(string.Format("{0:d4}, {1:d2}, {2:d2}, {0:d4}, {1:d2}, {2:d2}", launchDTG.Year, launchDTG.Month, launchDTG.Day));
            sw.WriteLine("1");
            sw.WriteLine("Time_UTC, seconds, elapsed time from midnight UTC");
            // Four dependent variables, so the scale and missing-value lines each list four
            // entries.
            sw.WriteLine("4");
            sw.WriteLine("1, 1, 1, 1");
            sw.WriteLine("-99999, -99999, -99999, -99999");
            sw.WriteLine("Pressure, hPa");
            sw.WriteLine("Frostpoint_Temperature, deg C, NOAA FPH frostpoint temperature");
            sw.WriteLine("Water_Vapor_Mixing_Ratio, ppmv, NOAA FPH water vapor mixing ratio");
            sw.WriteLine("Water_Vapor_Mixing_Ratio_WRT_Liquid, ppmv, NOAA FPH water vapor mixing ratio with respect to liquid");
            // Two special comment lines follow, one for each mixing ratio calculation.
            sw.WriteLine("2");
            sw.WriteLine("The mixing ratio calculation uses the Goff Gratch saturation vapor pressure over ice formulation from http://vaporpressure.example/vp.html, with the psat/(pressure-psat) mixing ratio equation");
            sw.WriteLine("The mixing ratio wrt liquid calculation uses the Hyland and Wexler saturation vapor pressure over liquid formulation from http://vaporpressure.example/vp.html, with the psat/(pressure-psat) mixing ratio equation");
            sw.WriteLine("18");
            sw.WriteLine("PI_CONTACT_INFO: 555-010-0100, Jane Doe, NOAA R/GMD1, 1 Example Road, Sample Town XX 00000, jane.doe@mail.example, richard.roe@mail.example, alex.smith@mail.example");
            sw.WriteLine("PLATFORM: lab instrument");
            sw.WriteLine("LOCATION: AIDA Chamber, KIT Campus, Karlsruhe Germany");
            sw.WriteLine("ASSOCIATED_DATA: N/A");
            sw.WriteLine("INSTRUMENT_INFO: The NOAA FPH is a cryogenic frostpoint hygrometer, more info available at: http://www.esrl.noaa.gov/gmd/ozwv/wvap/");
            sw.WriteLine("DATA_INFO: mixing ratios are represented in ppmv");
            sw.WriteLine("UNCERTAINTY: +/- 10% for H2O_MR");
            sw.WriteLine("ULOD_FLAG: -7777");
            sw.WriteLine("ULOD_VALUE: N/A");
            sw.WriteLine("LLOD_FLAG: -8888");
            sw.WriteLine("LLOD_VALUE: N/A");
            sw.WriteLine("DM_CONTACT_INFO: N/A");
            sw.WriteLine("PROJECT_INFO: AquaVIT 2 Campaign, April 2-19 2013; KIT Campus, Karlsruhe Germany (http://www.imk-aaf.kit.edu/621.php)");
            sw.WriteLine("STIPULATIONS_ON_USE: N/A");
            sw.WriteLine("OTHER_COMMENTS: ");
            sw.WriteLine("REVISION: R0");
            sw.WriteLine("R0: Initial data with minimal editing.  ");
            sw.WriteLine("Time_UTC, Pressure, Frostpoint_Temperature, Water_Vapor_Mixing_Ratio, Water_Vapor_Mixing_Ratio_WRT_Liquid");

            DateTime startOfDay = new DateTime(labDataSet[0].DateTime.Year, labDataSet[0].DateTime.Month, labDataSet[0].DateTime.Day, 0, 0, 0);

            int lastSec = (int)Math.Round((labDataSet[0].DateTime - startOfDay).TotalSeconds, 0) - 1;

            for (int rowIndex = 0; rowIndex < labDataSet.Count; rowIndex++)
            {
                DataModels.DataRow row = labDataSet[rowIndex];

                int newSec = (int)(row.DateTime - startOfDay).TotalSeconds;

                if (newSec < lastSec)
                    throw new Exception("Weird seconds since midnight direction reversal at row " + rowIndex.ToString());

                if (newSec == lastSec)
                {
                    continue;
                }

                // Gap lines have five fields here, a second plus four missing values, to match the
                // header.
                while (newSec - lastSec > 1)
                {
                    sw.WriteLine(string.Format("{0:d}, {1:d}, {2:d}, {3:d}, {4:d}", ++lastSec, -99999, -99999, -99999, -99999));
                }

                if (row.GoodHygroLabInstrumentFlag)
                {
                    sw.WriteLine(string.Format("{0:d}, {1:0.0}, {2:0.000}, {3:0.000}, {4:0.000}",
                        newSec,
                        row[hygrometerLabInstrumentData.PressureIndex],
                        row[hygrometerLabInstrumentData.FrostpointDegCIndex],
                        row[hygrometerLabInstrumentData.WaterVaporMixingRatioIndex],
                        row[hygrometerLabInstrumentData.WaterVaporMixingRatioLiquidIndex]));
                }
                else
                {
                    sw.WriteLine(string.Format("{0:d}, {1:d}, {2:d}, {3:d}, {4:d}",
                        newSec, -99999, -99999, -99999, -99999));
                }

                lastSec = newSec;
            }

            sw.Close();
        }

        /// <summary>
        /// Linear scan with exact floating-point equality. Only an identical GPS altitude counts as
        /// a match.
        /// </summary>
        static bool EclipseListContainsAltitude(List<EclipseRow> eList, double gpsAlt)
        {
            foreach (EclipseRow e in eList)
            {
                if (e.gpsAlt == gpsAlt)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Simulates a descent from a fixed start point and altitude. It is driven by the ascent
        /// winds from this sounding and the descent rates measured after the turn, and the path is
        /// written as a KML LineString. The steps are: collect ascent rows, split the winds into
        /// components and fit splines to them, fit a spline to descent rate against altitude, then
        /// step down 10 m at a time, moving the position by the wind's drift.
        /// </summary>
        public static void WriteEclipseForecastKML(string filename, DataModels.RadiosondeData radiosondeData)
        {
            DataModels.DataSet d = radiosondeData.DataSet;
            List<EclipseRow> eList = new List<EclipseRow>();
            // Rows from LaunchIndex up to two before TurnIndex form the ascent part of the flight.
            for (int dataIndex = d.LaunchIndex; dataIndex <= d.TurnIndex - 2; dataIndex++)
            {
                DataModels.DataRow dr = d[dataIndex];
                EclipseRow e = new EclipseRow();
                e.pressure = dr[radiosondeData.PressureIndex, true, true];
                e.altitude = dr[radiosondeData.AltitudeIndex, true, true];
                e.riseRate = dr[radiosondeData.RiseRateIndex, true, true];
                e.gpsLat = dr[radiosondeData.GPSLatitudeIndex, true, true];
                e.gpsLon = dr[radiosondeData.GPSLongitudeIndex, true, true];
                e.gpsAlt = dr[radiosondeData.GPSAltitudeIndex, true, true];
                e.gpsNumSats = dr[radiosondeData.GPSNumSatsIndex, true, true];
                e.windSpeed = dr[radiosondeData.GPSWindSpeedIndex, true, true];
                e.windDir = dr[radiosondeData.GPSWindDirectionIndex, true, true];

                // A row is kept only if its GPS altitude is not already in the list and none of
                // altitude, rise rate, latitude, longitude or GPS altitude is NaN. Wind may still
                // be NaN and is filtered below.
                if (!EclipseListContainsAltitude(eList, e.gpsAlt) &&
                    !(double.IsNaN(e.altitude) || double.IsNaN(e.riseRate) || double.IsNaN(e.gpsLat) || double.IsNaN(e.gpsLon) || double.IsNaN(e.gpsAlt)))
                    eList.Add(e);
            }

            // Ordered with EclipseRow's own CompareTo. The alts list below is taken after sorting,
            // so it stays parallel to eList.
            eList.Sort((EclipseRow e1, EclipseRow e2) => { return e1.CompareTo(e2); });


            List<double> alts = eList.Select(e => e.gpsAlt).ToList();

            List<double> windAlts = new List<double>();
            List<double> xWinds = new List<double>();
            List<double> yWinds = new List<double>();
            for (int i = 0; i < eList.Count; i++)
            {
                double wspd = eList[i].windSpeed;
                double wdir = eList[i].windDir;

                // Speed and direction are split into east (sine) and north (cosine) parts so they
                // can be interpolated separately. For example, 10 m/s at 90 degrees gives x = 10
                // and y of about 0.
                if (!(double.IsNaN(wspd) || double.IsNaN(wdir)))
                {
                    windAlts.Add(alts[i]);
                    xWinds.Add(wspd * Math.Sin(ExtraCalculations.DegreesToRadians(wdir)));
                    yWinds.Add(wspd * Math.Cos(ExtraCalculations.DegreesToRadians(wdir)));
                }
            }

            var xSpline = MathNet.Numerics.Interpolate.CubicSplineRobust(windAlts, xWinds);
            var ySpline = MathNet.Numerics.Interpolate.CubicSplineRobust(windAlts, yWinds);
            // Outside the range of wind altitudes, the speed at the first or last wind point is
            // held constant instead of extrapolating the spline. These bounds are taken from the
            // first and last entries in list order.
            double xClampMaxAlt = windAlts[windAlts.Count - 1];
            double xClampMinAlt = windAlts[0];
            double xClampMaxVel = xWinds[xWinds.Count - 1];
            double xClampMinVel = xWinds[0];
            double yClampMaxAlt = windAlts[windAlts.Count - 1];
            double yClampMinAlt = windAlts[0];
            double yClampMaxVel = yWinds[yWinds.Count - 1];
            double yClampMinVel = yWinds[0];

            List<double> riseRateAlts = new List<double>();
            List<double> riseRates = new List<double>();
            // Descent data starts one row before TurnIndex. Only points with altitude strictly
            // between 0 and 40, rise rate below 1 and above -200, and an altitude not already seen
            // are kept, so the descent spline has distinct altitudes.
            for (int dataIndex = d.TurnIndex - 1; dataIndex < d.Count; dataIndex++)
            {
                double alt = d[dataIndex][radiosondeData.AltitudeIndex];
                double rise = d[dataIndex][radiosondeData.RiseRateIndex];
                if (!(double.IsNaN(alt) || double.IsNaN(rise)))
                {
                    if (alt > 0 && alt < 40 && rise < 1 && rise > -200)
                    {
                        if (!riseRateAlts.Contains(alt))
                        {
                            riseRateAlts.Add(alt);
                            riseRates.Add(rise);
                        }
                    }
                }
            }

            double[] raaArray = riseRateAlts.ToArray();
            double[] rrArray = riseRates.ToArray();
            // Sorts the altitudes and, through the two-array overload, moves each rate along with
            // its altitude, so the pairs stay matched.
            Array.Sort(raaArray, rrArray);
            List<double> sortedRiseRateAlts = raaArray.Cast<double>().ToList();
            List<double> sortedRiseRates = rrArray.Cast<double>().ToList();

            var riseRateSpline = MathNet.Numerics.Interpolate.CubicSplineRobust(sortedRiseRateAlts, sortedRiseRates);
            // Above this fixed altitude the fixed rate on the line below is used. Below the
            // minimum bound, the last accepted descent point, in collection order, sets both
            // altitude and rate.
            double riseClampMaxAlt = 30.386;
            double riseClampMinAlt = riseRateAlts[riseRateAlts.Count - 1];
            double riseClampMaxVel = -46.53;
            double riseClampMinVel = riseRates[riseRates.Count - 1];

            XmlTextWriter writer = null;
            writer = new System.Xml.XmlTextWriter(filename, Encoding.UTF8);
            // Indented output puts each element on its own line. The coordinate text is written as
            // one string with embedded newlines.
            writer.Formatting = System.Xml.Formatting.Indented;

            // Write XML data To file
            writer.WriteStartDocument();

            writer.WriteStartElement("kml");
            writer.WriteAttributeString("xmlns", "http://www.opengis.net/kml/2.2");
            writer.WriteStartElement("Document");

            writer.WriteElementString("name", "Eclipse descent simulation using ascent winds");

            writer.WriteStartElement("Style");
            writer.WriteAttributeString("id", "DescentStyle");
            writer.WriteStartElement("LineStyle");
            // KML colors are hex in alpha, blue, green, red order. The first byte is the opacity.
            writer.WriteElementString("color", "7FFFCC00");
            writer.WriteElementString("width", "6");
            writer.WriteEndElement();
            writer.WriteStartElement("PolyStyle");
            writer.WriteElementString("color", "3FFFF5CC");
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Placemark");
            writer.WriteStartElement("name");
            writer.WriteString("Balloon Simulated Descent");
            writer.WriteEndElement();
            writer.WriteStartElement("styleUrl");
            writer.WriteString("#DescentStyle");
            writer.WriteEndElement();


            // Extrude draws a wall down to the ground under the line. Absolute mode makes the
            // third coordinate meters above sea level, not above terrain.
            writer.WriteStartElement("LineString");
            writer.WriteStartElement("extrude");
            writer.WriteString("1");
            writer.WriteEndElement();
            writer.WriteStartElement("tessellate");
            writer.WriteString("1");
            writer.WriteEndElement();
            writer.WriteStartElement("altitudeMode");
            writer.WriteString("absolute");
            writer.WriteEndElement();
            writer.WriteStartElement("coordinates");
            // The coordinates element is left open. The loop then writes its text directly, and
            // the five closing calls after the loop close it along with LineString, Placemark,
            // Document and kml.
            writer.Flush();

            // The descent starts from these fixed coordinates and altitude, not from the
            // sounding's data. It ends at 2.2 km, moving in 10 m steps, which gives about 1235
            // points.
            double currentLat = 43.4197;
            double currentLon = -109.67266667;
            double startAltKM = 14.556900;
            double endAltKM = 2.2;
            double stepDistanceMeters = 10;
            double stepDistanceKM = stepDistanceMeters / 1000.0;

            // The first point is one step below the start altitude. Subtracting 0.01 repeatedly
            // can drift slightly, so the last point near 2.2 km may or may not be included.
            for (double currentAltKM = (startAltKM - stepDistanceKM); currentAltKM >= endAltKM; currentAltKM -= stepDistanceKM)
            {
                double xComponentMs;
                double yComponentMs;


                if (currentAltKM > xClampMaxAlt)
                {
                    xComponentMs = xClampMaxVel;
                }
                else if (currentAltKM < xClampMinAlt)
                {
                    xComponentMs = xClampMinVel;
                }
                else
                {
                    xComponentMs = xSpline.Interpolate(currentAltKM);
                }

                if (currentAltKM > yClampMaxAlt)
                {
                    yComponentMs = yClampMaxVel;
                }
                else if (currentAltKM < yClampMinAlt)
                {
                    yComponentMs = yClampMinVel;
                }
                else
                {
                    yComponentMs = ySpline.Interpolate(currentAltKM);
                }

                // Atan2 of east over north gives the bearing the wind comes from, in the same
                // convention as the measured direction. For example, x = 10, y = 0 gives 90
                // degrees.
                double windBearingDeg = ExtraCalculations.RadiansToDegrees(Math.Atan2(xComponentMs, yComponentMs));
                double windSpeedMs = Math.Sqrt(xComponentMs * xComponentMs + yComponentMs * yComponentMs);
                double riseRateMs = double.NaN;
                // Descent rate uses the same clamp-or-interpolate rule as the wind, with the
                // bounds set after the spline was fitted.
                if (currentAltKM > riseClampMaxAlt)
                    riseRateMs = riseClampMaxVel;
                else if (currentAltKM < riseClampMinAlt)
                    riseRateMs = riseClampMinVel;
                else
                    riseRateMs = riseRateSpline.Interpolate(currentAltKM);

                // This holds the seconds needed to fall one 10 m step. For
                // example, a rate of -20 m/s gives 0.5 s, and 8 m/s of wind then moves the balloon
                // 4 m, or 0.004 km. A rate of exactly 0 gives infinity.
                double stepSeconds = Math.Abs(stepDistanceMeters * 1 / riseRateMs);
                // Horizontal drift in km is the wind speed times the seconds spent falling the
                // step.
                double distanceKM = (windSpeedMs * stepSeconds) / 1000.0;

                // Adding 180 turns the wind's source bearing into the direction it carries the
                // balloon. A wind from 90 degrees moves it toward 270 degrees.
                double bearingDeg = ExtraCalculations.NormalizeAngleDegrees(windBearingDeg + 180.0);

                // The new position becomes the start of the next step, so drift builds up along
                // the path.
                ExtraCalculations.LatLon newPos = ExtraCalculations.DestinationGivenDistanceAndBearingFromStartLatLon(distanceKM, bearingDeg, currentLat, currentLon);

                currentLat = newPos.latitude;
                currentLon = newPos.longitude;

                // KML coordinates are longitude, latitude, altitude, in that order. The altitude
                // is converted from km to whole meters, for example 14.5469 km becomes 14547.
                writer.WriteString(string.Format("{0:0.00000000},{1:0.00000000},{2:d}\n", currentLon, currentLat, (int)Math.Round(currentAltKM * 1000.0, 0)));
                writer.Flush();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Close();
        }

        /// <summary>
        /// Writes a CSV that compares satellite MLS water vapor profiles with the sounding. It has
        /// a header of launch and window details, rows giving each profile's position and time,
        /// then a pressure table holding the hygrometer value, the MLS median and every profile's
        /// values.
        /// </summary>
        public static void OutputWaterMLSSatelliteCSVFile(string filename, DataModels.SatelliteWaterDataSet mlsDataSet, string flightNumber, DateTime launchDateTime, string stationLocation, double stationLat, double stationLon, string hygrometerNumber, double hygrometerTotalColumnWater, string originalLoadedFilename)
        {
            if (mlsDataSet == null)
                throw new Exception("Missing MLS WVMR data for file output");

            // Blocks until the MLS data set's download has finished, so the counts and lists
            // checked next are complete.
            mlsDataSet.WaitOnMLSDownloadFinishing();

            // The latitude, longitude and time lists must all hold exactly NumMLSProfiles entries,
            // because every per-profile loop below indexes all three lists up to that count.
            if (!(mlsDataSet.MLSProfileLatitudeList.Count == mlsDataSet.MLSProfileLongitudeList.Count
                  && mlsDataSet.MLSProfileLatitudeList.Count == mlsDataSet.MLSProfileDateTimeList.Count)
                || !(mlsDataSet.MLSProfileLatitudeList.Count == mlsDataSet.NumMLSProfiles))
                throw new Exception("Invalid MLS meta data counts for file output");

            bool isCFH = false;
            // Any 'l' or 'L' in the hygrometer number marks a CFH. Every other number is reported
            // as FPH.
            if (hygrometerNumber.ToLower().Contains("l"))
                isCFH = true;

            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);

            sw.WriteLine("num header lines, 25");
            sw.WriteLine("flight number, {0}", flightNumber);
            sw.WriteLine("flight date [gmt], {0:d4}/{1:d2}/{2:d2}", launchDateTime.Year, launchDateTime.Month, launchDateTime.Day);
            sw.WriteLine("flight time [gmt], {0:d2}:{1:d2}:{2:d2}", launchDateTime.Hour, launchDateTime.Minute, launchDateTime.Second);
            sw.WriteLine("station location,{0}", stationLocation);
            sw.WriteLine("station latitude [deg], {0:0.000000}", stationLat);
            sw.WriteLine("station longitude [deg], {0:0.000000}", stationLon);
            // Keeps only the file name and drops its directory.
            string originalFileSource = new FileInfo(originalLoadedFilename).Name;
            sw.WriteLine("original file source, {0}", originalFileSource);
            sw.WriteLine("hygrometer type, {0}", isCFH ? "CFH" : "FPH");
            sw.WriteLine("hygrometer number, {0}", hygrometerNumber);
            sw.WriteLine("total column water [mm], {0:0.00}", hygrometerTotalColumnWater);
            // The coincidence windows come from the application settings, not from the data set.
            sw.WriteLine("mls latitude window [+/- deg], {0:0.00}", Properties.Settings.Default.mlsCoincidenceDegLat);
            sw.WriteLine("mls longitude window [+/- deg], {0:0.00}", Properties.Settings.Default.mlsCoincidenceDegLon);
            sw.WriteLine("mls time window [+/- hours], {0:0.00}", Properties.Settings.Default.mlsCoincidenceHours);
            sw.WriteLine("mls version, {0}", mlsDataSet.MLSVersionNumber.ToString());
            sw.WriteLine("number of mls profiles, {0:d}", mlsDataSet.NumMLSProfiles);

            // The three empty fields after the label place the first profile value in column five.
            // That matches the table below, where four fixed columns come before the profile
            // columns.
            sw.Write("mls profile latitudes [deg],,,");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(",{0:0.000000}", mlsDataSet.MLSProfileLatitudeList[i]);
            sw.WriteLine();

            sw.Write("mls profile longitudes [deg],,,");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(",{0:0.000000}", mlsDataSet.MLSProfileLongitudeList[i]);
            sw.WriteLine();

            sw.Write("mls profile dates [gmt],,,");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(",{0:d4}/{1:d2}/{2:d2}", 
                    mlsDataSet.MLSProfileDateTimeList[i].Year, 
                    mlsDataSet.MLSProfileDateTimeList[i].Month,
                    mlsDataSet.MLSProfileDateTimeList[i].Day);
            sw.WriteLine();

            sw.Write("mls profile times [gmt],,,");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(",{0:d2}:{1:d2}:{2:d2}",
                    mlsDataSet.MLSProfileDateTimeList[i].Hour,
                    mlsDataSet.MLSProfileDateTimeList[i].Minute,
                    mlsDataSet.MLSProfileDateTimeList[i].Second);
            sw.WriteLine();

            sw.Write("mls profile hour diff [hours],,,");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(",{0:+0.0000;-0.0000}", ((mlsDataSet.MLSProfileDateTimeList[i] - launchDateTime).TotalHours));
            sw.WriteLine();

            sw.Write("mls profile distance from launch [km],,,");
            // Great-circle style distance from the station to each profile, written with three
            // decimals under the km label.
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(",{0:0.000}", ExtraCalculations.DistanceBetweenLatLonPoints(
                    stationLat, stationLon,
                    mlsDataSet.MLSProfileLatitudeList[i], mlsDataSet.MLSProfileLongitudeList[i]));
            sw.WriteLine();

            sw.WriteLine();
            sw.Write("MLS Pressure, Matching Altitude, FPH on MLS AK, MLS Median");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(", MLS Profile {0:d}", i);
            sw.WriteLine();

            sw.Write("[mb], [km], [wvmr ppmv], [wvmr ppmv]");
            for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                sw.Write(", [wvmr ppmv]");
            sw.WriteLine();

            int mlsFirstRowIndex = -1;
            int mlsLastRowIndex = -1;
            // Scans every row. It keeps the last row whose pressure is within 0.002 of 316.228 as
            // the first table row, and the last row within 0.00000002 of 0.00215443 as the final
            // table row. Rows with NaN pressure are ignored.
            for (int mlsRowIndex = 0; mlsRowIndex < mlsDataSet.Count; mlsRowIndex++)
            {
                double pressureVal = mlsDataSet[mlsRowIndex][mlsDataSet.MLSPressureIndex];
                if (!double.IsNaN(pressureVal))
                {
                    double delta = Math.Abs(pressureVal - 316.228);
                    if (delta <= 0.002)
                        mlsFirstRowIndex = mlsRowIndex;
                    double delta2 = Math.Abs(pressureVal - 0.00215443);
                    if (delta2 <= 0.00000002)
                        mlsLastRowIndex = mlsRowIndex;
                }
            }

            // If either bound pressure is missing, a placeholder table is written: each pressure
            // in mlsWVMRPressures with NaN in the altitude, FPH and median columns, and no profile
            // columns. A status message is reported and the method returns early.
            if (mlsFirstRowIndex < 0 || mlsLastRowIndex < 0)
            {
                foreach (double pressureVal in mlsWVMRPressures)
                    sw.WriteLine("{0:E}, {1:0.000}, {2:E}, {3:E}", pressureVal, double.NaN, double.NaN, double.NaN);

                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("No MLS pressure data available, outputting empty MLS file");
                sw.Close();
                return;
            }

            // The range includes both bound rows. If the first index is larger than the last, no
            // table rows are written.
            for (int mlsRowIndex = mlsFirstRowIndex; mlsRowIndex <= mlsLastRowIndex; mlsRowIndex++)
            {
                DataModels.DataRow row = mlsDataSet[mlsRowIndex];
                sw.Write("{0:E}, {1:0.000}, {2:E}, {3:E}", row[mlsDataSet.MLSPressureIndex], row[mlsDataSet.MLSAltitudeIndex],
                    row[mlsDataSet.FPHOnMLSAKIndex], row[mlsDataSet.MLSMedianIndex]);
                for (int i = 0; i < mlsDataSet.NumMLSProfiles; i++)
                {
                    // Profile columns are contiguous from MLSProfilesStartIndex, one per profile,
                    // in the same order as the header columns numbered from 0.
                    sw.Write(", {0:E}", row[mlsDataSet.MLSProfilesStartIndex + i]);
                }
                sw.WriteLine();
            }

            sw.Close();
        }
    }

}
