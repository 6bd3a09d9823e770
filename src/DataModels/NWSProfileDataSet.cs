/*
 * Downloads a weather-balloon sounding for a requested time and location on a background thread
 * and parses it into this data set's header fields and rows. The constructor checks the
 * coordinates and starts the worker. The worker loads the static site list from XML the first
 * time, picks the site nearest the coordinates, maps the requested hour to a sounding time and
 * fetches the text through WebDownloader. It then reads the fixed-width table into rows. Callers
 * poll IsNWSDownloadFinished before reading; on any failure the rows are cleared and an error is
 * reported instead of thrown.
 */
using AllenLib;
using SkySonde_Processor.Controllers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using static SkySonde_Processor.Controllers.AbstractController;

namespace SkySonde_Processor.DataModels
{
    public class NWSProfileDataSet : DataSet
    {
        /// <summary>
        /// Created only when the coordinates pass the checks in the constructor, so an early return
        /// leaves it null.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Set only by the worker's completion handler, so when the constructor returns early it
        /// stays false for the life of the object.
        /// </summary>
        private bool downloadFinished;

        /// <summary>
        /// Static and shared by all instances; the worker fills it the first time it finds it null,
        /// and later instances reuse it without reading the file again.
        /// </summary>
        static List<SoundingSiteData> soundingSiteDataList = null;

        /// <summary>
        /// These six hold HeaderDict positions looked up by column name once the header line is
        /// read; a name missing from the header yields whatever HeaderDict.IndexOf returns for it.
        /// </summary>
        public int PressureIndex { get; private set; }
        public int AltitudeIndex { get; private set; }
        public int TemperatureIndex { get; private set; }
        public int HumidityIndex { get; private set; }
        public int WindSpeedIndex { get; private set; }
        public int WindDirectionIndex { get; private set; }

        /// <summary>
        /// Construction returns at once; the rows are filled later on the worker thread. NaN or
        /// exact (0,0) coordinates are reported and no download is started. Progress events from
        /// the worker are forwarded to setProgress.
        /// </summary>
        public NWSProfileDataSet(DateTime dateTime, double latitude, double longitude, SetProgressDelegate setProgress)
        {
            ThreadData threadData = new ThreadData();
            threadData.desiredDateTime = dateTime;
            threadData.latitude = latitude;
            threadData.longitude = longitude;

            if (double.IsNaN(latitude) || double.IsNaN(longitude))
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Station lat or lon is NaN... stopping NWS balloon datadownload");
                return;
            }
            else if ((latitude == 0) && (longitude == 0))
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Station lat/lon are 0, probably a bad value... stopping NWS balloon datadownload");
                return;
            }

            downloadFinished = false;
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler((object sender, ProgressChangedEventArgs e) => setProgress(e.ProgressPercentage));
            backgroundWorker.RunWorkerAsync(threadData);
        }

        /// <summary>
        /// Set on the worker thread from the nearest site; GetUWYOHTTPString reads its ID, so it
        /// must be assigned before any request is built.
        /// </summary>
        public SoundingSiteData ClosestSite { get; private set; }
        public int UWYOHour { get; private set; }
        public DateTime UWYODate { get; private set; }

        /// <summary>
        /// Expects each site element to hold ID, abbreviation, name, latitude, longitude and
        /// elevation in exactly that order; any other order or name makes ReadStartElement throw,
        /// which DoWork's catch reports.
        /// </summary>
        private void LoadSoundingSites(string filename)
        {
            soundingSiteDataList = new List<SoundingSiteData>();

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = false;

            XmlReader reader = XmlReader.Create(filename, settings);


            // These two reads step past the opening nodes so that the loop starts before the first
            // site element.
            reader.Read();
            reader.Read();

            do
            {
                // Each child field follows the same pattern: Read moves onto the child's start
                // tag, ReadStartElement checks its name and enters it, and the ReadContent call
                // takes its text.
                reader.Read();
                if (reader.IsStartElement())
                {
                    SoundingSiteData site = new SoundingSiteData();

                    reader.Read();
                    reader.ReadStartElement("ID");
                    site.ID = reader.ReadContentAsInt();

                    reader.Read();
                    reader.ReadStartElement("abbreviation");
                    site.Abbrev = reader.ReadString();

                    reader.Read();
                    reader.ReadStartElement("name");
                    site.Name = reader.ReadString();

                    reader.Read();
                    reader.ReadStartElement("latitude");
                    site.Latitude = reader.ReadContentAsDouble();

                    reader.Read();
                    reader.ReadStartElement("longitude");
                    site.Longitude = reader.ReadContentAsDouble();

                    reader.Read();
                    reader.ReadStartElement("elevation");
                    site.Elevation = reader.ReadContentAsDouble();

                    soundingSiteDataList.Add(site);

                    // Moves past the last field so the next pass lands on the following site
                    // element or on the closing sitelist tag.
                    reader.Read();

                } //is start element
            } while (reader.Name != "sitelist");

            // The loop stops once the reader sits on a node named sitelist, which is expected to
            // be the closing tag after the last site.
            reader.Close();

        }

        /// <summary>
        /// Linear scan for the smallest distance; ties keep the earlier site. An empty list returns
        /// 0, and any exception returns -1; in both cases the caller's list lookup throws, and
        /// DoWork's catch turns that into an error report.
        /// </summary>
        private int FindClosestSiteIndex(double latitude, double longitude)
        {
            try
            {
                int idx = 0;
                double minDist = double.MaxValue;

                for (int i = 0; i < soundingSiteDataList.Count; i++)
                {
                    double dist = ExtraCalculations.DistanceBetweenLatLonPoints(latitude, longitude, soundingSiteDataList[i].Latitude, soundingSiteDataList[i].Longitude);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        idx = i;
                    }
                } //for loop        

                return idx;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Pads the date parts and the hour into the query, using the same day and hour for FROM
        /// and TO so only one sounding is asked for. For example, month 3, day 7 and hour 12 give
        /// MONTH=03&amp;FROM=0712&amp;TO=0712.
        /// </summary>
        private string BuildSoundingRequest(int year, int month, int day, int uwyoHour, int siteID)
        {
            string request = string.Format(Properties.Settings.Default.uwyoSoundingURL + "?region=naconf" +
                    "&TYPE=TEXT%3ALIST" +
                    "&YEAR={0:d4}&MONTH={1:d2}&FROM={2:d2}{3:d2}&TO={2:d2}{3:d2}" +
                    "&STNM={4:d}&REPLOT=1", year, month, day, uwyoHour, siteID);
            return request;
        }

        /// <summary>
        /// Records the hour and the UTC midnight of the requested day as a side effect, so after a
        /// retry these properties describe the second request, not the first.
        /// </summary>
        private string GetUWYOHTTPString(DateTime uwyoCoincidentDateTime)
        {
            UWYOHour = uwyoCoincidentDateTime.Hour;
            UWYODate = new DateTime(uwyoCoincidentDateTime.Year, uwyoCoincidentDateTime.Month, uwyoCoincidentDateTime.Day, 0, 0, 0, DateTimeKind.Utc);

            string request = "";


            request = BuildSoundingRequest(uwyoCoincidentDateTime.Year, uwyoCoincidentDateTime.Month, uwyoCoincidentDateTime.Day, uwyoCoincidentDateTime.Hour,
                ClosestSite.ID);

            return WebDownloader.DownloadHTTPString(request, 20000);
        }

        /// <summary>
        /// Carries the constructor's arguments to the worker through RunWorkerAsync's argument.
        /// </summary>
        private class ThreadData
        {
            public DateTime desiredDateTime;
            public double latitude;
            public double longitude;
        }

        /// <summary>
        /// Runs on the worker thread. Every exception, including those from parsing and the
        /// network, is caught at the end, so RunWorkerCompleted always runs normally and sets the
        /// finished flag.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ThreadData threadData = e.Argument as ThreadData;

            try
            {
                LaunchIndex = 0;

                if (soundingSiteDataList == null)
                    LoadSoundingSites("uwyoNWSSoundingSites.xml");

                int siteIndex = FindClosestSiteIndex(threadData.latitude, threadData.longitude);
                this.ClosestSite = soundingSiteDataList[siteIndex];

                int desiredHour = threadData.desiredDateTime.Hour;
                //check if this is NZ and treat special if it is
                bool specialMaoriSounding = false;
                DateTime dtOtherCoincidence = DateTime.MinValue;
                // For these three site IDs, a second sounding time is prepared in case the first
                // request is refused. Hours 3 to 14 map to 09 UTC the same day, 15 to 23 map to 21
                // UTC the same day, and 0 to 2 map to 21 UTC the day before.
                if ((ClosestSite.ID == 93844) || (ClosestSite.ID == 93417) || (ClosestSite.ID == 93112))
                {
                    specialMaoriSounding = true;
                    if (desiredHour >= 3 && desiredHour < 15)
                        dtOtherCoincidence = new DateTime(threadData.desiredDateTime.Year, threadData.desiredDateTime.Month, threadData.desiredDateTime.Day, 9, 0, 0, DateTimeKind.Utc);
                    else if (desiredHour >= 15 && desiredHour < 24)
                        dtOtherCoincidence = new DateTime(threadData.desiredDateTime.Year, threadData.desiredDateTime.Month, threadData.desiredDateTime.Day, 21, 0, 0, DateTimeKind.Utc);
                    else if (desiredHour >= 0 && desiredHour < 3)
                        dtOtherCoincidence = new DateTime(threadData.desiredDateTime.Year, threadData.desiredDateTime.Month, threadData.desiredDateTime.Day, 21, 0, 0, DateTimeKind.Utc).AddDays(-1);
                    else
                        throw new Exception("Oops, there's a hole in my date check somewhere for NWS NZ coincidence");
                }

                DateTime uwyoCoincidentDateTime = DateTime.MinValue;
                //this block works for normal soundings, ain't broke don't fix it
                if (desiredHour < 7)
                    uwyoCoincidentDateTime = new DateTime(threadData.desiredDateTime.Year, threadData.desiredDateTime.Month, threadData.desiredDateTime.Day, 0, 0, 0, DateTimeKind.Utc);
                else if (desiredHour >= 7 && desiredHour < 18)
                    uwyoCoincidentDateTime = new DateTime(threadData.desiredDateTime.Year, threadData.desiredDateTime.Month, threadData.desiredDateTime.Day, 12, 0, 0, DateTimeKind.Utc);
                else if (desiredHour >= 18)
                    uwyoCoincidentDateTime = new DateTime(threadData.desiredDateTime.Year, threadData.desiredDateTime.Month, threadData.desiredDateTime.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
                else
                    throw new Exception("Date condition failed, Jordan must have messed up conditional in NWS coincidence calculation");

                string uwyoDataString = GetUWYOHTTPString(uwyoCoincidentDateTime);
                //try second hour on main land NZ
                if (uwyoDataString.Contains("Can't get"))
                {
                    if (specialMaoriSounding)
                    {
                        uwyoCoincidentDateTime = dtOtherCoincidence;
                        uwyoDataString = GetUWYOHTTPString(uwyoCoincidentDateTime);
                        if (uwyoDataString.Contains("Can't get"))
                            throw new Exception("NWS Server rejected NWS request (special NZ hours): " + uwyoDataString);
                    }
                    else
                        throw new Exception("NWS Server rejected NWS request: " + uwyoDataString);
                }

                StringReader stringReader = new StringReader(uwyoDataString);

                string firstLine = "";

                StringBuilder stringBuilder = new StringBuilder();
                // Accumulates every line up to and including the first dashed separator so the
                // checks below can search the whole preamble. A body with no separator throws when
                // ReadLine returns null.
                do
                {
                    firstLine = stringReader.ReadLine();
                    if (firstLine == null)
                        throw new Exception("Failed to retrieve NWS data, header line not found: " + uwyoDataString);
                    stringBuilder.Append(firstLine);
                } while (!firstLine.Contains("-----------------------------------------"));

                char[] delims = { ' ', '\t' };

                if (!stringBuilder.ToString().Contains("University of Wyoming"))
                    throw new WebException("Failed to retrieve sounding data.  Bad header format.");
                if (!stringBuilder.ToString().Contains("Observations"))
                    throw new WebException("Failed to retrieve sounding data.  Bad header format (2).");

                // The three lines after the separator are taken as column names, units and a line
                // that is read and discarded. Splitting on spaces and tabs assumes that no name or
                // unit contains a space.
                string[] headerStrings = stringReader.ReadLine().Split(delims, StringSplitOptions.RemoveEmptyEntries);
                string[] headerUnits = stringReader.ReadLine().Split(delims, StringSplitOptions.RemoveEmptyEntries);
                string bogusHeaderLine = stringReader.ReadLine();

                for (int i = 0; i < headerStrings.Length; i++)
                    HeaderDict.AddHeaderField(headerStrings[i], headerStrings[i] == "HGHT" ? "km" : headerStrings[i] == "SKNT" ? "m/s" : headerUnits[i], DataRow.FlagType.NONE, false);

                PressureIndex = HeaderDict.IndexOf("PRES");
                AltitudeIndex = HeaderDict.IndexOf("HGHT");
                TemperatureIndex = HeaderDict.IndexOf("TEMP");
                HumidityIndex = HeaderDict.IndexOf("RELH");
                WindSpeedIndex = HeaderDict.IndexOf("SKNT");
                WindDirectionIndex = HeaderDict.IndexOf("DRCT");

                string dataLineString = stringReader.ReadLine();
                // Parsing needs a line containing "</PRE>"; the throw at the bottom of the loop
                // fires if the text ends before one appears.
                while (!dataLineString.Contains("</PRE>"))
                {
                    string blankLine;

                    // Only lines of at least 77 characters are parsed, since the last column ends
                    // at character 77. Shorter lines are skipped without adding a row.
                    if (dataLineString.Length >= 77)
                    {
                        DataRow newData = AddRow();


                        // Fixed-width slices: 8 characters for pressure, 7 for each of the next
                        // nine columns and 6 for the last, starting at 0, 8, 15 and so on up to
                        // 71.
                        string pressStr = dataLineString.Substring(0, 8);
                        string heightStr = dataLineString.Substring(8, 7);
                        string tempStr = dataLineString.Substring(15, 7);
                        string dewptStr = dataLineString.Substring(22, 7);
                        string rhStr = dataLineString.Substring(29, 7);
                        string mixingRatioStr = dataLineString.Substring(36, 7);
                        string wdirStr = dataLineString.Substring(43, 7);
                        string wspdStr = dataLineString.Substring(50, 7);
                        string reducedPressStr = dataLineString.Substring(57, 7);
                        string thetaEStr = dataLineString.Substring(64, 7);
                        string lclStr = dataLineString.Substring(71, 6);

                        //milibars     0
                        double pressure;
                        // Blank or unparsable slices become NaN, so a missing value keeps its
                        // column position instead of shifting later fields. All eleven fields use
                        // the same number styles with the invariant culture.
                        if (!double.TryParse(pressStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out pressure))
                            pressure = double.NaN;
                        // Fields are added in a fixed order, so they line up with HeaderDict and
                        // the index properties only when the header lists these same columns in
                        // this order.
                        newData.AddField(pressure);

                        //meters       1
                        double heightM;
                        if (!double.TryParse(heightStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out heightM))
                            heightM = double.NaN;
                        // Metres to kilometres, matching the "km" unit given to HGHT above. For
                        // example, 1500 becomes 1.5, and NaN stays NaN.
                        heightM /= 1000;
                        newData.AddField(heightM);

                        //deg C        2
                        double temp;
                        if (!double.TryParse(tempStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out temp))
                            temp = double.NaN;
                        newData.AddField(temp);

                        //deg C        3
                        double dewpt;
                        if (!double.TryParse(dewptStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out dewpt))
                            dewpt = double.NaN;
                        newData.AddField(dewpt);

                        //percentage   4
                        double rh;
                        if (!double.TryParse(rhStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out rh))
                            rh = double.NaN;
                        newData.AddField(rh);

                        //              5
                        double mr;
                        if (!double.TryParse(mixingRatioStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out mr))
                            mr = double.NaN;
                        newData.AddField(mr);

                        //degrees      6
                        double wdir;
                        if (!double.TryParse(wdirStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out wdir))
                            wdir = double.NaN;
                        newData.AddField(wdir);

                        //m/s          7
                        double wspd;
                        if (!double.TryParse(wspdStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out wspd))
                            wspd = double.NaN;
                        // Knots to m/s, matching the "m/s" unit given to SKNT. For example, 10
                        // knots become about 5.144 m/s.
                        wspd *= 0.514444444;
                        newData.AddField(wspd);

                        //milibars     8
                        double reducedPress;
                        if (!double.TryParse(reducedPressStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out reducedPress))
                            reducedPress = double.NaN;
                        newData.AddField(reducedPress);

                        //K            9
                        double thetaE;
                        if (!double.TryParse(thetaEStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out thetaE))
                            thetaE = double.NaN;
                        newData.AddField(thetaE);

                        //milibars
                        double lclPress;
                        if (!double.TryParse(lclStr, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out lclPress))
                            lclPress = double.NaN;
                        newData.AddField(lclPress);

                    }
                    // Skips any following lines identical to the one just handled, so a repeated
                    // line yields only one row.
                    blankLine = stringReader.ReadLine();
                    while (blankLine != null && blankLine.Equals(dataLineString))
                        blankLine = stringReader.ReadLine();
                    dataLineString = blankLine;

                    if (blankLine == null)
                        throw new WebException("Ran out of NWS data while parsing: " + uwyoDataString);
                }
                stringReader.Close();

                // Marks row 0 as LaunchIndex and the last row as turnIndex. With no parsed rows,
                // Count - 1 is -1.
                turnIndex = Count - 1;

            }
            catch (Exception ex)
            {
                // Only the rows are cleared; header fields added before the failure stay in
                // HeaderDict.
                DataRows.Clear();
                ErrorStatusHandler.ReportStatusErrorMessage("Could not retrieve NWS balloon profile data",
                    "Could not retrieve NWS balloon profile data: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs after DoWork returns, on either the success or the error path, because DoWork
        /// catches its own exceptions.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            downloadFinished = true;
        }

        /// <summary>
        /// This is the only completion signal for callers. A true result does not mean that data
        /// arrived, since a failed download also finishes with empty rows.
        /// </summary>
        public bool IsNWSDownloadFinished()
        {
            return downloadFinished;
        }

        /// <summary>
        /// One entry from the site XML file; the coordinates are compared in FindClosestSiteIndex,
        /// and the ID goes into the request query.
        /// </summary>
        public class SoundingSiteData
        {
            public int ID { get; set; }
            public string Abbrev { get; set; }
            public string Name { get; set; }
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public double Elevation { get; set; }

            public override string ToString()
            {
                return string.Format("{0}: {1}", ID, Name);
            }
        }


    }
}
