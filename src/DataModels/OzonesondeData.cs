/*
 * Reads ozone column positions and calibration metadata from a sonde data set, picks a pump
 * efficiency model, and recomputes the ozone columns in place. Each calculation is a private
 * nested class built on AbstractCalculation. That base runs Setup, then Iteration on every row in
 * index order, then Finish, and each public wrapper creates a fresh instance, so per-run state
 * never carries over. Every calculation reads and writes the shared DataSet rows, including the
 * pressure and altitude columns indexed through RadiosondeData, and stores any column it adds back
 * into this object's index properties. The usual order is cell current when absent, then ozone
 * pressure and mixing ratio, then the total-column stop row, then total column ozone, the optional
 * Oltmans correction and the uncertainty columns.
 */
using AllenLib;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using MLSSatelliteWVMRLibrary;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels.Names;
using SkySonde_Processor.DataModels.PumpEfficiency;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SkySonde_Processor.DataModels
	{
	/// <summary>
	/// Column indexes and metadata are set once by the constructor, and the calculation classes
	/// update them later. A negative index is treated everywhere as an absent column. Calculations
	/// return false after reporting through ErrorStatusHandler, while broken preconditions throw.
	/// </summary>
	public class OzonesondeData : InstrumentData
		{
		// Start of non-data members

		protected DataSet dataSet;
		/// <summary>
		/// Supplies the pressure and altitude column indexes, launch time and station position. Its
		/// indexes point into the same dataSet rows that hold the ozone columns.
		/// </summary>
		protected RadiosondeData radiosondeData;
		/// <summary>
		/// Set by the constructor from the description metadata. It maps a pressure to the
		/// correction factor used by the cell current, ozone pressure and uncertainty formulas.
		/// </summary>
		protected SkySonde_Processor.DataModels.PumpEfficiency.PumpEfficiency pumpEfficiency;
		/// <summary>
		/// Only passed on to the satellite profile data sets built in StartMLSDownloading.
		/// </summary>
		private AbstractController.SetProgressDelegate setProgress;
		/// <summary>
		/// Stays null until StartMLSDownloading. Total column ozone uses it only if it already
		/// holds profiles when that calculation's Setup runs.
		/// </summary>
		protected SatelliteOzoneProfileDataSet mlsDataSet = null;
		/// <summary>
		/// Created only when the near-real-time download setting is on. The calculations here never
		/// read it.
		/// </summary>
		protected SatelliteOzoneProfileDataSet mlsNRTDataSet = null;
		/// <summary>
		/// Static and built lazily by the first total column calculation, then shared by every
		/// instance for the SBUV residual lookup.
		/// </summary>
		private static SBUVSondeSageClimatology sbuvSondeSageClimatology;

		// End of non-data members

		// Start of calculation methods

		public bool CalculateCellCurrent()
			{
			// CellCurrentCalc throws when the cell current column already exists, so callers must
			// check OzoneCellCurrentIndex first, as InitialCalculations does.
			return new CellCurrentCalc().Calculate(radiosondeData, this);
			}

		/// <summary>
		/// Rebuilds every ozone field that depends on ozone pressure, stopping at the first step
		/// that reports failure. When calcO3Pressure is true, ozone pressure is recomputed from
		/// cell current, so the Oltmans correction always scales freshly computed values and never
		/// an already corrected column.
		/// </summary>
		public bool CalculateOzoneFields(bool calcO3Pressure, bool applyOltmansCorrection, double oltmansTermA, double oltmansTermB)
			{
			// Total column ozone integrates the ozone pressure column, so that column must be
			// current first.
			if (!CalculateOzonePressureAndMixingRatio(calcO3Pressure))
				return false;
			else if (!CalculateTotalColumnOzone())
				return false;
			else
				{
				// The correction reads the total column just computed, scales ozone pressure with
				// it, and then mixing ratio and total column are rebuilt from the scaled pressure.
				if (applyOltmansCorrection)
					{
					// Without recomputation the correction would multiply the stored column, which
					// may already carry an earlier correction.
					if (!calcO3Pressure)
						throw new Exception("Ozone pressure required for Oltmans correction");

					if (!ApplyOltmansSolutionCorrection(oltmansTermA, oltmansTermB))
						return false;

					// Passing false keeps the corrected ozone pressure and only recomputes mixing
					// ratio from it.
					if (!CalculateOzonePressureAndMixingRatio(false))
						return false;
					if (!CalculateTotalColumnOzone())
						return false;
					}

				// The return value is ignored, so a failed uncertainty setup does not make this
				// method fail.
				CalculateOzonesondeUncertainty();

				ErrorStatusHandler.ReportStatusMessage("Successfully calculated all ozone fields");

				return true;
				}
			}

		/// <summary>
		/// When calcO3Pressure is false, the existing ozone pressure column is read as stored and
		/// only mixing ratio is rewritten.
		/// </summary>
		private bool CalculateOzonePressureAndMixingRatio(bool calcO3Pressure)
			{
			return new OzonePressureAndMixingRatioCalc().Calculate(radiosondeData, this, calcO3Pressure);
			}

		/// <summary>
		/// Sets the new background, then reruns the full chain with the current Oltmans flag and
		/// terms. On failure only the BackgroundCurrent property is restored and false is returned.
		/// </summary>
		public bool AdjustBackgroundCurrent(double newBackground)
			{
			double oldBackground = this.BackgroundCurrent;
			this.BackgroundCurrent = newBackground;

			// Passing true forces ozone pressure to be rebuilt from cell current, which is what
			// makes the new background take effect.
			if (!CalculateOzoneFields(true, OltmansSolutionCorrectionApplied, OltmansTermA, OltmansTermB))
				{
				this.BackgroundCurrent = oldBackground;
				ErrorStatusHandler.ReportStatusErrorMessage("Ozone field recalculation failed, reverting to original background current");
				return false;
				}

			return true;
			}

		/// <summary>
		/// On success its Finish records the applied flag and both terms, so later recalculations
		/// reapply the same correction.
		/// </summary>
		private bool ApplyOltmansSolutionCorrection(double termA, double termB)
			{
			return new ApplyOltmansSolutionCorrectionCalc().Calculate(radiosondeData, this, termA, termB);
			}

		public bool CalculateTotalColumnOzone()
			{
			return new TotalColumnOzoneCalc().Calculate(radiosondeData, this);
			}

		/// <summary>
		/// Also returns false when Setup restores the stop row from the description text, because
		/// Setup returns false there to skip the row scan.
		/// </summary>
		public bool CalculateTotalColumnStopRowIndex()
			{
			return new TotalColumnStopRowIndexCalc().Calculate(radiosondeData, this);
			}

		/// <summary>
		/// Returns false unless the pump temperature correction has been applied and the solution,
		/// A/D system, flowrate correction type and sonde type are all recognized.
		/// </summary>
		public bool CalculateOzonesondeUncertainty()
			{
			return new OzonesondeUncertaintyCalc().Calculate(radiosondeData, this);
			}

		/// <summary>
		/// Replaces the background current with IB2, capped by a per-solution limit, and recomputes
		/// all ozone fields. IB2, the background and the solution name must all be present, and the
		/// solution must match one of three known descriptions.
		/// </summary>
		public bool NormalizeBackgroundCurrent()
			{
			if (double.IsNaN(this.CellBackgroundIB2))
				{
				ErrorStatusHandler.ReportError("bkg normalization error", "Missing IB2 (prep background #3) for ozone background normalization.");
				return false;
				}
			else if (double.IsNaN(this.BackgroundCurrent))
				{
				ErrorStatusHandler.ReportError("bkg normalization error", "Missing background current for ozone background normalization.");
				return false;
				}
			else if (this.SolutionName.Trim() == "")
				{
				ErrorStatusHandler.ReportError("bkg normalization error", "Missing solution name for ozone background normalization.");
				return false;
				}
			else
				{
				// Kept so the property can be restored if the recomputation fails.
				double oldBkgCurrent = this.BackgroundCurrent;

				double ib2 = this.CellBackgroundIB2;
				// A negative IB2 counts as zero. For example, -0.01 becomes 0 and is then used as
				// the new background.
				if (ib2 < 0)
					ib2 = 0;

				// Known solutions are found by substring in the loaded solution list, but the
				// comparisons below need an exact match with the full description.
				var solution1_per_1_10th_default = FileHelper.OzonesondeSolutionList.Find(x => x.Description.Contains("1% 1/10th Buffer"));
				var solution1_per_full_default = FileHelper.OzonesondeSolutionList.Find(x => x.Description.Contains("1% Full Buffer"));
				var solution2_per_no_default = FileHelper.OzonesondeSolutionList.Find(x => x.Description.Contains("2% No Buffer"));
				if (solution1_per_1_10th_default == null || (solution1_per_full_default == null || solution2_per_no_default == null))
					{
					ErrorStatusHandler.ReportError("bkg normalization error", "Could not find default solution types for background normalization");
					return false;
					}

				// With the full buffer solution the limit depends on launch year. For example, a
				// 1995 launch with IB2 0.12 exceeds 0.09 and becomes 0.07, IB2 0.05 is kept, and a
				// 1988 launch with IB2 0.12 exceeds 0.11 and becomes 0.09.
				if (this.SolutionName == solution1_per_full_default.Description)
					{
					if (this.radiosondeData.LaunchDateTime.Year < 1991)
						{
						if (ib2 > 0.11)
							ib2 = 0.09;
						}
					else
						{
						if (ib2 > 0.09)
							ib2 = 0.07;
						}
					}
				else if (this.SolutionName == solution2_per_no_default.Description)
					{
					// For example, IB2 0.05 exceeds 0.04 and becomes 0.02, while 0.03 is kept as
					// is.
					if (ib2 > 0.04)
						ib2 = 0.02;
					}
				else if (this.SolutionName == solution1_per_1_10th_default.Description)
					{
					if (ib2 > 0.04)
						ib2 = 0.02;
					}
				else
					{
					// Any other solution name leaves the background untouched and fails.
					ErrorStatusHandler.ReportError("bkg normalization error", "Unknown solution type for bkg normalization: " + this.SolutionName);
					return false;
					}

				this.BackgroundCurrent = ib2;

				// Recomputes with ozone pressure rebuilt from cell current, so the new background
				// reaches every dependent column.
				if (!CalculateOzoneFields(true, OltmansSolutionCorrectionApplied, OltmansTermA, OltmansTermB))
					{
					this.BackgroundCurrent = oldBkgCurrent;
					ErrorStatusHandler.ReportStatusErrorMessage("Ozone field recalculation failed, reverting to original background current");
					return false;
					}

				return true;
				}
			}

		/// <summary>
		/// Rewrites the pump temperature column from the raw column each time, so repeated calls
		/// give the same result rather than stacking corrections.
		/// </summary>
		public bool CorrectOzonePumpTemperature()
			{
			return new CorrectOzonePumpTemperatureCalc().Calculate(radiosondeData, this);
			}

		// End of calculation methods

		// Start of basic ozonesonde data fields

		public DataSet DataSet
			{
			get { return this.dataSet; }
			protected set { this.dataSet = value; }
			}

		/// <summary>
		/// Both dictionaries are read from the current dataSet on each access and are not cached.
		/// </summary>
		public HeaderDictionary HeaderDict
			{
			get { return this.dataSet.HeaderDict; }
			}

		public DescriptionDictionary DescriptionDict
			{
			get { return this.dataSet.DescriptionDict; }
			}

		// End of basic ozonesonde data fields

		// Start of calculated variable index fields

		public int OzoneCellCurrentIndex { get; protected set; }

		/// <summary>
		/// Each index below starts from a header lookup in the constructor. The calculation that
		/// fills a missing column adds it to the dataSet and stores the new index here.
		/// </summary>
		public int OzonePressureIndex { get; protected set; }

		public int OzoneMixingRatioIndex { get; protected set; }

		public int PumpTemperatureIndex { get; protected set; }

		/// <summary>
		/// If this column is absent, the pump temperature correction creates it by copying the
		/// uncorrected pump temperatures before overwriting them.
		/// </summary>
		public int PumpTemperatureRawIndex { get; protected set; }

		public int PumpCurrentIndex { get; protected set; }

		public int OzonesondeBatteryIndex { get; protected set; }

		/// <summary>
		/// Holds a running total per row: zero at the first seeded row, growing up to the stop row
		/// and held constant after it.
		/// </summary>
		public int TotalColumnOzoneIndex { get; protected set; }

		/// <summary>
		/// Each row holds the same running total plus an extra term built from the latest layer's
		/// mean ozone pressure.
		/// </summary>
		public int TotalColumnOzoneWithExtrapolationIndex { get; protected set; }

		/// <summary>
		/// Each row holds the running total plus a climatological residual chosen by latitude,
		/// pressure and month.
		/// </summary>
		public int TotalColumnOzoneSBUVIndex { get; protected set; }

		/// <summary>
		/// All five uncertainty columns are written as percentages, and rows with no pressure get
		/// NaN.
		/// </summary>
		public int CellAndBkgCurrentUncertaintyIndex { get; protected set; }

		public int ConversionEfficiencyUncertaintyIndex { get; protected set; }

		public int FlowrateUncertaintyIndex { get; protected set; }

		public int PumpTemperatureUncertaintyIndex { get; protected set; }

		public int TotalUncertaintyIndex { get; protected set; }

		// End of calculated variable index fields

		// Start of pump efficiency fields

		public SkySonde_Processor.DataModels.PumpEfficiency.PumpEfficiency PumpEfficiency
			{
			get { return pumpEfficiency; }
			set { pumpEfficiency = value; }
			}

		// End of pump efficiency fields

		// Start of total column ozone fields

		public int TotalOzoneStopRowIndex { get; set; }

		/// <summary>
		/// Set to null at the end of every InitialCalculations run.
		/// </summary>
		public WaveLaminaeCalculations WaveLaminaeCalcs { get; set; }

		/// <summary>
		/// Throws when the column or stop row is missing. Returns NaN when the pressure read at the
		/// stop row is above 32, so a profile ending at 35 gives NaN and one ending at 20 gives the
		/// column value read through FirstGoodValue.
		/// </summary>
		public double TotalColumnOzoneWithoutResidual
			{
			get
				{
				if (this.TotalColumnOzoneIndex < 0)
					throw new Exception("Invalid total column ozone index for total column retrieval");

				if (this.TotalOzoneStopRowIndex < 0 || this.TotalOzoneStopRowIndex >= this.dataSet.Count)
					throw new Exception("No total ozone stop row index setup for total column ozone retrieval");

				double stopRowPressure = ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.radiosondeData.PressureIndex, true);
				if (stopRowPressure > 32.0)
					return double.NaN;

				return ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.TotalColumnOzoneIndex, false);
				}
			}

		/// <summary>
		/// Applies the same index checks and the same NaN rule above 32 as the plain total, but
		/// reads the extrapolated column.
		/// </summary>
		public double TotalColumnOzoneWithCMR
			{
			get
				{
				if (this.TotalColumnOzoneWithExtrapolationIndex < 0)
					throw new Exception("Invalid total column ozone with CMR index for total column retrieval");

				if (this.TotalOzoneStopRowIndex < 0 || this.TotalOzoneStopRowIndex >= this.dataSet.Count)
					throw new Exception("No total ozone stop row index setup for total column ozone retrieval");

				double stopRowPressure = ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.radiosondeData.PressureIndex, true);
				if (stopRowPressure > 32.0)
					return double.NaN;

				return ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.TotalColumnOzoneWithExtrapolationIndex, false);
				}
			}

		/// <summary>
		/// Applies the same index checks and the same NaN rule above 32 as the plain total, but
		/// reads the SBUV column.
		/// </summary>
		public double TotalColumnOzoneWithSBUV
			{
			get
				{
				if (this.TotalColumnOzoneSBUVIndex < 0)
					throw new Exception("Invalid total column ozone with SBUV index for total column retrieval");

				if (this.TotalOzoneStopRowIndex < 0 || this.TotalOzoneStopRowIndex >= this.dataSet.Count)
					throw new Exception("No total ozone stop row index setup for total column ozone retrieval");

				double stopRowPressure = ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.radiosondeData.PressureIndex, true);
				if (stopRowPressure > 32.0)
					return double.NaN;

				return ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.TotalColumnOzoneSBUVIndex, false);
				}
			}

		/// <summary>
		/// Unlike the total column getters, this one has no pressure limit and returns the stop row
		/// pressure whatever its value.
		/// </summary>
		public double PressureAtTotalOzoneStop
			{
			get
				{
				if (this.radiosondeData.PressureIndex < 0)
					throw new Exception("Invalid pressure for pressure at total ozone stop retrieval");

				if (this.TotalOzoneStopRowIndex < 0 || this.TotalOzoneStopRowIndex >= this.dataSet.Count)
					throw new Exception("No total ozone stop row index setup for total column ozone stop pressure retrieval");

				return ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.radiosondeData.PressureIndex, true);
				}
			}

		public double AltitudeAtTotalOzoneStop
			{
			get
				{
				if (this.radiosondeData.AltitudeIndex < 0)
					throw new Exception("Invalid altitude for altitude at total ozone stop retrieval");

				if (this.TotalOzoneStopRowIndex < 0 || this.TotalOzoneStopRowIndex >= this.dataSet.Count)
					throw new Exception("No total ozone stop row index setup for total column ozone stop altitude retrieval");

				return ExtraCalculations.FirstGoodValue(this.dataSet, this.TotalOzoneStopRowIndex, this.radiosondeData.AltitudeIndex, true);
				}
			}

		/// <summary>
		/// Stays NaN until a total column run finds MLS profiles, and then holds the sonde total
		/// extended through the MLS levels.
		/// </summary>
		public double TotalColumnOzoneMLS { get; protected set; }

		/// <summary>
		/// Equals TotalColumnOzoneMLS minus the sonde total at the stop row.
		/// </summary>
		public double TotalColumnOzoneMLSResidual { get; protected set; }

		public SatelliteOzoneProfileDataSet MLSDataSet
			{
			get { return this.mlsDataSet; }
			set { this.mlsDataSet = value; }
			}

		public SatelliteOzoneProfileDataSet MLSNRTDataSet
			{
			get { return this.mlsNRTDataSet; }
			set { this.mlsNRTDataSet = value; }
			}

		// End of total column ozone fields

		// Start of description info ozone fields

		public string OzonesondeNumber { get; protected set; }
		/// <summary>
		/// Acts as a multiplier in the cell current and ozone pressure formulas. A NaN value makes
		/// both calculations fail in Setup.
		/// </summary>
		public double T100Flowrate { get; set; }
		/// <summary>
		/// Treated as a percentage, giving a factor of 1 + value/100. For example, 2.5 gives 1.025,
		/// and a missing value is stored as 0, which gives a factor of 1.
		/// </summary>
		public double T100FlowrateRHCorrection { get; set; }

		public double CellBackgroundIB0 { get; set; }
		public double TimeToDropFrom4To1p5uA { get; set; }
		public double CellBackgroundIB1 { get; set; }
		/// <summary>
		/// Used by background normalization and by the uncertainty calculation, both of which treat
		/// a negative value as zero.
		/// </summary>
		public double CellBackgroundIB2 { get; set; }
		/// <summary>
		/// Subtracted from cell current before the ozone pressure conversion and in the uncertainty
		/// denominator.
		/// </summary>
		public double BackgroundCurrent { get; set; }
		/// <summary>
		/// Compared against the known solution descriptions by normalization, the Oltmans warning
		/// check and the uncertainty calculation.
		/// </summary>
		public string SolutionName { get; set; }
		/// <summary>
		/// True when the file says "yes" in any letter case, and also set by the Oltmans
		/// calculation's Finish after a correction is applied.
		/// </summary>
		public bool OltmansSolutionCorrectionApplied { get; protected set; }
		/// <summary>
		/// Defaults used when the description lacks parsable terms. The constructor overwrites
		/// these fields directly through TryParse.
		/// </summary>
		private double oltmansTermA = 1.000;
		private double oltmansTermB = 0.400;
		public double OltmansTermA
			{
			get { return oltmansTermA; }
			protected set { oltmansTermA = value; }
			}
		public double OltmansTermB
			{
			get { return oltmansTermB; }
			protected set { oltmansTermB = value; }
			}
		/// <summary>
		/// Read from the file, set to true by the pump temperature correction, and required by the
		/// uncertainty calculation.
		/// </summary>
		public bool PumpTemperatureCorrectionApplied { get; protected set; }
		/// <summary>
		/// A percentage added to ozone pressure, or NaN when absent. It is applied only for values
		/// from 0 up to 50 and only when the sonde number starts with 6A.
		/// </summary>
		public double Ozonesonde6ASondeTypeCorrection { get; set; }
		/// <summary>
		/// These flowrate and solution descriptors are kept exactly as read and are not parsed in
		/// this class.
		/// </summary>
		public string LabTemperatureForFlowrate { get; protected set; }
		public string LabHumidityForFlowrate { get; protected set; }
		public string PumpTempForFlowrate { get; protected set; }
		public string SamplingHumidityForFlowrate { get; protected set; }
		public string LabPressureForFlowrate { get; protected set; }
		public string SolutionVolume { get; protected set; }
		public string ADSystem { get; protected set; }
		/// <summary>
		/// Must be climatology, theoretical calc or measured in any letter case, or the uncertainty
		/// calculation fails.
		/// </summary>
		public string FlowrateCorrectionType { get; set; }

		// End of of description info ozone fields

		public OzonesondeData(DataSet dataSet, RadiosondeData radiosondeData, AbstractController.SetProgressDelegate setProgress)
			{
			// Finds column indexes, reads metadata, checks that the pump temperature columns agree
			// with the correction flag, and selects a pump efficiency model. Any of these steps
			// can throw on missing or unparsable required values.
			this.dataSet = dataSet;
			this.radiosondeData = radiosondeData;
			this.setProgress = setProgress;

			// Used to split the pressure and value lists of a pressure-pair pump efficiency.
			char[] commaSeparators = new char[] { ',' };

			#region finding header indexes
			// First find the header fields we need
			this.OzoneCellCurrentIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzoneCellCurrentStrings, false);
			this.OzonePressureIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzonePressureStrings, false);
			// Either column alone is enough, because cell current and ozone pressure can each be
			// derived from the other.
			if (OzoneCellCurrentIndex < 0 && OzonePressureIndex < 0)
				throw new Exception("Both ozone cell current and ozone pressure are missing... cannot make any ozone calculations");
			this.OzoneMixingRatioIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzoneMixingRatioStrings, false);
			this.PumpTemperatureIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzonePumpTemperatureStrings);
			this.PumpTemperatureRawIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzonePumpTemperatureRawStrings, false);
			this.PumpCurrentIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzonePumpCurrentStrings, false);
			this.OzonesondeBatteryIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.OzoneBatteryStrings, false);
			this.TotalColumnOzoneIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.TotalColumnOzoneStrings, false);
			this.TotalColumnOzoneWithExtrapolationIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.TotalColumnOzoneWithExtrapolationStrings, false);
			this.TotalColumnOzoneSBUVIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.TotalColumnOzoneSBUVStrings, false);
			this.CellAndBkgCurrentUncertaintyIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.CellAndBkgCurrentUncertaintyStrings, false);
			this.ConversionEfficiencyUncertaintyIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.ConversionEfficiencyUncertaintyStrings, false);
			this.FlowrateUncertaintyIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.FlowrateUncertaintyStrings, false);
			this.PumpTemperatureUncertaintyIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.PumpTemperatureUncertaintyStrings, false);
			this.TotalUncertaintyIndex = HeaderDict.IndexOf(OzonesondeHeaderNames.TotalUncertaintyStrings, false);

			// init total column ozone to NaN and index to 0 in case the user does not select total column calc
			this.TotalColumnOzoneMLS = double.NaN;
			this.TotalColumnOzoneMLSResidual = double.NaN;
			this.TotalOzoneStopRowIndex = 0;

			#endregion

			#region collecting metadata from the DescriptionDict and initializing variables

			this.OzonesondeNumber = DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonesondeNumberStrings);

			this.CellBackgroundIB0 = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.CellBackgroundIB0Strings, false);
			this.TimeToDropFrom4To1p5uA = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.TimeToDropFrom4To1p5uAStrings, false);
			this.CellBackgroundIB1 = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.CellBackgroundIB1Strings, false);
			this.CellBackgroundIB2 = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.CellBackgroundIB2Strings, false);
			this.BackgroundCurrent = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.BackgroundCurrentStrings, true);
			this.T100Flowrate = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.FlowrateStrings, true);
			this.T100FlowrateRHCorrection = DescriptionDict.DoubleValueOf(OzonesondeDescriptionNames.FlowrateRHCorrectionStrings, false);
			// A missing RH correction becomes 0, so the flowrate factor stays 1.
			if (double.IsNaN(this.T100FlowrateRHCorrection))
				this.T100FlowrateRHCorrection = 0.0;
			this.SolutionName = DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonesondeSolutionStrings, false);
			// Any value other than "yes", in any letter case, counts as not applied.
			this.OltmansSolutionCorrectionApplied = (DescriptionDict.ValueOf(OzonesondeDescriptionNames.OltmansSolutionCorrectionStrings, false).ToLower() == "yes");
			string oltmansTermAString = DescriptionDict.ValueOf(OzonesondeDescriptionNames.OltmansTermAStrings, false);
			string oltmansTermBString = DescriptionDict.ValueOf(OzonesondeDescriptionNames.OltmansTermBStrings, false);
			// TryParse writes into the field even when it fails, so the default is restored
			// afterwards. The message is shown only when the correction is turned on.
			if (!double.TryParse(oltmansTermAString, out oltmansTermA))
				{
				oltmansTermA = 1.000;
				if (OltmansSolutionCorrectionApplied)
					ErrorStatusHandler.ReportStatusErrorMessage("Oltmans correction term A not found... assuming default");
				}
			if (!double.TryParse(oltmansTermBString, out oltmansTermB))
				{
				oltmansTermB = 0.400;
				if (OltmansSolutionCorrectionApplied)
					ErrorStatusHandler.ReportStatusErrorMessage("Oltmans correction term B not found... assuming default");
				}
			this.LabTemperatureForFlowrate = DescriptionDict.ValueOf(OzonesondeDescriptionNames.LabTemperatureStrings, false);
			this.LabHumidityForFlowrate = DescriptionDict.ValueOf(OzonesondeDescriptionNames.LabHumidityStrings, false);
			this.PumpTempForFlowrate = DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpTempForFlowrateStrings, false);
			this.SamplingHumidityForFlowrate = DescriptionDict.ValueOf(OzonesondeDescriptionNames.SamplingHumidityForFlowrateStrings, false);
			this.LabPressureForFlowrate = DescriptionDict.ValueOf(OzonesondeDescriptionNames.LabPressureForFlowrateStrings, false);
			this.SolutionVolume = DescriptionDict.ValueOf(OzonesondeDescriptionNames.SolutionVolumeStrings, false);
			this.ADSystem = DescriptionDict.ValueOf(OzonesondeDescriptionNames.ADSystemStrings, false);
			// With no A/D system given, one is inferred. An old analog data source gives Analog,
			// an RS80 radiosonde gives V2, an unknown type stays empty, which the uncertainty
			// calculation later rejects, and any other type gives V7.
			if (this.ADSystem == "")
				{
				string orginalFileSourceString = DescriptionDict.ValueOf(DescriptionNames.OriginalFileSourceStrings, false);
				if (orginalFileSourceString == "old analog dat")
					{
					this.ADSystem = "Analog";
					}
				else
					{
					if (this.radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.RS80)
						this.ADSystem = "V2";
					else if (this.radiosondeData.RadiosondeType == ExtraCalculations.RadiosondeTypeEnum.UNKNOWN)
						this.ADSystem = "";
					else
						this.ADSystem = "V7";
					}
				}

			this.FlowrateCorrectionType = DescriptionDict.ValueOf(OzonesondeDescriptionNames.FlowrateCorrectionTypeStrings, false);

			// The flag is checked against the data just below. A mismatch throws.
			this.PumpTemperatureCorrectionApplied = dataSet.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpTemperatureCorrectionAppliedStrings, false).ToLower() == "yes";

			// sanity check for the corr/raw pump temp
			if (PumpTemperatureRawIndex >= 0 && radiosondeData.PressureIndex >= 0)
				{
				// Scans rows from launch up to, but not including, the turn row, for the first row
				// with pressure and both temperatures. If no such row exists, the values from the
				// last row with pressure are left, and a NaN among them throws.
				double firstPumpTemp = double.NaN;
				double firstRawPumpTemp = double.NaN;

				for (int i = dataSet.LaunchIndex; i < dataSet.TurnIndex; ++i)
					{
					double pressure = dataSet[i][radiosondeData.PressureIndex];
					if (!double.IsNaN(pressure))
						{
						firstPumpTemp = dataSet[i][PumpTemperatureIndex];
						firstRawPumpTemp = dataSet[i][PumpTemperatureRawIndex];
						if (!double.IsNaN(firstPumpTemp) && !double.IsNaN(firstRawPumpTemp))
							break;
						}
					}
				if (double.IsNaN(firstPumpTemp) || double.IsNaN(firstRawPumpTemp))
					throw new Exception("Could not find a good pump temp to check the pummp temperature correction");
				// For example, corrected 28.8 with raw 20.0 passes when the flag says applied,
				// while equal values with that flag set throw. With the flag unset, any difference
				// throws.
				if (this.PumpTemperatureCorrectionApplied)
					{
					if (firstPumpTemp == firstRawPumpTemp)
						throw new Exception("Pump temperature correction is marked as applied but no difference between first corr/raw values");
					}
				else
					{
					if (firstPumpTemp != firstRawPumpTemp)
						throw new Exception("Pump temperature correction is marked as NOT applied but first corr/raw values differ indicating a corr");
					}
				}

			// A missing or unparsable value becomes NaN, which turns the 6A correction off.
			string sondetype6ACorrstring = dataSet.DescriptionDict.ValueOf(OzonesondeDescriptionNames.Ozonesonde6ASondeTypeCorrectionStrings, false);
			if (double.TryParse(sondetype6ACorrstring, out double sondetype6ACorrNum))
				this.Ozonesonde6ASondeTypeCorrection = sondetype6ACorrNum;
			else
				this.Ozonesonde6ASondeTypeCorrection = double.NaN;

			// The model is chosen in this order: four cubic coefficients, else a pressure/value
			// pair list, else a coefficient set name, else a correction file name. Only 2Z.EFF, in
			// any letter case, is accepted as a file name.
			string ozonePumpCoefficients = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.CoefficientsStrings, false).Trim();
			string ozonePumpCorrectionCoeff0String = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpCoeff0Strings, false);
			if (ozonePumpCorrectionCoeff0String == "")
				{
				string pressuresString = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpEffCorrPressuresStrings, false);
				if (pressuresString == "")
					{
					if (ozonePumpCoefficients == "")
						{
						// Reached when no coefficients, pairs or name are given. Any file name
						// other than 2Z.EFF throws.
						string ozonePumpCorrectionName = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonePumpCorrectionFileStrings, true);
						if (ozonePumpCorrectionName.ToUpper() == "2Z.EFF")
							{
							this.pumpEfficiency = DefaultPumpEfficiencies.Instance.GetPumpEfficiencyByName("SkySonde Default (2ZNOAA)");
							}
						else
							{
							throw new Exception("Unrecognized pump efficiency correction file: " + ozonePumpCorrectionName);
							}
						}
					else
						{
						// The coefficient set name is looked up among the default pump
						// efficiencies.
						this.pumpEfficiency = DefaultPumpEfficiencies.Instance.GetPumpEfficiencyByName(ozonePumpCoefficients);
						}
					}
				else
					{
					// The i-th pressure pairs with the i-th value. Empty entries are removed only
					// from the pressure list, and double.Parse throws on any unparsable number.
					string[] pressureStrings = pressuresString.Split(commaSeparators, StringSplitOptions.RemoveEmptyEntries);
					string[] corrStrings = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpEffCorrValuesStrings).Split(commaSeparators);
					List<double> pressures = new List<double>();
					List<double> corrs = new List<double>();
					for (int i = 0; i < pressureStrings.Length; ++i)
						{
						pressures.Add(double.Parse(pressureStrings[i]));
						corrs.Add(double.Parse(corrStrings[i]));
						}
					this.pumpEfficiency = new PressureCorrPairsPumpEfficiency(ozonePumpCoefficients, "", pressures, corrs);
					}
				}
			else
				{
				string ozonePumpCorrectionCoeff1String = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpCoeff1Strings);
				string ozonePumpCorrectionCoeff2String = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpCoeff2Strings);
				string ozonePumpCorrectionCoeff3String = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.PumpCoeff3Strings);
				// All four coefficients must parse, or the constructor throws.
				double ozonePumpCorrectionCoeff0 = double.Parse(ozonePumpCorrectionCoeff0String);
				double ozonePumpCorrectionCoeff1 = double.Parse(ozonePumpCorrectionCoeff1String);
				double ozonePumpCorrectionCoeff2 = double.Parse(ozonePumpCorrectionCoeff2String);
				double ozonePumpCorrectionCoeff3 = double.Parse(ozonePumpCorrectionCoeff3String);
				// Four zero coefficients count as no coefficients. The name is used if a default
				// model exists under it, and otherwise the correction file name decides.
				if (ozonePumpCorrectionCoeff0 == 0.0 && ozonePumpCorrectionCoeff1 == 0.0 && ozonePumpCorrectionCoeff2 == 0.0 && ozonePumpCorrectionCoeff3 == 0.0)
					{
					if (DefaultPumpEfficiencies.Instance.CheckIfPumpEfficiencyExistsByName(ozonePumpCoefficients))
						{
						this.pumpEfficiency = DefaultPumpEfficiencies.Instance.GetPumpEfficiencyByName(ozonePumpCoefficients);
						}
					else
						{
						string ozonePumpCorrectionName = this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonePumpCorrectionFileStrings, true);
						if (ozonePumpCorrectionName.ToUpper() == "2Z.EFF")
							{
							this.pumpEfficiency = DefaultPumpEfficiencies.Instance.GetPumpEfficiencyByName("SkySonde Default (2ZNOAA)");
							}
						else
							throw new Exception("Unrecognized pump efficiency correction file: " + ozonePumpCorrectionName);
						}
					}
				else
					{
					// Nonzero coefficients build a cubic model named after the coefficient string.
					this.pumpEfficiency = new CubicCoeffPumpEfficiency(this.DescriptionDict.ValueOf(OzonesondeDescriptionNames.CoefficientsStrings, false), "", ozonePumpCorrectionCoeff0, ozonePumpCorrectionCoeff1, ozonePumpCorrectionCoeff2, ozonePumpCorrectionCoeff3);
					}
				}

			#endregion
			}

		/// <summary>
		/// Needs pressure and altitude. Cell current is derived only when the file lacks it,
		/// because CellCurrentCalc throws if the column exists. Ozone pressure must exist before
		/// the stop-row search, which requires an ozone pressure column. When cell current was
		/// derived from a file marked Oltmans- or 6A-corrected, the file's ozone pressure is kept,
		/// so no correction is applied again.
		/// </summary>
		public override void InitialCalculations()
			{
			if (this.radiosondeData.AltitudeIndex < 0 || this.radiosondeData.PressureIndex < 0)
				throw new Exception("Invalid pressure or altitude index for initial ozone calculations");

			// For example, a file with ozone pressure, no cell current and Oltmans marked yes
			// gives true. Cell current is then derived from the stored pressure, and every later
			// step reads that pressure instead of rebuilding it.
			bool filePressureKept = this.OzoneCellCurrentIndex < 0 && (this.OltmansSolutionCorrectionApplied || !double.IsNaN(this.Ozonesonde6ASondeTypeCorrection));
			if (this.OzoneCellCurrentIndex < 0)
				{
				this.CalculateCellCurrent();
				}

			this.CalculateOzonePressureAndMixingRatio(!filePressureKept);
			// Zero is the constructor's default, so the first run always searches. The search also
			// reruns when the stored stop row is no longer flagged good.
			if (this.TotalOzoneStopRowIndex == 0 || !this.DataSet[this.TotalOzoneStopRowIndex].GoodOzoneFlag)
				this.CalculateTotalColumnStopRowIndex();
			// Oltmans is requested only when pressure is recomputed, because CalculateOzoneFields
			// throws when asked to correct without recomputation.
			this.CalculateOzoneFields(!filePressureKept, this.OltmansSolutionCorrectionApplied && !filePressureKept, this.oltmansTermA, this.oltmansTermB);

			this.WaveLaminaeCalcs = null;
			}

		/// <summary>
		/// Builds the standard MLS profile set, and the near-real-time set when that setting is on,
		/// for the launch time and station position. The callback is handed to both sets.
		/// </summary>
		public void StartMLSDownloading(MLSSatelliteWVMRLibrary.MLSRetrieval.DownloadFinishedDelegate mlsDownloadFinishedExtraCallback)
			{
			this.mlsDataSet = new SatelliteOzoneProfileDataSet(this.radiosondeData.LaunchDateTime, this.radiosondeData.StationLatitude, this.radiosondeData.StationLongitude, false, this.radiosondeData, this.setProgress, mlsDownloadFinishedExtraCallback);
			if (SkySonde_Processor.Properties.Settings.Default.downloadNearRealTimeMLSData)
				this.mlsNRTDataSet = new SatelliteOzoneProfileDataSet(this.radiosondeData.LaunchDateTime, this.radiosondeData.StationLatitude, this.radiosondeData.StationLongitude, true, this.radiosondeData, this.setProgress, mlsDownloadFinishedExtraCallback);
			}

		/// <summary>
		/// Reruns the stop-row search only when the current stop row is flagged bad. It then
		/// recomputes ozone pressure from cell current and reapplies the stored Oltmans settings.
		/// </summary>
		public override void RecalculateFromPressureOrAltitudeChange()
			{
			if (!this.dataSet[this.TotalOzoneStopRowIndex].GoodOzoneFlag)
				this.CalculateTotalColumnStopRowIndex();
			this.CalculateOzoneFields(true, this.OltmansSolutionCorrectionApplied, this.oltmansTermA, this.oltmansTermB);
			}

		#region internal class CalculationBase

		/// <summary>
		/// The base for every calculation here. Setup validates inputs and adds columns, Iteration
		/// handles one row, and Finish runs once after the last row.
		/// </summary>
		private abstract class AbstractCalculation
			{
			protected RadiosondeData radiosondeData;
			protected OzonesondeData ozonesondeData;
			protected DataSet dataSet;

			protected abstract bool Setup();

			protected abstract void Iteration(int i, DataRow row);

			protected virtual void Finish()
				{
				}

			/// <summary>
			/// When Setup returns false, no row is iterated and Finish is skipped. Otherwise every
			/// row from 0 to Count-1 is visited, including rows before launch and after turn, which
			/// each subclass filters for itself.
			/// </summary>
			public bool Calculate(RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
				{
				this.radiosondeData = radiosondeData;
				this.ozonesondeData = ozonesondeData;
				this.dataSet = ozonesondeData.DataSet;

				if (!Setup())
					return false;

				for (int i = 0; i < dataSet.Count; ++i)
					{
					DataRow row = dataSet[i];
					Iteration(i, row);
					}

				Finish();

				return true;
				}
			}
		/// <summary>
		/// Derives cell current from stored ozone pressure by inverting the ozone pressure formula.
		/// </summary>
		private class CellCurrentCalc : AbstractCalculation
			{
			protected override bool Setup()
				{
				if (ozonesondeData.OzoneCellCurrentIndex >= 0)
					throw new Exception("Cell current already exists and should not be recalculated");

				// Needs ozone pressure, pump temperature, flowrate, background, RH correction and
				// a pump efficiency model. Missing values report and return false without adding
				// the column.
				if (!(ozonesondeData.OzonePressureIndex >= 0
					&& ozonesondeData.PumpTemperatureIndex >= 0
					&& !double.IsNaN(ozonesondeData.T100Flowrate)
					&& !double.IsNaN(ozonesondeData.BackgroundCurrent)
					&& !double.IsNaN(ozonesondeData.T100FlowrateRHCorrection))
					|| ozonesondeData.PumpEfficiency == null)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Invalid ozonesonde parameters for ozone cell current calculation");
					return false;
					}

				if (radiosondeData.PressureIndex < 0)
					throw new Exception("Invalid radiosonde pressure index for ozone cell current calculation");

				// The new column starts as NaN in every row, and Iteration then fills it.
				if (ozonesondeData.OzoneCellCurrentIndex < 0)
					ozonesondeData.OzoneCellCurrentIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.OzoneCellCurrentStrings[0], "[uA]", DataRow.FlagType.OZONE_FLAG);

				ErrorStatusHandler.ReportStatusMessage("Calculating ozone cell current");

				return true;
				}

			protected override void Iteration(int i, DataRow row)
				{
				double pumpEfficiencyCorrection = ozonesondeData.PumpEfficiency.GetTraditionalPumpEfficiencyCorrection(row[radiosondeData.PressureIndex]);
				// Divides ozone pressure by the constant times pump temperature in kelvin,
				// efficiency, flowrate and RH factor, then adds background. For example, 7.0 with
				// 25 °C, efficiency 1, flowrate 28, RH 0 and background 0.05 gives 7.0/3.5956 +
				// 0.05 ≈ 2.00.
				row[ozonesondeData.OzoneCellCurrentIndex] = (row[ozonesondeData.OzonePressureIndex, false, true] / (0.000430700 *
					(row[ozonesondeData.PumpTemperatureIndex, false, true] + 273.15) *
					(ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(row[radiosondeData.PressureIndex]) *
					ozonesondeData.T100Flowrate *
					(1.0 + ozonesondeData.T100FlowrateRHCorrection / 100.0)))) +
					ozonesondeData.BackgroundCurrent;
				}
			}

		/// <summary>
		/// Computes ozone pressure from cell current when asked, and mixing ratio from ozone
		/// pressure and air pressure in every row.
		/// </summary>
		private class OzonePressureAndMixingRatioCalc : AbstractCalculation
			{
			private bool calcO3Pressure;
			private double background;
			private double t100flowrate;
			private double rhCorr;
			private bool apply6ACorr;

			protected override bool Setup()
				{
				if (!(!double.IsNaN(ozonesondeData.T100Flowrate)
					&& !double.IsNaN(ozonesondeData.BackgroundCurrent)
					&& !double.IsNaN(ozonesondeData.T100FlowrateRHCorrection))
					|| ozonesondeData.PumpEfficiency == null)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Invalid ozonesonde parameters for ozone pressure and mixing ratio calculation");
					return false;
					}

				// Cached once per run so that every row uses the same background, flowrate and RH
				// values.
				background = ozonesondeData.BackgroundCurrent;
				t100flowrate = ozonesondeData.T100Flowrate;
				rhCorr = ozonesondeData.T100FlowrateRHCorrection;

				if (ozonesondeData.OzonePressureIndex < 0)
					ozonesondeData.OzonePressureIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.OzonePressureStrings[0], "[mPa]", DataRow.FlagType.OZONE_FLAG);
				if (ozonesondeData.OzoneMixingRatioIndex < 0)
					ozonesondeData.OzoneMixingRatioIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.OzoneMixingRatioStrings[0], "[ppmv]", DataRow.FlagType.OZONE_FLAG);

				apply6ACorr = false;
				// For example, a value of 2.5 with sonde number 6A1234 turns the correction on,
				// while the same value with 5A1234, or a value of 60, leaves it off.
				if (!double.IsNaN(ozonesondeData.Ozonesonde6ASondeTypeCorrection) && ozonesondeData.Ozonesonde6ASondeTypeCorrection >= 0 && ozonesondeData.Ozonesonde6ASondeTypeCorrection < 50)
					{
					if (ozonesondeData.OzonesondeNumber.ToUpper().StartsWith("6A"))
						{
						apply6ACorr = true;
						ErrorStatusHandler.ReportStatusMessage("Applying 6A sonde type correction percentage: " + string.Format("{0:0.00}%", ozonesondeData.Ozonesonde6ASondeTypeCorrection));
						}
					}


				if (calcO3Pressure)
					ErrorStatusHandler.ReportStatusMessage("Calculating ozone pressure");
				ErrorStatusHandler.ReportStatusMessage("Calculating ozone mixing ratio");

				return true;
				}

			protected override void Iteration(int i, DataRow row)
				{
				double pressure = row[radiosondeData.PressureIndex];
				// Used as is when calcO3Pressure is false, and replaced below otherwise.
				double o3Pressure = row[ozonesondeData.OzonePressureIndex, false, true];

				if (calcO3Pressure)
					{
					double o3CellCurrent = row[ozonesondeData.OzoneCellCurrentIndex, false, true];
					double pumpTemp = row[ozonesondeData.PumpTemperatureIndex, false, true];
					double currentPumpEfficiency = ozonesondeData.PumpEfficiency.GetPumpEfficiencyCorrection(pressure);
					double pumpEfficiencyAndFlowrateCorrection = currentPumpEfficiency * t100flowrate * (1.0 + rhCorr / 100.0);
					// For example, cell current 2.0, background 0.05, 25 °C, efficiency 1,
					// flowrate 28 and RH 0 give 0.00043085 × 1.95 × 298.15 × 28 ≈ 7.01.
					o3Pressure = (0.00043085 * (o3CellCurrent - background) * (pumpTemp + 273.15) * pumpEfficiencyAndFlowrateCorrection);

					if (apply6ACorr)
						o3Pressure += ozonesondeData.Ozonesonde6ASondeTypeCorrection / 100.0 * o3Pressure;
					}

				// For example, ozone pressure 7.01 at air pressure 100 gives 7.01/100 × 10 ≈ 0.70.
				// A NaN in either input gives NaN.
				double mixingRatio = o3Pressure / pressure * 10.0;

				// When calcO3Pressure is false, the ozone pressure column is left exactly as
				// stored.
				if (calcO3Pressure)
					row[ozonesondeData.OzonePressureIndex] = o3Pressure;
				row[ozonesondeData.OzoneMixingRatioIndex] = mixingRatio;
				}

			public bool Calculate(RadiosondeData radiosondeData, OzonesondeData ozonesondeData, bool calcO3Pressure)
				{
				this.calcO3Pressure = calcO3Pressure;

				return base.Calculate(radiosondeData, ozonesondeData);
				}
			}

		/// <summary>
		/// Scales each ozone pressure up to the turn row by termA minus termB times the local mean
		/// total column. The mean is taken over rows within about 30 seconds on each side.
		/// </summary>
		private class ApplyOltmansSolutionCorrectionCalc : AbstractCalculation
			{
			private double termA;
			private double termB;

			protected override bool Setup()
				{
				// Needs a turn row, an ozone pressure column and a total column, which is why
				// CalculateOzoneFields runs total column ozone first.
				if (dataSet.TurnIndex < 0)
					{
					ErrorStatusHandler.ReportError("Oltmans correction error", "Invalid turn index for applying oltmans solution correction");
					return false;
					}
				else if (ozonesondeData.OzonePressureIndex < 0)
					{
					ErrorStatusHandler.ReportError("Oltmans correction error", "No ozone partial pressure available for the Oltmans solution correction");
					return false;
					}
				else if (ozonesondeData.TotalColumnOzoneIndex < 0)
					{
					ErrorStatusHandler.ReportError("Oltmans correction error", "No total column ozone available for the Oltmans solution correction");
					return false;
					}

				// An unlisted solution only produces a warning, and the correction still runs.
				if ((ozonesondeData.SolutionName != "1% KI, 2.5% KBr, 5 g/l Na2HPO4 12H2O, 1.25 g/l NaH2PO4 H2O")
					&& (ozonesondeData.SolutionName != "2% KI, 0% KBr, no buffer")
					&& (ozonesondeData.SolutionName != "1% Full Buffer (10 g/L KI, 25 g/L KBr, 5.0 g/L Na2HPO4 12H2O, 1.25 g/L NaH2PO4 H2O)")
					&& (ozonesondeData.SolutionName != "2% No Buffer (20 g/L KI)"))
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Warning: wrong solution type for Oltmans correction... proceeding anyways");
					}

				ErrorStatusHandler.ReportStatusMessage("Applying Oltmans ozonesonde solution correction");

				return true;
				}

			protected override void Iteration(int currentIndex, DataRow currentRow)
				{
				// Rows after the turn row keep their ozone pressure unchanged.
				if (currentIndex > dataSet.TurnIndex)
					return;

				DateTime currentTime = currentRow.DateTime;
				int index = currentIndex;

				// Sums the non-NaN total column values around the current row, scanning backward
				// from the row itself and then forward.
				double columnOzoneSum = 0.0;
				int numRows = 0;
				TimeSpan diff;
				do // while (diff.TotalSeconds < 30.0);
					{
					double columnOzone = dataSet[index][ozonesondeData.TotalColumnOzoneIndex, false, true];
					if (!double.IsNaN(columnOzone))
						{
						// Each value is divided by 1000. For example, 300 contributes 0.3.
						columnOzoneSum += (columnOzone / 1000.0);
						++numRows;
						}

					--index;
					if (index < 0)
						break;

					diff = currentTime - dataSet[index].DateTime;
					} while (diff.TotalSeconds < 30.0);

				index = currentIndex;
				do // while (diff.TotalSeconds < 30.0);
					{
					++index;
					if (index < dataSet.Count)
						{
						double columnOzone = dataSet[index][ozonesondeData.TotalColumnOzoneIndex, false, true];
						if (!double.IsNaN(columnOzone))
							{
							columnOzoneSum += (columnOzone / 1000.0);
							++numRows;
							}
						}
					else
						break;

					diff = dataSet[index].DateTime - currentTime;
					} while (diff.TotalSeconds < 30.0);

				// When no row in the window has a value, numRows is 0 and the average, and so the
				// corrected pressure, becomes NaN.
				double avgColumnOzone = columnOzoneSum / numRows;

				// For example, with termA 1.0, termB 0.4 and a mean of 300/1000 = 0.3, the factor
				// is 0.88, so an ozone pressure of 5.0 becomes 4.4.
				double currentTermA = termA - termB * avgColumnOzone;

				double currentO3PPress = currentTermA * currentRow[ozonesondeData.OzonePressureIndex, false, true];

				currentRow[ozonesondeData.OzonePressureIndex] = currentO3PPress;
				}

			/// <summary>
			/// Records that the correction ran and which terms it used, so background changes and
			/// recalculations reapply it.
			/// </summary>
			protected override void Finish()
				{
				ozonesondeData.OltmansSolutionCorrectionApplied = true;
				ozonesondeData.oltmansTermA = termA;
				ozonesondeData.oltmansTermB = termB;
				}

			public bool Calculate(RadiosondeData radiosondeData, OzonesondeData ozonesondeData, double termA, double termB)
				{
				this.termA = termA;
				this.termB = termB;
				return base.Calculate(radiosondeData, ozonesondeData);
				}
			}

		/// <summary>
		/// Integrates ozone pressure over log air pressure from launch to the stop row, writing
		/// three running totals per row. After the last row, it optionally extends the total
		/// through the MLS profile.
		/// </summary>
		private class TotalColumnOzoneCalc : AbstractCalculation
			{
			/// <summary>
			/// Decided in Setup, based on whether MLS profiles are available at that moment.
			/// </summary>
			private bool calculateMLSResidual = false;

			/// <summary>
			/// These fields carry the last good layer boundary and the running totals from row to
			/// row, so rows must be visited in order.
			/// </summary>
			private double previousPressure = double.NaN;
			private double previousPartialPressure = double.NaN;
			private double previousTotalColumnOzone = 0.0;
			private double previousTotalColumnOzoneWithExtrapolation = 0.0;
			private double previousTotalColumnOzoneWithSBUV = 0.0;
			private bool previousInitialized = false;

			protected override bool Setup()
				{
				if (dataSet.LaunchIndex < 0 || dataSet.TurnIndex < 0)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Invalid launch or turn index for total column ozone calculation");
					return false;
					}

				if (ozonesondeData.TotalOzoneStopRowIndex < 0)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Invalid total ozone stop row index for total column ozone calculation");
					return false;
					}

				// The climatology is shared across runs and built only the first time it is
				// needed.
				if (sbuvSondeSageClimatology == null)
				sbuvSondeSageClimatology = new SBUVSondeSageClimatology();

				// Resets the state so that a reused instance would also start a new integration.
				this.previousPressure = double.NaN;
				this.previousPartialPressure = double.NaN;
				this.previousTotalColumnOzone = 0.0;
				this.previousTotalColumnOzoneWithExtrapolation = 0.0;
				this.previousTotalColumnOzoneWithSBUV = 0.0;
				this.previousInitialized = false;

				if (ozonesondeData.TotalColumnOzoneIndex < 0)
					ozonesondeData.TotalColumnOzoneIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.TotalColumnOzoneStrings[0], "[DU]", DataRow.FlagType.OZONE_FLAG);

				if (ozonesondeData.TotalColumnOzoneWithExtrapolationIndex < 0)
					ozonesondeData.TotalColumnOzoneWithExtrapolationIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.TotalColumnOzoneWithExtrapolationStrings[0], "[DU]", DataRow.FlagType.OZONE_FLAG);

				if (ozonesondeData.TotalColumnOzoneSBUVIndex < 0)
					ozonesondeData.TotalColumnOzoneSBUVIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.TotalColumnOzoneSBUVStrings[0], "[DU]", DataRow.FlagType.OZONE_FLAG);

				// Profiles that arrive after this point are ignored until the next run.
				if (ozonesondeData.mlsDataSet != null && ozonesondeData.mlsDataSet.NumMLSProfiles > 0)
					{
					calculateMLSResidual = true;
					}

				ErrorStatusHandler.ReportStatusMessage("Calculating total column ozone");
				return true;
				}

			protected override void Iteration(int i, DataRow row)
				{
				// Rows before launch are cleared to NaN in all three columns.
				if (i < dataSet.LaunchIndex)
					{
					row[ozonesondeData.TotalColumnOzoneIndex] = double.NaN;
					row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex] = double.NaN;
					row[ozonesondeData.TotalColumnOzoneSBUVIndex] = double.NaN;
					}
				else if (i >= dataSet.LaunchIndex && i <= ozonesondeData.TotalOzoneStopRowIndex)
					{
					// Seeds the totals at zero on the first row from launch. Seeding repeats on
					// following rows until one has both pressures, because previousInitialized
					// stays false until then.
					if (!this.previousInitialized)
						{
						row[ozonesondeData.TotalColumnOzoneIndex] = 0.0;
						row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex] = 0.0;
						row[ozonesondeData.TotalColumnOzoneSBUVIndex] = 0.0;
						this.previousPressure = row[radiosondeData.PressureIndex];
						this.previousPartialPressure = row[ozonesondeData.OzonePressureIndex, false, true];
						this.previousTotalColumnOzone = 0.0;
						this.previousTotalColumnOzoneWithExtrapolation = 0.0;
						this.previousTotalColumnOzoneWithSBUV = 0.0;
						if (!double.IsNaN(this.previousPressure) && !double.IsNaN(this.previousPartialPressure))
							{
							this.previousInitialized = true;
							}
						}

					double pressure = row[radiosondeData.PressureIndex];
					double partialPressure = row[ozonesondeData.OzonePressureIndex, false, true];

					if (!double.IsNaN(pressure))
						{
						if (row.GoodOzoneFlag && !double.IsNaN(partialPressure))
							{
							// Each layer uses the trapezoid rule in log pressure. For example,
							// going from 100 to 90 with ozone pressures 5 and 6 adds ln(100/90) ×
							// 5.5 × 7.8959 ≈ 4.58.
							row[ozonesondeData.TotalColumnOzoneIndex] = this.previousTotalColumnOzone + (Math.Log(this.previousPressure / pressure) * (partialPressure + this.previousPartialPressure) / 2.0 * 7.89590);
							// Adds the latest layer's mean ozone pressure times the same constant
							// on top of the running total. For example, mean 5.5 adds about 43.4.
							row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex] = row[ozonesondeData.TotalColumnOzoneIndex, false, true] + ((partialPressure + this.previousPartialPressure) / 2.0 * 7.89590);
							this.previousTotalColumnOzoneWithExtrapolation = row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex, false, true];
							// The residual depends on station latitude, this row's pressure and
							// the month of its time stamp.
							row[ozonesondeData.TotalColumnOzoneSBUVIndex] = row[ozonesondeData.TotalColumnOzoneIndex, false, true] + sbuvSondeSageClimatology.ResidualDUValueAtPressure(this.radiosondeData.StationLatitude, pressure, row.DateTime.Month);
							this.previousPressure = pressure;
							this.previousPartialPressure = partialPressure;
							this.previousTotalColumnOzone = row[ozonesondeData.TotalColumnOzoneIndex, false, true];
							this.previousTotalColumnOzoneWithExtrapolation = row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex, false, true];
							this.previousTotalColumnOzoneWithSBUV = row[ozonesondeData.TotalColumnOzoneSBUVIndex, false, true];
							}
						else if (!double.IsNaN(this.previousPressure) && !double.IsNaN(this.previousPartialPressure))
							{
							// linear interpolation of partial pressure
							int currentRow = i + 1;
							// For a bad or missing ozone value, looks ahead for the next good row
							// with both pressures. If none exists, this row's three columns are
							// left as they were.
							DataRow loopRow = null;
							bool goodRowFound = false;
							while (!goodRowFound && currentRow < dataSet.Size())
								{
								loopRow = dataSet[currentRow];
								if (loopRow.GoodOzoneFlag && !double.IsNaN(loopRow[radiosondeData.PressureIndex]) && !double.IsNaN(loopRow[ozonesondeData.OzonePressureIndex, false, true]))
									goodRowFound = true;
								++currentRow;
								}
							if (goodRowFound)
								{
								// need to interpolate pressure and partial pressure between previous row and found row
								if (loopRow[radiosondeData.PressureIndex] - this.previousPressure != 0)
									{
									// Interpolates linearly in air pressure. For example, previous
									// 100 and 5, next good row 80 and 7, and current 90 give 5 +
									// (−10 × 2)/(−20) = 6.
									partialPressure = this.previousPartialPressure + (pressure - this.previousPressure) * (loopRow[ozonesondeData.OzonePressureIndex, false, true] - this.previousPartialPressure) / (loopRow[radiosondeData.PressureIndex] - this.previousPressure);
									}
								else
									{
									// When the next good row has the same pressure as the previous
									// one, the previous ozone value is reused to avoid dividing by
									// zero.
									partialPressure = this.previousPartialPressure;
									}

								row[ozonesondeData.TotalColumnOzoneIndex] = this.previousTotalColumnOzone + (Math.Log(this.previousPressure / pressure) * (partialPressure + this.previousPartialPressure) / 2.0 * 7.89590);
								row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex] = row[ozonesondeData.TotalColumnOzoneIndex, false, true] + ((partialPressure + this.previousPartialPressure) / 2.0 * 7.89590);
								this.previousTotalColumnOzoneWithExtrapolation = row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex, false, true];
								row[ozonesondeData.TotalColumnOzoneSBUVIndex] = row[ozonesondeData.TotalColumnOzoneIndex, false, true] + sbuvSondeSageClimatology.ResidualDUValueAtPressure(this.radiosondeData.StationLatitude, row[radiosondeData.PressureIndex], row.DateTime.Month);
								this.previousPressure = pressure;
								this.previousPartialPressure = partialPressure;
								this.previousTotalColumnOzone = row[ozonesondeData.TotalColumnOzoneIndex, false, true];
								this.previousTotalColumnOzoneWithExtrapolation = row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex, false, true];
								this.previousTotalColumnOzoneWithSBUV = row[ozonesondeData.TotalColumnOzoneSBUVIndex, false, true];
								}
							}
						}
					}
				else
					{
					// Rows after the stop row repeat the last totals, so every later row shows the
					// final column values.
					row[ozonesondeData.TotalColumnOzoneIndex] = this.previousTotalColumnOzone;
					row[ozonesondeData.TotalColumnOzoneWithExtrapolationIndex] = this.previousTotalColumnOzoneWithExtrapolation;
					row[ozonesondeData.TotalColumnOzoneSBUVIndex] = this.previousTotalColumnOzoneWithSBUV;
					}
				}

			/// <summary>
			/// Extends the total above the stop row through MLS levels with lower pressure, visited
			/// in list order and each level only if it is above the current top. The last sonde
			/// ozone pressure is the lower end of the first MLS layer.
			/// </summary>
			protected override void Finish()
				{
				if (this.calculateMLSResidual)
					{
					var mlsData = ozonesondeData.mlsDataSet;
					var stopRow = dataSet[ozonesondeData.TotalOzoneStopRowIndex];
					double pressure = stopRow[radiosondeData.PressureIndex];
					double totalColOzone = stopRow[ozonesondeData.TotalColumnOzoneIndex, false, true];
					for (int i = 0; i < mlsData.Count; ++i)
						{
						var row = mlsData[i];
						double mlsPressure = row[mlsData.MLSPressureIndex];
						double mlsO3pres = row[mlsData.MLSMedianOzonePartialPressureIndex, false, true];
						if (!double.IsNaN(mlsPressure) && !double.IsNaN(mlsO3pres))
							{
							if (mlsPressure < pressure)
								{
								ozonesondeData.TotalColumnOzoneMLS = totalColOzone + (Math.Log(pressure / mlsPressure) * (mlsO3pres + this.previousPartialPressure) / 2.0 * 7.89590);
								totalColOzone = ozonesondeData.TotalColumnOzoneMLS;
								pressure = mlsPressure;
								this.previousPartialPressure = mlsO3pres;
								}
							}
						}

					// If no MLS level qualified, this uses whatever MLS total was stored before,
					// which is NaN on a fresh object.
					ozonesondeData.TotalColumnOzoneMLSResidual = ozonesondeData.TotalColumnOzoneMLS - stopRow[ozonesondeData.TotalColumnOzoneIndex, false, true];
					}
				}
			}

		/// <summary>
		/// Picks the highest-altitude good ozone row, up to the turn row, whose pressure is above
		/// 7, unless a stop pressure saved in the description can be matched to a row.
		/// </summary>
		private class TotalColumnStopRowIndexCalc : AbstractCalculation
			{
			double maxAlt;

			protected override bool Setup()
				{
				if (radiosondeData.AltitudeIndex < 0 || radiosondeData.PressureIndex < 0)
					{
					ErrorStatusHandler.ReportError("Pressure/altitude missing for calculation", "Missing altitude or pressure for total column stop index calculation");
					return false;
					}

				if (ozonesondeData.OzonePressureIndex < 0)
					{
					ErrorStatusHandler.ReportError("Total column stop row error", "Missing ozone pressure for total column stop row calculation");
					return false;
					}

				if (ozonesondeData.TotalOzoneStopRowIndex <= 0) // if the index has been loaded previously, just use that value
					{
					// Takes the good row between launch and turn whose pressure is closest to the
					// saved stop pressure, with ties going to the later row. For example, a saved
					// 10 with rows at 10.4 and 9.8 picks the 9.8 row.
					string totalOzoneStopPressureString = dataSet.DescriptionDict.ValueOf(OzonesondeDescriptionNames.TotalOzoneStopPressureStrings, false);
					if (totalOzoneStopPressureString != "")
						{
						try
							{
							double totalOzoneStopPressure = Double.Parse(totalOzoneStopPressureString);
							if (!Double.IsNaN(totalOzoneStopPressure))
								{
								double minPressDiff = Double.MaxValue;
								int bestRow = -1;
								for (int i = dataSet.LaunchIndex; i <= dataSet.TurnIndex; ++i)
									{
									DataRow tempRow = dataSet[i];
									double ozone = tempRow[this.ozonesondeData.OzonePressureIndex];
									double pres = tempRow[this.radiosondeData.PressureIndex];
									if (tempRow.GoodOzoneFlag && !Double.IsNaN(pres) && !Double.IsNaN(ozone))
										{
										double diff = Math.Abs(tempRow[this.radiosondeData.PressureIndex] - totalOzoneStopPressure);
										if (diff <= minPressDiff)
											{
											minPressDiff = diff;
											bestRow = i;
											}
										}
									}

								if (bestRow >= 0)
									{
									ErrorStatusHandler.ReportStatusMessage("Restoring total column ozone stop index from description info");
									this.ozonesondeData.TotalOzoneStopRowIndex = bestRow;
									// Returning false skips the row scan, so the restored index
									// stands and Calculate reports false.
									return false;
									}
								else
									ErrorStatusHandler.ReportStatusErrorMessage("Could not match pressure when trying to find total ozone stop index");
								}
							}
						catch (Exception e)
							{
							// A parse failure is only reported, and the altitude scan below runs
							// instead.
							ErrorStatusHandler.ReportStatusErrorMessage("Error restoring total column ozone stop point", e.ToString());
							}
						}
					}

				// Starting from the lowest double means the first eligible row always takes the
				// stop position.
				maxAlt = double.MinValue;

				ErrorStatusHandler.ReportStatusMessage("Calculating total ozone stop index");
				return true;
				}

			protected override void Iteration(int currentRowIndex, DataRow row)
				{
				if (currentRowIndex > dataSet.TurnIndex)
					return;

				if (row.GoodOzoneFlag && !double.IsNaN(row[ozonesondeData.OzonePressureIndex]))
					{
					double currentAlt = row[radiosondeData.AltitudeIndex];
					double currentPressure = row[radiosondeData.PressureIndex];
					// For example, rows at altitude 30000 and pressure 9, 31000 and 7.5, and 32000
					// and 6.8 leave the 31000 row as the stop row, because 6.8 is not above 7.
					if (!double.IsNaN(currentAlt) && !double.IsNaN(currentPressure) && currentAlt > maxAlt && currentPressure > 7.0)
						{
						maxAlt = currentAlt;
						this.ozonesondeData.TotalOzoneStopRowIndex = currentRowIndex;
						}
					}
				}
			}

		/// <summary>
		/// Writes four component uncertainties and their root-sum-square total as percentages. Each
		/// component is built from per-sonde-type, per-solution and per-A/D-system values.
		/// </summary>
		private class OzonesondeUncertaintyCalc : AbstractCalculation
			{
			string ozonesondeType;
			FileHelper.OzonesondeSolution solution1_per_1_10th;
			FileHelper.OzonesondeSolution solution1_per_full;
			FileHelper.OzonesondeSolution solution2_per_no;

			/// <summary>
			/// Only the first two characters of the sonde number are matched against this list,
			/// after converting to upper case.
			/// </summary>
			List<string> ozonesondeTypes = new List<string> { "2A", "3A", "4A", "5A", "6A", "1Z", "2Z", "1A" };

			protected override bool Setup()
				{
				// Needs a background current and a sonde number of at least two characters.
				if (double.IsNaN(ozonesondeData.BackgroundCurrent)
					|| ozonesondeData.OzonesondeNumber.Length < 2)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Missing required metadata for calculating ozonesonde uncertainty");
					return false;
					}

				string flowrateCorrType = ozonesondeData.FlowrateCorrectionType.ToLower();
				if (flowrateCorrType != "climatology" && flowrateCorrType != "theoretical calc" && flowrateCorrType != "measured")
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Invalid flowrate correction type " + ozonesondeData.FlowrateCorrectionType + " for o3 uncert");
					return false;
					}

				string adSystem = ozonesondeData.ADSystem;
				if (adSystem != "Analog" && adSystem != "Tmax" && adSystem != "12 bit Tmax" && adSystem != "8 bit Tmax" && adSystem != "V2" && adSystem != "V2C" && adSystem != "V2D" && adSystem != "V7" && adSystem != "X1")
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Unrecognized A/D system type: " + ozonesondeData.ADSystem + " , cannot calculate ozone uncertainty");
					return false;
					}

				if (!this.ozonesondeData.PumpTemperatureCorrectionApplied)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("The pump temperature correction has not been applied, this is required for ozone uncertainty calculation");
					return false;
					}

				solution1_per_1_10th = FileHelper.OzonesondeSolutionList.Find(x => x.Description.Contains("1% 1/10th Buffer"));
				solution1_per_full = FileHelper.OzonesondeSolutionList.Find(x => x.Description.Contains("1% Full Buffer"));
				solution2_per_no = FileHelper.OzonesondeSolutionList.Find(x => x.Description.Contains("2% No Buffer"));
				// These three solutions are also used to choose the background limits in
				// Iteration.
				if (!(solution1_per_1_10th != null && solution1_per_full != null) || solution2_per_no == null)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Could not find default solution types for ozone uncertainty calc");
					return false;
					}

				string solution = ozonesondeData.SolutionName;
				if (solution != solution1_per_full.Description && solution != solution2_per_no.Description && solution != solution1_per_1_10th.Description)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Unknown solution type for o3 uncert calc: " + ozonesondeData.SolutionName);
					return false;
					}

				if (ozonesondeData.CellAndBkgCurrentUncertaintyIndex < 0)
					ozonesondeData.CellAndBkgCurrentUncertaintyIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.CellAndBkgCurrentUncertaintyStrings[0], "[%]", DataRow.FlagType.OZONE_FLAG);
				if (ozonesondeData.ConversionEfficiencyUncertaintyIndex < 0)
					ozonesondeData.ConversionEfficiencyUncertaintyIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.ConversionEfficiencyUncertaintyStrings[0], "[%]", DataRow.FlagType.OZONE_FLAG);
				if (ozonesondeData.FlowrateUncertaintyIndex < 0)
					ozonesondeData.FlowrateUncertaintyIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.FlowrateUncertaintyStrings[0], "[%]", DataRow.FlagType.OZONE_FLAG);
				if (ozonesondeData.PumpTemperatureUncertaintyIndex < 0)
					ozonesondeData.PumpTemperatureUncertaintyIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.PumpTemperatureUncertaintyStrings[0], "[%]", DataRow.FlagType.OZONE_FLAG);
				if (ozonesondeData.TotalUncertaintyIndex < 0)
					ozonesondeData.TotalUncertaintyIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.TotalUncertaintyStrings[0], "[%]", DataRow.FlagType.OZONE_FLAG);

				// Columns are added before this check, so an unknown type can leave new all-NaN
				// columns in the dataSet.
				ozonesondeType = ozonesondeData.OzonesondeNumber.Substring(0, 2).ToUpper();
				if (!ozonesondeTypes.Contains(ozonesondeType))
					{
					ErrorStatusHandler.ReportError("unrecognized ozonesonde number/type", "first two characters of ozonesonde number not recognized, should be 1-6A or 1-2Z");
					return false;
					}

				return true;
				}

			protected override void Iteration(int i, DataRow row)
				{
				// Every row is cleared first, so rows without pressure end up as NaN.
				row[ozonesondeData.CellAndBkgCurrentUncertaintyIndex] = double.NaN;
				row[ozonesondeData.ConversionEfficiencyUncertaintyIndex] = double.NaN;
				row[ozonesondeData.FlowrateUncertaintyIndex] = double.NaN;
				row[ozonesondeData.PumpTemperatureUncertaintyIndex] = double.NaN;
				row[ozonesondeData.TotalUncertaintyIndex] = double.NaN;

				double pressure = row[radiosondeData.PressureIndex];
				double o3CellCurrent = row[ozonesondeData.OzoneCellCurrentIndex];

				if (!double.IsNaN(pressure))
					{
					double uConversionEff = double.NaN;
					double uPumpTemperatureCorr = double.NaN;
					double uFlowrate = double.NaN;
					#region uw06 =  0.01/1
					double uw06 = 0.01 / 1.0;
					#endregion
					#region uw10 = 0.03
					double uw10 = 0.03;
					if (ozonesondeData.SolutionName == solution2_per_no.Description)
						{
						uw10 = 0.045;
						}
					#endregion
					#region uW10 = 1
					double uW10 = 1.0;
					#endregion
					#region uw10W10 = uw10/uW10
					double uw10W10 = uw10 / uW10;
					#endregion
					#region uConversionEff = SQRT [ (uw06)^2 + (uw10W10)^2 ]
					// Stores the sum of squares, and the square root is taken when the row is
					// written. For example, 0.01² + 0.03² = 0.001 gives 3.16%, and with the
					// no-buffer solution 0.0001 + 0.045² gives 4.61%.
					uConversionEff = Math.Pow(uw06, 2.0) + Math.Pow(uw10W10, 2.0);
					#endregion
					// Pump Temperature Efficiency Correction
					double uTPumpCorr = double.NaN;
					double pumpTemperatureKelvin = row[ozonesondeData.PumpTemperatureIndex] + 273.15;
					// Setup already requires this flag, so this branch always sets uTPumpCorr.
					if (ozonesondeData.PumpTemperatureCorrectionApplied)
						{
						if (ozonesondeType == "2A" || ozonesondeType == "3A" || ozonesondeType == "4A" || ozonesondeType == "1A")
							{
							uTPumpCorr = 1.0;
							}
						else if (ozonesondeType == "5A")
							{
							uTPumpCorr = 0.5;
							}
						else
							uTPumpCorr = 0.0;
						}
					double corrT = uTPumpCorr / pumpTemperatureKelvin;
					#region uTpump = 0.5/Tp
					double uTpump;
					if (ozonesondeType == "2A" || ozonesondeType == "3A" || ozonesondeType == "4A" || ozonesondeType == "1A")
						{
						uTpump = 1.0;
						}
					else
						{
						uTpump = 0.5;
						}
					#endregion
					double uTpumpPumpCorr = uTpump / pumpTemperatureKelvin;
					double uPumpCorr = 0.5 / pumpTemperatureKelvin;
					#region uTPumpCorr = SQRT [ (uPumpCorr)^2 + (corrT)^2 + (uTpumpPumpCorr)^2 ]
					// Holds the sum of squares. For a 2A sonde at 300 K, (1² + 1² + 0.5²)/300² =
					// 0.000025 gives 0.5%, while a 6A sonde gives √0.5/300 ≈ 0.24%.
					uPumpTemperatureCorr = Math.Pow(uTpumpPumpCorr, 2.0) + Math.Pow(corrT, 2.0) + Math.Pow(uPumpCorr, 2.0);
					#endregion
					#region uw01 = 0.010
					double uw01 = 0.01;
					#endregion
					#region uWFr pumpEff/pump Eff
					// Chosen by flowrate correction type. Setup already rejected any other type,
					// so the default branch is not reached from a passing Setup.
					double uWFr = 0.0;
					switch (ozonesondeData.FlowrateCorrectionType.ToLower())
						{
						case "climatology":
							uWFr = 0.012;
							break;
						case "theoretical calc":
							uWFr = 0.005;
							break;
						case "measured":
							uWFr = 0.005;
							break;
						default:
							throw new Exception("Invalid flowrate correction type " + ozonesondeData.FlowrateCorrectionType + " for o3 uncert");
						}
					#endregion
					// The pump efficiency uncertainty is tabulated against pressure. For 1A and 3A
					// sondes, the same pressures use doubled values.
					List<double> pressures = new List<double> { 300, 100, 50, 30, 20, 10, 7, 5 };
					List<double> uWPEff = new List<double> { 0.0, 0.011, 0.012, 0.015, 0.018, 0.020, 0.025, 0.030 };
					if (ozonesondeType == "1A" || ozonesondeType == "3A")
						{
						uWPEff = new List<double> { 0.0, 0.022, 0.024, 0.030, 0.036, 0.040, 0.050, 0.060 };
						}
					var interpPEff = MathNet.Numerics.Interpolate.Linear(pressures, uWPEff);

					double uWPEffNum;
					// Outside the table range the value is fixed. For example, pressure 350 gives
					// 0, and pressure 3 gives 0.030, or 0.060 for 1A and 3A.
					if (pressure >= 300)
						uWPEffNum = 0.0;
					else if (pressure < 5)
						uWPEffNum = uWPEff[uWPEff.Count - 1];
					else
						uWPEffNum = interpPEff.Interpolate(pressure);

					double pumpEff = ozonesondeData.pumpEfficiency.GetPumpEfficiencyCorrection(pressure);
					// The tabulated value is divided by the pump efficiency correction at this
					// pressure. For example, 0.030 with a correction of 1.2 gives 0.025.
					double uPEff = uWPEffNum / pumpEff;
					#region uFlowrate = [uWCorr^2 + uWFr^2 + uWPEff^2]
					// Holds the sum of squares. For example, climatology at pressure 350 gives
					// 0.0001 + 0.000144 + 0 and 1.56%, and at pressure 3 with 0.025 from above it
					// gives about 2.95%.
					uFlowrate = Math.Pow(uw01, 2.0) + Math.Pow(uWFr, 2.0) + Math.Pow(uPEff, 2.0);
					#endregion
					#region uBackground = SQRT [ (uIB2)^2 + (uIB6μA)^2 ]
					double uIB1;
					double IB2 = ozonesondeData.CellBackgroundIB2;
					if (IB2 < 0)
						IB2 = 0.0;

					bool normalized = true;
					// these numbers in/out of the comparisons look backwards...  but data files store them in the opposite way as they are printed into the scientific notation of the plot, set up like their spreadsheet
					if (ozonesondeData.SolutionName == solution1_per_full.Description)
						{
						if (radiosondeData.LaunchDateTime.Year < 1991)
							{
							if (IB2 > 0.11)
								normalized = false;
							}
						else
							{
							if (IB2 > 0.09)
								normalized = false;
							}
						}
					else if (ozonesondeData.SolutionName == solution2_per_no.Description)
						{
						if (IB2 > 0.040)
							normalized = false;
						}
					else if (ozonesondeData.SolutionName == solution1_per_1_10th.Description)
						{
						if (IB2 > 0.040)
							normalized = false;
						}
					else
						{
						throw new Exception("Unknown solution type for uncert calc: " + ozonesondeData.SolutionName); // should never trigger, but to keep the compiler happy later
						}

					if (normalized)
						uIB1 = 0.020;
					else
						uIB1 = 0.040;
					#endregion
					#region uCellCurrent = SQRT [(uw50v)^2+(uw300v)^2]
					double uw50v = 0.0;
					// Each A/D system uses a fixed value for cell currents up to 1 and a
					// proportional one above 1. For example, V7 at 2.0 gives 0.014.
					switch (ozonesondeData.ADSystem)
						{
						case "Analog":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.030;
								}
							else
								{
								uw50v = 0.030 * o3CellCurrent;
								}
							break;
						case "Tmax":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.003;
								}
							else
								{
								uw50v = 0.008 * o3CellCurrent;
								}
							break;
						case "12 bit Tmax":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.003;
								}
							else
								{
								uw50v = 0.008 * o3CellCurrent;
								}
							break;
						case "8 bit Tmax":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.003;
								}
							else
								{
								uw50v = 0.008 * o3CellCurrent;
								}
							break;
						case "V2":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.003;
								}
							else
								{
								uw50v = 0.010 * o3CellCurrent;
								}
							break;
						case "V2C":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.003;
								}
							else
								{
								uw50v = 0.010 * o3CellCurrent;
								}
							break;
						case "V2D":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.003;
								}
							else
								{
								uw50v = 0.010 * o3CellCurrent;
								}
							break;
						case "V7":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.016;
								}
							else
								{
								uw50v = 0.006999999999999999 * o3CellCurrent;
								}
							break;
						case "X1":
							if (o3CellCurrent <= 1.0)
								{
								uw50v = 0.002;
								}
							else
								{
								uw50v = 0.004 * o3CellCurrent;
								}
							break;
						default:
							throw new Exception("Unrecognized A/D system type: " + ozonesondeData.ADSystem + " , cannot calculate ozone uncertainty");
						}
					#endregion

					// Combines cell and background terms relative to the net current. For example,
					// (0.014² + 0.02²)/1.95² ≈ 0.000157 gives 1.25%. A cell current equal to the
					// background divides by zero.
					double uCellCurrentPower = (Math.Pow(uw50v, 2.0) + Math.Pow(uIB1, 2.0)) / Math.Pow((o3CellCurrent - ozonesondeData.BackgroundCurrent), 2.0);

					row[ozonesondeData.CellAndBkgCurrentUncertaintyIndex] = Math.Sqrt(uCellCurrentPower) * 100.0;
					row[ozonesondeData.ConversionEfficiencyUncertaintyIndex] = Math.Sqrt(uConversionEff) * 100.0;
					row[ozonesondeData.FlowrateUncertaintyIndex] = Math.Sqrt(uFlowrate) * 100.0;
					row[ozonesondeData.PumpTemperatureUncertaintyIndex] = Math.Sqrt(uPumpTemperatureCorr) * 100.0;
					// Combines all four squared parts. For example, 0.000157 + 0.001 + 0.000244 +
					// 0.000025 gives about 3.78%.
					row[ozonesondeData.TotalUncertaintyIndex] = Math.Sqrt(uCellCurrentPower + uConversionEff + uFlowrate + uPumpTemperatureCorr) * 100.0;
					}
				}
			}

		/// <summary>
		/// Rebuilds corrected pump temperatures from the raw column, with a pressure-dependent
		/// offset chosen by sonde type, plus a second offset for every type.
		/// </summary>
		private class CorrectOzonePumpTemperatureCalc : AbstractCalculation
			{
			string ozonesondeType;

			List<string> ozonesondeTypes = new List<string> { "2A", "3A", "4A", "5A", "6A", "1Z", "2Z", "1A" };

			protected override bool Setup()
				{
				if (ozonesondeData.PumpTemperatureIndex < 0)
					{
					ErrorStatusHandler.ReportStatusErrorMessage("Missing pump temperature for correction");
					return false;
					}

				if (ozonesondeData.PumpTemperatureRawIndex < 0) // we need to create a raw column with what we are about to manipulate
					{
					if (ozonesondeData.PumpTemperatureCorrectionApplied)
						{
						ErrorStatusHandler.ReportStatusErrorMessage("No pump temp raw column, but pump temp corr already applied so it can't be copied");
						return false;
						}

					ozonesondeData.PumpTemperatureRawIndex = dataSet.AddColumn(double.NaN, OzonesondeHeaderNames.OzonePumpTemperatureRawStrings[0], "[deg C]", DataRow.FlagType.OZONE_FLAG);
					// The raw column is created only while the correction is still unapplied, so
					// it receives genuinely uncorrected values.
					dataSet.CopyColumnData(ozonesondeData.PumpTemperatureRawIndex, ozonesondeData.PumpTemperatureIndex);
					}

				if (ozonesondeData.OzonesondeNumber.Length < 2)
					{
					ErrorStatusHandler.ReportError("bad ozonesonde number", "ozonesonde number too short for parsing");
					return false;
					}
				ozonesondeType = ozonesondeData.OzonesondeNumber.Substring(0, 2).ToUpper();
				if (!ozonesondeTypes.Contains(ozonesondeType))
					{
					ErrorStatusHandler.ReportError("unrecognized ozonesonde number/type", "first two characters of ozonesonde number not recognized, should be 1-6A or 1-2Z");
					return false;
					}

				ErrorStatusHandler.ReportStatusMessage("Applying ozone pump temperature correction");
				return true;
				}

			protected override void Iteration(int i, DataRow row)
				{
				// Rows without pressure get the raw temperature back unchanged.
				double pressure = row[radiosondeData.PressureIndex];
				if (!double.IsNaN(pressure))
					{
					double rawTemp = row[ozonesondeData.PumpTemperatureRawIndex, false, true];
					double halfCorrTemp = Double.NaN;
					// For example, a 2A sonde at pressure 100 gets +7.3 − 0.786 = +6.514, at 20 it
					// gets 2.7 + 2.6 × 1.301 ≈ +6.08, and at 5 or below it gets +4.5.
					if (ozonesondeType == "2A" || ozonesondeType == "3A" || ozonesondeType == "4A" || ozonesondeType == "1A")
						{
						if (pressure >= 40.0)
							halfCorrTemp = rawTemp + (7.3 - 0.393 * Math.Log10(pressure));
						else if (pressure < 40 && pressure > 6.0)
							halfCorrTemp = rawTemp + (2.7 + 2.6 * Math.Log10(pressure));
						else if (pressure <= 6.0)
							halfCorrTemp = rawTemp + (4.5);
						else
							throw new Exception("Morgan must have messed up the range checking");
						}
					else if (ozonesondeType == "5A")
						{
						// For example, a 5A sonde at pressure 100 gets +6.4 − 4.28 = +2.12, from
						// 40 down to 3 it gets +3.0, and below 3 it gets no offset.
						if (pressure > 40.0)
							halfCorrTemp = rawTemp + (6.4 - 2.14 * Math.Log10(pressure));
						else if (pressure <= 40.0 && pressure >= 3)
							halfCorrTemp = rawTemp + 3.0;
						else
							{
							halfCorrTemp = rawTemp;
							}
						}
					else
						{
						// The 6A, 1Z and 2Z types get no type-specific offset, only the common one
						// below.
						halfCorrTemp = rawTemp;
						}

					double fullCorrTemp = double.NaN;
					// The common offset applies above pressure 3. For example, at 100 it adds 3.9
					// − 1.6 = 2.3, so a 2A sonde at 100 gains 8.814 in total.
					if (pressure > 3.0)
						{
						fullCorrTemp = halfCorrTemp + (3.9 - 0.8 * Math.Log10(pressure));
						}
					else
						fullCorrTemp = halfCorrTemp;

					row[ozonesondeData.PumpTemperatureIndex] = fullCorrTemp;
					}
				else
					row[ozonesondeData.PumpTemperatureIndex] = row[ozonesondeData.PumpTemperatureRawIndex, false, true];
				}

			/// <summary>
			/// Marks the correction as applied, which the uncertainty calculation requires and the
			/// constructor's consistency check expects on reload.
			/// </summary>
			protected override void Finish()
				{
				ozonesondeData.PumpTemperatureCorrectionApplied = true;
				}
			}

		#endregion
		}
	}
