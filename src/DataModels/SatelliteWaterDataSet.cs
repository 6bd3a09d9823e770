/*
 * Builds a table of satellite water vapor values on pressure levels, with an altitude for each
 * level derived from a sounding, by one of two routes. Two constructors gather re-binned sounding
 * water vapor, pressure, altitude and temperature series and start an MLS download. When it
 * completes, DownloadFinishedCallback fills the rows and the per-profile time, position and
 * finality lists. The third constructor instead reads monthly mean or climatology values from a
 * local XML file and fills its rows at once. Both routes turn pressure into altitude the same way
 * from the sounding's pressure-sorted points.
 */
using MathNet.Numerics;
using MLSSatelliteWVMRLibrary;
using SkySonde_Processor.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SkySonde_Processor.DataModels
{
    public class SatelliteWaterDataSet : DataSet
    {
        private DateTime flightDateTime;

        private double stationLatitude;
        private double stationLongitude;

        /// <summary>
        /// Created only in SetupAndStartMLSDownloading and stays null after the file-based
        /// constructor, so NumMLSProfiles gives 0 there and the two download-status methods need
        /// one of the downloading constructors.
        /// </summary>
        private MLSRetrieval mlsRetrieval;

        /// <summary>
        /// Kept so that DownloadFinishedCallback, which runs after the constructor has returned,
        /// can report completion.
        /// </summary>
        private Controllers.AbstractController.SetProgressDelegate setProgress;
        /// <summary>
        /// These four lists are parallel, one entry per downloaded profile in the same order as the
        /// profile columns, and are cleared and refilled by each DownloadFinishedCallback run.
        /// </summary>
        private List<DateTime> mlsProfileDateTimeList = new List<DateTime>();
        private List<double> mlsProfileLatitudeList = new List<double>();
        private List<double> mlsProfileLongitudeList = new List<double>();
        private List<bool> mlsProfileAreDataFinalList = new List<bool>();

        /// <summary>
        /// Column positions within each row, set as the header is built; columns that a route never
        /// adds keep the int default of 0.
        /// </summary>
        public int MLSPressureIndex { get; private set; }
        public int MLSAltitudeIndex { get; private set; }
        public int MLSMedianIndex { get; private set; }
        public int MLSMonthlyMeanIndex { get; private set; }
        public int MLSClimatologyIndex { get; private set; }
        public int FPHOnMLSAKIndex { get; private set; }
        public int FPHOnMLSLSIndex { get; private set; }
        public int MLSProfilesStartIndex { get; private set; }

        public MLSVersion MLSVersionNumber { get; private set; }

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
            get { return mlsProfileDateTimeList; }
        }

        public List<double> MLSProfileLatitudeList
        {
            get { return mlsProfileLatitudeList; }
        }

        public List<double> MLSProfileLongitudeList
        {
            get { return mlsProfileLongitudeList; }
        }

        public List<bool> MLSProfileAreDataFinalList
        {
            get { return mlsProfileAreDataFinalList; }
        }

        /// <summary>
        /// Sounding series that are index-aligned with each other; the first constructor stores the
        /// caller's own list objects, and the callback reads them only once the download ends, so
        /// they must not change in between.
        /// </summary>
        public List<double> levWVMRList = null;
        public List<double> levPressureList = null;
        public List<double> levAltitudeList = null;
        public List<double> levTemperatureList = null;

        /// <summary>
        /// Takes sounding series that the caller has already aligned, and goes straight to starting
        /// the download.
        /// </summary>
        public SatelliteWaterDataSet(DateTime flightDateTime, double stationLatitude, double stationLongitude,
            List<double> wvmrList, List<double> pressureList, List<double> altitudeList, List<double> temperatureList,
            bool getNearRealTimeData, Controllers.AbstractController.SetProgressDelegate setProgress)
        {
            MLSVersionNumber = Settings.Default.mlsVersion;

            SetupAndStartMLSDownloading(flightDateTime, stationLatitude, stationLongitude,
            wvmrList, pressureList, altitudeList, temperatureList, getNearRealTimeData, setProgress);
        }

        /// <summary>
        /// Bins the radiosonde and hygrometer data itself and then starts the download with the
        /// binned series.
        /// </summary>
        public SatelliteWaterDataSet(DateTime flightDateTime, double stationLatitude, double stationLongitude,
            RadiosondeData radiosondeData, HygrometerData hygrometerData, bool getNearRealTimeData, Controllers.AbstractController.SetProgressDelegate setProgress)
        {
            MLSVersionNumber = Settings.Default.mlsVersion;

            // Only the L100 re-binned rows and the fromIndex..toIndex range are used below; the
            // other outputs are discarded.
            FileHelper.PerformL100LEVBinning(radiosondeData, null, hygrometerData, 0.250, out var levecdataReBinned, out var L100dataReBinned, out var fromIndex, out var toIndex, out var _);

            levWVMRList = new List<double>();
            levPressureList = new List<double>();
            levAltitudeList = new List<double>();
            levTemperatureList = new List<double>();

            // Takes rows from fromIndex up to but not including toIndex; a range running past the
            // binned rows throws rather than indexing out of bounds.
            for (int i = fromIndex; i < toIndex; ++i)
            {
                if (i >= L100dataReBinned.Count) throw new Exception("Altitude/bin mismatch after LEV/L100 binning");

                // Each binned row is read with both the hygrometer's and the radiosonde's column
                // indices, so the binned rows must hold values at all four positions.
                double wvmr = L100dataReBinned[i][hygrometerData.WaterVaporMixingRatioIndex];
                double press = L100dataReBinned[i][radiosondeData.PressureIndex];
                double alt = L100dataReBinned[i][radiosondeData.AltitudeIndex];
                double LEVtemp = L100dataReBinned[i][radiosondeData.RadiosondeCorrTemperatureIndex];

                levWVMRList.Add(wvmr);
                levPressureList.Add(press);
                levAltitudeList.Add(alt);
                levTemperatureList.Add(LEVtemp);
            }

            if (levWVMRList.Count != levPressureList.Count || levWVMRList.Count != levAltitudeList.Count)
                throw new Exception("LEV data count mismatch for MLS satellilte calculation");

            SetupAndStartMLSDownloading(flightDateTime, stationLatitude, stationLongitude,
                levWVMRList, levPressureList, levAltitudeList, levTemperatureList, getNearRealTimeData, setProgress);
        }

        /// <summary>
        /// Needs no station position and starts no download, so mlsRetrieval stays null; the rows
        /// come only from a local XML file chosen by mlsDataType.
        /// </summary>
        public SatelliteWaterDataSet(DateTime flightDateTime, RadiosondeData radiosondeData, HygrometerData hygrometerData, Controllers.HygrometerController.MLSSatelliteWVMRPlotType mlsDataType, Controllers.AbstractController.SetProgressDelegate setProgress)
        {
            this.flightDateTime = flightDateTime;

            bool after2023Dataset = radiosondeData.LaunchDateTime.Year < 2024
                || (radiosondeData.LaunchDateTime.Year == 2024 && radiosondeData.LaunchDateTime.Month < 1) ? false : true;

            // A monthly-mean request for an earlier flight is reported and returns before any
            // header or row is set up.
            if (mlsDataType == Controllers.HygrometerController.MLSSatelliteWVMRPlotType.MONTHLY_MEAN && !after2023Dataset)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Flight data prior to MLS water vapor instrument shutoff. Will not load 2023 monthly mean data");
                return;
            }

            DataRows.Clear();

            // The header gets pressure and altitude, then one value column that depends on
            // mlsDataType; this matches the three fields added to each row below.
            HeaderDict = new HeaderDictionary();
            MLSPressureIndex = HeaderDict.AddHeaderField("MLS Pressure", "[mb]", DataRow.FlagType.NONE);
            MLSAltitudeIndex = HeaderDict.AddHeaderField("MLS Altitude", "[km]", DataRow.FlagType.NONE);
            if (mlsDataType == Controllers.HygrometerController.MLSSatelliteWVMRPlotType.MONTHLY_MEAN)
                MLSMonthlyMeanIndex = HeaderDict.AddHeaderField("MLS Monthly Mean WVMR", "[ppmv]", DataRow.FlagType.NONE);
            if (mlsDataType == Controllers.HygrometerController.MLSSatelliteWVMRPlotType.CLIMATOLOGY)
                MLSClimatologyIndex = HeaderDict.AddHeaderField("MLS 2004-2022 Climatology WVMR", "[ppmv]", DataRow.FlagType.NONE);

            FileHelper.PerformL100LEVBinning(radiosondeData, null, hygrometerData, 0.250, out var levecdataReBinned, out var L100dataReBinned, out var fromIndex, out var toIndex, out var _);

            levWVMRList = new List<double>();
            levPressureList = new List<double>();
            levAltitudeList = new List<double>();
            levTemperatureList = new List<double>();

            for (int i = fromIndex; i < toIndex; ++i)
            {
                if (i >= L100dataReBinned.Count) throw new Exception("Altitude/bin mismatch after LEV/L100 binning");

                double wvmr = L100dataReBinned[i][hygrometerData.WaterVaporMixingRatioIndex];
                double press = L100dataReBinned[i][radiosondeData.PressureIndex];
                double alt = L100dataReBinned[i][radiosondeData.AltitudeIndex];
                double LEVtemp = L100dataReBinned[i][radiosondeData.RadiosondeCorrTemperatureIndex];

                levWVMRList.Add(wvmr);
                levPressureList.Add(press);
                levAltitudeList.Add(alt);
                levTemperatureList.Add(LEVtemp);
            }

            if (levWVMRList.Count != levPressureList.Count || levWVMRList.Count != levAltitudeList.Count)
                throw new Exception("LEV data count mismatch for MLS satellilte calculation");

            // The query is deferred and runs again on each Count, First and Select below. It drops
            // any triple with a NaN and orders the rest by ascending pressure, so the first
            // element is the highest sounding point.
            var levDataZipped = levPressureList. //sort radiosonde data by pressure
                Zip(levAltitudeList, (press, alt) => (press, alt)).
                Zip(levTemperatureList, (a, temp) => (a.press, a.alt, temp)). // make triples
                Where(d => !double.IsNaN(d.press) && !double.IsNaN(d.alt) && !double.IsNaN(d.temp)).
                OrderBy(d => d.press); //sorts by ascending pressure order
            
            // With fewer than three usable points the method reports, sets progress to 100 and
            // returns, leaving a header with no rows.
            if (levDataZipped.Count() < 3) //we need at least a few points
            {
                AllenLib.ErrorStatusHandler.ReportStatusMessage("No good radiosonde data available for MLS (from wv profile) alt calculation");
                setProgress?.Invoke(100);
                return;
            }

            // Linear interpolation from pressure to altitude over the sorted sounding points.
            var levInt = Interpolate.Linear(levDataZipped.Select(d => d.press), levDataZipped.Select(d => d.alt));

            // Anchors the extension above the sounding. For example, with points (1000 mb, 0.1
            // km), (500, 5.6) and (20, 26.5), the anchor is 20 mb at 26.5 km with that point's
            // temperature.
            var tropoPress = levDataZipped.First().press;
            var tropoAlt = levDataZipped.First().alt;
            double tropoTemp = levDataZipped.First().temp;

            var molarMass = 1.0;

            List<double> climatologyPressure = new List<double>();
            List<double> climatologyWvmr = new List<double>();

            XDocument doc = null;

            // Loaded by relative file name, so the file must be found from the process's working
            // directory.
            if (mlsDataType == Controllers.HygrometerController.MLSSatelliteWVMRPlotType.MONTHLY_MEAN)  doc = XDocument.Load("MLS2023.xml");

            if (mlsDataType == Controllers.HygrometerController.MLSSatelliteWVMRPlotType.CLIMATOLOGY)  doc = XDocument.Load("MLSClimatology2004_2022.xml");

            // The letters that lead the flight number select the launch site; for example "XYZ123"
            // gives group 1 "XYZ", which is looked up in the site-name dictionary.
            Regex regex = new Regex(@"([a-zA-Z]+)(\d+)"); //launch site is group 1
            Match match = null;

            match = regex.Match(DataLoader.flightNumber);

            var locationName = FileHelper.launchSiteNameDictionary[match.Groups[1].Value];
            // The "MMM" format gives the current culture's month abbreviation, which must match a
            // child element name of each XML row.
            var flightMonthName = flightDateTime.ToString("MMM");

            IEnumerable<XElement> rows = doc.Descendants("row");

            foreach (var row in rows)
            {
                string rowLocationName = row.Element("Location").Value.Trim();

                if (rowLocationName.Equals(locationName))
                {
                    string p = row.Element("Pressure").Value.Trim();
                    string m = row.Element(flightMonthName).Value.Trim();

                    climatologyPressure.Add(Convert.ToDouble(p)); // in millibars already

                    climatologyWvmr.Add(Convert.ToDouble(m));
                }
            }

            // One data row per matching XML row, with the pressure and value taken from the same
            // index.
            for (int i = 0; i < climatologyPressure.Count(); ++i)
            {
                var row = AddRow();

                double press = climatologyPressure[i];

                double alt = double.NaN;

                // A NaN pressure keeps a NaN altitude. A pressure below the anchor's (higher up,
                // such as 10 mb against 20 mb above) is extended from the anchor. Any other
                // pressure, such as 100 mb, is interpolated between the 20 and 500 mb points.
                if (!double.IsNaN(press))
                {
                    // first see if we are above radiosonde data
                    if (press < tropoPress)
                    {
                        if (!double.IsNaN(tropoPress) && !double.IsNaN(tropoAlt) && !double.IsNaN(molarMass)) //calculate alt based on radiosonde temp relative to build in MLS altitude
                        //this might not be that correct since we don't really have geopotential altitude only geometric altitude 
                        //(adding a few 10 metres at most, so not really realy a big issue)
                        {
                            // The anchor altitude goes in as metres and the result is divided back
                            // into km; the anchor temperature and molarMass are passed for both
                            // ends.
                            alt = ExtraCalculations.CalculateGeopotentialAltitude(press, tropoPress,
                                tropoTemp, tropoTemp,
                                molarMass, molarMass,
                                tropoAlt * 1000) / 1000;
                        }
                    }
                    else
                    {
                        alt = levInt.Interpolate(press); // total geometric height as per LEV temp/pressure
                    }
                }
                row.AddField(press);    // MLS press [mb]
                row.AddField(alt);      // MLS alt [km] (calculated from MLS combined with LEV)
                row.AddField(climatologyWvmr[i]);         // MLS monthly mean or climatology wvmr [ppmv]

                // Updated on every pass, so it ends at the last row's index.
                TurnIndex = Size() - 1;
            }

            if (setProgress != null) setProgress(100);

            return;
        }

        /// <summary>
        /// Stores every value the callback needs before creating the retrieval and registering the
        /// callback, and only then starts the download, so the callback never sees unset state.
        /// </summary>
        private void SetupAndStartMLSDownloading(DateTime flightDateTime, double stationLatitude, double stationLongitude,
            List<double> wvmrList, List<double> pressureList, List<double> altitudeList, List<double> temperatureList,
            bool getNearRealTimeData, Controllers.AbstractController.SetProgressDelegate setProgress)
        {
            MLSVersionNumber = Settings.Default.mlsVersion;

            this.flightDateTime = flightDateTime;
            this.stationLatitude = stationLatitude;
            this.stationLongitude = stationLongitude;
            this.levWVMRList = wvmrList;
            this.levPressureList = pressureList;
            this.levAltitudeList = altitudeList;
            this.levTemperatureList = temperatureList;
            this.setProgress = setProgress;

            // Progress starts at 0 here; the callback or an early-exit path later reports 100.
            if (setProgress != null) setProgress(0);

            mlsRetrieval = new MLSRetrieval();
            mlsRetrieval.Culture = FileHelper.InvariantCultureInfo;
            mlsRetrieval.ReportError = AllenLib.ErrorStatusHandler.ReportStatusErrorMessage;
            mlsRetrieval.ReportStatusMessage = AllenLib.ErrorStatusHandler.ReportStatusMessage;

            // Only when both values are exactly 0. The retrieval object exists by now, but no
            // download is started here and no rows are built.
            if (stationLatitude == 0 && stationLongitude == 0)
            {
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Station lat/lon are 0, probably a bad value... stopping wvmr satellite download");
                return;
            }

            // The time and latitude/longitude window for coincident profiles comes from user
            // settings.
            double mlsCoincidenceHours = Settings.Default.mlsCoincidenceHours;
            double mlsCoincidenceDegLat = Settings.Default.mlsCoincidenceDegLat;
            double mlsCoincidenceDegLon = Settings.Default.mlsCoincidenceDegLon;

            // Wraps the caller's delegate in the retrieval's delegate type, so download progress
            // reaches the same reporter.
            if (setProgress != null) mlsRetrieval.SetProgress = new MLSRetrieval.SetProgressDelegate(setProgress.Invoke);
            mlsRetrieval.DownloadFinishedCallback = new MLSRetrieval.DownloadFinishedDelegate(DownloadFinishedCallback);

            // Earlier flights are only reported as too old, and no download is started.
            if (flightDateTime.Year >= 2004)
            {
                MLSRetrieval.MLSDataServer mlsDataServer = new MLSRetrieval.MLSDataServer();

                // The setting must equal one of these display strings exactly; any other value
                // throws before a download is attempted.
                switch (Settings.Default.mlsDataServer)
                {
                    case "avdc.gsfc.nasa.gov (reliable, fast, HDF5)":
                        mlsDataServer = MLSRetrieval.MLSDataServer.RELIABLE_FAST_HDF;
                        break;
                    case "acdisc.gsfc.nasa.gov (less reliable, OPeNDAP)":
                        mlsDataServer = MLSRetrieval.MLSDataServer.LESS_RELIABLE_OPEN_DAP;
                        break;
                    case "acdisc.sci.gsfc.nasa.gov (alternate OPeNDAP)":
                        mlsDataServer = MLSRetrieval.MLSDataServer.ALT_OPEN_DAP;
                        break;
                    default:
                        throw new Exception("Unsupported MLS data server name: " + Settings.Default.mlsDataServer);
                }

                // Near-real-time overrides the server chosen above, and needs both stored
                // credentials to be non-empty; otherwise it reports an error and returns without
                // downloading.
                if (getNearRealTimeData)
                {
                    mlsDataServer = MLSRetrieval.MLSDataServer.NEAR_REAL_TIME;

                    if (Settings.Default.earthdataUsername == "" || Settings.Default.earthdataPassword == "")
                    {
                        AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Missing NASA Earthdata login info for NRT MLS WVMR download");
                        return;
                    }
                }

                var earthdataUsername = Settings.Default.earthdataUsername;
                // The stored password setting is decrypted into a SecureString and handed to the
                // retrieval with the username.
                SecureString earthdataSecurePassword = SecurityStuff.DecryptString(Settings.Default.earthdataPassword);

                mlsRetrieval.StartMLSDownloading(flightDateTime,  // must be in UTC!!
                    mlsCoincidenceHours, stationLatitude, stationLongitude,
                    mlsCoincidenceDegLat, mlsCoincidenceDegLon,
                    MLSDataType.WATER_VAPOR, MLSVersionNumber, mlsDataServer, earthdataUsername, earthdataSecurePassword);
            }
            else
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Flight date is too old for MLS WVMR download");
        }

        /// <summary>
        /// Requires mlsRetrieval, so it is valid only after a constructor that called
        /// SetupAndStartMLSDownloading.
        /// </summary>
        public bool IsMLSDownloadingFinished()
        {
            return mlsRetrieval.IsMLSDownloadingFinished();
        }

        public void WaitOnMLSDownloadFinishing()
        {
            mlsRetrieval.WaitOnMLSDownloadFinishing();
        }

        /// <summary>
        /// Called through the retrieval's finished delegate. With no coincident profiles nothing is
        /// built, but progress is still set to 100.
        /// </summary>
        private void DownloadFinishedCallback()
        {
            MLSCoincidentData mlsData = mlsRetrieval.MLSData;

            if (mlsData.MLSProfileList.Count() > 0)
            {
                // Puts the sounding water vapor onto the MLS median pressure levels, giving the AK
                // and LS value lists that are written into their columns below.
                FPHOnMLS fphOnMLS = new FPHOnMLS(mlsRetrieval.MLSData.MLSMedianValueList, mlsRetrieval.MLSData.MLSMedianPressureList,
                    stationLatitude, stationLongitude, levWVMRList, levPressureList, levAltitudeList, null,
                    mlsData.MLSProfileList[0].Version);

                // Header and rows are rebuilt from scratch, so a repeated callback replaces
                // earlier results instead of appending to them.
                DataRows.Clear();

                HeaderDict = new HeaderDictionary();
                MLSPressureIndex = HeaderDict.AddHeaderField("MLS Pressure", "[mb]", DataRow.FlagType.NONE);
                MLSAltitudeIndex = HeaderDict.AddHeaderField("MLS Altitude", "[km]", DataRow.FlagType.NONE);
                MLSMedianIndex = HeaderDict.AddHeaderField("MLS Median WVMR", "[ppmv]", DataRow.FlagType.NONE);
                FPHOnMLSAKIndex = HeaderDict.AddHeaderField("FPH on MLS Levels (AK)", "[ppmv]", DataRow.FlagType.NONE);
                FPHOnMLSLSIndex = HeaderDict.AddHeaderField("FPH on MLS Levels (LS)", "[ppmv]", DataRow.FlagType.NONE);
                // Profile columns begin right after the LS column, one per profile in
                // MLSProfileList order, matching the header fields added at the end.
                MLSProfilesStartIndex = FPHOnMLSLSIndex + 1;

                // Throws when there are no sounding pressures, because FPHOnMLS and the altitude
                // mapping both depend on them.
                if (levPressureList.Count <= 0) throw new Exception("Missing LEV hygrometer data for MLS averaging kernel calculation");

                var levDataZipped = levPressureList. //sort radiosonde data by pressure
                    Zip(levAltitudeList, (press, alt) => (press, alt)).
                    Zip(levTemperatureList, (a, temp) => (a.press, a.alt, temp)). // make triples
                    Where(d => !double.IsNaN(d.press) && !double.IsNaN(d.alt) && !double.IsNaN(d.temp)).
                    OrderBy(d => d.press); //sorts by ascending pressure order

                if (levDataZipped.Count() < 3) //we need at least a few points
                {
                    AllenLib.ErrorStatusHandler.ReportStatusMessage("No good radiosonde data available for MLS (from wv profile) alt calculation");
                    setProgress?.Invoke(100);
                    return;
                }

                var levInt = Interpolate.Linear(levDataZipped.Select(d => d.press), levDataZipped.Select(d => d.alt));

                var tropoPress = levDataZipped.First().press;
                var tropoAlt = levDataZipped.First().alt;
                double tropoTemp = levDataZipped.First().temp;

                var molarMass = 1.0;

                // The levels come from the first profile. The median list is read with the same
                // index, so it must be at least as long as this list.
                List<double> pressures = mlsData.MLSProfileList[0].PressureList;

                for (int i = 0; i < pressures.Count(); ++i)
                {
                    var row = AddRow();

                    double press = pressures[i];

                    double alt = double.NaN;

                    if (!double.IsNaN(press))
                    {
                        // first see if we are above radiosonde data
                        if (press < tropoPress)
                        {
                            if (!double.IsNaN(tropoPress) && !double.IsNaN(tropoAlt) && !double.IsNaN(molarMass)) //calculate alt based on radiosonde temp relative to build in MLS altitude
                            //this might not be that correct since we don't really have geopotential altitude only geometric altitude 
                            //(adding a few 10 metres at most, so not really realy a big issue)
                            {
                                alt = ExtraCalculations.CalculateGeopotentialAltitude(press, tropoPress,
                                    tropoTemp, tropoTemp,
                                    molarMass, molarMass,
                                    tropoAlt * 1000) / 1000;
                            }
                        }
                        else
                        {
                            alt = levInt.Interpolate(press); // total geometric height as per LEV temp/pressure
                        }
                    }
                    row.AddField(press);    // MLS press [mb]
                    row.AddField(alt);      // MLS alt [km] (calculated from MLS combined with LEV)
                    row.AddField(mlsData.MLSMedianValueList[i]);         // MLS median wvmr [ppmv]
                    // Placeholders for the AK and LS columns, filled by the layer-matching loop
                    // after all rows exist.
                    row.AddField(double.NaN);  // filled in after coincident data calculated
                    row.AddField(double.NaN);  // filled in after coincident data calculated
                    foreach (var profile in mlsData.MLSProfileList)
                    {
                        double value = double.NaN;
                        // A value whose flag is false is written as NaN, which keeps every profile
                        // column the same length.
                        if (profile.FlagList[i])
                            value = profile.ValueList[i];
                        row.AddField(value);    // profiles
                    }
                }

                // Marks the last row.
                TurnIndex = Size() - 1;

                // Each hygrometer-on-MLS layer goes onto the row with the closest MLS pressure,
                // and only a non-negative index is written. If two layers map to the same row, the
                // later one overwrites the earlier.
                for (int i = 0; i < fphOnMLS.FPHOnMLSPressureValues.Count; ++i)
                {
                    double layer = fphOnMLS.FPHOnMLSPressureValues[i];
                    int index = ExtraCalculations.FindClosestNumberIndex(mlsData.MLSProfileList[0].PressureList, layer); // all pressure lists are the same
                    if (index >= 0)
                    {
                        this[index][FPHOnMLSAKIndex] = fphOnMLS.FPHOnMLSWVMRAKValues[i];
                        this[index][FPHOnMLSLSIndex] = fphOnMLS.FPHOnMLSWVMRLSValues[i];
                    }
                }

                // Cleared so that these lists line up with the profile columns rebuilt in this
                // pass.
                mlsProfileDateTimeList.Clear();
                mlsProfileLatitudeList.Clear();
                mlsProfileLongitudeList.Clear();
                mlsProfileAreDataFinalList.Clear();

                foreach (var profile in mlsData.MLSProfileList)
                {
                    // Column names come from each profile's date and time strings. A name that is
                    // already taken gets " 0" appended until it is unique, so a second profile at
                    // the same second becomes "... 0".
                    string name = "MLS WVMR " + profile.ProfileDateTime.ToShortDateString() + " " + profile.ProfileDateTime.ToLongTimeString();

                    int num = 0;
                    while (HeaderDict.GetHeaderFieldNames().Contains(name))
                        name += " " + num.ToString();

                    HeaderDict.AddHeaderField(name, " [ppm]", DataRow.FlagType.NONE);

                    mlsProfileDateTimeList.Add(profile.ProfileDateTime);
                    mlsProfileLatitudeList.Add(profile.Latitude);
                    mlsProfileLongitudeList.Add(profile.Longitude);
                    mlsProfileAreDataFinalList.Add(profile.AreDataFinal);
                }
            }

            // Reached whether or not profiles were found, except on the early return for too few
            // sounding points, which reports 100 itself.
            if (setProgress != null) setProgress(100);
        }
    }
}
