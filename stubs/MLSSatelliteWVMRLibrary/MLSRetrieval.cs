// Stand-in for MLSSatelliteWVMRLibrary (the outside library that fetches Aura MLS satellite profiles of water
// vapour and ozone from NASA's servers): MLSRetrieval, MLSCoincidentData, MLSProfile and the MLS enums. There is
// no network here: it reads MLS profiles from plain text files on this machine, on a background thread, keeps
// those coincident with the flight and computes their median profile.
//
// Data folder: the one named by the environment variable MLS_DATA_DIR, else the folder "MLS" beside the program.
// One file per data type and version: <MLSDataType>_<MLSVersion>.csv for final data (e.g. WATER_VAPOR_V5.csv,
// OZONE_V5.csv) and <MLSDataType>_<MLSVersion>_NRT.csv for near-real-time data, which is read for the
// near-real-time servers and whose profiles have AreDataFinal false. Blank lines and lines starting with '#'
// are skipped. Each profile is a block: a header line, then one line per pressure level (from the highest
// pressure down, all profiles of a file on the same levels, as in the MLS products):
//   profile, <UTC date-time, e.g. 2024-03-05T18:42:10Z>, <latitude [deg N]>, <longitude [deg E]>, <status>
//   <pressure [hPa]>, <value [ppmv]>, <precision [ppmv]>
// As in the MLS screening rules, a value is good (FlagList true) when the profile status is even and the
// precision is positive. Numbers are read with the Culture property.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Threading;

namespace MLSSatelliteWVMRLibrary
{
    public enum MLSDataType { OZONE, WATER_VAPOR }

    /// <summary>
    /// MLS data version; it names the data file.
    /// </summary>
    public enum MLSVersion { V4, V5 }

    public class MLSRetrieval
    {
        public delegate void SetProgressDelegate(int value);
        public delegate void DownloadFinishedDelegate();

        /// <summary>
        /// Names the data source. Both name sets are kept for the two callers; only the near-real-time
        /// entries change what is read (the _NRT file).
        /// </summary>
        public enum MLSDataServer
        {
            GesDisc_LAADS_DAAC, GesDisc_OPenDap, GesDisc_OPenDap_Alternate, GesDisc_Near_Realtime_OPeNDAP,
            RELIABLE_FAST_HDF, LESS_RELIABLE_OPEN_DAP, ALT_OPEN_DAP, NEAR_REAL_TIME
        }

        // Set while no reading runs, so waiting on a retrieval that was never started returns at once.
        private readonly ManualResetEvent finished = new ManualResetEvent(true);

        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;
        public Action<string> ReportError { get; set; }
        public Action<string> ReportStatusMessage { get; set; }
        public SetProgressDelegate SetProgress { get; set; }
        public DownloadFinishedDelegate DownloadFinishedCallback { get; set; }

        /// <summary>
        /// The coincident profiles and their median; empty until a reading finishes.
        /// </summary>
        public MLSCoincidentData MLSData { get; private set; } = new MLSCoincidentData(new List<MLSProfile>());

        /// <summary>
        /// Starts reading, on a background thread, the profiles within maxHours of flightDateTime and within
        /// maxLatDegrees/maxLonDegrees of the station; returns at once. When done, MLSData holds them sorted by
        /// time with their median, DownloadFinishedCallback is called, and then the reading counts as finished.
        /// The Earthdata user name and password are not used: no sign-in is made.
        /// </summary>
        public void StartMLSDownloading(DateTime flightDateTime, double maxHours, double stationLatitude, double stationLongitude,
            double maxLatDegrees, double maxLonDegrees, MLSDataType dataType, MLSVersion version, MLSDataServer dataServer,
            string earthdataUsername, SecureString earthdataPassword)
        {
            bool nearRealTime = dataServer == MLSDataServer.GesDisc_Near_Realtime_OPeNDAP || dataServer == MLSDataServer.NEAR_REAL_TIME;
            string folder = Environment.GetEnvironmentVariable("MLS_DATA_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MLS");
            string path = Path.Combine(folder, string.Format("{0}_{1}{2}.csv", dataType, version, nearRealTime ? "_NRT" : ""));

            finished.Reset();
            Thread thread = new Thread(() =>
            {
                try
                {
                    ReportStatusMessage?.Invoke("Reading MLS " + dataType + " profiles from " + path);
                    List<MLSProfile> profiles = ReadCoincidentProfiles(path, flightDateTime, maxHours, stationLatitude, stationLongitude,
                        maxLatDegrees, maxLonDegrees, version, !nearRealTime);
                    profiles.Sort((a, b) => a.ProfileDateTime.CompareTo(b.ProfileDateTime));
                    MLSData = new MLSCoincidentData(profiles);
                    ReportStatusMessage?.Invoke(string.Format("{0} coincident MLS {1} profiles found", profiles.Count, dataType));
                }
                catch (Exception e)
                {
                    ReportError?.Invoke("MLS " + dataType + " data reading failed: " + e.Message);
                }
                try
                {
                    DownloadFinishedCallback?.Invoke();
                }
                catch (Exception e)
                {
                    ReportError?.Invoke("MLS " + dataType + " data handling failed: " + e.Message);
                }
                finally
                {
                    finished.Set();
                }
            });
            thread.CurrentCulture = Culture;
            thread.IsBackground = true;
            thread.Start();
        }

        public bool IsMLSDownloadingFinished()
        {
            return finished.WaitOne(0);
        }

        public void WaitOnMLSDownloadFinishing()
        {
            finished.WaitOne();
        }

        private List<MLSProfile> ReadCoincidentProfiles(string path, DateTime flightDateTime, double maxHours, double stationLatitude,
            double stationLongitude, double maxLatDegrees, double maxLonDegrees, MLSVersion version, bool areDataFinal)
        {
            List<MLSProfile> profiles = new List<MLSProfile>();
            MLSProfile profile = null;  // the block being read; null while skipping a block outside the window
            bool goodStatus = false;
            int lineNumber = 0;
            int percent = -1;

            using (StreamReader reader = new StreamReader(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lineNumber++;
                    string text = line.Trim();
                    if (text.Length == 0 || text.StartsWith("#"))
                        continue;
                    string[] fields = text.Split(',');
                    try
                    {
                        if (fields[0].Trim().Equals("profile", StringComparison.OrdinalIgnoreCase))
                        {
                            DateTime time = DateTime.Parse(fields[1].Trim(), Culture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                            double latitude = double.Parse(fields[2], Culture);
                            double longitude = double.Parse(fields[3], Culture);
                            goodStatus = int.Parse(fields[4], Culture) % 2 == 0;

                            // Longitude difference across the date line: 179 and -179 are 2 degrees apart.
                            double lonDifference = Math.Abs(longitude - stationLongitude) % 360;
                            if (lonDifference > 180)
                                lonDifference = 360 - lonDifference;

                            profile = null;
                            if (Math.Abs((time - flightDateTime).TotalHours) <= maxHours
                                && Math.Abs(latitude - stationLatitude) <= maxLatDegrees && lonDifference <= maxLonDegrees)
                            {
                                profile = new MLSProfile(time, latitude, longitude, areDataFinal, version);
                                profiles.Add(profile);
                            }
                        }
                        else if (profile != null)
                        {
                            profile.PressureList.Add(double.Parse(fields[0], Culture));
                            profile.ValueList.Add(double.Parse(fields[1], Culture));
                            profile.FlagList.Add(goodStatus && double.Parse(fields[2], Culture) > 0);
                        }
                    }
                    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                    {
                        throw new FormatException(string.Format("{0} line {1}: cannot read \"{2}\"", path, lineNumber, text));
                    }

                    int newPercent = (int)(90 * reader.BaseStream.Position / Math.Max(1, reader.BaseStream.Length));
                    if (newPercent != percent)
                        SetProgress?.Invoke(percent = newPercent);
                }
            }
            return profiles;
        }
    }

    /// <summary>
    /// The coincident profiles and, per pressure level, the median of their good values (NaN where none is good).
    /// </summary>
    public class MLSCoincidentData
    {
        public List<MLSProfile> MLSProfileList { get; }
        public List<double> MLSMedianValueList { get; } = new List<double>();
        public List<double> MLSMedianPressureList { get; } = new List<double>();

        public MLSCoincidentData(List<MLSProfile> profiles)
        {
            MLSProfileList = profiles;
            if (profiles.Count == 0)
                return;

            for (int level = 0; level < profiles[0].PressureList.Count; level++)
            {
                List<double> good = new List<double>();
                foreach (MLSProfile profile in profiles)
                    if (profile.FlagList[level])
                        good.Add(profile.ValueList[level]);
                good.Sort();

                int n = good.Count;
                MLSMedianPressureList.Add(profiles[0].PressureList[level]);
                MLSMedianValueList.Add(n == 0 ? double.NaN : (good[(n - 1) / 2] + good[n / 2]) / 2);
            }
        }
    }

    /// <summary>
    /// One MLS profile: values per pressure level, with FlagList true where a value is good to use.
    /// </summary>
    public class MLSProfile
    {
        public List<double> PressureList { get; } = new List<double>();
        public List<double> ValueList { get; } = new List<double>();
        public List<bool> FlagList { get; } = new List<bool>();
        public DateTime ProfileDateTime { get; }
        public double Latitude { get; }
        public double Longitude { get; }
        public bool AreDataFinal { get; }
        public MLSVersion Version { get; }

        public MLSProfile(DateTime profileDateTime, double latitude, double longitude, bool areDataFinal, MLSVersion version)
        {
            ProfileDateTime = profileDateTime;
            Latitude = latitude;
            Longitude = longitude;
            AreDataFinal = areDataFinal;
            Version = version;
        }
    }
}
