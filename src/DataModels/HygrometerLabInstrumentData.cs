using System;
using System.Windows.Forms;
using RadiosondeParsingLibrary;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// A container object which holds the information read in from a standard SkySonde *L1
    /// format data file. As of 3/16/16, this format has retired, but holds lab instrument data analogous to
    /// that of the Hygrometer (~secsSinceMidnight [s], frost coverage, corrected frost coverage, sunlight, frostpoint [ADC],
    /// optics temp [ADC], optics heater [PWM], mirror heater [PWM], pressure [mb], pressure sensor temp [deg c], avr frostpoint(?),
    /// bv [V], optics temp [deg C], frostpoint [deg C], WVMR [ppmv]
    /// </summary>
    public class HygrometerLabInstrumentData : InstrumentData
    {
        protected DataSet dataSet;

        /// <summary>
        /// Gets the current DataSet
        /// </summary>
        public DataSet DataSet
        {
            get { return dataSet; }
            protected set { dataSet = value; }
        }

        /// <summary>
        /// Gets a reference to the 'DataSet dataSet' property's HeaderDict object
        /// </summary>
        public HeaderDictionary HeaderDict
        {
            get { return dataSet.HeaderDict; }
        }

        /// <summary>
        /// Gets a reference to the 'DataSet dataSet' property's DescriptionDict object
        /// </summary>
        public DescriptionDictionary DescriptionDict
        {
            get { return dataSet.DescriptionDict; }
        }

        // INDEX INFORMATION PROPERTIES

        /// <summary>
        /// Gets or sets the sec since midnight [s] index of the data file
        /// </summary>
        public int SecSinceMidnightIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the frost coverage index of the data file
        /// </summary>
        public int FrostCoverageIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the corrected frost coverage index of the data file
        /// </summary>
        public int CorrectedFrostCoverageIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the sunlight index of the data file
        /// </summary>
        public int SunlightIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the frostpoint [ADC] index of the data file
        /// </summary>
        public int FrostpointADCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the optics temp [ADC] index of the data file
        /// </summary>
        public int OpticsTempADCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the optics heater [PWM] index of the data file
        /// </summary>
        public int OpticsHeaterPWMIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the mirror heater [PWM] index of the data file
        /// </summary>
        public int MirrorHeaterPWMIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the pressure [mb] index of the data file
        /// </summary>
        public int PressureIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the pressure sensor temp [deg C] index of the data file
        /// </summary>
        public int PressureSensorTemperatureIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the avr frostpoint(?)[?] index of the data file
        /// </summary>
        public int AVRAverageFrostpointIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the battery voltage [V] index of the data file
        /// </summary>
        public int BatteryVoltageIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the optics temp [deg C] index of the data file
        /// </summary>
        public int OpticsTempDegCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the frostpoint [deg C] index of the data file
        /// </summary>
        public int FrostpointDegCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the frostpoint (uncorrected) [deg C] index of the data file
        /// </summary>
        public int FrostpointUncorrectedDegCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the WVMR [ppmv] index of the data file
        /// </summary>
        public int WaterVaporMixingRatioIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the normalized frost coverage index of the data file
        /// </summary>
        public int NormalizedFrostCoverageIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the normalized corrected frost coverage index of the data file
        /// </summary>
        public int NormalizedCorrectedFrostCoverageIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the median filter enabled index of the data file
        /// </summary>
        public int MedianFilterEnabledIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the system error ID index of the data file
        /// </summary>
        public int SystemErrorIDIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the pressure offset [mb] index of the data file
        /// </summary>
        public int PressureOffsetIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the auto gain changes enabled index of the data file
        /// </summary>
        public int AutoGainChangesEnabledIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the p gain index of the data file
        /// </summary>
        public int PGainIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the i gain index of the data file
        /// </summary>
        public int IGainIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the d gain index of the data file
        /// </summary>
        public int DGainIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the proportional value index of the data file
        /// </summary>
        public int ProportionalValueIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the integral value index of the data file
        /// </summary>
        public int IntegralValueIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the differential value index of the data file
        /// </summary>
        public int DifferentialValueIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the zoom level index of the data file
        /// </summary>
        public int ZoomLevelIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the mirror heater setpoint index of the data file
        /// </summary>
        public int MirrorHeaterSetpointIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the mirror max temperature [PWM] index of the data file
        /// </summary>
        public int MirrorMaxTemperatureIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the mirror thermistor number index of the data file
        /// </summary>
        public int MirrorThermistorNumberIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the resistance at 0 deg C index of the data file
        /// </summary>
        public int Resistance0DegCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the resistance at -45 deg C index of the data file
        /// </summary>
        public int ResistanceM45DegCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the resistance at -79 deg C index of the data file
        /// </summary>
        public int ResistanceM79DegCIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the original flags index of the data file
        /// </summary>
        public int OriginalFlagsIndex { get; protected set; }

        /// <summary>
        /// Gets or sets the mixing ratio wrt. liquid index of the data file
        /// </summary>
        public int WaterVaporMixingRatioLiquidIndex { get; protected set; }

		/// <summary>
		/// Gets or sets the lab hygrometer flow rate index of the data file
		/// </summary>
		public int FlowRateIndex { get; set; }

        /// <summary>
        /// Initializes an instance of the HygrometerLabInstrumentData class.
        /// Parses the *L1 data file from the HeaderDictionary index, populating its members
        /// </summary>
        public HygrometerLabInstrumentData(DataSet dataSet)
        {
            // Copy the reference to the provided DataSet instance
            this.dataSet = dataSet;

            // Populate the HygrometerData dataset with the following indices from the file, flagging
            // errors when needed.
            // Mandatory indexes are assigned to the value parsed from HeaderDict; optional indexes
            // don't trouble if the header is missing, as long as there aren't bounds issues
            // Add to this list as needed when new options become available
            SecSinceMidnightIndex = HeaderDict.IndexOf(new[] { "sec since midnight [GMT]", "Time_UTC" }, false);
            // Passing false makes each header optional, and a missing header leaves its index
            // negative. Every index this class reads is checked for >= 0 before its column is
            // touched, or it triggers an exception.
            FrostCoverageIndex = HeaderDict.IndexOf("frost coverage", false);
            CorrectedFrostCoverageIndex = HeaderDict.IndexOf("corrected frost coverage", false);
            SunlightIndex = HeaderDict.IndexOf("sunlight", false);
            FrostpointADCIndex = HeaderDict.IndexOf("frostpoint [ADC]", false);
            OpticsTempADCIndex = HeaderDict.IndexOf("optics temp [ADC]", false);
            OpticsHeaterPWMIndex = HeaderDict.IndexOf("optics heater [PWM]", false);
            MirrorHeaterPWMIndex = HeaderDict.IndexOf("mirror heater [PWM]", false);
            // Either header name is accepted, so files using either naming style map onto the same
            // index.
            PressureIndex = HeaderDict.IndexOf(new[] { "pressure [mb]", "Pressure" }, false);
            PressureSensorTemperatureIndex = HeaderDict.IndexOf("pressure sensor temp [deg C]", false);
            AVRAverageFrostpointIndex = HeaderDict.IndexOf("avr average frostpoint [deg C]", false);
            BatteryVoltageIndex = HeaderDict.IndexOf("battery voltage [V]", false);
            OpticsTempDegCIndex = HeaderDict.IndexOf("optics temp [deg C]", false);
            FrostpointDegCIndex = HeaderDict.IndexOf(new[] { "frostpoint [deg C]", "Frostpoint_Temperature" }, false);
            FrostpointUncorrectedDegCIndex = HeaderDict.IndexOf("frostpoint (uncorrected) [deg C]", false);
            WaterVaporMixingRatioIndex = HeaderDict.IndexOf(new[] { "wv mixing ratio [ppmv]", "Water_Vapor_Mixing_Ratio" }, false);
            NormalizedFrostCoverageIndex = HeaderDict.IndexOf("normalized frost coverage", false);
            NormalizedCorrectedFrostCoverageIndex = HeaderDict.IndexOf("normalized corrected frost coverage", false);
            MedianFilterEnabledIndex = HeaderDict.IndexOf("median filter enabled", false);
            SystemErrorIDIndex = HeaderDict.IndexOf("system error id", false);
            PressureOffsetIndex = HeaderDict.IndexOf("pressure offset [mb]", false);
            AutoGainChangesEnabledIndex = HeaderDict.IndexOf("auto gain changes enabled", false);
            PGainIndex = HeaderDict.IndexOf("p gain", false);
            IGainIndex = HeaderDict.IndexOf("i gain", false);
            DGainIndex = HeaderDict.IndexOf("d gain", false);
            ProportionalValueIndex = HeaderDict.IndexOf("proportional value", false);
            IntegralValueIndex = HeaderDict.IndexOf("integral value", false);
            DifferentialValueIndex = HeaderDict.IndexOf("differential value", false);
            ZoomLevelIndex = HeaderDict.IndexOf("zoom level", false);
            MirrorHeaterSetpointIndex = HeaderDict.IndexOf("mirror heater setpoint", false);
            MirrorMaxTemperatureIndex = HeaderDict.IndexOf("mirror max temperature [PWM]", false);
            MirrorThermistorNumberIndex = HeaderDict.IndexOf("mirror thermistor number", false);
            Resistance0DegCIndex = HeaderDict.IndexOf("resistance at 0 deg C", false);
            ResistanceM45DegCIndex = HeaderDict.IndexOf("resistance at -45 deg C", false);
            ResistanceM79DegCIndex = HeaderDict.IndexOf("resistance at -79 deg C", false);
            // This column feeds GoodHygroLabInstrumentFlag in the loop below. A row counts as good
            // only when the stored value is exactly 3 (bits 0 and 1 both set), so a value of 1
            // counts as bad.
            OriginalFlagsIndex = HeaderDict.IndexOf("hygro lab instrument flag", false);
            // InitialCalculations creates a column under this exact header name when it is
            // missing, so the two names must stay identical.
            WaterVaporMixingRatioLiquidIndex = HeaderDict.IndexOf("Water_Vapor_Mixing_Ratio_WRT_Liquid", false);
			// Unlike the other indexes, FlowRateIndex has a public setter. The time conversion
			// that follows reads row 0, so the DataSet must hold at least one row. Every row is
			// measured from midnight of that first row's date, and the int cast drops fractions. A
			// row at 01:00:05.9 on the following day gives 86400 + 3605 = 90005.
			FlowRateIndex = HeaderDict.IndexOf("Flow Rate", false);

            // Offset from midnight array for this file:
            var midnightOffset = new DateTime(dataSet[0].DateTime.Year, dataSet[0].DateTime.Month, dataSet[0].DateTime.Day, 0, 0, 0);

            // Parse the each row of data into the dataset:
            for (int i = 0; i < dataSet.Count; i++)
            {
                // Calculate sec since midnight from the DateTime
                if (SecSinceMidnightIndex >= 0)
                    dataSet[i][SecSinceMidnightIndex] = (int)(dataSet[i].DateTime - midnightOffset).TotalSeconds;

                // Notes on OriginalFlags : 
                // bit 0 - sunlight - 0 if sunlight detected (tells the hygrometer to block error detections)
                // bit 1 - optics tempurature oscillation detection - 1 if oscillation not present
                // bit 2 - ? - ?
                if (OriginalFlagsIndex >= 0)
                    dataSet[i].GoodHygroLabInstrumentFlag = dataSet[i][OriginalFlagsIndex] == 3;
            }
        }

        /// <summary>
        /// Once the column exists its index is non-negative, so calling this again neither adds a
        /// second column nor recomputes it. A file that already carries the column keeps its own
        /// values.
        /// </summary>
        public override void InitialCalculations()
        {
            // First calculate WVMR WRT liquid if there is pressure/frostpoint, but no column for WVMR WRT liquid
            // Do this first as part of Partial Vapor Pressure Error Workaround procedure
            if (WaterVaporMixingRatioLiquidIndex < 0 &&
                PressureIndex >= 0 && FrostpointDegCIndex >= 0)
            {
                // AddColumn returns the position of the new column. It has to be stored before the
                // call below, because CalculateWaterVaporMixingRatioWRTLiquid throws while this
                // index is still negative.
                WaterVaporMixingRatioLiquidIndex = dataSet.AddColumn(double.NaN, "Water_Vapor_Mixing_Ratio_WRT_Liquid", "", DataRow.FlagType.HYGRO_LAB_INSTRUMENT_FLAG);
                CalculateWaterVaporMixingRatioWRTLiquid();
            }
        }

        /// <summary>
        /// Overwrites the ice mixing ratio, and the liquid one if present, in every row from that
        /// row's current pressure and frostpoint. Values that came from the file are replaced, so
        /// this must run after any pressure change to keep the ratios consistent.
        /// </summary>
        public override void RecalculateFromPressureOrAltitudeChange()
        {
            for (int i = 0; i < dataSet.Count; i++)
            {
                DataRow row = dataSet[i];
                // A row is rewritten only when the pressure, frostpoint and ice mixing ratio
                // columns all exist. Without an ice mixing ratio column the liquid column is not
                // refreshed either, even if InitialCalculations created it.
                if(PressureIndex >= 0 && FrostpointDegCIndex >= 0 && WaterVaporMixingRatioIndex >= 0)
                {
                    double frostpointTemp = row[FrostpointDegCIndex];
                    double pressure = row[PressureIndex];

                    double vaporPressureIce = ExtraCalculations.VaporPressIce(frostpointTemp);
                    // The mixing ratio in ppmv is e / (p - e) * 1e6, so e and the pressure column
                    // must be in the same units. Example: e = 0.01 mb at p = 100 mb gives 0.01 /
                    // 99.99 * 1e6, about 100.01 ppmv. When p equals e, the double division gives
                    // infinity rather than throwing, and a NaN pressure gives NaN.
                    double waterVaporMixingRatio = (vaporPressureIce / (pressure - vaporPressureIce)) * 1e6;
                    row[WaterVaporMixingRatioIndex] = waterVaporMixingRatio;

                    if (WaterVaporMixingRatioLiquidIndex >= 0)
                    {
                        // The liquid ratio uses the same pressure and frostpoint temperature,
                        // changing only the saturation term, so the two columns differ only by
                        // vapour pressure over liquid versus ice.
                        double vaporPressureLiquid = ExtraCalculations.VaporPressLiquid(frostpointTemp);
                        double waterVaporMixingRatioLiquid = (vaporPressureLiquid / (pressure - vaporPressureLiquid)) * 1e6;
                        row[WaterVaporMixingRatioLiquidIndex] = waterVaporMixingRatioLiquid;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates Water_Vapor_Mixing_Ratio_WRT_Liquid using liquid vapor pressure equation
        /// </summary>
        private void CalculateWaterVaporMixingRatioWRTLiquid()
        {
            // Calculate the water vapor mixing ratio or determine that it needs to be calculated
            if (PressureIndex < 0 || FrostpointDegCIndex < 0)
                throw new Exception("No pressure/frostpoint data found for mixing ratio wrt liquid calculation");

            // InitialCalculations adds the column just before calling here, so this holds on that
            // path.
            if (WaterVaporMixingRatioLiquidIndex < 0)
                throw new Exception("No storage column exists for water vapor mixing ratio wrt liquid");
            
            // Every row is filled, whatever its GoodHygroLabInstrumentFlag.
            for (int i = 0; i < dataSet.Size(); ++i)
            {
                DataRow row = dataSet[i];
                double pressure = row[PressureIndex];
                double frostpointTemp = row[FrostpointDegCIndex];

                double vaporPressureLiquid = ExtraCalculations.VaporPressLiquid(frostpointTemp);
                // This is the same e / (p - e) form as the ice ratio, scaled to ppmv; 1000000
                // equals the 1e6 used there.
                double waterVaporMixingRatioLiquid = (vaporPressureLiquid / (pressure - vaporPressureLiquid)) * 1000000;

                row[WaterVaporMixingRatioLiquidIndex] = waterVaporMixingRatioLiquid;
            }
        }
    }
}
