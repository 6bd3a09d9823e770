/*
 * Turns a radiosonde dataset, plus optional ozonesonde columns, into a 1 Hz ozone profile NetCDF
 * file binned by altitude. Each column index first gets its own GoodLimit, and BinAverageData
 * reduces the dataset to rows of bin averages. When GPS columns exist, they are binned one column
 * at a time with the same bin count, resolution and turn index, so GPS bin i lines up with row i
 * of the main bins. Only bins with values in both leading columns are copied into parallel
 * per-variable lists. Those lists are then written as variables on one shared "alt_bin" dimension,
 * after the global metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Radiosonde;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        /// <summary>
        /// Writes a NetCDF_JETPAC_SPARC_OCTAV_UTLS_OZONE_ file type (that's 1 hz data)
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="radiosondeData"></param>
        /// <param name="ozonesondeData"></param>
        public static void WriteNetCDF_JETPAC_SPARC_OCTAV_UTLS_OZONE_File(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            // Only the radiosonde data is required; a null ozonesondeData just leaves out the
            // ozone limits, lists and variables further down.
            if (radiosondeData == null) throw new Exception("Radiosonde data missing for netcdf octav output");

            DataSet ds = radiosondeData.DataSet;
            HeaderDictionary hd = ds.HeaderDict;

            // sanity check radiosonde indices
            if (
                radiosondeData.PressureIndex < 0 ||
                radiosondeData.RadiosondeCorrTemperatureIndex < 0 ||
                radiosondeData.RadiosondeHumidityIndex < 0
            ) throw new Exception("Missing radiosonde indices for netcdf output");

            // sanity check ozonesonde indices
            if (ozonesondeData != null)
                if (ozonesondeData.OzoneMixingRatioIndex < 0) throw new Exception("Missing ozonesonde indices for netcdf output");

            /////////////////////////////////////////
            //// Get the Data into binned lists /////
            /////////////////////////////////////////
            // Set up the bad data depths
            List<GoodLimit> limits = new List<GoodLimit>();

            // blank limits
            for (int i = 0; i < ds[0].Size(); i++)
                limits.Add(new GoodLimit());

            // Radiosonde Bad Limits
            limits[radiosondeData.PressureIndex] = new GoodLimit(3, 1200, 9999.9);
            // The limits list has one slot per column of the first dataset row, so every index
            // assigned here must lie in [0, column count); a negative or too-large index throws
            // ArgumentOutOfRangeException from the List indexer. Columns that get no entry keep a
            // default-constructed GoodLimit.
            limits[radiosondeData.AltitudeIndex] = new GoodLimit(0, 40, 99.9);
            limits[radiosondeData.RadiosondeCorrTemperatureIndex] = new GoodLimit(-98, 50, 999.9);
            limits[radiosondeData.RadiosondeThetaIndex] = new GoodLimit(200, 2000, 9999.9);
            limits[radiosondeData.RadiosondeHumidityIndex] = new GoodLimit(0, 140, 999);
            limits[radiosondeData.RadiosondeFrostpointIndex] = new GoodLimit(-75, 40, 999.9);
            if (radiosondeData.GPSNumSatsIndex >= 0)
            {
                // These four GPS limits are set only when a satellite-count column exists, while
                // the GPS binning below is gated on the GPS altitude index instead.
                limits[radiosondeData.GPSWindSpeedIndex] = new GoodLimit(-0.1, 500, 999.9);
                limits[radiosondeData.GPSWindDirectionIndex] = new GoodLimit(-0.1, 360.1, 999.9);
                limits[radiosondeData.GPSLatitudeIndex] = new GoodLimit(-90, 90, 99.9);
                limits[radiosondeData.GPSLongitudeIndex] = new GoodLimit(-360, 360, 999.9);
            }

            // Ozonesonde Bad Limits
            if (ozonesondeData != null)
            {
                // Ozone limits are added on top of the radiosonde ones in the same list, so ozone
                // columns share the dataset's column numbering.
                limits[ozonesondeData.OzonePressureIndex] = new GoodLimit(0, 30, 99.9);
                limits[ozonesondeData.OzoneMixingRatioIndex] = new GoodLimit(0, 90, 99.999);
                limits[ozonesondeData.PumpTemperatureIndex] = new GoodLimit(-50, 100, 999.9);
            }

            // Bin width in altitude units; with 0.1, num_bins is 100 / 0.1 = 1000 after the int
            // cast, covering 0 to 100.
            double resolution = 0.1;
            int num_bins = (int)(100 / resolution);
            List<List<double>> binList, binAverageAltitudes;
            // Later code reads binList rows by dataset column index, such as row[PressureIndex],
            // so each row keeps the dataset's column layout; a NaN in column 0 or 1 marks a bin
            // that gets skipped.
            BinAverageData(ds, limits, out binList, out binAverageAltitudes, num_bins, radiosondeData.AltitudeIndex, resolution, ds.TurnIndex);

            // GPS only columns
            List<double> altitudeBin = null;
            List<double> latitudeBin = null;
            List<double> longitudeBin = null;
            List<double> windSpeedBin = null;
            List<double> windDirectionBin = null;

            // GPS columns are binned one at a time, each with its own range, and the row tester
            // decides which source rows take part. They all use the same altitude column, bin
            // count, resolution and turn index as the main binning, so their bin i is read
            // alongside binList[i].
            if (radiosondeData.GPSAltitudeIndex >= 0)
            {
                ExtraCalculations.GPSRowTester rowTester = new ExtraCalculations.GPSRowTester(radiosondeData);
                ExtraCalculations.BinAverageColumn(ds, new GoodLimit(-1.0, 100.0, STANDARD_ERROR_VALUE), out altitudeBin, num_bins, radiosondeData.GPSAltitudeIndex, radiosondeData.AltitudeIndex, resolution, ds.TurnIndex, rowTester.GPSRowTest);
                ExtraCalculations.BinAverageColumn(ds, new GoodLimit(-90.00001, 90.00001, STANDARD_ERROR_VALUE), out latitudeBin, num_bins, radiosondeData.GPSLatitudeIndex, radiosondeData.AltitudeIndex, resolution, ds.TurnIndex, rowTester.GPSRowTest);
                // Longitude and wind direction go through the angle-aware binning call, while
                // altitude, latitude and speed use the plain one.
                ExtraCalculations.BinAverageAngleColumn(ds, new GoodLimit(-180.00001, 180.00001, STANDARD_ERROR_VALUE), out longitudeBin, num_bins, radiosondeData.GPSLongitudeIndex, radiosondeData.AltitudeIndex, resolution, ds.TurnIndex, rowTester.GPSRowTest);
                // make longitude only between -180 and +180
                for (int i = 0; i < longitudeBin.Count; i++)
                {
                    while (longitudeBin[i] > 180) longitudeBin[i] -= 360;
                    while (longitudeBin[i] <= -180) longitudeBin[i] += 360;
                }
                // Wind speed accepts 0 to 500 here, slightly narrower than the -0.1 lower bound
                // given in the main limits above.
                ExtraCalculations.BinAverageColumn(ds, new GoodLimit(0.0, 500.0, STANDARD_ERROR_VALUE), out windSpeedBin, num_bins, radiosondeData.GPSWindSpeedIndex, radiosondeData.AltitudeIndex, resolution, ds.TurnIndex, rowTester.GPSRowTest);
                ExtraCalculations.BinAverageAngleColumn(ds, new GoodLimit(-360.0, 720.0, STANDARD_ERROR_VALUE), out windDirectionBin, num_bins, radiosondeData.GPSWindDirectionIndex, radiosondeData.AltitudeIndex, resolution, ds.TurnIndex, rowTester.GPSRowTest);
            }

            // Non missing value bins
            List<double> O3PP_GPH_list = new List<double>();
            // Each list gets exactly one value per kept bin, in bin order, so all lists filled in
            // the same branch end with equal length and can share the "alt_bin" dimension.
            List<double> O3PP_PRS_list = new List<double>();
            List<double> O3PP_TMP_list = new List<double>();
            List<double> O3PP_THETA_list = new List<double>();
            List<double> O3PP_HUM_list = new List<double>();
            List<double> O3PP_O3PP_list = new List<double>();
            List<double> O3PP_O3MR_list = new List<double>();
            List<double> O3PP_SEC_list = new List<double>();
            List<double> O3PP_YEAR_list = new List<double>();
            List<double> O3PP_MONTH_list = new List<double>();
            List<double> O3PP_DAY_list = new List<double>();
            List<double> O3PP_GPS_ALT_list = new List<double>();
            List<double> O3PP_LAT_list = new List<double>();
            List<double> O3PP_LON_list = new List<double>();
            List<double> O3PP_WIND_SPD_list = new List<double>();
            List<double> O3PP_WIND_DIR_list = new List<double>();

            // Midnight is built from the launch date's year, month and day and labelled UTC; the
            // DateTime subtraction below ignores Kind and just differences the ticks.
            DateTime midnightUTC = new DateTime(radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day, 0, 0, 0, DateTimeKind.Utc);
            // For example, a launch at 13:30:00 gives 48600 seconds since that midnight.
            double timeDeltaLaunchTime = (radiosondeData.LaunchDateTime - midnightUTC).TotalSeconds;
            if (timeDeltaLaunchTime < 0) throw new Exception("Could not work out time delta from midnight to launch for netcdf JETPAC file output");

            // The index i walks every bin, including skipped ones, so the GPS bins are read at the
            // same position i as the main bin they belong to.
            for (int i = 0; i < binList.Count; i++)
            {
                List<double> row = binList[i];

                // only for non missing rows
                if (!double.IsNaN(row[0]) && !double.IsNaN(row[1]))
                {
                    // Every value copied here is a bin average taken from the row at its dataset
                    // column index.
                    O3PP_GPH_list.Add(row[radiosondeData.AltitudeIndex]);
                    O3PP_PRS_list.Add(row[radiosondeData.PressureIndex]);
                    O3PP_TMP_list.Add(row[radiosondeData.RadiosondeCorrTemperatureIndex]);
                    O3PP_THETA_list.Add(row[radiosondeData.RadiosondeThetaIndex]);
                    O3PP_HUM_list.Add(row[radiosondeData.RadiosondeHumidityIndex]);
                    // The ozone lists are filled under the same null check that guards their
                    // variables further down, which keeps their lengths equal to the other lists.
                    if (ozonesondeData != null)
                    {
                        O3PP_O3PP_list.Add(row[ozonesondeData.OzonePressureIndex]);
                        O3PP_O3MR_list.Add(row[ozonesondeData.OzoneMixingRatioIndex]);
                    }

                    // sec
                    double timeFromMidnight = row[radiosondeData.ElapsedSecondsIndex] + timeDeltaLaunchTime;
                    // The seconds value is not wrapped at 86400. For example, a launch at 23:00
                    // (82800 s) plus 7200 elapsed seconds gives sec = 90000, while AddSeconds
                    // rolls year, month and day over to the next date.
                    DateTime currentDateTime = midnightUTC.AddSeconds(timeFromMidnight);
                    O3PP_SEC_list.Add(timeFromMidnight);
                    O3PP_YEAR_list.Add(currentDateTime.Year);
                    O3PP_MONTH_list.Add(currentDateTime.Month);
                    O3PP_DAY_list.Add(currentDateTime.Day);

                    // Same condition as the GPS binning above, so altitudeBin and the other GPS
                    // bins are non-null whenever they are read here.
                    if (radiosondeData.GPSAltitudeIndex >= 0)
                    {
                        O3PP_GPS_ALT_list.Add(altitudeBin[i]);
                        O3PP_LAT_list.Add(latitudeBin[i]);
                        O3PP_LON_list.Add(longitudeBin[i]);
                        O3PP_WIND_SPD_list.Add(windSpeedBin[i]);
                        O3PP_WIND_DIR_list.Add(windDirectionBin[i]);
                    }
                }
            }

            // Open this up as an existing NETCDF Dataset to be added to
            using (Microsoft.Research.Science.Data.DataSet ncDataSet = Microsoft.Research.Science.Data.DataSet.Open(filename, Microsoft.Research.Science.Data.ResourceOpenMode.OpenOrCreate))
            {

            // document metadata
            DateTime launchTime = radiosondeData.LaunchDateTime;
            // The end time comes from the last raw dataset row, not from the last kept bin.
            DateTime stopTime = ds[ds.Count - 1].DateTime;

            //-----------------The following need to come from launch data
            ncDataSet.Metadata["flight_number"] = radiosondeData.FlightNumber;
            // Flight number and station come straight from the radiosonde record; the using block
            // disposes the NetCDF dataset when writing ends.
            ncDataSet.Metadata["station_name"] = radiosondeData.StationLocation;

            // Both coverage times are formatted from the DateTime components as they stand,
            // zero-padded by d4/d2, with a literal Z appended and no time-zone conversion.
            ncDataSet.Metadata["time_coverage_start"] = String.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}Z", launchTime.Year, launchTime.Month, launchTime.Day, launchTime.Hour, launchTime.Minute, launchTime.Second);
            ncDataSet.Metadata["time_coverage_end"] = String.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}Z", stopTime.Year, stopTime.Month, stopTime.Day, stopTime.Hour, stopTime.Minute, stopTime.Second);

            // The station latitude and longitude are written with six decimals as min values, and
            // the tropopause height with three decimals.
            ncDataSet.Metadata["geospatial_lat_min"] = String.Format("{0:0.000000}", radiosondeData.StationLatitude);
            ncDataSet.Metadata["geospatial_lon_min"] = String.Format("{0:0.000000}", radiosondeData.StationLongitude);
            ncDataSet.Metadata["trop1_height"] = String.Format("{0:0.000}", radiosondeData.Trop1Altitude);

            // The title and summary are fixed text; only the " (Ozone)" suffix is appended to the
            // title.
            string ncdfTitle = "DALMELIA ALMEDOR OZWV Balloon Measurements";
            ncdfTitle += " (Ozone)";
            ncDataSet.Metadata["title"] = ncdfTitle;
            ncDataSet.Metadata["summary"] = "Measurements of ozone concentrations from an Ozonesonde onboard a weather balloon launched for DALMELIA ALMEDOR OZWV";
            ncDataSet.Metadata["keywords"] = "ozone,balloon";
            // Fixed attributes follow, unchanged from file to file regardless of the flight.
            ncDataSet.Metadata["time_coverage_resolution"] = "1S"; // ISO-8601 for 1 second
            ncDataSet.Metadata["institution"] = "DALMELIA/NORREVIA/ALMEDOR";
            ncDataSet.Metadata["publisher_address"] = "1 Example Road\nExampleton, USA, 00000";
            ncDataSet.Metadata["publisher_email"] = "publisher.contact@institute.example";
            ncDataSet.Metadata["publisher_institution"] = "Example Agency/Example Lab/Example Unit (DALMELIA/NORREVIA/ALMEDOR)";
            ncDataSet.Metadata["publisher_name"] = "Alex Example";
            ncDataSet.Metadata["source"] = "observation from weather balloon instruments launched at DALMELIA";

            // Add a creation time to metadata
            DateTime creationtime = DateTime.UtcNow;
            // UtcNow is used here, so the history stamp is real UTC time of writing and differs
            // each time the file is produced.
            ncDataSet.Metadata["history"] = String.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2} file created", creationtime.Year, creationtime.Month, creationtime.Day, creationtime.Hour, creationtime.Minute, creationtime.Second);

            //---------------------------------------------------------
            // Write the variables, document
            Microsoft.Research.Science.Data.Variable<double> var;

            //---------radiosondeData start
            var = ncDataSet.AddVariable<double>("gph", O3PP_GPH_list.ToArray(), "alt_bin");
            // Each variable copies its own name entry into standard_name and is put on the
            // "alt_bin" dimension; every array written to that dimension has to have the same
            // length, which the shared fill loop guarantees.
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "km";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "geopotential altitude masl";
            var.Metadata["positive"] = "up";

            // Seconds since UTC midnight may exceed 86400 when a flight crosses midnight, as
            // traced in the fill loop.
            var = ncDataSet.AddVariable<double>("sec", O3PP_SEC_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "UTC seconds into the day";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "seconds since UTC midnight";

            // Year, month and day are stored as doubles alongside the other columns and change on
            // the same row where sec passes a day boundary.
            var = ncDataSet.AddVariable<double>("year", O3PP_YEAR_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "UTC";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "UTC year";

            var = ncDataSet.AddVariable<double>("month", O3PP_MONTH_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "UTC";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "UTC month";

            var = ncDataSet.AddVariable<double>("day", O3PP_DAY_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "UTC";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "UTC day";

            // Pressure, temperature, potential temperature and humidity are written
            // unconditionally, since their indices were checked or assigned at the top.
            var = ncDataSet.AddVariable<double>("prs", O3PP_PRS_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "hPa";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "air pressure";

            var = ncDataSet.AddVariable<double>("tmp", O3PP_TMP_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "deg C";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "air temperature";

            // Theta is labelled in K, matching its 200 to 2000 limit set above.
            var = ncDataSet.AddVariable<double>("theta", O3PP_THETA_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "K";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "potential temperature";

            var = ncDataSet.AddVariable<double>("hum", O3PP_HUM_list.ToArray(), "alt_bin");
            var.Metadata["standard_name"] = var.Metadata["Name"];
            var.Metadata["Units"] = "%";
            var.Metadata["coverage_content_type"] = "physicalMeasurement";
            var.Metadata["long_name"] = "relative humidity";
            //---------radiosondeData end
            if (ozonesondeData != null)
            {
                // The ozone variables exist only when ozonesonde data was supplied; without it the
                // file holds radiosonde and, if present, GPS variables only.
                var = ncDataSet.AddVariable<double>("o3pp", O3PP_O3PP_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "mPa";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "ozone partial pressure";

                var = ncDataSet.AddVariable<double>("o3mr", O3PP_O3MR_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "ppmv";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "ozone mixing ratio";
            }
            //---------start of GPS section
            if (radiosondeData.GPSAltitudeIndex >= 0)
            {
                // GPS variables are written under the same GPSAltitudeIndex check used for binning
                // and list filling, so they match the other columns row for row.
                var = ncDataSet.AddVariable<double>("gps_alt", O3PP_GPS_ALT_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "km";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "GPS geometric altitude";

                var = ncDataSet.AddVariable<double>("lat", O3PP_LAT_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "degrees [-90, 90]";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "GPS latitude";

                // Longitude values were folded into (-180, 180] before the bins were copied, so
                // 190 is written as -170 and -180 as 180.
                var = ncDataSet.AddVariable<double>("lon", O3PP_LON_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "degrees [-180, 180]";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "GPS longitude";

                var = ncDataSet.AddVariable<double>("wind_spd", O3PP_WIND_SPD_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "m/s";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "wind speed";

                // Wind direction is written as binned, without the folding that longitude gets.
                var = ncDataSet.AddVariable<double>("wind_dir", O3PP_WIND_DIR_list.ToArray(), "alt_bin");
                var.Metadata["standard_name"] = var.Metadata["Name"];
                var.Metadata["Units"] = "degrees [0, 360]";
                var.Metadata["coverage_content_type"] = "physicalMeasurement";
                var.Metadata["long_name"] = "wind direction";
            }
            //---------end of GPS section
            }
        }
    }
}
