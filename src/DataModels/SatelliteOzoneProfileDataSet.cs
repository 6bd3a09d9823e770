/*
 * Fetches satellite (MLS) ozone profiles near a flight time and station, then turns them into rows
 * that can be compared with the radiosonde. The constructor configures an MLSRetrieval with
 * status, progress and finish callbacks, checks the inputs and settings, and starts an
 * asynchronous download. When the retrieval calls DownloadFinishedCallback, the headers and rows
 * are rebuilt with one row per pressure level. Altitudes come from the radiosonde's
 * pressure-to-altitude data, with an extrapolation above its top. Per-profile time and position
 * lists are filled last, and then the caller's extra callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AllenLib;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using MLSSatelliteWVMRLibrary;
using RadiosondeParsingLibrary;
using SkySonde_Processor.Controllers;
using static SkySonde_Processor.Properties.Settings;

namespace SkySonde_Processor.DataModels
{
	public class SatelliteOzoneProfileDataSet : DataSet
	{
		/// <summary>
		/// Created in the constructor before any early return, so the wait and status methods
		/// always have an instance to delegate to.
		/// </summary>
		MLSRetrieval mlsRetrieval = null;

		RadiosondeData radiosondeData;
		AbstractController.SetProgressDelegate setProgress;
		
		/// <summary>
		/// Invoked only at the very end of a successful DownloadFinishedCallback, after progress is
		/// set to 100.
		/// </summary>
		MLSRetrieval.DownloadFinishedDelegate downloadFinishedExtraCallback;

		/// <summary>
		/// Indices of the header fields
		/// </summary>
		public int MLSPressureIndex { get; private set; }
		/// <summary>
		/// These indices remain 0 until DownloadFinishedCallback assigns them.
		/// </summary>
		public int MLSAltitudeIndex { get; private set; }
		public int MLSMedianIndex { get; private set; }
		public int MLSMedianOzonePartialPressureIndex { get; private set; }
		public int MLSProfilesStartIndex { get; private set; }
		public int MLSOzonePartialPressureStartIndex { get; private set; }

		public int NumMLSProfiles
		{
			get
			{
				if (mlsRetrieval == null) return 0;
				return mlsRetrieval.MLSData.MLSProfileList.Count();
			}
		}
		public List<DateTime> MLSProfileDateTimeList
		{
			get => mlsProfileDateTimeList;
		}
		public List<double> MLSProfileLatitudeList
		{
			get => mlsProfileLatitudeList;
		}
		public List<double> MLSProfileLongitudeList
		{
			get => mlsProfileLongitudeList;
		}
		public List<bool> MLSProfileAreDataFinalList
		{
			get => mlsProfileAreDataFinalList;
		}

		/// <summary>
		/// Filled in profile order, so entry i describes "MLS O3MR Profile i" and the i-th partial
		/// pressure column.
		/// </summary>
		List<DateTime> mlsProfileDateTimeList = new List<DateTime>();
		List<double> mlsProfileLatitudeList = new List<double>();
		List<double> mlsProfileLongitudeList = new List<double>();
		List<bool> mlsProfileAreDataFinalList = new List<bool>();

		public SatelliteOzoneProfileDataSet(DateTime flightDateTime, double stationLatitude, double stationLongitude, bool getNearRealTimeData,
		RadiosondeData radiosondeData, AbstractController.SetProgressDelegate setProgress, MLSRetrieval.DownloadFinishedDelegate downloadFinishedExtraCallback) {
			this.radiosondeData = radiosondeData;
			this.setProgress = setProgress;
			this.downloadFinishedExtraCallback = downloadFinishedExtraCallback;

			if (setProgress != null)
				setProgress(0);

			mlsRetrieval = new MLSRetrieval();
			mlsRetrieval.Culture = FileHelper.InvariantCultureInfo;
			mlsRetrieval.ReportError = ErrorStatusHandler.ReportStatusErrorMessage;
			mlsRetrieval.ReportStatusMessage = ErrorStatusHandler.ReportStatusMessage;
			if (setProgress != null)
				mlsRetrieval.SetProgress = setProgress.Invoke;
			// The callback is wired before the validity checks below. An early return skips
			// StartMLSDownloading, so the retrieval is idle.
			mlsRetrieval.DownloadFinishedCallback = DownloadFinishedCallback;

			// An exact 0,0 position is treated as an unset station.
			if (stationLatitude == 0 && stationLongitude == 0) {
				ErrorStatusHandler.ReportStatusErrorMessage("Station lat/lon are 0, probably a bad value... stopping ozone satellite download");
				return;
			}

			// "The close proximity of the profiles and balloon launches 
			// yields the small coincidence criteria of Dt ≤ 4 h ... [and]“typical observed large-scale ozone change of 29% over 12 h” 
			// (Tweedy et al., 2013; Mateer et al., 1968). https://acp.copernicus.org/articles/17/10017/2017/acp-17-10017-2017-supplement.pdf
			// https://journals.ametsoc.org/doi/10.1175/1520-0469%281968%29025%3C1366%3ADOAIAS%3E2.0.CO%3B2
			double maxHoursAgo = Default.mlsCoincidenceHours;
			double maxLatDegrees = Default.mlsCoincidenceDegLat;
			double maxLonDegrees = Default.mlsCoincidenceDegLon;
			if (flightDateTime.Year < 2004) {
				ErrorStatusHandler.ReportStatusErrorMessage("Flight date is too old for MLS ozone download");
				return;
			}

			// If the setting matches no case, this default is used, which is the same server as
			// the first case.
			MLSRetrieval.MLSDataServer mlsDataServer = MLSRetrieval.MLSDataServer.GesDisc_LAADS_DAAC;
			switch (Default.mlsDataServer) {
				case "avdc.gsfc.nasa.gov (reliable, fast, HDF5)":
					mlsDataServer = MLSRetrieval.MLSDataServer.GesDisc_LAADS_DAAC;
					break;
				case "acdisc.gsfc.nasa.gov (less reliable, OPeNDAP)":
					mlsDataServer = MLSRetrieval.MLSDataServer.GesDisc_OPenDap;
					break;
				case "acdisc.sci.gsfc.nasa.gov (alternate OPeNDAP)":
					mlsDataServer = MLSRetrieval.MLSDataServer.GesDisc_OPenDap_Alternate;
					break;
			}

			// Near-real-time mode overrides the configured server and requires both Earthdata
			// fields to be non-empty.
			if (getNearRealTimeData) {
				// If we're doing near-realtime data downloads, always use the near-realtime GES disc only, not any others, becaues of the altenative data having
				// different internal structure so different code for the downloader might be required, and would be a hassle then.
				mlsDataServer = MLSRetrieval.MLSDataServer.GesDisc_Near_Realtime_OPeNDAP;
				if (Default.earthdataUsername == "" || Default.earthdataPassword == "") {
					ErrorStatusHandler.ReportStatusErrorMessage("Missing NASA Earthdata login info for NRT MLS O3 download");
					return;
				}
			}
			string earthdataUsername = Default.earthdataUsername;
			// The stored setting is passed through DecryptString, and the result is handed on as a
			// SecureString.
			System.Security.SecureString earthdataPassword = SecurityStuff.DecryptString(Default.earthdataPassword);

			// async
			mlsRetrieval.StartMLSDownloading(flightDateTime, maxHoursAgo, stationLatitude, stationLongitude, maxLatDegrees, maxLonDegrees, MLSDataType.OZONE, Default.mlsVersion, mlsDataServer, earthdataUsername, earthdataPassword);
		}

		/// <summary>
		/// "Thread-safe" method to return true if the MLS data downloader is not downloading MLS data this exact
		/// instant, and all data has been downloaded.
		/// </summary>
		/// <returns></returns>
		public bool IsMLSDownloadingFinished() {
			return mlsRetrieval.IsMLSDownloadingFinished();
		}

		/// <summary>
		/// Blocks until the MLS retrieval has a thread that finishes downloading the MLS data.
		/// </summary>
		public void WaitOnMLSDownloadFinishing() {
			mlsRetrieval.WaitOnMLSDownloadFinishing();
		}

		/// <summary>
		/// With no profiles, the existing rows and headers are left as they were.
		/// </summary>
		private void DownloadFinishedCallback() {
			MLSCoincidentData mlsData = mlsRetrieval.MLSData;
			if (mlsData.MLSProfileList.Count() <= 0) {
				ErrorStatusHandler.ReportStatusMessage("No MLS data available");
				if (setProgress != null)
					setProgress(100);
				return;
			}

			//
			// build headers
			//

			DataRows.Clear();
			HeaderDict = new HeaderDictionary();

			MLSPressureIndex = HeaderDict.AddHeaderField("MLS Pressure", "[mb]", DataRow.FlagType.NONE);
			MLSAltitudeIndex = HeaderDict.AddHeaderField("MLS Altitude", "[km]", DataRow.FlagType.NONE);
			MLSMedianIndex = HeaderDict.AddHeaderField("MLS Median O3MR", "[ppmv]", DataRow.FlagType.NONE);
			MLSMedianOzonePartialPressureIndex = HeaderDict.AddHeaderField("MLS Median O3PP", "[mPa]", DataRow.FlagType.NONE);

			for (int i = 0; i < mlsData.MLSProfileList.Count(); i++)
				HeaderDict.AddHeaderField("MLS O3MR Profile " + i, "[ppmv]", DataRow.FlagType.NONE);
			// Both start indices assume AddHeaderField numbers fields consecutively. With 3
			// profiles, the mixing-ratio columns follow the four fixed ones and the
			// partial-pressure block starts 3 columns later.
			MLSProfilesStartIndex = MLSMedianOzonePartialPressureIndex + 1;
			MLSOzonePartialPressureStartIndex = MLSProfilesStartIndex + mlsData.MLSProfileList.Count();

			//
			// create bridge from pressure to Alt values using the radiosonde data
			//

			var pressureAltBridge = from d in radiosondeData.DataSet 
						  select (Pressure: d[radiosondeData.PressureIndex], 
								Temperature: d[radiosondeData.RadiosondeCorrTemperatureIndex], 
								Altitude: d[radiosondeData.AltitudeIndex]);
			// Rows with any NaN are dropped, and the rest are sorted by ascending pressure, so
			// First() is the highest level reached. The query is deferred and is re-run by each
			// Count, Select and First.
			pressureAltBridge = (from d in pressureAltBridge
						   where !double.IsNaN(d.Pressure) && !double.IsNaN(d.Temperature) && !double.IsNaN(d.Altitude)
						   select d).OrderBy(d => d.Pressure);
			if (pressureAltBridge.Count() < 3) {
				ErrorStatusHandler.ReportStatusMessage("No good radiosonde data available for MLS (from o3 profile) alt calculation");
				setProgress?.Invoke(100);
				return;
			}
			// Linear interpolation is used only at or below the radiosonde's top pressure, where
			// the data brackets the value.
			IInterpolation interpolation = Interpolate.Linear(pressureAltBridge.Select(d => d.Pressure), pressureAltBridge.Select(d => d.Altitude)); // in kilometers

			// figure out the lowest pressure level from the radiosonde, and get its temp and alt values
			// these will be used as the initial/base values for the geopotential altitude approximation
			double firstPressureLimit = pressureAltBridge.First().Pressure;
			double initialAltitude = pressureAltBridge.First().Altitude;
			double initialTemperature = pressureAltBridge.First().Temperature;
			// The humidity is a fixed 1 and is passed as both the lower and upper humidity.
			double initialHumidity = 1;

			//
			// build data sets
			//

			List<double> tempPressureList = mlsData.MLSProfileList[0].PressureList;
			for (int j = 0; j < tempPressureList.Count; j++) {
				DataRow dataRow = AddRow();

				// this is pressure
				double tempP = tempPressureList[j];
				double tempAlt = double.NaN;
				if (!double.IsNaN(tempP)) {
					if (tempP < firstPressureLimit) {
						if (!double.IsNaN(firstPressureLimit) && !double.IsNaN(initialAltitude) && 
							!double.IsNaN(initialHumidity)) {
							// The base altitude is converted from km to metres for the
							// calculation, and the result is converted back to km. The same
							// temperature is used at both ends of the layer.
							tempAlt = ExtraCalculations.CalculateGeopotentialAltitude(tempP, firstPressureLimit, initialTemperature, initialTemperature, initialHumidity, initialHumidity, initialAltitude * 1000) / 1000;
						}
					} else {
						tempAlt = interpolation.Interpolate(tempP);
					}
				}

				dataRow.AddField(tempP);
				dataRow.AddField(tempAlt);
				dataRow.AddField(mlsData.MLSMedianValueList[j]);
				// ppmv × hPa / 10 gives mPa. For example, 8 ppmv at 10 hPa gives 8 mPa.
				dataRow.AddField(mlsData.MLSMedianValueList[j] * tempP / 10);
				foreach (MLSProfile mlsProfile in mlsData.MLSProfileList) {
					double tempMR = double.NaN;
					// Values whose flag is false become NaN instead of being copied.
					if (mlsProfile.FlagList[j])
						tempMR = mlsProfile.ValueList[j];
					dataRow.AddField(tempMR);
				}
				// The partial-pressure block follows all mixing-ratio columns, which matches
				// MLSOzonePartialPressureStartIndex.
				foreach (MLSProfile mlsProfile in mlsData.MLSProfileList) {
					double tempPP = double.NaN;
					if (mlsProfile.FlagList[j])
						tempPP = mlsProfile.ValueList[j] * tempP / 10;
					dataRow.AddField(tempPP);
				}
			}

			// build the partial pressure headers and the profile info lists
			mlsProfileDateTimeList.Clear();
			mlsProfileLatitudeList.Clear();
			mlsProfileLongitudeList.Clear();
			mlsProfileAreDataFinalList.Clear();
			foreach (MLSProfile mlsProfile in mlsData.MLSProfileList) {
				string fieldName = "MLS O3PP " + mlsProfile.ProfileDateTime.ToShortDateString() + " " + mlsProfile.ProfileDateTime.ToLongTimeString();
				int j = 0;
				// A name that is already taken gets " 0" appended until it is unique, because the
				// profile timestamps can collide.
				while (HeaderDict.GetHeaderFieldNames().Contains(fieldName))
					fieldName = fieldName + " " + j;
				HeaderDict.AddHeaderField(fieldName, "[mPa]", DataRow.FlagType.NONE);

				mlsProfileDateTimeList.Add(mlsProfile.ProfileDateTime);
				mlsProfileLatitudeList.Add(mlsProfile.Latitude);
				mlsProfileLongitudeList.Add(mlsProfile.Longitude);
				mlsProfileAreDataFinalList.Add(mlsProfile.AreDataFinal);
			}

			LaunchIndex = 0;
			// The whole pressure grid counts as one leg. With N levels, TurnIndex is N-1.
			TurnIndex = Size() - 1;

			if (setProgress != null)
				setProgress(100);

			if (downloadFinishedExtraCallback != null)
				downloadFinishedExtraCallback();
		}
	}
}
