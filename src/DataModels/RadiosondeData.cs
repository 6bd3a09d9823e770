/*
 * Holds one radiosonde flight's DataSet and derives flight products from it. The constructor reads
 * column indices and description fields, chooses which columns serve as working pressure and
 * altitude, and may already compute raw pressure, geopotential altitude or GPS geopotential
 * pressure. InitialCalculations then runs the full chain in a fixed order, and
 * RecalculateFromPressureOrAltitudeChange reruns most of it without redoing the launch search or
 * the altitude and pressure integrations. Per-row work is done by nested AbstractCalculation
 * subclasses, each with a Setup that validates indices and may add a column, an Iteration per row
 * and an optional Finish. All of them read and write the shared DataSet and the index properties
 * of this object, so a column added by one step is visible to every later step, and later steps
 * rely on the TurnIndex and LaunchIndex set by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Interpolation;

using MathNet.Numerics.Statistics;

using QuavedexLib;
using SkySonde_Processor.DataModels.Names;
using static SkySonde_Processor.DataModels.DataSet;
using static SkySonde_Processor.DataModels.DataRow;


namespace SkySonde_Processor.DataModels
{
    public class RadiosondeData : InstrumentData 
    {
        /// <summary>
        /// The table every calculation reads and writes. All column index properties below refer
        /// into its rows.
        /// </summary>
        protected DataSet dataSet;

        /// <summary>
        /// Kept only so StartNWSDownloading can hand it to NWSProfileDataSet.
        /// </summary>
        private Controllers.AbstractController.SetProgressDelegate setProgress;

        // Public properties
        public DataSet DataSet
        {
            get { return dataSet; }
            protected set { dataSet = value; }
        }

        public HeaderDictionary HeaderDict { get { return dataSet.HeaderDict; } }
        public DescriptionDictionary DescriptionDict { get { return dataSet.DescriptionDict; } }
        
        /// <summary>
        /// PressureIndex and AltitudeIndex name the working pressure and altitude columns. The
        /// constructor starts them at -1 and points them at a radiosonde or GPS column depending on
        /// the source types. Most calculations read these rather than a specific sensor column.
        /// Altitude values are in km and are multiplied by 1000 wherever meters are needed.
        /// </summary>
        public int PressureIndex { get; set; }
        public int AltitudeIndex { get; set; }
        public int ElapsedMinutesIndex { get; set; }
        public int ElapsedSecondsIndex { get; set; }

        /// <summary>
        /// Column indices found by header name in the constructor. A negative value means the
        /// column is absent. The calculation that produces a column adds it when missing and stores
        /// the new index here, so later steps see it.
        /// </summary>
        public int RadiosondePressureIndex { get; protected set; }
        public int RadiosondePressureRawIndex { get; protected set; }
        public int RadiosondeGeopotAltitudeIndex { get; protected set; }
        public int RadiosondeGeometricAltitudeIndex { get; protected set; }

        public int GPSLatitudeIndex { get; protected set; }
        public int GPSLongitudeIndex { get; protected set; }
        public int GPSAltitudeIndex { get; protected set; }
        public int GPSGeopotPressureIndex { get; protected set; }
        public int GPSGeopotPressureVariableGravityIndex { get; protected set; }
        public int GPSNumSatsIndex { get; protected set; }
        public int GPSTimeIndex { get; protected set; }
        public int GPSWindSpeedIndex { get; protected set; }
        public int GPSWindDirectionIndex { get; protected set; }
        public int GPSHeadingFromLaunchIndex { get; protected set; }
        public int GPSElevationAngleFromLaunchIndex { get; protected set; }
        public int GPSDistanceFromLaunchIndex { get; protected set; }
        public int GPSEastVelocityIndex { get; protected set; }
        public int GPSNorthVelocityIndex { get; protected set; }
        public int GPSUpVelocityIndex { get; protected set; }
        public int RadiosondeThetaIndex { get; protected set; }
        public int RadiosondeCorrTemperatureIndex { get; protected set; }
        public int RadiosondeTemperatureIndex { get; protected set; }
        public int RadiosondeRawTemperatureIndex { get; protected set; }
        public int RadiosondeHumidityIndex { get; protected set; }
        public int RadiosondeRawHumidityIndex { get; protected set; }
        public int RadiosondeFrostpointIndex { get; protected set; }
        public int RadiosondeWaterVaporMixingRatioIndex { get; protected set; }
        public int RadiosondeTotalColumnWaterGasIndex { get; protected set; }
        public int RadiosondeTotalColumnWaterLiquidIndex { get; protected set; }
        public int RadiosondeInternalTemperatureIndex { get; protected set; }
        public int RiseRateIndex { get; protected set; }
        public int RadiosondeBatteryVoltageIndex { get; protected set; }
        public int RadiosondePressureSensorTemperatureIndex { get; protected set; }
        public int RadiosondeHumiditySensorTemperatureIndex { get; protected set; }
        public int RadiosondeSignalStrengthIndex { get; protected set; }

        /// <summary>
        /// Row indices set by CalculateTropopauses, or -1 when no tropopause was found;
        /// Trop1Altitude and Trop2Altitude turn -1 into NaN.
        /// </summary>
        public int FirstTropopauseRowIndex { get; private set; }
        public int SecondTropopauseRowIndex { get; private set; }

        public string FlightNumber { get; protected set; }
        public DateTime LaunchDateTime { get; set; }

        public string RadiosondeNumber { get; protected set; }
        public ExtraCalculations.RadiosondeTypeEnum RadiosondeType { get; protected set; }
        /// <summary>
        /// Offset in mb currently applied to raw radiosonde pressure. It is read from the
        /// description at construction, with NaN becoming 0. After that it changes only in
        /// OffsetPressureCalc.Finish, after a pass has offset every row.
        /// </summary>
        public double CurrentPressureOffset { get; protected set; }

        /// <summary>
        /// Set true by CalculatePressureOffset after a successful sweep, or at construction when
        /// the description holds yes or true.
        /// </summary>
        public bool GeometricPressureOffsetCorrectionApplied { get; set; }

        public string StationLocation { get; set; }
        public double StationLatitude { get; set; }
        public double StationLongitude { get; set; }
        public double LaunchAltitude { get; set; }
        public double SurfacePressure { get; set; }
        public double SurfaceTemperature { get; set; }
        public double SurfaceHumidity { get; set; }
        public string StationWindSpeed { get; protected set; }
        public string StationWindDirection { get; protected set; }
        public string BalloonFillGas { get; protected set; }
        public string BalloonType { get; protected set; }
        public string BalloonWeight { get; protected set; }
        public string BalloonOtherWeightWhileFilling { get; protected set; }
        public string BalloonPayloadWeight { get; protected set; }
        public string BalloonPayoffWeight { get; protected set; }
        public string BalloonLiftPercentage { get; protected set; }
        public string BalloonUnwinderLength { get; protected set; }
        public string BalloonParachuteType { get; protected set; }
        public string NotesAboutTheFlight { get; set; }
        
        // Here are calculations that we need to save into the file so the other apps can use them
        public double TotalReceivedUniquePTUPacketsPercentageOfFull { get; set; }
        public double AverageSignalStrength { get; set; }
        public double PercentPossibleDataCollected { get; set; }
        public double AverageAscentRate { get; set; }
        public double AverageDescentRate { get; set; }
        /// <summary>
        /// Row counts behind AverageAscentRate and AverageDescentRate, split at TurnIndex by
        /// CalculateAverageRiseRates.
        /// </summary>
        public int AscentDataLineCount { get; set; }
        public int DescentDataLineCount { get; set; }

        /// <summary>
        /// These flags say whether the temperature and humidity columns currently hold corrected
        /// values. They start from description fields and are set true in the Finish step of each
        /// correction, so they only change after a full pass. RadiosondeRHCorrectionCalc.Setup
        /// clears the humidity flag before it recomputes.
        /// </summary>
        public bool SolarRadiationTemperatureCorrectionApplied { get; protected set; }
        public bool HumidityCorrectionApplied { get; protected set; }
        public bool IsTether { get; protected set; }

        /// <summary>
        /// Text describing how the last geopotential altitude and GPS geopotential pressure
        /// integrations were seeded. They stay "Unknown" until those calculations run.
        /// </summary>
        public string GeopotAltitudeAnchoringMethod { get; protected set; }
        public string GeopotPressureAnchoringMethod { get; protected set; }

        public PressureAltitudeSource.PressureSource PressureSourceType { get; set; }
        public PressureAltitudeSource.AltitudeSource AltitudeSourceType { get; set; }

        public string PressureSourceStr { get { return PressureAltitudeSource.PressureSourceOperations.NameFor(PressureSourceType); } }
        public string AltitudeSourceStr { get { return PressureAltitudeSource.AltitudeSourceOperations.NameFor(AltitudeSourceType); } }

        /// <summary>
        /// Null until StartNWSDownloading creates it.
        /// </summary>
        public NWSProfileDataSet NWSData { get; set; }

        // Public methods

        public double TurnAltitude
        {
            get
            {
                // Unlike the tropopause altitudes, a missing altitude column throws here instead
                // of returning NaN. The value is read through FirstGoodValue, starting at the turn
                // row.
                if (AltitudeIndex < 0) throw new Exception("Invalid altitude index for turn altitude calculation");
                return ExtraCalculations.FirstGoodValue(dataSet, dataSet.TurnIndex, AltitudeIndex);
            }
        }

        public double TurnPressure
        {
            get
            {
                if (PressureIndex < 0) throw new Exception("Invalid pressure index for turn pressure calculation");
                return ExtraCalculations.FirstGoodValue(dataSet, dataSet.TurnIndex, PressureIndex);
            }
        }

        public double Trop1Altitude
        {
            get
            {
                // Returns NaN before CalculateTropopauses has run, or when it found no first
                // tropopause.
                if (FirstTropopauseRowIndex < 0) return double.NaN;
                return ExtraCalculations.FirstGoodValue(dataSet, FirstTropopauseRowIndex, AltitudeIndex);
            }
        }

        public double Trop2Altitude
        {
            get
            {
                if (SecondTropopauseRowIndex < 0) return double.NaN;
                return ExtraCalculations.FirstGoodValue(dataSet, SecondTropopauseRowIndex, AltitudeIndex);
            }
        }

        public bool IsInRange(double value)
        {
            // Values with a magnitude of 99999 or more count as out of range; for example, -99999
            // and 123456 both fail. NaN fails neither comparison and so counts as in range, which
            // is why callers test IsNaN separately.
            if (value >= 99999 || value <= -99999) return false;

            return true;
        }

        public bool OffsetRadiosondePressure(double newPressureOffset)
        {
           // Each wrapper builds a fresh calculation object, so running anchors and other per-pass
           // state never carry over from one call to the next.
           return new OffsetPressureCalc().Calculate(this, newPressureOffset);
        }
        public bool GetRadiosondePressureRawFromCorrected()
        {
            return new GetRawRadiosondePressureFromCorrectedCalc().Calculate(this);
        }
        public bool CalculateRadiosondeGeopotAltitude()
        {
            return new RadiosondeGeopotAltitudeCalc().Calculate(this);
        }
        public bool CalculateRadiosondeTheta()
        {
            return new RadiosondeThetaCalc().Calculate(this);
        }

        /// <summary>
        /// Calculate launch index and surface launch time
        /// </summary>
        /// <param name="recalculateLaunchIndex">If true, we want to calc the launch index.  If false,
        /// we only want to recalc the time based off the entered launch index (assuming one is found).</param>
        public bool CalculateLaunchIndexAndTime(bool recalculateLaunchIndex)
        {
            var ds = this.DataSet;
            
            // A launch index of 0 means the file starts at launch. The first row's time becomes
            // the launch time and no search is done; the false return marks that nothing was
            // recalculated.
            if (ds.LaunchIndex == 0)
            {
                LaunchDateTime = ds[ds.LaunchIndex].DateTime;
                ErrorStatusHandler.ReportStatusMessage("Flight data file starts at launch, skipping calculation of launch index");
                return false;
            }

            // With recalculation off, an existing non-negative index is kept. A negative index
            // falls through to the search even when recalculateLaunchIndex is false.
            if (!recalculateLaunchIndex && ds.LaunchIndex >= 0)
            {
                LaunchDateTime = ds[ds.LaunchIndex].DateTime;
                ErrorStatusHandler.ReportStatusErrorMessage("Skipping launch index recalculation");
                return false;
            }

            if (PressureIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Invalid pressure index while finding launch index");
                return false;
            }

            if (AltitudeIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Invalid altitude index while finding launch index");
                return false;
            }

            // Find and set new launch index
            ErrorStatusHandler.ReportStatusMessage("Finding launch index");
            var launchDetector = new LaunchDetector();
            bool foundLaunch = false;
            // Rows are fed to the detector in order and the loop stops at the first detection, so
            // launch is the earliest detected row. Altitude is passed in meters: 1.609 km becomes
            // 1609.
            for (int i = 0; !foundLaunch && i < ds.Count; i++)
            {
                var row = ds[i];
                foundLaunch = launchDetector.TestForLaunchDetection(row[PressureIndex], row[AltitudeIndex] * 1000, row.DateTime);
                if (foundLaunch) ds.LaunchIndex = i;
            }


            // With no detection the first row is used as launch, and the method still returns
            // true.
            if (!foundLaunch)
            {
                ds.LaunchIndex = 0;
            }

            LaunchDateTime = ds[ds.LaunchIndex].DateTime;
            return true;
        }

        public bool CalculateElapsedTime()
        {       
            return new ElapsedMinutesCalc().Calculate(this);
        }

        public bool CalculateGPSGeopotPressure()
        {
            return new GPSGeopotPressureCalc().Calculate(this);
        }

        public bool CalculateRadiosondeFrostpoint()
        {
            return new RadiosondeFrostpointCalc().Calculate(this);
        }

        public bool CalculateRadiosondeWVMR()
        {
            return new RadiosondeWVMRCalc().Calculate(this);
        }

        public bool CalculateRadiosondeTotalColumnWater()
        {
            // This needs the WVMR and corrected temperature columns plus both launch and turn
            // indices. InitialCalculations therefore runs it after the turn and launch searches,
            // UseAscentTemperatureOnDescent and CalculateRadiosondeWVMR.
            if (RadiosondeWaterVaporMixingRatioIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("No WVMR available for radiosonde total column water calculation");
                return false;
            }

            if (RadiosondeCorrTemperatureIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde corr temperature for radiosonde total column water calculation");
                return false;
            }

            if (dataSet.LaunchIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Invalid launch index for radiosonde total column water calculation");
                return false;
            }

            if (dataSet.TurnIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Invalid turn index for radiosonde total column water calculations");
                return false;
            }

            ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde total column water");

            var ds = dataSet;
            // Gas and liquid columns are added on first use and their indices stored, so later
            // runs overwrite the same columns.
            if (RadiosondeTotalColumnWaterGasIndex < 0) RadiosondeTotalColumnWaterGasIndex = ds.AddColumn(double.NaN, SkySonde_Processor.DataModels.Names.RadiosondeHeaderNames.RadiosondeTotalColumnWaterGasStrings[0], "[mm]", DataRow.FlagType.RS_HUM_FLAG);
            if (RadiosondeTotalColumnWaterLiquidIndex < 0) RadiosondeTotalColumnWaterLiquidIndex = ds.AddColumn(double.NaN, SkySonde_Processor.DataModels.Names.RadiosondeHeaderNames.RadiosondeTotalColumnWaterLiquidStrings[0], "[mm]", DataRow.FlagType.RS_HUM_FLAG);

            // Rows up to and including launch start the running totals at zero. The ascent loop
            // then reads the launch row as its first rowBelow.
            for (int i = 0; i <= ds.LaunchIndex; i++)
            {
                ds[i][RadiosondeTotalColumnWaterGasIndex] = 0;
                ds[i][RadiosondeTotalColumnWaterLiquidIndex] = 0;
            }

            // Integrates layer by layer between consecutive ascent rows, averaging WVMR, pressure
            // and corrected temperature of each pair. The loop stops before TurnIndex, so the turn
            // row is filled by the copy loop further down.
            for (int i = ds.LaunchIndex + 1; i < dataSet.TurnIndex; i++)
            {
                var rowHere = ds[i];
                var rowBelow = ds[i - 1];

                double avgWVMR = (rowHere[RadiosondeWaterVaporMixingRatioIndex, false, true] + rowBelow[RadiosondeWaterVaporMixingRatioIndex, false, true]) / 2;
                double avgP = ((rowHere[PressureIndex] + rowBelow[PressureIndex])) / 2;
                double avgT = ((rowHere[RadiosondeCorrTemperatureIndex] + rowBelow[RadiosondeCorrTemperatureIndex])) / 2;

                // Layer thickness in meters from the km altitude column. A row lower than the one
                // below gives a negative thickness and lowers the total.
                double deltaH = rowHere[AltitudeIndex] * 1000 - rowBelow[AltitudeIndex] * 1000;

                double OFSET_TO_KELVIN = 273.15;
                double NORM_P = 1013.25;


                double totalColWaterGas = 0;
                // Layers whose mean WVMR is not positive add nothing. Example: avgWVMR 10000 ppmv,
                // avgP 900 mb, avgT 15 °C and deltaH 10 m give 273.15/1013.25 × 900 × 10000 /
                // 288.15 × 10 / 1e6 ≈ 0.0842 mm added to the total.
                if (avgWVMR > 0) totalColWaterGas = OFSET_TO_KELVIN / NORM_P * avgP * avgWVMR / (avgT + OFSET_TO_KELVIN) * deltaH / 1000000;

                rowHere[RadiosondeTotalColumnWaterGasIndex] = totalColWaterGas + rowBelow[RadiosondeTotalColumnWaterGasIndex, false, true];
                // The liquid column is the running gas total times 1000 × 18.016 / 22400. For a
                // gas total of 0.0842 mm that is about 0.0677 mm.
                rowHere[RadiosondeTotalColumnWaterLiquidIndex] = rowHere[RadiosondeTotalColumnWaterGasIndex, false, true] * 1000 * 18.016 / 22400;

            }

            // From the turn row to the end, each row copies the previous row's totals, so descent
            // carries the final ascent value unchanged.
            for (int i = dataSet.TurnIndex; i < ds.Size(); i++)
            {
                ds[i][RadiosondeTotalColumnWaterGasIndex] = ds[i - 1][RadiosondeTotalColumnWaterGasIndex, false, true];
                ds[i][RadiosondeTotalColumnWaterLiquidIndex] = ds[i - 1][RadiosondeTotalColumnWaterLiquidIndex, false, true];
            }

            return true;
        }

        public bool CalculateGPSWinds()
        {
            return new GPSWindsCalc().Calculate(this);
        }

        public bool CalculateRiseRate()
        {
            return new RiseRateCalc().Calculate(this);
        }

        public bool ApplyRadiosondeRHCorrection()
        {
            return new RadiosondeRHCorrectionCalc().Calculate(this);
        }

        protected static SolarRadiationCorr.iMetSolarRadiationTemperatureCorrection iMetSolarRadiationTemperatureCorrectionCalculator = new SolarRadiationCorr.iMetSolarRadiationTemperatureCorrection();

        public bool ApplyIMetSolarRadiationTemperatureCorrection()
        {
            return new IMetSolarRadiationTemperatureCorrectionCalc().Calculate(this);
        }

        public bool CalculateTurnIndex()
        {
            return new TurnIndexCalc().Calculate(this);
        }

        public bool UseAscentTemperatureOnDescent()
        {
            return new UseAscentTemperatureOnDescentCalc().Calculate(this);
        }

        public bool CalculateGPSAnglesFromLaunch()
        {
            return new CalculateGPSAnglesFromLaunchCalc().Calculate(this);
        }

        public bool CorrectGPSAltitudeMetersToKm()
        {
            return new CorrectGPSAltitudeMetersToKmCalc().Calculate(this);
        }

        public void CalculateTropopauses()
        {
            // Both results are reset to -1 first, so an early return (no bin near 5 km) leaves the
            // flight with no tropopauses rather than results from an earlier run.
            FirstTropopauseRowIndex = -1;
            SecondTropopauseRowIndex = -1;

            // Temperatures are averaged in 0.75 km altitude bins, giving (int)(100/0.75) = 133
            // bins. The search ranges come out as (int)(2/0.75) = 2 bins (1.5 km) and
            // (int)(1/0.75) = 1 bin (0.75 km).
            double binSize = 0.75;


            var altList = new List<double>();
            var corrTempList = new List<double>();
            double firstTrop = double.NaN;
            var found1stTrop = false;
            int searchRangeStartIndex = -1;
            int firstTropSearchRange, secondTropSearchRange;

            double secondTrop;


            // Find first tropopause

            // First bin avg the data 
            var goodLimitsList = new List<FileHelper.GoodLimit>();
            // One default GoodLimit per column of the first row is passed to BinAverageData, along
            // with the bin count, the altitude column and TurnIndex.
            for (int i = 0; i < dataSet[0].Size(); i++) goodLimitsList.Add(new FileHelper.GoodLimit());

            int numBins = (int)(100 / binSize);
            FileHelper.BinAverageData(dataSet, goodLimitsList, out var outAvgData, out var outAvgAlts, numBins, AltitudeIndex, binSize, dataSet.TurnIndex);

            // Convert to format that is easier to operate on (avgAlt, avgTemp)
            for (int i = 0; i < outAvgData.Count(); i++)
            {
                var avgAlt = outAvgAlts[i][AltitudeIndex];
                if (double.IsNaN(avgAlt)) continue;

                var avgTemp = outAvgData[i][RadiosondeCorrTemperatureIndex];
                if (double.IsNaN(avgTemp)) continue;

                // A bin's altitude is stored as its bin number times binSize, not its averaged
                // altitude; bin 12 becomes 9.0 km. Bins whose average altitude or temperature is
                // NaN are dropped, so list positions need not match bin numbers.
                altList.Add(i * binSize);
                corrTempList.Add(avgTemp);
            }


            // Find index closest to 5 km
            var fiveKmIndex = ExtraCalculations.FindClosestNumberIndex(altList, 5);
            if (fiveKmIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Cannot find 5 km point for tropopause calculation");
                return;
            }

            // Number of bins to check the lapse rate over (2 km for a low lapse rate, 1 km for a high one)
            firstTropSearchRange = (int)(2 / binSize);
            secondTropSearchRange = (int)(1 / binSize);

            // Search first for trop
            for (int i = fiveKmIndex; i < altList.Count() - 1; i++)
            {

                var iAlt = altList[i];
                var iplusoneAlt = altList[i + 1];

                var iCorrTemp = corrTempList[i];
                var iplusoneCorrTemp = corrTempList[i + 1];

                // Lapse rate in K/km between neighbouring bins, positive when temperature falls
                // with height. For example, -50 °C at 10.5 km and -51 °C at 11.25 km give (-50 -
                // -51)/0.75 ≈ 1.33, which passes the ≤ 2 test.
                var iLTR = (iCorrTemp - iplusoneCorrTemp) / (iplusoneAlt - iAlt);

                // If we havent found first tropopause
                if (double.IsNaN(firstTrop))
                {
                    // If low temp lapse rate < 2 K/km (should be ~ 1.6)
                    if (iLTR <= 2)
                    {
                        // Check to see if lapse rate is continued to be low (<= 2)
                        var tmpList = new List<double>();
                        // j starts at i, and i is always below Count - 1, so tmpList gets at least
                        // one rate and Average never sees an empty list. Rates that would run past
                        // the end of the list are skipped.
                        for (int j = i; j < i + firstTropSearchRange; j++)
                        {
                            if (j < altList.Count() - 1)
                            {
                                var tmpLTR = (corrTempList[j] - corrTempList[j + 1]) / (altList[j + 1] - altList[j]);
                                tmpList.Add(tmpLTR);
                            }
                        }

                        var tmpAvg = tmpList.Average();
                        // If avg is still low (should be ~ 1.5)
                        if (tmpAvg < 2)
                        {
                            // The first tropopause is the midpoint of the bin pair where the low
                            // lapse rate begins. Once set, firstTrop is no longer NaN, so later
                            // bins never replace it.
                            firstTrop = (iAlt + iplusoneAlt) / 2;
                        }
                    }
                }

                // If we have found first trop and the layer above it hasn't been found yet
                if (!double.IsNaN(firstTrop) && !found1stTrop)
                {
                    // Check to see if lapse rate above first trop is >= 3, if it is then we can start searching for the 2nd trop
                    var tmpList = new List<double>();
                    // Starting on the very bin where firstTrop was set, each bin is tested until
                    // the mean lapse rate over secondTropSearchRange bins exceeds 3.
                    for (int j = i; j < i + secondTropSearchRange; j++)
                    {
                        if (j < altList.Count() - 1)
                        {
                            var tmpLTR = (corrTempList[j] - corrTempList[j + 1]) / (altList[j + 1] - altList[j]);
                            tmpList.Add(tmpLTR);
                        }
                    }

                    var tmpAvg = tmpList.Average();


                    // If avg is high (should be ~ 3)
                    if (tmpAvg > 3)
                    {
                        // This bin becomes the start of the second search. Because found1stTrop is
                        // now true, the test above does not run again.
                        found1stTrop = true;
                        searchRangeStartIndex = i;
                    }
                }
            }


            // Find 2nd trop
            secondTrop = double.NaN;

            // A second tropopause is searched for only above a layer where the lapse rate rose
            // past 3 again. It uses the same low lapse rate test, and the first bin meeting it
            // wins.
            if (found1stTrop)
            {
                // Now search for 2nd trop
                for (int i = searchRangeStartIndex; i < altList.Count() - 1; i++)
                {

                    var iAlt = altList[i];
                    var iplusoneAlt = altList[i + 1];

                    var iCorrTemp = corrTempList[i];
                    var iplusoneCorrTemp = corrTempList[i + 1];

                    var iLTR = (iCorrTemp - iplusoneCorrTemp) / (iplusoneAlt - iAlt);

                    if (double.IsNaN(secondTrop))
                    {
                        // If low temp lapse rate < 2 K/km (should be ~ 1.6)
                        if (iLTR <= 2)
                        {
                            // Check to see if lapse rate is continued to be low (<= 2)
                            var tmpList = new List<double>();
                            for (int j = i; j < i + firstTropSearchRange; j++)
                            {
                                if (j < altList.Count() - 1)
                                {
                                    var tmpLTR = (corrTempList[j] - corrTempList[j + 1]) / (altList[j + 1] - altList[j]);
                                    tmpList.Add(tmpLTR);
                                }
                            }

                            var tmpAvg = tmpList.Average();

                            // If avg is still low (should be ~ 1.5)
                            if (tmpAvg < 2)
                            {
                                secondTrop = (iAlt + iplusoneAlt) / 2;
                            }
                        }
                    }
                }
            }

            if (!double.IsNaN(firstTrop))
            {
                // Bin altitudes are mapped back to data rows by taking the row whose altitude
                // value is closest, searched over every row including descent.
                FirstTropopauseRowIndex = ExtraCalculations.FindClosestNumberIndex(dataSet.GetColumnData(AltitudeIndex, 0, dataSet.Count() - 1), firstTrop);
            }
            if (!double.IsNaN(secondTrop))
            {
                SecondTropopauseRowIndex = ExtraCalculations.FindClosestNumberIndex(dataSet.GetColumnData(AltitudeIndex, 0, dataSet.Count() - 1), secondTrop);
            }
        }


        public bool CalculatePressureOffset()
        {
            if (GPSAltitudeIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("No GPS altitude for pressure offset calculation");
                return false;
            }

            if (RadiosondeGeometricAltitudeIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde geometric altitude for pressure offset calculation");
                return false;
            }

            if (dataSet.TurnIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("No turn index set for pressure offset calculation");
                return false;
            }

            // The GPS altitude at the turn row must be a number above 10 km. It sets the window in
            // which GPS and radiosonde geometric altitudes are compared.
            var originalTurnAlt = dataSet[dataSet.TurnIndex][GPSAltitudeIndex];
            if (double.IsNaN(originalTurnAlt) || originalTurnAlt <= 10)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Invalid or low GPS turn altitude for pressure offset calculation");
                return false;
            }

            ErrorStatusHandler.ReportStatusMessage("Calculating pressure offset...");

            // The window runs from 10 km below the turn up to 0.25 km below it, and starts at 6 km
            // when the turn is at or below 16 km. A 25 km turn gives 15 to 24.75 km; a 14 km turn
            // gives 6 to 13.75 km.
            var topAlt = originalTurnAlt - 0.25;
            var bottomAlt = originalTurnAlt - 10;

            if (originalTurnAlt <= 16) bottomAlt = 6;

            var smallestOffsetDiff = double.MaxValue;
            var smallestOffset = 0.0;

            // Do a parameter sweep and see what pressure offset gives the smallest GPS vs geo alt diffs.
            for (var pressureOffset = -3.0; pressureOffset <= 3.0; pressureOffset = pressureOffset + 0.05)
            {
                // Flag all as good first
                for (var i = 0; i < dataSet.Count; i++) dataSet[i].GoodRSPressFlag = true;
                // Each candidate from -3.0 to 3.0 mb in 0.05 steps (about 121 values) rewrites the
                // pressure and geopotential columns. Flags are reset to good first because
                // OffsetPressureCalc only ever clears GoodRSPressFlag. Without the reset, rows
                // made non-positive by one candidate would stay flagged for all the rest.
                if (!OffsetRadiosondePressure(pressureOffset)) throw new Exception("Error offseting radiosonde pressure while calculating pressure offset");

                // Calc geopot alt with new pressure
                if (!CalculateRadiosondeGeopotAltitude()) throw new Exception("Error recalculating radiosonde geometric altitude while calculating pressure offset");

                // Get the altitude diffs and average them
                var offsetList = new List<double>();
                // Only launch-to-turn rows that pass IsGPSGood and have non-NaN altitudes inside
                // the window add a geoAlt - gpsAlt difference.
                for (var i = dataSet.LaunchIndex; i <= dataSet.TurnIndex; i++)
                {
                    if (!ExtraCalculations.IsGPSGood(this, i)) continue;

                    var gpsAlt = dataSet[i][GPSAltitudeIndex];
                    var geoAlt = dataSet[i][RadiosondeGeometricAltitudeIndex];

                    if (double.IsNaN(gpsAlt)) continue;
                    if (double.IsNaN(geoAlt)) continue;

                    // If within the altitude window below the turn
                    if (gpsAlt >= bottomAlt && gpsAlt <= topAlt)
                    {
                        offsetList.Add(geoAlt - gpsAlt);
                    }
                }


                // Save if smallest so far
                var average = ArrayStatistics.Mean(offsetList.ToArray());

                // The candidate whose mean difference is closest to zero wins.
                // CurrentPressureOffset equals the candidate just applied because
                // OffsetPressureCalc.Finish stores it. An empty window gives a NaN mean, which
                // never passes this test, so with no usable rows at all the chosen offset stays
                // 0.0.
                if (Math.Abs(average) < smallestOffsetDiff)
                {
                    smallestOffsetDiff = Math.Abs(average);
                    smallestOffset = CurrentPressureOffset;
                }
            }

            // Use best offset setting
            for (var i = 0; i < dataSet.Count; i++) dataSet[i].GoodRSPressFlag = true;
            // The sweep leaves the last candidate applied, so the best offset is applied again and
            // altitudes are recomputed before returning.
            if (!OffsetRadiosondePressure(smallestOffset)) throw new Exception("Error offseting radiosonde pressure while calculating auto offset (final step)");


            // Recalculate geopot alt
            if (!CalculateRadiosondeGeopotAltitude()) throw new Exception("Error recalculating radiosonde geometric altitude while calculating pressure offset (final step)");

            GeometricPressureOffsetCorrectionApplied = true;


            // The warning fires only when the chosen offset sits at either end of the sweep range,
            // -3 or +3 mb.
            if (CurrentPressureOffset <= -3 || CurrentPressureOffset >= 3) ErrorStatusHandler.ReportStatusErrorMessage("Warning: large pressure offset calculated, maybe due to unflagged PTU/GPS outliers");
            else ErrorStatusHandler.ReportStatusMessage(string.Format("Calculated pressure offset of {0:0.0} [mb]", smallestOffset));

            return true;
        }

        public void CalculateSignalStrengthFromExpectedPackets()
        {
            if (RadiosondePressureRawIndex < 0 || RadiosondeRawTemperatureIndex < 0 || RadiosondeRawHumidityIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Missing raw radiosonde fields for calculating signal strength");
                return;
            }

            // The column is added on demand. Rows before LaunchIndex are never written by this
            // method.
            if (RadiosondeSignalStrengthIndex < 0) RadiosondeSignalStrengthIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.SignalStrengthStrings[0], "[%]", FlagType.SS_FLAG);



            var lastPressure = 0.0;
            var lastPTemp = 0.0;
            var lastRH = 0.0;
            var lastDateTime = DateTime.MinValue;

            var numUniquePackets = 0.0;
            var numPacketsWithSameDateTime = 0.0;
            // The window holds the last 60 unique packets. A packet counts as received when its
            // timestamp is at most 60.9 s before the current row.
            var numExpectedPackets = 60.9;
            var numPacketsInWindow = (uint)60;
            var uniquePacketHistoryList = new List<DateTime>();

            AverageSignalStrength = 0;
            // Now summary
            for (int i = dataSet.LaunchIndex; i < dataSet.Count; i++)
            {
                // Default to NaN to mark this row as unknown strength
                dataSet[i][RadiosondeSignalStrengthIndex] = double.NaN;

                var pressure = dataSet[i][RadiosondePressureRawIndex, false, true];
                var ptemp = dataSet[i][RadiosondeRawTemperatureIndex, false, true];
                var rh = dataSet[i][RadiosondeRawHumidityIndex, false, true];
                
                var uniqueRow = true;
                var dateTime = dataSet[i].DateTime;
                if (!double.IsNaN(pressure))
                {
                    // A row is a repeat only when raw pressure, temperature, humidity and
                    // timestamp all equal the previous row's. NaN never equals NaN, so a row with
                    // NaN raw temperature or humidity always counts as unique. Rows with NaN raw
                    // pressure are not counted at all, but they still become the comparison
                    // baseline.
                    if (pressure == lastPressure && ptemp == lastPTemp && rh == lastRH && dateTime.Equals(lastDateTime)) uniqueRow = false;
                    // Count unique packets
                    if (uniqueRow)
                    {
                        uniquePacketHistoryList.Add(dataSet[i].DateTime);
                        numUniquePackets++;
                    }

                    // Subtract for repeated timestamp rows that may be in files
                    if (dateTime.Equals(lastDateTime)) numPacketsWithSameDateTime++;
                }

                // Hold only the last window's worth of unique packet date times
                while (uniquePacketHistoryList.Count > numPacketsInWindow) uniquePacketHistoryList.RemoveAt(0);

                // Calculate the percent received via the history list (should have number = window length if filled)
                var numPacketsReceivedLastWindow = 0.0;

                // Only start calc once full
                if (uniquePacketHistoryList.Count == (int)numPacketsInWindow)
                {
                    // Search over the list from back (latest)
                    for (int j = uniquePacketHistoryList.Count() - 1; j >= 0; j--)
                    {
                        // Calc number of seconds from this history packet to the current row under exam
                        var diffInSecsToHistoryPacket = (dateTime - uniquePacketHistoryList[j]).TotalSeconds;

                        // Count the packet as received if it falls within the expected window length
                        if (diffInSecsToHistoryPacket <= numExpectedPackets) numPacketsReceivedLastWindow++;
                    }

                    // Save percent received into signal strength 
                    dataSet[i][RadiosondeSignalStrengthIndex] = (numPacketsReceivedLastWindow / numPacketsInWindow) * 100;

                    // Example: 60 unique packets one second apart span 59 s, so all count and
                    // strength is 100%. If they span 90 s and only 40 fall within 60.9 s of this
                    // row, strength is 40/60 × 100 ≈ 66.7%. Rows before the window first fills
                    // stay NaN and add nothing to the sum.
                    AverageSignalStrength += dataSet[i][RadiosondeSignalStrengthIndex];
                }


                lastPressure = pressure;
                lastPTemp = ptemp;
                lastRH = rh;
                lastDateTime = dateTime;
            }

            // Both totals are measured against one packet per second from launch to the last row.
            // For example, 5400 unique packets over 5400 s give 100%.
            var startDateTime = dataSet[dataSet.LaunchIndex].DateTime;
            var endDateTime = dataSet[dataSet.Count - 1].DateTime;

            var totSeconds = Math.Round((endDateTime - startDateTime).TotalSeconds, 0);

            
            var receivedUniquePercentOfFull = (numUniquePackets / totSeconds) * 100;
            TotalReceivedUniquePTUPacketsPercentageOfFull = receivedUniquePercentOfFull;

            // The sum of per-row strengths is divided by the unique packet count, and that count
            // includes packets seen before the window filled.
            AverageSignalStrength /= numUniquePackets;

            // Unique packets that share a timestamp with the previous row are subtracted before
            // the percentage is taken.
            PercentPossibleDataCollected = (numUniquePackets - numPacketsWithSameDateTime) / totSeconds * 100;


        }

        public void CalculateAverageRiseRates()
        {
            AverageAscentRate = 0;
            AverageDescentRate = 0;

            AscentDataLineCount = 0;
            DescentDataLineCount = 0;
            // Rows from launch through TurnIndex count as ascent and later rows as descent. Each
            // phase is summed and divided by its own row count. RiseRateIndex must already exist,
            // so this runs after CalculateRiseRate.
            for (int i = dataSet.LaunchIndex; i < dataSet.Count; i++)
            {
                if (i <= dataSet.TurnIndex)
                {
                    AverageAscentRate += dataSet[i][RiseRateIndex];
                    AscentDataLineCount++;
                }
                else
                {
                    AverageDescentRate += dataSet[i][RiseRateIndex];
                    DescentDataLineCount++;
                }
            }

            AverageAscentRate /= AscentDataLineCount;
            AverageDescentRate /= DescentDataLineCount;
        }

        // Methods

        public RadiosondeData(DataSet dataSet, PressureAltitudeSource.PressureSource initialPressureSource, PressureAltitudeSource.AltitudeSource initialAltitudeSource, Controllers.AbstractController.SetProgressDelegate setProgress)
        {
            

            // Construction order matters. Indices and description values are read first, then the
            // pressure source is prepared, and only then the altitude source. The radiosonde
            // geopotential altitude step needs the raw pressure and the surface values filled in
            // before it.
            this.dataSet = dataSet;

            PressureSourceType = initialPressureSource;
            AltitudeSourceType = initialAltitudeSource;

            this.setProgress = setProgress;


            NWSData = null;

            PressureIndex = -1;
            AltitudeIndex = -1;

            // Get column indices for data we expect to be here
            ElapsedMinutesIndex = HeaderDict.IndexOf(HeaderNames.TimeElapsedMinutesStrings, false);
            ElapsedSecondsIndex = HeaderDict.IndexOf(HeaderNames.TimeElapsedSecondsStrings, false);
            RadiosondePressureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondePressureStrings, false);
            RadiosondePressureRawIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondePressureRawStrings, false);
            RadiosondeGeopotAltitudeIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeGeopotAltitudeStrings, false);
            RadiosondeGeometricAltitudeIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeGeometricAltitudeStrings, false);

            GPSLatitudeIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSLatitudeStrings, false);
            GPSLongitudeIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSLongitudeStrings, false);
            GPSAltitudeIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSAltitudeStrings, false);
            GPSGeopotPressureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSGeopotPressureStrings, false);
            GPSGeopotPressureVariableGravityIndex = -1;
            GPSNumSatsIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSNumSatsStrings, false);
            GPSTimeIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSTimeStrings, false);

            GPSWindSpeedIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.WindSpeedStrings, false);
            GPSWindDirectionIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.WindDirectionStrings, false);
            GPSHeadingFromLaunchIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSHeadingFromLaunchStrings, false);
            GPSElevationAngleFromLaunchIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSElevationAngleFromLaunchStrings, false);
            GPSDistanceFromLaunchIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSDistanceFromLaunchStrings, false);
            GPSEastVelocityIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSEastVelocityStrings, false);
            GPSNorthVelocityIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSNorthVelocityStrings, false);
            GPSUpVelocityIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.GPSUpVelocityStrings, false);

            RadiosondeThetaIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.ThetaStrings, false);
            RadiosondeCorrTemperatureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeCorrTemperatureStrings, false);
            RadiosondeTemperatureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeTemperatureStrings);
            RadiosondeRawTemperatureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RawTemperatureStrings, false);
            RadiosondeHumidityIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeHumidityStrings);
            RadiosondeRawHumidityIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeRawHumidityStrings, false);
            RadiosondeFrostpointIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeFrostpointStrings, false);
            RadiosondeWaterVaporMixingRatioIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeWaterVaporMixingRatioStrings, false);
            RadiosondeTotalColumnWaterGasIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeTotalColumnWaterGasStrings, false);
            RadiosondeTotalColumnWaterLiquidIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeTotalColumnWaterLiquidStrings, false);

            RadiosondeInternalTemperatureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeInternalTemperatureStrings, false);
            RiseRateIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RiseRateStrings, false);
            RadiosondeBatteryVoltageIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeBatteryVoltageStrings, false);

            RadiosondePressureSensorTemperatureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondePressureSensorTemperatureStrings, false);
            RadiosondeHumiditySensorTemperatureIndex = HeaderDict.IndexOf(RadiosondeHeaderNames.RadiosondeHumiditySensorTemperatureStrings, false);

            // Signal strength is not looked up by header, so
            // CalculateSignalStrengthFromExpectedPackets adds its own column on first use.
            RadiosondeSignalStrengthIndex = -1;

            FirstTropopauseRowIndex = -1;
            SecondTropopauseRowIndex = -1;

            // Read in various header/description file things
            StationWindSpeed = DescriptionDict.ValueOf(RadiosondeDescriptionNames.StationWindSpeedStrings, false);
            StationWindDirection = DescriptionDict.ValueOf(RadiosondeDescriptionNames.StationWindDirectionStrings, false);

            BalloonFillGas = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonFillGasStrings, false);
            BalloonType = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonTypeStrings, false);
            BalloonWeight = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonWeightStrings, false);
            BalloonOtherWeightWhileFilling = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonOtherFillingWeightStrings, false);
            BalloonPayloadWeight = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonPayloadWeightStrings, false);
            BalloonPayoffWeight = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonPayoffWeightStrings, false);
            BalloonLiftPercentage = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonLiftPercentageStrings, false);
            BalloonUnwinderLength = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonUnwinderLengthStrings, false);
            BalloonParachuteType = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonParachuteTypeStrings, false);
            NotesAboutTheFlight = DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonNotesAboutTheFlightStrings, false);

            // De1 radiation correction is preferred.  Raw config seems variable, sometimes it is called Radiation_Correction and 
            // other times it is called Apply_radiation_correction, with the raw config one being a checkmark...  so if the checkbox
            // is set then don't apply the correction, if there is no value in the checkbox apply the correction, if the checkbox has a
            // value and the de1 field seems valid (i.e. has a number) then return without applying
            SolarRadiationTemperatureCorrectionApplied = true;
            // Cases: a de1 value of "no" gives false. An empty de1 value gives true when the raw
            // config field is empty and false when it holds anything. Any other de1 value keeps
            // true.
            var de1RadiationValue = dataSet.DescriptionDict.ValueOf(RadiosondeDescriptionNames.De1RadiationCorrectionStrings, false).ToLower().Trim();
            if (de1RadiationValue == "no")
            {
                SolarRadiationTemperatureCorrectionApplied = false;
            }
            else if (de1RadiationValue == "")
            {
                var rawConfigRadiationValue = dataSet.DescriptionDict.ValueOf(RadiosondeDescriptionNames.RawconfigApplyRadiationCorrectionStrings, false);
                if (rawConfigRadiationValue == "")
                    SolarRadiationTemperatureCorrectionApplied = true;
                else
                    SolarRadiationTemperatureCorrectionApplied = false;
            }

            // Humidity counts as already corrected only when the description says "yes", ignoring
            // case and surrounding spaces.
            var humCorString = dataSet.DescriptionDict.ValueOf(RadiosondeDescriptionNames.HumidityCorrectionStrings, false);
            if (humCorString.ToLower().Trim() == "yes")
                HumidityCorrectionApplied = true;
            else
                HumidityCorrectionApplied = false;

            // Manip list
            char[] seps = new char[] { ',' };
            // Comma-separated field names; empty entries are dropped and each name is trimmed
            // before being appended to the data set's list.
            var manipulatedDataFields = DescriptionDict.ValueOf(DescriptionNames.ManipulatedDataFieldsStrings, false).Split(seps, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < manipulatedDataFields.Length; i++)
                dataSet.ManipulatedFieldsList.Add(manipulatedDataFields[i].Trim());

            FlightNumber = DescriptionDict.ValueOf(DescriptionNames.FlightNumberStrings);

            RadiosondeNumber = DescriptionDict.ValueOf(RadiosondeDescriptionNames.RadiosondeNumberStrings, false);

            // An explicit type string wins; when it is empty, the type is derived from the
            // radiosonde serial number.
            var radiosondeType = DescriptionDict.ValueOf(RadiosondeDescriptionNames.RadiosondeTypeStrings, false).Trim();
            if (radiosondeType == "")
                RadiosondeType = ExtraCalculations.GetRadiosondeTypeFromSerialNumber(RadiosondeNumber);
            else
                RadiosondeType = ExtraCalculations.GetRadiosondeTypeFromString(radiosondeType);

            CurrentPressureOffset = DescriptionDict.DoubleValueOf(RadiosondeDescriptionNames.PressureSensorOffsetStrings, false);
            if (double.IsNaN(CurrentPressureOffset)) CurrentPressureOffset = 0;

            // Accepts "yes" or "true" in any case.
            var geometricPressureOffsetCorrectionApplied = DescriptionDict.ValueOf(RadiosondeDescriptionNames.GeometricPressureOffsetCorrectionAppliedStrings, false).ToLower().Trim();
            GeometricPressureOffsetCorrectionApplied = false;
            if (geometricPressureOffsetCorrectionApplied == "yes" || geometricPressureOffsetCorrectionApplied == "true") GeometricPressureOffsetCorrectionApplied = true;
            
            StationLocation = DescriptionDict.ValueOf(DescriptionNames.LocationStrings, false);

            StationLatitude = DescriptionDict.DoubleValueOf(DescriptionNames.StationLatitudeStrings);
            StationLongitude = DescriptionDict.DoubleValueOf(DescriptionNames.StationLongitudeStrings);

            // Out-of-range coordinates stop construction. A position of exactly 0,0 is only
            // reported.
            if (StationLatitude < -90 || StationLatitude > 90) throw new Exception("Invalid station latitude");
            if (StationLongitude < -180 || StationLongitude > 180) throw new Exception("Invalid station longitude");
            if (StationLatitude == 0 && StationLongitude == 0) ErrorStatusHandler.ReportStatusErrorMessage("Station lat and lon are both 0, probably a bad value");

            // First check De1 launch altitude, it can have a variable number of tokens in front so we need to handle that
            var de1_LaunchAltStr = DescriptionDict.ValueOf(DescriptionNames.De1LaunchAltitudeStrings, false);

            // The de1 launch altitude is in km and may end in "km", which is stripped before
            // parsing, so "1.609km" becomes 1.609. The suffix test is case-sensitive.
            if (de1_LaunchAltStr.EndsWith("km"))
                de1_LaunchAltStr = de1_LaunchAltStr.Substring(0, de1_LaunchAltStr.Length - 2);

            // A parse failure, or a value of magnitude 99999 or more, falls back to the raw config
            // field. That field is read in meters and divided by 1000, so 1609 becomes 1.609.
            var launchAlt = double.NaN;

            // If we parsed fine we have the altitude converted to a double
            if (double.TryParse(de1_LaunchAltStr, out launchAlt) && IsInRange(launchAlt))
            {

            }
            else
            {
                // If we get invalid station altitude out of de1, fallback to Raw Config, which can have the same problem as the De1, but it occurs less frequently.  
                // Once we get this value, we convert it to km instead of m
                launchAlt = DescriptionDict.DoubleValueOf(DescriptionNames.RawconfigLaunchAltitudeStrings, false) / 1000;
            }

            LaunchAltitude = launchAlt;

            // The limit of 100 is in km. NaN from both sources throws.
            if (double.IsNaN(LaunchAltitude)) throw new Exception("Could not determine a launch altitude");
            if (LaunchAltitude > 100) throw new Exception("The launch altitude is too high: " + LaunchAltitude);

            SurfacePressure = DescriptionDict.DoubleValueOf(DescriptionNames.SurfacePressureStrings, false);
            SurfaceTemperature = DescriptionDict.DoubleValueOf(DescriptionNames.SurfaceTemperatureStrings, false);

            // Surface temperature and humidity fall back to the first good radiosonde reading when
            // the description value is NaN or out of range.
            if (double.IsNaN(SurfaceTemperature) || !IsInRange(SurfaceTemperature))
                SurfaceTemperature = ExtraCalculations.FirstGoodValue(dataSet, 0, RadiosondeTemperatureIndex);

            SurfaceHumidity = DescriptionDict.DoubleValueOf(DescriptionNames.SurfaceHumidityStrings, false);

            if (double.IsNaN(SurfaceHumidity) || !IsInRange(SurfaceHumidity))
                SurfaceHumidity = ExtraCalculations.FirstGoodValue(dataSet, 0, RadiosondeHumidityIndex);

            IsTether = false;
            // The description sets tether status only for "true". InitialCalculations may still
            // set it on from the turn altitude.
            if (DescriptionDict.ValueOf(DescriptionNames.IsTetherStrings, false).ToLower() == "true") IsTether = true;

            GeopotAltitudeAnchoringMethod = "Unknown";
            GeopotPressureAnchoringMethod = "Unknown";

            // Check for missing radiosonde corr temperature column (earlier versions didnt have that column), if its missing just copy over the raw temp
            if (RadiosondeCorrTemperatureIndex < 0)
            {
                // When absent, the corrected temperature column is created from the plain
                // temperature column. Geopotential altitude, WVMR, theta, total column water and
                // tropopause calculations all read it.
                RadiosondeCorrTemperatureIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeCorrTemperatureStrings[0], "[deg C]", FlagType.RS_TEMP_FLAG);
                dataSet.CopyColumnData(RadiosondeCorrTemperatureIndex, RadiosondeTemperatureIndex);
            }

            // Determine pressure source
            if (PressureSourceType == PressureAltitudeSource.PressureSource.RADIOSONDE_PRESSURE)
            {
                // Save off the raw radiosonde pressure raw and offset it
                GetRadiosondePressureRawFromCorrected();

                // Set surface pressure (using what is in the file if there..., then falling back to the ground pressure)
                if (RadiosondePressureIndex >= 0)
                {
                    // Radiosonde pressure source: raw pressure is first rebuilt as corrected minus
                    // offset. Surface pressure then falls back to the first good radiosonde
                    // pressure when it is NaN, out of range or 0.
                    if (double.IsNaN(SurfacePressure) || !IsInRange(SurfacePressure) || SurfacePressure == 0) SurfacePressure = ExtraCalculations.FirstGoodValue(dataSet, 0, RadiosondePressureIndex);
                    PressureIndex = RadiosondePressureIndex;
                }
                else
                {
                    throw new Exception("No radiosonde pressure raw information found");
                }
            }
            else if (PressureSourceType == PressureAltitudeSource.PressureSource.GPS_GEOPOT_PRESSURE)
            {
                // GPS pressure source: surface pressure may come from an existing GPS geopotential
                // pressure column. It must be valid before integration, because it seeds the first
                // row.
                if (GPSGeopotPressureIndex >= 0 && (double.IsNaN(SurfacePressure) || !IsInRange(SurfacePressure) || SurfacePressure == 0)) 
                {
                    SurfacePressure = ExtraCalculations.FirstGoodValue(dataSet, 0, GPSGeopotPressureIndex);
                }

                // First check to see if we have gps information
                if (GPSAltitudeIndex >= 0)
                {
                    // If not, then see if we have a valid surface pressure for use as a seed, if not throw error

                    if (double.IsNaN(SurfacePressure) || !IsInRange(SurfacePressure) || SurfacePressure == 0) throw new Exception("No surface pressure description field found.  A surface pressure is needed for GPS geopot pressure calculation.  ");

                    // Calculate GPS geopot pressure and use that as the base pressure
                    CalculateGPSGeopotPressure();
                    // This check runs after the GPS calculation. A non-zero offset from the
                    // description throws, because offsets only apply to radiosonde pressure.
                    if (CurrentPressureOffset != 0) throw new Exception("No pressure offsets allowed for GPS pressure source");

                    PressureIndex = GPSGeopotPressureIndex;
                }
                else
                {
                    throw new Exception("No GPS altitude information found");
                }
            }

            // Determine altitude source
            if (AltitudeSourceType == PressureAltitudeSource.AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE)
            {
                // Fall back to the first geopot altitude in the file for the launch altitude
                if (RadiosondeGeopotAltitudeIndex >= 0 && (double.IsNaN(LaunchAltitude) || !IsInRange(LaunchAltitude)))
                {
                    LaunchAltitude = ExtraCalculations.FirstGoodValue(dataSet, 0, RadiosondeGeopotAltitudeIndex);
                }

                // First check to see if we have radiosonde information
                if (RadiosondePressureIndex >= 0)
                {
                    // Then see if we have a valid launch altitude for use as a seed, if not throw error
                    if (double.IsNaN(LaunchAltitude) || !IsInRange(LaunchAltitude)) throw new Exception("No surface/launch altitude description field found.  A surface/launch altitude is needed for radiosonde geopot altitude calculation.  ");

                    // Calculate radiosonde geopot altitude and use that as the base altitude
                    CalculateRadiosondeGeopotAltitude();
                    // The altitude is integrated from RadiosondePressureIndex, so a radiosonde
                    // pressure column is required here even when PressureSourceType is GPS.
                    AltitudeIndex = RadiosondeGeopotAltitudeIndex;
                }
                else
                {
                    throw new Exception("No radiosonde pressure information found (altitude source set to radiosonde)");
                }
            }
            else if (AltitudeSourceType == PressureAltitudeSource.AltitudeSource.GPS_ALTITUDE)
            {
                // First check to see if we have gps information
                if (GPSAltitudeIndex >= 0)
                {
                    // If there is no valid launch altitude, use the first GPS altitude
                    if (double.IsNaN(LaunchAltitude) || !IsInRange(LaunchAltitude)) LaunchAltitude = ExtraCalculations.FirstGoodValue(dataSet, 0, GPSAltitudeIndex);

                    // The GPS altitude source uses the GPS altitude column directly, with no
                    // integration.
                    AltitudeIndex = GPSAltitudeIndex;
                }
                else
                {
                    throw new Exception("No GPS altitude information found (altitude source set to GPS)");
                }
            }

            // When there is no raw humidity column and the file's humidity is uncorrected,
            // humidity is copied into a new raw column so a later RH correction has an input.
            if (RadiosondeRawHumidityIndex < 0 && !HumidityCorrectionApplied)
            {
                RadiosondeRawHumidityIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeRawHumidityStrings[0], "[%]", FlagType.RS_HUM_FLAG);
                dataSet.CopyColumnData(RadiosondeRawHumidityIndex, RadiosondeHumidityIndex);
            }
        }

        public override void InitialCalculations()
        {
            // The first turn index is needed because the GPS meters-to-km check reads GPS altitude
            // at TurnIndex; GPS pressure is recomputed if that rescale happens. The turn index is
            // found again after the corrections. The launch search then runs before the
            // geopotential altitude and GPS pressure steps, which reset their anchors at
            // LaunchIndex. A turn less than 4 km above launch sets IsTether, and nothing here
            // clears it.
            if (PressureIndex < 0 || AltitudeIndex < 0) throw new Exception("Invalid pressure/altitude indices for initial radiosonde calculations");

            // Find the turn index since we need it for lots of subsequent calcs below
            CalculateTurnIndex();

            // If GPS altitude seems to be in meters (should be kilometers), divide by 1000 to convert it before anything else
            if (CorrectGPSAltitudeMetersToKm())
            {
                // need to re-calc the pressure since one of its parents has changed and been corrected
                CalculateGPSGeopotPressure();
            }

            // Offset pressure (assuming we are using radiosonde pressure as a source, and if there is an offset of course)
            OffsetRadiosondePressure(CurrentPressureOffset);

            // Solar correct temperature (if desired)
            ApplyIMetSolarRadiationTemperatureCorrection();

            // Solar correct humidity (if desired)
            if (!ApplyRadiosondeRHCorrection())
            {
                // If not applied overwrite any possibly applied one from the file with the raw values
                if (RadiosondeRawHumidityIndex >= 0 && dataSet.CheckIfColumnHasData(RadiosondeRawHumidityIndex))
                {
                    // When the RH correction does not run, humidity is reset from raw humidity if
                    // that column has data, so a correction carried in from the file is dropped.
                    // The flag is cleared to match.
                    dataSet.CopyColumnData(RadiosondeHumidityIndex, RadiosondeRawHumidityIndex);
                    HumidityCorrectionApplied = false;
                }
                
            }

            // Recalculate turn index
            CalculateTurnIndex();

            // If our turn altitude is < 4 km.... then we are probably flying a tether sonde, set appropriately
            if (!double.IsNaN(dataSet[dataSet.TurnIndex][AltitudeIndex]) && dataSet[dataSet.TurnIndex][AltitudeIndex] - LaunchAltitude < 4) IsTether = true;


            // Determine launch index and set surface launch time
            CalculateLaunchIndexAndTime(false);

            // Determine if we are on descent and set the temperature to the ascent data interpolant if so
            UseAscentTemperatureOnDescent();

            // Calculate geopotential altitude
            CalculateRadiosondeGeopotAltitude();

            // GPS geopot pressure
            CalculateGPSGeopotPressure();

            // Calculate the radiosonde frostpoint temperature
            CalculateRadiosondeFrostpoint();

            // Calculate the water vapor mixing ratio
            CalculateRadiosondeWVMR();
            // Total column water follows WVMR, which follows UseAscentTemperatureOnDescent,
            // because it integrates WVMR and corrected temperature from launch to turn.
            CalculateRadiosondeTotalColumnWater();

            // Calculate the elapsed minutes
            CalculateElapsedTime();

            // Calculate potential temperature
            CalculateRadiosondeTheta();

            // Calculate radiosonde winds
            CalculateGPSWinds();

            // Calculate the azimuth/heading angles from launch using GPS lat/lon 
            CalculateGPSAnglesFromLaunch();

            // Calculate rise rate
            CalculateRiseRate();

            // Set tropopauses
            CalculateTropopauses();

            // Calculate signal strength
            CalculateSignalStrengthFromExpectedPackets();

            // Calculate average rise rates
            CalculateAverageRiseRates();
        }

        /// <summary>
        /// Reruns the chain after the working pressure or altitude column changed. It keeps the
        /// existing LaunchIndex, only refreshing LaunchDateTime from it. It does not recompute
        /// geopotential altitude or GPS geopotential pressure, so those columns are used as they
        /// stand.
        /// </summary>
        public override void RecalculateFromPressureOrAltitudeChange()
        {
            // Solar correct temperature (if desired)
            ApplyIMetSolarRadiationTemperatureCorrection();

            // Solar correct humidity (if desired)
            ApplyRadiosondeRHCorrection();

            // Recalculate turn index
            CalculateTurnIndex();

            // Determine and set surface launch time
            LaunchDateTime = dataSet[dataSet.LaunchIndex].DateTime;

            // Determine if we are on descent and set the temperature to the ascent data interpolant if so
            UseAscentTemperatureOnDescent();
            
            // Calculate the radiosonde frostpoint temperature
            CalculateRadiosondeFrostpoint();

            // Calculate the water vapor mixing ratio
            CalculateRadiosondeWVMR();
            // Same dependency as in InitialCalculations: WVMR must be current before total column
            // water integrates it.
            CalculateRadiosondeTotalColumnWater();

            // Calculate the elapsed minutes
            CalculateElapsedTime();

            // Calculate potential temperature
            CalculateRadiosondeTheta();

            // Calculate radiosonde winds
            CalculateGPSWinds();

            // Calculate the azimuth/heading angles from launch using GPS lat/lon 
            CalculateGPSAnglesFromLaunch();

            // Calculate rise rate
            CalculateRiseRate();

            // Set tropopauses
            CalculateTropopauses();

            // Calculate signal strength
            CalculateSignalStrengthFromExpectedPackets();

            // Calculate average rise rates
            CalculateAverageRiseRates();
        }

        public void StartNWSDownloading()
        {
            // Reads LaunchDateTime as it stands, so calling this before the launch calculation
            // uses whatever launch time was set earlier.
            NWSData = new NWSProfileDataSet(LaunchDateTime, StationLatitude, StationLongitude, setProgress);
        }

        #region Calculations

        /// <summary>
        /// Base for every per-row calculation. Calculate binds the target and its DataSet, runs
        /// Setup, then calls Iteration once per row in order from row 0, then Finish. A false Setup
        /// returns false with no rows touched and Finish skipped. Values kept in subclass fields
        /// carry from one row to the next within a pass.
        /// </summary>
        public abstract class AbstractCalculation
        {
            protected RadiosondeData radiosondeData;
            protected DataSet dataSet;

            protected abstract bool Setup();
            protected abstract void Iteration(int i, DataRow row);
            protected virtual void Finish() { }

            public bool Calculate(RadiosondeData radiosondeData)
            {
                this.radiosondeData = radiosondeData;
                this.dataSet = radiosondeData.DataSet;

                if (!Setup()) return false;

                for (int i = 0; i < dataSet.Count; i++)
                {
                    var row = dataSet[i];
                    Iteration(i, row);
                }

                Finish();
                return true;
            }
        }

        class OffsetPressureCalc : AbstractCalculation
        {
            /// <summary>
            /// Set by the two-argument Calculate before the base run, so Setup and Iteration see
            /// it.
            /// </summary>
            private double newPressureOffset;

            protected override bool Setup()
            {
                if (radiosondeData.PressureSourceType != PressureAltitudeSource.PressureSource.RADIOSONDE_PRESSURE)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Can't apply offset to non-radiosonde pressure source");
                    return false;
                }

                if (radiosondeData.RadiosondePressureRawIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No raw radiosonde pressure available for offsetting... consider reprocessing this flight to get the raw radiosonde pressure");
                    // A missing raw pressure column is escalated to ReportError only when a
                    // non-zero offset was requested.
                    if (newPressureOffset != 0.0) ErrorStatusHandler.ReportError("No raw radiosonde pressure", "Radiosonde raw pressure missing, cannot apply pressure offset");
                    return false;
                }

                if (double.IsNaN(newPressureOffset)) throw new Exception("Invalid pressure offset value");

                ErrorStatusHandler.ReportStatusMessage(string.Format("Offsetting raw pressure by {0:0.00} [mb]", newPressureOffset));

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var rawP = row[radiosondeData.RadiosondePressureRawIndex, false, true];

                // The offset applies to raw pressure, not to the current corrected value, so
                // repeated calls never accumulate. Raw 1000.0 with offset 0.5 always gives 1000.5.
                var cP = rawP + newPressureOffset;
                row[radiosondeData.RadiosondePressureIndex] = cP;

                // Flag non-positive pressures as bad but do not delete them
                if (cP <= 0.0) row.GoodRSPressFlag = false;
            }

            protected override void Finish()
            {
                // Stored only after every row has been offset, so CalculatePressureOffset can read
                // back the candidate it just applied.
                radiosondeData.CurrentPressureOffset = newPressureOffset;
            }

            public bool Calculate(RadiosondeData radiosondeData, double newPressureOffset)
            {
                this.newPressureOffset = newPressureOffset;

                return Calculate(radiosondeData);
            }
        }

        class GetRawRadiosondePressureFromCorrectedCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.PressureSourceType != PressureAltitudeSource.PressureSource.RADIOSONDE_PRESSURE)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Non-radiosonde pressure source, skipping radiosonde pressure raw calculation");
                    return false;
                }

                if (double.IsNaN(radiosondeData.CurrentPressureOffset)) throw new Exception("Invalid current pressure offset value");
                if (radiosondeData.RadiosondePressureIndex < 0) throw new Exception("No radiosonde pressure index for determining raw pressure");

                // Only do this if we haven't already done it (ex: both the FD and ED reader classes will call this method, but we only need to call it once)
                if (radiosondeData.RadiosondePressureRawIndex >= 0)
                {
                    // Test if the last calc result is the same as what is in the file, if it is we already did the work dont need to redo it
                    var lastGoodPressure = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondePressureIndex, FlagType.RS_PRESS_FLAG, out var goodPressureRow);
                    // Skip test: the first good corrected pressure minus the offset is compared
                    // with the saved raw value in the same row. Corrected 1002.3 with offset 0.5
                    // against a saved 1001.8 differs by 0, which is within 0.1 mb, so the column
                    // is left alone.
                    var savedP = dataSet[goodPressureRow][radiosondeData.RadiosondePressureRawIndex];

                    // If difference is < 0.1 mb, skip recalc
                    if (Math.Abs(lastGoodPressure - radiosondeData.CurrentPressureOffset - savedP) <= 0.1)
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("Raw radiosonde pressure already exists, no need to calculate again so skipping");
                        return false;
                    }
                    else
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("Radiosonde pressure raw exists but does not match corrected pressure minus offset... re-calculating");
                    }
                }
                else
                {
                    // A new raw column starts as NaN and is filled by Iteration as corrected
                    // pressure minus the current offset.
                    radiosondeData.RadiosondePressureRawIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondePressureRawStrings[0], "[mb]", FlagType.RS_PRESS_FLAG);
                }

                ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde pressure raw");

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                row[radiosondeData.RadiosondePressureRawIndex] = row[radiosondeData.RadiosondePressureIndex] - radiosondeData.CurrentPressureOffset;
            }
        }

        class RadiosondeGeopotAltitudeCalc : AbstractCalculation
        {
            /// <summary>
            /// Running anchors: each successful row's pressure, temperature, humidity and altitudes
            /// become the base for the next row. goodLatitude holds the last accepted GPS latitude.
            /// </summary>
            private double prevGeopotAlt, prevPressure, prevTemperature, prevHumidity, prevGeometricAlt, goodLatitude;

            protected override bool Setup()
            {
                if (radiosondeData.RadiosondePressureIndex < 0 || radiosondeData.RadiosondeCorrTemperatureIndex < 0 || radiosondeData.RadiosondeHumidityIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde pressure or corr temperature found for geopot altitude calculation");
                    return false;
                }

                if (double.IsNaN(radiosondeData.LaunchAltitude))
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Invalid launch altitude for calculating geopot altitude");
                    return false;
                }

                if (radiosondeData.RadiosondeGeopotAltitudeIndex < 0) radiosondeData.RadiosondeGeopotAltitudeIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeGeopotAltitudeStrings[0], "[km]");
                if (radiosondeData.RadiosondeGeometricAltitudeIndex < 0) radiosondeData.RadiosondeGeometricAltitudeIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeGeometricAltitudeStrings[0], "[km]");

                ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde geopotential altitude");

                // Calc this once outside of the loop
                UseSurfacePTUForAnchoring = false;
                // Surface anchoring is chosen when surface pressure exceeds the first good
                // radiosonde pressure by at least 1.2% of surface pressure. With surface 1000 mb
                // and first 985 mb the delta is 15 ≥ 12, so the surface PTU is used. With a first
                // pressure of 995 mb (delta 5), the first row is tied to the launch altitude
                // instead.
                if (!double.IsNaN(radiosondeData.SurfacePressure) && radiosondeData.SurfacePressure > 0)
                {
                    var pressureDeltaToFirst = radiosondeData.SurfacePressure - ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondePressureIndex, FlagType.RS_PRESS_FLAG);
                    var largePressureMagnitude = .012 * radiosondeData.SurfacePressure;

                    // Large diff, so use the launch pressure for anchor
                    if (pressureDeltaToFirst >= largePressureMagnitude)
                    {
                        UseSurfacePTUForAnchoring = true;
                    }
                }


                if (UseSurfacePTUForAnchoring)
                {
                    // Surface anchoring needs surface temperature and humidity. Without them the
                    // calculation stops and no row is recomputed.
                    if (double.IsNaN(radiosondeData.SurfaceTemperature) || double.IsNaN(radiosondeData.SurfaceHumidity))
                    {
                        ErrorStatusHandler.ReportError("Missing surface temp or hum for geopot", "Missing surface temp or hum for geopot altitude, needed since large pressure delta detected at launch.");
                        return false;
                    }

                    prevGeopotAlt = radiosondeData.LaunchAltitude;
                    prevPressure = radiosondeData.SurfacePressure;
                    prevTemperature = radiosondeData.SurfaceTemperature;
                    prevHumidity = radiosondeData.SurfaceHumidity;
                    prevGeometricAlt = prevGeopotAlt;
                    goodLatitude = radiosondeData.StationLatitude;
                    radiosondeData.GeopotAltitudeAnchoringMethod = "Surface Pressure Delta to First Row";
                }
                else
                {
                    prevGeopotAlt = radiosondeData.LaunchAltitude;
                    prevPressure = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondePressureIndex, FlagType.RS_PRESS_FLAG);
                    prevTemperature = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondeCorrTemperatureIndex, FlagType.RS_TEMP_FLAG);
                    prevHumidity = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondeHumidityIndex, FlagType.RS_HUM_FLAG);
                    prevGeometricAlt = prevGeopotAlt;
                    goodLatitude = radiosondeData.StationLatitude;

                    dataSet[0][radiosondeData.RadiosondeGeopotAltitudeIndex] = prevGeopotAlt;
                    dataSet[0][radiosondeData.RadiosondeGeometricAltitudeIndex] = prevGeometricAlt;

                    radiosondeData.GeopotAltitudeAnchoringMethod = "First Row Set to Launch Altitude";
                }

                



                if (double.IsNaN(prevGeopotAlt)) throw new Exception("No launch altitude available for radiosonde geopot altitude calculation");
                if (double.IsNaN(prevPressure)) throw new Exception("No starting pressure available for radiosonde geopot altitude calculation");
                if (double.IsNaN(prevTemperature)) throw new Exception("No starting temperature available for radiosonde geopot altitude calculation");
                if (double.IsNaN(prevHumidity)) throw new Exception("No starting humidity available for radiosonde geopot altitude calculation");

                

                return true;
            }

            /// <summary>
            /// Chosen once in Setup and reused at LaunchIndex to decide which anchor the
            /// integration restarts from.
            /// </summary>
            bool UseSurfacePTUForAnchoring = false;

            protected override void Iteration(int i, DataRow row)
            {
                // Each row starts as NaN and receives altitudes only when its inputs pass the
                // checks, so bad rows leave gaps without moving the anchors.
                row[radiosondeData.RadiosondeGeopotAltitudeIndex] = double.NaN;
                row[radiosondeData.RadiosondeGeometricAltitudeIndex] = double.NaN;

                var currentPressure = row[radiosondeData.RadiosondePressureIndex];
                // Without a raw pressure column, the corrected pressure stands in for the raw
                // positivity test.
                var currentRawPressure = radiosondeData.RadiosondePressureRawIndex >= 0 ? row[radiosondeData.RadiosondePressureRawIndex] : currentPressure;

                // First order fill
                var currentCorrTemp = row[radiosondeData.RadiosondeCorrTemperatureIndex];
                var currentHumidity = row[radiosondeData.RadiosondeHumidityIndex];

                // Missing temperature or humidity is filled from the previous anchor, so only
                // pressure problems break a row.
                if (double.IsNaN(currentCorrTemp)) currentCorrTemp = prevTemperature;
                if (double.IsNaN(currentHumidity)) currentHumidity = prevHumidity;

                // Set latitude: station == launch, if found and valid use NMEA GGA, else use station (already did it) 
                if (radiosondeData.GPSLatitudeIndex >= 0)
                {
                    var gpsLat = row[radiosondeData.GPSLatitudeIndex];
                    // Without a satellite-count column the count defaults to 6, so any non-NaN,
                    // non-zero GPS latitude is accepted. Otherwise more than 4 satellites are
                    // needed, and the last accepted latitude carries forward.
                    var numSats = radiosondeData.GPSNumSatsIndex < 0 ? 6 : row[radiosondeData.GPSNumSatsIndex];

                    if (!double.IsNaN(gpsLat) && !double.IsNaN(numSats) && numSats > 4)
                    {
                        if (gpsLat != 0)
                        {
                            goodLatitude = gpsLat;
                        }
                    }
                }


                if (!double.IsNaN(currentPressure) && currentPressure > 0.01  && currentRawPressure > 0.01 && !double.IsNaN(currentCorrTemp) && !double.IsNaN(currentHumidity))
                {
                    // Basic Checks
                    if (!(!double.IsNaN(currentPressure) && !double.IsNaN(currentCorrTemp)) || double.IsNaN(currentHumidity)) throw new Exception("Invalid current data while calculating radiosonde geopot altitude at time " + row.DateTime.ToLongTimeString());
                    if (!(!double.IsNaN(prevPressure) && !double.IsNaN(prevTemperature)) || double.IsNaN(prevHumidity)) throw new Exception("Invalid previous data while calculating radiosonde geopot altitude at time " + row.DateTime.ToLongTimeString());

                    // Launch conditions work off the launch altitude and PTU, so reset these here so first datapoint is correct
                    if (i == dataSet.LaunchIndex)
                    {
                        // At the launch row the anchors are reset, so rows before launch are
                        // computed but do not feed the flight integration. With first-row
                        // anchoring, the launch row's own PTU becomes the base.
                        if (UseSurfacePTUForAnchoring)
                        {
                            prevGeopotAlt = radiosondeData.LaunchAltitude;
                            prevGeometricAlt = prevGeopotAlt;
                            prevPressure = radiosondeData.SurfacePressure;
                            prevTemperature = radiosondeData.SurfaceTemperature;
                            prevHumidity = radiosondeData.SurfaceHumidity;
                        }
                        else
                        {
                            prevGeopotAlt = radiosondeData.LaunchAltitude;
                            prevGeometricAlt = prevGeopotAlt;
                            prevPressure = currentPressure; //Make sure presure anchor its on the good value since there might be bad rows in the data after valid data
                            prevTemperature = currentCorrTemp;
                            prevHumidity = currentHumidity;
                        }
                    }

                    // Altitudes are integrated in meters from the previous anchor and converted
                    // back to km. Geometric altitude also uses the current latitude.
                    var goePotAlt = ExtraCalculations.CalculateGeopotentialAltitude(currentPressure, prevPressure, currentCorrTemp, prevTemperature, currentHumidity, prevHumidity, prevGeopotAlt * 1000) / 1000;
                    var geoAlt = ExtraCalculations.CalculateGeometricAltitude(currentPressure, prevPressure, currentCorrTemp, prevTemperature, currentHumidity, prevHumidity, prevGeometricAlt * 1000, goodLatitude) / 1000;

                    // Anchors advance only when both results are numbers.
                    if (!double.IsNaN(goePotAlt) && !double.IsNaN(geoAlt))
                    {
                        row[radiosondeData.RadiosondeGeopotAltitudeIndex] = goePotAlt;
                        row[radiosondeData.RadiosondeGeometricAltitudeIndex] = geoAlt;

                        prevGeopotAlt = goePotAlt;
                        prevPressure = currentPressure;
                        prevTemperature = currentCorrTemp;
                        prevHumidity = currentHumidity;
                        prevGeometricAlt = geoAlt;
                    }

                    
                }
            }
        }

        class RadiosondeThetaCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.RadiosondeCorrTemperatureIndex < 0 || radiosondeData.PressureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Invalid radiosonde indices for calculation");
                    return false;
                }

                ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde potential temperature");

                if (radiosondeData.RadiosondeThetaIndex < 0) radiosondeData.RadiosondeThetaIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.ThetaStrings[0], "[K]");

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                row[radiosondeData.RadiosondeThetaIndex] = double.NaN;

                var pressure = row[radiosondeData.PressureIndex];

                if (pressure > 0)
                {
                    // Uses the working pressure and corrected temperature in kelvin, with exponent
                    // 2/7 relative to 1000 mb. For example, 0 °C at 500 mb gives 273.15 × 2^(2/7)
                    // ≈ 333.0 K. Rows with non-positive or NaN pressure stay NaN.
                    row[radiosondeData.RadiosondeThetaIndex] = (row[radiosondeData.RadiosondeCorrTemperatureIndex] + 273.15) * Math.Pow(1000 / pressure, 0.2857142857142857);
                }
            }
        }

        class ElapsedMinutesCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                // The launch index must point at a real row, because every row is timed from it.
                if (dataSet.LaunchIndex < 0 || dataSet.LaunchIndex >= dataSet.Count) throw new Exception("Invalid launch index when calculating elapsed minutes");

                if (radiosondeData.ElapsedMinutesIndex < 0) radiosondeData.ElapsedMinutesIndex = dataSet.AddColumn(double.NaN, HeaderNames.TimeElapsedMinutesStrings[0], "[min]");
                if (radiosondeData.ElapsedSecondsIndex < 0) radiosondeData.ElapsedSecondsIndex = dataSet.AddColumn(double.NaN, HeaderNames.TimeElapsedSecondsStrings[0], "[s]");

                ErrorStatusHandler.ReportStatusMessage("Calculating elapsed minutes");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // Rows before launch get negative values. A row 90 s after launch gets 1.5 min and
                // 90 s.
                var minutes = (row.DateTime - dataSet[dataSet.LaunchIndex].DateTime).TotalMinutes;
                row[radiosondeData.ElapsedMinutesIndex] = minutes;
                row[radiosondeData.ElapsedSecondsIndex] = minutes * 60;
            }
        }

        class GPSGeopotPressureCalc : AbstractCalculation
        {
            private bool UseStationAltitudeForAnchoring = false;

            protected override bool Setup()
            {
                if (double.IsNaN(radiosondeData.SurfacePressure))
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Surface pressure required for gps geopot pressure calculation");
                    return false;
                }

                if (radiosondeData.GPSAltitudeIndex < 0 || radiosondeData.RadiosondeCorrTemperatureIndex < 0 || radiosondeData.RadiosondeHumidityIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No GPS altitude or radiosonde corr temperature for GPS geopot pressure calculation");
                    return false;
                }


                // If the station altitude is close to what the first row is we have a small pressure difference at launch due to wind... 
                //      .xx km:      no wind = 0 levels 
                //      .xx km:       5 m/s = 1 good levels
                //      .xx km:      10 m/s = 2 good levels
                //      .xx km:      15 m/s = 2-3 good levels
                //      .xx km:      20 m/s = 3 good levels
                //      .xx km:      25 m/s = 4 good levels
                //			 Large:		 		 = 5+ levels
                UseStationAltitudeForAnchoring = false;
                // Station anchoring is used only when launch altitude lies between -0.5 and 10 km
                // and the first good GPS altitude is at least 0.050 km above it. Launch 1.600 km
                // with first GPS 1.680 km (diff 0.080) anchors at the station. A first GPS of
                // 1.620 km (diff 0.020), or one below launch, keeps first-row anchoring.
                if (!double.IsNaN(radiosondeData.LaunchAltitude) && radiosondeData.LaunchAltitude > -0.5 && radiosondeData.LaunchAltitude < 10)
                {
                    var gpsAltAtFirstRow = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.GPSAltitudeIndex, FlagType.NONE);

                    var stationToFirstRowAltDiff = gpsAltAtFirstRow - radiosondeData.LaunchAltitude;

                    if (stationToFirstRowAltDiff > 0)
                    {
                        var tinyAltitudeDiff = 0.050; // 2 - 3 GPGGA rows

                        // Not too big but not super tiny, seed with station altitude and surface PTU
                        if (stationToFirstRowAltDiff >= tinyAltitudeDiff) UseStationAltitudeForAnchoring = true;
                    }
                }

                // Default seeds: surface pressure at the first good GPS altitude, with the first
                // good corrected temperature and humidity and the station latitude.
                previousGeoPotPressure = radiosondeData.SurfacePressure;
                previousAltitude = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.GPSAltitudeIndex, FlagType.NONE);
                previousTemperature = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondeCorrTemperatureIndex, FlagType.NONE);
                previousHumidity = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondeHumidityIndex, FlagType.NONE);
                previousLatitude = radiosondeData.StationLatitude;
                radiosondeData.GeopotPressureAnchoringMethod = "First Row Set to Surface Pressure";

                if (UseStationAltitudeForAnchoring)
                {
                    if (double.IsNaN(radiosondeData.SurfaceTemperature) || double.IsNaN(radiosondeData.SurfaceHumidity))
                    {
                        ErrorStatusHandler.ReportError("Missing surface temp or hum for gps geopot press", "Missing surface temp or hum for gps geopot pressure, needed since large pressure delta detected at launch.");
                        return false;
                    }

                    previousAltitude = radiosondeData.LaunchAltitude;
                    previousTemperature = radiosondeData.SurfaceTemperature;
                    previousHumidity = radiosondeData.SurfaceHumidity;
                    radiosondeData.GeopotPressureAnchoringMethod = "Launch Altitude Delta to First Row";
                }

                // An existing GPS geopotential pressure column has its flag type set to NONE
                // before being overwritten.
                if (radiosondeData.GPSGeopotPressureIndex < 0) radiosondeData.GPSGeopotPressureIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.GPSGeopotPressureStrings[0], "[mb]");
                else dataSet.HeaderDict.SetHeaderFieldFlagType(radiosondeData.GPSGeopotPressureIndex, FlagType.NONE);

                ErrorStatusHandler.ReportStatusMessage("Calculating GPS geopotential pressure");

                return true;
            }

            /// <summary>
            /// Running anchors for the integration, advanced only by rows that produce a pressure.
            /// </summary>
            double previousGeoPotPressure, previousAltitude, previousTemperature, previousHumidity, previousLatitude;

            protected override void Iteration(int i, DataRow row)
            {
                row[radiosondeData.GPSGeopotPressureIndex] = double.NaN;

                var altitude = row[radiosondeData.GPSAltitudeIndex];
                var temperature = row[radiosondeData.RadiosondeCorrTemperatureIndex];
                var humidity = row[radiosondeData.RadiosondeHumidityIndex];


                // Latitude comes from GPS when that column exists. It falls back to the previous
                // accepted latitude when the value is NaN or the row reports 3 or fewer
                // satellites.
                var latitude = radiosondeData.StationLatitude;
                if (radiosondeData.GPSLatitudeIndex >= 0)
                {
                    latitude = row[radiosondeData.GPSLatitudeIndex];
                    if (double.IsNaN(latitude))
                        latitude = previousLatitude;

                    if (radiosondeData.GPSNumSatsIndex >= 0)
                    {
                        var numSats = row[radiosondeData.GPSNumSatsIndex];
                        if (numSats <= 3)
                        {
                            latitude = previousLatitude;
                        }
                    }
                }

                // The previous latitude starts as the station latitude, so this throws only when
                // that is NaN too.
                if (double.IsNaN(latitude)) throw new Exception("Invalid latitude when calculating geopot pressure at row " + i);


                // Small acquisition delay on PTU... use prev row PTU and rs alt to seed for one calc, then next row's published PTU will be correct so this is no longer needed.
                if (double.IsNaN(temperature))
                    temperature = previousTemperature;

                if (double.IsNaN(humidity))
                    humidity = previousHumidity;


                // Start calc only if we have a valid lock on send packets 5 + sats (6 for good lock)
                if (radiosondeData.GPSNumSatsIndex < 0 || row[radiosondeData.GPSNumSatsIndex] > 5)
                {
                    // Basic Checks
                    if (!double.IsNaN(altitude) && altitude > -0.5 && !double.IsNaN(temperature) && !double.IsNaN(humidity))
                    {
                        // A row is computed only with more than 5 satellites (when a count column
                        // exists) and a GPS altitude above -0.5 km. Other rows stay NaN and leave
                        // the anchors unchanged.
                        if (!(!double.IsNaN(previousAltitude) && !double.IsNaN(previousTemperature)) || double.IsNaN(previousHumidity)) throw new Exception("Invalid previous data while calculating gps geopot pressure at time " + row.DateTime.ToLongTimeString());

                        

                        // Specific problem: big pressure offsets in the beginning of the flight caused by station altitude, so first row may have a big pressure difference (Ex: PTU @ 1020 pressure at .344 m gives first
                        // a first row pressure of 1016 mb... which causes problems when surface pressure is used as a seed on PTU... and then the next row has a pressure of 1018.  This is a big in because of the pressure
                        // lapse rate)
                        // If wind is 0 at launch, then there is no noticable pressure deviation at first row, but 5 m/s and above produce a visible difference for that first row
                        // Workaround: If the pressure and PTU difference between the launch altitude is small, and first row GPS altitude is low, reset PTU and anchors to launch instead of first row
                        // to continue the calc (so the big perturbation doesnt switch the sign of the geo pressure difference version geo alt and throw off the entire rest of the calc)
                        if (i == dataSet.LaunchIndex)
                        {
                            // At launch, pressure resets to surface pressure at the row's own
                            // altitude and PTU. When station anchoring was chosen, the station
                            // altitude and surface PTU are used instead.
                            previousGeoPotPressure = radiosondeData.SurfacePressure;
                            previousAltitude = altitude;
                            previousTemperature = temperature;
                            previousHumidity = humidity;

                            if (UseStationAltitudeForAnchoring)
                            {
                                previousAltitude = radiosondeData.LaunchAltitude;
                                previousTemperature = radiosondeData.SurfaceTemperature;
                                previousHumidity = radiosondeData.SurfaceHumidity;
                            }
                        }

                        // Altitudes go in as meters. The new pressure becomes the next anchor only
                        // when it is a number.
                        var geoPotPress = ExtraCalculations.CalculateGeopotentialPressure(altitude * 1000, previousAltitude * 1000, temperature, previousTemperature, humidity, previousHumidity, previousGeoPotPressure, latitude);
                        if (!double.IsNaN(geoPotPress))
                        {
                            row[radiosondeData.GPSGeopotPressureIndex] = geoPotPress;

                            previousGeoPotPressure = geoPotPress;
                            previousAltitude = altitude;
                            previousTemperature = temperature;
                            previousHumidity = humidity;
                            previousLatitude = latitude;
                        }

                    }
                }
            }
        }

        class RadiosondeFrostpointCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.RadiosondeCorrTemperatureIndex < 0 || radiosondeData.RadiosondeHumidityIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde temperature or humidity for radiosonde frostpoint calculation");
                    return false;
                }

                ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde frostpoint temperature");

                if (radiosondeData.RadiosondeFrostpointIndex < 0) radiosondeData.RadiosondeFrostpointIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeFrostpointStrings[0], "[deg C]", FlagType.RS_HUM_FLAG);

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var rh = row[radiosondeData.RadiosondeHumidityIndex, false, true];

                row[radiosondeData.RadiosondeFrostpointIndex] = double.NaN;
                // Frostpoint is computed only for humidity above 1%. Drier rows and NaN humidity
                // stay NaN.
                if (rh > 1)
                {
                    row[radiosondeData.RadiosondeFrostpointIndex] = ExtraCalculations.CalculateFrostpoint(row[radiosondeData.RadiosondeCorrTemperatureIndex], rh);
                }
            }
        }

        class RadiosondeWVMRCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.RadiosondeHumidityIndex < 0 || radiosondeData.RadiosondeCorrTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No humidity or corr temperature available for radiosonde WVMR calculation");
                    return false;
                }

                if (radiosondeData.PressureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No pressure available for radiosonde WVMR calculation");
                    return false;
                }

                ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde WVMR");

                if (radiosondeData.RadiosondeWaterVaporMixingRatioIndex < 0) radiosondeData.RadiosondeWaterVaporMixingRatioIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeWaterVaporMixingRatioStrings[0], "[ppmv]", FlagType.RS_HUM_FLAG);

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // Calculate WVMR only for physical (above absolute zero) temperatures
                var Tkcurr = row[radiosondeData.RadiosondeCorrTemperatureIndex] + 273.15;
                // Temperatures at or below absolute zero give NaN, and so does NaN temperature,
                // since NaN > 0 is false.
                if (Tkcurr > 0)
                {
                    var calc_Psat = ExtraCalculations.VaporPressLiquid(row[radiosondeData.RadiosondeCorrTemperatureIndex]);
                    var calc_Pv = (row[radiosondeData.RadiosondeHumidityIndex, false, true] / 100) * calc_Psat;
                    // Mixing ratio is vapor pressure over the remaining dry pressure, times 10e5,
                    // which equals 1,000,000. With Pv 10 and pressure 1010 in the same units, that
                    // is 10/1000 × 1e6 = 10000 ppmv. RH is divided by 100 because it is stored as
                    // a percentage.
                    var wvmr = (calc_Pv / (row[radiosondeData.PressureIndex] - calc_Pv)) * 10e5;  //Convert to ppmv
                    row[radiosondeData.RadiosondeWaterVaporMixingRatioIndex] = wvmr;
                }
                else
                {
                    row[radiosondeData.RadiosondeWaterVaporMixingRatioIndex] = double.NaN;
                }
            }
        }

        class GPSWindsCalc : AbstractCalculation
        {
            WindCalculator windCalculator;

            protected override bool Setup()
            {
                // With the bypass setting on, no rows are touched, so any existing wind columns
                // keep their values.
                if (Properties.Settings.Default.bypassWindCalculations)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Wind calculation bypass enabled, skipping GPS wind calcs.");
                    return false;
                }

                if (radiosondeData.GPSLatitudeIndex < 0 || radiosondeData.GPSLongitudeIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Invalid GPS information for wind calculation");
                    return false;
                }

                if (double.IsNaN(radiosondeData.StationLatitude) || double.IsNaN(radiosondeData.StationLongitude))
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Invalid station latitude/longitude for GPS wind calculation");
                    return false;
                }

                // One calculator per pass, built from this RadiosondeData. It is driven by row
                // index, and its WindSpeed and WindDirection are copied into the row after each
                // call.
                windCalculator = new WindCalculator(radiosondeData);

                var ds = radiosondeData.DataSet;
                if (radiosondeData.GPSWindSpeedIndex < 0) radiosondeData.GPSWindSpeedIndex = ds.AddColumn(double.NaN, RadiosondeHeaderNames.WindSpeedStrings[0], "[m/s]", FlagType.GPS_FLAG);
                if (radiosondeData.GPSWindDirectionIndex < 0) radiosondeData.GPSWindDirectionIndex = ds.AddColumn(double.NaN, RadiosondeHeaderNames.WindDirectionStrings[0], "[deg]", FlagType.GPS_FLAG);

                ErrorStatusHandler.ReportStatusMessage("Calculating GPS Winds");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                row[radiosondeData.GPSWindSpeedIndex] = double.NaN;
                row[radiosondeData.GPSWindDirectionIndex] = double.NaN;

                windCalculator.CalculateWinds(i);

                row[radiosondeData.GPSWindSpeedIndex] = windCalculator.WindSpeed;
                row[radiosondeData.GPSWindDirectionIndex] = windCalculator.WindDirection;
            }

            protected override void Finish()
            {
            }
        }

        class RiseRateCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.AltitudeIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No altitude data available for rise rate calculation");
                    return false;
                }

                ErrorStatusHandler.ReportStatusMessage("Calculating rise rate");


                var ds = radiosondeData.DataSet;
                rowBuffer = new LinkedList<DataRow>();
                if (radiosondeData.RiseRateIndex < 0) radiosondeData.RiseRateIndex = ds.AddColumn(double.NaN, RadiosondeHeaderNames.RiseRateStrings[0], "[m/s]");

                return true;
            }
            /// <summary>
            /// Sliding window of up to the last 30 rows. Row 0 returns early, so it keeps whatever
            /// the column held (NaN if the column was just added).
            /// </summary>
            LinkedList<DataRow> rowBuffer;
            protected override void Iteration(int i, DataRow row)
            {
                rowBuffer.AddLast(row);

                if (rowBuffer.Count < 2) return;

                // Keep a window of the last 30 rows
                if (rowBuffer.Count > 30) rowBuffer.RemoveFirst();

                var timeDif = rowBuffer.Last.Value.DateTime - rowBuffer.First.Value.DateTime;
                var altDif = (rowBuffer.Last.Value[radiosondeData.AltitudeIndex] - rowBuffer.First.Value[radiosondeData.AltitudeIndex]) * 1000;
                // The rate is the altitude change in meters over the time between the oldest and
                // newest rows in the window. 1.000 km at t=0 and 1.145 km at t=29 s give 145/29 =
                // 5 m/s; descent gives negative rates.
                row[radiosondeData.RiseRateIndex] = altDif / timeDif.TotalSeconds;
            }
        }

        class RadiosondeRHCorrectionCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                // OTHER, IMET1 and UNKNOWN sonde types are skipped.
                if (radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.OTHER || radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET1 || radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.UNKNOWN)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("The RH correction is only being applied to the iMet-4 or iMet-54 (or newer sondes) for now, this seems to be an older radiosonde so skipping.");
                    return false;
                }

                if (radiosondeData.RadiosondeHumidityIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Missing radiosonde humidity column, RH correction impossible");
                    return false;
                }

                if (radiosondeData.RadiosondeCorrTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Missing corr temperature column, RH correction impossible");
                    return false;
                }

                if (radiosondeData.RadiosondeHumiditySensorTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Missing radiosonde humidity temperature column, RH correction impossible (typical with iMet-1 flights)");
                    return false;
                }


                // Humidity sensor temperature data is required
                if (!dataSet.CheckIfColumnHasData(radiosondeData.RadiosondeHumiditySensorTemperatureIndex))
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Radiosonde humidity sensor temperature column is present but empty, RH correction impossible");
                    return false;
                }


                // Some misgui files store the raw temperature in the humidity temperature column despite having no need for it
                var ds = dataSet;
                // Four rows are compared: first, second, middle and last. If the humidity sensor
                // temperature equals the raw temperature at all four, the column is treated as a
                // copy and the correction is skipped.
                if (radiosondeData.RadiosondeRawTemperatureIndex >= 0 &&
                   ds[0][radiosondeData.RadiosondeHumiditySensorTemperatureIndex] == ds[0][radiosondeData.RadiosondeRawTemperatureIndex] &&
                   ds[1][radiosondeData.RadiosondeHumiditySensorTemperatureIndex] == ds[1][radiosondeData.RadiosondeRawTemperatureIndex] &&
                   ds[ds.Count / 2][radiosondeData.RadiosondeHumiditySensorTemperatureIndex] == ds[ds.Count / 2][radiosondeData.RadiosondeRawTemperatureIndex] &&
                   ds[ds.Count - 1][radiosondeData.RadiosondeHumiditySensorTemperatureIndex] == ds[ds.Count - 1][radiosondeData.RadiosondeRawTemperatureIndex])
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Radiosonde humidity sensor temperature column is actually just a copy of the raw temperature, RH correction impossible");
                    return false;
                }

                // Make sure we get raw humidity, which is what we'll operate on
                if (radiosondeData.RadiosondeRawHumidityIndex >= 0)
                {
                    // If raw is all NaN
                    if (!dataSet.CheckIfColumnHasData(radiosondeData.RadiosondeRawHumidityIndex))
                    {
                        // If we think the sonde and the file has the correction applied there is a problem, we dont have the original raw humidty and cannot redo the correction.
                        if (radiosondeData.HumidityCorrectionApplied)
                        {
                            // Raw humidity is the correction input, so it must either hold data or
                            // be rebuilt from an uncorrected humidity column. When humidity is
                            // already corrected and raw is empty or absent, the correction cannot
                            // be redone.
                            ErrorStatusHandler.ReportStatusErrorMessage("Humidity correction already applied in file, and no raw humidity available (NaN column) for recalculation");
                            return false;
                        }

                        // Here we know humi correction is NOT applied, so it is OK to grab and save off the raw humidity
                        dataSet.CopyColumnData(radiosondeData.RadiosondeRawHumidityIndex, radiosondeData.RadiosondeHumidityIndex);

                    }
                }
                else
                {
                    if (radiosondeData.HumidityCorrectionApplied)
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("Humidity correction already applied in file, and no raw humidity available for recalculation");
                        return false;
                    }

                    // Here we know humi correction is NOT applied, so it is OK to grab and save off the raw humidity
                    radiosondeData.RadiosondeRawHumidityIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RadiosondeRawHumidityStrings[0], "[%]", FlagType.RS_HUM_FLAG);
                    dataSet.CopyColumnData(radiosondeData.RadiosondeRawHumidityIndex, radiosondeData.RadiosondeHumidityIndex);
                }

                // Set flag to false, it will need to be re-applied (it is probably already applied from the file, but we'll mark it not applied for consistency)
                radiosondeData.HumidityCorrectionApplied = false;

                ErrorStatusHandler.ReportStatusMessage("Calculating radiosonde humidity correction");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var raw = row[radiosondeData.RadiosondeRawHumidityIndex];
                var temp = row[radiosondeData.RadiosondeCorrTemperatureIndex];
                var tempSensor = row[radiosondeData.RadiosondeHumiditySensorTemperatureIndex]; //iMet-4 method

                row[radiosondeData.RadiosondeHumidityIndex] = double.NaN;

                if (!double.IsNaN(raw) && !double.IsNaN(tempSensor))
                {
                    // Raw RH is scaled by the ratio of saturation vapor pressure at the sensor
                    // temperature to that at air temperature; equal temperatures pass the raw
                    // value through unchanged. Rows with NaN raw humidity or sensor temperature
                    // end up NaN.
                    var corr = raw * ExtraCalculations.VaporPressLiquid(tempSensor) / ExtraCalculations.VaporPressLiquid(temp);

                    row[radiosondeData.RadiosondeHumidityIndex] = corr;
                }
            }

            protected override void Finish()
            {
                // The humidity is marked corrected only after the full pass has rewritten every
                // row.
                radiosondeData.HumidityCorrectionApplied = true;
            }
        }

        class IMetSolarRadiationTemperatureCorrectionCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.RadiosondeTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde temperature available to solar rad correct");
                    return false;
                }

                if (double.IsNaN(radiosondeData.StationLatitude) || double.IsNaN(radiosondeData.StationLongitude))
                {
                    ErrorStatusHandler.ReportError("Missing station lat/lon", "No station latitude/longitude found, required for solar rad temperature correction");
                    return false;
                }

                // Unlike the RH correction, iMet-1 sondes are included here.
                if (radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.OTHER || radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.UNKNOWN)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Can't solar rad correct non-imet radiosonde temperature");
                    return false;
                }

                // Need raw temp, which is what we'll operate on
                if (radiosondeData.RadiosondeRawTemperatureIndex >= 0)
                {
                    // If raw temp is all NaN (like in ED files) then need to copy over temperature *IF* there's actual data there to copy
                    if (double.IsNaN(dataSet[0][radiosondeData.RadiosondeRawTemperatureIndex]) && double.IsNaN(dataSet[1][radiosondeData.RadiosondeRawTemperatureIndex]) && double.IsNaN(dataSet[dataSet.Count / 2][radiosondeData.RadiosondeRawTemperatureIndex]) && double.IsNaN(dataSet[dataSet.Count - 1][radiosondeData.RadiosondeRawTemperatureIndex]))
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("Radiosonde raw temperature column is filled with NaN values");
                    }
                    else
                    {
                        // When the raw column holds data at the sampled rows (first, second,
                        // middle, last), raw values are copied back into temperature first. Each
                        // run therefore corrects from uncorrected input, and corrections never
                        // stack.
                        dataSet.CopyColumnData(radiosondeData.RadiosondeTemperatureIndex, radiosondeData.RadiosondeRawTemperatureIndex);
                    }
                }

                if (radiosondeData.RadiosondeRawTemperatureIndex < 0)
                {
                    if (radiosondeData.SolarRadiationTemperatureCorrectionApplied)
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("Solar rad corr already applied in file, and no raw temperature available for recalculation");
                        return false;
                    }

                    // Here we know temp correction is NOT applied, so it is OK to grab and save off the raw temperature
                    radiosondeData.RadiosondeRawTemperatureIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.RawTemperatureStrings[0], "[deg C]", FlagType.RS_TEMP_FLAG);
                    dataSet.CopyColumnData(radiosondeData.RadiosondeRawTemperatureIndex, radiosondeData.RadiosondeTemperatureIndex);
                }
                else // Raw temperature column exists, fill it only if it is empty
                {
                    // Here only the first, middle and last rows are sampled. An empty raw column
                    // is filled from temperature unless the file says the correction is already
                    // applied.
                    if (double.IsNaN(dataSet[0][radiosondeData.RadiosondeRawTemperatureIndex]) && double.IsNaN(dataSet[dataSet.Count / 2][radiosondeData.RadiosondeRawTemperatureIndex]) && double.IsNaN(dataSet[dataSet.Count - 1][radiosondeData.RadiosondeRawTemperatureIndex]))
                    {
                        if (radiosondeData.SolarRadiationTemperatureCorrectionApplied)
                        {
                            ErrorStatusHandler.ReportStatusErrorMessage("Solar rad corr already applied in file, and no raw temperature available for recalculation");
                            return false;
                        }

                        // Here we know temp correction is NOT applied, so it is OK to grab and save off the raw temperature
                        dataSet.CopyColumnData(radiosondeData.RadiosondeRawTemperatureIndex, radiosondeData.RadiosondeTemperatureIndex);
                    }
                }

                // Check to see if the de1 files has the flag disabled
                var rawResult = dataSet.DescriptionDict.ValueOf(RadiosondeDescriptionNames.RawconfigApplyRadiationCorrectionStrings, false);
                // This check comes after the columns are prepared. When the raw config disables
                // the correction, temperature has already been reset to raw values wherever raw
                // data existed.
                if (rawResult.ToLower().Trim() == "false")
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Solar radiation correction disabled in description file");
                    return false;
                }


                ErrorStatusHandler.ReportStatusMessage("Calculating iMet solar radiation temperature correction");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var currTempRawValHere = row[radiosondeData.RadiosondeRawTemperatureIndex];

                // Station for solar rad corr
                var currLatHere = radiosondeData.StationLatitude;
                var currLonHere = radiosondeData.StationLongitude;

                // Rows without raw temperature keep their current temperature.
                if (double.IsNaN(currTempRawValHere))
                {
                    return;
                }

                // If GPS is available and valid, update solar rad corr lat/lon with GPS lat/lon (GPGGA)
                if (radiosondeData.GPSLatitudeIndex >= 0 && radiosondeData.GPSLongitudeIndex >= 0)
                {
                    var gpsLat = row[radiosondeData.GPSLatitudeIndex];
                    var gpsLong = row[radiosondeData.GPSLongitudeIndex];
                    // GPS replaces the station position only with more than 4 satellites (6
                    // assumed without a count column) and non-zero latitude and longitude.
                    // Rejected rows use the station, not the last GPS fix.
                    var numSats = radiosondeData.GPSNumSatsIndex < 0 ? 6 : row[radiosondeData.GPSNumSatsIndex];

                    if (!double.IsNaN(gpsLat) && !double.IsNaN(gpsLong) && !double.IsNaN(numSats) && numSats > 4)
                    {
                        if (gpsLat != 0 && gpsLong != 0)
                        {
                            currLatHere = gpsLat;
                            currLonHere = gpsLong;
                        }
                    }
                }

                // The correction uses working altitude in meters, raw temperature, surface
                // temperature, position and time. The calculator is a static instance shared by
                // all RadiosondeData objects.
                var dblSolarRadCorrTemp = iMetSolarRadiationTemperatureCorrectionCalculator.GetSolarRadiationCorrectedTemperature(row[radiosondeData.AltitudeIndex] * 1000,
                                                     currTempRawValHere,
                                                     radiosondeData.SurfaceTemperature,
                                                     currLatHere, currLonHere, row.DateTime);

                row[radiosondeData.RadiosondeTemperatureIndex] = dblSolarRadCorrTemp;
            }

            protected override void Finish()
            {
                radiosondeData.SolarRadiationTemperatureCorrectionApplied = true;
            }
        }

        class TurnIndexCalc : AbstractCalculation
        {
            double maxAlt;

            protected override bool Setup()
            {
                // Starting at double.MinValue means the first valid row always becomes the
                // candidate.
                maxAlt = double.MinValue;

                ErrorStatusHandler.ReportStatusMessage("Calculating turn index");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var currentAlt = dataSet[i][radiosondeData.AltitudeIndex];
                // The turn is the row with the highest altitude between -1 and 50 km after
                // rounding to 4 decimals. The strict comparison keeps the earliest of equal
                // maxima: 30.12341 and then 30.12344 both round to 30.1234, so the first row
                // stays. If no row qualifies, TurnIndex is left unchanged.
                if (!double.IsNaN(currentAlt) && currentAlt > -1 && currentAlt < 50) // BEWARE: if doing a sounding above 50 km this will break.
                {
                    currentAlt = Math.Round(currentAlt, 4);

                    if (currentAlt > maxAlt)
                    {
                        maxAlt = currentAlt;
                        dataSet.TurnIndex = i;
                    }
                }
            }
        }

        class UseAscentTemperatureOnDescentCalc : AbstractCalculation
        {
            class LogPTempPair
            {
                public double logPressure, temperature;
            }
            /// <summary>
            /// Equality is on log pressure alone, so of several ascent rows with the same pressure,
            /// only the first one added keeps its temperature.
            /// </summary>
            private class LogPTempPairEqualityComparer : IEqualityComparer<LogPTempPair>
            {
                public int GetHashCode(LogPTempPair pair)
                {
                    return pair.logPressure.GetHashCode();
                }

                public bool Equals(LogPTempPair x, LogPTempPair y)
                {
                    return x.logPressure == y.logPressure;
                }
            }

            MathNet.Numerics.Interpolation.IInterpolation interpolationScheme;
            double highestAscentLogPressure, lowestAscentLogPressure;

            protected override bool Setup()
            {
                if (radiosondeData.RadiosondeCorrTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No storage for ascent temp on descent results");
                    return false;
                }

                if (radiosondeData.RadiosondeTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde temperature for using ascent temp on descent");
                    return false;
                }



                // Fill hashset with unique ascent log pressure/temperature pairs
                var comparer = new LogPTempPairEqualityComparer();
                var hashSet = new HashSet<LogPTempPair>(comparer);
                // Ascent pairs are taken from LaunchIndex through TurnIndex, skipping NaN pressure
                // or temperature. The plain temperature column is the source.
                for (int i = dataSet.LaunchIndex; i <= dataSet.TurnIndex; i++)
                {
                    var row = dataSet[i];

                    var P = row[radiosondeData.PressureIndex];
                    var temperature = row[radiosondeData.RadiosondeTemperatureIndex];

                    if (double.IsNaN(P) || double.IsNaN(temperature)) continue;

                    var pair = new LogPTempPair();
                    pair.logPressure = Math.Log(P);
                    pair.temperature = temperature;

                    hashSet.Add(pair);
                }


                // Sorted by ascending log pressure, so the first entry is the lowest pressure (the
                // top of the ascent) and the last is the highest pressure.
                var ascentList = hashSet.OrderBy(o => o.logPressure).ToList();

                var ascentLogPressures = ascentList.Select(o => o.logPressure).ToList();
                var ascentTemperatures = ascentList.Select(o => o.temperature).ToList();

                lowestAscentLogPressure = ascentLogPressures[0];
                highestAscentLogPressure = ascentLogPressures[ascentLogPressures.Count - 1];

                interpolationScheme = MathNet.Numerics.Interpolate.Linear(ascentLogPressures, ascentTemperatures);

                ErrorStatusHandler.ReportStatusMessage("Applying ascent temperature on descent");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // Descent rows get temperature interpolated linearly in log pressure from the
                // ascent, clamped at both ends. A 500 mb descent row between ascent 490 mb (-22
                // °C) and 510 mb (-20 °C) sits at fraction 0.505 in log pressure and gets about
                // -20.99 °C. Rows up to the turn simply copy their own temperature.
                if (i > dataSet.TurnIndex)
                {
                    var P = row[radiosondeData.PressureIndex];
                    if (double.IsNaN(P))
                        row[radiosondeData.RadiosondeCorrTemperatureIndex] = double.NaN;
                    // Outside the ascent range, clamp to the nearest ascent value
                    else if (Math.Log(P) > highestAscentLogPressure)
                    {
                        row[radiosondeData.RadiosondeCorrTemperatureIndex] = interpolationScheme.Interpolate(highestAscentLogPressure);
                    }
                    else if (Math.Log(P) < lowestAscentLogPressure)
                    {
                        row[radiosondeData.RadiosondeCorrTemperatureIndex] = interpolationScheme.Interpolate(lowestAscentLogPressure);
                    }
                    else
                    {
                        row[radiosondeData.RadiosondeCorrTemperatureIndex] = interpolationScheme.Interpolate(Math.Log(P));
                    }
                }
                else
                {
                    // Copy raw temperature value in ascent, this should not get overwritten since the numbers might be capable of being different (iMet applies a solar rad correction to temperature)
                    row[radiosondeData.RadiosondeCorrTemperatureIndex] = row[radiosondeData.RadiosondeTemperatureIndex];
                }
            }

            protected override void Finish()
            {
            }
        }

        class CalculateGPSAnglesFromLaunchCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.GPSAltitudeIndex < 0 || radiosondeData.GPSLatitudeIndex < 0 || radiosondeData.GPSLongitudeIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No GPS data for heading/elevation angle calculation");
                    return false;
                }

                if (radiosondeData.GPSHeadingFromLaunchIndex < 0)
                {
                    radiosondeData.GPSHeadingFromLaunchIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.GPSHeadingFromLaunchStrings[0], "[deg]", FlagType.GPS_FLAG);
                }

                if (radiosondeData.GPSElevationAngleFromLaunchIndex < 0)
                {
                    radiosondeData.GPSElevationAngleFromLaunchIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.GPSElevationAngleFromLaunchStrings[0], "[deg]", FlagType.GPS_FLAG);
                }

                if (radiosondeData.GPSDistanceFromLaunchIndex < 0)
                {
                    radiosondeData.GPSDistanceFromLaunchIndex = dataSet.AddColumn(double.NaN, RadiosondeHeaderNames.GPSDistanceFromLaunchStrings[0], "[km]", FlagType.GPS_FLAG);
                    
                }

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var altitude = row[radiosondeData.GPSAltitudeIndex];
                var latitude = row[radiosondeData.GPSLatitudeIndex];
                var longitude = row[radiosondeData.GPSLongitudeIndex];
                var numSats = row.GetValue(radiosondeData.GPSNumSatsIndex, true, false);

                if (!double.IsNaN(altitude) && !double.IsNaN(latitude) && !double.IsNaN(longitude))
                {
                    // A row is computed when all three GPS values are present and the satellite
                    // count is NaN or at least 6. Other rows keep their previous contents.
                    if (double.IsNaN(numSats) || numSats >= 6)
                    {

                        var heading = ExtraCalculations.BearingBetweenLatLonPoints(radiosondeData.StationLatitude, radiosondeData.StationLongitude, latitude, longitude);

                        var distance = ExtraCalculations.DistanceBetweenLatLonPoints(radiosondeData.StationLatitude, radiosondeData.StationLongitude, latitude, longitude);
                        var elevationAngle = 0.0;

                        if (distance != 0)
                        {
                            // Elevation uses GPS altitude above sea level, not above launch,
                            // against horizontal distance, both in km: 10 km up at 10 km distance
                            // gives 45°. At zero distance the angle is set to 0.
                            elevationAngle = ExtraCalculations.RadiansToDegrees(Math.Atan2(altitude, distance));
                        }



                        row[radiosondeData.GPSHeadingFromLaunchIndex] = heading;
                        row[radiosondeData.GPSElevationAngleFromLaunchIndex] = elevationAngle;
                        row[radiosondeData.GPSDistanceFromLaunchIndex] = distance;
                    }
                }
            }
        }

        class CorrectGPSAltitudeMetersToKmCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (radiosondeData.GPSAltitudeIndex <= 0) return false;

                // The GPS altitude at the current TurnIndex decides. Above 10 and below 150 it is
                // taken as km and left alone. At 150 or more it is treated as meters, so every
                // non-NaN row is divided by 1000 and 25000 becomes 25.
                var originalTurnAlt = dataSet[dataSet.TurnIndex][radiosondeData.GPSAltitudeIndex];
                if (double.IsNaN(originalTurnAlt) || originalTurnAlt <= 10)
                {
                    ErrorStatusHandler.ReportStatusMessage("Invalid or low GPS turn altitude for gps altitude m -> km correction");
                    return false;
                }

                if (originalTurnAlt < 150) {
                    ErrorStatusHandler.ReportStatusMessage("GPS altitude check OK");
                    return false;
                }

                ErrorStatusHandler.ReportStatusErrorMessage("GPS altitude seems to be in m instead of km... correcting");

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                var gpsAlt = row[radiosondeData.GPSAltitudeIndex, false, true];

                if (!double.IsNaN(gpsAlt))
                {
                    row[radiosondeData.GPSAltitudeIndex, false, true] = row[radiosondeData.GPSAltitudeIndex, false, true] / 1000;
                }
            }
        }
        
        #endregion
    }
}
