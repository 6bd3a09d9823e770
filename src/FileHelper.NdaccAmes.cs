/*
 * Writes flight data as fixed-layout NDACC/AMES text files: one method covers frostpoint
 * hygrometer water vapor profiles and one covers ozonesonde profiles. Each method creates the
 * target file and writes a header. The header draws on RadiosondeData, the instrument data,
 * application settings and members shared across FileHelper: the AMES location name dictionary,
 * STANDARD_ERROR_VALUE as the missing value, and the ozonesonde solution list. Each then writes at
 * most one data row per tenth of a second after launch. In each method the column count, the label
 * lines, the heading widths and the data row widths must agree. Both call the progress delegate
 * with 100 only after the writer is closed.
 */
using System;
using System.IO;
using System.Linq;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels;

namespace SkySonde_Processor
{
	/// <summary>
	/// Helper class to create input/output files in different formats.
	/// </summary>
	public partial class FileHelper
	{
        /// <summary>
        /// Writes the ASCII NDACC/AMES water vapor file.
        /// </summary>
        /// <param name="filename">The filename of the file to write to.</param>
        /// <param name="radiosondeData">The radiosonde data.</param>
        /// <param name="hygrometerData">The hygrometer data.</param>
        /// <param name="setProgress">The progress delegate.</param>
        public static void WriteWaterVaporNDACCAMES(string filename, RadiosondeData radiosondeData, HygrometerData hygrometerData, AbstractController.SetProgressDelegate setProgress)
        {
            // The data set supplies every row written below, along with LaunchIndex, which marks
            // where the data section starts.
            DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDict = dataSet.HeaderDict;

            // FileMode.Create replaces any existing file of the same name. The writer is closed
            // explicitly at the end of the method, and nothing is flushed to disk before that.
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create));

            // Write ames header
            string location = radiosondeData.StationLocation;
            // Stations with an entry in amesLocationNameDictionary are written under the mapped
            // name. The 11-character cut is then applied to that mapped name, so "ABCDEFGHIJKLM"
            // becomes "ABCDEFGHIJK".
            if (amesLocationNameDictionary.ContainsKey(location))
                location = amesLocationNameDictionary[location];
            // Ensure location is not more than 11 chars
            if (location.Length > 11)
                location = location.Substring(0, 11);

            string investigator = SkySonde_Processor.Properties.Settings.Default.investigatorNamesLast[0].ToUpper() + " " + SkySonde_Processor.Properties.Settings.Default.investigatorNamesFirst[0].Substring(0, 1).ToUpper() + ".";

            // The launch time is the zero point for every time-after-launch value. The last row's
            // time supplies the end time on the first header line.
            DateTime launchDateTime = radiosondeData.LaunchDateTime;
            // The month name comes from the current culture, and only its first three letters are
            // used, uppercased. Under an English culture, month 3 gives "MAR".
            string launchMonthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(launchDateTime.Month);
            DateTime nowDateTime = DateTime.UtcNow;
            DateTime endDateTime = dataSet[dataSet.Count - 1].DateTime;

            // The tag is left-aligned in 20 characters and the location in 12. Both the start and
            // end stamps use the launch day, month and year, but the end stamp takes its clock
            // time from the last data row. A launch at 23:50:00 whose last row is at 01:10:00
            // therefore prints the same date twice.
            sw.WriteLine("{7,-20}WVSONDE     {0,-12}WATERVAPOR  {1:d2}-{2}-{3:d4} {4:d2}:{5:d2}:{6:d2}{1:d2}-{2}-{3:d4} {8:d2}:{9:d2}:{10:d2}0001",
                location.ToUpper(),                     //0
                launchDateTime.Day,                     //1
                launchMonthName.Substring(0, 3).ToUpper(),   //2
                launchDateTime.Year,                    //3
                launchDateTime.Hour,                    //4
                launchDateTime.Minute,                  //5
                launchDateTime.Second,                  //6
                "DOE J.",                               //7 - start tag
                endDateTime.Hour,                       //8
                endDateTime.Minute,                     //9
                endDateTime.Second                      //10
                );
            sw.WriteLine("41 1001");

            // Write contact names
            sw.WriteLine("Doe, Jane");

            // The organization name comes from application settings, so it changes with the
            // installed configuration rather than with the flight.
            sw.WriteLine(SkySonde_Processor.Properties.Settings.Default.organizationName);
            sw.WriteLine("DALMELIA Frostpoint Hygrometer");
            sw.WriteLine("NDACC routine measurement");
            sw.WriteLine("1 1");
            // The launch date comes first, then today's UTC date, each as zero-padded year, month
            // and day. The second date changes every time the file is regenerated.
            sw.WriteLine("{0:d4} {1:d2} {2:d2} {3:d4} {4:d2} {5:d2}",
                launchDateTime.Year,
                launchDateTime.Month,
                launchDateTime.Day,
                nowDateTime.Year,
                nowDateTime.Month,
                nowDateTime.Day);
            sw.WriteLine("0");
            sw.WriteLine("Time after launch [s]");

            // The count must equal the number of variable label lines written below, which is 13,
            // and the number of value columns in each data row after the time column.
            int ncol = 13; // Number of columns

            // The count is followed by one "1" per column. With ncol at 3, the loop would write "1
            // 1 1".
            sw.WriteLine("{0:d}", ncol);

            // Column format descriptors
            for (int i = 0; i < ncol; i++)
                sw.Write((i != 0 ? " 1" : "1"));

            sw.WriteLine();
            // Writes one missing-value marker per column, space separated, on a single line.
            for (int i = 0; i < ncol; i++)
            {
                if (i != 0)
                    sw.Write(" ");
                sw.Write("{0:d}", STANDARD_ERROR_VALUE);
            }
            sw.WriteLine();

            // These 13 labels must stay in the same order as the value columns in the data rows
            // and as the column headings.
            sw.WriteLine("Pressure [hPa]");
            sw.WriteLine("Geopotential height [km]");
            sw.WriteLine("Temperature [K]");
            sw.WriteLine("Potential temperature [K]");
            sw.WriteLine("Relative humidity [%]");
            sw.WriteLine("Wind direction [deg]");
            sw.WriteLine("Wind speed [m/s]");
            sw.WriteLine("GPS geometric height [km]");
            sw.WriteLine("GPS latitude [decimal degrees N]");
            sw.WriteLine("GPS longitude [decimal degrees E]");
            sw.WriteLine("FPH frostpoint temperature [K]");
            sw.WriteLine("FPH relative humidity [%]");
            sw.WriteLine("FPH water vapor mixing ratio [ppmv]");

            sw.WriteLine("0");
            // The count matches the lines that follow before the data: 11 "name : value" lines,
            // one blank line and two heading rows, giving 14.
            sw.WriteLine("14");
            // Each label is right-aligned in 25 characters, so the colons line up in one column.
            sw.WriteLine("{0,25} : {1}", "Location", location);
            sw.WriteLine("{0,25} : {1:0.00000}", "Latitude", radiosondeData.StationLatitude);
            sw.WriteLine("{0,25} : {1:0.00000}", "Longitude", radiosondeData.StationLongitude);
            sw.WriteLine("{0,25} : {1:d4}/{2:d2}/{3:d2}", "Launch date [UTC]",
                radiosondeData.LaunchDateTime.Year,
                radiosondeData.LaunchDateTime.Month,
                radiosondeData.LaunchDateTime.Day);

            sw.WriteLine("{0,25} : {1:d2}:{2:d2}:{3:d2}", "Launch time [UTC]",
                radiosondeData.LaunchDateTime.Hour,
                radiosondeData.LaunchDateTime.Minute,
                radiosondeData.LaunchDateTime.Second);
            sw.WriteLine("{0,25} : {1}", "Flight number", radiosondeData.FlightNumber);
            sw.WriteLine("{0,25} : {1:0.00}", "Surface pressure [mb]", radiosondeData.SurfacePressure);
            // Surface temperature is held in Celsius and is shifted by 273.15 to kelvin. For
            // example, 20.00 becomes 293.15.
            sw.WriteLine("{0,25} : {1:0.00}", "Surface temp [deg K]", radiosondeData.SurfaceTemperature + 273.15);
            sw.WriteLine("{0,25} : {1:0.0}", "Surface humidity [%]", radiosondeData.SurfaceHumidity);
            sw.WriteLine("{0,25} : {1}", "Radiosonde number", radiosondeData.RadiosondeNumber);
            // The serial shown is the thermistor number from the hygrometer's calibration record.
            sw.WriteLine("{0,25} : {1}", "Hygrometer number", hygrometerData.HygroThermistorCalibration.ThermistorNumber);
            sw.WriteLine();

            // Write column headings
            sw.WriteLine("{0,7}{1,8}{2,8}{3,7}{4,8}{5,7}{6,6}{7,6}{8,9}{9,11}{10,12}{11,9}{12,7}{13,7}",
                "Time",       // 0
                "Press",      // 1
                "Alt",        // 2
                "Temp",       // 3
                "Theta",      // 4
                "RH",         // 5
                "WDir",       // 6
                "WSpd",       // 7
                "GPSAlt",     // 8
                "Lat",        // 9
                "Lon",        // 10
                "Tfp_Hyg",   // 11
                "RH_FP",     // 12
                "H2O"         // 13
                );

            // The units row reuses the heading row's format string, so each unit sits under its
            // heading. Both rows must keep the same widths as the data row format below.
            sw.WriteLine("{0,7}{1,8}{2,8}{3,7}{4,8}{5,7}{6,6}{7,6}{8,9}{9,11}{10,12}{11,9}{12,7}{13,7}",
                "s",          // 0
                "hPa",        // 1
                "km",         // 2
                "K",          // 3
                "K",          // 4
                "%",          // 5
                "deg",        // 6
                "m/s",        // 7
                "km",         // 8
                "deg",        // 9
                "deg",        // 10
                "K",          // 11
                "%",          // 12
                "ppmv"       // 13
                );

            // MinValue lets the first candidate row pass the "dt > lastTime" test.
            double lastTime = double.MinValue;

            // Iterates through the entire data list
            for (int i = dataSet.LaunchIndex; i < dataSet.Count(); i++)
            {
                // Every row from LaunchIndex to the end of the data set is a candidate, descent
                // included.
                DataRow dataRow = dataSet[i];

                // Rounds the time after launch to a tenth of a second.
                double dt = Math.Round((dataRow.DateTime - radiosondeData.LaunchDateTime).TotalSeconds, 1);

                // On the last row there is no successor, so MaxValue makes the "dt < nextDT" test
                // pass.
                double nextDT = double.MaxValue;
                // Gets the next dt
                if (i < dataSet.Count - 1)
                {
                    nextDT = Math.Round((dataSet[i + 1].DateTime - radiosondeData.LaunchDateTime).TotalSeconds, 1);
                }

                // Ensures only one data row is written per tenth of a second
                if (dt > lastTime && dt < nextDT)
                {
                    // The printed time is taken unrounded and then formatted to one decimal. The
                    // rounded dt is used only for the one-row-per-tenth test.
                    double time = (dataRow.DateTime - radiosondeData.LaunchDateTime).TotalSeconds;
                    double press = dataRow[radiosondeData.PressureIndex];
                    double geoPotentialHeight = dataRow[radiosondeData.AltitudeIndex];
                    // Radiosonde temperature is stored in Celsius and written in kelvin.
                    double temperature = dataRow[radiosondeData.RadiosondeTemperatureIndex] + 273.15;
                    double theta = dataRow[radiosondeData.RadiosondeThetaIndex];
                    double humidity = dataRow[radiosondeData.RadiosondeHumidityIndex];
                    // GPS values start as NaN. Rows without GPS, or with fewer than four
                    // satellites, print NaN in those columns instead of stale or zero values.
                    double gpsWindDirection = double.NaN;
                    double gpsWindSpeed = double.NaN;
                    double gpsAltitude = double.NaN;
                    double gpsLatitude = double.NaN;
                    double gpsLongitude = double.NaN;

                    // Check for GPS NaNs
                    if (radiosondeData.GPSLatitudeIndex >= 0)
                    {
                        // Ensures the number of GPS satellites is more than 3
                        if (radiosondeData.GPSNumSatsIndex < 0 || dataRow[radiosondeData.GPSNumSatsIndex] >= 4)
                        {
                            gpsWindDirection = dataRow[radiosondeData.GPSWindDirectionIndex];
                            gpsWindSpeed = dataRow[radiosondeData.GPSWindSpeedIndex];
                            gpsAltitude = dataRow[radiosondeData.GPSAltitudeIndex];
                            gpsLatitude = dataRow[radiosondeData.GPSLatitudeIndex];
                            gpsLongitude = dataRow[radiosondeData.GPSLongitudeIndex];

                            // A latitude or longitude outside its valid range replaces both
                            // coordinates with NaN. The wind and altitude values from the same row
                            // are kept.
                            if ((gpsLatitude > 90 || gpsLatitude < -90 || gpsLongitude > 180) || gpsLongitude < -180)
                            {
                                gpsLatitude = double.NaN;
                                gpsLongitude = double.NaN;
                            }

                            // Wind speeds above 200 m/s are written as NaN. Wind direction is left
                            // unchanged.
                            if (gpsWindSpeed > 200)
                            {
                                gpsWindSpeed = double.NaN;
                            }
                        }
                    }

                    // Frostpoint is stored in Celsius and shifted to kelvin. The hygrometer
                    // columns are read without any flag or missing-value check.
                    double frostpointTemp = dataRow[hygrometerData.FrostpointIndex] + 273.15;
                    double relativeHumidityFP = dataRow[hygrometerData.RelativeHumidityIndex];
                    double waterVaporMixingRatio = dataRow[hygrometerData.WaterVaporMixingRatioIndex];

                    // The field widths must match the two heading rows above: 7, 8, 8, 7, 8, 7, 6,
                    // 6, 9, 11, 12, 9, 7 and 7.
                    sw.WriteLine("{0,7:0.0}{1,8:0.00}{2,8:0.0000}{3,7:0.00}{4,8:0.00}{5,7:0.0}{6,6:0.0}{7,6:0.0}{8,9:0.0000}{9,11:0.00000}{10,12:0.00000}{11,9:0.00}{12,7:0.0}{13,7}",
                        time,                   //0
                        press,                  //1
                        geoPotentialHeight,     //2
                        temperature,            //3
                        theta,                  //4
                        humidity,               //5
                        gpsWindDirection,       //6
                        gpsWindSpeed,           //7
                        gpsAltitude,            //8
                        gpsLatitude,            //9
                        gpsLongitude,           //10
                        frostpointTemp,         //11
                        relativeHumidityFP,     //12
                        ExtraCalculations.RoundToSignificantDigits(waterVaporMixingRatio, 3)       //13
                        );

                    // Only written rows advance lastTime. Skipped rows never move the threshold
                    // for the next comparison.
                    lastTime = dt;
                }
            }

            // Closing the writer flushes buffered output, and only after that is the file complete
            // on disk.
            sw.Close();

            // Progress is reported once, as complete, after the file is closed. No intermediate
            // values are sent.
            setProgress(100);
        }

        /// <summary>
        /// Writes the ozonesonde to NDACC ames file.
        /// </summary>
        /// <param name="filename">The filename of the file to write to.</param>
        /// <param name="radiosondeData">The radiosonde data.</param>
        /// <param name="ozonesondeData">The ozonesonde data.</param>
        /// <param name="setProgress">The progress delegate.</param>
        public static void WriteOzonesondeToNDACCAMES(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, AbstractController.SetProgressDelegate setProgress)
        {
            // Unlike the water vapor file, this file covers only rows from LaunchIndex up to
            // TurnIndex, with TurnIndex excluded.
            DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDict = dataSet.HeaderDict;

            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create));

            // Write ames header
            string location = radiosondeData.StationLocation;
            if (amesLocationNameDictionary.ContainsKey(location))
                location = amesLocationNameDictionary[location];
            // Ensure location is not more than 11 chars
            if (location.Length > 11)
                location = location.Substring(0, 11);

            // The investigator tag is built from the first entries of the two settings lists as
            // the uppercased last name, a space, the first initial and a period. Last "Xyz" with
            // first "Abc" gives "XYZ A.". It fills the 20-character start field of the first line.
            string investigator = SkySonde_Processor.Properties.Settings.Default.investigatorNamesLast[0].ToUpper() + " " + SkySonde_Processor.Properties.Settings.Default.investigatorNamesFirst[0].Substring(0, 1).ToUpper() + ".";

            DateTime launchDateTime = radiosondeData.LaunchDateTime;
            string launchMonthName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(launchDateTime.Month);
            DateTime nowDateTime = DateTime.UtcNow;
            DateTime endDateTime = dataSet[dataSet.Count - 1].DateTime;

            // The same layout as the water vapor header is used, with the ozone instrument and
            // variable tags in place of the water vapor ones.
            sw.WriteLine("{7,-20}O3SONDE     {0,-12}OZONE       {1:d2}-{2}-{3:d4} {4:d2}:{5:d2}:{6:d2}{1:d2}-{2}-{3:d4} {8:d2}:{9:d2}:{10:d2}0001",
                location.ToUpper(),                     //0
                launchDateTime.Day,                     //1
                launchMonthName.Substring(0, 3).ToUpper(),   //2
                launchDateTime.Year,                    //3
                launchDateTime.Hour,                    //4
                launchDateTime.Minute,                  //5
                launchDateTime.Second,                  //6
                investigator,                           //7 - start tag
                endDateTime.Hour,                       //8
                endDateTime.Minute,                     //9
                endDateTime.Second                      //10
                );
            sw.WriteLine("102 2160");

            // Write contact names
            for (var i = 0; i < SkySonde_Processor.Properties.Settings.Default.investigatorNamesFirst.Count; i++)
                sw.Write((i != 0 ? " ; " : "") + "{0}, {1}", SkySonde_Processor.Properties.Settings.Default.investigatorNamesLast[i], SkySonde_Processor.Properties.Settings.Default.investigatorNamesFirst[i]);
            sw.WriteLine();
            sw.WriteLine(SkySonde_Processor.Properties.Settings.Default.organizationName);
            sw.WriteLine("ECC Ozonesonde");
            sw.WriteLine("NDACC routine measurement");
            sw.WriteLine("1 1");
            // The launch date is followed by today's UTC date, so regenerating the file changes
            // the second date.
            sw.WriteLine("{0:d4} {1:d2} {2:d2} {3:d4} {4:d2} {5:d2}", 
                launchDateTime.Year,
                launchDateTime.Month,
                launchDateTime.Day,
                nowDateTime.Year,
                nowDateTime.Month,
                nowDateTime.Day);
            sw.WriteLine("0");
            sw.WriteLine("40");
            sw.WriteLine("Time after launch [s]");
            sw.WriteLine("Station name");

            // The count must equal the 16 variable label lines written below and the 16 value
            // columns that follow the time column in each data row.
            int ncol = 16; // Number of columns

            sw.WriteLine("{0:d}", ncol);

            // Column format descriptors
            for (int i = 0; i < ncol; i++)
                sw.Write((i != 0 ? " 1" : "1"));
            
            sw.WriteLine();
            for (int i = 0; i < ncol; i++)
            {
                if (i != 0)
                    sw.Write(" ");
                sw.Write("{0:d}", STANDARD_ERROR_VALUE);
            }
            sw.WriteLine();

            // These 16 labels follow the data row column order: pressure through ozone
            // uncertainty, with longitude before latitude.
            sw.WriteLine("Pressure [hPa]");
            sw.WriteLine("Geopotential height [gpm]");
            sw.WriteLine("Temperature [K]");
            sw.WriteLine("Relative humidity [%]");
            sw.WriteLine("Ozone partial pressure [mPa]");
            sw.WriteLine("Horizontal wind direction [decimal degrees] (range: 0 - 360)");
            sw.WriteLine("Horizontal wind speed [m/s]");
            sw.WriteLine("GPS geometric height [m]");
            sw.WriteLine("GPS longitude [decimal degrees E] (range: 0.00 - 359.99)");
            sw.WriteLine("GPS latitude [decimal degrees N]");
            sw.WriteLine("Internal temperature [K] (box or pump)");
            sw.WriteLine("Ozone raw current [microA]");
            sw.WriteLine("Battery voltage [V]");
            sw.WriteLine("Pump current [mA]");
            sw.WriteLine("Ozone mixing ratio per volume [ppm]");
            sw.WriteLine("Ozone partial pressure uncertainty estimate [mPa] (1 sigma)");

            // With these values, 42 numeric auxiliary values (auxCount - stringAuxCount) come first and 11 string
            // ones follow. The 42 labels from "Number of levels" to "Maximum geopotential height",
            // and the 42 values written after the location, must stay in step with numericAuxCount. The 11
            // string labels must stay in step with stringAuxCount.
            int auxCount = 53;
            int stringAuxCount = 11;
            int numericAuxCount = auxCount - stringAuxCount;

            sw.WriteLine("{0:d}", auxCount); // last column index
            sw.WriteLine("{0:d}", stringAuxCount); // number of special missing value columns

            // One "1" is written per numeric auxiliary value, all on a single line.
            for (int i = 1; i <= numericAuxCount; i++)
                sw.Write((i != 1 ? " 1" : "1"));
            sw.WriteLine();

            for (int i = 1; i <= numericAuxCount; i++)
            {
                // The 42 missing-value markers are split over two lines. When i reaches 22 (42 / 2
                // + 1), a line break replaces the separating space, giving 21 markers per line.
                if (i == numericAuxCount / 2 + 1)
                    sw.WriteLine();
                else if (i != 1)
                    sw.Write(" ");
                sw.Write("{0:d}", STANDARD_ERROR_VALUE);
            }
            sw.WriteLine();

            // Writes a width of 20 for string auxiliaries 43 to 51, then 132 for 52 and 53. That
            // makes eleven widths, matching stringAuxCount, in the same order as the z lines below.
            for(int i = auxCount - stringAuxCount +1; i<=auxCount-2; i++)
            {
                if (i != auxCount - stringAuxCount + 1)
                    sw.Write(" ");
                    sw.Write("20");
                 }
            sw.Write(" 132 132");
            sw.WriteLine();

            // Nine 20-character placeholders are followed by two longer ones. They serve as the
            // missing-value strings for the eleven string auxiliaries, in the same order as the
            // widths above.
            for (int i = auxCount - stringAuxCount + 1; i <= auxCount - 2; i++)
                sw.WriteLine("zzzzzzzzzzzzzzzzzzzz");
            sw.WriteLine("zzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzz");
            sw.WriteLine("zzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzz");
            // The 42 numeric auxiliary labels start here and end at the maximum geopotential
            // height label. They must match the order of the values written after the level count
            // below.
            sw.WriteLine("Number of levels  ");
            sw.WriteLine("NDACC data format version number");
            sw.WriteLine("Data version of data owner");
            sw.WriteLine("Station longitude [decimal degrees E] (range: 0.00 - 359.99)");
            sw.WriteLine("Station latitude [decimal degrees N]");
            sw.WriteLine("Station height [m]");
            sw.WriteLine("Launch time [decimal UT hours from 0 hours on day given by DATE]");
            sw.WriteLine("Inverse pump flow rate (s/100 ml)");
            sw.WriteLine("Temperature during flow rate measurement [K]");
            sw.WriteLine("Relative humidity during flow rate measurement [%]");
            sw.WriteLine("Humidity correction factor to flow rate (negative: not applied; positive: appl.)");
            sw.WriteLine("Inverse of pump efficiency at    2 hPa");
            sw.WriteLine("Inverse of pump efficiency at    3 hPa");
            sw.WriteLine("Inverse of pump efficiency at    5 hPa");
            sw.WriteLine("Inverse of pump efficiency at   10 hPa");
            sw.WriteLine("Inverse of pump efficiency at   20 hPa");
            sw.WriteLine("Inverse of pump efficiency at   30 hPa");
            sw.WriteLine("Inverse of pump efficiency at   50 hPa");
            sw.WriteLine("Inverse of pump efficiency at  100 hPa");
            sw.WriteLine("Inverse of pump efficiency at  200 hPa");
            sw.WriteLine("Inverse of pump efficiency at  300 hPa");
            sw.WriteLine("Inverse of pump efficiency at  500 hPa");
            sw.WriteLine("Inverse of pump efficiency at 1000 hPa");
            sw.WriteLine("Ozone background prior to exposure to ozone in laboratory Ib0 [microA]");
            sw.WriteLine("Ozone background after exposure to ozone in laboratory Ib1 [microA]");
            sw.WriteLine("Ozone background on filter just prior to launch Ib2 [microA]");
            sw.WriteLine("Ozone background used in calculation of ozone [microA]");
            sw.WriteLine("KI solution concentration [%]                                              ");
            sw.WriteLine("Buffer amount as a fraction of the buffer amount recommended by Komhyr 1986 for a solution with 10 g/l (1.0%) KI");
            sw.WriteLine("KBr amount as a fraction of the 25 g/l recommended in the Komhyr 1986 recipe for a solution of 1.0% KI");
            sw.WriteLine("Solution amount [cm^3]");
            sw.WriteLine("Column ozone from sonde [DU] (incl. residual ozone) (COL1)");
            sw.WriteLine("Residual ozone from sonde [DU]");
            sw.WriteLine("Correction factor (COL2/COL1) (negative: not applied; positive: applied)");
            sw.WriteLine("Surface pressure [hPa]");
            sw.WriteLine("Surface temperature [K]");
            sw.WriteLine("Surface humidity [%]");
            sw.WriteLine("Surface ozone partial pressure measured prior to launch [mPa]");
            sw.WriteLine("Internal temperature prior to launch [K] (box or pump)");
            sw.WriteLine("Internal temperature during surface ozone measurement [K] (box or pump)");
            sw.WriteLine("Minimum pressure [hPa]");
            sw.WriteLine("Maximum geopotential height [gpm]");
            // The 11 string auxiliary labels start here. Their values are the lines written after
            // the numeric values, ending with the two heading rows.
            sw.WriteLine("Comment on transfer function applied");
            sw.WriteLine("Place of internal temperature sensor");
            sw.WriteLine("Background subtracted (yes/no)");
            sw.WriteLine("Background subtraction constant or altitude dependent (constant/altitude dependent)");
            sw.WriteLine("Ozonesonde type");
            sw.WriteLine("Serial number of ozonesonde");
            sw.WriteLine("Radiosonde type");
            sw.WriteLine("Flight number or data file name");
            sw.WriteLine("Serial number of radiosonde");
            sw.WriteLine("Column headings / heading units");
            sw.WriteLine("Column headings / heading units");
            sw.WriteLine("0");
            sw.WriteLine("0");
            // The location written here is the mapped and shortened name prepared for the first
            // header line.
            sw.WriteLine(location);

            // The level count must be known before the data are written, so this pass uses the
            // same range and the same one-row-per-tenth rule as the data loop below. Any change to
            // either loop must be made to both.
            int numberOfLevels = 0;
            double lastTime = double.MinValue;

            // Counts the data rows that will be written
            for (int i = dataSet.LaunchIndex; i < dataSet.TurnIndex; i++)
            {
                DataRow dataRow = dataSet[i];

                // Formatting to "0.0" and parsing back rounds the time to a tenth. Both steps use
                // the current culture, so the text round-trips.
                string dtString = string.Format("{0:0.0}", (dataRow.DateTime - radiosondeData.LaunchDateTime).TotalSeconds);
                double dt = double.Parse(dtString);

                double nextDT = double.MaxValue;
                // Gets the next dt
                if (i < dataSet.Count - 1)
                {
                    nextDT = double.Parse(string.Format("{0:0.0}",
                            (dataSet[i + 1].DateTime - radiosondeData.LaunchDateTime).TotalSeconds));
                }

                if (dt > lastTime && dt < nextDT)
                {
                    numberOfLevels++;
                    lastTime = dt;
                }
            }

            // The first line of numeric auxiliary values holds 20 entries: the level count through
            // the pump efficiency at 200 hPa.
            sw.Write("{0:d} ", numberOfLevels);
            // These two constants fill the format version and data version slots, in that label
            // order.
            sw.Write("2.0 ");
            sw.Write("1.0 ");
            sw.Write("{0:0.00000} ", radiosondeData.StationLongitude);
            sw.Write("{0:0.00000} ", radiosondeData.StationLatitude);
            // Launch altitude is held in kilometres and written in metres.
            sw.Write("{0:0.0} ", radiosondeData.LaunchAltitude * 1000d);

            // The launch time is given in hours since midnight of the launch day. For example,
            // 13:30:00 gives 13.50000000.
            double launchHours = (radiosondeData.LaunchDateTime - new DateTime(radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day, 0, 0, 0)).TotalHours;
            sw.Write("{0:0.00000000} ", launchHours);
            sw.Write("{0:0.00} ", ozonesondeData.T100Flowrate);

            // Lab temperature is taken from the description text in Celsius. An empty entry
            // becomes the missing-value marker, and otherwise it is parsed and shifted to kelvin,
            // so "22.5" becomes 295.65. Text that is not a number makes double.Parse throw.
            string labTemperature = ozonesondeData.DescriptionDict.ValueOf(DataModels.Names.OzonesondeDescriptionNames.LabTemperatureStrings, false).Trim();
            if (labTemperature == "")
                labTemperature = STANDARD_ERROR_VALUE.ToString();
            else
                labTemperature = string.Format("{0:0.00}", double.Parse(labTemperature) + 273.15);

            // Lab humidity is copied as trimmed text without parsing. Only an empty value is
            // replaced by the missing-value marker.
            string labHumidity = ozonesondeData.DescriptionDict.ValueOf(DataModels.Names.OzonesondeDescriptionNames.LabHumidityStrings, false).Trim();
            if (labHumidity == "")
                labHumidity = STANDARD_ERROR_VALUE.ToString();

            sw.Write("{0} ", labTemperature);
            sw.Write("{0} ", labHumidity);
            // The stored correction is treated as a percentage and turned into a factor. For
            // example, 3 becomes 1.03.
            sw.Write("{0:0.00} ", ozonesondeData.T100FlowrateRHCorrection / 100d + 1d);
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(2d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(3d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(5d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(10d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(20d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(30d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(50d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(100d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(200d));
            // The line break sits after the 200 hPa value. The remaining 22 numeric values go on
            // the next line.
            sw.WriteLine();
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(300d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(500d));
            sw.Write("{0:0.000} ", ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(1000d));

            // Ib0 is copied as raw text from the description, without trimming. Only an exactly
            // empty string becomes the missing-value marker.
            string backgroundIB0 = ozonesondeData.DescriptionDict.ValueOf(DataModels.Names.OzonesondeDescriptionNames.CellBackgroundIB0Strings, false);
            if (backgroundIB0 == "")
                backgroundIB0 = STANDARD_ERROR_VALUE.ToString();
            sw.Write("{0} ", backgroundIB0);
            // The single BackgroundCurrent value fills three slots: Ib1, Ib2 and the background
            // used in the ozone calculation.
            sw.Write("{0:0.000} ", ozonesondeData.BackgroundCurrent);
            sw.Write("{0:0.000} ", ozonesondeData.BackgroundCurrent);
            sw.Write("{0:0.000} ", ozonesondeData.BackgroundCurrent);

            // Looks up the solution, falling back to the first one
            string solutionDesc = ozonesondeData.SolutionName;
            OzonesondeSolution ozonesondeSolution;
            // The solution is matched on its Description. When no entry matches, the first list
            // entry is used, so the list must not be empty.
            int solutionIndex = ozonesondeSolutionList.FindIndex(solution => solution.Description == solutionDesc);
            if (solutionIndex >= 0)
                ozonesondeSolution = ozonesondeSolutionList[solutionIndex];
            else
                ozonesondeSolution = ozonesondeSolutionList[0];

            sw.Write("{0:0.0} ", ozonesondeSolution.KIFraction);
            sw.Write("{0:0.0} ", ozonesondeSolution.BufferFraction);
            sw.Write("{0:0.0} ", ozonesondeSolution.KBrFraction);
            // The solution amount is a fixed 3.0 cm^3 rather than a value read from the flight
            // data.
            sw.Write("3.0 ");
            sw.Write("{0:0.0} ", ozonesondeData.TotalColumnOzoneWithSBUV);
            // Residual ozone is the column total including residual minus the total without it.
            sw.Write("{0:0.0} ", ozonesondeData.TotalColumnOzoneWithSBUV - ozonesondeData.TotalColumnOzoneWithoutResidual);
            // A negative value marks the correction factor as not applied, according to its label.
            sw.Write("-1 ");
            sw.Write("{0:0.00} ", radiosondeData.SurfacePressure);
            sw.Write("{0:0.00} ", radiosondeData.SurfaceTemperature + 273.15);
            sw.Write("{0:0.00} ", radiosondeData.SurfaceHumidity);
            // The surface ozone value and both internal temperatures come from the data set's
            // first row, not the launch row. The single pump temperature fills both
            // internal-temperature slots.
            sw.Write("{0:0.000} ", dataSet[0][ozonesondeData.OzonePressureIndex]);
            sw.Write("{0:0.000} ", dataSet[0][ozonesondeData.PumpTemperatureIndex] + 273.15);
            sw.Write("{0:0.000} ", dataSet[0][ozonesondeData.PumpTemperatureIndex] + 273.15);
            // The values at the turn point close the numeric block: the minimum pressure, and the
            // maximum height converted from kilometres to metres.
            sw.Write("{0:0.00} ", radiosondeData.TurnPressure);
            sw.Write("{0:0.0}", radiosondeData.TurnAltitude * 1000d);
            sw.WriteLine();

            // The eleven string auxiliaries follow in label order. The transfer-function comment
            // gets the placeholder, and fixed text fills the sensor place, background and sonde
            // type entries.
            sw.WriteLine("zzzzzzzzzzzzzzzzzzzz");
            sw.WriteLine("pump");
            sw.WriteLine("yes");
            sw.WriteLine("constant");
            sw.WriteLine("ECC");

            string ozonesondeNumber = ozonesondeData.OzonesondeNumber;
            // An empty ozonesonde serial is replaced by the 20-character placeholder so the string
            // slot is never blank.
            if (ozonesondeNumber == "")
                ozonesondeNumber = "zzzzzzzzzzzzzzzzzzzz";
            sw.WriteLine(ozonesondeNumber);

            ExtraCalculations.RadiosondeTypeEnum radiosondeType = radiosondeData.RadiosondeType;
            // Four recognised radiosonde type values map to fixed type names. Any other value
            // writes the placeholder.
            if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.RS80)
                sw.WriteLine("Vaisala RS80");
            else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET1)
                sw.WriteLine("Intermet iMet-1");
            else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET4)
                sw.WriteLine("Intermet iMet-4");
            else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET54)
                sw.WriteLine("Intermet iMet-54");
            else
                sw.WriteLine("zzzzzzzzzzzzzzzzzzzz");

            sw.WriteLine(radiosondeData.FlightNumber);

            // An empty radiosonde serial is replaced by the placeholder, as for the ozonesonde
            // serial.
            string radiosondeNumber = radiosondeData.RadiosondeNumber;
            if (radiosondeNumber == "")
                radiosondeNumber = "zzzzzzzzzzzzzzzzzzzz";
            sw.WriteLine(radiosondeNumber);

            // Write column headings
            sw.WriteLine("{0,7}{1,8}{2,8}{3,7}{4,7}{5,8}{6,6}{7,6}{8,8}{9,10}{10,10}{11,7}{12,7}{13,6}{14,6}{15,8}{16,7}",
                "Time",       // 0
                "Press",      // 1
                "Alt",        // 2
                "Temp",       // 3
                "RH",         // 4
                "PO3",        // 5
                "WDir",       // 6
                "WSpd",       // 7
                "GPSAlt",     // 8
                "Lon",        // 9
                "Lat",        // 10
                "IntT",       // 11
                "O3Cur",      // 12
                "BatV",       // 13
                "PCur",       // 14
                "O3Mix",      // 15
                "xOz"         // 16
                );

            // The units row shares the heading format, and both must keep the data row's widths:
            // 7, 8, 8, 7, 7, 8, 6, 6, 8, 10, 10, 7, 7, 6, 6, 8 and 7.
            sw.WriteLine("{0,7}{1,8}{2,8}{3,7}{4,7}{5,8}{6,6}{7,6}{8,8}{9,10}{10,10}{11,7}{12,7}{13,6}{14,6}{15,8}{16,7}",
                "s",          // 0
                "hPa",        // 1
                "m",          // 2
                "K",          // 3
                "%",          // 4
                "mPa",        // 5
                "E",          // 6
                "m/s",        // 7
                "m",          // 8
                "E",          // 9
                "N",          // 10
                "K",          // 11
                "uA",         // 12
                "V",          // 13
                "mA",         // 14
                "ppm",        // 15
                "mPa"         // 16
                );

            // The threshold is reset because the counting pass above left it at the last counted
            // time.
            lastTime = double.MinValue;

            // Iterates through the entire data list
            for (int i = dataSet.LaunchIndex; i < dataSet.TurnIndex; i++)
            {
                DataRow dataRow = dataSet[i];

                // Use double to compensate for decimal point. If not, the string will
                // show alot of decimals after the point.
                string dtString = string.Format("{0:0.0}", (dataRow.DateTime - radiosondeData.LaunchDateTime).TotalSeconds);
                double dt = double.Parse(dtString);

                double nextDT = double.MaxValue;
                // Gets the next dt
                if (i < dataSet.Count - 1)
                {
                    nextDT = double.Parse(string.Format("{0:0.0}",
                            (dataSet[i + 1].DateTime - radiosondeData.LaunchDateTime).TotalSeconds));
                }

                // Ensures only one data row is written per tenth of a second
                if (dt > lastTime && dt < nextDT)
                {
                    double time = (dataRow.DateTime - radiosondeData.LaunchDateTime).TotalSeconds;
                    double press = dataRow[radiosondeData.PressureIndex];
                    // Geopotential height is held in kilometres and written in metres.
                    double geoPotentialHeight = dataRow[radiosondeData.AltitudeIndex] * 1000d;
                    double temperature = dataRow[radiosondeData.RadiosondeTemperatureIndex] + 273.15;
                    double humidity = dataRow[radiosondeData.RadiosondeHumidityIndex];
                    // Ozone columns go through GetValueOrNaNIfFlaggedOrMissing, so flagged or
                    // missing samples print as NaN instead of raw values.
                    double ozonePartialPressure = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.OzonePressureIndex);
                    double gpsWindDirection = double.NaN;
                    double gpsWindSpeed = double.NaN;
                    double gpsAltitude = double.NaN;
                    double gpsLongitude = double.NaN;
                    double gpsLatitude = double.NaN;

                    // Check for GPS NaNs
                    if (radiosondeData.GPSLatitudeIndex >= 0)
                    {
                        // Ensures the number of GPS satellites is more than 3
                        if (radiosondeData.GPSNumSatsIndex < 0 || dataRow[radiosondeData.GPSNumSatsIndex] >= 4)
                        {
                            gpsWindDirection = dataRow[radiosondeData.GPSWindDirectionIndex];
                            gpsWindSpeed = dataRow[radiosondeData.GPSWindSpeedIndex];
                            // GPS altitude is converted from kilometres to metres. No range check
                            // is applied to the coordinates in this method.
                            gpsAltitude = dataRow[radiosondeData.GPSAltitudeIndex] * 1000d;
                            gpsLongitude = dataRow[radiosondeData.GPSLongitudeIndex];
                            gpsLatitude = dataRow[radiosondeData.GPSLatitudeIndex];

                            if (gpsWindSpeed > 200)
                            {
                                gpsWindSpeed = double.NaN;
                            }
                        }
                    }

                    // A NaN pump temperature stays NaN after the kelvin shift.
                    double pumpTemp = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.PumpTemperatureIndex) + 273.15;
                    double cellCurrent = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.OzoneCellCurrentIndex);
                    double batteryVoltage = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.OzonesondeBatteryIndex);
                    double pumpCurrent = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.PumpCurrentIndex);
                    double ozoneMixingRatio = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.OzoneMixingRatioIndex);
                    double totalUncertanty = dataSet.HeaderDict.GetValueOrNaNIfFlaggedOrMissing(dataRow, ozonesondeData.TotalUncertaintyIndex);
                    // The uncertainty is stored as a percentage of the partial pressure and
                    // written in mPa. For example, 5% of 10 mPa gives 0.5 mPa. A NaN in either
                    // input yields NaN.
                    totalUncertanty = (totalUncertanty / 100) * ozonePartialPressure;

                    // The pump current format "0." writes a whole number, so 95.6 mA prints as 96.
                    sw.WriteLine("{0,7:0.0}{1,8:0.00}{2,8:0.0}{3,7:0.00}{4,7:0.00}{5,8:0.0000}{6,6:0.0}{7,6:0.0}{8,8:0.0}{9,10:0.0000}{10,10:0.0000}{11,7:0.00}{12,7:0.000}{13,6:0.0}{14,6:0.}{15,8:0.0000}{16,7:0.0000}",
                        time,                   //0
                        press,                  //1
                        geoPotentialHeight,     //2
                        temperature,            //3
                        humidity,               //4
                        ozonePartialPressure,   //5
                        gpsWindDirection,       //6
                        gpsWindSpeed,           //7
                        gpsAltitude,            //8
                        gpsLongitude,           //9
                        gpsLatitude,            //10
                        pumpTemp,               //11
                        cellCurrent,            //12
                        batteryVoltage,         //13
                        pumpCurrent,            //14
                        ozoneMixingRatio,       //15
                        totalUncertanty         //16
                        );

                    // Only written rows advance lastTime, which keeps the written rows equal to
                    // numberOfLevels.
                    lastTime = dt;
                }
            }

            sw.Close();

            // Completion is reported after the file is closed, as in the water vapor writer.
            setProgress(100);
        }

    }
}
