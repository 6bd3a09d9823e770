/*
 * Loads one sounding file into a DataSet, with the constructor choosing a parser from the file's
 * lowered name and extension. Each loader builds Data with a header dictionary (column names,
 * units and flag types), a description dictionary of key/value metadata, and rows of doubles.
 * Where the format fixes or declares them, it also sets PressureSourceType and AltitudeSourceType.
 * Before dispatching, the constructor scans the path for a flight number, which it keeps in a
 * static field, and it reports progress at 0 and 100; the .dat path also reports 33 and 66.
 * Several of the text loaders turn sentinel or unparsable values into NaN, so later code can find
 * missing data with double.IsNaN.
 */
using AllenLib;
using MathNet.Numerics.RootFinding;
using Microsoft.Research.Science.Data;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels.Names;
using SkySonde_Processor.DataModels.PressureAltitudeSource;
using SkySonde_Processor.Viewers;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using static SkySonde_Processor.DataModels.Names.DescriptionNames;
using static SkySonde_Processor.DataModels.Names.HeaderNames;
using static SkySonde_Processor.DataModels.Names.RadiosondeHeaderNames;
using static SkySonde_Processor.DataModels.Names.HygrometerHeaderNames;
using static SkySonde_Processor.DataModels.Names.OzonesondeHeaderNames;
using static SkySonde_Processor.DataModels.Names.CobaldHeaderNames;
using static SkySonde_Processor.DataModels.PressureAltitudeSource.PressureSourceOperations;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// Callers only construct it and then read Data and the two source properties. The loaders are
    /// protected and are run by the constructor, which picks exactly one of them or throws.
    /// </summary>
    public class DataLoader
    {
        #region Public Enum: DataLoaderOptions
        /// <summary>
        /// MERGE_FLE_FLAGS_CO makes the .dat loader copy per-row flag and Co values from the
        /// matching fle file into an flt load. It is refused when the input is itself an fle or
        /// fle2 file. NONE loads the named file alone.
        /// </summary>
        public enum DataLoaderOptions { NONE, MERGE_FLE_FLAGS_CO }
        #endregion

        #region Protected Fields and Properties

        /// <summary> Path to the data file being loaded. </summary>
        protected string filename;

        /// <summary> Path to the description file mentioned in the datafile. </summary>
        protected string descriptionFilename;

        /// <summary>Flight number. Assumed to follow underscore({'_', '\\'}) and have a pattern with location name and number </summary>
        static public String flightNumber = null;

        /// <summary> Progress delegate/handler reporting a [0,100] percentage value. </summary>
        protected AbstractController.SetProgressDelegate setProgress;

        /// <summary> Options for controlling the loading. </summary>
        private DataLoaderOptions dataLoaderOptions;
        #endregion

        #region Public Fields and Properties

        /// <summary> Data required during the loading, parsing, and processing of the data file. </summary>
        public DataSet Data { get; protected set; }

        /// <summary>  Type of pressure for the dataset or error is not recognized. </summary>
        public PressureSource PressureSourceType { get; protected set; }

        /// <summary> Type of altitude for the dataset, or error is not recognized.  </summary>
        public AltitudeSource AltitudeSourceType { get; protected set; }
        #endregion

        #region Constructor

        /// <summary>   Tries to load the data file by detecting its file type. Assumes the description
        ///             file path as {fl*} next to the dat file.
        /// </summary>
        /// <param name="filename">             Name of the file. </param>
        /// <param name="descriptionFilename">  Name of the description file. </param>
        /// <param name="options">              Options for controlling the operation. </param>
        /// <param name="setProgress">          The set progress delegate. </param>
        public DataLoader(string filename, string descriptionFilename, DataLoaderOptions options, AbstractController.SetProgressDelegate setProgress)
        {
            // Class variables init
            this.filename = filename;
            // The description path is trimmed before use. The data path keeps its
            // case, and only a lowered copy is used for matching.
            this.descriptionFilename = descriptionFilename.Trim();
            // The options are stored before any loader runs because only LoadDatData reads them,
            // and it reads them both to validate the input and to decide whether to merge.
            dataLoaderOptions = options;
            this.setProgress = setProgress;
            // Data and both source types start empty and unknown. A loader that never assigns the
            // sources leaves them ERROR_UNKNOWN, as the NetCDF, LEV/L100 and both lab instrument
            // loaders do.
            Data = null;
            PressureSourceType = PressureSource.ERROR_UNKNOWN;
            AltitudeSourceType = AltitudeSource.ERROR_UNKNOWN;

            // Data file identified to load
            string filenameLowered = filename.ToLower().Trim();
            // Progress is reported before any parsing. The delegate is called without a null
            // check, so callers must always supply one.
            setProgress(0);


            // separate substring of the form "flight/campaign name with Flight number" as a glob
            string[] tmps = filename.Split(new char[] { '_', '\\', '/' });
            // regex for SondeUnit naming convention
            Regex rx = new Regex(@"([a-zA-Z]+)(\d+)");
            // Splits on '_', '\' and '/', so each folder, and each '_' piece of a name, is a
            // segment. A segment whose leading letters are a known launch site key is taken as the
            // flight number. Example: "abc123" gives the key "abc". The last matching segment
            // wins.
            foreach(var mem in tmps)
            {
                // Match finds the first run of letters followed by digits anywhere in the segment,
                // and only the letter group is looked up. For example, "v2" tests the key "v",
                // while a segment with no such run tests an empty group.
                Match m = rx.Match(mem);
                if (FileHelper.launchSiteNameDictionary.ContainsKey(m.Groups[1].Value))
                {
                    // The field is static, so it is shared by every DataLoader and keeps the value
                    // from an earlier file when no segment of this path matches a known key.
                    DataLoader.flightNumber = mem; // flight number is unique, so no duplication happens here
                }
            }

            // Matches lowered names that end in flt.dat, fle.dat or fle2.dat with at least one
            // character before "fl". The tests run in order and the first match wins, so these
            // names never reach the later .dat checks.
            if (Regex.IsMatch(filenameLowered, @".+fl(t\.dat|e2?\.dat)$"))
            {
                // The comma-separated .dat reader handles flt, fle and fle2 files and, with the
                // merge option, the fle flag merge.
                LoadDatData();
            }
            else if (filenameLowered.EndsWith(".raw"))
            {
                // RAW parsing lives in a separate loader; see LoadRAWData.
                LoadRAWData();
            }
            else if (filenameLowered.EndsWith(".nc"))
            {
                // A .nc file is opened as a NetCDF dataset whatever its contents, and each
                // variable becomes a column.
                LoadNetCDFRS92Data();
            }
            else if (filenameLowered.Contains("hygro_control_output") && filenameLowered.EndsWith(".csv"))
            {
                // Both the name fragment and the .csv extension are required; a CSV without the
                // fragment falls through to the later tests and finally to the invalid-filename
                // exception.
                LoadHygrometerLabInstrumentCSVData();
            }
            else if (filenameLowered.Contains("aquavit") && filenameLowered.EndsWith(".nas"))
            {
                // Both the name fragment and the .nas extension must be present for the lab Ames
                // reader.
                LoadHygrometerLabInstrumentAmesData();
            }
            else if (filenameLowered.EndsWith("lev") | filenameLowered.EndsWith("lev2") | filenameLowered.EndsWith("l100"))
            {
                // The tests use EndsWith without a dot, so any name ending in these letters
                // matches, for example "x.lev2" or "flightl100".
                LoadLEVL100Data();
            }
            else if (filenameLowered.EndsWith("old_analog.dat"))
            {
                // A name ending in "old_analog.dat" does not end in flt.dat, fle.dat or fle2.dat,
                // so it passes the first regex and is caught here.
                LoadOldAnalogDatData();
            }
            else if (filenameLowered.EndsWith(".ict"))
            {
                // ICARTT files are chosen by extension alone; the PI and data-source lines inside
                // decide which description parser is used.
                Load_ICARTT_CFH_Data();
            }
            else if (filenameLowered.EndsWith(".ndf"))
            {
                // Only the first line is read, to identify the producer. The reader is closed
                // before the loader reopens the file through its own parser. An empty file makes
                // line null, and the Contains call then throws.
                StreamReader sr = new StreamReader(filename);
                string line = sr.ReadLine();
                sr.Close();
                // The file is loaded as NDACC Ames CFH only when that first line contains one of
                // the three listed strings. Any other .ndf file, like any unmatched extension,
                // throws before Data is assigned.
                if(line.Contains("LINDQVIST")|| line.Contains("BRANDT") || line.Contains("OKONKWO")) Load_NDACC_AMES_CFH_Data();                
                else                    throw new System.Exception("Unrecognized AMES file: " + filename);
            }
            else throw new System.Exception("Invalid filename");

            // Reached only when the chosen loader returned without throwing, so 100 means Data is
            // populated.
            setProgress(100);
        }
        #endregion

        #region Protected Methods: Core Loaders --------------------------------------------------------

        /// <summary>   Loads .dat data. </summary>
        protected void LoadDatData()
        {
            // Each call replaces Data with a new DataSet, so nothing from a previous load carries
            // over.
            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            char[] eqForm = new char[] { '=' };
            char[] commForm = new char[] { ',' };
            // delimForm splits dates of the form "DD-MM-YYYY" and times such as "12:00:00" into
            // their numeric parts. It is reused for the GMT and GPS time cells in the row loop.
            char[] delimForm = new char[] { '-', ':', '.' };
            // StringDel is used only when a header line is not comma separated. The double space
            // and the two listed fragments act as separators, and empty pieces are dropped.
            string[] StringDel = new string[] { "  ", " Rel", "r TFp" };


            // Both flags are computed on a lowered copy, so "FLE.DAT" counts as fle.
            bool isFLE = filename.ToLower().EndsWith("fle.dat");
            bool isFLE2 = filename.ToLower().EndsWith("fle2.dat");

            // For fle and fle2 files the description is read from the data file itself. Otherwise
            // the caller's path must end in ".de1", and that check is case-sensitive.
            if (isFLE | isFLE2) descriptionFilename = filename;
            else if (!descriptionFilename.EndsWith(".de1"))         throw new Exception("Invalid description filename (need .de1)");

            // Merging needs an flt input. Merging an fle into itself, or into an fle2, is rejected
            // before any file is read.
            if (dataLoaderOptions == DataLoaderOptions.MERGE_FLE_FLAGS_CO && (isFLE | isFLE2)) throw new Exception("Cannot merge fle flags into another fle/fle2 file");

            // For reading problematic .dat files, load values causing MSG 120 in description (.de1) file
            DescriptionDictionary losses = null;
            // Only fle inputs look for a companion .de1. Its values later fill in a missing
            // pressure offset and a missing pressure/altitude source.
            if (isFLE)
            {
                FileInfo fi = new FileInfo(filename);
                // Removes the seven characters of "fle.dat" and appends ".de1". For example,
                // "abc001fle.dat" gives "abc001.de1".
                string de1Filename = fi.Name.Remove((fi.Name.Length - 7)) + ".de1";
                string fileDirectory = fi.Directory.ToString();
                // Three places are tried in order: the file's own folder, a "descriptions"
                // subfolder of it, and a "descriptions" folder inside the parent folder. The first
                // file that exists is loaded. The paths use backslashes.
                string fileDirectorySubFolder = fi.Directory.ToString() + $"\\descriptions";
                string fileDirectoryParent = "";
                if (fi.Directory.Parent != null)
                    fileDirectoryParent = fi.Directory.Parent.FullName + $"\\descriptions";
                // When none of the three exists, losses ends up null and loading continues without
                // the fle description.
                losses = new DescriptionDictionary();
                FileInfo tryFile = new FileInfo(fileDirectory + "\\" + de1Filename);
                FileInfo tryFile2 = new FileInfo(fileDirectorySubFolder + "\\" + de1Filename);
                FileInfo tryFile3 = new FileInfo(fileDirectoryParent + "\\" + de1Filename);
                if (tryFile.Exists)
                    losses.LoadFromDE1File(tryFile.FullName);
                else if (tryFile2.Exists)
                    losses.LoadFromDE1File(tryFile2.FullName);
                else if (tryFile3.Exists)
                    losses.LoadFromDE1File(tryFile3.FullName);
                else
                {
                    // Not found, can still load data, just without merging the sensor pressure loss parameter
                    losses = null;
                }
            }


            // Load the description data
            Data.DescriptionDict = new DescriptionDictionary();
            // For fle and fle2 inputs this parses the data file itself, because
            // descriptionFilename was reassigned above.
            Data.DescriptionDict.LoadFromDE1File(descriptionFilename);

            // Add source filename string if not found (legacy flt pre-version 226 didn't include it)
            if (Data.DescriptionDict.ValueOf(DescriptionNames.OriginalFileSourceStrings, false) == "")
            {
                string FileSrcStr = "flt";
                // The label is chosen in this order: fle, then an flt with the merge option, then
                // fle2 as "unknown", else plain flt.
                if (isFLE) FileSrcStr = "fle";
                else if (dataLoaderOptions == DataLoaderOptions.MERGE_FLE_FLAGS_CO) FileSrcStr = "flt with fle fl co";
                else if (isFLE2) FileSrcStr = "unknown";
                // As elsewhere in this class, element 0 of a names list is the key under which a
                // new description pair or header is stored.
                Data.DescriptionDict.AddDescriptionPair(DescriptionNames.OriginalFileSourceStrings[0], FileSrcStr);
            }

            // The instrument type is lowered so that later tests such as Contains("water") ignore
            // case.
            string instrumentType = Data.DescriptionDict.ValueOf(DescriptionNames.InstrumentTypeStrings).Trim().ToLower();
            string[] dateData = Data.DescriptionDict.ValueOf(DescriptionNames.DateStrings).Split(delimForm);
            string[] timeData = Data.DescriptionDict.ValueOf(DescriptionNames.TimeStrings).Split(delimForm);
            // Fewer than three parts in either value means the header has no usable date or time,
            // so loading stops before any rows are read.
            if (dateData.Length < 3 || timeData.Length < 3)
                throw new Exception("Could not read flight date/time from file header");
            // The parts are ordered day-month-year and hour-minute-second, so "DD-MM-YYYY" with
            // "12:00:00" gives noon on that day. Parts beyond the third are ignored, and int.Parse
            // throws on any non-numeric part.
            DateTime flightDateTime = new DateTime(int.Parse(dateData[2]), int.Parse(dateData[1]), int.Parse(dateData[0]), int.Parse(timeData[0]), int.Parse(timeData[1]), int.Parse(timeData[2]));

            // Add sensor pressure loss line to description if missing and present in fle file
            string pressureSensorOffsetString = Data.DescriptionDict.ValueOf(RadiosondeDescriptionNames.PressureSensorOffsetStrings, false);

            // The offset is filled only when it is empty and an fle description was found; an
            // existing value is never replaced.
            if (pressureSensorOffsetString == "" && losses != null)
            {
                // FLT doesn't have the line, but FLE does
                string offset = losses.ValueOf(RadiosondeDescriptionNames.PressureSensorOffsetStrings, false);
                if (offset != "")
                {
                    Data.DescriptionDict.SetDescriptionValue(RadiosondeDescriptionNames.PressureSensorOffsetStrings, offset);
                }
            }

            // Mask out default (missing) values in the surface pressure/temperature/humidity lines
            if (Data.DescriptionDict.ValueOf(DescriptionNames.SurfacePressureStrings, false) == "9999.99") // Missing value
                Data.DescriptionDict.SetDescriptionValue(DescriptionNames.SurfacePressureStrings, "");

            // The match is on the exact string, so "999.90" is cleared but a temperature written
            // "999.9" would be kept.
            if (Data.DescriptionDict.ValueOf(DescriptionNames.SurfaceTemperatureStrings, false) == "999.90") // Missing value
                Data.DescriptionDict.SetDescriptionValue(DescriptionNames.SurfaceTemperatureStrings, "");

            if (Data.DescriptionDict.ValueOf(DescriptionNames.SurfaceHumidityStrings, false) == "999.9") // No Humidity sensor value
                Data.DescriptionDict.SetDescriptionValue(DescriptionNames.SurfaceHumidityStrings, "");

            // Determine Pressure/Altitude Source
            string pressureAltitudeSourceStrings = Data.DescriptionDict.ValueOf(PressureAltitudeSourceStrings, false);
            // The combined pressure/altitude line is tried first below; these separate lines are
            // only fallbacks.
            string pressureString = Data.DescriptionDict.ValueOf(PressureSourceStrings, false);
            string altitudeString = Data.DescriptionDict.ValueOf(AltitudeSourceStrings, false);

            // LaunchIndex is fixed at the first row. This loader does not set TurnIndex.
            Data.LaunchIndex = 0;
            setProgress(33);

            // Load data into memory
            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
            // Defaults to parsing a header block. It is switched off when the first line read is
            // already numeric data.
            bool useNCAR2009Headers = true;
            List<string> fields = null;
            List<string> units = null;
            // FlagVal is the flag value that counts as good. It is 1 when the header row is comma
            // separated and 0 when it is whitespace separated, as set further down.
            int FlagVal = 1;

            string line = sr.ReadLine();

            // Sometimes the header lines might get pushed to the second line
            if (line.StartsWith("  Time"))
            {
                // After the date/time, explanation and blank lines are skipped, line holds the row
                // that follows them, which is tested below as possible header-less data.
                line = sr.ReadLine();   // date/time
                line = sr.ReadLine();   // explanation
                line = sr.ReadLine();   // blank;
            }

                // If the first comma field parses as a number, the file has no header block and
                // the fixed column names below are assumed.
                string[] headerCounts = line.Split(commForm);
            if (headerCounts.Length > 0)
            {
                double _;

                if (double.TryParse(headerCounts[0], out _))
                {
                    useNCAR2009Headers = false;
                    fields = new List<string>("Time,Press,Alt,Temp,Theta,RH,TFp V,O3 P,O3 Mr,TFp Hyg,H2O Mr,X0,T Pump,X1,X2,X3".Split(commForm));
                    units = new List<string>("[min],[hpa],[km],[deg C],[K],[%],[deg C],[mPa],[ppmv],[deg C],[ppmv],[],[deg C],[],[],[]".Split(commForm));

                    // The sixteen fixed names and units are used only when the data row has
                    // exactly sixteen comma fields; any other count throws.
                    if (headerCounts.Length != fields.Count)
                        throw new System.Exception("Dat file missing headers, and count mismatch so no hard-coded header/unit insertion is possible");
                    // Both the rewind and the discarded buffer are needed so that the row loop
                    // restarts at byte 0 and re-reads the first data row. Lines that do not split
                    // into sixteen fields, such as skipped header text, are dropped there.
                    sr.BaseStream.Position = 0;
                    sr.DiscardBufferedData();
                }
            }


            if (useNCAR2009Headers)
            {
                // Skip header lines
                bool hasHeaderCountLine = false;
                // headerCount stays int.MaxValue until a "Header lines = N" line is seen, so the
                // loop cannot stop before that line.
                int headerLines = 0;
                int headerCount = int.MaxValue;
                while (!hasHeaderCountLine & !sr.EndOfStream)
                {
                    string inf = sr.ReadLine();
                    string[] dat = inf.Split(eqForm);

                    // Ozonesondes
                    if (dat.Length == 2)
                    {
                        // Only lines with exactly one '=' are examined for the header count.
                        string foundHeader3 = dat[0].Trim();
                        if (foundHeader3.Contains("Header lines"))
                            headerCount = int.Parse(dat[1]);
                    }

                    headerLines++;
                    if (headerLines == headerCount - 3)
                        hasHeaderCountLine = true;
                }
                // Reaching the end of the file before the count is met, or with no count line at
                // all, throws here.
                if (!hasHeaderCountLine) throw new Exception("Unable to parse the number of header lines in .dat file");

                // Parse fields and units
                string fieldsLine = sr.ReadLine();
                fields = new List<string>(fieldsLine.Split(commForm));
                if (fields.Count <= 2) // fields might be multi-separated as whitespace
                {
                    fields = new List<string>(fieldsLine.Split(StringDel, StringSplitOptions.RemoveEmptyEntries));
                    // In whitespace-headed files a flag of 0 marks a good row; comma-headed files
                    // keep 1.
                    FlagVal = 0;
                }
                for (int i = 0; i < fields.Count; ++i) fields[i] = fields[i].Trim(); //To trim the leading and ending whitespaces.

                string unitsLine = sr.ReadLine();
                units = new List<string>(unitsLine.Split(commForm));
                // Units fall back to whitespace splitting by the same two-or-fewer rule,
                // independently of how the field names were split.
                if (units.Count <= 2) units = new List<string>(unitsLine.Split(StringDel, StringSplitOptions.RemoveEmptyEntries));
                for (int i = 0; i < units.Count; ++i) units[i] = units[i].Trim(); //To trim the leading and ending whitespaces.
            }

            if (fields.Count <= 0 || units.Count <= 0) throw new System.Exception("Invalid number of header fields in " + filename);
            if (units.Count < fields.Count) // Drop final column if unit has less # of columns, then
            {
                // For example, with 10 fields and 9 units the ninth unit is removed and two blanks
                // are added, leaving 10. Units before the removed one stay at their positions.
                units.RemoveAt(units.Count - 1);
                while (units.Count < fields.Count) units.Add("");   // if not filled, leave blank
            }
            // Reached only when there are more units than fields, which is treated as an error.
            if (fields.Count != units.Count) throw new System.Exception("Header fields count doesn't match units count in " + filename);

            // Construct flag types (all "nones" works correctly for loading Ozonesonde data)
            List<DataRow.FlagType> typs = new List<DataRow.FlagType>();
            // Each column gets the flag type of the first matching name group in the listed order.
            // Hygrometer pressure and altitude columns get NONE, other hygrometer columns
            // HYGRO_FLAG, and unknown names NONE. The typeof form checks the field against that
            // whole names class.
            for (int i = 0; i < fields.Count; ++i)
            {
                string field = fields[i].Trim();

                if (HeaderNames.ContainsHeader(field, RadiosondePressureStrings)) typs.Add(DataRow.FlagType.RS_PRESS_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondePressureRawStrings)) typs.Add(DataRow.FlagType.RS_PRESS_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(field, RawTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeCorrTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeHumidityStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeRawHumidityStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeFrostpointStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeTotalColumnWaterGasStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeTotalColumnWaterLiquidStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeWaterVaporMixingRatioStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSAltitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSLatitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSLongitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSNumSatsStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, WindSpeedStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, WindDirectionStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(typeof(OzonesondeHeaderNames), field)) typs.Add(DataRow.FlagType.OZONE_FLAG);
                else if (HeaderNames.ContainsHeader(typeof(HygrometerHeaderNames), field))
                {
                    if (HeaderNames.ContainsHeader(field, HygrometerPressureStrings)) typs.Add(DataRow.FlagType.NONE);
                    else if (HeaderNames.ContainsHeader(field, HygrometerGeopotAltitudeStrings)) typs.Add(DataRow.FlagType.NONE);
                    else typs.Add(DataRow.FlagType.HYGRO_FLAG);
                }
                else if (HeaderNames.ContainsHeader(typeof(CobaldHeaderNames), field)) typs.Add(DataRow.FlagType.COBALD_FLAG);
                else typs.Add(DataRow.FlagType.NONE);
            }


            // Construct header dictionary
            Data.HeaderDict = new HeaderDictionary(fields, units, typs, true);

            // Find key field positions
            int timeElapsedMinutesIndex = Data.HeaderDict.IndexOf(TimeElapsedMinutesStrings);
            // Calls that pass false are for optional columns, and their results are tested for a
            // negative index before use. The time, pressure, altitude and humidity indexes from
            // the calls without false are used directly as list positions further down.
            int pressureIndex = Data.HeaderDict.IndexOf(De1PressureStrings);
            int de1AltitudeIndex = Data.HeaderDict.IndexOf(De1AltitudeStrings);
            // The pressure source is looked up in this order: the combined source line, the
            // separate line, the fle's .de1, and finally the radiosonde defaults.
            PressureSourceType = PressureSourceOperations.FromString(pressureAltitudeSourceStrings);

            // Fallback to the separate pressure source line
            if (PressureSourceType == PressureSource.ERROR_UNKNOWN)
                PressureSourceType = PressureSourceOperations.FromString(pressureString);

            // Load appropriate column for pressure and altitude (it shouldn't be the DE1Pressure/de1Altitude -- need a 
            // separate column for the actual pressure and for the actual alt
            AltitudeSourceType = AltitudeSourceOperations.FromString(pressureAltitudeSourceStrings);

            // Fallback to the separate altitude source line
            if (AltitudeSourceType == AltitudeSource.ERROR_UNKNOWN)
                AltitudeSourceType = AltitudeSourceOperations.FromString(altitudeString);

            // If either source is still unknown, this fallback resets both of them, even one that
            // was already resolved.
            if (PressureSourceType == PressureSource.ERROR_UNKNOWN | AltitudeSourceType == AltitudeSource.ERROR_UNKNOWN)
            {
                if (isFLE && losses != null)
                {
                    // The fle's combined line decides both sources. When it is empty, radiosonde
                    // pressure and geopotential altitude are assumed.
                    pressureAltitudeSourceStrings = losses.ValueOf(PressureAltitudeSourceStrings, false);
                    if (pressureAltitudeSourceStrings == "")
                    {
                        PressureSourceType = PressureSource.RADIOSONDE_PRESSURE;
                        AltitudeSourceType = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
                    }
                    else
                    {
                        // An unrecognised string here leaves ERROR_UNKNOWN, which the two checks
                        // below turn into exceptions.
                        PressureSourceType = PressureSourceOperations.FromString(pressureAltitudeSourceStrings);
                        AltitudeSourceType = AltitudeSourceOperations.FromString(pressureAltitudeSourceStrings);
                    }
                }
                else
                {
                    PressureSourceType = PressureSource.RADIOSONDE_PRESSURE;
                    AltitudeSourceType = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
                }
            }

            if (PressureSourceType == PressureSource.ERROR_UNKNOWN)
                throw new System.Exception("Could not determine pressure source type for dat file " + filename);

            if (AltitudeSourceType == AltitudeSource.ERROR_UNKNOWN)
                throw new System.Exception("Could not determine altitude source type for dat file " + filename);

            // If no column already carries the chosen source's own name, the generic De1 pressure
            // column is relabelled to that name with unit [mb]. Later code can then find pressure
            // by its source name.
            if (PressureSourceType == PressureSource.RADIOSONDE_PRESSURE)
            {
                if (Data.HeaderDict.IndexOf(RadiosondePressureStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(pressureIndex, RadiosondePressureStrings[0], "[mb]", DataRow.FlagType.RS_PRESS_FLAG);
            }
            else if (PressureSourceType == PressureSource.GPS_GEOPOT_PRESSURE)
            {
                if (Data.HeaderDict.IndexOf(GPSGeopotPressureStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(pressureIndex, GPSGeopotPressureStrings[0], "[mb]", DataRow.FlagType.NONE);
            }
            else if (PressureSourceType == PressureSource.HYGROMETER_INTERSEMA_PRESSURE)
            {
                if (Data.HeaderDict.IndexOf(HygrometerPressureStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(pressureIndex, HygrometerPressureStrings[0], "[mb]", DataRow.FlagType.NONE);
            }
            else
                throw new System.Exception("Could not determine pressure source for dat file " + filename);

            // The altitude column is relabelled in the same way, with unit [km]. GPS altitude
            // keeps the GPS flag type, while the other two sources get NONE.
            if (AltitudeSourceType == AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE)
            {
                if (Data.HeaderDict.IndexOf(RadiosondeGeopotAltitudeStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(de1AltitudeIndex, RadiosondeGeopotAltitudeStrings[0], "[km]", DataRow.FlagType.NONE);
            }
            else if (AltitudeSourceType == AltitudeSource.GPS_ALTITUDE)
            {
                if (Data.HeaderDict.IndexOf(GPSAltitudeStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(de1AltitudeIndex, GPSAltitudeStrings[0], "[km]", DataRow.FlagType.GPS_FLAG);
            }
            else if (AltitudeSourceType == AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE)
            {
                if (Data.HeaderDict.IndexOf(HygrometerGeopotAltitudeStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(de1AltitudeIndex, HygrometerGeopotAltitudeStrings[0], "[km]", DataRow.FlagType.NONE);
            }
            else
                throw new System.Exception("Could not determine altitude source for dat file " + filename);

            int timeGMTIndex = Data.HeaderDict.IndexOf(TimeGMTStrings, false);
            int temperatureIndex = Data.HeaderDict.IndexOf(RadiosondeTemperatureStrings, false);
            int corrTemperatureIndex = Data.HeaderDict.IndexOf(RadiosondeCorrTemperatureStrings, false);
            int rawTemperatureIndex = Data.HeaderDict.IndexOf(RawTemperatureStrings, false);
            int thetaIndex = Data.HeaderDict.IndexOf(ThetaStrings, false);
            int humidityIndex = Data.HeaderDict.IndexOf(RadiosondeHumidityStrings);
            int cobaldIndex = Data.HeaderDict.IndexOf(CobaldHeaderNames.CobaldRedBackscatterStrings, false);
            int cobaldIndex2 = Data.HeaderDict.IndexOf(CobaldHeaderNames.CobaldBlueBackscatterStrings, false);
            int cobaldIndex3 = Data.HeaderDict.IndexOf(CobaldHeaderNames.CobaldRedMonitorStrings, false);
            int cobaldIndex4 = Data.HeaderDict.IndexOf(CobaldHeaderNames.CobaldBlueMonitorStrings, false);

            // Good value flags are seperate
            int rsPressFlagIndex = Data.HeaderDict.IndexOf(RSPressFlagStrings, false);
            int rsTempFlagIndex = Data.HeaderDict.IndexOf(RSTempFlagStrings, false);
            int rsHumFlagIndex = Data.HeaderDict.IndexOf(RSHumFlagStrings, false);
            int gpsFlagIndex = Data.HeaderDict.IndexOf(GPSFlagStrings, false);
            int gpsTimeDatIndex = Data.HeaderDict.IndexOf(GPSTimeStrings, false);
            int ozoneFlagIndex = Data.HeaderDict.IndexOf(OzonesondeFlagStrings, false);
            int hygroFlagIndex = Data.HeaderDict.IndexOf(HygrometerFlagStrings, false);
            int cobaldFlagIndex = Data.HeaderDict.IndexOf(CobaldFlagStrings, false);

            int gpsLatIndex = Data.HeaderDict.IndexOf(GPSLatitudeStrings, false);
            int gpsLonIndex = Data.HeaderDict.IndexOf(GPSLongitudeStrings, false);
            int gpsAltIndex = Data.HeaderDict.IndexOf(GPSAltitudeStrings, false);
            int ozoneCellCurrentIndex = Data.HeaderDict.IndexOf(OzonesondeHeaderNames.OzoneCellCurrentStrings, false);
            int hygroPressureIndex = Data.HeaderDict.IndexOf(HygrometerPressureStrings, false);
            int hygroFrostCoverageIndex = Data.HeaderDict.IndexOf(HygrometerFrostCoverageStrings, false);
            int hygroFilteredFrostCoverageIndex = Data.HeaderDict.IndexOf(HygrometerFilteredFrostCoverageStrings, false);
            int hygroFrostpointADCIndex = Data.HeaderDict.IndexOf(HygrometerFrostpointADCStrings, false);

            // For water vapor flight flt, replace the flag indexes from the ones found above and the other NONEs
            if (instrumentType.Contains("water"))
            {
                // When there is no dedicated flag column, the generic flag column is used as the
                // hygrometer flag on water vapour flights and as the ozone flag otherwise.
                if (hygroFlagIndex < 0) hygroFlagIndex = Data.HeaderDict.IndexOf(FlagStrings, false);
                
            }
            else
            {
                if (ozoneFlagIndex < 0) ozoneFlagIndex = Data.HeaderDict.IndexOf(FlagStrings, false);
            }
            

            // Convert nulls/99999s to have NaN individually inside each column 
            // (also remove no value tags and replace with NaNs)
            List<FileHelper.GoodLimit> fieldValueGoodLimits = new List<FileHelper.GoodLimit>();
            // Every column starts with a 99999 limit, and known columns then get their own limits.
            // In the row loop, a value at or above High, at or below Low, or equal to
            // STANDARD_ERROR_VALUE becomes NaN.
            for (int i = 0; i < fields.Count; i++) fieldValueGoodLimits.Add(new FileHelper.GoodLimit(99999));
            fieldValueGoodLimits[timeElapsedMinutesIndex] = new FileHelper.GoodLimit(9999); //Time Elapsed fits to GoodLimit "9999.99".
            // For example, a pressure of 9999.99 is at or above the 9999 High, so it is stored as
            // NaN.
            fieldValueGoodLimits[pressureIndex] = new FileHelper.GoodLimit(9999);
            if (temperatureIndex >= 0) fieldValueGoodLimits[temperatureIndex] = new FileHelper.GoodLimit(999.99);
            if (corrTemperatureIndex >= 0) fieldValueGoodLimits[corrTemperatureIndex] = new FileHelper.GoodLimit(999.99);
            if (rawTemperatureIndex >= 0) fieldValueGoodLimits[rawTemperatureIndex] = new FileHelper.GoodLimit(999.99);
            fieldValueGoodLimits[de1AltitudeIndex] = new FileHelper.GoodLimit(99.999);
            fieldValueGoodLimits[humidityIndex] = new FileHelper.GoodLimit(9999);
            if (thetaIndex >= 0) fieldValueGoodLimits[thetaIndex] = new FileHelper.GoodLimit(9999);
            if (ozoneCellCurrentIndex >= 0) fieldValueGoodLimits[ozoneCellCurrentIndex] = new FileHelper.GoodLimit(99.999);

            if (gpsLatIndex >= 0) fieldValueGoodLimits[gpsLatIndex] = new FileHelper.GoodLimit(999.99);
            if (gpsLonIndex >= 0) fieldValueGoodLimits[gpsLonIndex] = new FileHelper.GoodLimit(999.99);
            if (gpsAltIndex >= 0) fieldValueGoodLimits[gpsAltIndex] = new FileHelper.GoodLimit(99.99);

            if (hygroPressureIndex >= 0) fieldValueGoodLimits[hygroPressureIndex] = new FileHelper.GoodLimit(0, 99999, FileHelper.STANDARD_ERROR_VALUE);
            if (hygroFrostCoverageIndex >= 0) fieldValueGoodLimits[hygroFrostCoverageIndex] = new FileHelper.GoodLimit(0, 1048576, FileHelper.STANDARD_ERROR_VALUE);
            if (hygroFilteredFrostCoverageIndex >= 0) fieldValueGoodLimits[hygroFilteredFrostCoverageIndex] = new FileHelper.GoodLimit(0, 1048576, FileHelper.STANDARD_ERROR_VALUE);
            if (hygroFrostpointADCIndex >= 0) fieldValueGoodLimits[hygroFrostpointADCIndex] = new FileHelper.GoodLimit(0, 1048576, FileHelper.STANDARD_ERROR_VALUE);

            // COBALD limits apply only when all four backscatter and monitor columns are found. If
            // any is missing, all four keep the default.
            if (cobaldIndex >= 0 && cobaldIndex2 >= 0 && cobaldIndex3 >= 0 && cobaldIndex4 >= 0)
            {
                fieldValueGoodLimits[cobaldIndex] = new FileHelper.GoodLimit(9999999);
                fieldValueGoodLimits[cobaldIndex2] = new FileHelper.GoodLimit(9999999);
                fieldValueGoodLimits[cobaldIndex3] = new FileHelper.GoodLimit(9999999);
                fieldValueGoodLimits[cobaldIndex4] = new FileHelper.GoodLimit(9999999);
            }

            // Header parsing is done; the row loop that follows covers the rest of the progress
            // range up to the constructor's final 100.
            setProgress(66);

            // absoluteTime is the time given to a row whose elapsed time is missing or out of
            // range. It is 10 ms after the last valid row, or the flight start if no row has been
            // valid yet.
            DateTime absoluteTime = flightDateTime;

            // goodCols2 records which columns hold at least one non-NaN value; afterwards, columns
            // that never did are marked bad.
            List<bool> goodCols2 = new List<bool>();
            for (int i = 0; i < fields.Count; i++)
                goodCols2.Add(false);

            while (!sr.EndOfStream)
            {
                string line1 = sr.ReadLine();
                string[] splits = line1.Split(commForm);

                // Only rows with exactly as many comma fields as there are header columns are
                // loaded; any other line is skipped silently.
                if (splits.Length == fields.Count)
                {
                    // First determine absolute time

                    DateTime rowTime = absoluteTime;
                    // double.Parse throws on a non-numeric elapsed time, unlike the TryParse used
                    // for the other columns.
                    double rowTimePoint = double.Parse(splits[timeElapsedMinutesIndex]);
                    if (rowTimePoint < fieldValueGoodLimits[timeElapsedMinutesIndex].High && 
                        rowTimePoint > fieldValueGoodLimits[timeElapsedMinutesIndex].Low)
                    {

                        // For example, a start of 12:00:00 with elapsed 1.5 gives a row at
                        // 12:01:30. A following row with a bad time then gets 12:01:30.010, as
                        // does every further bad row until a valid one appears.
                        rowTime = flightDateTime.AddMinutes(double.Parse(splits[timeElapsedMinutesIndex]));
                        absoluteTime = rowTime.AddMilliseconds(10);
                    }

                    DataRow dr = Data.AddRow();
                    dr.DateTime = rowTime;

                    // Add all remaining fields
                    for (int j = 0; j < splits.Count(); ++j)
                    {
                        // Parse any time (date unimportant)
                        string rowValue = splits[j].Trim();
                        double val = double.NaN;
                        // GMT and GPS time columns hold "hh:mm:ss" and are stored as OLE
                        // Automation dates on the row's calendar day. A value that does not split
                        // into exactly three parts stays NaN, so "12:00:00.5" is NaN.
                        if (j == timeGMTIndex || j == gpsTimeDatIndex)
                        {
                            string[] comps = rowValue.Split(delimForm);
                            if (comps.Length == 3)
                            {
                                DateTime dt = new DateTime(rowTime.Year, rowTime.Month, rowTime.Day, int.Parse(comps[0]), int.Parse(comps[1]), int.Parse(comps[2]));
                                val = dt.ToOADate();
                            }
                        }
                        // Parse soundings
                        else
                        {
                            // If double parse fails, val will be NaN, else check if value should be NaN
                            if (!double.TryParse(rowValue, out val)) val = double.NaN;
                            // A value exactly on a limit counts as bad: with High 9999, a value of
                            // 9999 itself becomes NaN.
                            if (val >= fieldValueGoodLimits[j].High || val <= fieldValueGoodLimits[j].Low || val == FileHelper.STANDARD_ERROR_VALUE) val = double.NaN;
                        }

                        if (!double.IsNaN(val)) goodCols2[j] = true;

                        // Every column gets a value, even a NaN, so the row length always matches
                        // the header count.
                        dr.AddField(val);
                    }

                    // A flag is good only when it equals FlagVal exactly. A NaN flag compares
                    // false, so rows with missing flags are marked not good.
                    if (rsPressFlagIndex >= 0) dr.GoodRSPressFlag = dr[rsPressFlagIndex] == FlagVal;
                    if (rsTempFlagIndex >= 0) dr.GoodRSTempFlag = dr[rsTempFlagIndex] == FlagVal;
                    if (rsHumFlagIndex >= 0) dr.GoodRSHumFlag = dr[rsHumFlagIndex] == FlagVal;
                    if (gpsFlagIndex >= 0) dr.GoodGPSFlag = dr[gpsFlagIndex] == FlagVal;
                    if (ozoneFlagIndex >= 0) dr.GoodOzoneFlag = dr[ozoneFlagIndex] == FlagVal;
                    if (hygroFlagIndex >= 0) dr.GoodHygroFlag = dr[hygroFlagIndex] == FlagVal;
                    if (cobaldFlagIndex >= 0) dr.GoodCOBALDFlag = dr[cobaldFlagIndex] == FlagVal;
                }
            }

            sr.Close();

            // Strike bad columns
            for (int i = 0; i < goodCols2.Count; ++i)
            { 
                var goodCol = goodCols2[i];
                // A column with no non-NaN value in any loaded row is marked bad in the header
                // dictionary.
                if (!goodCol)
                {
                    Data.HeaderDict.SetHeaderFieldBad(i); 
                }
            }

            // Merge .fle's RS92 and ozonesonde flags into .flt if option specificed
            if (dataLoaderOptions == DataLoaderOptions.MERGE_FLE_FLAGS_CO)
            {
                // Have to add the flag column if doesn't exist
                if (hygroFlagIndex < 0)
                {
                    // This column is added when the flt has no hygrometer flag column, because the
                    // fle flags are written into it for every row below.
                    hygroFlagIndex = Data.AddColumn(FlagVal, HygrometerFlagStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                }

                // Assume fle has the same spec as flt, just filename ends with fle.dat
                string flePath = filename.Substring(0, filename.Length - 5) + "e.dat";
                // The fle path replaces the last five characters, "t.dat", with "e.dat", so
                // "abc001flt.dat" becomes "abc001fle.dat". If that file is absent, loading throws.
                if (!File.Exists(flePath)) throw new Exception ("Can't find matching fle file for " + filename + " to load flags/co");

                StreamReader fleSR = new StreamReader(new FileStream(flePath, FileMode.Open, FileAccess.Read));
                fleSR.ReadLine();
                string header3Line = fleSR.ReadLine();
                string[] header3Data = header3Line.Split(new char[] { '=' });
                if (header3Data.Length != 2) throw new Exception("Invalid \"Header lines\" field in fle file " + flePath);
                int fleHeaderCount = int.Parse(header3Data[1]);

                // Skipping N-4 more lines brings the total consumed to N-2, so the field and unit
                // rows are lines N-1 and N, the same rule as for the flt above.
                for (int i = 0; i < fleHeaderCount - 4; ++i)
                    fleSR.ReadLine();


                #region Load "fle" includes Headers and Data

                // The good-flag value is chosen again from the fle's own header style, so it can
                // differ from the value used when the flt was read.
                FlagVal = 1;

                string fleFieldsLine = fleSR.ReadLine();
                List<string> fleFields = new List<string>(fleFieldsLine.Split(commForm));
                if (fleFields.Count <= 2) // fields might be multi-separated as whitespace
                {
                    fleFields = new List<string>(fleFieldsLine.Split(StringDel, StringSplitOptions.RemoveEmptyEntries));
                    FlagVal = 0;
                }
                for (int i = 0; i < fleFields.Count; ++i) fleFields[i] = fleFields[i].Trim(); //To trim the leading and ending whitespaces.

                // The units row is read only to move past it; fle units are not checked against
                // the flt.
                string fleUnitsLine = fleSR.ReadLine();
                

                // The pressure column is found by exact name among the De1 pressure aliases. The
                // flag column is "Fl" or "Flag", with the generic flag name as a fallback on water
                // vapour flights.
                int flePressureFieldIndex = fleFields.FindIndex(y => RadiosondeHeaderNames.De1PressureStrings.Contains(y));


                int fleFlagIndex = fleFields.FindIndex(y => y == "Fl" || y == "Flag");
                if (fleFlagIndex < 0 && instrumentType.Contains("water"))
                {
                    fleFlagIndex = fleFields.FindIndex(y => y == FlagStrings[0]);
                }


                // A Co column is optional. Without one, only flags are merged and no condensate
                // column is added.
                int fleCoIndex = fleFields.FindIndex(y => y == "Co");
                if (flePressureFieldIndex < 0) throw new Exception("Could not find fle pressure column for merging flag/co with flt");
                if (fleFlagIndex < 0) throw new Exception("Could not find fle flag column for merging with flt");

                List<double> flePressures = new List<double>();
                List<int> fleFlags = new List<int>();
                List<int> fleCOs = new List<int>();

                while (!fleSR.EndOfStream)
                {
                    string[] splits = fleSR.ReadLine().Split(commForm);
                    // A row adds a pressure and a flag only when it reaches the flag column. Both
                    // parse strictly, so bad text throws. Co values are collected separately,
                    // which is why their count is checked afterwards.
                    if (splits.Length > fleFlagIndex)
                    {
                        flePressures.Add(double.Parse(splits[flePressureFieldIndex]));
                        fleFlags.Add(int.Parse(splits[fleFlagIndex]));
                    }

                    if (fleCoIndex >= 0) 
                    {
                        if (splits.Length > fleCoIndex) 
                        {
                        fleCOs.Add(int.Parse(splits[fleCoIndex]));
                        }
                    }
                    
                }
                // When any Co values were read, they must pair one-to-one with the flags.
                if (fleCOs.Count > 0 && fleFlags.Count != fleCOs.Count) throw new System.Exception("Mismatched number of flags and Co values");

                // Merge based on pressures

                if (Data.Count != fleFlags.Count) throw new Exception("Fle rows do not match flt rows for flag/co merging");


                #endregion

                // Don't pick up missing/mismatched values
                int dataStart = 0;
                double tdPres;
                double fdPres; 
                // Finds the first row where both the flt and fle pressures are numbers in the
                // range 0 to 1500. If the end is reached first, the last pair read is compared.
                do
                {
                    tdPres = Data[dataStart][pressureIndex];
                    fdPres = flePressures[dataStart];
                    dataStart++;
                    if (dataStart >= Data.Count) break;
                } while (double.IsNaN(tdPres) || double.IsNaN(fdPres) || tdPres < 0 || tdPres > 1500 || fdPres < 0 || fdPres > 1500);
                // The first valid pair of pressures must be exactly equal. After this check, rows
                // are matched by their position in the file, not by pressure.
                if (tdPres != fdPres) throw new Exception(string.Format("First fle pressure does not match flt for flag/co merging (flt: {0:0.0} mb fle: {1:0.0} mb)",
                    tdPres, fdPres));

                int coIndex = Data.HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerCondensateStrings, false);
                // A condensate column is added only when the fle has a Co column and the flt has
                // none.
                if (fleCoIndex >= 0 && coIndex < 0) coIndex = Data.AddColumn(double.NaN, HygrometerHeaderNames.HygrometerCondensateStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);

                for (int i = 0; i < Data.Count; ++i)
                {
                    // Each flt row takes the fle flag at the same index, and its GoodHygroFlag is
                    // recomputed against the fle's FlagVal.
                    Data[i][hygroFlagIndex] = fleFlags[i];
                    if (fleCoIndex >= 0 && fleCOs.Count > 0) {
                        // Co values are written only when the fle provided them, into either the
                        // existing condensate column or the one just added.
                        Data[i][coIndex] = fleCOs[i];
                    }
                    
                    Data[i].GoodHygroFlag = fleFlags[i] == FlagVal;
                }
                
                fleSR.Close();
            }
        }

        
        /// <summary> Loads NCAR/CFH Ames formatted FRSD soundings: RS92 (Written as .ndf file). Both 2017/2019/2020/2021 and pre-2021 style soundigns supported. </summary>
        protected void Load_NDACC_AMES_CFH_Data()
        {
            // Header lines are split at ':' and data rows at runs of spaces. The parser supplies
            // the metadata, the column names and the rows used below.
            TextDataFileParser _CFH_AMES = new TextDataFileParser(filename,
                                                                    ":", StringSplitOptions.None,   // Header's Delimiter and Options
                                                                    " ", StringSplitOptions.RemoveEmptyEntries); // Data's Rows and Columns Delimiter and Options

            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;
            Data.LaunchIndex = 0;

            #region CheckMissingData
            // Header keys starting with "999" are the missing-value lines; exactly two are
            // required, on consecutive rows.
            List<KeyValuePair<string, TextDataFileParser.HeaderMetadataField>> MissingDataIndices = _CFH_AMES.HeaderMetadataDict.Where(k => k.Key.StartsWith("999")).ToList();

            if (MissingDataIndices.Count() != 2 || MissingDataIndices[0].Value.OrigRowIndex + 1 != MissingDataIndices[1].Value.OrigRowIndex)
            {
                throw new Exception("Invalid CFH AMES error values");
            }

            // The values from both lines are joined in order, and a fixed code is put first for
            // the time column. This gives one missing-value code per column, and the count is
            // checked against the number of columns.
            List<string> ErrorCodes = (MissingDataIndices[0].Key + " " + MissingDataIndices[1].Key).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            ErrorCodes.Insert(0, "999999999");

            if (ErrorCodes.Count != _CFH_AMES.HeaderNameIndexDict.Keys.Count())
                throw new Exception("Invalid number of CFH AMES error values");
            #endregion

            #region Load Metadata
            // The PI contact line must contain a fixed name, compared in lower case; otherwise the
            // file is rejected as not CFH. A missing key throws from the dictionary lookup.
            string PI = _CFH_AMES.HeaderMetadataDict["PI Contact info"].ValueString;
            if (!PI.ToLower().Contains("brandt"))
                throw new Exception("Morten''s name doesn''t appear, might not be a CFH file");


            // A value shaped "YYYY-MM-DDThh:mm:ss" splits at '-', 'T' and ':' into exactly six
            // parts; any other shape throws.
            string[] LaunchTime_YYYY_MM_DD_hh_mm_ss = _CFH_AMES.HeaderMetadataDict["Launch date [UTC]"].ValueString.Split(new char[] { ':', '-', 'T' });
            if (LaunchTime_YYYY_MM_DD_hh_mm_ss.Length != 6)
                throw new Exception("Invalid CFH AMES date/time format (3)");

            DateTime flightDateTime = new DateTime(
                int.Parse(LaunchTime_YYYY_MM_DD_hh_mm_ss[0]), int.Parse(LaunchTime_YYYY_MM_DD_hh_mm_ss[1]), int.Parse(LaunchTime_YYYY_MM_DD_hh_mm_ss[2]),
                int.Parse(LaunchTime_YYYY_MM_DD_hh_mm_ss[3]), int.Parse(LaunchTime_YYYY_MM_DD_hh_mm_ss[4]), int.Parse(LaunchTime_YYYY_MM_DD_hh_mm_ss[5]), DateTimeKind.Utc);
            // Row times are counted in seconds from this UTC midnight, not from launch.
            DateTime midnight = new DateTime(flightDateTime.Year, flightDateTime.Month, flightDateTime.Day, 0, 0, 0, DateTimeKind.Utc);


            // Only metadata entries with a non-empty value are copied into the description.
            IEnumerable<KeyValuePair<string, TextDataFileParser.HeaderMetadataField>> MetadataFields = _CFH_AMES.HeaderMetadataDict.Where(d => d.Value.ValueString != "");

            foreach (var fld in MetadataFields)
            {
                var key = fld.Key;
                Data.DescriptionDict.AddDescriptionPair(key, fld.Value.ValueString);
            }


            // The offset and instrument type are fixed, so later processing treats every such file
            // as a water vapour sonde with zero pressure offset.
            Data.DescriptionDict.AddDescriptionPair("Pressure sensor offset", "0");
            Data.DescriptionDict.AddDescriptionPair(InstrumentTypeStrings[0], "Water Vapor Sonde");

            // Both sources are fixed to the radiosonde, matching the Pressure and Altitude columns
            // renamed below.
            PressureSourceType = PressureSource.RADIOSONDE_PRESSURE;
            AltitudeSourceType = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
            #endregion


            DataRow.FlagType flgType = DataRow.FlagType.NONE;
            for (int i = 0; i < _CFH_AMES.HeaderNameList.Count; i++)
            {
                string fld = _CFH_AMES.HeaderNameList[i];
                flgType = DataRow.FlagType.NONE;
                // The renames run in sequence. The file's TFp_Hyg first gets the smoothed name,
                // and then TFp_Raw takes the name TFp_Hyg, so the raw values are loaded under
                // TFp_Hyg.
                if (fld == "TFp_Hyg")
                    fld = "TFp_Hyg_MORTEN_SMOOTHED";
                if (fld == "TFp_Raw")
                    fld = "TFp_Hyg";
                if (fld == "Pressure")
                    fld = RadiosondePressureStrings[0];
                if (fld == "Altitude")
                    fld = RadiosondeGeopotAltitudeStrings[0];


                if (HeaderNames.ContainsHeader(fld, RadiosondePressureStrings)) flgType = DataRow.FlagType.RS_PRESS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondePressureRawStrings)) flgType = DataRow.FlagType.RS_PRESS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeTemperatureStrings)) flgType = DataRow.FlagType.RS_TEMP_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RawTemperatureStrings)) flgType = DataRow.FlagType.RS_TEMP_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeCorrTemperatureStrings)) flgType = DataRow.FlagType.RS_TEMP_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeHumidityStrings)) flgType = DataRow.FlagType.RS_HUM_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeRawHumidityStrings)) flgType = DataRow.FlagType.RS_HUM_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeFrostpointStrings)) flgType = DataRow.FlagType.RS_HUM_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeTotalColumnWaterGasStrings)) flgType = DataRow.FlagType.RS_HUM_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeTotalColumnWaterLiquidStrings)) flgType = DataRow.FlagType.RS_HUM_FLAG;
                else if (HeaderNames.ContainsHeader(fld, RadiosondeWaterVaporMixingRatioStrings)) flgType = DataRow.FlagType.RS_HUM_FLAG;
                else if (HeaderNames.ContainsHeader(fld, GPSAltitudeStrings)) flgType = DataRow.FlagType.GPS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, GPSLatitudeStrings)) flgType = DataRow.FlagType.GPS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, GPSLongitudeStrings)) flgType = DataRow.FlagType.GPS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, GPSNumSatsStrings)) flgType = DataRow.FlagType.GPS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, WindSpeedStrings)) flgType = DataRow.FlagType.GPS_FLAG;
                else if (HeaderNames.ContainsHeader(fld, WindDirectionStrings)) flgType = DataRow.FlagType.GPS_FLAG;
                else if (HeaderNames.ContainsHeader(typeof(OzonesondeHeaderNames), fld)) flgType = DataRow.FlagType.OZONE_FLAG;
                else if (HeaderNames.ContainsHeader(typeof(HygrometerHeaderNames), fld))
                {
                    if (HeaderNames.ContainsHeader(fld, HygrometerPressureStrings)) flgType = DataRow.FlagType.NONE;
                    else if (HeaderNames.ContainsHeader(fld, HygrometerGeopotAltitudeStrings)) flgType = DataRow.FlagType.NONE;
                    else flgType = DataRow.FlagType.HYGRO_FLAG;
                }
                else if (HeaderNames.ContainsHeader(typeof(CobaldHeaderNames), fld)) flgType = DataRow.FlagType.COBALD_FLAG;
                else flgType = DataRow.FlagType.NONE;

                // Each column is read with its own missing-value code from the list built above,
                // matched by column index.
                List<double> vals = _CFH_AMES.GetDoubleColumn(i, ErrorCodes[i]);
                int j = Data.AddColumn(vals.ToArray(), fld, "[]", flgType);
                // Temp and the renamed TFp_Hyg are treated as kelvin and shifted to Celsius in
                // place after the column is added; for example, 250.0 becomes -23.15.
                if (fld == "Temp" || fld == "TFp_Hyg")
                {
                    for (int ii = 0; ii < Data.Count; ii++)
                    {
                        Data.DataRows[ii][j] -= 273.15;
                    }
                }




            }
            // This check runs after every column has been added, so a file that fails it throws
            // with Data already filled.
            if (_CFH_AMES.HeaderNameList[0] != "UTC_time") throw new Exception("Missing time column for CFH AMES file");

            for (int i = 0; i < Data.DataRows.Count; i++)
            {
                var dr = Data.DataRows[i];
                // Each row's time is midnight plus column 0 in seconds, read from the parser's row
                // at the same index; for example, 3600 gives 01:00:00 UTC.
                dr.DateTime = midnight.AddSeconds(_CFH_AMES.DataRows[i].GetDouble(0));
            }
        }


        /// <summary> Loads ICARTT/CFH formatted FRSD soundings: RS92 (Written as .ict file). Both 2017/2019/2020/2021 and pre-2021 style soundigns supported. </summary>
        protected void Load_ICARTT_CFH_Data()
        {
            char[] singleSpace = new[] { ' ', '\t' };
            char[] commForm = new[] { ',' };
            char[] semicolonForm = new[] { ';' };

            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
            string line = sr.ReadLine();
            // The first line must hold exactly two comma values; the first is parsed as the header
            // line count.
            string[] linespl = line.Split(commForm, StringSplitOptions.RemoveEmptyEntries);
            if (linespl.Length != 2) throw new Exception("Invalid first header line in ICARTT file");
            int lines = int.Parse(linespl[0]);

            // The PI line is split at ';' into names, which are later searched for a fixed name.
            List<string> header = new List<string>((sr.ReadLine().Split(semicolonForm)));
            header.ForEach(n => n.Trim());
            string portableFlag = sr.ReadLine();
            string data_source = sr.ReadLine();
            string prejFlg = sr.ReadLine();
            sr.ReadLine(); // Skip revision number

            string[] date = sr.ReadLine().Split(commForm);
            if (date.Length != 6) throw new Exception("Invalid ICARTT date/time");
            // Only year, month and day are used, giving UTC midnight; the other three values on
            // the line are ignored.
            DateTime flightDateTime = new DateTime(int.Parse(date[0]), int.Parse(date[1]), int.Parse(date[2]), 0, 0, 0, DateTimeKind.Utc);

            int dataIntervals = int.Parse(sr.ReadLine());
            // Any data interval other than 1 is refused.
            if (dataIntervals != 1) throw new Exception("Only 1-second ICARTT data intervals are supported");

            string[] indVar = sr.ReadLine().Split(commForm); // not actually used, assume first column is number of seconds after start
            if (indVar.Length < 2) throw new Exception("Missing independent var info in ICARTT");

            int dependentVars = int.Parse(sr.ReadLine());

            // The scale factors and missing indicators must each list exactly dependentVars
            // values. A non-numeric factor throws in double.Parse.
            double[] scalingFactor = Array.ConvertAll(sr.ReadLine().Split(commForm), m => double.Parse(m));
            string[] missingDataIndicator = sr.ReadLine().Split(commForm);
            if (scalingFactor.Length != dependentVars || missingDataIndicator.Length != dependentVars) throw new Exception("Variable count mismatch in ICARTT");


            List<string> fields = new List<string>();
            List<string> units = new List<string>();
            List<string> hdescript = new List<string>();
            List<DataRow.FlagType> typs = new List<DataRow.FlagType>();


            // Column 0 is the independent variable, so dependent variable k sits at column k+1 in
            // fields and in each data row, and missing indicator k-1 pairs with column k.
            fields.Add(indVar[0].Trim());
            units.Add(indVar[1].Trim());
            if (indVar.Length == 3) hdescript.Add((indVar[2].Trim()));
            else hdescript.Add("");
            typs.Add(DataRow.FlagType.NONE);

            for (int i = 0; i < dependentVars; ++i)
            {
                string[] vars = sr.ReadLine().Split(commForm);
                if (vars.Length < 2) throw new Exception("Invalid ICARTT variable");

                string fldName = vars[0].Trim();
                fields.Add(fldName);
                units.Add(vars[1].Trim());
                if (vars.Length == 3) hdescript.Add(vars[2].Trim());
                else hdescript.Add("");

                // Flag types are chosen by the same ordered name tests as in the .dat loader.
                if (HeaderNames.ContainsHeader(fldName, RadiosondePressureStrings)) typs.Add(DataRow.FlagType.RS_PRESS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondePressureRawStrings)) typs.Add(DataRow.FlagType.RS_PRESS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RawTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeCorrTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeHumidityStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeRawHumidityStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeFrostpointStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeTotalColumnWaterGasStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeTotalColumnWaterLiquidStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, RadiosondeWaterVaporMixingRatioStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, GPSAltitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, GPSLatitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, GPSLongitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, GPSNumSatsStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, WindSpeedStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(fldName, WindDirectionStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(typeof(OzonesondeHeaderNames), fldName)) typs.Add(DataRow.FlagType.OZONE_FLAG);
                else if (HeaderNames.ContainsHeader(typeof(HygrometerHeaderNames), fldName))
                {
                    if (HeaderNames.ContainsHeader(fldName, HygrometerPressureStrings)) typs.Add(DataRow.FlagType.NONE);
                    else if (HeaderNames.ContainsHeader(fldName, HygrometerGeopotAltitudeStrings)) typs.Add(DataRow.FlagType.NONE);
                    else typs.Add(DataRow.FlagType.HYGRO_FLAG);
                }
                else if (HeaderNames.ContainsHeader(typeof(CobaldHeaderNames), fldName)) typs.Add(DataRow.FlagType.COBALD_FLAG);
                else typs.Add(DataRow.FlagType.NONE);
            }


            Data.HeaderDict = new HeaderDictionary(fields, units, typs, true); // Create the dictionary and load the header count lines


            // There is a need to map from the header variables in ICARTT to those in our internal processing
            int special_comments = int.Parse(sr.ReadLine());

            List<string> special_comment_lines = new List<string>();
            for (int i = 0; i < special_comments; ++i) 
                special_comment_lines.Add(sr.ReadLine());


            // The indexes found here are column positions that include the time column, which
            // matches the row positions used in the data loop.
            int num_description_lines = int.Parse(sr.ReadLine());
            int pressureIndex = Data.HeaderDict.IndexOf(De1PressureStrings, false);
            int altitudeIndex = Data.HeaderDict.IndexOf(De1AltitudeStrings, false);
            int temperatureIndex = Data.HeaderDict.IndexOf(RadiosondeTemperatureStrings, false);
            int humidityIndex = Data.HeaderDict.IndexOf(RadiosondeHumidityStrings, false);
            int frostpointIndex = Data.HeaderDict.IndexOf(HygrometerFrostpointStrings, false);


            // Load the description info header count lines
            bool _isJPLData_PIPersonnel = false;
            // The PI names are searched for a fixed name. That, together with a data source naming
            // the hygrometer, selects the ':'-only description parser.
            foreach (var namestr in header)
                if (namestr.Contains("Brandt")) _isJPLData_PIPersonnel = true;

            if ((_isJPLData_PIPersonnel == true) && (data_source.Contains("Cryogenic Frostpoint Hygrometer"))) //Added flexibility in data source matching. 
            {
                char[] jplComm = new char[] { ':' };
                for (int i = 0; i < num_description_lines; ++i)
                {
                    // Only the text between the first and second ':' becomes the value, so "Launch
                    // time: 12:30" is stored as "12".
                    string[] splitter = sr.ReadLine().Split(jplComm);
                    if (splitter.Length >= 2)
                    {
                        string key = splitter[0].Trim();
                        string value = splitter[1].Trim();
                        // The instrument type is forced to the water vapour label whatever the
                        // file says. It is added below if the file had none.
                        if (key == "INSTRUMENT TYPE") value = "water vapor sonde";
                        Data.DescriptionDict.AddDescriptionPair(key, value);
                    }
                }

                if (!Data.DescriptionDict.ContainsKey(DescriptionNames.InstrumentTypeStrings))
                    Data.DescriptionDict.AddDescriptionPair(DescriptionNames.InstrumentTypeStrings[0], "water vapor sonde");


                // For the JPL data, there will at least be pressure, altitude, temperature, relative humidity, frostpoint and Potential Temperature
                PressureSourceType = PressureSource.RADIOSONDE_PRESSURE;
                AltitudeSourceType = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
                // Pressure and altitude columns are required for this branch, because both are
                // relabelled to the radiosonde names below.
                if (pressureIndex < 0 || altitudeIndex < 0) throw new Exception("No ICARTT pressure/altitude indices found for CFH data");

                // As in the .dat loader, the generic columns are relabelled only when no column
                // already has the radiosonde name.
                if (Data.HeaderDict.IndexOf(RadiosondePressureStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(pressureIndex, RadiosondePressureStrings[0], "[mb]", DataRow.FlagType.RS_PRESS_FLAG);
                if (Data.HeaderDict.IndexOf(RadiosondeGeopotAltitudeStrings, false) < 0)
                    Data.HeaderDict.SetHeaderField(altitudeIndex, RadiosondeGeopotAltitudeStrings[0], "[km]", DataRow.FlagType.NONE);

                if (humidityIndex >= 0) missingDataIndicator[humidityIndex - 1] = "-99.0"; // Fix for JPL flights where humidity FF is present in the header, but not in the data. Necessary to avoid off by one error
            }
            else
            {
                // Other ICARTT files accept ':' or '=' between key and value, with the same cut at
                // a second separator.
                char[] equalSep = new char[] { ':', '=' };
                for (int i = 0; i < num_description_lines; ++i)
                {
                    string[] splitter = sr.ReadLine().Split(equalSep);
                    if (splitter.Length >= 2)
                    {
                        Data.DescriptionDict.AddDescriptionPair(splitter[0].Trim(), splitter[1].Trim());
                    }
                }
                // Both sources are fixed here too, but the columns are not relabelled in this
                // branch.
                PressureSourceType = PressureSource.RADIOSONDE_PRESSURE;
                AltitudeSourceType = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
            }
            // Both hygrometer description values are set for every ICARTT file, whichever branch
            // ran.
            Data.DescriptionDict.AddDescriptionPair(HygrometerDescriptionNames.HygrometerLowTempCorrectionStrings[0], "unneeded");
            Data.DescriptionDict.AddDescriptionPair(HygrometerDescriptionNames.HygrometerNumberStrings[0], "1L"); // Assume hygrometer 1L

            // At this point, read all of the data
            while (!sr.EndOfStream)
            {
                string[] splits = sr.ReadLine().Split(commForm);
                // Rows with any other value count are skipped silently.
                if (splits.Length == dependentVars + 1) // Plus one because first column is similar to Dat file's time since launch
                {
                    DataRow dr = Data.AddRow();
                    // For example, 3600.5 in column 0 gives 01:00:00.5 after UTC midnight; the
                    // same number is also stored as the first field.
                    dr.DateTime = flightDateTime.AddSeconds(double.Parse(splits[0]));


                    // Parse first column given special case
                    dr.AddField(double.Parse(splits[0]));





                    // Add all remaining fields
                    for (int i = 1; i < splits.Length; ++i)
                    {
                        string missingIndicator = missingDataIndicator[i - 1].Trim(); // Off by one because first column is the time column
                        string fieldData = splits[i].Trim();
                        double fieldVal = double.NaN;

                        // A literal "nan" in any letter case becomes NaN; any other non-numeric
                        // text throws in double.Parse.
                        if (fieldData.ToLower() != "nan")
                        {
                            fieldVal = double.Parse(fieldData);
                        }
                                               
                        // Convert Kelvin temperatures to Celsius (potential temperature stays in Kelvin,
                        // as the program keeps it)
                        if (i == temperatureIndex)
                            if (Data.HeaderDict.GetHeaderFieldUnit(temperatureIndex).ToUpper().Contains("K"))
                                fieldVal -= 273.15;
                        // For example, a frostpoint of 200.0 with a unit containing "K" becomes
                        // -73.15.
                        if (i == frostpointIndex)
                            if (Data.HeaderDict.GetHeaderFieldUnit(frostpointIndex).ToUpper().Contains("K"))
                                fieldVal -= 273.15;

                        // Replace no data value with NaNs
                        if (fieldData == missingIndicator)
                        {
                            // The missing check compares the raw text, so "-99.0" matches only a
                            // cell written exactly "-99.0" and not "-99". Any converted value is
                            // discarded here.
                            dr.AddField(double.NaN);
                        }
                        else dr.AddField(fieldVal);
                    }
                }
            }

            // Set launch index and turn index
            Data.LaunchIndex = 0;
            Data.TurnIndex = Data.Count - 1; // Placeholder until turn detection is implemented
            sr.Close();
        }
        
        /// <summary>   Loads RAW data. </summary>
        protected void LoadRAWData()
        {
            // Parsing is delegated; this loader only takes the returned dataset and copies both
            // source types from the RAW loader.
            RawDataLoader RawLoader = new RawDataLoader();
            Data = RawLoader.LoadRawData(filename, descriptionFilename);
            PressureSourceType = RawLoader.PressureSourceType;
            AltitudeSourceType = RawLoader.AltitudeSourceType;
            
        }
        
        /// <summary>  Loads NetCDF data, also loads Science.DataSet.Metadata  for RSX data files.       </summary>
        protected void LoadNetCDFRS92Data()
        {
            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            char[] singleSpace = new[] { ' ' };
            char[] dashColon = new[] { '-', ':' };

            #region load .nc RSX data
            // The dataset is opened read-only and disposed at the end of the using block, after
            // all values have been copied into Data.
            using (Microsoft.Research.Science.Data.DataSet ds = Microsoft.Research.Science.Data.DataSet.Open(filename, ResourceOpenMode.ReadOnly))
            {

            // Every global attribute becomes a description pair holding its string form.
            foreach (var m in ds.Metadata.AsDictionary().Keys)
            {
                Data.DescriptionDict.AddDescriptionPair(m, ds.Metadata[m].ToString());
            }



            foreach (Microsoft.Research.Science.Data.Variable mem in ds.Variables)
            {
                string v_unit = "";
                // A variable without a units attribute keeps an empty unit and is never converted.
                if (mem.Metadata.ContainsKey("units"))
                {
                    v_unit = mem.Metadata["units"].ToString().Trim();
                    // A trailing NUL is removed before bracketing, so "K\0" becomes "[K]".
                    if (v_unit.EndsWith("\0"))
                        v_unit = v_unit.Substring(0, v_unit.Length - 1);

                    if (!v_unit.StartsWith("["))
                        v_unit = "[" + v_unit + "]";
                }
                

                // The cast requires float data; a variable stored as another type throws
                // InvalidCastException.
                double[] v_data = Array.ConvertAll((float[])ds[mem.Name.ToString()].GetData(), y => (double)y);


                // Units are compared in lower case. [K] values are shifted to Celsius, [m] values
                // divided into km, and [1] values scaled to percent, so 0.45 becomes 45.
                if (v_unit.ToLower() == "[k]")
                {
                    v_unit = "[deg C]";
                    for (int i = 0; i < v_data.Length; ++i)
                        v_data[i] -= 273.15;
                }
                else if (v_unit.ToLower() == "[m]")
                {
                    v_unit = "[km]";
                    for (int i = 0; i < v_data.Length; ++i)
                        v_data[i] /= 1000;
                }
                else if (v_unit.ToLower() == "[1]")
                {
                    v_unit = "[%]";
                    for (int i = 0; i < v_data.Length; ++i)
                        v_data[i] *= 100;
                }


                // Every column gets flag type NONE and the variable's name as its field name.
                Data.AddColumn(v_data, mem.Name, v_unit, DataRow.FlagType.NONE);



            }
            }
            #endregion
        }
        
        /// <summary>
        /// Reads whitespace-separated LEV, LEV2 or L100 profiles. The layout is "key: value" lines
        /// up to the Level line, then a names row and a units row, then numeric rows.
        /// </summary>
        protected void LoadLEVL100Data()
        {
            char[] singleSpace = new[] { ' ' };
            char[] singleColon = new[] { ':' };

            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

            // Scan ahead for header lines
            string line = "";
            // Lines before the Level line that contain ':' are split at the first ':' into
            // description pairs; the Level line itself is also added if it has a colon.
            while (!Regex.IsMatch(line, @"^\s*Level"))
            {
                // If the file ends before a Level line, ReadLine returns null and the Contains
                // call throws.
                line = sr.ReadLine();
                if(line.Contains(':'))
                {
                    int indx = line.IndexOf(':');
                    string header = line.Substring(0, indx).Trim();
                    string description = line.Substring(indx + 1, (line.Length - indx - 1)).Trim();
                    Data.DescriptionDict.AddDescriptionPair(header, description);
                }
            } // Break out of this loop when the header is found

            // Multi-word names are joined first so that the space split keeps each one as a single
            // column; for example, "O3 Res" becomes "O3Res".
            line = line.Replace("O3 # DN", "O3#DN");
            line = line.Replace("O3 Res", "O3Res");
            line = line.Replace("O3 Uncert", "O3Uncert");


            // Construct headers from that line and the next, where dimensionality of field and units matches
            List<string> fields = new List<string>(line.Split(singleSpace, StringSplitOptions.RemoveEmptyEntries));
            List<string> units = new List<string>(sr.ReadLine().Split(singleSpace, StringSplitOptions.RemoveEmptyEntries));
            if (fields.Count != units.Count)
                throw new Exception("Count mismatch between LEV/L100 header names and units");

            for (int i = 0; i < fields.Count; i++)
            {
                // Ozone columns are renamed by unit to the .dat names; an Ozone column with any
                // other unit keeps its name.
                if(fields[i] == "Ozone")
                { //Use the same fields as in dat files.
                    if (units[i] == "mPa") fields[i] = "OzoneP";
                    else if (units[i] == "ppmv") fields[i] = "OzoneMR";
                    else if (units[i] == "atmcm") fields[i] = "OzoneAtmCm";

                }
            }

            // No flag types are given here, unlike the .dat and ICARTT loaders.
            Data.HeaderDict = new HeaderDictionary(fields, units, null, false); // Create the dictionary and load the header count lines

            // Read data lines
            List<double> missingVals = new List<double>(new double[] { 9999.9, 99.9, 999.9, 999, 99.999, 999.99, 9.99E9 });
            while (!sr.EndOfStream)
            {
                string[] splits = sr.ReadLine().Split(singleSpace, StringSplitOptions.RemoveEmptyEntries);
                if (splits.Length == fields.Count)
                {
                    List<double> vals = new List<double>();
                    for (int i = 0; i < splits.Length; ++i)
                    {
                        // double.Parse throws on any non-numeric token in a row of the right
                        // width.
                        double data = double.Parse(splits[i]);
                        // Only exact matches are masked: 999.9 becomes NaN while 999.8 is kept,
                        // and "999.90" parses to 999.9 and is masked too.
                        if (missingVals.Contains(data)) data = double.NaN;
                        vals.Add(data);
                    }
                    DataRow row = Data.AddRow();
                    row.AddRange(vals);
                }
            }
            Data.LaunchIndex = 0;
            Data.TurnIndex = Data.Count - 1; // Placeholder until turn detection is implemented
            
        }
        
        
        /// <summary>
        /// Reads the hygrometer control CSV: a marker first line, a header row starting "date
        /// [GMT],", then rows whose first three fields give the date, time and milliseconds.
        /// </summary>
        protected void LoadHygrometerLabInstrumentCSVData()
        {
            char[] commaSep = new char[] { ',' };

            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

            // Check for header line
            string hline = sr.ReadLine();
            if (!hline.Contains("Hygro Control")) throw new Exception("Invalid file format for hygrometer lab instrument data");

              // Scan ahead for header lines
            string line = "";
            // Lines are read until one begins with that header text; reaching the end of the file
            // first throws.
            while (!line.StartsWith("date [GMT],"))
            {
                if (sr.EndOfStream) throw new Exception("Could not locate header line in hygrometer lab instrument data file (should start with \"date [GMT],\"");
                line = sr.ReadLine();

            } // Break out of this loop when the header is found

            // Construct headers from that line
            List<string> fields = new List<string>();
            List<string> units = new List<string>();
            List<DataRow.FlagType> flags = new List<DataRow.FlagType>();
            string[] header_splits = line.Split(commaSep);
            // Header columns from index 3 on become fields, with blank units and the lab
            // instrument flag type; the first three columns are the timestamp parts.
            for (int i = 3; i < header_splits.Length; i++)
            {
                fields.Add(header_splits[i].Trim()); 
                units.Add(""); 
                flags.Add(DataRow.FlagType.HYGRO_LAB_INSTRUMENT_FLAG);
            }

            Data.HeaderDict = new HeaderDictionary(fields, units, flags, false); // Create the dictionary and load the header count lines

            // Read data lines
            while (!sr.EndOfStream)
            {
                string[] splits = sr.ReadLine().Split(commaSep);
                if (splits.Length > 3)
                {
                    DataRow dr = Data.AddRow();
                    
                    // The date and time text are joined and parsed with the current culture, then
                    // the third field is added as milliseconds, so "12:00:00" with "250" gives
                    // 12:00:00.250.
                    string s = splits[0] + " " + splits[1];
                    dr.DateTime = DateTime.Parse(s);
                    dr.DateTime = dr.DateTime.AddMilliseconds(double.Parse(splits[2]));
                    for (int i = 3; i < splits.Length; ++i)
                    {
                        
                        double data;
                        // An unparsable cell, including an empty one left by a trailing comma,
                        // throws with its column index and row time. STANDARD_ERROR_VALUE becomes
                        // NaN.
                        if (double.TryParse(splits[i], out data))
                        {
                            if (data == FileHelper.STANDARD_ERROR_VALUE) data = double.NaN;
                            dr.AddField(data);
                        }
                        else
                        {
                            throw new Exception("File parsing failed at column index: " + i.ToString() + " row date/time: " + dr.DateTime.ToShortDateString() + " " + dr.DateTime.ToLongTimeString()); 
                        }
                    }
                }
            }
            Data.LaunchIndex = 0;
            Data.TurnIndex = Data.Count - 1; // Placeholder until turn detection is implemented

            sr.Close();
        }



        /// <summary>
        /// Reads an Ames-format lab hygrometer file. Fixed header lines give the base date and the
        /// missing value, a line count locates the column names, and each row is timed by seconds
        /// in its first column.
        /// </summary>
        protected void LoadHygrometerLabInstrumentAmesData()
        {
            char[] spaceAll = new[] { ',', ' ', '\t' };

            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

            // Check for header line
            string hline1 = sr.ReadLine();
            string[] hline1spl = hline1.Split(spaceAll, StringSplitOptions.RemoveEmptyEntries);
            // The first line must split into exactly two values; the first is the total number of
            // header lines.
            if (hline1spl.Length != 2) throw new Exception("Invalid first header line in Ames file");
            int lines = int.Parse(hline1spl[0]);
            sr.ReadLine(); // Always blank
            sr.ReadLine(); // contains institution info
            sr.ReadLine(); // -1
            sr.ReadLine();
            sr.ReadLine();
            string[] datatimeline = sr.ReadLine().Split(spaceAll, StringSplitOptions.RemoveEmptyEntries);
            if (datatimeline.Length != 6) throw new Exception("Invalid date/time header line in Ames file");
            // Year, month and day from the first three values give midnight with unspecified kind;
            // the rest of the line is ignored.
            DateTime flightDateTime = new DateTime(int.Parse(datatimeline[0]), int.Parse(datatimeline[1]), int.Parse(datatimeline[2]), 0, 0, 0);

            sr.ReadLine(); // 1 second sample interval
            sr.ReadLine(); // Start UT/End UT
            sr.ReadLine(); // 3
            sr.ReadLine(); // fff fff ffff
            // The first value on this line is the missing marker; an empty line keeps -99999.
            string[] mising_indicator = sr.ReadLine().Split(spaceAll, StringSplitOptions.RemoveEmptyEntries);
            double missing_val = -99999;
            if(mising_indicator.Length != 0)
                missing_val = double.Parse(mising_indicator[0]);

            for (int i = 0; i < lines - 13; ++i) sr.ReadLine(); // Skip subsequent lines that are comments

            // Construct headers from that line
            string[] fields_spl = sr.ReadLine().Split(spaceAll, StringSplitOptions.RemoveEmptyEntries);
            if (fields_spl.Length <= 1) throw new Exception("Not enough header fields found in Ames file");

            List<string> fields = new List<string>();
            List<string> units = new List<string>();
            List<DataRow.FlagType> flags = new List<DataRow.FlagType>();
            for (int i = 0; i < fields_spl.Length; i++)
            {
                fields.Add(fields_spl[i].Trim());
                units.Add("");
                flags.Add(DataRow.FlagType.HYGRO_LAB_INSTRUMENT_FLAG);
            }

            Data.HeaderDict = new HeaderDictionary(fields, units, flags, false); // Create the dictionary and load the header count lines

            // Read data lines
            while (!sr.EndOfStream)
            {
                string[] splits = sr.ReadLine().Split(spaceAll, StringSplitOptions.RemoveEmptyEntries);
                if (splits.Length > 1)
                {
                    DataRow dr = Data.AddRow();
                    // Column 0 is both the time offset in seconds and the first stored field.
                    dr.DateTime = flightDateTime.AddSeconds(double.Parse(splits[0]));
                    for (int i = 0; i < splits.Length; ++i)
                    {
                        string td_str = splits[i];
                        double td_val = double.NaN;
                        if(td_str.ToLower() != "nan")
                        {
                            td_val = double.Parse(td_str);
                            
                        }

                        // The comparison is exact, so -99999.0 matches -99999. One missing value
                        // marks the whole row's lab instrument flag as not good.
                        if (td_val == missing_val)
                        {
                            dr.AddField(double.NaN);
                            dr.GoodHygroLabInstrumentFlag = false;
                        }
                        else dr.AddField(td_val);
                    }
                }
            }
            Data.LaunchIndex = 0;
            Data.TurnIndex = Data.Count - 1; // Placeholder until turn detection is implemented

            sr.Close();
        }
        #endregion

        #region Protected Methods: Helper and Others Loaders --------------------------------------------------------



        /// <summary> Loads old analog .dat data.
        /// Old analog STOPPED using this data format in ~2007, older ozonesonde data can be loaded with this method.
        /// </summary>
        protected void LoadOldAnalogDatData()
        {
            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;

            // The text is split on " T " and on single spaces with empty pieces removed, so runs
            // of spaces act as one break and a lone T between spaces is dropped.
            string[] dlim_T = new string[] { " T ", " " };

            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

            #region Description Lines   

            // Load description header info (6 lines), some values on line 1 might be missing, map to empty string in that case
            // STATION: South Pole    DATE: 25 February 1991      TIME: 17:00     SONDE: 015:001
            // PRESSURE 9.201E2  TEMPERATURE -33.4  HUMIDITY 42
            // MOTOR:     OZONE:      BKGND 0.000  UMF NA  RATIO NA RATE 0.50  BURST  0.01
            // P(MB)    T(C)  RH  z(km)  dewpt  pwv  intOzone(DU)

            string line1 = sr.ReadLine();
            // The station name is joined with an underscore so that it stays one token; any other
            // multi-word name shifts every index below and fails the count check.
            line1 = line1.Replace("SOUTH POLE", "SOUTH_POLE");
            line1 = line1.Replace("South Pole", "SOUTH_POLE");
            line1 = line1.Replace("south pole", "SOUTH_POLE");


            string[] line1split = line1.Split(dlim_T, StringSplitOptions.RemoveEmptyEntries);
            if (line1split.Length != 12) throw new Exception("Invalid old analog description info count");

            

            Data.DescriptionDict = new DescriptionDictionary();

            if (line1split[0] != "STATION:")
                throw new Exception("Invalid old analog station name");
            Data.DescriptionDict.AddDescriptionPair(LocationStrings[0], line1split[1]);

            if (line1split[3] != "DATE:")
                throw new Exception("Invalid old analog date");

            //STATION: South Pole    DATE: 25 February 1991      TIME: 17:00     SONDE: 015:001
            DateTime dateTime = DateTime.Parse(line1split[4] + " " + line1split[5] + " " + line1split[6]);

            // The day, month and year tokens are parsed with the current culture. The time token
            // must then be four digits hhmm, so "1700" adds 17 hours and 0 minutes.
            if (line1split[7].Length != 4)
                throw new Exception("Invalid old analog time field size");

            int hr = int.Parse(line1split[7].Substring(0, 2));
            int mn = int.Parse(line1split[7].Substring(2, 2));

            dateTime = dateTime.AddHours(hr);
            dateTime = dateTime.AddMinutes(mn);

            if (line1split[10] != "SONDE:")
                throw new Exception("Invalid old analog ozonesonde number");
            Data.DescriptionDict.AddDescriptionPair(OzonesondeDescriptionNames.OzonesondeNumberStrings[0], line1split[11]);


            string line2 = sr.ReadLine();
            line1split = line2.Split(dlim_T, StringSplitOptions.RemoveEmptyEntries);
            if (line1split.Length == 11)
            {
                // Might only contain STATION: line
                if (line1split[2] != "PRESSURE")
                    throw new Exception("Invalid old analog pressure");
                Data.DescriptionDict.AddDescriptionPair(SurfacePressureStrings[0], line1split[3]);

                if (line1split[5] != "TEMPERATURE")
                    throw new Exception("Invalid old analog temperature");
                Data.DescriptionDict.AddDescriptionPair(SurfaceTemperatureStrings[0], line1split[6]);

                if (line1split[8] != "HUMIDITY")
                    throw new Exception("Invalid old analog station humidity");
                Data.DescriptionDict.AddDescriptionPair(SurfaceHumidityStrings[0], line1split[9]);
            }

            // Line 3 is dropped
            sr.ReadLine();

            string line4 = sr.ReadLine();
            line1split = line4.Split(dlim_T, StringSplitOptions.RemoveEmptyEntries);
            if (line1split.Length != 17) throw new Exception("Invalid old analog description info count (line 4)");

            if (line1split[9] != "BKGND")
                throw new Exception("Invalid old analog background");
            Data.DescriptionDict.AddDescriptionPair(OzonesondeDescriptionNames.BackgroundCurrentStrings[0], line1split[10]);

            if (line1split[13] != "RATE")
                throw new Exception("Invalid old analog flowrate");
            Data.DescriptionDict.AddDescriptionPair(OzonesondeDescriptionNames.FlowrateStrings[0], line1split[14]);

            FileInfo fi = new FileInfo(filename);
            string[] nameComponents = fi.Name.Split(new char[] { '_' });
            // The file name must split into exactly three '_' parts; the first is stored as the
            // flight number, so "ab01_x_y.dat" gives "ab01".
            if (nameComponents.Length != 3)
                throw new Exception("Invalid old analog file name, can't split out flight number");

            Data.DescriptionDict.AddDescriptionPair(FlightNumberStrings[0], nameComponents[0]);

            string location = Data.DescriptionDict.ValueOf(LocationStrings);

            // Pick lat/lon for station coordinates based on description
            if (location == "BOULDER" || location == "Boulder" || location == "BDR/MRSH")
            {
                // The Boulder names must match exactly as listed, while the other stations are
                // compared in lower case, so "SOUTH_POLE" from the replacement matches. An
                // unmatched station throws, so each new station needs an entry here.
                Data.DescriptionDict.AddDescriptionPair(StationLatitudeStrings[0], "39.94910");
                Data.DescriptionDict.AddDescriptionPair(StationLongitudeStrings[0], "-105.19730");
                Data.DescriptionDict.AddDescriptionPair(De1LaunchAltitudeStrings[0], "1.743");
            }
            else if (location.ToLower() == "hilo")
            {
                Data.DescriptionDict.AddDescriptionPair(StationLatitudeStrings[0], "19.71700");
                Data.DescriptionDict.AddDescriptionPair(StationLongitudeStrings[0], "-155.04910");
                Data.DescriptionDict.AddDescriptionPair(De1LaunchAltitudeStrings[0], "0.01");
            }
            else if (location.ToLower() == "samoa")
            {
                Data.DescriptionDict.AddDescriptionPair(StationLatitudeStrings[0], "-14.33070");
                Data.DescriptionDict.AddDescriptionPair(StationLongitudeStrings[0], "-170.71420");
                Data.DescriptionDict.AddDescriptionPair(De1LaunchAltitudeStrings[0], "0.005");
            }
            else if (location.ToLower() == "south_pole")
            {
                Data.DescriptionDict.AddDescriptionPair(StationLatitudeStrings[0], "-89.99790");
                Data.DescriptionDict.AddDescriptionPair(StationLongitudeStrings[0], "-169.00000");
                Data.DescriptionDict.AddDescriptionPair(De1LaunchAltitudeStrings[0], "2.6");
            }
            else throw new Exception("Unrecognized old analog station name, add it to the list of name->lat/lon mappings in DataLoader");

            // The coefficients, instrument type and source label are the same for every old analog
            // file.
            Data.DescriptionDict.AddDescriptionPair(OzonesondeDescriptionNames.CoefficientsStrings[0], "5ANOAA");
            Data.DescriptionDict.AddDescriptionPair(DescriptionNames.InstrumentTypeStrings[0], "ozone sonde");
            Data.DescriptionDict.AddDescriptionPair(DescriptionNames.OriginalFileSourceStrings[0], "old analog dat");
            #endregion


            #region Load header Info

            // Lines are skipped until one starts with " TIME", including its leading space; the
            // line after it is the units row.
            string l1 = "";
            do
            {
                l1 = sr.ReadLine();
            } while (!l1.StartsWith(" TIME"));

            List<string> fields = new List<string>(l1.Split(dlim_T, StringSplitOptions.RemoveEmptyEntries));

            string l2 = sr.ReadLine();
            List<string> units = new List<string>(l2.Split(dlim_T, StringSplitOptions.RemoveEmptyEntries));

            // Columns 11 and 12 must both read "WIND"; they are renamed to wind speed and
            // direction so that the header dictionary gets distinct names.
            if (fields[11] != "WIND"
                || fields[12] != "WIND") throw new Exception("Could not find wind columns in old analog dat file");
            fields[11] = RadiosondeHeaderNames.WindSpeedStrings[0];
            fields[12] = RadiosondeHeaderNames.WindDirectionStrings[0];

            // Construct flag types
            List<DataRow.FlagType> typs = new List<DataRow.FlagType>();
            for (int i = 0; i < fields.Count; ++i)
            {
                string field = fields[i].Trim();

                if (HeaderNames.ContainsHeader(field, RadiosondePressureStrings)) typs.Add(DataRow.FlagType.RS_PRESS_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondePressureRawStrings)) typs.Add(DataRow.FlagType.RS_PRESS_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(field, RawTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeCorrTemperatureStrings)) typs.Add(DataRow.FlagType.RS_TEMP_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeHumidityStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeRawHumidityStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeFrostpointStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeTotalColumnWaterGasStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeTotalColumnWaterLiquidStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, RadiosondeWaterVaporMixingRatioStrings)) typs.Add(DataRow.FlagType.RS_HUM_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSAltitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSLatitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSLongitudeStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, GPSNumSatsStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, WindSpeedStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(field, WindDirectionStrings)) typs.Add(DataRow.FlagType.GPS_FLAG);
                else if (HeaderNames.ContainsHeader(typeof(OzonesondeHeaderNames), fields[i].Trim())) typs.Add(DataRow.FlagType.OZONE_FLAG);
                else if (HeaderNames.ContainsHeader(typeof(HygrometerHeaderNames), fields[i].Trim()))
                {
                    if (HeaderNames.ContainsHeader(field, HygrometerPressureStrings)) typs.Add(DataRow.FlagType.NONE);
                    else if (HeaderNames.ContainsHeader(field, HygrometerGeopotAltitudeStrings)) typs.Add(DataRow.FlagType.NONE);
                    else typs.Add(DataRow.FlagType.HYGRO_FLAG);
                }
                else if (HeaderNames.ContainsHeader(typeof(CobaldHeaderNames), fields[i].Trim())) typs.Add(DataRow.FlagType.COBALD_FLAG);
                else typs.Add(DataRow.FlagType.NONE);
            }


            Data.HeaderDict = new HeaderDictionary(fields, units, typs, true);
            #endregion


            #region Load Dat File Itself

            // Find key field positions
            int timeElapsedMinutesIndex = Data.HeaderDict.IndexOf(TimeElapsedMinutesStrings);
            int pressureIndex = Data.HeaderDict.IndexOf(De1PressureStrings);
            int de1AltitudeIndex = Data.HeaderDict.IndexOf(De1AltitudeStrings);
            int motorCurrentIndex = Data.HeaderDict.IndexOf("MOTOR");
            int ozoneCellCurrentIndex = Data.HeaderDict.IndexOf(OzonesondeHeaderNames.OzoneCellCurrentStrings);

            // Both sources are fixed, and the De1 columns are relabelled as in the .dat loader
            // when the radiosonde names are absent.
            PressureSourceType = PressureSource.RADIOSONDE_PRESSURE;
            AltitudeSourceType = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;

            if (Data.HeaderDict.IndexOf(RadiosondePressureStrings, false) < 0)
                Data.HeaderDict.SetHeaderField(pressureIndex, RadiosondePressureStrings[0], "[mb]", DataRow.FlagType.RS_PRESS_FLAG);

            if (Data.HeaderDict.IndexOf(RadiosondeGeopotAltitudeStrings, false) < 0)
                Data.HeaderDict.SetHeaderField(de1AltitudeIndex, RadiosondeGeopotAltitudeStrings[0], "[km]", DataRow.FlagType.NONE);


            // Loading the data rows
            while (!sr.EndOfStream)
            {
                //0-4       5-12     13-19      20-26      27-33      34-40      41-47 48-54  55-62     63-66      68-74      75-80        81-86       87-92       94-99  100-105   110-115
                //12219.99  267.957  195.4      -2.50      -56.4      2.015      0.0    15.2  0.000 3E-1B925  9.9920E+02 08.6500E-002 07.9157E+000 1.017500 00.0700 0.279      1.028
                //time      pres     alt        temp       humidity   fudge      mot    target bkgnd
                string raw = sr.ReadLine();

                // Only lines exactly 116 characters long are parsed. Fields are cut by position,
                // and any that fail to parse become NaN.
                if (raw.Length == 116)
                {
                    double time = ParseOrNaN(raw.Substring(0, 5));
                    double pres = ParseOrNaN(raw.Substring(5, 8));
                    double alt = ParseOrNaN(raw.Substring(13, 7));
                    double temp = ParseOrNaN(raw.Substring(20, 7));
                    double humidity = ParseOrNaN(raw.Substring(27, 7));
                    double fudge = ParseOrNaN(raw.Substring(34, 7));
                    double mot = ParseOrNaN(raw.Substring(41, 7));
                    double phasehold = ParseOrNaN(raw.Substring(48, 7));
                    double bkgnd = ParseOrNaN(raw.Substring(55, 7));
                    double raw_i = ParseOrNaN(raw.Substring(63, 6));
                    double vp = ParseOrNaN(raw.Substring(68, 7));
                    double rho = ParseOrNaN(raw.Substring(75, 6));
                    double phase = ParseOrNaN(raw.Substring(81, 6));
                    double rp = ParseOrNaN(raw.Substring(87, 6));
                    double xp = ParseOrNaN(raw.Substring(93, 6));
                    double begin_corr = ParseOrNaN(raw.Substring(99, 5));
                    double Io = ParseOrNaN(raw.Substring(104, 6));
                    double o3 = ParseOrNaN(raw.Substring(110, 6));

                    // Alt in km in dat format(m in file)
                    alt /= 1000.0;
                    // Altitude is stored in metres and divided into km, so 15200 becomes 15.2; the
                    // ozone value is multiplied by the xp field.
                    o3 *= xp;

                    // Eighteen fields are added in a fixed order, so the header row is assumed to
                    // list these columns in the same order.
                    DataRow dr = Data.AddRow();
                    dr.AddField(time);
                    dr.AddField(pres);
                    dr.AddField(alt);
                    dr.AddField(temp);
                    dr.AddField(humidity);
                    dr.AddField(fudge);
                    dr.AddField(mot);
                    dr.AddField(phasehold);
                    dr.AddField(bkgnd);
                    dr.AddField(raw_i);
                    dr.AddField(vp);
                    dr.AddField(rho);
                    dr.AddField(phase);
                    dr.AddField(rp);
                    dr.AddField(xp);
                    dr.AddField(begin_corr);
                    dr.AddField(Io);
                    dr.AddField(o3);
                    // The row time is the parsed start plus the time field in minutes.
                    dr.DateTime = dateTime.AddMinutes(time);
                }
            }


            Data.LaunchIndex = 0;
            Data.TurnIndex = -1; // Placeholder until turn detection is implemented

            sr.Close();
            #endregion
        }

        /// <summary>   Parse or nan. Tries to convert the given string to a double, otherwise returns NaN indicating a parse error</summary>
        ///
        /// <param name="str">  The string. </param>
        ///
        /// <returns>   A double. </returns>
        private double ParseOrNaN(string str)
        {
            double ret;
            // double.TryParse with default styles accepts surrounding spaces, so " -2.50 " gives
            // -2.5, while an all-blank field gives NaN. The current culture sets the decimal
            // separator.
            if (!double.TryParse(str, out ret)) ret = double.NaN;
            return ret;
        }

        #endregion
    }
}
