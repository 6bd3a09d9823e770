/*
 * Loads one-time lookup data and holds the altitude-binning and layered-ozone helpers used when
 * processing a balloon sounding. FileHelperSetup must run first: it builds the shared
 * InvariantCultureInfo, reads solutionBreakdowns.xml into the solution list and fills the
 * site-name dictionaries, and all of these stay null until then. PerformL100LEVBinning sets
 * per-field good-data limits and calls BinAverageData twice, once on the ascent and once on the
 * whole flight. It then moves each bin's average toward the bin's centre altitude by linear
 * interpolation and overwrites the lowest bin with the first valid launch row.
 * WriteLayeredTotalColumnOzoneFile sums ozone partial pressure over log air pressure in four
 * pressure layers and writes the sums as one text line.
 */
using AllenLib;
using MathNet.Numerics.Interpolation;
using SkySonde_Processor.DataModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        public const int STANDARD_ERROR_VALUE = 99999;//removing the decimal point and decimal digits in the NaN symbol so it will avoid any conflicts with the rest of the data if it happens to share some digits

        /// <summary>
        /// Filled by FileHelperSetup with one entry per solutionBreakdown element, in document
        /// order; null until that call.
        /// </summary>
        private static List<OzonesondeSolution> ozonesondeSolutionList;
        /// <summary>
        /// Returns the list itself rather than a copy, so a caller that changes it changes the
        /// shared list.
        /// </summary>
        public static List<OzonesondeSolution> OzonesondeSolutionList { get { return ozonesondeSolutionList; } }

        /// <summary>
        /// Maps a full launch-location name to a short site name; several Colorado locations share
        /// the name "Boulder".
        /// </summary>
        private static Dictionary<string, string> amesLocationNameDictionary;

        /// <summary>
        /// Public, mutable map from two-letter site codes to launch site names; it is rebuilt on
        /// each FileHelperSetup call.
        /// </summary>
        public static Dictionary<string, string> launchSiteNameDictionary;

        /// <summary>
        /// Null until FileHelperSetup runs; after that it is an invariant-culture instance whose
        /// NaN symbol is the standard error value.
        /// </summary>
        public static CultureInfo InvariantCultureInfo;

        /// <summary>
        /// Performs some setup for the helper functions and miscellaneous functionality provided by this class
        /// such as setting up some dictionaries for location lookups and parsing the solutionBreakdowns.xml file
        /// </summary>
        public static void FileHelperSetup()
        {
            // CultureInfo.InvariantCulture is read-only, so a new writable instance is built from
            // its LCID; passing false means user overrides of regional settings do not apply.
            InvariantCultureInfo = new CultureInfo(CultureInfo.InvariantCulture.LCID, false);
            // A freshly constructed NumberFormatInfo has culture-independent defaults such as the
            // "." decimal separator; only the NaN symbol is changed here.
            NumberFormatInfo numberFormat = new NumberFormatInfo();
            numberFormat.NaNSymbol = Math.Abs(STANDARD_ERROR_VALUE).ToString();//removing the decimal point and decimal digits in the NaN symbol so it will avoid any conflicts with the rest of the data if it happens to share some digits
            InvariantCultureInfo.NumberFormat = numberFormat;

            //parse the ozonesonde solution breakdown file
            ozonesondeSolutionList = new List<OzonesondeSolution>();

            XmlDocument solutionBreakdownDocument = new XmlDocument();
            // The relative path is resolved against the process working directory; if the file is
            // absent the FileStream constructor throws before anything is parsed.
            FileStream stream = new FileStream("solutionBreakdowns.xml", FileMode.Open, FileAccess.Read);
            solutionBreakdownDocument.Load(stream);
            // GetElementsByTagName matches solutionBreakdown elements at any depth in the
            // document, not just under the root.
            XmlNodeList solutionBreakdownList = solutionBreakdownDocument.GetElementsByTagName("solutionBreakdown");
            foreach(XmlNode node in solutionBreakdownList)
            {
                // Every matched element produces a solution, even one with none of the expected
                // children; properties with no matching child are not set here.
                OzonesondeSolution solution = new OzonesondeSolution();
                XmlNodeList nodeChildren = node.ChildNodes;
                foreach(XmlNode child in nodeChildren)
                {
                    // The value is read from FirstChild, so an empty element has no child node and
                    // this access throws a NullReferenceException.
                    if(child.Name == "solutionDescription")
                        solution.Description = child.FirstChild.Value;
                    if(child.Name == "KI")
                        solution.KIFraction = double.Parse(child.FirstChild.Value, CultureInfo.InvariantCulture);
                    if(child.Name == "KBr")
                        solution.KBrFraction = double.Parse(child.FirstChild.Value, CultureInfo.InvariantCulture);
                    if(child.Name == "buffer")
                        solution.BufferFraction = double.Parse(child.FirstChild.Value, CultureInfo.InvariantCulture);
                }
                ozonesondeSolutionList.Add(solution);
            }
            // Closed only after the whole document has been loaded and walked.
            stream.Close();

            //set up our ames location name dictionary
            amesLocationNameDictionary = new Dictionary<string, string>();
            // Dictionary.Add throws on a duplicate key, so each name may appear once in this
            // table.
            amesLocationNameDictionary.Add("Boulder, CO", "Boulder");
            amesLocationNameDictionary.Add("Pago Pago, American Samoa", "Samoa");
            amesLocationNameDictionary.Add("Hilo, Hawaii", "Hilo");
            amesLocationNameDictionary.Add("Summit, Greenland", "Summit");
            amesLocationNameDictionary.Add("Lauder, NZ", "Lauder");
            amesLocationNameDictionary.Add("Platte Valley, CO", "Boulder");
            amesLocationNameDictionary.Add("DSRC", "Boulder");
            amesLocationNameDictionary.Add("Wiggins, CO", "Boulder");

            // The table is rebuilt from scratch on each call, so calling setup twice does not
            // throw on duplicate codes.
            launchSiteNameDictionary = new Dictionary<string, string>();
            //sorted by name
            launchSiteNameDictionary.Add("bw", "Barrow");
            launchSiteNameDictionary.Add("bu", "Boulder");
            launchSiteNameDictionary.Add("hh", "Hilo");
            launchSiteNameDictionary.Add("la", "Lauder");
            launchSiteNameDictionary.Add("lm", "Reunion");
            launchSiteNameDictionary.Add("ri", "Scott Base");
        }

        /// <summary>
        /// Averages rows from LaunchIndex through rowStopIndex, inclusive, into numBins bins by the
        /// value in column binFieldIndex. Bin i holds values that round to i*binWidth. For each bin
        /// and field, bins gets the mean of that field's good values, and binFieldAverageBins gets
        /// the mean bin-field value over those same rows, rounded to 4 places. A bin or field with
        /// no good samples divides 0 by 0 and is left NaN.
        /// </summary>
        public static void BinAverageData(DataSet dataSet,
                                          List<GoodLimit> goodDataLimits,
                                          out List<List<double>> bins,
                                          out List<List<double>> binFieldAverageBins,
                                          int numBins,
                                          int binFieldIndex,
                                          double binWidth,
                                          int rowStopIndex)
        {
            bins = new List<List<double>>();
            binFieldAverageBins = new List<List<double>>();
            List<List<int>> binCounts = new List<List<int>>();

            // The field count comes from the launch row, and the method throws if it differs from
            // the header count, because every per-field list below is sized from it.
            int headerFieldCount = dataSet[dataSet.LaunchIndex].Size();//not all datasets will have the exact same fields, so we use one of the dataRows to get the # of fields. This is the only place this is fully accurate
            if (headerFieldCount != dataSet.HeaderDict.Count)
                throw new Exception("Number of data fields doesn't match header field count, can't bin average data");

            //create our bins
            for (int binIndex = 0; binIndex < numBins; binIndex++)
            {
                List<double> dataBin = new List<double>();
                List<double> binFieldAverageBin = new List<double>();
                List<int> binCountBin = new List<int>();

                for (int j = 0; j < headerFieldCount; j++)
                {
                    dataBin.Add(0);
                    binFieldAverageBin.Add(0);
                    binCountBin.Add(0);
                }

                bins.Add(dataBin);
                binFieldAverageBins.Add(binFieldAverageBin);
                binCounts.Add(binCountBin);
            }

            HeaderDictionary headerDictionary = dataSet.HeaderDict;
            //grab the firstGoodValue, get its bin index, and use that as our starting bin index instead of often undesired zero
            double firstGoodValue = ExtraCalculations.FirstGoodValue(dataSet, dataSet.LaunchIndex, binFieldIndex, true);
            // Rounds to the nearest bin centre: with binWidth 0.1 and a first good value of 1.63,
            // (1.63 + 0.05) / 0.1 = 16.8 truncates to 16. Truncation is toward zero, so small
            // negative values such as -0.12 also land in bin 0.
            int binStartIndex = (int)((firstGoodValue + (binWidth / 2)) / binWidth);
            // The stop index is inclusive, so callers pass TurnIndex for ascent-only data or Count
            // - 1 for the whole flight.
            for (int i = dataSet.LaunchIndex; i <= rowStopIndex; i++)
            {
                DataRow dataRow = dataSet[i];
                double bFValue = dataRow[binFieldIndex];
                if (double.IsNaN(bFValue))
                    continue;

                // Rounding to 4 places removes floating-point noise in the far digits before the
                // bin index is computed, and the same rounded value is what gets averaged into
                // binFieldAverageBins.
                bFValue = Math.Round(bFValue, 4);

                int binIndex = (int)((bFValue + (binWidth / 2)) / binWidth);

                //Only bin start at the bin containing the first good value and go up.
                if (binIndex < binStartIndex || binIndex >= bins.Count)
                    continue;

                for (int j = 0; j < headerFieldCount; j++)
                {
                    // A value counts only if the row's flag for this field's flag type is set, it
                    // is not NaN, and it lies strictly inside the field's limits.
                    bool goodValue = dataRow.GetFlag(headerDictionary.GetHeaderFieldFlagType(j));
                    double value = dataRow[j];

                    if (double.IsNaN(value))
                        goodValue = false;

                    // Bounds are exclusive here, so a value exactly equal to Low or High is
                    // rejected; goodDataLimits must hold an entry for every field index.
                    if (goodDataLimits != null && (value <= goodDataLimits[j].Low || value >= goodDataLimits[j].High))
                        goodValue = false;

                    if (goodValue)
                    {
                        bins[binIndex][j] += value;
                        // The bin-field value is accumulated per field. Each field therefore gets
                        // its own mean altitude, built only from the rows where that field was
                        // good.
                        binFieldAverageBins[binIndex][j] += bFValue;
                        binCounts[binIndex][j]++;
                    }
                }
            }

            for (int i = 0; i < bins.Count; i++)
            {
                for (int j = 0; j < headerFieldCount; j++)
                {
                    // Example: good values 10 and 12 in a bin give 22 / 2 = 11. A zero count gives
                    // 0 / 0 = NaN, which later steps treat as missing.
                    bins[i][j] = bins[i][j] / binCounts[i][j];
                    binFieldAverageBins[i][j] = binFieldAverageBins[i][j] / binCounts[i][j];
                    binFieldAverageBins[i][j] = Math.Round(binFieldAverageBins[i][j], 4);
                }
            }
        }

        /// <summary>
        /// Builds per-field good-data limits and bins the flight into 100 / altInterval altitude
        /// bins. It then produces ascent-only and ascent-plus-descent bin lists in which each
        /// field's average is moved to the bin's centre altitude by linear interpolation with the
        /// bin below. firstBinIndex and lastBinIndex give the bins holding the first valid launch
        /// altitude and turn altitude. The first bin is overwritten with the launch row's values
        /// and is shared by both output lists.
        /// </summary>
        public static void PerformL100LEVBinning(RadiosondeData radiosondeData,
                                                 OzonesondeData ozonesondeData,
                                                 HygrometerData hygrometerData,
                                                 double altInterval,
                                                 out List<List<double>> l100LEVBinsAscentOnly,
                                                 out List<List<double>> l100LEVBinsAscentDescent,
                                                 out int firstBinIndex,
                                                 out int lastBinIndex,
                                                 out List<GoodLimit> goodDataLimits)
        {
            DataSet dataSet = radiosondeData.DataSet;
            goodDataLimits = new List<GoodLimit>();

            // Every field starts with a default GoodLimit sized from row 0; only the fields set
            // below get the specific ranges.
            for (int i = 0; i < dataSet[0].Size(); i++)
                goodDataLimits.Add(new GoodLimit());

            goodDataLimits[radiosondeData.PressureIndex] = new GoodLimit(3, 1200, 9999.9);
            goodDataLimits[radiosondeData.AltitudeIndex] = new GoodLimit(0, 40, 99.9);
            goodDataLimits[radiosondeData.RadiosondeCorrTemperatureIndex] = new GoodLimit(-98, 50, 999.9);
            goodDataLimits[radiosondeData.RadiosondeThetaIndex] = new GoodLimit(200, 2000, 9999.9);
            goodDataLimits[radiosondeData.RadiosondeHumidityIndex] = new GoodLimit(0, 140, 999.0);
            goodDataLimits[radiosondeData.RadiosondeFrostpointIndex] = new GoodLimit(-75, 40, 999.9);
            // A non-negative satellite-count index is taken as the sign that GPS columns exist,
            // and only then are the GPS field limits set.
            if(radiosondeData.GPSNumSatsIndex >= 0)
            {
                goodDataLimits[radiosondeData.GPSWindSpeedIndex] = new GoodLimit(-0.1, 500.0, 999.9);
                goodDataLimits[radiosondeData.GPSWindDirectionIndex] = new GoodLimit(-0.1, 360.1, 999.9);
                goodDataLimits[radiosondeData.GPSLatitudeIndex] = new GoodLimit(-90, 90, 99.9);
                goodDataLimits[radiosondeData.GPSLongitudeIndex] = new GoodLimit(-360, 360, 999.9);
            }
            // Ozonesonde and hygrometer data are optional; when null, their fields keep default
            // limits and their checks below are skipped.
            if (ozonesondeData != null)
            {
                goodDataLimits[ozonesondeData.OzonePressureIndex] = new GoodLimit(0, 30, 99.9);
                goodDataLimits[ozonesondeData.OzoneMixingRatioIndex] = new GoodLimit(0, 90, 99.999);
                goodDataLimits[ozonesondeData.PumpTemperatureIndex] = new GoodLimit(-50, 100, 999.9);
            }
            if (hygrometerData != null)
            {
                goodDataLimits[hygrometerData.FrostpointIndex] = new GoodLimit(-98, 40, 999.99);
                goodDataLimits[hygrometerData.WaterVaporMixingRatioIndex] = new GoodLimit(0.5, 99999.0, 9990000000.0);
                goodDataLimits[hygrometerData.RelativeHumidityIndex] = new GoodLimit(0, 200, 999.99);
            }

            // Integer truncation sets the bin count: altInterval 0.25 gives 400 bins, while 0.15
            // gives 666.67, which truncates to 666.
            int binCount = (int)(100 / altInterval);

            //Takes the raw balloon data and distributes it discretely in terms of altitude.
            BinAverageData(dataSet, goodDataLimits, out List<List<double>> binListAscentOnly, out List<List<double>> binAverageAltitudeListAscentOnly, binCount, radiosondeData.AltitudeIndex, altInterval, dataSet.TurnIndex);
            // The same binning is run over the whole flight; the only difference from the line
            // above is the stop row, which here is the last row instead of the turn row.
            BinAverageData(dataSet, goodDataLimits, out List<List<double>> binListAscentDescent, out List<List<double>> binAverageAltitudeListAscentDescent, binCount, radiosondeData.AltitudeIndex, altInterval, dataSet.Count - 1);

            //generate our l100LEV bins for layering our data into all our desired bins and for interpolation, both ascent only and ascent descent
            l100LEVBinsAscentOnly = new List<List<double>>();
            l100LEVBinsAscentDescent = new List<List<double>>();
            // The bins are deep-copied so that interpolated values are written into the copies.
            // The interpolation loop keeps reading the unmodified averages from binList, including
            // the previous bin's average.
            for(int i = 0; i < binListAscentOnly.Count(); i++)
            {
                List<double> dataBin = binListAscentOnly[i];
                List<double> newDataBin = new List<double>();
                for (int j = 0; j < dataBin.Count(); j++)
                    newDataBin.Add(dataBin[j]);
                l100LEVBinsAscentOnly.Add(newDataBin);
            }
            for(int i = 0; i < binListAscentDescent.Count(); i++)
            {
                List<double> dataBin = binListAscentDescent[i];
                List<double> newDataBin = new List<double>();
                for (int j = 0; j < dataBin.Count(); j++)
                    newDataBin.Add(dataBin[j]);
                l100LEVBinsAscentDescent.Add(newDataBin);
            }

            //Linearly interpolates the values for each bin, filling every bin between given values.
            for (int i = 0; i <= 1; i++)
            {
                // The first pass handles ascent-only data and the second handles
                // ascent-plus-descent, by pointing the three local lists at the matching set.
                bool useAscentDescent = i == 1;
                List<List<double>> binList = binListAscentOnly;
                List<List<double>> averageAltitudeList = binAverageAltitudeListAscentOnly;
                List<List<double>> l100LEVBins = l100LEVBinsAscentOnly;
                if (useAscentDescent)
                {
                    binList = binListAscentDescent;
                    averageAltitudeList = binAverageAltitudeListAscentDescent;
                    l100LEVBins = l100LEVBinsAscentDescent;
                }
                // Starts at bin 1 because each bin is interpolated against the bin below it, so
                // bin 0 keeps its plain average.
                for (int currentBinIndex = 1; currentBinIndex < binList.Count(); currentBinIndex++)
                {
                    List<double> currentDataBin = binList[currentBinIndex];
                    List<double> lastDataBin = binList[currentBinIndex - 1];
                    List<double> currentAverageAltitudeBin = averageAltitudeList[currentBinIndex];
                    List<double> lastAverageAltitudeBin = averageAltitudeList[currentBinIndex - 1];
                    List<double> l100LEVBin = l100LEVBins[currentBinIndex];


                    for (int j = 0; j < currentDataBin.Count(); j++)
                    {
                        //interpolate the values using the last and current data points, and the corresponding last and current altitude values
                        double currentAltitudeValue = currentAverageAltitudeBin[j];
                        double lastAltitudeValue = lastAverageAltitudeBin[j];
                        // A NaN mean altitude means this field had no good samples in one of the
                        // two bins, so the copied average is left as is.
                        if (double.IsNaN(currentAltitudeValue) || double.IsNaN(lastAltitudeValue))
                            continue;

                        double currentOriginalAltitude = currentBinIndex * altInterval;
                        double currentAltitudeCalc = Math.Round(currentAltitudeValue - currentOriginalAltitude, 4);
                        // If the field's mean altitude is within 0.01 of the bin centre, the plain
                        // average is kept without interpolation.
                        if(Math.Abs(currentAltitudeCalc) < 0.01)
                        {
                            //it was likely within 10 meters of our bins median value, and perfectly good data
                            continue;
                        }

                        double currentDataValue = currentDataBin[j];
                        double lastDataValue = lastDataBin[j];

                        if (double.IsNaN(currentDataValue) || double.IsNaN(lastDataValue))
                            continue;
                        // Unlike BinAverageData, these bounds are inclusive, so a value equal to
                        // Low or High still passes.
                        if (currentDataValue < goodDataLimits[j].Low || currentDataValue > goodDataLimits[j].High
                            || lastDataValue < goodDataLimits[j].Low || lastDataValue > goodDataLimits[j].High)
                            continue;

                        // Draws a line through the two (mean altitude, average) points and
                        // evaluates it at the bin centre. Example: last point (1.46, 10), current
                        // point (1.53, 12), centre 1.5. The slope is 2 / 0.07 = 28.57, so the
                        // output is 12 + 28.57 × (1.5 − 1.53) ≈ 11.14.
                        double slope = (currentDataValue - lastDataValue) / (currentAltitudeValue - lastAltitudeValue);
                        double yIntercept = currentDataValue - slope * currentAltitudeValue;
                        double output = slope * currentOriginalAltitude + yIntercept;


                        //a more direct/stringent approach to avoid bad data and outlier points corrupting the final binning and interpolation
                        if(j == radiosondeData.RadiosondeCorrTemperatureIndex)
                        {
                            if ((output < -98 || output > 50) || Math.Abs(output - currentDataValue) >= 2)
                                continue;
                        }
                        if(j == radiosondeData.RadiosondeFrostpointIndex)
                        {
                            if (output <= -98 || Math.Abs(output - currentDataValue) >= 2)
                                continue;
                        }
                        if(j == radiosondeData.RadiosondeHumidityIndex)
                        {
                            if ((output < 0 || output > 140) || Math.Abs(output - currentDataValue) >= 5)
                                continue;
                        }
                        if(hygrometerData != null)
                        {
                            if(j == hygrometerData.WaterVaporMixingRatioIndex)
                            {
                                // This check and the ozone mixing ratio check are relative. For
                                // example, an average of 5 with an output of 7.1 differs by 42%,
                                // which is over the 0.4 limit, so the value is rejected.
                                if (output <= 0.5 || Math.Abs(output - currentDataValue) / currentDataValue >= 0.4)
                                    continue;
                            }
                            if(j == hygrometerData.FrostpointIndex)
                            {
                                if (output <= -98 || Math.Abs(output - currentDataValue) >= 2)
                                    continue;
                            }
                        }
                        if(ozonesondeData != null)
                        {
                            if(j == ozonesondeData.OzonePressureIndex)
                            {
                                if (Math.Abs(output - currentDataValue) >= 1.5)
                                    continue;
                            }
                            if (j == ozonesondeData.OzoneMixingRatioIndex)
                            {
                                if (Math.Abs(output - currentDataValue) / currentDataValue >= 0.3)
                                    continue;
                            }
                        }

                        // Reached only when every applicable check passes; the interpolated value
                        // replaces the average in the output bin.
                        l100LEVBin[j] = output;
                    }
                }

            }

            firstBinIndex = 0;
            int firstDataRowIndex = dataSet.LaunchIndex;
            // Scans forward from the launch row for the first non-NaN altitude, and throws if the
            // scan reaches the turn row first.
            while (double.IsNaN(dataSet[firstDataRowIndex][radiosondeData.AltitudeIndex]))
            {
                //if the launch row doesn't have altitude data, go down the data set until we find good values (which is after launch in almost all cases)
                firstDataRowIndex++;
                if (firstDataRowIndex >= dataSet.TurnIndex)
                    throw new Exception("No good launch altitude data found for L100/LEV binning");
            }
            int lastDataRowIndex = dataSet.TurnIndex;
            // Scans forward from the turn row into the descent for a non-NaN altitude, and throws
            // if the scan runs off the end of the data.
            while (double.IsNaN(dataSet[lastDataRowIndex][radiosondeData.AltitudeIndex]))
            {
                //if the turn row doesn't have altitude data, go down the data set until we find good values
                lastDataRowIndex++;
                if (lastDataRowIndex >= dataSet.Count)
                    throw new Exception("No good turn altitude data found for L100/LEV binning");
            }

            double firstAltitude = dataSet[firstDataRowIndex][radiosondeData.AltitudeIndex];
            if (firstAltitude < -1)
                throw new Exception("Altitude < -1 km detected, something is wrong with the altitude calculation");
            // Uses the same nearest-centre rounding as the binning: with altInterval 0.1 and a
            // launch altitude of 1.63, (1.63 + 0.05) / 0.1 = 16.8 gives bin 16.
            firstBinIndex = (int)((firstAltitude + altInterval / 2) / altInterval);

            double lastAltitude = dataSet[lastDataRowIndex][radiosondeData.AltitudeIndex];
            if (lastAltitude >= 100)
                throw new Exception("Altitude > 100 km detected, something is wrong with the altitude calculation");
            // lastBinIndex uses the same rounding on the turn altitude and, unlike firstBinIndex,
            // is not adjusted afterward.
            lastBinIndex = (int)((lastAltitude + altInterval / 2) / altInterval);

            // If the launch altitude is below the bin's centre (for example 1.57 rounds to bin 16,
            // but 1.57 < 1.6), the first bin steps down to 15. Otherwise the bin above is reset,
            // because its interpolation drew on the average of the bin about to be overwritten.
            if (firstAltitude < firstBinIndex * altInterval)
                firstBinIndex--;
            else
            {
                //reset the next bin to its uninterpolated averages
                l100LEVBinsAscentOnly[firstBinIndex + 1] = binListAscentOnly[firstBinIndex + 1].ToList();
                l100LEVBinsAscentDescent[firstBinIndex + 1] = binListAscentDescent[firstBinIndex + 1].ToList();
            }
            // A launch altitude just below zero can step the index to -1 (for example -0.02 gives
            // bin 0 and then -1), so the index is clamped to 0.
            if (firstBinIndex < 0)
                firstBinIndex = 0;

            //Get our ascent data's launchDataRow and put its data in the first bin. Fill in the values as necessary
            List<double> l100LEVFirstBin = l100LEVBinsAscentOnly[firstBinIndex];
            DataRow firstDataRow = dataSet[firstDataRowIndex];
            // The first bin is treated as launch time, so both elapsed-time fields are set to 0
            // rather than taken from the row.
            l100LEVFirstBin[radiosondeData.ElapsedMinutesIndex] = 0;
            l100LEVFirstBin[radiosondeData.ElapsedSecondsIndex] = 0;

            l100LEVFirstBin[radiosondeData.PressureIndex] = firstDataRow.GetValueWithGoodLimits(radiosondeData.PressureIndex, goodDataLimits);
            l100LEVFirstBin[radiosondeData.AltitudeIndex] = firstDataRow.GetValueWithGoodLimits(radiosondeData.AltitudeIndex, goodDataLimits);
            l100LEVFirstBin[radiosondeData.RadiosondeThetaIndex] = firstDataRow.GetValueWithGoodLimits(radiosondeData.RadiosondeThetaIndex, goodDataLimits);
            l100LEVFirstBin[radiosondeData.RadiosondeCorrTemperatureIndex] = firstDataRow.GetValueWithGoodLimits(radiosondeData.RadiosondeCorrTemperatureIndex, goodDataLimits);
            l100LEVFirstBin[radiosondeData.RadiosondeFrostpointIndex] = firstDataRow.GetValueWithGoodLimits(radiosondeData.RadiosondeFrostpointIndex, goodDataLimits);
            l100LEVFirstBin[radiosondeData.RadiosondeHumidityIndex] = firstDataRow.GetValueWithGoodLimits(radiosondeData.RadiosondeHumidityIndex, goodDataLimits);
            if (ozonesondeData != null)
            {
                l100LEVFirstBin[ozonesondeData.OzonePressureIndex] = firstDataRow.GetValueWithGoodLimits(ozonesondeData.OzonePressureIndex, goodDataLimits);
                l100LEVFirstBin[ozonesondeData.OzoneMixingRatioIndex] = firstDataRow.GetValueWithGoodLimits(ozonesondeData.OzoneMixingRatioIndex, goodDataLimits);
                l100LEVFirstBin[ozonesondeData.PumpTemperatureIndex] = firstDataRow.GetValueWithGoodLimits(ozonesondeData.PumpTemperatureIndex, goodDataLimits);
            }
            if (hygrometerData != null)
            {
                l100LEVFirstBin[hygrometerData.FrostpointIndex] = firstDataRow.GetValueWithGoodLimits(hygrometerData.FrostpointIndex, goodDataLimits);
                l100LEVFirstBin[hygrometerData.WaterVaporMixingRatioIndex] = firstDataRow.GetValueWithGoodLimits(hygrometerData.WaterVaporMixingRatioIndex, goodDataLimits);
            }
            // The column-ozone field starts at 0 in the first bin.
            if (ozonesondeData != null)
                l100LEVFirstBin[ozonesondeData.TotalColumnOzoneIndex] = 0;

            // Stores the same list object in both outputs, so a later change to the first bin
            // through either list shows in the other.
            l100LEVBinsAscentDescent[firstBinIndex] = l100LEVFirstBin;
        }

        /// <summary>
        /// Maps NaN to 0 and returns any other value unchanged.
        /// </summary>
        public static double ValueOrZeroIfNaN(double value)
        {
            double v = 0;
            if (!double.IsNaN(value))
                v = value;
            return v;
        }

        /// <summary>
        /// Bin i is centred at i × binWidth; for example, bin 16 at width 0.1 is centred at 1.6.
        /// </summary>
        public static double BinIndexToCenterAltitude(int binIndex, double binWidth)
        {
            return binIndex * binWidth;
        }

        /// <summary>
        /// Uses the same 4-place rounding and nearest-centre truncation as BinAverageData, so an
        /// altitude maps to the same bin here: 1.63 at width 0.1 gives 16.
        /// </summary>
        public static int AltitudeToBinIndex(double altitude, double binWidth)
        {
            altitude = Math.Round(altitude, 4);
            return (int)((altitude + (binWidth / 2)) / binWidth);
        }

        /// <summary>
        /// Checks its inputs and reports through ErrorStatusHandler, returning before any file is
        /// written if a check fails. It builds a robust cubic spline of ozone partial pressure
        /// against air pressure and walks the ascent rows, summing partial columns in four pressure
        /// layers: 1013–25.45, 25.45–16.06, 16.06–10.13 and 10.13–6.393. A layer whose row coverage
        /// is below 90%, or that the balloon's turn pressure cuts off, is set to NaN. The four
        /// results and the total column are written as one line.
        /// </summary>
        public static void WriteLayeredTotalColumnOzoneFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            if (radiosondeData == null || ozonesondeData == null)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Missing datasets for layered o3 calc");
                return;
            }
            if (ozonesondeData.OzonePressureIndex < 0 || radiosondeData.PressureIndex < 0)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Missing indices for layered o3 calc");
                return;
            }
            if (ozonesondeData.TotalOzoneStopRowIndex < 0)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Invalid total ozone stop row index for layered o3 calc");
                return;
            }
            // Surface pressure must lie in (0, 1100], because it is the starting pressure of the
            // lowest layer's first segment.
            if (double.IsNaN(radiosondeData.SurfacePressure) || radiosondeData.SurfacePressure <= 0 || radiosondeData.SurfacePressure > 1100)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Missing surface pressure for layered o3 calc");//this has a critical role in the calcs, and is virtually always available, unlike the dates column
                return;
            }

            DataSet slicedDataSet = radiosondeData.DataSet;
            double dobson_1_8 = double.NaN;
            double dobson_9 = double.NaN;
            double dobson_10 = double.NaN;
            double dobson_11 = double.NaN;

            // Counts and start indices are doubles, so the coverage ratios below use
            // floating-point division.
            double layer8StartIndex = 0;
            double layer8Count = 0;
            double layer9StartIndex = 0;
            double layer9Count = 0;
            double layer10StartIndex = 0;
            double layer10Count = 0;
            double layer11StartIndex = 0;
            double layer11Count = 0;

            // A value of -1 marks a layer that has not been entered yet; the first row inside the
            // layer replaces it.
            double layer1_8O3PressureLast = -1; //Ozone partial pressure at end of current bin. (Or beginning of next).
            double layer9O3PressureLast = -1; //Ozone partial pressure at end of current bin. (Or beginning of next).
            double layer10O3PressureLast = -1; //Ozone partial pressure at end of current bin. (Or beginning of next).
            double layer11O3PressureLast = -1; //Ozone partial pressure at end of current bin. (Or beginning of next).
            double layer1_8AirPressureLast = -1; //Air pressure at end of current bin. (Or beginning of next).
            double layer9AirPressureLast = -1; //Air pressure at end of current bin. (Or beginning of next).
            double layer10AirPressureLast = -1; //Air pressure at end of current bin. (Or beginning of next).
            double layer11AirPressureLast = -1; //Air pressure at end of current bin. (Or beginning of next).

            List<double> pressureList = slicedDataSet.GetColumnData(radiosondeData.PressureIndex, slicedDataSet.LaunchIndex, slicedDataSet.TurnIndex, true);
            List<double> o3PressureList = slicedDataSet.GetColumnData(ozonesondeData.OzonePressureIndex, slicedDataSet.LaunchIndex, slicedDataSet.TurnIndex, true);

            // The two columns are paired by position, so their lengths must match.
            if (pressureList.Count != o3PressureList.Count)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("count mismatch between pressure and o3pp column for layer du calculation");
                return;
            }
            //remove the duplicate pressures
            List<double> uniquePressureList = new List<double>();
            List<double> uniqueO3PressureList = new List<double>();

            for(int i = 0; i < pressureList.Count; i++)
            {
                double pressure = pressureList[i];
                double o3Pressure = o3PressureList[i];

                if (double.IsNaN(pressure) || double.IsNaN(o3Pressure))
                    continue;

                // Only pairs with pressure in (0, 1100) and positive ozone pressure feed the
                // spline. A repeated pressure keeps its first ozone value, so each pressure
                // appears once.
                if (pressure > 0 && pressure < 1100 && o3Pressure > 0)
                {
                    if(!uniquePressureList.Contains(pressure))//this is very unlikely to ever happen, but it does occasionally for really high level balloons where the press doesn't change quickly enough (in Pa)
                    {
                        uniquePressureList.Add(pressure);
                        uniqueO3PressureList.Add(o3Pressure);
                    }
                }
            }

            var uniquePressureArray = uniquePressureList.ToArray();
            var uniqueO3PressureArray = uniqueO3PressureList.ToArray();
            // Array.Sort with two arrays sorts the pressures ascending and reorders the ozone
            // values alongside, keeping the pairs aligned.
            Array.Sort(uniquePressureArray, uniqueO3PressureArray);
            List<double> sortedUniquePressureList = uniquePressureArray.Cast<double>().ToList();
            List<double> sortedUniqueO3PressureList = uniqueO3PressureArray.Cast<double>().ToList();
            IInterpolation o3PressureSpline = MathNet.Numerics.Interpolate.CubicSplineRobust(sortedUniquePressureList, sortedUniqueO3PressureList);

            int layer11StopIndex = -1;//row where the pressures get low enough to end layer 11

            for (int i = slicedDataSet.LaunchIndex; i < slicedDataSet.TurnIndex; i++)
            {
                DataRow row = slicedDataSet[i];
                double pressure = row[radiosondeData.PressureIndex, true, false];
                double o3Pressure = row[ozonesondeData.OzonePressureIndex, true, false];
                if (double.IsNaN(pressure) || double.IsNaN(o3Pressure))
                    continue;

                // Layer bounds are exclusive at the lower pressure and inclusive at the higher
                // one, so a row at exactly 25.45 belongs to the layer above this one.
                if (pressure <= 1013 && pressure > 25.45)
                {
                    if (layer1_8O3PressureLast < 0)
                    {
                        // The first segment of the lowest layer starts from the surface pressure,
                        // using the spline's ozone value there rather than a measured row.
                        layer1_8O3PressureLast = o3PressureSpline.Interpolate(radiosondeData.SurfacePressure);
                        layer1_8AirPressureLast = radiosondeData.SurfacePressure;
                        layer8StartIndex = i;
                        dobson_1_8 = 0;
                    }
                    // Each step adds ln(p_last / p) × the mean of the two ozone values × 7.8959.
                    // Example: from 1000 to 990 with ozone 3.0 and 3.2, ln(1.0101) ≈ 0.01005, and
                    // 0.01005 × 3.1 × 7.8959 ≈ 0.246.
                    dobson_1_8 += Math.Log(layer1_8AirPressureLast / pressure) * ((o3Pressure + layer1_8O3PressureLast) / 2.0) * 7.8959; //OS Style.
                    layer8Count++;
                    layer1_8O3PressureLast = o3Pressure;
                    layer1_8AirPressureLast = pressure;
                }
                if (pressure <= 25.45 && pressure > 16.06)
                {
                    if (layer9O3PressureLast < 0)
                    {
                        // The span counts every row from the layer's first row to the first row of
                        // the next layer, including skipped NaN rows. For example, 850 counted
                        // rows over a span of 1000 is 85%, so the layer becomes NaN.
                        double layer8RowSpan = i - layer8StartIndex;
                        if ((layer8Count / layer8RowSpan) * 100 < 90)
                        {
                            dobson_1_8 = double.NaN;
                            AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Not enough points in sbuv ozone layer 1_8 for calculation (<90% of expected)");
                        }
                        else
                        {
                            // Closes the layer with a final segment from its last row down to the
                            // 25.45 boundary, using the spline's ozone value at that pressure.
                            dobson_1_8 += Math.Log(layer1_8AirPressureLast / 25.45) * ((o3PressureSpline.Interpolate(25.45) + layer1_8O3PressureLast) / 2.0) * 7.8959;
                        }
                        // The next layer starts at the shared boundary with the same spline value,
                        // so no pressure range is counted twice or left out.
                        layer9O3PressureLast = o3PressureSpline.Interpolate(25.45);
                        layer9AirPressureLast = 25.45;
                        layer9StartIndex = i;
                        dobson_9 = 0;
                    }
                    dobson_9 += Math.Log(layer9AirPressureLast / pressure) * ((o3Pressure + layer9O3PressureLast) / 2.0) * 7.8959;//OS style.
                    layer9Count++;
                    layer9O3PressureLast = o3Pressure;
                    layer9AirPressureLast = pressure;
                }
                if (pressure <= 16.06 && pressure > 10.13)
                {
                    if (layer10O3PressureLast < 0)
                    {
                        double layer9RowSpan = i - layer9StartIndex;
                        if ((layer9Count / layer9RowSpan) * 100 < 90)
                        {
                            dobson_9 = double.NaN;
                            AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Not enough points in sbuv ozone layer 9 for calculation (<90% of expected)");
                        }
                        else
                        {
                            dobson_9 += Math.Log(layer9AirPressureLast / 16.06) * ((o3PressureSpline.Interpolate(16.06) + layer9O3PressureLast) / 2.0) * 7.8959;
                        }
                        layer10O3PressureLast = o3PressureSpline.Interpolate(16.06);
                        layer10AirPressureLast = 16.06;
                        layer10StartIndex = i;
                        dobson_10 = 0;
                    }
                    dobson_10 += Math.Log(layer10AirPressureLast / pressure) * ((o3Pressure + layer10O3PressureLast) / 2.0) * 7.8959;//OS style.
                    layer10Count++;
                    layer10O3PressureLast = o3Pressure;
                    layer10AirPressureLast = pressure;
                }
                if (pressure <= 10.13 && pressure > 6.393)
                {
                    if (layer11O3PressureLast < 0)
                    {
                        double layer10RowSpan = i - layer10StartIndex;
                        if ((layer10Count / layer10RowSpan) * 100 < 90)
                        {
                            dobson_10 = double.NaN;
                            AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Not enough points in sbuv ozone layer 10 for calculation (<90% of expected)");
                        }
                        else
                        {
                            dobson_10 += Math.Log(layer10AirPressureLast / 10.13) * ((o3PressureSpline.Interpolate(10.13) + layer10O3PressureLast) / 2.0) * 7.8959;
                        }
                        layer11O3PressureLast = o3PressureSpline.Interpolate(10.13);
                        layer11AirPressureLast = 10.13;
                        layer11StartIndex = i;
                        dobson_11 = 0;
                    }
                    dobson_11 += Math.Log(layer11AirPressureLast / pressure) * ((o3Pressure + layer11O3PressureLast) / 2.0) * 7.8959;//OS style.
                    layer11Count++;
                    layer11O3PressureLast = o3Pressure;
                    layer11AirPressureLast = pressure;
                }
                // Records the first row at or below 6.393, which is where the coverage span for
                // layer 11 ends.
                if (pressure <= 6.393 && layer11StopIndex < 0)
                {
                    layer11StopIndex = i;
                }
            }
            // If no row reached 6.393, layer 11 has no end row and is set to NaN.
            if (layer11StopIndex < 0)
            {
                dobson_11 = double.NaN;
                AllenLib.ErrorStatusHandler.ReportStatusMessage("O3 layer 11 not calculated, pressures not low enough");
            }
            else
            {
                double layer11RowSpan = layer11StopIndex - layer11StartIndex;
                if ((layer11Count / layer11RowSpan) * 100 < 90)
                {
                    dobson_11 = double.NaN;
                    AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Not enough points in sbuv ozone layer 11 for calculation (<90% of expected)");
                }
            }
            // Each turn-pressure threshold clears the layer it cuts into and every layer above it.
            // For example, a turn at 15 is between 11 and 17, so layers 10 and 11 are cleared.
            if(radiosondeData.TurnPressure > 26)
            {
                dobson_1_8 = double.NaN;
                dobson_9 = double.NaN;
                dobson_10 = double.NaN;
                dobson_11 = double.NaN;
                AllenLib.ErrorStatusHandler.ReportStatusMessage("Balloon turned too early for ozone layer 1-8 calculation, skipping it");
            }
            else if (radiosondeData.TurnPressure > 17)
            {
                dobson_9 = double.NaN;
                dobson_10 = double.NaN;
                dobson_11 = double.NaN;
                AllenLib.ErrorStatusHandler.ReportStatusMessage("Balloon turned too early for ozone layer 9 calculation, skipping it");
            }
            else if (radiosondeData.TurnPressure > 11)
            {
                dobson_10 = double.NaN;
                dobson_11 = double.NaN;
                AllenLib.ErrorStatusHandler.ReportStatusMessage("Balloon turned too early for ozone layer 10 calculation, skipping it");
            }
            else if (radiosondeData.TurnPressure > 7)
            {
                dobson_11 = double.NaN;
                AllenLib.ErrorStatusHandler.ReportStatusMessage("Balloon turned too early for ozone layer 11 calculation, skipping it");
            }
            // Opening with append false replaces any existing file.
            System.IO.StreamWriter file = new System.IO.StreamWriter(filename, false);
            // No format provider is passed, so the current culture supplies the decimal separator
            // and the text for NaN. The date is written as year:month:day with zero padding.
            file.WriteLine("{0}, {1:d4}:{2:d2}:{3:d2}, {4:0.000}, {5:0.000}, {6:0.000}, {7:0.000}, {8:0.000}", radiosondeData.FlightNumber, radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day, dobson_1_8, dobson_9, dobson_10, dobson_11, ozonesondeData.TotalColumnOzoneWithSBUV);
            file.Close();
        }
    }
}
