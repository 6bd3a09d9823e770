/*
 * Writes text outputs from a processed sounding: a CSV of 0.25 km bins with mean pressure,
 * frostpoint and mixing ratio plus a least-squares standard error estimate; the fixed-width
 * LEV/L100 profile with a descriptive header and one row per altitude bin; comma-separated pivot
 * tables; and a wave laminae table. The profile writer takes bin means from PerformL100LEVBinning,
 * swaps NaN for each column's bad value, and picks ascent-only or ascent-plus-descent means column
 * by column. Each pivot writer first calls the profile writer into a temporary file beside its
 * target, parses the data rows back in, appends flight-level fields to each row and deletes the
 * temporary file. Only the profile writer reports progress through the supplied delegate.
 */
using AllenLib;
using MathNet.Numerics;
using ScientificDataSet;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.DataModels.Names;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        /// <summary>
        /// Splits the span from launch altitude up to turn altitude into 0.25 km bins and writes
        /// one CSV row per bin. Each row holds the bin centre, mean pressure, mean frostpoint and
        /// mean mixing ratio, and for the last two the standard error of a straight-line fit
        /// against altitude. A bin with fewer than three usable records gets NaN in every column
        /// except the centre.
        /// </summary>
        public static void WriteBinnedUncertaintyFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, HygrometerData hygrometerData)
        {
            DataSet data = radiosondeData.DataSet;
            FileStream textOut = new FileStream(filename, FileMode.Create);
            if (textOut == null)
                throw new Exception("Could not open " + filename + " for writing");
            StreamWriter sw = new StreamWriter(textOut);

            sw.WriteLine("bin alt [km], avg press [mb], avg fpt [deg C], std err est [deg C], avg wvmr [ppmv], std err est [ppmv]");

            double binSize = 0.25; // km
            // The loop stops before binMaxIndex, so the bin holding the turn altitude itself is
            // not written.
            int binMinIndex = AltitudeToBinIndex(radiosondeData.LaunchAltitude, binSize);
            int binMaxIndex = AltitudeToBinIndex(radiosondeData.TurnAltitude, binSize);
            for (int binIndex = binMinIndex; binIndex < binMaxIndex; binIndex++)
            {
                double binCenterAlt = BinIndexToCenterAltitude(binIndex, binSize);
                // Each bin spans half a bin either side of its centre; for example a centre of
                // 5.125 km covers 5.000 to 5.250 km.
                double binAltMin = binCenterAlt - binSize / 2;
                double binAltMax = binCenterAlt + binSize / 2;

                int fptIndex = hygrometerData.FrostpointIndex;
                int wvmrIndex = hygrometerData.WaterVaporMixingRatioIndex;
                int pressureIndex = radiosondeData.PressureIndex;

                // A record counts only if frostpoint, mixing ratio and pressure are all present.
                // Altitude is rounded to four decimals before the test, and the low edge is
                // excluded while the high edge is included, so an altitude equal to a shared edge
                // falls only in the lower bin. The query is deferred, so Count and each Select
                // below rescan the data set in the same order, which keeps the four arrays aligned
                // record by record.
                var dataInBin = from r in data where
                        !Double.IsNaN(r[fptIndex]) && !Double.IsNaN(r[wvmrIndex]) && !Double.IsNaN(r[pressureIndex]) &&
                        Math.Round(r[radiosondeData.AltitudeIndex],4) > binAltMin && Math.Round(r[radiosondeData.AltitudeIndex],4) <= binAltMax
                        select new {fptValue = r[fptIndex], wvmrValue = r[wvmrIndex], pressureValue = r[pressureIndex], altitude = r[radiosondeData.AltitudeIndex]};

                // At least three points are needed because the residual variance below divides by
                // n - 2, which is zero for two points.
                if (dataInBin.Count() > 2)
                {
                    double[] altitudeArray =   dataInBin.Select(  b => b.altitude   ).ToArray();
                    double[] fptValueArray =   dataInBin.Select(  b => b.fptValue   ).ToArray();
                    double[] wvmrValueArray =  dataInBin.Select(  b => b.wvmrValue  ).ToArray();
                    double[] pressureArray =   dataInBin.Select(  b => b.pressureValue).ToArray();

                    // linear least squares fit against altitude
                    (double fptIntercept, double fptSlope) = MathNet.Numerics.Fit.Line(altitudeArray, fptValueArray);
                    (double wvmrIntercept, double wvmrSlope) = MathNet.Numerics.Fit.Line(altitudeArray, wvmrValueArray);
                    
                    // uncertainties
                    double fptStdErrEstimate = 0, wvmrStdErrEstimate = 0;
                    // This loop sums the squared residuals about each fitted line. The square root
                    // of sum / (n - 2) then gives the standard error of the estimate; for example,
                    // three points whose squared residuals sum to 0.02 give sqrt(0.02 / 1) ≈
                    // 0.141.
                    for (int recordIndex = 0; recordIndex < altitudeArray.Length; recordIndex++)
                    {
                        double alt = altitudeArray[recordIndex];
                        double fpt = fptValueArray[recordIndex];
                        double wvmr = wvmrValueArray[recordIndex];
                        fptStdErrEstimate += Math.Pow(fpt - (fptSlope * alt + fptIntercept), 2);
                        wvmrStdErrEstimate += Math.Pow(wvmr - (wvmrSlope * alt + wvmrIntercept), 2);
                    }
                    fptStdErrEstimate = Math.Sqrt(fptStdErrEstimate / (altitudeArray.Length - 2));
                    wvmrStdErrEstimate = Math.Sqrt(wvmrStdErrEstimate / (altitudeArray.Length - 2));

                    // The averages are plain means of the binned values, not fitted values at the
                    // bin centre.
                    sw.WriteLine("{0:0.000}, {1:0.00}, {2:0.000}, {3:0.000}, {4:0.000}, {5:0.000}",
                                        binCenterAlt, pressureArray.Average(), fptValueArray.Average(), fptStdErrEstimate, wvmrValueArray.Average(), wvmrStdErrEstimate);
                }
                else
                {
                    // Sparse bins still produce a row, so every bin from launch up to the turn bin
                    // appears in order.
                    sw.WriteLine("{0:0.000}, {1:0.00}, {2:0.000}, {3:0.000}, {4:0.000}, {5:0.000}",
                                        binCenterAlt, Double.NaN, Double.NaN, Double.NaN, Double.NaN, Double.NaN);
                }
            }
            sw.Close();
        }

        /// <summary>
        /// Writes the fixed-width LEV/L100 profile: a header describing the station, flight and
        /// sondes, then two column-header lines whose columns depend on which sondes are present,
        /// then one row per altitude bin of width altInterval km. The pivot table writers parse
        /// this output. They rely on the first column-header line starting with "Level" and on
        /// exactly one units line following it.
        /// </summary>
        public static void WriteL100OrLEV(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, HygrometerData hygrometerData,
                                          double altInterval, AbstractController.SetProgressDelegate setProgress)
        {
            DataSet data = radiosondeData.DataSet;

            // The ozone uncertainty column appears only for ozone-only output; when both sondes
            // are present it is left out of the headers and the rows.
            bool showO3Uncert = false;

            // figure out header strings
            if (ozonesondeData != null && hygrometerData == null)
            {
                showO3Uncert = true;
            }
            string typeString = "";
            string contactInfo = "";
            // The header title and PI contact follow the sonde combination, and the water vapor
            // contact is used whenever hygrometer data is present.
            if (ozonesondeData != null)
            {
                if (hygrometerData != null) // both sondes
                {
                    typeString = "Water Vapor And Ozone Sonde";
                    contactInfo = "watervapor.pi@lab.example  (555) 555-0100";
                }
                else // only ozone sonde
                {
                    typeString = "Ozone Sonde";
                    contactInfo = "ozone.pi@lab.example  (555) 555-0101";
                }
            }
            else
            {
                if (hygrometerData != null) // only hygr sonde
                {
                    typeString = "Water Vapor Sonde";
                    contactInfo = "watervapor.pi@lab.example  (555) 555-0100";
                }
                else
                {
                    // No file has been opened at this point, so returning here leaves any existing
                    // file at filename untouched.
                    ErrorStatusHandler.ReportStatusErrorMessage("Missing both ozonesonde and hygrometer data, can't output LEV/L100 file (is \"Output Water Vapor Data\" checked?)");
                    return;
                }
            }

            // set up output file
            FileStream textOut = new FileStream(filename, FileMode.Create);
            if (textOut == null)
                throw new Exception("Could not open " + filename + " for writing");
            StreamWriter sw = new StreamWriter(textOut);

            // grab date stuff
            DateTime now = DateTime.UtcNow;

            // Progress is reported as 25, 50, 75 and 100 after the file is opened, after the
            // header, after bad-value replacement and after the data rows.
            setProgress(25);

            // write main header text
            sw.WriteLine("National Oceanic and Atmospheric Administration, U.S. Department of Commerce");
            sw.WriteLine("Global Monitoring Division, Earth System Research Laboratory, Boulder, CO");
            // The date in this line is the UTC time of writing, not the launch date, and the month
            // name comes from the current culture.
            sw.WriteLine("{0} Vertical Profile Data: {1:d2} {2} {3:d4}, SkySonde Processor Version {4}",
                typeString, now.Day, DateTimeFormatInfo.CurrentInfo.GetMonthName(now.Month), now.Year,
                Assembly.GetExecutingAssembly().GetName().Version.ToString());
            sw.WriteLine();
            // The interval is printed with two decimals; for example 0.25 produces "0.25-km".
            string altIString = String.Format("{0:0.00}", altInterval);
            sw.WriteLine("Data are " + altIString +"-km vertical averages centered on the listed altitudes.");
            sw.WriteLine("All averages are based on combined ascent and descent data except for temperature");
            sw.WriteLine("and all ozone variables that are determined from ascent data only.");
            sw.WriteLine();
            sw.WriteLine("Data Use Policy:  These data are made available to the scientific community");
            sw.WriteLine("with the understanding that authors of potential publications or presentations");
            sw.WriteLine("obtain permission from the PI during the early stages of their analysis.");
            sw.WriteLine("Manuscripts employing these data should be reviewed by the PI before submission");
            sw.WriteLine("to ensure that the quality and/or limitations of the data are accurately represented.");
            sw.WriteLine("PI Contact Info: " + contactInfo);
            sw.WriteLine();
            sw.WriteLine("Station        : {0}", radiosondeData.StationLocation);
            // LaunchAltitude is multiplied by 1000 for a meters label, so it is held in km; for
            // example 1.743 prints as 1743.
            string heightString = String.Format("{0:0.}", radiosondeData.LaunchAltitude * 1000.0);
            sw.WriteLine("Station Height : {0} meters", heightString);
            sw.WriteLine("Latitude       : {0:0.00}", radiosondeData.StationLatitude);
            sw.WriteLine("Longitude      : {0:0.00}", radiosondeData.StationLongitude);
            // The flight number is upper-cased here, while the pivot tables write it as stored.
            sw.WriteLine("Flight Number  : {0}", radiosondeData.FlightNumber.ToUpper());
            sw.WriteLine("Launch Date    : {0:d2} {1} {2:d4}",
                radiosondeData.LaunchDateTime.Day,
                DateTimeFormatInfo.CurrentInfo.GetMonthName(radiosondeData.LaunchDateTime.Month),
                radiosondeData.LaunchDateTime.Year);
            sw.WriteLine("Launch Time    : {0:d2}:{1:d2}:{2:d2} GMT",
                radiosondeData.LaunchDateTime.Hour,
                radiosondeData.LaunchDateTime.Minute,
                radiosondeData.LaunchDateTime.Second);
            // Only the InterMet and RS80 cases set a name; any other radiosonde type leaves this
            // field blank.
            string radiosondeType = "";
            switch (radiosondeData.RadiosondeType)
            {
                case ExtraCalculations.RadiosondeTypeEnum.IMET1:
                case ExtraCalculations.RadiosondeTypeEnum.IMET4:
                case ExtraCalculations.RadiosondeTypeEnum.IMET54:
                    radiosondeType = "InterMet";
                    // InterMet gets an -E or -H suffix from the first letter of the radiosonde
                    // number, ignoring case; for example a number starting with h gives
                    // InterMet-H.
                    if (radiosondeData.RadiosondeNumber.ToUpper().StartsWith("E"))
                        radiosondeType += "-E";
                    else if (radiosondeData.RadiosondeNumber.ToUpper().StartsWith("H"))
                        radiosondeType += "-H";
                    break;
                case ExtraCalculations.RadiosondeTypeEnum.RS80:
                    radiosondeType = "Vaisala RS80";
                    // The humicap version is read from the data set description; an empty value
                    // leaves the plain name Vaisala RS80.
                    string humicapVersion = data.DescriptionDict.ValueOf(RadiosondeDescriptionNames.VaisalaHumicapSensorStrings, false);
                    if (humicapVersion != "")
                        radiosondeType += "-" + humicapVersion;
                    break;
            }
            sw.WriteLine("Radiosonde Type: {0}", radiosondeType);
            sw.WriteLine("Radiosonde Num : {0}", radiosondeData.RadiosondeNumber);

            setProgress(50);

            // add ozonesonde information
            if (ozonesondeData != null)
            {
                // Background current is turned into an equivalent partial pressure using fixed
                // constants, the 100 ml flow time and the RH flow correction applied as a percent
                // factor; for example a 2.0 % correction multiplies by 1.02.
                double mpaO3BkndPReading = 0.00043085 * (ozonesondeData.BackgroundCurrent - 0) * (298.15) * 1 * (ozonesondeData.T100Flowrate) * (1.0 + ozonesondeData.T100FlowrateRHCorrection / 100.0);
                sw.WriteLine("O3 Sonde ID    : {0}   Background: {1:0.000} microamps ({2:0.00} mPa)  Flowrate: {3:0.00} sec/100ml  RH Corr: {4:0.00} %",
                    ozonesondeData.OzonesondeNumber, ozonesondeData.BackgroundCurrent, mpaO3BkndPReading,
                    ozonesondeData.T100Flowrate, ozonesondeData.T100FlowrateRHCorrection);
                // Each value in parentheses is the difference between that total and the total
                // without residual, for the CMR and SBUV versions.
                sw.WriteLine("Sonde Total O3 : {0:0.}   ({1:0.}) DU      Sonde Total O3 (SBUV): {2:0.} ({3:0.}) DU",
                    ozonesondeData.TotalColumnOzoneWithCMR,
                    ozonesondeData.TotalColumnOzoneWithCMR - ozonesondeData.TotalColumnOzoneWithoutResidual,
                    ozonesondeData.TotalColumnOzoneWithSBUV,
                    ozonesondeData.TotalColumnOzoneWithSBUV - ozonesondeData.TotalColumnOzoneWithoutResidual);
            }

            // and hygr sonde if needed
            if (hygrometerData != null)
                sw.WriteLine("Hygrometer ID  : {0}", hygrometerData.HygroThermistorCalibration.ThermistorNumber);

            // output column headers
            sw.WriteLine();
            // The pivot writers scan for this line by its leading "Level" and then skip exactly
            // one more line, the units line written next. Both lines must gain or lose columns
            // together to keep the header aligned with the rows.
            sw.Write("Level   Press    Alt   Pottp   Temp   FtempV   Hum");
            if (ozonesondeData != null)
            {
                sw.Write("  Ozone  Ozone   Ozone  Ptemp  O3 # DN O3 Res");
                if (showO3Uncert)
                    sw.Write("  O3 Uncert");
            }
            if (hygrometerData != null)
                sw.Write("   Ftemp   Water");
            sw.WriteLine();

            sw.Write(" Num     hPa      km     K      C       C       %");
            if (ozonesondeData != null)
            {
                sw.Write("    mPa    ppmv   atmcm    C   10^11/cc   DU");
                if (showO3Uncert)
                    sw.Write("          %");
            }
            if (hygrometerData != null)
                sw.Write("       C      ppmv");
            sw.WriteLine();
            
            // now compute means by bin
            PerformL100LEVBinning(radiosondeData, ozonesondeData, hygrometerData, altInterval,
                out List<List<double>> binMeansAscentOnly, out List<List<double>> binMeansAscentDescent,
                out int bbBinIndex, out int abBinIndex, out List<GoodLimit> goodLimits);

            // replace NaN values in bin mean lists with bad values
            if (binMeansAscentOnly.Count != binMeansAscentDescent.Count)
                throw new Exception("Lengths of ascent-only and ascent-descent bin lists don't match");
            // Each bin is a list indexed by data column, and goodLimits is indexed the same way. A
            // NaN mean in column i therefore becomes that column's bad value, in both lists, in
            // place, before the output loop reads them.
            for (int binIndex = 0; binIndex < binMeansAscentOnly.Count; binIndex++)
            {
                List<double> binMeansAscentOnlyBin = binMeansAscentOnly[binIndex];
                List<double> binMeansAscentDescentBin = binMeansAscentDescent[binIndex];

                for (int i = 0; i < binMeansAscentOnlyBin.Count; i++)
                {
                    if (Double.IsNaN(binMeansAscentOnlyBin[i]))
                        binMeansAscentOnlyBin[i] = goodLimits[i].BadValue;
                    if (Double.IsNaN(binMeansAscentDescentBin[i]))
                        binMeansAscentDescentBin[i] = goodLimits[i].BadValue;
                }
            }

            setProgress(75);

            // and finally output data
            for (int binIndex = bbBinIndex; binIndex <= abBinIndex; binIndex++)
            {
                // Rows are written only for bins bbBinIndex through abBinIndex inclusive, and
                // these indices are used directly as positions in both lists.
                List<double> binsAscentOnly = binMeansAscentOnly[binIndex];
                List<double> binsAscentDescent = binMeansAscentDescent[binIndex];

                // With hygrometer data, pressure, potential temperature, radiosonde frostpoint and
                // humidity come from ascent-plus-descent means; otherwise they come from
                // ascent-only means. Temperature is always taken from the ascent-only list.
                List<double> binMixed = binsAscentOnly;
                if (hygrometerData != null)
                    binMixed = binsAscentDescent;
                // Humidity is rounded to a whole percent, and zero or less becomes the bad value;
                // for example 0.4 rounds to 0 and is flagged.
                double humidityPercent = (int)Math.Round(binMixed[radiosondeData.RadiosondeHumidityIndex], 0);
                if (humidityPercent <= 0)
                    humidityPercent = goodLimits[radiosondeData.RadiosondeHumidityIndex].BadValue;
                // Altitude is the bin index times the interval; for example bin 40 at 0.25 km
                // prints 10.000. The first written bin shows its mean altitude instead.
                double km = binIndex * altInterval;
                if (binIndex == bbBinIndex)
                    km = binMixed[radiosondeData.AltitudeIndex];
                // Above 13.75 km, humidity is always written as the bad value, whatever the mean
                // was.
                if (km > 13.75)
                    humidityPercent = goodLimits[radiosondeData.RadiosondeHumidityIndex].BadValue;

                // output basic vals
                sw.Write("{0,4:d}{1,8:0.0}{2,8:0.000}{3,8:0.0}{4,7:0.0}{5,8:0.0}{6,7:0.}",
                    binIndex,
                    binMixed[radiosondeData.PressureIndex],
                    km,
                    binMixed[radiosondeData.RadiosondeThetaIndex],
                    binsAscentOnly[radiosondeData.RadiosondeCorrTemperatureIndex],
                    binMixed[radiosondeData.RadiosondeFrostpointIndex],
                    humidityPercent);

                if(ozonesondeData != null)
                {
                    // The bin's column value is divided by 1000 before printing under the atmcm
                    // heading.
                    double o3Column = binsAscentOnly[ozonesondeData.TotalColumnOzoneIndex] / 1000.0;
                    // Number density is p / (kT): the ozone partial pressure is converted from mPa
                    // to Pa and the temperature from C to K, then the result goes from per m³ to
                    // per cm³ and is scaled to units of 10^11 per cm³. For example, 10 mPa at -60
                    // C gives 0.01 / (1.3806503e-23 × 213.15) ≈ 3.40e18 m⁻³, which prints as about
                    // 33.98. The temperature comes from the ascent-plus-descent list while the
                    // partial pressure is ascent-only.
                    double o3NumberDensity = (binsAscentOnly[ozonesondeData.OzonePressureIndex] / 1000) / (1.3806503e-23 * (binsAscentDescent[radiosondeData.RadiosondeCorrTemperatureIndex] + 273.15)) / 1e6 / 1e11;
                    // Any ozone partial pressure above 99 prints a density of 999.999 in place of
                    // the computed value.
                    if (binsAscentOnly[ozonesondeData.OzonePressureIndex] > 99)
                    {
                        o3NumberDensity = 999.999;
                    }

                    // The residual is the CMR total minus this bin's column value, and anything
                    // below -999 is written as 9999.
                    double o3Resid = ozonesondeData.TotalColumnOzoneWithCMR - binsAscentOnly[ozonesondeData.TotalColumnOzoneIndex];
                    if (o3Resid < -999)
                        o3Resid = 9999;
                    sw.Write("{0,7:0.00}{1,7:0.000}{2,8:0.0000}{3,7:0.0}{4,9:0.000}{5,7:0.}",
                        binsAscentOnly[ozonesondeData.OzonePressureIndex],
                        binsAscentOnly[ozonesondeData.OzoneMixingRatioIndex],
                        o3Column,
                        binsAscentOnly[ozonesondeData.PumpTemperatureIndex],
                        o3NumberDensity,
                        Math.Round(o3Resid, 0));

                    // o3 uncertainty
                    if (showO3Uncert)
                    {
                        // 99.999 is printed when the ozone data has no uncertainty column, shown
                        // by a negative index.
                        double ozUncert = 99.999;
                        if (ozonesondeData.TotalUncertaintyIndex >= 0)
                            ozUncert = binsAscentOnly[ozonesondeData.TotalUncertaintyIndex]; // ozone uncertainty
                        sw.Write("{0,11:0.000}", ozUncert);
                    }
                }

                if (hygrometerData != null)
                {
                    // Hygrometer frostpoint and mixing ratio use ascent-plus-descent means, and
                    // the mixing ratio prints in exponent form such as 4.50E+00.
                    sw.Write("{0,8:0.00}{1,10:0.00E+00}",
                        binsAscentDescent[hygrometerData.FrostpointIndex],
                        binsAscentDescent[hygrometerData.WaterVaporMixingRatioIndex]);
                }

                sw.WriteLine();
            }
            sw.Close();

            setProgress(100);
        }

        /// <summary>
        /// Builds a comma-separated ozone table from a 0.25 km LEV profile. The profile is written
        /// to temporary.lev with hygrometer data passed as null, so the ozone uncertainty column is
        /// included. Each data row is then re-emitted with flight-level fields appended. The method
        /// throws before any file work when ozone data is null.
        /// </summary>
        public static void WriteLEVOzonePivotTableFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, AbstractController.SetProgressDelegate setProgress)
        {
            if (ozonesondeData == null)
                throw new Exception("Ozonesonde data required for LEV pivot table file.");

            DataSet data = radiosondeData.DataSet;

            // create file in current directory since we need to do some stuff to make this easily readable
            // grab current directory
            FileInfo info = new FileInfo(filename);
            // The temporary file goes next to the output, and any existing temporary.lev there is
            // overwritten and later deleted.
            string curDir = info.Directory.ToString();

            // first we write out a LEV file
            string levFilename = curDir + Path.DirectorySeparatorChar + "temporary.lev";
            WriteL100OrLEV(levFilename, radiosondeData, ozonesondeData, null, 0.25, setProgress);

            // now read it back in and parse it
            StreamReader sr = new StreamReader(new FileStream(levFilename, FileMode.Open, FileAccess.Read));

            // look for end of header
            string s = "";
            // Header lines are skipped up to the trimmed line starting with "Level"; running out
            // of lines first raises an exception.
            while (!s.StartsWith("Level"))
            {
                if (sr.EndOfStream)
                    throw new Exception("Error skipping header when generating pivot table file");
                s = sr.ReadLine().Trim();
            }
            // This discarded line is the units header written right after the Level line.
            sr.ReadLine(); // skip this line to get past end of header

            // now we read data and write it out
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            while (!sr.EndOfStream)
            {
                s = sr.ReadLine().Trim(); // this line contains data
                // The fixed-width fields are split on spaces or tabs with empty entries dropped,
                // so the column padding disappears and the values can be joined with commas.
                string[] arr = s.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                
                // finally write out data
                sw.Write(String.Join(",", arr));
                // The same launch and sonde fields are appended to every row so each row stands
                // alone in a pivot table, with the date written as year-month-day.
                sw.Write(",{0}", radiosondeData.FlightNumber);
                sw.Write(",{0:d4}-{1:d2}-{2:d2}", radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day);
                sw.Write(",{0:d2}:{1:d2}:{2:d2}", radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second);
                sw.Write(",{0}", radiosondeData.RadiosondeNumber);
                double turnAlt = radiosondeData.TurnAltitude;
                double turnPress = radiosondeData.TurnPressure;
                sw.Write(",{0:0.000}", turnAlt);
                sw.Write(",{0:0.00}", turnPress);
                sw.Write(",{0}", ozonesondeData.OzonesondeNumber);
                // Commas in the solution name become spaces so the name stays one CSV field.
                sw.Write(",{0}", ozonesondeData.SolutionName.Replace(',',' '));
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithCMR);
                // Residual columns are the same differences printed in parentheses in the profile
                // header.
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithCMR - ozonesondeData.TotalColumnOzoneWithoutResidual);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithSBUV);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithSBUV - ozonesondeData.TotalColumnOzoneWithoutResidual);
                sw.Write(",{0:0.00}", ozonesondeData.T100Flowrate);
                sw.Write(",{0:0.0}", ozonesondeData.T100FlowrateRHCorrection);
                sw.Write(",{0:0.000}", ozonesondeData.BackgroundCurrent);

                sw.WriteLine();
            }
            // Both streams are closed before the temporary file is deleted.
            sr.Close();
            sw.Close();

            // delete temp file
            FileInfo delinfo = new FileInfo(levFilename);
            delinfo.Delete();
        }

        /// <summary>
        /// Produces the same table as the LEV pivot writer, but from 0.1 km bins written to a
        /// temporary.l100 file in the target's directory.
        /// </summary>
        public static void WriteL100OzonePivotTableFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, AbstractController.SetProgressDelegate setProgress)
        {
            if (ozonesondeData == null)
                throw new Exception("Ozonesonde data required for L100 pivot table file.");

            DataSet data = radiosondeData.DataSet;

            // create file in current directory since we need to do some stuff to make this easily readable
            // grab current directory
            FileInfo info = new FileInfo(filename);
            string curDir = info.Directory.ToString();

            // first we write out a L100 file
            string l100Filename = curDir + Path.DirectorySeparatorChar + "temporary.l100";
            // At 0.1 km the temporary file's header text reads 0.10-km, and bin n sits at n × 0.1
            // km.
            WriteL100OrLEV(l100Filename, radiosondeData, ozonesondeData, null, 0.1, setProgress);

            // now read it back in and parse it
            StreamReader sr = new StreamReader(new FileStream(l100Filename, FileMode.Open, FileAccess.Read));

            // look for end of header
            string s = "";
            // The header scan and units-line skip depend on the same two column-header lines from
            // WriteL100OrLEV as the LEV version.
            while (!s.StartsWith("Level"))
            {
                if (sr.EndOfStream)
                    throw new Exception("Error skipping header when generating pivot table file");
                s = sr.ReadLine().Trim();
            }
            sr.ReadLine(); // skip this line to get past end of header

            // now we read data and write it out
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            while (!sr.EndOfStream)
            {
                s = sr.ReadLine().Trim(); // this line contains data
                string[] arr = s.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                // finally write out data
                sw.Write(String.Join(",", arr));
                sw.Write(",{0}", radiosondeData.FlightNumber);
                sw.Write(",{0:d4}-{1:d2}-{2:d2}", radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day);
                sw.Write(",{0:d2}:{1:d2}:{2:d2}", radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second);
                sw.Write(",{0}", radiosondeData.RadiosondeNumber);
                double turnAlt = radiosondeData.TurnAltitude;
                double turnPress = radiosondeData.TurnPressure;
                sw.Write(",{0:0.000}", turnAlt);
                sw.Write(",{0:0.00}", turnPress);
                sw.Write(",{0}", ozonesondeData.OzonesondeNumber);
                sw.Write(",{0}", ozonesondeData.SolutionName.Replace(',', ' '));
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithCMR);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithCMR - ozonesondeData.TotalColumnOzoneWithoutResidual);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithSBUV);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithSBUV - ozonesondeData.TotalColumnOzoneWithoutResidual);
                sw.Write(",{0:0.00}", ozonesondeData.T100Flowrate);
                sw.Write(",{0:0.0}", ozonesondeData.T100FlowrateRHCorrection);
                sw.Write(",{0:0.000}", ozonesondeData.BackgroundCurrent);

                sw.WriteLine();
            }
            sr.Close();
            sw.Close();

            // delete temp file
            FileInfo delinfo = new FileInfo(l100Filename);
            delinfo.Delete();
        }

        /// <summary>
        /// Produces the same output as WriteL100OzonePivotTableFile, except the bins are 0.01 km,
        /// giving ten times as many rows. It writes and deletes the same temporary.l100 name in the
        /// target directory.
        /// </summary>
        public static void WriteL100OzonePivotTableHighResFile(string filename, RadiosondeData radiosondeData,
            OzonesondeData ozonesondeData, AbstractController.SetProgressDelegate setProgress)
        {
            if (ozonesondeData == null)
                throw new Exception("Ozonesonde data required for L100 pivot table file.");

            DataSet data = radiosondeData.DataSet;

            // create file in current directory since we need to do some stuff to make this easily readable
            // grab current directory
            FileInfo info = new FileInfo(filename);
            string curDir = info.Directory.ToString();

            // first we write out a L100 file
            string l100Filename = curDir + Path.DirectorySeparatorChar + "temporary.l100";
            // At 0.01 km bin n sits at n × 0.01 km; for example bin 1234 prints 12.340.
            WriteL100OrLEV(l100Filename, radiosondeData, ozonesondeData, null, 0.01, setProgress);

            // now read it back in and parse it
            StreamReader sr = new StreamReader(new FileStream(l100Filename, FileMode.Open, FileAccess.Read));

            // look for end of header
            string s = "";
            while (!s.StartsWith("Level"))
            {
                if (sr.EndOfStream)
                    throw new Exception("Error skipping header when generating pivot table file");
                s = sr.ReadLine().Trim();
            }
            sr.ReadLine(); // skip this line to get past end of header

            // now we read data and write it out
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            while (!sr.EndOfStream)
            {
                s = sr.ReadLine().Trim(); // this line contains data
                // The row layout depends only on which sondes are present, not on the interval, so
                // splitting works the same at this resolution.
                string[] arr = s.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                // finally write out data
                sw.Write(String.Join(",", arr));
                sw.Write(",{0}", radiosondeData.FlightNumber);
                sw.Write(",{0:d4}-{1:d2}-{2:d2}", radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day);
                sw.Write(",{0:d2}:{1:d2}:{2:d2}", radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second);
                sw.Write(",{0}", radiosondeData.RadiosondeNumber);
                double turnAlt = radiosondeData.TurnAltitude;
                double turnPress = radiosondeData.TurnPressure;
                sw.Write(",{0:0.000}", turnAlt);
                sw.Write(",{0:0.00}", turnPress);
                sw.Write(",{0}", ozonesondeData.OzonesondeNumber);
                sw.Write(",{0}", ozonesondeData.SolutionName.Replace(',', ' '));
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithCMR);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithCMR - ozonesondeData.TotalColumnOzoneWithoutResidual);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithSBUV);
                sw.Write(",{0:0.}", ozonesondeData.TotalColumnOzoneWithSBUV - ozonesondeData.TotalColumnOzoneWithoutResidual);
                sw.Write(",{0:0.00}", ozonesondeData.T100Flowrate);
                sw.Write(",{0:0.0}", ozonesondeData.T100FlowrateRHCorrection);
                sw.Write(",{0:0.000}", ozonesondeData.BackgroundCurrent);

                sw.WriteLine();
            }
            sr.Close();
            sw.Close();

            // delete temp file
            FileInfo delinfo = new FileInfo(l100Filename);
            delinfo.Delete();
        }

        /// <summary>
        /// Writes the wave laminae results attached to the ozonesonde data as a CSV: a header with
        /// flight details and the four window settings in meters, then one row per high-resolution
        /// grid point. Throws if no calculations are attached.
        /// </summary>
        public static void WriteWaveLaminaeFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            if (ozonesondeData.WaveLaminaeCalcs == null)
                throw new Exception("Missing wave laminae calculation data for output");
            WaveLaminaeCalculations wlCalcs = ozonesondeData.WaveLaminaeCalcs;

            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));

            sw.WriteLine("Flight Number = {0}", radiosondeData.FlightNumber);
            sw.WriteLine("Flight Date [GMT] = {0:d4}/{1:d2}/{2:d2}", radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day);
            sw.WriteLine("Flight Time [GMT] = {0:d2}:{1:d2}:{2:d2}", radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second);
            sw.WriteLine("Station = {0}", radiosondeData.StationLocation);
            sw.WriteLine("Uniform Grid [m] = {0:0.0}", wlCalcs.UniformGrid);
            sw.WriteLine("High Res Avg Window [m] = {0:0.0}", wlCalcs.HighResAvgWindow);
            sw.WriteLine("Pert Smooth Window [m] = {0:0.0}", wlCalcs.PertSmoothWindow);
            sw.WriteLine("Corr Amp Calc Window [m] = {0:0.0}", wlCalcs.CorrAmpCalcWindow);
            sw.WriteLine();
            sw.WriteLine("Altitude [m], O3MR [ppmv], Theta [deg C], Mean O3MR [ppmv], Mean Theta [deg C], Pert O3MR [ppmv], Pert Theta [norm], Corr Coeff, Avg Amp O3MR [ppmv], Wave Type, Significant");

            // Every list is read at index i, so each must be at least as long as
            // HighResGridAltList, which sets the row count.
            for (int i = 0; i < wlCalcs.HighResGridAltList.Count; i++)
            {
                double alt = wlCalcs.HighResGridAltList[i] * 1000; // convert from km to m
                double o3mr = wlCalcs.HighResGridO3MRList[i];
                double theta = wlCalcs.HighResGridThetaList[i];
                double meanO3MR = wlCalcs.MeanO3MRList[i];
                double meanTheta = wlCalcs.MeanThetaList[i];
                double pertO3MR = wlCalcs.NormPertO3MRList[i];
                double pertTheta = wlCalcs.NormPertThetaList[i];
                double corr = wlCalcs.CorrelationList[i];
                double ampAvgOfNormPertO3MR = wlCalcs.AmplitudeAvgOfNormPertO3mrList[i];
                WaveLaminaeCalculations.WaveType wt = wlCalcs.WaveTypeList[i];

                // Only the two _SIG wave types are marked significant; the _INSIG types and any
                // other value write False.
                bool significant = false;
                if (wt == WaveLaminaeCalculations.WaveType.GW_SIG || wt == WaveLaminaeCalculations.WaveType.RW_SIG) significant = true;

                // GW types map to gravity and RW types to rossby, and any other value keeps
                // unknown.
                string waveType = "unknown";
                if (wt == WaveLaminaeCalculations.WaveType.GW_SIG || wt == WaveLaminaeCalculations.WaveType.GW_INSIG) waveType = "gravity";
                if (wt == WaveLaminaeCalculations.WaveType.RW_SIG || wt == WaveLaminaeCalculations.WaveType.RW_INSIG) waveType = "rossby";

                // significant.ToString() writes True or False in the last column.
                sw.WriteLine("{0:0.0}, {1:0.000}, {2:0.000}, {3:0.000}, {4:0.000}, {5:0.000}, {6:0.000}, {7:0.000}, {8:0.000}, {9}, {10}",
                    alt, o3mr, theta, meanO3MR, meanTheta, pertO3MR, pertTheta, corr, ampAvgOfNormPertO3MR, waveType, significant.ToString());
            }

            sw.Close();
        }
    }
}
