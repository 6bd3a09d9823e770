/*
 * Writes one balloon sounding to a NetCDF file as either an ozone or a water vapor product. Inputs
 * are checked first, then the radiosonde and ozone data go to PerformL100LEVBinning for 0.25 km
 * altitude bins. When GPS columns exist, GPS altitude, position and wind are binned separately
 * into the same number of bins. The code then walks the returned bin range, keeps only bins
 * holding data, and converts units into parallel lists. Finally it creates the output through the
 * Scientific DataSet library, sets global attributes, writes each list as a variable on one shared
 * alt_bin dimension, and commits.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Ozone_Processor;
using SkySonde_Processor.DataModels;
using System.Reflection;
using Microsoft.Research.Science.Data;
using Microsoft.Research.Science.Data.NetCDF4;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        /// <summary>
        /// radiosondeData is required for every type, ozonesondeData only for OZONE and
        /// hygrometerData only for WATER, so the unused one may be null. Every validation failure
        /// throws a plain Exception before the output file is opened.
        /// </summary>
        public static void WriteNetCDF_BEDI_File(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, HygrometerData hygrometerData, BEDIFileType bediFileType)
        {
            if (bediFileType == BEDIFileType.OZONE && ozonesondeData == null)
                throw new Exception("Missing ozone data for bedi netcdf output");
            if (bediFileType == BEDIFileType.WATER && hygrometerData == null)
                throw new Exception("Missing hygro data for bedi netcdf output");
            if (radiosondeData == null)
                throw new Exception("Radiosonde data missing for netcdf output");


            // dataSet is the radiosonde row table: its TurnIndex goes to each GPS binning call and
            // its last row gives time_coverage_end.
            DataModels.DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDict = dataSet.HeaderDict;

            // Pressure, corrected temperature and humidity are read from every kept bin below, so
            // a negative index would fail there; it is rejected here instead.
            if (radiosondeData.PressureIndex < 0 || radiosondeData.RadiosondeCorrTemperatureIndex < 0 || radiosondeData.RadiosondeHumidityIndex < 0)
                throw new Exception("Missing radiosonde indices for netcdf output");

            Double baseAltStepKm = 0.25;
            // 100 km of range at 0.25 km per bin gives 100.0 / 0.25 = 400 bins, the count passed
            // to each GPS binning call.
            Int32 numBins = (Int32)(100.0 / baseAltStepKm);
            List<List<double>> outputLEVL100;
            List<List<double>> outputLEVL100AscentDescent;
            int iOut;
            int maxJOut;
            List<GoodLimit> outputGoodLimits;
            // Fills outputLEVL100 and its ascent/descent counterpart with one row per altitude
            // bin, each row read by the radiosonde and ozone column indices; iOut and maxJOut
            // bound the rows used below, both ends included.
            PerformL100LEVBinning(radiosondeData, ozonesondeData, null, baseAltStepKm, out outputLEVL100, out outputLEVL100AscentDescent, out iOut, out maxJOut, out outputGoodLimits);

            List<Double> altitudeBin, latitudeBin, longitudeBin, windSpeedBin;
            List<Double> windDirectionBin = null;
            // These lists stay null without GPS data, and every later read of them sits behind the
            // same GPSAltitudeIndex test.
            windSpeedBin = longitudeBin = latitudeBin = altitudeBin = null;

            if (radiosondeData.GPSAltitudeIndex >= 0)
            {
                // All five GPS binning calls filter rows through this one tester's GPSRowTest.
                ExtraCalculations.GPSRowTester gpsRowTester = new ExtraCalculations.GPSRowTester(radiosondeData);
                // Each GPS column is binned against the AltitudeIndex column with the same step
                // and bin count, and gets its own GoodLimit range; here -1 to 100 for GPS
                // altitude, which is later scaled by 1000 into metres.
                ExtraCalculations.BinAverageColumn(dataSet, new GoodLimit(-1, 100.0, STANDARD_ERROR_VALUE), out altitudeBin, numBins, radiosondeData.GPSAltitudeIndex, radiosondeData.AltitudeIndex, baseAltStepKm, dataSet.TurnIndex, gpsRowTester.GPSRowTest);
                ExtraCalculations.BinAverageColumn(dataSet, new GoodLimit(-90.00001, 90.00001, STANDARD_ERROR_VALUE), out latitudeBin, numBins, radiosondeData.GPSLatitudeIndex, radiosondeData.AltitudeIndex, baseAltStepKm, dataSet.TurnIndex, gpsRowTester.GPSRowTest);
                // Longitude and wind direction use BinAverageAngleColumn rather than
                // BinAverageColumn; the longitude results are then wrapped by the loop below.
                ExtraCalculations.BinAverageAngleColumn(dataSet, new GoodLimit(-180.00001, 180.00001, STANDARD_ERROR_VALUE), out longitudeBin, numBins, radiosondeData.GPSLongitudeIndex, radiosondeData.AltitudeIndex, baseAltStepKm, dataSet.TurnIndex, gpsRowTester.GPSRowTest);
                for (int i = 0; i < longitudeBin.Count; i++)
                {
                    // Wraps each longitude bin into (-180, 180]: 190 becomes -170, and -180
                    // becomes 180, while 180 itself is kept.
                    while (longitudeBin[i] > 180.0)
                        longitudeBin[i] -= 360.0;
                    while (longitudeBin[i] <= -180.0)
                        longitudeBin[i] += 360.0;
                }
                // Wind speed accepts 0 to 500; wind direction below accepts -360 to 720 and is
                // written as binned, with no wrapping.
                ExtraCalculations.BinAverageColumn(dataSet, new GoodLimit(0, 500.0, STANDARD_ERROR_VALUE), out windSpeedBin, numBins, radiosondeData.GPSWindSpeedIndex, radiosondeData.AltitudeIndex, baseAltStepKm, dataSet.TurnIndex, gpsRowTester.GPSRowTest);
                ExtraCalculations.BinAverageAngleColumn(dataSet, new GoodLimit(-360.0, 720.0, STANDARD_ERROR_VALUE), out windDirectionBin, numBins, radiosondeData.GPSWindDirectionIndex, radiosondeData.AltitudeIndex, baseAltStepKm, dataSet.TurnIndex, gpsRowTester.GPSRowTest);
            }

            List<double> L100_altitudesMasl = new List<double>();
            List<double> L100_pressure = new List<double>();
            List<double> L100_temperature = new List<double>();
            List<double> L100_thetaPot = new List<double>();
            List<double> L100_rh = new List<double>();

            List<double> L100_o3Vmr = new List<double>();

            List<double> L100_h2oVmr = new List<double>();

            List<double> L100_gpsAltitudeMasl = new List<double>();
            List<double> L100_gpsLatitude = new List<double>();
            List<double> L100_gpsLongitude = new List<double>();
            List<double> L100_gpsWindSpeed = new List<double>();
            List<double> L100_gpsWindDirection = new List<double>();

            List<double> L100_Elapsed_seconds = new List<double>();

            List<double> L100_Year = new List<double>();
            List<double> L100_Month = new List<double>();
            List<double> L100_Day = new List<double>();

            //calculate how many seconds after midnight
            DateTime dt0 = new DateTime(radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day, 0, 0, 0, DateTimeKind.Utc);
            // Seconds from UTC midnight of the launch date to launch, e.g. a 13:30:00 launch gives
            // 48600; elapsed times below are shifted by this amount.
            double deltaTime = (radiosondeData.LaunchDateTime - dt0).TotalSeconds;
            if (deltaTime < 0)
                throw new Exception("Could not work out time delta from midnight to launch for netcdf JETPAC file output");

            // Rows are addressed by their original bin number, which also indexes the GPS bin
            // lists.
            for (int lev1OriginalI = iOut; lev1OriginalI <= maxJOut; lev1OriginalI++)
            {
                // Guards against a bin range reaching past the binned rows; the method stops here,
                // before any file exists.
                if (lev1OriginalI >= outputLEVL100.Count)
                    throw new Exception("Altitude/bin mismatch after LEV/L100 binning for bedi netcdf");
                List<double> column = outputLEVL100[lev1OriginalI];
                List<double> columnAscentDescent = outputLEVL100AscentDescent[lev1OriginalI];

                // Bins whose first two columns are NaN are dropped, so the output arrays are
                // compacted to filled bins only, and every list grows by one entry per kept bin,
                // keeping them equal in length for the shared dimension.
                if (!double.IsNaN(column[0]) && !double.IsNaN(column[1]))
                {
                    // Altitude is multiplied by 1000 to match the m unit below, e.g. 12.5 becomes
                    // 12500.
                    L100_altitudesMasl.Add(column[radiosondeData.AltitudeIndex] * 1000.0);
                    // Pressure times 100 matches the Pa unit below, e.g. 250 becomes 25000.
                    L100_pressure.Add(column[radiosondeData.PressureIndex] * 100);


                    // Adding 273.15 gives kelvin, e.g. -56.5 becomes 216.65.
                    L100_temperature.Add(column[radiosondeData.RadiosondeCorrTemperatureIndex] + 273.15);

                    // Potential temperature is taken as is and labelled K.
                    L100_thetaPot.Add(column[radiosondeData.RadiosondeThetaIndex]);
                    // Humidity divided by 100 gives the dimensionless unit "1", e.g. 45 becomes
                    // 0.45.
                    L100_rh.Add(column[radiosondeData.RadiosondeHumidityIndex] / 100.0);
                    if (bediFileType == BEDIFileType.OZONE)
                    {
                        // The ozone column is multiplied by 1000 and written with units 1e-9.
                        L100_o3Vmr.Add(column[ozonesondeData.OzoneMixingRatioIndex] * 1000.0);

                    }
                    if (bediFileType == BEDIFileType.WATER)
                        L100_h2oVmr.Add(columnAscentDescent[hygrometerData.WaterVaporMixingRatioIndex]);

                    // Example: launch at 13:30:00 (48600 s) and a bin 1200 s into flight gives
                    // 49800 s, so dt is 13:50:00 on the launch date.
                    double seconds = column[radiosondeData.ElapsedSecondsIndex] + deltaTime;
                    // Adding seconds to midnight rolls past the day: a 23:00 launch (82800 s) plus
                    // 7200 s gives 90000 s, which is 01:00 on the next day.
                    DateTime dt = dt0.AddSeconds(seconds);
                    L100_Elapsed_seconds.Add(seconds);
                    L100_Year.Add(dt.Year);
                    L100_Month.Add(dt.Month);
                    L100_Day.Add(dt.Day);
                    if (radiosondeData.GPSAltitudeIndex >= 0)
                    {
                        // GPS values are picked by the original bin number, not the output
                        // position, so they stay aligned with the compacted rows.
                        L100_gpsAltitudeMasl.Add(altitudeBin[lev1OriginalI] * 1000.0);
                        L100_gpsLatitude.Add(latitudeBin[lev1OriginalI]);
                        L100_gpsLongitude.Add(longitudeBin[lev1OriginalI]);
                        L100_gpsWindSpeed.Add(windSpeedBin[lev1OriginalI]);
                        L100_gpsWindDirection.Add(windDirectionBin[lev1OriginalI]);
                    }
                }
            }

            // Variables are staged on ds and written by Commit at the end; the using block
            // disposes ds afterwards.
            using (Microsoft.Research.Science.Data.DataSet ds = Microsoft.Research.Science.Data.DataSet.Open(filename, ResourceOpenMode.Create))
            {

            DateTime tcs = radiosondeData.LaunchDateTime;//LaunchDateTime is UTC
            DateTime tce = dataSet[dataSet.Count - 1].DateTime;//this should be UTC too
            // Both coverage times are formatted as zero-padded UTC stamps, e.g. 2:05:09 becomes
            // "T02:05:09Z".
            ds.Metadata["time_coverage_start"] = string.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}Z", tcs.Year, tcs.Month, tcs.Day, tcs.Hour, tcs.Minute, tcs.Second);
            ds.Metadata["time_coverage_end"] = string.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}Z", tce.Year, tce.Month, tce.Day, tce.Hour, tce.Minute, tce.Second);
            // The station position, not the GPS track, fills the latitude and longitude
            // attributes, with six decimals, e.g. 40.5 becomes "40.500000".
            ds.Metadata["geospatial_lat_min"] = string.Format("{0:0.000000}", radiosondeData.StationLatitude);
            ds.Metadata["geospatial_lon_min"] = string.Format("{0:0.000000}", radiosondeData.StationLongitude);
            // Title, summary, keywords, publisher and references default to the ozone text and are
            // overwritten only for WATER, so any other type keeps the ozone text.
            ds.Metadata["title"] = "DALMELIA ALMEDOR OZWV Balloon Measurements (Ozone)";
            if (bediFileType == BEDIFileType.WATER)
                ds.Metadata["title"] = "DALMELIA ALMEDOR OZWV Balloon Measurements (Water)";
            ds.Metadata["summary"] = "Measurements of ozone concentration from an Ozonesonde onboard a weather balloon launched for DALMELIA ALMEDOR OZWV";
            if (bediFileType == BEDIFileType.WATER)
                ds.Metadata["summary"] = "Measurements of water vapor concentration from a Frostpoint Hygrometer onboard a weather balloon launched for DALMELIA ALMEDOR OZWV";
            ds.Metadata["keywords"] = "ozone,balloon";
            if (bediFileType == BEDIFileType.WATER)
                ds.Metadata["keywords"] = "water vapor,balloon";
            ds.Metadata["doi"] = "UNKNOWN";
            ds.Metadata["time_coverage_resolution"] = "1S";
            ds.Metadata["Conventions"] = "ACDD-1.3,CF-1.6";
            ds.Metadata["institution"] = "DALMELIA/NORREVIA/ALMEDOR";
            ds.Metadata["publisher_address"] = "100 Example Street\nExampletown, ST, USA, 00000";
            ds.Metadata["publisher_email"] = "alex.sample@mail.example";
            if (bediFileType == BEDIFileType.WATER)
                ds.Metadata["publisher_email"] = "sam.example@mail.example";
            ds.Metadata["publisher_institution"] = "Example Agency/Example Laboratory/Example Division (DALMELIA/NORREVIA/ALMEDOR)";
            ds.Metadata["publisher_name"] = "Alex Sample";
            if (bediFileType == BEDIFileType.WATER)
                ds.Metadata["publisher_name"] = "Sam Example";
            ds.Metadata["source"] = "observation from weather balloon instruments launched at DALMELIA";
            ds.Metadata["references"] = "Sample, A. et al. (2002), Electrochemical concentration cell (ECC) ozonesonde pump efficiency measurements and tests on the sensitivity to ozone of buffered and unbuffered ECC sensor cathode solutions, Journal of Geophysical Research: Atmospheres (1984–2012), Volume 107, Issue D19, 16 October 2002, DOI: 10.1029/2001JD000557";
            if (bediFileType == BEDIFileType.WATER)
                ds.Metadata["references"] = "Example, S, A Sample and C Placeholder (2016), Advancements, measurement uncertainties, and recent comparisons of the DALMELIA frost point hygrometer. Atmos. Meas. Tech., 9 (9) 4295-4310, issn: 1867-1381, ids: DW8GB, doi: 10.5194/amt-9-4295-2016";
            DateTime currentTime = DateTime.UtcNow;
            // The creation stamp uses the current UTC time in the same layout as the coverage
            // times, but without the trailing Z.
            ds.Metadata["history"] = string.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2} file created", currentTime.Year, currentTime.Month, currentTime.Day, currentTime.Hour, currentTime.Minute, currentTime.Second);

            // One variable handle is reused; each AddVariable call replaces it before its metadata
            // is set.
            Variable<double> temp;
            //altitude
            temp = ds.AddVariable<double>("geopotential_height", L100_altitudesMasl.ToArray(), "alt_bin");
            // The Name entry is copied into standard_name, so the name passed to AddVariable
            // doubles as the standard name.
            temp.Metadata["standard_name"] = temp.Metadata["Name"];
            temp.Metadata["Units"] = "m";
            temp.Metadata["coverage_content_type"] = "physicalMeasurement";
            temp.Metadata["long_name"] = "geopotential altitude masl";
            temp.Metadata["positive"] = "up";
            //pressure
            temp = ds.AddVariable<double>("air_pressure", L100_pressure.ToArray(), "alt_bin");
            temp.Metadata["standard_name"] = temp.Metadata["Name"];
            temp.Metadata["Units"] = "Pa";
            temp.Metadata["coverage_content_type"] = "physicalMeasurement";
            temp.Metadata["long_name"] = "air pressure";
            //temperature
            temp = ds.AddVariable<double>("air_temperature", L100_temperature.ToArray(), "alt_bin");
            temp.Metadata["standard_name"] = temp.Metadata["Name"];
            temp.Metadata["Units"] = "K";
            temp.Metadata["coverage_content_type"] = "physicalMeasurement";
            temp.Metadata["long_name"] = "air temperature";
            //theta
            temp = ds.AddVariable<double>("air_potential_temperature", L100_thetaPot.ToArray(), "alt_bin");
            temp.Metadata["standard_name"] = temp.Metadata["Name"];
            temp.Metadata["Units"] = "K";
            temp.Metadata["coverage_content_type"] = "physicalMeasurement";
            temp.Metadata["long_name"] = "air potential temperature";
            //rh
            temp = ds.AddVariable<double>("relative_humidity", L100_rh.ToArray(), "alt_bin");
            temp.Metadata["standard_name"] = temp.Metadata["Name"];
            temp.Metadata["Units"] = "1";
            temp.Metadata["coverage_content_type"] = "physicalMeasurement";
            temp.Metadata["long_name"] = "relative humidity";

            // Only the species that matches bediFileType is written; the other list stays empty
            // and is never added.
            if (bediFileType == BEDIFileType.OZONE)
            {
                //o3 vmr
                temp = ds.AddVariable<double>("mole_fraction_of_ozone_in_air", L100_o3Vmr.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "1e-9";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "ozone mixing ratio";
            }

            if (bediFileType == BEDIFileType.WATER)
            {
                //h2o vmr
                temp = ds.AddVariable<double>("mole_fraction_of_water_vapor_in_air", L100_h2oVmr.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "1e-6";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "water vapor mixing ratio";
            }

            // GPS variables exist only when the GPS bins were computed, and their lists have one
            // entry per kept bin, matching alt_bin.
            if (radiosondeData.GPSAltitudeIndex >= 0)
            {
                //gps altitude
                temp = ds.AddVariable<double>("altitude", L100_gpsAltitudeMasl.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "m";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "GPS geometric altitude";
                //gps latitude
                temp = ds.AddVariable<double>("latitude", L100_gpsLatitude.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "degree_north";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "GPS latitude";
                //gps longitude
                temp = ds.AddVariable<double>("longitude", L100_gpsLongitude.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "degree_east";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "GPS longitude";
                //gps wind speed
                temp = ds.AddVariable<double>("wind_speed", L100_gpsWindSpeed.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "m s-1";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "wind speed";
                //gps wind direction
                temp = ds.AddVariable<double>("wind_from_direction", L100_gpsWindDirection.ToArray(), "alt_bin");
                temp.Metadata["standard_name"] = temp.Metadata["Name"];
                temp.Metadata["Units"] = "degree";
                temp.Metadata["coverage_content_type"] = "physicalMeasurement";
                temp.Metadata["long_name"] = "wind direction";
            }
            // Writes the staged attributes and variables to the file.
            ds.Commit();
            }
        }
    }
}
