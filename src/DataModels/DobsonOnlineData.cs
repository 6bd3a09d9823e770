/*
 * Finds the Dobson total-ozone station nearest to a position and downloads its observation record
 * into a two-column DataSet of OLE Automation date and total ozone. The static constructor reads
 * the station codes and coordinates once from a local CSV file. GetDobsonData picks the nearest
 * station, rejects it if it lies beyond a distance cutoff, and fetches and parses its record only
 * when no rows are cached on that station. Progress goes to the caller's delegate in fixed steps,
 * and a failed download is reported and returns null.
 */
using System.Collections.Generic;
using System.Net;
using GMap.NET;
using SkySonde_Processor.Controllers;

using static SkySonde_Processor.FileHelper;

/// <summary>
/// Used to fetch Dobson total ozone data from the NOAA website
/// </summary>
namespace SkySonde_Processor.DataModels
{
    class DobsonOnlineData
    {
        /// <summary>
        /// Filled once by the static constructor and shared by all calls; datasets cached on its
        /// entries stay for the life of the process.
        /// </summary>
        static List<DobsonStationData> dobsonStations;

        static DobsonOnlineData()
        {
            dobsonStations = new List<DobsonStationData>();

            // A relative path, so the file is looked up in the process's current working
            // directory.
            System.IO.StreamReader sr = new System.IO.StreamReader(new System.IO.FileStream("Dobson Station Codes.csv", System.IO.FileMode.Open, System.IO.FileAccess.Read));
            sr.ReadLine(); //Throw away the type line
            while (!sr.EndOfStream)
            {
                string[] parts = sr.ReadLine().Split(',');
                // Lines with fewer than four comma-separated fields are skipped.
                if (parts.Length < 4)
                    continue;

                DobsonStationData sd = new DobsonStationData();
                sd.stationCode = parts[0].Trim();
                
                // Latitude and longitude come from the last two columns, so extra commas in
                // earlier columns don't shift them. Each holds a number and a hemisphere letter:
                // "12.5 S" gives -12.5, and any letter other than S gives a positive value.
                string[] latParts = parts[parts.Length - 2].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (latParts.Length != 2)
                    throw new System.Exception("Could not parse dobson station latitude");
                sd.latitude = double.Parse(latParts[0]) * ((latParts[1].Trim() == "S") ? -1 : 1);
                
                string[] lonParts = parts[parts.Length - 1].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (lonParts.Length != 2)
                    throw new System.Exception("Could not parse dobson station longitude");
                // Same rule for longitude: only "W" makes the value negative.
                sd.longitude = double.Parse(lonParts[0]) * ((lonParts[1].Trim() == "W") ? -1 : 1);

                sd.dataSet = null;

                dobsonStations.Add(sd);
            }

            sr.Close();
        }


        /// <summary>
        /// Returns the nearest station within the cutoff, with its data loaded, or null if none is
        /// close enough or the download fails.
        /// </summary>
        public static DobsonStationData GetDobsonData(double latitude, double longitude, AbstractController.SetProgressDelegate setProgress)
        {
            //Find the closest dobson station in km
            DobsonStationData closest = null;
            double minDistance = System.Double.MaxValue;
            foreach (DobsonStationData sd in dobsonStations)
            {
                double currDistance = ExtraCalculations.DistanceBetweenLatLonPoints(latitude, longitude, sd.latitude, sd.longitude);
                if (currDistance < minDistance)
                {
                    minDistance = currDistance;
                    closest = sd;
                }
            }
            // With an empty station list or no station within 160 of the position, this returns
            // null before any download and without any progress update.
            if (minDistance > 160) //No dobson station close enough. 100km upper bound for dobson sonde launch. 160 seems to allow all valid launch locations.
                return null;

            setProgress(33);

            // A station counts as not yet fetched if its dataset is null or has no rows, so an
            // empty earlier result is fetched again.
            if ((closest.dataSet == null) || (closest.dataSet.Count == 0))
            {
                //Fetch the data set
                try
                {
                    // The station code is upper-cased into the file name and appended to the
                    // configured base address.
                    string url = string.Format(Properties.Settings.Default.dobsonDataURL + "/dobson_to{0}.txt", closest.stationCode.ToUpper());

                    // The 20000 argument is passed to the downloader as its limit; a failure here
                    // throws before the dataset is replaced, so an earlier cached dataset stays as
                    // it was.
                    string dataText = AllenLib.WebDownloader.DownloadHTTPString(url, 20000);
                    setProgress(66);

                    //Parse the file
                    closest.dataSet = new DataSet();
                    closest.dataSet.HeaderDict = new HeaderDictionary();

                    // Both columns use flag type NONE, so row flags never hide these values.
                    closest.dataSet.HeaderDict.AddHeaderField("OA_Date", "[GMT]", DataRow.FlagType.NONE);
                    closest.dataSet.HeaderDict.AddHeaderField("Total_Ozone", "[DU]", DataRow.FlagType.NONE);

                    System.IO.StringReader sr = new System.IO.StringReader(dataText);
                    sr.ReadLine(); //Header: Station Code, Instrument number, Observation number, Observation Mode, DS Flag, Direct sun
                    string headerLine2 = sr.ReadLine(); //Header: Local_Date, Local_Time, Local_Date/Time GMT_Date GMT_Time GMT_OA_Date Total_OZone, Airmass, Total_SO2, Uncertainty
                    // The second header line is checked as a basic sign that the file has the
                    // expected layout; otherwise this throws.
                    if (!headerLine2.StartsWith("Local_Date"))
                        throw new System.Exception("Invalid dobson file from " + url);

                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        string[] lineParts = line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                        // Only lines that split into exactly 12 whitespace-separated tokens are
                        // read as data; all other lines are skipped without notice.
                        if (lineParts.Length == 12)
                        {
                            DataRow row = closest.dataSet.AddRow();

                            // Tokens 3 and 4 are the GMT date and time, read as year/month/day and
                            // hour:minute, with seconds set to zero and the kind set to UTC.
                            string[] dateParts = lineParts[3].Split('/');
                            string[] timeParts = lineParts[4].Split(':');
                            row.DateTime = new System.DateTime(int.Parse(dateParts[0]),
                                                                int.Parse(dateParts[1]),
                                                                int.Parse(dateParts[2]), 
                                                                int.Parse(timeParts[0]),
                                                                int.Parse(timeParts[1]),
                                                                0, System.DateTimeKind.Utc);
                            // Column 0 holds the OLE Automation date and column 1 the ozone value,
                            // matching the order of the header fields added above.
                            row.AddField(row.DateTime.ToOADate());
                            row.AddField(double.Parse(lineParts[6]));
                        }
                        line = sr.ReadLine();
                    }
                }
                catch (WebException ex)
                {
                    // Only WebException is caught here; a parse or format error in the file
                    // propagates to the caller.
                    AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Error fetching dobson data", ex.ToString());
                    setProgress(100);
                    return null;
                }
            }

            setProgress(100);
            return closest;
        }

        /// <summary>
        /// Containter for dobson station metadata and data. Dataset is null if data has not been fetched from repository
        /// </summary>
        public class DobsonStationData
        {
            /// <summary>
            /// stationCode forms part of the download address; latitude and longitude are signed
            /// degrees, with south and west negative.
            /// </summary>
            public string stationCode;
            public double latitude;
            public double longitude;
            public DataSet dataSet;

            public DobsonStationData()
            {
                stationCode = "";
                dataSet = null;
            }
        }
    }
}
