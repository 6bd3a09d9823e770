/*
 * Holds the hygrometer columns of a sounding's DataSet and derives from them frostpoint, water
 * vapor mixing ratio, relative humidity, geopotential and geometric altitude, condensate phase,
 * total column water, test point 2 and back-calculated PID gains. The constructor resolves each
 * column index from header names. It settles the hygrometer number, CFH flag and hardware version,
 * computes hygrometer altitude, and can redirect the radiosonde's pressure or altitude source to
 * hygrometer columns. Each derived quantity is a private AbstractCalculation subclass: Setup
 * checks inputs and adds missing columns, Iteration fills one row at a time, and Finish wraps up.
 * The subclasses share state only through the index properties, header-derived strings and DataSet
 * rows, so InitialCalculations runs them in dependency order and
 * RecalculateFromPressureOrAltitudeChange reruns only the pressure-dependent ones.
 */
using QuavedexLib;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels.HygrometerCalibration;
using SkySonde_Processor.DataModels.Names;
using SkySonde_Processor.Properties;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using static SkySonde_Processor.Controllers.AbstractController;
using static SkySonde_Processor.Controllers.HygrometerController;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// Per-flight state lives on the instance: the nested calculations read the index properties
    /// and, when they create a missing column, write the new index back. A later calculation then
    /// finds the column an earlier one added.
    /// </summary>
    public class HygrometerData : InstrumentData
    {
        /// <summary>
        /// The rows every calculation reads and writes; columns added by the calculations are
        /// appended here, except the PID columns, which CalculateHygrometerPIDGainsCalc adds to
        /// radiosondeData.DataSet.
        /// </summary>
        protected DataSet dataSet;

        public DataSet DataSet { get { return dataSet; } protected set { dataSet = value; } }
        /// <summary>
        /// Column lookups in the constructor go through this dictionary, so the index properties
        /// are only as current as the header was at construction.
        /// </summary>
        public HeaderDictionary HeaderDict { get { return dataSet.HeaderDict; } }
        public DescriptionDictionary DescriptionDict { get { return dataSet.DescriptionDict; } }

        /// <summary>
        /// Supplies the time, pressure, temperature, humidity, altitude and GPS indices the
        /// calculations read, and receives surface pressure, launch altitude and source index
        /// overrides from the constructor.
        /// </summary>
        protected RadiosondeData radiosondeData;

        #region Hygrometer Indices
        /// <summary>
        /// A negative value in any of these indices means the column is absent; every Setup tests
        /// for that before touching a row.
        /// </summary>
        public int TimeIndex { get; protected set; }
        public int FrostpointADCIndex { get; protected set; }
        public int FrostpointIndex { get; protected set; }
        public int FrostCoverageIndex { get; protected set; }
        public int FilteredFrostCoverageIndex { get; protected set; }
        public int FilteredFrostCoverageErrorIndex { get; protected set; }
        public int SunIndex { get; protected set; }
        public int OpticsBlockTemperatureIndex { get; protected set; }
        public int OpticsBlockTemperatureADCIndex { get; protected set; }
        public int OpticsHeaterPWMIndex { get; protected set; }
        public int MirrorHeatIndex { get; protected set; }
        public int AVRAverageFrostpointIndex { get; protected set; }
        public int TP2Index { get; protected set; }
        public int WaterVaporMixingRatioIndex { get; protected set; }
        public int RelativeHumidityIndex { get; protected set; }
        public int RelativeHumidityOverIceIndex { get; protected set; }
        public int CondensateIndex { get; protected set; }
        public int HygrometerPressureIndex { get; protected set; }
        public int HygrometerPressureSensorTemperatureIndex { get; protected set; }
        public int HygrometerBatteryVoltageIndex { get; protected set; }
        public int HygrometerGeopotAltitudeIndex { get; protected set; }
        public int HygrometerGeometricAltitudeIndex { get; protected set; }
        public int TotalColumnWaterLiquidIndex { get; protected set; }
        public int TotalColumnWaterGasIndex { get; protected set; }
        public int PGainIndex { get; protected set; }
        public int IGainIndex { get; protected set; }
        public int DGainIndex { get; protected set; }
        public int GainDivisionValueIndex { get; protected set; }
        public int ProportionalValueIndex { get; protected set; }
        public int IntegralValueIndex { get; protected set; }
        public int DifferentialValueIndex { get; protected set; }
        public int SimulatedMirrorHeatIndex { get; protected set; }
        public int ProportionalValueTxIndex { get; protected set; }
        public int IntegralValueTxIndex { get; protected set; }
        public int DifferentialValueTxIndex { get; protected set; }
        public int PGainTxIndex { get; protected set; }
        public int IGainTxIndex { get; protected set; }
        public int DGainTxIndex { get; protected set; }
        #endregion

        /// <summary>
        /// Holds the description value, one of the two guessed version strings, or an empty string;
        /// the frostpoint and TP2 calculations branch on these exact strings.
        /// </summary>
        public string HygrometerHardwareVersion { get; protected set; }
        public ThermistorCalibrations.Calibration HygroThermistorCalibration { get; protected set; }

        /// <summary>
        /// Starts as the description value. Frostpoint recalculation sets it to "No" or an
        /// "Unneeded..." text, and the correction's Finish sets "Yes"; the correction's Setup reads
        /// it to decide whether to run, so it must not be null when that Setup runs.
        /// </summary>
        public string LowTemperatureFrostpointCorrection { get; protected set; }
        /// <summary>
        /// True when the hygrometer number contains an "l"; this disables frostpoint recalculation
        /// and the low-temperature correction and moves the condensate phase threshold.
        /// </summary>
        public bool IsCFH { get; protected set; }
        /// <summary>
        /// Set by the geopotential altitude Setup to a text naming which anchoring branch it chose;
        /// it stays null if that Setup returns early.
        /// </summary>
        public string GeopotAltitudeAnchoringMethod { get; protected set; }

        public double TotalColumnWaterLiquid
        {
            get
            {
                // Throws rather than returning NaN, so a caller can tell a missing column from a
                // column with no good values.
                if (TotalColumnWaterLiquidIndex < 0)
                {
                    throw new Exception("Invalid total column water liquid index for total column retrieval");
                }

                // The accumulation stops growing after the turn row, so the first good value from
                // TurnIndex onward is the final column total.
                return ExtraCalculations.FirstGoodValue(dataSet, dataSet.TurnIndex, TotalColumnWaterLiquidIndex, false);
            }
        }

        public double TotalColumnWaterGas
        {
            get
            {
                if (TotalColumnWaterGasIndex < 0)
                {
                    throw new Exception("Invalid total column water gas index for total column retrieval");
                }

                // Same lookup as the liquid column, against the gas column.
                return ExtraCalculations.FirstGoodValue(dataSet, dataSet.TurnIndex, TotalColumnWaterGasIndex, false);
            }
        }

        /// <summary>
        /// These stay null until assigned: InitialCalculations sets the monthly mean and
        /// climatology sets, StartMLSDownloading sets the other two.
        /// </summary>
        protected SatelliteWaterDataSet mlsDataSet = null;
        protected SatelliteWaterDataSet mlsNRTDataSet = null;
        protected SatelliteWaterDataSet mlsMonthlyMeanDataSet = null;
        protected SatelliteWaterDataSet mlsClimatologyDataSet = null;
        public SatelliteWaterDataSet MLSDataSet { get { return mlsDataSet; } set { mlsDataSet = value; } }
        public SatelliteWaterDataSet MLSNRTDataSet { get { return mlsNRTDataSet; } set { mlsNRTDataSet = value; } }
        public SatelliteWaterDataSet MLSMonthlyMeanDataSet { get { return mlsMonthlyMeanDataSet; } set { mlsMonthlyMeanDataSet = value; } }
        public SatelliteWaterDataSet MLSClimatologyDataSet { get { return mlsClimatologyDataSet; } set { mlsClimatologyDataSet = value; } }

        /// <summary>
        /// Passed unchanged to every SatelliteWaterDataSet this class creates.
        /// </summary>
        private SetProgressDelegate setProgress;

        /// <summary>
        /// The order below matters: indices first, then hygrometer number and hardware version,
        /// then calibration lookup, then geopotential altitude, and only then any switch of the
        /// radiosonde's pressure or altitude source.
        /// </summary>
        public HygrometerData(DataSet dataSet, RadiosondeData radiosondeData, ThermistorCalibrations thermistorCalibrations,
            SetProgressDelegate setProgress)
        {
            this.dataSet = dataSet;
            this.radiosondeData = radiosondeData;
            this.setProgress = setProgress;

            // Time is taken from the radiosonde's elapsed-minutes column rather than looked up in
            // the hygrometer header.
            TimeIndex = radiosondeData.ElapsedMinutesIndex;
            // Each index is found by trying the list of accepted header spellings; an absent
            // column yields a negative index that later Setup methods test.
            FrostpointIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerFrostpointStrings, false);
            FrostpointADCIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerFrostpointADCStrings, false);
            FrostCoverageIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerFrostCoverageStrings, false);
            FilteredFrostCoverageIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerFilteredFrostCoverageStrings, false);
            FilteredFrostCoverageErrorIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerFilteredFrostCoverageErrorStrings, false);
            SunIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerAmbientSunlightStrings, false);
            OpticsBlockTemperatureIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerOpticsTemperatureStrings, false);
            OpticsBlockTemperatureADCIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerOpticsTemperatureADCStrings, false);
            OpticsHeaterPWMIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerOpticsHeaterStrings, false);
            MirrorHeatIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerMirrorHeaterStrings, false);
            AVRAverageFrostpointIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerAVRAverageFrostpointStrings, false);
            TP2Index = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerTP2Strings, false);
            WaterVaporMixingRatioIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerWaterVaporMixingRatioStrings, false);
            RelativeHumidityIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerRelativeHumidityStrings, false);
            RelativeHumidityOverIceIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerRelativeHumidityOverIceStrings, false);
            CondensateIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerCondensateStrings, false);
            HygrometerPressureIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerPressureStrings, false);
            HygrometerPressureSensorTemperatureIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerPressureSensorTemperatureStrings, false);
            HygrometerBatteryVoltageIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerBatteryVoltageStrings, false);
            HygrometerGeopotAltitudeIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerGeopotAltitudeStrings, false);
            HygrometerGeometricAltitudeIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerGeometricAltitudeStrings, false);
            TotalColumnWaterLiquidIndex = HeaderDict.IndexOf(HygrometerHeaderNames.TotalColumnWaterLiquidStrings, false);
            TotalColumnWaterGasIndex = HeaderDict.IndexOf(HygrometerHeaderNames.TotalColumnWaterGasStrings, false);
            PGainIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerPGainStrings, false);
            IGainIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerIGainStrings, false);
            DGainIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerDGainStrings, false);
            GainDivisionValueIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerGainDivisionValueStrings, false);
            ProportionalValueIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerProportionalValueStrings, false);
            IntegralValueIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerIntegralValueStrings, false);
            DifferentialValueIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerDifferentialValueStrings, false);
            ProportionalValueTxIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerProportionalValueTxStrings, false);
            IntegralValueTxIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerIntegralValueTxStrings, false);
            DifferentialValueTxIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerDifferentialValueTxStrings, false);
            PGainTxIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerPGainTxStrings, false);
            IGainTxIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerIGainTxStrings, false);
            DGainTxIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerDGainTxStrings, false);
            SimulatedMirrorHeatIndex = HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerSimulatedMirrorHeatStrings, false);

            // Trimmed so the pattern test below and the calibration lookup are not thrown off by
            // surrounding whitespace.
            string hygroNumber = DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerNumberStrings, false).Trim();
            if (Regex.IsMatch(hygroNumber, @"^\d{3}[A-Za-z]?$")) //pad 3-digit numbers with a leading zero
            {
                // For example "123" becomes "0123" and "123A" becomes "0123A"; four-digit numbers
                // and other forms are kept as they are, so the calibration lookup below sees one
                // consistent form.
                hygroNumber = "0" + hygroNumber;
            }

            IsCFH = false; //default to no
            // The test is case-insensitive because of ToLower, so "L" anywhere in the number also
            // marks the instrument as CFH.
            if (hygroNumber.ToLower().Contains('l')) IsCFH = true;

            HygrometerHardwareVersion = DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerHardwareVersionStrings, false);

            // The guess below runs only when the description has no version; a version present in
            // the description is used as written.
            if (HygrometerHardwareVersion == "") //could not find it
            {
                if (FrostCoverageIndex >= 0) //only check to declare version if it exists (it doesn't exist when in optics detector mode only)
                {
                    //try to guess hardware version by looking at the column values. early engineering flights stored ADC values, production ones stored resistance values (much larger than 2 bytes)
                    double val = ExtraCalculations.FirstGoodValue(dataSet, 0, this.FrostCoverageIndex, true);
                    // A first good frost coverage value above 65536 cannot fit in two bytes and is
                    // taken as MSP430; NaN, the standard error value, and anything up to 65536
                    // give AVR. With no frost coverage column the version stays empty, and
                    // frostpoint recalculation then throws.
                    if (!double.IsNaN(val) && val != FileHelper.STANDARD_ERROR_VALUE && val > 65536) HygrometerHardwareVersion = "HYGRO_2018_MSP430";
                    else HygrometerHardwareVersion = "HYGRO_2010_AVR";
                }
            }

            // Uses the padded number. The result may be null, which the frostpoint Setup reports
            // instead of failing.
            HygroThermistorCalibration = thermistorCalibrations.GetCalibration(hygroNumber);

            // May be empty; only "yes"/"true" and texts containing "unneeded" change what the
            // correction's Setup does.
            LowTemperatureFrostpointCorrection = DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerLowTempCorrectionStrings, false);

            //get geopot altitude before pressure/alt conversion occurs
            CalculateHygrometerGeopotAltitude(); 

            // This runs after the geopotential altitude calculation, which reads the hygrometer
            // pressure column directly and the radiosonde's launch altitude as they were before
            // any switch; pointing PressureIndex here affects only later calculations.
            if (radiosondeData.PressureSourceType == PressureAltitudeSource.PressureSource.HYGROMETER_INTERSEMA_PRESSURE)
            {
                if (HygrometerPressureIndex >= 0)
                {
                    // Surface pressure is replaced when it is NaN, outside the radiosonde's valid
                    // range, or exactly 0, so the pressure profile and its anchor come from the
                    // same sensor.
                    if (double.IsNaN(radiosondeData.SurfacePressure) || !radiosondeData.IsInRange(radiosondeData.SurfacePressure) || radiosondeData.SurfacePressure == 0)
                        radiosondeData.SurfacePressure = FirstGoodHygroValue(HygrometerPressureIndex); //use first good hygro pressure for surface pressure, since we're anchoring to that
                    // From here on, WVMR and total column water read hygrometer pressure through
                    // radiosondeData.PressureIndex.
                    radiosondeData.PressureIndex = HygrometerPressureIndex;
                }
                else throw new Exception("No hygrometer pressure found, despite being selected as pressure source");
            }

            // Same pattern for altitude, except a launch altitude of exactly 0 is kept, because
            // only NaN and out-of-range values are replaced.
            if (radiosondeData.AltitudeSourceType == PressureAltitudeSource.AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE)
            {
                if (HygrometerGeopotAltitudeIndex >= 0)
                {
                    if (double.IsNaN(radiosondeData.LaunchAltitude) || !radiosondeData.IsInRange(radiosondeData.LaunchAltitude)) radiosondeData.LaunchAltitude =
                        FirstGoodHygroValue(HygrometerGeopotAltitudeIndex); //use first good hygro value for launch alt, since we're anchoring to that
                    // Total column water and SetCondensate read altitude through
                    // radiosondeData.AltitudeIndex, so they use the hygrometer geopotential column
                    // after this assignment.
                    radiosondeData.AltitudeIndex = HygrometerGeopotAltitudeIndex;
                }
                else throw new Exception("No hygrometer geopot alt found, despite being selected as alt source");
            }
        }

        /// <summary>
        /// Returns the first value in the given column from a row with GoodHygroFlag set whose
        /// value passes the radiosonde's range check, or NaN when no row qualifies.
        /// </summary>
        protected double FirstGoodHygroValue(int fieldIndex)
        {
            // The bound is the width of the first row, so an index is rejected only if row 0 lacks
            // that column.
            if (fieldIndex < 0 || fieldIndex >= dataSet[0].Size()) return double.NaN;

            for (int i = 0; i < dataSet.Size(); i++)
            {
                DataRow row = dataSet[i];
                // Both conditions must hold; a good row with an out-of-range value is skipped and
                // the scan continues.
                if (row.GoodHygroFlag && radiosondeData.IsInRange(row[fieldIndex]))
                {
                    return row[fieldIndex];
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// Each wrapper builds a new calculation object, so per-run state such as the geopotential
        /// anchors or the PID integral starts fresh. The result is false when Setup declined and
        /// true once every row has been processed.
        /// </summary>
        public bool CalculateHygrometerFrostpointTemperature()
        {
            return new HygrometerFrostpointTemperatureCalc().Calculate(radiosondeData, this);
        }

        public bool ApplyLowTemperatureFPTCorrectionIfNeeded()
        {
            return new LowTemperatureFPTCorrectionCalc().Calculate(radiosondeData, this);
        }

        public bool CalculateHygrometerWaterVaporMixingRatio()
        {
            return new HygrometerWaterVaporMixingRatioCalc().Calculate(radiosondeData, this);
        }

        public bool CalculateHygrometerRelativeHumidity()
        {
            return new HygrometerRelativeHumidityCalc().Calculate(radiosondeData, this);
        }

        public bool CalculateHygrometerGeopotAltitude()
        {
            return new HygrometerGeopotAltitudeCalc().Calculate(radiosondeData, this);
        }

        public bool CalculateHygrometerTotalColumnWater()
        {
            return new HygrometerTotalColumnWaterCalc().Calculate(radiosondeData, this);
        }

        public bool InitializeCondensate()
        {
            return new InitializeCondensateCalc().Calculate(radiosondeData, this);
        }

        /// <summary>
        /// The phase boundary is found from the given altitude and frostpoint pair; see
        /// SetCondensateCalc for how the matching row is chosen.
        /// </summary>
        public bool SetCondensate(double altitude, double frostpoint)
        {
            return new SetCondensateCalc().Calculate(radiosondeData, this, altitude, frostpoint);
        }

        public bool CalculateHygrometerTestPoint2()
        {
            return new CalculateHygrometerTestPoint2Calc().Calculate(radiosondeData, this);
        }

        public bool CalculateHygrometerPIDGains()
        {
            return new CalculateHygrometerPIDGainsCalc().Calculate(radiosondeData, this);
        }

        /// <summary>
        /// Return values are ignored, so a step whose Setup declines simply leaves its columns
        /// unchanged and the next step runs on whatever data exists.
        /// </summary>
        public override void InitialCalculations()
        {
            // TP2 needs only filtered frost coverage and the hardware version, so its position in
            // the sequence is free.
            CalculateHygrometerTestPoint2();
            CalculateHygrometerFrostpointTemperature();
            // Must follow frostpoint recalculation, whose Finish sets
            // LowTemperatureFrostpointCorrection to the text this step's Setup checks.
            ApplyLowTemperatureFPTCorrectionIfNeeded();
            // Must precede WVMR and RH, which throw on any condensate value other than 1 or 2 and
            // decline to run without a condensate column.
            InitializeCondensate();
            CalculateHygrometerWaterVaporMixingRatio();
            CalculateHygrometerRelativeHumidity();
            // Total column water integrates the WVMR column, so it has to run after the mixing
            // ratio step.
            CalculateHygrometerTotalColumnWater();
            // These two data sets are built at once from launch time; the per-location MLS sets
            // are built only by StartMLSDownloading.
            mlsMonthlyMeanDataSet = new SatelliteWaterDataSet(radiosondeData.LaunchDateTime, radiosondeData, this, MLSSatelliteWVMRPlotType.MONTHLY_MEAN, setProgress);
            mlsClimatologyDataSet = new SatelliteWaterDataSet(radiosondeData.LaunchDateTime, radiosondeData, this, MLSSatelliteWVMRPlotType.CLIMATOLOGY, setProgress);
        }

        /// <summary>
        /// Builds the location-based MLS set, and the near-real-time set too only when the user
        /// setting allows it.
        /// </summary>
        public void StartMLSDownloading()
        {
            mlsDataSet = new SatelliteWaterDataSet(radiosondeData.LaunchDateTime, radiosondeData.StationLatitude, radiosondeData.StationLongitude, radiosondeData, this, false, setProgress);
            if (Settings.Default.downloadNearRealTimeMLSData)
                mlsNRTDataSet = new SatelliteWaterDataSet(radiosondeData.LaunchDateTime, radiosondeData.StationLatitude, radiosondeData.StationLongitude, radiosondeData, this, true, setProgress);
        }

        /// <summary>
        /// Frostpoint, condensate and altitude are not recomputed, because they do not depend on
        /// the chosen pressure or altitude source.
        /// </summary>
        public override void RecalculateFromPressureOrAltitudeChange()
        {
            CalculateHygrometerWaterVaporMixingRatio(); //depends on pressure
            CalculateHygrometerRelativeHumidity(); //depends on pressure
            CalculateHygrometerTotalColumnWater(); //depends on temp/pressure
        }

        /// <summary>
        /// Template for a one-pass row calculation. Setup validates and prepares columns, Iteration
        /// fills one row, and Finish runs once after the last row. Subclasses keep any running
        /// state in their own fields between Iteration calls.
        /// </summary>
        private abstract class AbstractCalculation
        {
            protected RadiosondeData radiosondeData = null;
            protected HygrometerData hygrometerData = null;
            protected DataSet dataSet = null;

            protected abstract bool Setup();
            protected abstract void Iteration(int i, DataRow row);
            protected virtual void Finish() { }

            /// <summary>
            /// Stores the context first, so Setup, Iteration and Finish can all read
            /// radiosondeData, hygrometerData and dataSet.
            /// </summary>
            public bool Calculate(RadiosondeData radiosondeData, HygrometerData hygrometerData)
            {
                this.radiosondeData = radiosondeData;
                this.hygrometerData = hygrometerData;
                this.dataSet = hygrometerData.DataSet; //store this for convenience/brevity

                // A false Setup skips both the row loop and Finish, so nothing in the DataSet
                // changes.
                if (!Setup()) return false;

                // Rows are visited in index order; the geopotential, total column, condensate and
                // PID calculations depend on this because they carry values from one row to the
                // next.
                for (int i = 0; i < dataSet.Count; i++)
                {
                    DataRow row = dataSet[i];
                    Iteration(i, row);
                }

                Finish();

                return true;
            }
        }

        /// <summary>
        /// Converts raw frostpoint ADC counts to temperature through a resistance formula chosen by
        /// hardware version and the thermistor calibration.
        /// </summary>
        private class HygrometerFrostpointTemperatureCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                // Without ADC data the existing frostpoint column, if any, is left as read from
                // the file.
                if (hygrometerData.FrostpointADCIndex < 0)
                {
                    if (hygrometerData.FrostpointIndex < 0)
                    {
                        ErrorStatusHandler.ReportError("No hygrometer frostpoint data found", "No hygrometer frostpoint column available for calculations, check naming in file");
                    }
                    else
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("No frostpoint ADC field available for frostpoint temperature calculation, using existing fpt data");
                    }
                    return false;
                }

                if (hygrometerData.HygroThermistorCalibration == null)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No hygrometer calibration class available for frostpoint temperature calculation");
                    return false;
                }

                if (!hygrometerData.HygroThermistorCalibration.CanCalculateTemperature())
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Incomplete hygrometer calibration info for calculating frostpoint temperature");
                    return false;
                }

                // Declines for CFH hygrometers even when ADC data and a calibration exist.
                if (hygrometerData.IsCFH)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Can't compute CFH frostpoint temperature from ADC, unknown resistance equation");
                    return false; //can't construct fpt calc for CFH, unknown analog IC resistance eqn
                }

                // Unlike the earlier checks this throws, because Iteration could not pick a
                // resistance formula.
                if (hygrometerData.HygrometerHardwareVersion == "")
                {
                    throw new Exception("Missing hygrometer hardware version for calculating frostpoint temperature");
                }

                // A newly added column starts as NaN, so rows whose ADC value is NaN stay NaN.
                if (hygrometerData.FrostpointIndex < 0) hygrometerData.FrostpointIndex = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerFrostpointStrings[0], "[deg C]", DataRow.FlagType.HYGRO_FLAG);

                ErrorStatusHandler.ReportStatusMessage("Calculating hygrometer frostpoint temperature");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // Rows with a NaN ADC reading are skipped and keep whatever frostpoint value they
                // had.
                if (!double.IsNaN(row[hygrometerData.FrostpointADCIndex, false, true])) //goodData
                {
                    double adcVal = row[this.hygrometerData.FrostpointADCIndex, false, true];
                    double resistance = double.NaN;
                    switch (hygrometerData.HygrometerHardwareVersion)
                    {
                        case "HYGRO_2010_AVR":
                            // For example, an ADC value of 32767.5 (half of 65535) gives 49.9e3 *
                            // 32767.5 / 32767.5 = 49.9e3 ohms.
                            resistance = ((49.9e3 * adcVal) / (65535.0 - adcVal));
                            row[this.hygrometerData.FrostpointIndex] = hygrometerData.HygroThermistorCalibration.GetTemperature(resistance);
                            break;
                        case "HYGRO_2018_MSP430":
                            // For example, an ADC value of 524287.5 gives 1048575 / 524287.5 - 1 =
                            // 1, so the resistance is 49.9e3 ohms, matching the AVR midpoint case.
                            resistance = 49.9e3 / ((1048575.0 / adcVal) - 1.0); //1048575 = 1024 * 1024 - 1
                            row[this.hygrometerData.FrostpointIndex] = this.hygrometerData.HygroThermistorCalibration.GetTemperature(resistance);

                            break;

                        default:
                            // Any other version string aborts the whole calculation at the first
                            // row with good ADC data, before Finish runs.
                            throw new Exception("Invalid/unrecognized hygrometer hardware version");
                    }
                }
            }

            /// <summary>
            /// Overwrites any header value for the correction flag, so the correction that runs
            /// next decides from this freshly computed state.
            /// </summary>
            protected override void Finish()
            {
                if (hygrometerData.HygroThermistorCalibration.FitHighQuality != null)
                {
                    hygrometerData.LowTemperatureFrostpointCorrection = $"Unneeded ({hygrometerData.HygroThermistorCalibration.FitHighQuality.Temperatures.Count()}-point fit, no extrapolation)";
                }
                else hygrometerData.LowTemperatureFrostpointCorrection = "No";
            }
        }

        /// <summary>
        /// Lowers frostpoints below -79 by a squared polynomial term, once per data set, gated by
        /// the flag text and the calibration fit.
        /// </summary>
        private class LowTemperatureFPTCorrectionCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (hygrometerData.FrostpointIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Missing fpt column for low temperature correction");
                    return false;
                }

                // "yes" or "true" in any case means the correction is already in the data; running
                // it again would lower the values twice.
                if (hygrometerData.LowTemperatureFrostpointCorrection.ToLower() == "yes" ||
                    hygrometerData.LowTemperatureFrostpointCorrection.ToLower() == "true")
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Low temperature hygrometer fpt correction has already been applied, skipping recalculation");
                    return false;
                }

                // A high-quality fit or an "unneeded" marker from frostpoint recalculation means
                // the low-temperature range is covered, so no correction is applied.
                if (hygrometerData.HygroThermistorCalibration.FitHighQuality != null ||
                    hygrometerData.LowTemperatureFrostpointCorrection.ToLower().Contains("unneeded"))
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("High quality fit, no low temperature correction needed");
                    return false;
                }

                if (hygrometerData.IsCFH)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("CFH flight, no fpt calculation needed");
                    return false;
                }

                // Flights launched before 1991 are excluded by year alone.
                if (radiosondeData.LaunchDateTime.Year < 1991)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Low temperature hygrometer fpt correction skipped since year < 1991");
                    return false;
                }

                ErrorStatusHandler.ReportStatusMessage("Applying low-temperature hygrometer fpt correction");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // The test is strict, so a frostpoint of exactly -79 is not changed.
                if (!double.IsNaN(row[hygrometerData.FrostpointIndex, false, true]) && row[hygrometerData.FrostpointIndex, false, true] < -79) // only for temps below -79
                {
                    // For example, at -80 the inner term is 0.029191202 + 0.082683189 =
                    // 0.111874391, whose square is about 0.0125, giving about -80.0125.
                    row[hygrometerData.FrostpointIndex] = row[hygrometerData.FrostpointIndex, false, true] -
                                Math.Pow(-0.029191202 * (row[hygrometerData.FrostpointIndex, false, true] + 79) + 0.082683189, 2);
                }
            }

            /// <summary>
            /// Marks the data as corrected, so a later run of this calculation declines at the
            /// "yes" check.
            /// </summary>
            protected override void Finish()
            {
                hygrometerData.LowTemperatureFrostpointCorrection = "Yes";
            }
        }

        /// <summary>
        /// Converts frostpoint to water vapor mixing ratio in ppmv using the saturation vapor
        /// pressure over liquid or ice selected by the condensate column.
        /// </summary>
        private class HygrometerWaterVaporMixingRatioCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                // Condensate is required because it decides which vapor pressure formula applies
                // to each row.
                if (hygrometerData.CondensateIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No condensate column available for hygrometer water vapor mixing ratio calculation");
                    return false;
                }

                if (hygrometerData.FrostpointIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No hygrometer frostpoint data available for wvmr calculation");
                    return false;
                }

                // Added as NaN, so rows whose frostpoint is NaN stay NaN.
                if (hygrometerData.WaterVaporMixingRatioIndex < 0) hygrometerData.WaterVaporMixingRatioIndex = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerWaterVaporMixingRatioStrings[0], "[ppmv]", DataRow.FlagType.HYGRO_FLAG);

                ErrorStatusHandler.ReportStatusMessage("Calculating hygrometer water vapor mixing ratio");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                double fpt = row[hygrometerData.FrostpointIndex, false, true];
                // Read through radiosondeData.PressureIndex, which may point at hygrometer
                // pressure after the constructor's source switch.
                double pressure = row[radiosondeData.PressureIndex];
                // The cast truncates the stored value; anything that is not 1 or 2 afterwards
                // throws below, NaN included.
                int condensate = (int)row[hygrometerData.CondensateIndex, false, true];

                // A NaN frostpoint writes NaN without checking condensate, so rows without
                // frostpoint never throw.
                if (double.IsNaN(fpt)) row[hygrometerData.WaterVaporMixingRatioIndex] = double.NaN;

                else
                {
                    double vaporPressure = 0;
                    if (condensate == 1)
                    {
                        vaporPressure = ExtraCalculations.VaporPressLiquid(fpt);
                    }
                    else if (condensate == 2)
                    {
                        vaporPressure = ExtraCalculations.VaporPressIce(fpt);
                    }
                    else throw new Exception("Invalid condensate value in hygrometer WVMR calculation: " + condensate);

                    // Guards only against an exact zero denominator; a pressure smaller than the
                    // vapor pressure still yields a negative ratio.
                    if (pressure - vaporPressure == 0) throw new Exception("Invalid denom when calculating WVMR.");

                    // For example, vapor pressure 1 and pressure 101 give 1 / 100 * 1e6 = 10000
                    // ppmv.
                    double wvmr = (vaporPressure / (pressure - vaporPressure)) * 1e6;
                    row[hygrometerData.WaterVaporMixingRatioIndex] = wvmr;
                }
            }
        }

        /// <summary>
        /// Computes relative humidity over liquid and over ice from hygrometer frostpoint and the
        /// radiosonde's corrected temperature.
        /// </summary>
        private class HygrometerRelativeHumidityCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (hygrometerData.CondensateIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No condensate column available for hygrometer relative humidity calculation");
                    // A frostpoint of NaN is not tested here; the vapor pressure helpers receive
                    // it as is.
                    return false; //require hygro condensate field to calculate RH, otherwise mixing ratios will not agree
                }

                if (radiosondeData.RadiosondeCorrTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde corrected temperature for hygrometer RH calculation");
                    return false;
                }

                // Both RH columns are created if absent, so each row below can write both.
                if (hygrometerData.RelativeHumidityIndex < 0) hygrometerData.RelativeHumidityIndex = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerRelativeHumidityStrings[0], "[%]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.RelativeHumidityOverIceIndex < 0) hygrometerData.RelativeHumidityOverIceIndex = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerRelativeHumidityOverIceStrings[0], "[%]", DataRow.FlagType.HYGRO_FLAG);

                ErrorStatusHandler.ReportStatusMessage("Calculating hygrometer relative humidity");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                double fpt = row[hygrometerData.FrostpointIndex, false, true];
                double temp = row[radiosondeData.RadiosondeCorrTemperatureIndex];
                int condensate = (int)row[hygrometerData.CondensateIndex, false, true];
                // The condensate value chooses the vapor pressure formula for the frostpoint in
                // the numerator, and the denominator is the liquid or ice saturation at air
                // temperature. For example, with condensate 1 and frostpoint equal to temperature
                // the liquid RH is exactly 100.
                if (condensate == 1)
                {
                    row[hygrometerData.RelativeHumidityIndex] = ExtraCalculations.VaporPressLiquid(fpt) / ExtraCalculations.VaporPressLiquid(temp) * 100;
                    row[hygrometerData.RelativeHumidityOverIceIndex] = ExtraCalculations.VaporPressLiquid(fpt) / ExtraCalculations.VaporPressIce(temp) * 100;
                }
                else if (condensate == 2)
                {
                    row[hygrometerData.RelativeHumidityIndex] = ExtraCalculations.VaporPressIce(fpt) / ExtraCalculations.VaporPressLiquid(temp) * 100;
                    row[hygrometerData.RelativeHumidityOverIceIndex] = ExtraCalculations.VaporPressIce(fpt) / ExtraCalculations.VaporPressIce(temp) * 100;
                }
                else throw new Exception("Invalid condensate value in hygrometer RH calculation: " + condensate);
            }
        }

        /// <summary>
        /// Integrates hygrometer pressure, radiosonde temperature and humidity row by row into
        /// geopotential and geometric altitude, starting from an anchor chosen in Setup.
        /// </summary>
        private class HygrometerGeopotAltitudeCalc : AbstractCalculation
        {
            /// <summary>
            /// These hold the last accepted sample; each row's altitude step is computed from them
            /// and they advance only when both altitudes come out as numbers.
            /// </summary>
            private double prevGeopotAlt;
            private double prevPressure;
            private double prevTemperature;
            private double prevHumidity;
            private double prevGeometricAlt;
            /// <summary>
            /// Starts at station latitude and is replaced by any later GPS fix that passes the
            /// satellite-count and non-zero checks.
            /// </summary>
            private double goodLatitude;

            protected override bool Setup()
            {
                // All three inputs are required because the altitude step formulas use pressure,
                // temperature and humidity together.
                if (hygrometerData.HygrometerPressureIndex < 0 || radiosondeData.RadiosondeCorrTemperatureIndex < 0 ||
                    radiosondeData.RadiosondeHumidityIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No hygrometer pressure or radiosonde temperature/humidity found for hygrometer geopot altitude calculation");
                    return false;
                }

                // Launch altitude is the starting value of both integrations, so a NaN would
                // propagate through every row.
                if (double.IsNaN(radiosondeData.LaunchAltitude))
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Invalid launch altitude for calculating geopot altitude");
                    return false;
                }

                // Altitudes are stored in kilometers with no quality flag; the integration itself
                // works in meters.
                if (hygrometerData.HygrometerGeopotAltitudeIndex < 0) hygrometerData.HygrometerGeopotAltitudeIndex = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerGeopotAltitudeStrings[0],
                                                                                                                               "[km]", DataRow.FlagType.NONE);
                if (hygrometerData.HygrometerGeometricAltitudeIndex < 0) hygrometerData.HygrometerGeometricAltitudeIndex =
                    dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerGeometricAltitudeStrings[0], "[km]", DataRow.FlagType.NONE);

                // Recomputed on every run, so the choice reflects the current surface pressure.
                UseSurfacePressureForAnchoring = false;
                if (!double.IsNaN(radiosondeData.SurfacePressure) && radiosondeData.SurfacePressure > 0)
                {
                    // For example, surface pressure 1000 and first good hygrometer pressure 985
                    // give delta 15 against a threshold of 12, so the anchor is the surface
                    // observation.
                    double delta = radiosondeData.SurfacePressure - ExtraCalculations.GetFirstGoodValue(dataSet, hygrometerData.HygrometerPressureIndex, DataRow.FlagType.NONE);
                    double relDelta = 0.012 * radiosondeData.SurfacePressure; //a drop of 1.2% or more between surface pressure and the first good row anchors to the surface pressure
                    if (delta >= relDelta) UseSurfacePressureForAnchoring = true;
                }

                if (UseSurfacePressureForAnchoring)
                {
                    // Surface anchoring uses the surface temperature and humidity as the previous
                    // sample, so both must be present.
                    if (double.IsNaN(radiosondeData.SurfaceTemperature) || double.IsNaN(radiosondeData.SurfaceHumidity))
                    {
                        ErrorStatusHandler.ReportError("Missing surface temp or hum for hygro geopot", "Missing surface temp or hum for hygro geopot altitude, needed since large pressure delta detected at launch.");
                        return false;
                    }

                    // No row is written here; the first row's altitude is computed as a step up
                    // from the surface values.
                    prevGeopotAlt = radiosondeData.LaunchAltitude; //set to inputted launch alt to start
                    prevPressure = radiosondeData.SurfacePressure;
                    prevTemperature = radiosondeData.SurfaceTemperature;
                    prevHumidity = radiosondeData.SurfaceHumidity;
                    prevGeometricAlt = prevGeopotAlt;
                    goodLatitude = radiosondeData.StationLatitude;
                    hygrometerData.GeopotAltitudeAnchoringMethod = "Surface Pressure Delta to First Row";
                }
                else
                {
                    // Here the first good readings themselves are the previous sample, so the step
                    // to those rows is close to zero.
                    prevGeopotAlt = radiosondeData.LaunchAltitude; //set to inputted launch alt to start
                    prevPressure = ExtraCalculations.GetFirstGoodValue(dataSet, hygrometerData.HygrometerPressureIndex, DataRow.FlagType.NONE);
                    prevTemperature = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondeCorrTemperatureIndex, DataRow.FlagType.RS_TEMP_FLAG);
                    prevHumidity = ExtraCalculations.GetFirstGoodValue(dataSet, radiosondeData.RadiosondeHumidityIndex, DataRow.FlagType.RS_HUM_FLAG);
                    prevGeometricAlt = prevGeopotAlt;
                    goodLatitude = radiosondeData.StationLatitude;
                    dataSet[0][hygrometerData.HygrometerGeopotAltitudeIndex] = prevGeopotAlt;
                    dataSet[0][hygrometerData.HygrometerGeometricAltitudeIndex] = prevGeometricAlt;
                    hygrometerData.GeopotAltitudeAnchoringMethod = "First Row Set to Launch Altitude";
                }

                // These throw rather than report, because every later step depends on the anchor
                // values.
                if (double.IsNaN(prevGeopotAlt)) throw new Exception("No launch altitude available for hygrometer geopot altitude calculation");
                if (double.IsNaN(prevPressure)) throw new Exception("No starting pressure available for hygrometer geopot altitude calculation");
                if (double.IsNaN(prevTemperature)) throw new Exception("No starting temperature available for hygrometer geopot altitude calculation");
                if (double.IsNaN(prevHumidity)) throw new Exception("No starting humidity available for hygrometer geopot altitude calculation");

                ErrorStatusHandler.ReportStatusMessage("Calculating hygrometer geopotential altitude");
                return true;
            }

            /// <summary>
            /// Set in Setup and read again at the launch row to pick which anchor to restore there.
            /// </summary>
            bool UseSurfacePressureForAnchoring = false;

            protected override void Iteration(int i, DataRow row)
            {
                // Every row starts as NaN, so rows missing data or giving a NaN step end up NaN
                // instead of keeping stale values.
                row[hygrometerData.HygrometerGeopotAltitudeIndex] = double.NaN;
                row[hygrometerData.HygrometerGeometricAltitudeIndex] = double.NaN; //set to NaN initially, will override later if needed

                double pressure = row[hygrometerData.HygrometerPressureIndex];
                double temperature = row[radiosondeData.RadiosondeCorrTemperatureIndex];
                double humidity = row[radiosondeData.RadiosondeHumidityIndex]; 

                // Temperature and humidity gaps are filled with the last accepted values, but a
                // NaN pressure leaves the row NaN.
                if (double.IsNaN(temperature)) temperature = prevTemperature; //replace NaN with previous good value
                if (double.IsNaN(humidity)) humidity = prevHumidity;

                if (radiosondeData.GPSLatitudeIndex >= 0)
                {
                    double latitude = row[radiosondeData.GPSLatitudeIndex];
                    // A satellite count of 6 is assumed when there is no count column, which
                    // passes the more-than-4 check below.
                    double numSats = radiosondeData.GPSNumSatsIndex < 0 ? 6 : row[radiosondeData.GPSNumSatsIndex]; //default to 6 sats if no num sat field provided
                    if (!double.IsNaN(latitude) && !double.IsNaN(numSats) && numSats > 4)
                    {
                        // A latitude of exactly 0 is ignored, even with enough satellites.
                        if (latitude != 0)
                        {
                            goodLatitude = latitude;
                        }
                    }
                }

                // Only rows with all three values present are integrated; others stay NaN and
                // leave the previous sample unchanged.
                if (!double.IsNaN(pressure) && !double.IsNaN(temperature) && !double.IsNaN(humidity))
                {
                    if (double.IsNaN(pressure) || double.IsNaN(temperature) || double.IsNaN(humidity))
                        throw new Exception("Invalid current data while calculating hygrometer geopot altitude at time " + row.DateTime.ToLongTimeString());

                    if (double.IsNaN(prevPressure) || double.IsNaN(prevTemperature) || double.IsNaN(prevHumidity))
                        throw new Exception("Invalid previous data while calculating hygrometer geopot altitude at time " + row.DateTime.ToLongTimeString());

                    // At the launch row the integration restarts from launch altitude, so
                    // pre-launch rows cannot move the baseline the flight profile builds on.
                    if (i == dataSet.LaunchIndex)
                    {
                        if (UseSurfacePressureForAnchoring)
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
                            prevPressure = pressure;
                            prevTemperature = temperature;
                            prevHumidity = humidity;
                        }
                    }

                    // The helpers take and return meters, hence the conversion around each call;
                    // for example, a previous altitude of 1.5 km is passed as 1500.
                    double geopotAlt = ExtraCalculations.CalculateGeopotentialAltitude(pressure, prevPressure, temperature, prevTemperature, humidity, prevHumidity, prevGeopotAlt * 1000) / 1000;
                    double geometricAlt = ExtraCalculations.CalculateGeometricAltitude(pressure, prevPressure, temperature, prevTemperature, humidity, prevHumidity, prevGeometricAlt * 1000, goodLatitude) / 1000;

                    // A NaN from either helper leaves the row NaN and keeps the older sample, so
                    // the next good row steps from it.
                    if (!double.IsNaN(geopotAlt) && !double.IsNaN(geometricAlt))
                    {
                        row[hygrometerData.HygrometerGeopotAltitudeIndex] = geopotAlt;
                        row[hygrometerData.HygrometerGeometricAltitudeIndex] = geometricAlt;

                        prevGeopotAlt = geopotAlt;
                        prevPressure = pressure;
                        prevTemperature = temperature;
                        prevHumidity = humidity;
                        prevGeometricAlt = geometricAlt;
                    }
                }
            }
        }

        /// <summary>
        /// Accumulates the water vapor column between launch and turn by trapezoid-style layer
        /// sums, and derives the liquid-equivalent depth from the gas total.
        /// </summary>
        private class HygrometerTotalColumnWaterCalc : AbstractCalculation
        {
            /// <summary>
            /// The last row that added to the column; each qualifying row integrates the layer
            /// between it and this row.
            /// </summary>
            private DataRow prevRow;
            protected override bool Setup()
            {
                if (radiosondeData.RadiosondeCorrTemperatureIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No radiosonde corrected temperature for hygrometer total col water calculation");
                    return false;
                }

                // New columns start at 0, not NaN, so rows before launch read as zero column.
                if (hygrometerData.TotalColumnWaterGasIndex < 0) hygrometerData.TotalColumnWaterGasIndex = dataSet.AddColumn(0, "Total Column Water (gas)", "[mm]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.TotalColumnWaterLiquidIndex < 0) hygrometerData.TotalColumnWaterLiquidIndex = dataSet.AddColumn(0, HygrometerHeaderNames.TotalColumnWaterLiquidStrings[0], "[mm]", DataRow.FlagType.HYGRO_FLAG);

                // The launch row is forced to zero, so accumulation always starts from nothing
                // regardless of earlier contents.
                prevRow = dataSet[dataSet.LaunchIndex];
                prevRow[hygrometerData.TotalColumnWaterGasIndex] = 0;
                prevRow[hygrometerData.TotalColumnWaterLiquidIndex] = 0;

                ErrorStatusHandler.ReportStatusMessage("Calculating hygrometer total column water");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                double temperature = row[radiosondeData.RadiosondeCorrTemperatureIndex];
                double pressure = row[radiosondeData.PressureIndex];
                // Altitude is converted from kilometers to meters before the layer thickness is
                // formed.
                double altitude = row[radiosondeData.AltitudeIndex] * 1000.0;
                double wvmr = row[hygrometerData.WaterVaporMixingRatioIndex, false, true];

                double prevTemperature = prevRow[radiosondeData.RadiosondeCorrTemperatureIndex];
                double prevPressure = prevRow[radiosondeData.PressureIndex];
                double prevAltitude = prevRow[radiosondeData.AltitudeIndex] * 1000.0;
                double prevWvmr = prevRow[hygrometerData.WaterVaporMixingRatioIndex, false, true];
                double prevGasWater = prevRow[hygrometerData.TotalColumnWaterGasIndex, false, true];


                // Rows outside launch through turn, rows not flagged good, and rows with any NaN
                // input only carry the previous total forward.
                if (i >= dataSet.LaunchIndex && i <= dataSet.TurnIndex && //between launch and turn
                    row.GoodHygroFlag && //only good hygrometer rows add to the column
                    !double.IsNaN(temperature) && !double.IsNaN(pressure) && !double.IsNaN(altitude) && !double.IsNaN(wvmr) &&
                    !double.IsNaN(prevTemperature) && !double.IsNaN(prevPressure) && !double.IsNaN(prevAltitude) && !double.IsNaN(prevWvmr) && !double.IsNaN(prevGasWater))
                {
                    // temperatureAvg + temp converts the mean temperature from Celsius to kelvin,
                    // and temp / p rescales the layer to the 273.15 K and 1013.25 hPa reference.
                    double temp = 273.15;
                    double p = 1013.25;

                    double gasWvpColumn = 0;
                    // A mixing ratio of 0 or below adds nothing, yet the row still becomes the new
                    // prevRow below.
                    if (wvmr > 0)
                    {
                        double pAvg = (pressure + prevPressure) / 2;
                        double avgWvmr = (wvmr + prevWvmr) / 2;
                        double temperatureAvg = (temperature + prevTemperature) / 2;
                        // For example, mean pressure 500, mean WVMR 100, mean temperature -20 and
                        // a 100 m layer give about 0.2696 * 500 * 100 / 253.15 * 100 / 1e6, or
                        // about 0.0053 added.
                        gasWvpColumn = temp / p * pAvg * avgWvmr / (temperatureAvg + temp) * (altitude - prevAltitude) / 1e6;
                    }

                    double totalGasColumn = gasWvpColumn + prevGasWater;

                    row[hygrometerData.TotalColumnWaterGasIndex] = totalGasColumn;

                    // For example, a gas total of 1 gives 1000 * 18.0153 / 22400, about 0.804.
                    double totalLiquidColumn = totalGasColumn * 1000.0 * 18.0153 / 22400.0; //gas->liquid

                    row[hygrometerData.TotalColumnWaterLiquidIndex] = totalLiquidColumn;

                    // The next good row measures its layer from this one, even across skipped rows
                    // in between.
                    prevRow = row;
                }
                else
                {
                    // Rows outside launch through turn or with bad inputs copy the running totals,
                    // so the columns are non-decreasing as long as the added layers are positive.
                    row[hygrometerData.TotalColumnWaterGasIndex] = prevRow[hygrometerData.TotalColumnWaterGasIndex, false, true];
                    row[hygrometerData.TotalColumnWaterLiquidIndex] = prevRow[hygrometerData.TotalColumnWaterLiquidIndex, false, true]; //carry the previous value forward to keep the cumulative column going
                }
            }
        }

        /// <summary>
        /// Builds a condensate column from frostpoint: 1 for liquid above a threshold, 2 for ice at
        /// or below it.
        /// </summary>
        private class InitializeCondensateCalc : AbstractCalculation
        {
            private int previousCondensateValue;

            protected override bool Setup()
            {
                // An existing condensate column, whether read from the file or set earlier, is
                // never overwritten here.
                if (hygrometerData.CondensateIndex >= 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Condensate field already exists, skipping initialization");
                    return false;
                }

                if (hygrometerData.FrostpointIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No frostpoint data for condensate column initialization");
                    return false;
                }

                if (hygrometerData.CondensateIndex < 0) hygrometerData.CondensateIndex = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerCondensateStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);

                // Rows before the first good frostpoint get 1.
                previousCondensateValue = 1;
                ErrorStatusHandler.ReportStatusMessage("Initializing hygrometer condensate field");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                double fpt = row[hygrometerData.FrostpointIndex, false, true];
                int condensateValue = previousCondensateValue;
                // A NaN frostpoint repeats the previous row's phase instead of leaving a gap, so
                // WVMR and RH never see NaN condensate here.
                if (!double.IsNaN(fpt))
                {
                    if (hygrometerData.IsCFH)
                    {
                        // For example, a CFH frostpoint of -10 gives 1 and -20 gives 2.
                        if (fpt >= -15) condensateValue = 1; //water
                        else condensateValue = 2; //solid ice
                    }
                    else
                    {
                        // For other hygrometers, a frostpoint of exactly 0 counts as ice.
                        if (fpt > 0)
                            condensateValue = 1;
                        else
                            condensateValue = 2; //solid ice
                    }
                }

                row[hygrometerData.CondensateIndex] = condensateValue;
                previousCondensateValue = condensateValue;
            }
        }

        /// <summary>
        /// Splits the condensate column at a single row: liquid before it, ice from it on, choosing
        /// the row whose altitude and frostpoint best match the given pair.
        /// </summary>
        private class SetCondensateCalc : AbstractCalculation
        {
            /// <summary>
            /// Set by the overload below before the base Calculate runs Setup, so the NaN check
            /// sees the caller's values.
            /// </summary>
            private double phaseChangeAlt;
            private double phaseChangeFpt;

            /// <summary>
            /// Track the smallest combined distance seen so far and its row; minIndex stays -1 if
            /// no row has both altitude and frostpoint.
            /// </summary>
            private double minDelta = double.MaxValue;
            private int minIndex = -1; //min delta closest to phase change index

            protected override bool Setup()
            {
                if (hygrometerData.CondensateIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No condensate field available to set");
                    return false;
                }
                if (hygrometerData.FrostpointIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No frostpoint field for condensate setting (unusual)");
                    return false;
                }

                if (double.IsNaN(phaseChangeAlt) || double.IsNaN(phaseChangeFpt))
                {
                    ErrorStatusHandler.ReportError("Invalid alt/fpt for co", "Invalid (NaN) alt/fpt values for setting condensate field");
                    return false;
                }

                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // Altitude comes through radiosondeData.AltitudeIndex, in the same units as the
                // altitude argument.
                double alt = row[radiosondeData.AltitudeIndex];
                double fpt = row[hygrometerData.FrostpointIndex, false, true];
                if (!double.IsNaN(alt) && !double.IsNaN(fpt))
                {
                    // Altitude and frostpoint distances are summed directly. For example, a target
                    // of 5 and -10 against a row at 4.8 and -9 gives 0.2 + 1 = 1.2.
                    double altDelta = Math.Abs(alt - phaseChangeAlt);
                    double fptDelta = Math.Abs(fpt - phaseChangeFpt);
                    // The strict comparison keeps the earliest row among equal distances.
                    if (altDelta + fptDelta < minDelta)
                    {
                        minDelta = altDelta + fptDelta;
                        minIndex = i;
                    }
                }
            }

            /// <summary>
            /// Runs after every row has been compared, because the choice depends on the global
            /// minimum.
            /// </summary>
            protected override void Finish()
            {
                if (minIndex < 0 || minIndex >= dataSet.Count)
                {
                    ErrorStatusHandler.ReportError("Error setting condensate", "Could not find min delta alt/fpt for setting condensate");
                    return;
                }

                // Rows before the match become liquid and the matched row and all after it become
                // ice, replacing any earlier values.
                for (int i = 0; i < minIndex; i++) dataSet[i][hygrometerData.CondensateIndex] = 1;
                for (int i = minIndex; i < dataSet.Count; i++) dataSet[i][hygrometerData.CondensateIndex] = 2;
            }

            /// <summary>
            /// Overload that records the phase change point before running the standard pass.
            /// </summary>
            public bool Calculate(RadiosondeData radiosondeData, HygrometerData hygrometerData, double altitude, double frostpoint)
            {
                phaseChangeAlt = altitude;
                phaseChangeFpt = frostpoint;
                return Calculate(radiosondeData, hygrometerData);
            }
        }

        /// <summary>
        /// Converts filtered frost coverage counts to a test point voltage using the full-scale
        /// count and reference voltage of the detected hardware.
        /// </summary>
        private class CalculateHygrometerTestPoint2Calc : AbstractCalculation
        {
            protected override bool Setup()
            {
                if (hygrometerData.FilteredFrostCoverageIndex < 0)
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("No filtered frost coverage available for TP2 calculation");
                    return false;
                }

                // The column is created as NaN, so rows without coverage, or with an unrecognized
                // hardware version, stay NaN.
                if (hygrometerData.TP2Index < 0) hygrometerData.TP2Index = dataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerTP2Strings[0], "[V]", DataRow.FlagType.HYGRO_FLAG);

                ErrorStatusHandler.ReportStatusMessage("Calculating hygrometer test point 2");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                if (!double.IsNaN(row[hygrometerData.FilteredFrostCoverageIndex, false, true]))
                {
                    // An empty version is treated as AVR. For example, a count of 32767.5 gives
                    // 2.5 V.
                    if (hygrometerData.HygrometerHardwareVersion == "" || hygrometerData.HygrometerHardwareVersion == "HYGRO_2010_AVR")
                        row[hygrometerData.TP2Index] = row[hygrometerData.FilteredFrostCoverageIndex, false, true] / 65535.0 * 5.0; //assume AVR 5V system
                    else if (hygrometerData.HygrometerHardwareVersion == "HYGRO_2018_MSP430")
                        row[hygrometerData.TP2Index] = row[hygrometerData.FilteredFrostCoverageIndex, false, true] / 1048575.0 * 3.4165116595590237; //20-bit ADC
                }
            }
        }

        private class CalculateHygrometerPIDGainsCalc : AbstractCalculation
        {
            protected override bool Setup()
            {
                // The back-calculation runs only when at least one of the six gain or term columns
                // is missing.
                if (hygrometerData.PGainIndex >= 0 &&
                    hygrometerData.IGainIndex >= 0 &&
                    hygrometerData.DGainIndex >= 0 &&
                    hygrometerData.ProportionalValueIndex >= 0 &&
                    hygrometerData.IntegralValueIndex >= 0 &&
                    hygrometerData.DifferentialValueIndex >= 0
                    ) //data already has pid values, no back-calculation needed
                {
                    ErrorStatusHandler.ReportStatusMessage("Hygrometer PID information already exists, skipping back-calculation");
                    return false;
                }

                // These four inputs drive the simulation; any missing one stops it.
                if (hygrometerData.FilteredFrostCoverageIndex < 0 ||
                   hygrometerData.MirrorHeatIndex < 0 ||
                   hygrometerData.HygrometerPressureIndex < 0 ||
                   hygrometerData.AVRAverageFrostpointIndex < 0
                   )
                {
                    ErrorStatusHandler.ReportStatusErrorMessage("Missing hygrometer fields for PID back-calculation");
                    return false;
                }

                // The new columns are added to the radiosonde's data set, and the integral seed
                // below is read from it.
                DataSet radiosondeDataSet = radiosondeData.DataSet;

                if (hygrometerData.PGainIndex < 0) hygrometerData.PGainIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerPGainStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.IGainIndex < 0) hygrometerData.IGainIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerIGainStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.DGainIndex < 0) hygrometerData.DGainIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerDGainStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.GainDivisionValueIndex < 0) hygrometerData.GainDivisionValueIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerGainDivisionValueStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.ProportionalValueIndex < 0) hygrometerData.ProportionalValueIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerProportionalValueStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.IntegralValueIndex < 0) hygrometerData.IntegralValueIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerIntegralValueStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.DifferentialValueIndex < 0) hygrometerData.DifferentialValueIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerDifferentialValueStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                if (hygrometerData.SimulatedMirrorHeatIndex < 0) hygrometerData.SimulatedMirrorHeatIndex = radiosondeDataSet.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerSimulatedMirrorHeatStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);

                // Seeds the integral from the mirror heat column at or after row 400, the row
                // where Iteration starts simulating.
                integral = (float)ExtraCalculations.FirstGoodValue(radiosondeDataSet, 400, hygrometerData.MirrorHeatIndex, false);

                ErrorStatusHandler.ReportStatusMessage("Back-calculating hygrometer PID gains/values");
                return true;
            }

            protected override void Iteration(int i, DataRow row)
            {
                // These four columns are cleared every row, so rows skipped below end as NaN; the
                // gain columns are written only when pressure and frostpoint are present.
                row[hygrometerData.ProportionalValueIndex] = double.NaN;
                row[hygrometerData.IntegralValueIndex] = double.NaN;
                row[hygrometerData.DifferentialValueIndex] = double.NaN;
                row[hygrometerData.SimulatedMirrorHeatIndex] = double.NaN;


                if (i < 400) return; //skip the first 400 rows (left as NaN)

                double filteredFrostCoverage = row[hygrometerData.FilteredFrostCoverageIndex, false, true];

                if (double.IsNaN(filteredFrostCoverage)) return; //undefined, not goodData

                DateTime dateTime = row.DateTime;
                // Rows without a timestamp are skipped, since the step count depends on time
                // differences.
                if (dateTime == DateTime.MinValue) return;

                // The first good row only records coverage and time; simulation starts from the
                // second.
                if (i == 0 || double.IsNaN(previousFilteredFrostCoverage) || previousDateTime == DateTime.MinValue) //first row or first good row
                {
                    previousFilteredFrostCoverage = filteredFrostCoverage;
                    previousDateTime = dateTime;
                }
                else
                {
                    // The time gap is turned into a count of steps at 24 per second; for example,
                    // a gap of 0.25 s gives 6 steps.
                    int steps = (int)Math.Round((dateTime - previousDateTime).TotalSeconds * 24, 0);

                    // Gaps of one step or fewer return without updating the previous coverage and
                    // time, so the next row interpolates from the older sample.
                    if (steps <= 1)
                    {
                        return;
                    }

                    // Step 0 maps to the previous coverage and step steps - 1 to the current
                    // one; for example, 12 steps from 1000 to 1110 rise by 10 per step.
                    IInterpolation frostCoverageInterpolation =
                    Interpolate.Linear(new double[] { 0, steps - 1 }, new double[] { previousFilteredFrostCoverage, filteredFrostCoverage });

                    // Each sub-step writes into the same row, so the values that remain are those
                    // of the last completed sub-step.
                    for (int j = 0; j < steps; j++)
                    {
                        // Pressure and frostpoint come from the current row for every sub-step;
                        // only frost coverage is interpolated.
                        double pressure = row[hygrometerData.HygrometerPressureIndex, false, true];
                        double averageFpt = row[hygrometerData.AVRAverageFrostpointIndex, false, true];

                        if (!double.IsNaN(pressure) && !double.IsNaN(averageFpt))
                        {
                            // The casts truncate toward zero; for example, a pressure of 1013.25
                            // gives 10132.
                            ushort pressureDividedBy10 = (ushort)(pressure * 10);
                            short averageFptDividedBy10 = (short)averageFpt;

                            // Zero means not yet set, so the first reading above 500 fixes the
                            // value for the rest of the run.
                            if (llcSafetyPressure == 0) //only set once
                            {
                                // For example, a first value of 10132 gives a safety value of
                                // 9632.
                                if (pressureDividedBy10 > 500) llcSafetyPressure = (ushort)(pressureDividedBy10 - 500);
                            }

                            // Once set, this flag stays true for the rest of the run and doubles
                            // the gain divisor in the high-pressure branch of SetGain.
                            if (!low_level_clear_flag &&
                                averageFptDividedBy10 <= -13 &&
                                !(pressureDividedBy10 > llcSafetyPressure))
                            {
                                low_level_clear_flag = true;
                            }

                            // Latched like the low-level flag; it enables the high-level gains for
                            // frostpoints at or below -75.
                            if (!high_level_clear_flag &&
                                averageFptDividedBy10 <= -53 &&
                                !(pressureDividedBy10 > 4200))
                            {
                                high_level_clear_flag = true;
                            }

                            // Sets pGain, iGain, dGain and gainDivisionValue on the instance; they
                            // persist into sub-steps without pressure or frostpoint data.
                            SetGain(averageFptDividedBy10, pressureDividedBy10, low_level_clear_flag, high_level_clear_flag);

                            row[hygrometerData.PGainIndex] = pGain;
                            row[hygrometerData.IGainIndex] = iGain;
                            row[hygrometerData.DGainIndex] = dGain;
                            row[hygrometerData.GainDivisionValueIndex] = gainDivisionValue;
                        }

                        ushort interpolatedFrostCoverageValue = 0;
                        // If interpolation throws, the message goes to the console and the step
                        // proceeds with a coverage of 0.
                        try { interpolatedFrostCoverageValue = (ushort)frostCoverageInterpolation.Interpolate(j); } catch (Exception ex) { Console.WriteLine(ex.Message); }
                        // This reads the recalculated frostpoint column, not the average
                        // frostpoint used for gain selection.
                        int averageFptInt = (int)row[hygrometerData.FrostpointIndex, false, true];

                        // Near full-scale coverage ends the whole row, skipping the previous-value
                        // update at its end.
                        if (interpolatedFrostCoverageValue > 65530)
                        {
                            return;
                        }

                        // A frostpoint at or above 40 also ends the row early, with the same
                        // effect on the previous values.
                        if (averageFptInt >= MIRROR_MAX_TEMP_DEG_C)
                        {
                            return;
                        }

                        // For example, a coverage of 30000 gives an error of 2767.
                        int error = MIRROR_SET_TEMP - interpolatedFrostCoverageValue;

                        // Continuing the example, a pGain of 4 gives p = 11068.
                        float p = pGain * error;
                        integral += iGain * error;

                        // The integral is clamped between -1000 and the maximum heater output, so
                        // it cannot grow without bound during long saturation.
                        if (integral > maxHeaterOutput) integral = maxHeaterOutput;
                        else if (integral < MIRROR_MIN_INTEGRAL) integral = MIRROR_MIN_INTEGRAL;
                        // previousError starts at 32767, so the first simulated step's derivative
                        // compares the error with that value.
                        float d = dGain * (error - previousError);
                        previousError = (short)error;
                        int heaterOutput = (int)(p + integral + d);

                        ushort clampedHeaterOutput;
                        // The sum is clamped to 0 through 65535 before being stored as the
                        // simulated heater output.
                        if (heaterOutput > maxHeaterOutput) clampedHeaterOutput = maxHeaterOutput;
                        else if (heaterOutput < 0) clampedHeaterOutput = 0;
                        else clampedHeaterOutput = (ushort)heaterOutput;

                        row[hygrometerData.ProportionalValueIndex] = p;
                        row[hygrometerData.IntegralValueIndex] = integral;
                        row[hygrometerData.DifferentialValueIndex] = d;
                        row[hygrometerData.SimulatedMirrorHeatIndex] = clampedHeaterOutput;
                    }

                    previousFilteredFrostCoverage = filteredFrostCoverage;
                    previousDateTime = dateTime;
                }
            }

            /// <summary>
            /// The set point is compared with interpolated coverage counts, and the maximum
            /// temperature with the integer frostpoint.
            /// </summary>
            const int MIRROR_MAX_TEMP_DEG_C = 40;
            const float MIRROR_MIN_INTEGRAL = -1000;
            const int MIRROR_SET_TEMP = 32767;

            float pGain;
            float iGain;
            float dGain;

            /// <summary>
            /// Overwritten by the seed in Setup, then carried across all rows and sub-steps.
            /// </summary>
            float integral = 0;

            int gainDivisionValue = 1;
            ushort maxHeaterOutput = ushort.MaxValue;
            /// <summary>
            /// Stored as short, so each error is cast to short before the next derivative uses it.
            /// </summary>
            short previousError = MIRROR_SET_TEMP;
            /// <summary>
            /// Compared with the pressure value passed to SetGain, which is scaled by 10, so 1000
            /// corresponds to a pressure of 100.
            /// </summary>
            ushort upperGainThresholdPressure = 1000;

            bool low_level_clear_flag = false;
            bool high_level_clear_flag = false;
            /// <summary>
            /// Zero marks the safety pressure as unset.
            /// </summary>
            ushort llcSafetyPressure = 0;

            /// <summary>
            /// Picks gains from pressure and average frostpoint bands, then divides all three by
            /// gainDivisionValue.
            /// </summary>
            private void SetGain(short averageFPT, ushort pressure, bool llcDone, bool hlcDone)
            {
                // For example, a pressure value of 2500 exceeds 1000 and takes the frostpoint-band
                // branch.
                if (pressure > upperGainThresholdPressure)
                {
                    // After the low-level flag is set, the gains in this branch are quartered.
                    if (llcDone) gainDivisionValue = 4;
                    else gainDivisionValue = 1; //default to normal low-end gains

                    // Bands above -15 all use the same gains; the bands are tested from warmest
                    // down, so the first match wins.
                    if (averageFPT > 5)
                    {
                        pGain = 4;
                        iGain = 0.005f;
                        dGain = 120;
                    }
                    else if (averageFPT > 0)
                    {
                        pGain = 4;
                        iGain = 0.005f;
                        dGain = 120;
                    }
                    else if (averageFPT > -5)
                    {
                        pGain = 4;
                        iGain = 0.005f;
                        dGain = 120;
                    }
                    else if (averageFPT > -10)
                    {
                        pGain = 4;
                        iGain = 0.005f;
                        dGain = 120;
                    }
                    else if (averageFPT > -15)
                    {
                        pGain = 4;
                        iGain = 0.005f;
                        dGain = 120;
                    }
                    else if (averageFPT > -20)
                    {
                        pGain = 0.5f;
                        iGain = 0.0021f;
                        dGain = 31.5f;
                    }
                    else if (averageFPT > -25)
                    {
                        pGain = 1.3F;
                        iGain = 0.0025f;
                        dGain = 63.1F;
                    }
                    else if (averageFPT > -30)
                    {
                        pGain = 2.6f;
                        iGain = 0.0030f;
                        dGain = 84.6f;
                    }
                    else if (averageFPT > -35)
                    {
                        pGain = 3.7f;
                        iGain = 0.0033f;
                        dGain = 106.7f;
                    }
                    else if (averageFPT > -40)
                    {
                        pGain = 5.4f;
                        iGain = 0.0039f;
                        dGain = 111.5f;
                    }
                    else if (averageFPT > -45)
                    {
                        pGain = 7.5f;
                        iGain = 0.0042f;
                        dGain = 129.4f;
                    }
                    else if (averageFPT > -50)
                    {
                        pGain = 9.2f;
                        iGain = 0.0041f;
                        dGain = 129.4f;
                    }
                    else if (averageFPT > -55)
                    {
                        pGain = 11.1f;
                        iGain = 0.0035f;
                        dGain = 98.6f;
                    }
                    else if (averageFPT > -60)
                    {
                        pGain = 12.6f;
                        iGain = 0.0032f;
                        dGain = 82.4f;
                    }
                    else if (averageFPT > -65)
                    {
                        pGain = 13.1f;
                        iGain = 0.0030f;
                        dGain = 68.9f;
                    }
                    else if (averageFPT > -70)
                    {
                        pGain = 13.7f;
                        iGain = 0.0030f;
                        dGain = 51.4f;
                    }
                    else if (averageFPT > -75)
                    {
                        pGain = 15.1f;
                        iGain = 0.0030f;
                        dGain = 35.6f;
                    }
                    else //low frost point
                    {
                        // Only after the high-level flag is set do frostpoints at or below -75
                        // switch to the low-pressure gains.
                        if (hlcDone)
                        {
                            pGain = 29f;
                            iGain = 0.01f;
                            dGain = 0f;
                            // Moves the threshold just above the current pressure. For example, at
                            // 3000 it becomes 3020, so the next reading of 2995 falls into the
                            // low-pressure branch as long as pressure keeps dropping.
                            upperGainThresholdPressure = (ushort)(pressure + 20);
                            gainDivisionValue = 8;
                        }
                        else
                        {
                            pGain = 15.1f;
                            iGain = 0.0030f;
                            dGain = 35.6f;
                        }
                    }
                }
                else //low pressure
                {
                    // The low-pressure gains are fixed and always divided by 8.
                    pGain = 29;
                    iGain = 0.01f;
                    dGain = 0;
                    gainDivisionValue = 8;
                }

                // For example, a pGain of 4 with the low-level flag set gives 4 / 4 = 1, and a
                // pGain of 29 with a divisor of 8 gives 3.625.
                pGain = pGain / gainDivisionValue;
                iGain = iGain / gainDivisionValue;
                dGain = dGain / gainDivisionValue;
            }

            /// <summary>
            /// NaN and MinValue mark that no good row has been recorded yet; Iteration tests both.
            /// </summary>
            private double previousFilteredFrostCoverage = double.NaN;
            private DateTime previousDateTime = DateTime.MinValue;
        }
    }
}
