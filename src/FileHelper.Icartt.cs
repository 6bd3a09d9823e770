/*
 * Writes sounding data as ICARTT text files in two column layouts. One layout has a fixed column
 * set for each instrument; the other's columns depend on whether hygrometer, ozone and GPS data
 * are present. Each writer switches the current thread to a shared culture whose NaN symbol is the
 * negated error value. It then writes a header that declares its own line count, followed by one
 * data row per whole second from launch onward, with skipped seconds filled with -99999.
 * Radiosonde data is required, and at least one of the hygrometer or ozonesonde arguments must be
 * non-null. On any exception the partial file is closed and deleted, and a finally block restores
 * the NaN symbol to the positive error value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {
        /// <summary>
        /// Writes the DCOTSS layout: ten radiosonde and GPS columns after time, plus three
        /// hygrometer columns and one ozone column when those arguments are non-null. The declared
        /// header length is 35 plus the variable count, so a flight with both instruments has 14
        /// variables and a 49-line header. Progress is reported once, as 100, and only after the
        /// file has been closed without error.
        /// </summary>
        public static void Write_NASA_DCOTSS_ICARTT(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, HygrometerData hygrometerData, AbstractController.SetProgressDelegate setProgress)
        {
            // Declared outside the try so the catch can tell whether the file was already created
            // and must be removed.
            StreamWriter writer = null;
            try
            {
                try
                {
                    // A new NumberFormatInfo starts with invariant defaults, so numbers print with
                    // a period as the decimal separator. Only the NaN symbol is changed, so NaN
                    // samples come out as the negated error value instead of "NaN".
                    NumberFormatInfo numberFormat = new NumberFormatInfo();
                    numberFormat.NaNSymbol = "-" + STANDARD_ERROR_VALUE.ToString();
                    // InvariantCultureInfo is state shared by the class, and every other user of
                    // it sees this change until the finally block resets it. string.Format and the
                    // writer's Write(format, ...) overloads both format through the current
                    // culture, which is why the thread culture is switched as well.
                    InvariantCultureInfo.NumberFormat = numberFormat;
                    Thread.CurrentThread.CurrentCulture = InvariantCultureInfo;
                    Thread.CurrentThread.CurrentUICulture = InvariantCultureInfo;

                    DataSet dataSet = radiosondeData.DataSet;
                    // FileMode.Create overwrites any existing file with the same name.
                    writer = new StreamWriter(new FileStream(filename, FileMode.Create));
                    DateTime launchDateTime = radiosondeData.LaunchDateTime;
                    DateTime nowUtc = DateTime.UtcNow;
                    // A null instrument argument means that instrument was not flown. These flags
                    // decide which columns, description lines and header text appear.
                    bool hasHygrometer = hygrometerData != null;
                    bool hasOzone = ozonesondeData != null;

                    // This check runs after the file has been created, so the catch deletes the
                    // empty file before rethrowing.
                    if (!hasHygrometer && !hasOzone)
                        throw new Exception("Can't write ICARTT file for radiosonde-only flights");

                    // Maps the radiosonde type to the model name that goes into the instrument
                    // header line; any type not listed yields "Unknown".
                    ExtraCalculations.RadiosondeTypeEnum radiosondeType = radiosondeData.RadiosondeType;
                    string radiosondeName = "";
                    if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET1)
                        radiosondeName = "Intermet iMet-1-RSB";
                    else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET4)
                        radiosondeName = "Intermet iMet-4";
                    else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET54)
                        radiosondeName = "Intermet iMet-54";
                    else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.RS80)
                        radiosondeName = "Vaisala RS-80";
                    else
                        radiosondeName = "Unknown";

                    // Ten base columns follow the time column. The description lines below must
                    // add exactly as many lines as are counted here, or the declared header length
                    // will not match the file.
                    int variableCount = 10;
                    if (hasHygrometer)
                        variableCount += 3;
                    if (hasOzone)
                        variableCount += 1;

                    // There is one special comment line. The normal count of 20 covers the 19
                    // keyword lines plus the column-name line, which closes the header as its last
                    // normal comment.
                    int specialCommentCount = 1;
                    int normalCommentCount = 20;
                    // The 14 covers the 12 fixed lines before the variable descriptions plus the
                    // two lines that hold the special and normal comment counts. For example, an
                    // ozone-only flight has 11 variables, giving 14 + 11 + 1 + 20 = 46 lines.
                    int headerLineCount = 14 + variableCount + specialCommentCount + normalCommentCount;

                    // The station name is lower-cased and stripped of spaces, commas and
                    // underscores before matching, so "Corpus Christi" becomes "corpuschristi".
                    // The branches are tried in order and the first substring match wins.
                    string station = radiosondeData.StationLocation.ToLower().Replace(" ", "").Replace(",", "").Replace("_", "");
                    string piNames = "";
                    string organizations = "";
                    string contacts = "";

                    if (station.Contains("salina"))
                    {
                        // At this station the PI, organization and contact text depends on whether
                        // a hygrometer flew.
                        if (hasHygrometer)
                        {
                            piNames = "Reed, Marlow; Vance, Orla; Brandt, Tobin; Keller, Ines; Whitby, Soren; Lyle, Petra";
                            organizations = "DALMELIA NORREVIA/GML/CALNEREX";
                            contacts = "Marlow Reed, marlow.reed@lab.example; Orla Vance, orla.vance@lab.example; Tobin Brandt, tobin.brandt@lab.example; Ines Keller, ines.keller@lab.example; Soren Whitby, soren.whitby@lab.example; Petra Lyle, petra.lyle@lab.example";
                        }
                        else
                        {
                            piNames = "Ostrow, Nadia; Reed, Marlow; Brandt, Tobin; Corvin, Ezra";
                            organizations = "Pelsalia University; DALMELIA NORREVIA/GML/CALNEREX; Coastal Atmospheric Research Institute";
                            contacts = "Nadia Ostrow, nadia.ostrow@university.example; Marlow Reed, marlow.reed@lab.example; Tobin Brandt, tobin.brandt@lab.example; Ezra Corvin, ezra.corvin@institute.example";
                        }
                    }
                    else if (station.Contains("boulder"))
                    {
                        piNames = "Reed, Marlow; Vance, Orla; Brandt, Tobin; Keller, Ines; Whitby, Soren; Lyle, Petra";
                        organizations = "DALMELIA NORREVIA/GML/CALNEREX";
                        contacts = "Marlow Reed, marlow.reed@lab.example; Orla Vance, orla.vance@lab.example; Tobin Brandt, tobin.brandt@lab.example; Ines Keller, ines.keller@lab.example; Soren Whitby, soren.whitby@lab.example; Petra Lyle, petra.lyle@lab.example";
                    }
                    else if (station.Contains("corpus") || station.Contains("tamucc"))
                    {
                        piNames = "Harlan, Milo; Quill, Dara; Fenwick, Ansel";
                        organizations = "Gulf Coast State University; Hillcrest University";
                        contacts = "Milo Harlan, milo.harlan@gulfcoast.example; Dara Quill, dara.quill@hillcrest.example; Ansel Fenwick, ansel.fenwick@hillcrest.example";
                    }
                    else if (station.Contains("forks"))
                    {
                        piNames = "Ravel, Cyrus; Sorensen, Lida; Brook, Tamsin; Pell, Greta";
                        organizations = "Northern Plains University";
                        contacts = "Cyrus Ravel, cyrus.ravel@mail.example; Lida Sorensen, lida.sorensen@plains.example; Tamsin Brook, tamsin.brook@plains.example; Greta Pell, greta.pell@plains.example";
                    }
                    else
                        AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("Station not recognized for DCOTSS ICARTT output, PI name will be blank");

                    // The first header line holds the total number of header lines followed by the
                    // format index 1001.
                    writer.WriteLine(headerLineCount.ToString() + ", 1001");
                    writer.WriteLine(piNames);
                    writer.WriteLine(organizations);

                    // Chooses the instrument description line from the combination of instruments
                    // present.
                    if (hasHygrometer & hasOzone)
                        writer.WriteLine("DALMELIA Frost Point Hygrometer (FPH), ECC Ozonesonde, and " + radiosondeName + " Radiosonde on a small balloon");
                    else if (hasHygrometer)
                        writer.WriteLine("DALMELIA Frost Point Hygrometer (FPH) and " + radiosondeName + " Radiosonde on a small balloon");
                    else if (hasOzone)
                        writer.WriteLine("ECC Ozonesonde and " + radiosondeName + " Radiosonde on a small balloon");
                    else
                        throw new Exception("Invalid combination of hygro/ozone data in ICARTT file for header info");

                    writer.WriteLine("DCOTSS 2021");
                    writer.WriteLine("1, 1");
                    // Launch date followed by the current UTC date, each written as a zero-padded
                    // year, month and day.
                    writer.WriteLine(string.Format("{0:d4}, {1:d2}, {2:d2}, {3:d4}, {4:d2}, {5:d2}", new object[] { launchDateTime.Year, launchDateTime.Month, launchDateTime.Day, nowUtc.Year, nowUtc.Month, nowUtc.Day }));
                    // The data interval line, then the independent variable. Its seconds are
                    // counted from midnight of the launch date, which is how each data row's time
                    // is computed below.
                    writer.WriteLine("1");
                    writer.WriteLine("Time_Start, seconds, elapsed time in seconds from 00:00:00 UTC on flight date to start of sampling");
                    writer.WriteLine(variableCount.ToString());

                    // Writes one comma-separated scale factor of 1 per dependent variable. The
                    // next loop writes the matching -99999 missing-value flags, the same value the
                    // gap rows use.
                    for (int index = 0; index < variableCount; index++)
                        writer.Write((index == 0 ? "" : ", ") + "1");
                    writer.WriteLine();
                    for (int index = 0; index < variableCount; index++)
                        writer.Write((index == 0 ? "" : ", ") + "-99999");
                    writer.WriteLine();

                    // These description lines must stay in the same order as the values in each
                    // data row and the names in the column-name line.
                    writer.WriteLine("Geopot_Alt, km, Platform_AltitudeMSL_InSitu_None, geopotential altitude");
                    writer.WriteLine("Pressure, mb, Met_StaticPressure_InSitu_None, radiosonde pressure");
                    writer.WriteLine("Air_Temp, deg C, Met_StaticAirTemperature_InSitu_None, radiosonde air temperature");
                    writer.WriteLine("Theta, K, Met_PotentialTemperature_InSitu_None, radiosonde potential temperature");
                    writer.WriteLine("RS_RH, %, Met_RelativeHumidityWater_InSitu_None, radiosonde relative humidity over liquid water");
                    writer.WriteLine("GPS_Lat, deg, Platform_Latitude_InSitu_None, gps latitude");
                    writer.WriteLine("GPS_Lon, deg, Platform_Longitude_InSitu_None, gps longitude");
                    writer.WriteLine("GPS_Alt, km, Platform_AltitudeMSL_InSitu_None, gps geometric altitude");
                    writer.WriteLine("Wind_Speed, m/s, Met_WindSpeed_InSitu_None, gps wind speed");
                    writer.WriteLine("Wind_Dir, deg, Met_WindDirection_InSitu_None, gps wind direction");
                    if (hasHygrometer)
                    {
                        writer.WriteLine("H2O_MR, ppmv, Met_H2OMRV_InSitu_None, dalmelia frost point hygrometer water vapor mixing ratio");
                        writer.WriteLine("RH_FPH, %, Met_RelativeHumidityWater_InSitu_None, dalmelia frost point hygrometer relative humidity over liquid water");
                        writer.WriteLine("RHI_FPH, %, Met_RelativeHumidityIce_InSitu_None, dalmelia frost point hygrometer relative humidity over ice");
                    }
                    if (hasOzone)
                        writer.WriteLine("O3_MR, ppmv, Gas_O3_InSitu_S_DVMR, en-sci ecc ozone mixing ratio");

                    // These are the special and normal comment counts. Adding or removing a
                    // comment line means changing the matching count variable, which also feeds
                    // headerLineCount.
                    writer.WriteLine("{0:d}", specialCommentCount);
                    writer.WriteLine("no special comment");
                    writer.WriteLine("{0:d}", normalCommentCount);
                    writer.WriteLine("FLIGHT_NUM: " + radiosondeData.FlightNumber);
                    // The solution name is read only when ozone data exists; otherwise N/A is
                    // written.
                    writer.WriteLine("OZONESONDE_SOLUTION: " + (hasOzone ? ozonesondeData.SolutionName : "N/A"));
                    writer.WriteLine("PI_CONTACT_INFO: " + contacts);
                    writer.WriteLine("PLATFORM: small balloon");

                    string location = radiosondeData.StationLocation;
                    // Prints the station latitude and longitude with five decimals and the launch
                    // altitude times 1000 as a whole number in meters, e.g. 1.62 becomes 1620.
                    string coordinates = string.Format("(lat: {0:0.00000} deg, lon: {1:0.00000} deg, alt: {2:0.} m)", radiosondeData.StationLatitude, radiosondeData.StationLongitude, radiosondeData.LaunchAltitude * 1000d);
                    writer.WriteLine("LOCATION: " + location + " " + coordinates);
                    writer.WriteLine("ASSOCIATED_DATA: N/A");

                    // Hygrometer flights describe the hygrometer here even when ozone also flew;
                    // only ozone-only flights get the ozonesonde text.
                    if (hasHygrometer)
                        writer.WriteLine("INSTRUMENT_INFO: DALMELIA balloon-borne cryogenic frost point hygrometer (FPH), more info available at: http://www.lab.example/wvap/");
                    else
                        writer.WriteLine("INSTRUMENT_INFO: ECC ozonesonde, more info available at: http://www.lab.example/ozsondes/");

                    writer.WriteLine("DATA_INFO: mixing ratios are represented in ppmv");
                    writer.WriteLine("UNCERTAINTY: +/- 10% for H2O_MR, +/- 2 ppbv (+/- 3%) for O3_MR");
                    writer.WriteLine("ULOD_FLAG: -77777");
                    writer.WriteLine("ULOD_VALUE: N/A");
                    writer.WriteLine("LLOD_FLAG: -88888");
                    writer.WriteLine("LLOD_VALUE: N/A");
                    writer.WriteLine("DM_CONTACT_INFO: N/A");
                    writer.WriteLine("PROJECT_INFO: See https://project.example/dcotss");
                    writer.WriteLine("STIPULATIONS_ON_USE: Data users are strongly encouraged to contact the instrument PI for information on instrument caveats and best practices.");
                    writer.WriteLine("OTHER_COMMENTS: ");
                    writer.WriteLine("REVISION: RA");
                    writer.WriteLine("RA: Data with standard edits.  ");

                    // The column-name line is the last header line and counts as the twentieth
                    // normal comment. Its names must follow the order of the description lines and
                    // the data rows.
                    writer.Write("Time_Start, Geopot_Alt, Pressure, Air_Temp, Theta, RS_RH, GPS_Lat, GPS_Lon, GPS_Alt, Wind_Speed, Wind_Dir");
                    if (hasHygrometer)
                        writer.Write(", H2O_MR, RH_FPH, RHI_FPH");
                    if (hasOzone)
                        writer.Write(", O3_MR");
                    writer.WriteLine();

                    HeaderDictionary headerDict = dataSet.HeaderDict;
                    // Column positions within each DataRow come from the data objects. The
                    // hygrometer and ozone positions are set to -1 when the instrument is absent,
                    // but they are read only under the matching flag.
                    int altitudeIndex = radiosondeData.AltitudeIndex;
                    int pressureIndex = radiosondeData.PressureIndex;
                    int temperatureIndex = radiosondeData.RadiosondeTemperatureIndex;
                    int thetaIndex = radiosondeData.RadiosondeThetaIndex;
                    int humidityIndex = radiosondeData.RadiosondeHumidityIndex;
                    int latitudeIndex = radiosondeData.GPSLatitudeIndex;
                    int longitudeIndex = radiosondeData.GPSLongitudeIndex;
                    int gpsAltitudeIndex = radiosondeData.GPSAltitudeIndex;
                    int windSpeedIndex = radiosondeData.GPSWindSpeedIndex;
                    int windDirectionIndex = radiosondeData.GPSWindDirectionIndex;
                    int mixingRatioIndex = hasHygrometer ? hygrometerData.WaterVaporMixingRatioIndex : -1;
                    int relativeHumidityIndex = hasHygrometer ? hygrometerData.RelativeHumidityIndex : -1;
                    int relativeHumidityIceIndex = hasHygrometer ? hygrometerData.RelativeHumidityOverIceIndex : -1;
                    int ozoneMixingRatioIndex = hasOzone ? ozonesondeData.OzoneMixingRatioIndex : -1;

                    // Time is measured from midnight of the launch date, so a flight that crosses
                    // midnight continues with seconds above 86400 rather than wrapping.
                    DateTime midnight = new DateTime(launchDateTime.Year, launchDateTime.Month, launchDateTime.Day, 0, 0, 0);
                    // This starting value is larger than a day's worth of seconds, so the first
                    // written row triggers no gap filling.
                    int lastSecond = 9999999;

                    // Rows before the launch index are skipped. Each remaining row's time is
                    // rounded to the nearest whole second.
                    for (int rowIndex = dataSet.LaunchIndex; rowIndex < dataSet.Count; rowIndex++)
                    {
                        DataRow row = dataSet[rowIndex];
                        int second = (int)Math.Round((row.DateTime - midnight).TotalSeconds, 0);

                        // Only the first row that falls in a given rounded second is written;
                        // later rows with the same second are dropped.
                        if (second != lastSecond)
                        {
                            // Each skipped second gets a fill row with -99999 in every data
                            // column. For example, after second 100 a row at 103 first produces
                            // fill rows for 101 and 102. A row whose second is lower than the
                            // previous one gets no fill and is written as is.
                            while (lastSecond < second - 1)
                            {
                                lastSecond++;
                                writer.Write(string.Format("{0:d}, ", lastSecond));
                                // Writes variableCount - 1 fill values each followed by a
                                // separator, then a last value that ends the line, so there are
                                // exactly variableCount values after the time.
                                for (int column = 0; column < variableCount - 1; column++)
                                    writer.Write("-99999, ");
                                writer.WriteLine("-99999");
                            }

                            // Each column has its own fixed number of decimals. NaN cells print
                            // with the negated error value set above.
                            writer.Write("{0:d}, {1:0.000}, {2:0.00}, {3:0.00}, {4:0.00}, {5:0.0}, {6:0.00000}, {7:0.00000}, {8:0.000}, {9:0.00}, {10:0.00}", new object[] { second, row[altitudeIndex], row[pressureIndex], row[temperatureIndex], row[thetaIndex], row[humidityIndex], row[latitudeIndex], row[longitudeIndex], row[gpsAltitudeIndex], row[windSpeedIndex], row[windDirectionIndex] });
                            if (hasHygrometer)
                                writer.Write(", {0:0.##E+0}, {1:0.00}, {2:0.00}", row[mixingRatioIndex], row[relativeHumidityIndex], row[relativeHumidityIceIndex]);
                            if (hasOzone)
                                writer.Write(", {0:0.##E+0}", row[ozoneMixingRatioIndex]);
                            writer.WriteLine();

                            lastSecond = second;
                        }
                    }

                    // Closing flushes the buffered output, and the single progress report follows
                    // only once that has succeeded.
                    writer.Close();
                    setProgress(100);
                }
                catch (Exception ex)
                {
                    // A file that was started is closed and removed, so no truncated file is left.
                    if (writer != null)
                    {
                        // The stream is closed first because the open stream still holds the file
                        // that is about to be deleted.
                        writer.Close();
                        File.Delete(filename);
                    }
                    throw ex;
                }
            }
            finally
            {
                // Runs after both success and failure. It gives the shared culture a new number
                // format whose NaN prints as the positive error value and reapplies that culture
                // to the thread.
                NumberFormatInfo numberFormat = new NumberFormatInfo();
                numberFormat.NaNSymbol = STANDARD_ERROR_VALUE.ToString();
                InvariantCultureInfo.NumberFormat = numberFormat;
                Thread.CurrentThread.CurrentCulture = InvariantCultureInfo;
                Thread.CurrentThread.CurrentUICulture = InvariantCultureInfo;
            }
        }

        /// <summary>
        /// Writes the general layout: five radiosonde columns, plus one water vapor column, two
        /// ozone columns and five GPS columns when each is available. The header length is 34 plus
        /// the variable count, so all three groups give 13 variables and a 47-line header. The GPS
        /// group ends with wind speed and direction when a hygrometer flew, and with heading and
        /// elevation angle from launch otherwise.
        /// </summary>
        public static void WriteICARTT(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, HygrometerData hygrometerData, AbstractController.SetProgressDelegate setProgress)
        {
            StreamWriter writer = null;
            try
            {
                try
                {
                    NumberFormatInfo numberFormat = new NumberFormatInfo();
                    numberFormat.NaNSymbol = "-" + STANDARD_ERROR_VALUE.ToString();
                    InvariantCultureInfo.NumberFormat = numberFormat;
                    Thread.CurrentThread.CurrentCulture = InvariantCultureInfo;
                    Thread.CurrentThread.CurrentUICulture = InvariantCultureInfo;

                    DataSet dataSet = radiosondeData.DataSet;
                    writer = new StreamWriter(new FileStream(filename, FileMode.Create));
                    DateTime launchDateTime = radiosondeData.LaunchDateTime;
                    DateTime nowUtc = DateTime.UtcNow;
                    bool hasHygrometer = hygrometerData != null;
                    // The hygrometer kind changes only description text, not the set of columns.
                    bool isCFH = false;
                    if (hasHygrometer)
                        isCFH = hygrometerData.IsCFH;
                    bool hasOzone = ozonesondeData != null;
                    // GPS columns are written only when all five GPS position and wind indices are
                    // non-negative; a single missing index drops the whole group.
                    bool hasGps = radiosondeData.GPSAltitudeIndex >= 0 && radiosondeData.GPSLatitudeIndex >= 0 && radiosondeData.GPSLongitudeIndex >= 0 && radiosondeData.GPSWindSpeedIndex >= 0 && radiosondeData.GPSWindDirectionIndex >= 0;

                    if (!hasHygrometer && !hasOzone)
                        throw new Exception("Can't write ICARTT file for radiosonde-only flights");

                    ExtraCalculations.RadiosondeTypeEnum radiosondeType = radiosondeData.RadiosondeType;
                    string radiosondeName = "";
                    if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET1)
                        radiosondeName = "Intermet iMet-1-RSB";
                    else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET4)
                        radiosondeName = "Intermet iMet-4";
                    else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.IMET54)
                        radiosondeName = "Intermet iMet-54";
                    else if (radiosondeType == ExtraCalculations.RadiosondeTypeEnum.RS80)
                        radiosondeName = "Vaisala RS-80";
                    else
                        radiosondeName = "Unknown";

                    // The base of 39 is 12 fixed lines, 5 radiosonde descriptions, the two count
                    // lines, the special comment and 19 normal comment lines. Each increment must
                    // match the variableCount increment further down.
                    int headerLineCount = 39;
                    if (hasHygrometer)
                        headerLineCount += 1;
                    if (hasOzone)
                        headerLineCount += 2;
                    if (hasGps)
                        headerLineCount += 5;

                    writer.WriteLine(headerLineCount.ToString() + ", 1001");
                    // The PI line depends only on whether a hygrometer flew.
                    if (hasHygrometer)
                        writer.WriteLine("Reed, Marlow; Vance, Orla; Whitby, Soren");
                    else
                        writer.WriteLine("Keller, Ines");
                    writer.WriteLine("DALMELIA, Earth System Research Laboratory, Global Monitoring Division");

                    if (hasHygrometer & hasOzone)
                    {
                        if (isCFH)
                            writer.WriteLine("CFH, ECC Ozonesonde, and " + radiosondeName + " Radiosonde on a small balloon");
                        else
                            writer.WriteLine("DALMELIA Frostpoint Hygrometer (FPH), ECC Ozonesonde, and " + radiosondeName + " Radiosonde on a small balloon");
                    }
                    else if (hasHygrometer)
                        writer.WriteLine("DALMELIA Frostpoint Hygrometer (FPH) and " + radiosondeName + " Radiosonde on a small balloon");
                    else if (hasOzone)
                        writer.WriteLine("ECC Ozonesonde and " + radiosondeName + " Radiosonde on a small balloon");
                    else
                        throw new Exception("Invalid combination of hygro/ozone data in ICARTT file for header info");

                    // Ozone-only files get a fixed mission name on this line; others get an empty
                    // line, which still counts as one of the header lines.
                    if (!hasHygrometer)
                        writer.WriteLine("FRAPPE_CO_2014");
                    else
                        writer.WriteLine();

                    writer.WriteLine("1, 1");
                    writer.WriteLine(string.Format("{0:d4}, {1:d2}, {2:d2}, {3:d4}, {4:d2}, {5:d2}", new object[] { launchDateTime.Year, launchDateTime.Month, launchDateTime.Day, nowUtc.Year, nowUtc.Month, nowUtc.Day }));
                    writer.WriteLine("1");
                    // As in the other layout, seconds are counted from midnight UTC of the launch
                    // date.
                    writer.WriteLine("Time_UTC, seconds, elapsed time from midnight UTC");

                    // This uses the same increments as headerLineCount above but is a separate
                    // tally, so a change to one needs the same change to the other.
                    int variableCount = 5;
                    if (hasHygrometer)
                        variableCount += 1;
                    if (hasOzone)
                        variableCount += 2;
                    if (hasGps)
                        variableCount += 5;
                    writer.WriteLine(variableCount.ToString());

                    for (int index = 0; index < variableCount; index++)
                        writer.Write((index == 0 ? "" : ", ") + "1");
                    writer.WriteLine();
                    for (int index = 0; index < variableCount; index++)
                        writer.Write((index == 0 ? "" : ", ") + "-99999");
                    writer.WriteLine();

                    writer.WriteLine("Pressure, hPa, radiosonde pressure");
                    writer.WriteLine("Geopot_Alt, km, geopotential altitude");
                    writer.WriteLine("Air_Temp, deg C, radiosonde air temperature");
                    writer.WriteLine("Theta, K, potential temperature");
                    writer.WriteLine("RS_RH, %, radiosonde relative humidity with respect to liquid water");
                    if (hasHygrometer)
                    {
                        if (isCFH)
                            writer.WriteLine("H2O_MR, ppmv, CFH water vapor mixing ratio");
                        else
                            writer.WriteLine("H2O_MR, ppmv, DALMELIA Frostpoint Hygrometer water vapor mixing ratio");
                    }
                    if (hasOzone)
                    {
                        writer.WriteLine("O3_PP, mPa, ECC Ozonesonde ozone partial pressure");
                        writer.WriteLine("O3_MR, ppmv, ECC Ozonesonde ozone mixing ratio");
                    }
                    if (hasGps)
                    {
                        writer.WriteLine("GPS_Lat, decimal degrees, GPS latitude");
                        writer.WriteLine("GPS_Lon, decimal degrees, GPS longitude");
                        writer.WriteLine("GPS_Alt, km, GPS altitude");
                        // The last two GPS columns depend on the hygrometer: wind with it, heading
                        // and elevation angle without it. Both cases keep the group at five
                        // columns.
                        if (hasHygrometer)
                        {
                            writer.WriteLine("Wind_Speed, m/s, GPS wind speed");
                            writer.WriteLine("Wind_Dir, degrees, GPS wind direction");
                        }
                        else
                        {
                            writer.WriteLine("GPS_Head, degrees, GPS heading from launch");
                            writer.WriteLine("GPS_El_Angle, degrees, GPS elevation angle from launch");
                        }
                    }

                    writer.WriteLine("1");
                    writer.WriteLine("no special comment");
                    // The 19 normal comment lines are 18 keyword lines plus the column-name line
                    // that ends the header.
                    writer.WriteLine("19");
                    writer.WriteLine("FLIGHT_NUM: " + radiosondeData.FlightNumber);
                    if (hasHygrometer)
                        writer.WriteLine("PI_CONTACT_INFO: 555-010-0199, Marlow Reed, DALMELIA R/GMD1, 100 Example Way, Springfield 00000, marlow.reed@lab.example, orla.vance@lab.example, soren.whitby@lab.example");
                    else
                        writer.WriteLine("PI_CONTACT_INFO: Ines Keller, DALMELIA R/GMD1, 100 Example Way, Springfield 00000, ines.keller@lab.example");
                    writer.WriteLine("PLATFORM: small balloon");

                    // Unlike the other layout, station coordinates are not appended to the
                    // location.
                    writer.WriteLine("LOCATION: " + radiosondeData.StationLocation);
                    writer.WriteLine("ASSOCIATED_DATA: N/A");

                    if (hasHygrometer)
                    {
                        if (isCFH)
                            writer.WriteLine("INSTRUMENT_INFO: balloon-borne cryogenic frostpoint hygrometer, more info available at: http://www.cfh.example/");
                        else
                            writer.WriteLine("INSTRUMENT_INFO: balloon-borne cryogenic frostpoint hygrometer, more info available at: http://www.lab.example/wvap/");
                    }
                    else
                        writer.WriteLine("INSTRUMENT_INFO: ECC ozonesonde, more info available at: http://www.lab.example/ozsondes/");

                    writer.WriteLine("DATA_INFO: mixing ratios are represented in ppmv");
                    writer.WriteLine("UNCERTAINTY: +/- 10% for H2O_MR, +/- 2 ppbv (+/- 3%) for O3_MR");
                    writer.WriteLine("ULOD_FLAG: -77777");
                    writer.WriteLine("ULOD_VALUE: N/A");
                    writer.WriteLine("LLOD_FLAG: -88888");
                    writer.WriteLine("LLOD_VALUE: N/A");
                    writer.WriteLine("DM_CONTACT_INFO: N/A");
                    writer.WriteLine("PROJECT_INFO:");
                    writer.WriteLine("STIPULATIONS_ON_USE: N/A");
                    writer.WriteLine("OTHER_COMMENTS: ");
                    writer.WriteLine("REVISION: R0");
                    writer.WriteLine("R0: Data with standard edits.  ");

                    // Column names must follow the same order as the description lines and the
                    // data row values.
                    writer.Write("Time_UTC, Pressure, Geopot_Alt, Air_Temp, Theta, RS_RH");
                    if (hasHygrometer)
                        writer.Write(", H2O_MR");
                    if (hasOzone)
                        writer.Write(", O3_PP, O3_MR");
                    if (hasGps)
                    {
                        writer.Write(", GPS_Lat, GPS_Lon, GPS_Alt");
                        if (hasHygrometer)
                            writer.Write(", Wind_Speed, Wind_Dir");
                        else
                            writer.Write(", GPS_Head, GPS_El_Angle");
                    }
                    writer.WriteLine();

                    HeaderDictionary headerDict = dataSet.HeaderDict;
                    int pressureIndex = radiosondeData.PressureIndex;
                    int altitudeIndex = radiosondeData.AltitudeIndex;
                    int temperatureIndex = radiosondeData.RadiosondeTemperatureIndex;
                    int thetaIndex = radiosondeData.RadiosondeThetaIndex;
                    int humidityIndex = radiosondeData.RadiosondeHumidityIndex;
                    int ozonePressureIndex = hasOzone ? ozonesondeData.OzonePressureIndex : -1;
                    int ozoneMixingRatioIndex = hasOzone ? ozonesondeData.OzoneMixingRatioIndex : -1;
                    int latitudeIndex = radiosondeData.GPSLatitudeIndex;
                    int longitudeIndex = radiosondeData.GPSLongitudeIndex;
                    int gpsAltitudeIndex = radiosondeData.GPSAltitudeIndex;
                    int windSpeedIndex = radiosondeData.GPSWindSpeedIndex;
                    int windDirectionIndex = radiosondeData.GPSWindDirectionIndex;
                    // Heading and elevation indices are read only for GPS rows written without a
                    // hygrometer.
                    int headingIndex = radiosondeData.GPSHeadingFromLaunchIndex;
                    int elevationAngleIndex = radiosondeData.GPSElevationAngleFromLaunchIndex;

                    // Same time base, starting value and gap filling as the other writer: one row
                    // per rounded second from launch, with -99999 fill rows for skipped seconds.
                    DateTime midnight = new DateTime(launchDateTime.Year, launchDateTime.Month, launchDateTime.Day, 0, 0, 0);
                    int lastSecond = 9999999;

                    for (int rowIndex = dataSet.LaunchIndex; rowIndex < dataSet.Count; rowIndex++)
                    {
                        DataRow row = dataSet[rowIndex];
                        int second = (int)Math.Round((row.DateTime - midnight).TotalSeconds, 0);

                        // Duplicate seconds are dropped here, keeping the first row that rounds to
                        // each second.
                        if (second != lastSecond)
                        {
                            while (lastSecond < second - 1)
                            {
                                lastSecond++;
                                writer.Write(string.Format("{0:d}, ", lastSecond));
                                for (int column = 0; column < variableCount - 1; column++)
                                    writer.Write("-99999, ");
                                writer.WriteLine("-99999");
                            }

                            // Pressure comes before altitude in this layout, the reverse of the
                            // other writer's order.
                            writer.Write("{0:d}, {1:0.00}, {2:0.000}, {3:0.00}, {4:0.0}, {5:0.0}", new object[] { second, row[pressureIndex], row[altitudeIndex], row[temperatureIndex], row[thetaIndex], row[humidityIndex] });
                            if (hasHygrometer)
                                writer.Write(", {0:0.##E+0}", row[hygrometerData.WaterVaporMixingRatioIndex]);
                            if (hasOzone)
                                writer.Write(", {0:0.0000}, {1:0.##E+0}", row[ozonePressureIndex], row[ozoneMixingRatioIndex]);
                            if (hasGps)
                            {
                                // Latitude and longitude print with five decimals and GPS altitude
                                // with three.
                                writer.Write(", {0:0.00000}, {1:0.00000}, {2:0.000}", row[latitudeIndex], row[longitudeIndex], row[gpsAltitudeIndex]);
                                if (hasHygrometer)
                                    writer.Write(", {0:0.0}, {1:0.0}", row[windSpeedIndex], row[windDirectionIndex]);
                                else
                                    writer.Write(", {0:0.00}, {1:0.00}", row[headingIndex], row[elevationAngleIndex]);
                            }
                            writer.WriteLine();

                            lastSecond = second;
                        }
                    }

                    // Progress is reported only after the close succeeds; any earlier exception
                    // skips it.
                    writer.Close();
                    setProgress(100);
                }
                catch (Exception ex)
                {
                    // A file that was started is closed and removed, so no truncated file is left.
                    if (writer != null)
                    {
                        // The stream is closed before the delete so the file is no longer held
                        // open.
                        writer.Close();
                        File.Delete(filename);
                    }
                    throw ex;
                }
            }
            finally
            {
                // Always resets the shared culture's NaN symbol to the positive error value,
                // whether the write succeeded or threw.
                NumberFormatInfo numberFormat = new NumberFormatInfo();
                numberFormat.NaNSymbol = STANDARD_ERROR_VALUE.ToString();
                InvariantCultureInfo.NumberFormat = numberFormat;
                Thread.CurrentThread.CurrentCulture = InvariantCultureInfo;
                Thread.CurrentThread.CurrentUICulture = InvariantCultureInfo;
            }
        }
    }
}
