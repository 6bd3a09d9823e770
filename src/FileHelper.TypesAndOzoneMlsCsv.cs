/*
 * Holds nested helper types used by FileHelper's output code, and one method that writes a CSV
 * comparing satellite ozone profiles with a sonde flight. FieldInfo describes one output column
 * that takes its text from a data index, a row flag or a custom delegate; it builds a header
 * format from its value format and caches whether the column has data worth writing.
 * OutputOzoneMLSSatelliteCSVFile waits for the satellite download, checks that its metadata lists
 * agree, and writes flight and profile header rows. It then writes the data rows between the two
 * pressure levels that match the first and last entries of mlsWVMRPressures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SkySonde_Processor
{
    using AllenLib;
    using SkySonde_Processor.DataModels;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    public partial class FileHelper
    {
        public enum BEDIFileType
        {
            OZONE,
            WATER
        };


        /// <summary>
        /// Converting an instance to a string yields only Description, so a null Description gives
        /// a null string.
        /// </summary>
        public class OzonesondeSolution
        {
            public string Description { get; set; }
            public double KIFraction;
            public double KBrFraction;
            public double BufferFraction;

            public override string ToString()
            {
                return Description;
            }
        }

        /// <summary>
        /// Holds an accepted Low..High range and the BadValue that goes with it.
        /// </summary>
        public class GoodLimit
        {
            public double Low { get; set; }
            public double High { get; set; }
            public double BadValue { get; set; }

            public GoodLimit(double low, double high, double badValue)
            {
                this.Low = low;
                this.High = high;
                this.BadValue = badValue;
            }

            /// <summary>
            /// Builds a range symmetric about zero whatever the sign of the argument, e.g. -5 or 5
            /// both give Low = -5, High = 5, with STANDARD_ERROR_VALUE as the bad value.
            /// </summary>
            public GoodLimit(double limitValue)
            {
                this.Low = -1.0 * Math.Abs(limitValue);
                this.High = Math.Abs(limitValue);
                this.BadValue = STANDARD_ERROR_VALUE;
            }

            /// <summary>
            /// Default range is ±99999.
            /// </summary>
            public GoodLimit()
            {
                this.Low = -99999.0;
                this.High = 99999.0;
                this.BadValue = STANDARD_ERROR_VALUE;
            }
        };

        /// <summary>
        /// Describes one output column, whose text comes from one of three sources: a column Index
        /// of 0 or more, a FlagFieldType other than NONE, or a CustomStringFromRow delegate.
        /// FieldIsAvailableForOutput checks the sources in that order.
        /// </summary>
        private class FieldInfo
        {
            public delegate string CustomStringFromRowDelegate(DataRow row);

            public string Name { get; set; }
            public string Units { get; set; }
            public int Index { get; set; }
            public DataRow.FlagType FlagFieldType { get; set; }
            public CustomStringFromRowDelegate CustomStringFromRow { get; set; }
            public string Format { get; set; }
            public string HeaderFormat { get; private set; }
            public bool Required { get; set; }
            public int SigFigs { get; set; }
            /// <summary>
            /// unknown means availability has not been tested yet; yes and no are cached results of
            /// FieldIsAvailableForOutput.
            /// </summary>
            public enum AvailableForOutputEnum { unknown, yes, no };
            public AvailableForOutputEnum AvailableForOutput {get;set;}

            public FieldInfo(string name, string units, int index, string format, bool required, int sigFigs)
            {
                Name = name;
                Units = units;
                Index = index;
                FlagFieldType = DataRow.FlagType.NONE;
                CustomStringFromRow = null;
                Format = format;
                Required = required;
                SigFigs = sigFigs;
                AvailableForOutput = AvailableForOutputEnum.unknown;

                // A negative index marks a column the data set lacks. For a field flagged as
                // required, that stops construction here instead of giving a gap later.
                if (Required && Index < 0)
                    throw new Exception("Missing required data field: " + name);

                // HeaderFormat is derived from Format, so Format must already be set at this
                // point.
                HeaderFormat = GetHeaderFormat();

            }

            public FieldInfo(string name, string units, int index, string format, bool required)
            {
                Name = name;
                Units = units;
                Index = index;
                FlagFieldType = DataRow.FlagType.NONE;
                CustomStringFromRow = null;
                Format = format;
                Required = required;
                // -1 marks that no significant-figure count was given.
                SigFigs = -1; // Default
                AvailableForOutput = AvailableForOutputEnum.unknown;

                if (Required && Index < 0)
                    throw new Exception("Missing required data field: " + name);

                HeaderFormat = GetHeaderFormat();
            }

            public FieldInfo(string name, string units, int index, string format)
            {
                Name = name;
                Units = units;
                Index = index;
                FlagFieldType = DataRow.FlagType.NONE;
                CustomStringFromRow = null;
                Format = format;
                Required = false; // Default
                SigFigs = -1; // Default
                AvailableForOutput = AvailableForOutputEnum.unknown;

                if (Required && Index < 0)
                    throw new Exception("Missing required data field: " + name);

                HeaderFormat = GetHeaderFormat();
            }

            /// <summary>
            /// Flag columns have no data index, so Index is fixed at -1 and the field takes its
            /// value from FlagFieldType.
            /// </summary>
            public FieldInfo(string name, string units, DataRow.FlagType flagFieldType, string format)
            {
                Name = name;
                Units = units;
                Index = -1;
                FlagFieldType = flagFieldType;
                CustomStringFromRow = null;
                Format = format;
                Required = false; // Default
                SigFigs = -1; // Default
                AvailableForOutput = AvailableForOutputEnum.unknown;

                HeaderFormat = GetHeaderFormat();
            }

            /// <summary>
            /// HeaderFormat is taken from the caller and GetHeaderFormat is skipped. With Format
            /// set to "", GetHeaderFormat would produce "}" and throw on the "{0" prefix check.
            /// </summary>
            public FieldInfo(string name, string units, CustomStringFromRowDelegate customStringFromRow, string headerFormat)
            {
                Name = name;
                Units = units;
                Index = -1;
                FlagFieldType = DataRow.FlagType.NONE;
                CustomStringFromRow = customStringFromRow;
                Format = "";
                Required = false; // Default
                SigFigs = -1; // Default
                AvailableForOutput = AvailableForOutputEnum.unknown;

                HeaderFormat = headerFormat;
            }

            /// <summary>
            /// Returns the cached answer after the first call. For an index field, the first call
            /// may also set Index to -1 and report the column, so the result depends on the first
            /// data set passed in.
            /// </summary>
            public bool FieldIsAvailableForOutput(DataSet dataSet)
            {
                // If we've already determined the availability, don't check again
                if(AvailableForOutput == AvailableForOutputEnum.yes)
                    return true; 

                if(AvailableForOutput == AvailableForOutputEnum.no)
                    return false; 

                // Normal index field
                if (Index >= 0)
                {
                    // As a cheap pre-check, only the first, last and middle rows are sampled. The
                    // full scan below runs only when all three are NaN, so a column with a value
                    // in any sampled row is accepted at once.
                    if (double.IsNaN(dataSet[0][Index, false, true]) && double.IsNaN(dataSet[dataSet.Count - 1][Index, false, true]) && double.IsNaN(dataSet[dataSet.Count / 2][Index, false, true]))
                    {
                        // Look for all nan values in the whole column
                        bool atLeastOneNotNan = false;
                        for(int i = 0; i < dataSet.Count; i++)
                        {
                            if (!double.IsNaN(dataSet[i][Index, false, true]))
                                atLeastOneNotNan = true;
                        }

                        if(atLeastOneNotNan == false)
                        {
                            // We have a column of all NaN values. On no, we can't output that!
                            Index = -1;
                            ErrorStatusHandler.ReportStatusErrorMessage("Skipping all-NaN fle2 field " + this.Name + " " + this.Units);
                            AvailableForOutput = AvailableForOutputEnum.no;
                            return false;

                        }
                    }

                    // If we haven't ruled it as not-available we'll go with it
                    AvailableForOutput = AvailableForOutputEnum.yes;
                    return true;
                }

                // Flag field
                if (FlagFieldType != DataRow.FlagType.NONE)
                {
                    AvailableForOutput = AvailableForOutputEnum.yes;
                    return true;
                }

                // Custom output
                if (CustomStringFromRow != null)
                {
                    AvailableForOutput = AvailableForOutputEnum.yes;
                    return true;
                }

                // Not sure what we have left!
                AvailableForOutput = AvailableForOutputEnum.no;
                return false;
            }

            /// <summary>
            /// Keeps only the argument part of a composite format, so headers can use the same
            /// column slot without the numeric format. For example, "{0:0.00}" splits into "{0" and
            /// "0.00}" and becomes "{0}", and "{0}" is returned unchanged.
            /// </summary>
            private string GetHeaderFormat()
            {
                string[] formatSplit = Format.Split(':');
                // A format with more than one colon, such as one with a time pattern, gives three
                // or more parts and is rejected.
                if (formatSplit.Length > 2 || formatSplit.Length == 0)
                    throw new Exception("Invalid fle2 field format string: " + Format);

                string formatPart0 = formatSplit[0];

                if(!formatPart0.EndsWith("}"))
                    formatPart0 += "}";

                // The result must start with "{0" because headers are formatted with a single
                // argument.
                if (!formatPart0.StartsWith("{0"))
                    throw new Exception("Invalid fle2 field format string prefix: " + Format);

                return formatPart0;
            }

        };

        /// <summary>
        /// Pairs an altitude with the total ozone in Dobson units at that altitude.
        /// </summary>
        private class CysalixOzoneAltitudePair
        {
            public double Altitude { get; set; }
            public double TotalOzoneDU { get; set; }
        }

        /// <summary>
        /// Sorting a list of these orders the rows by ascending gpsAlt, because CompareTo looks at
        /// gpsAlt only.
        /// </summary>
        private class EclipseRow : IComparable<EclipseRow>
        {
            public double pressure;
            public double altitude;
            public double riseRate;
            public double gpsLat;
            public double gpsLon;
            public double gpsAlt;
            public double gpsNumSats;
            public double windSpeed;
            public double windDir;

            public int CompareTo(EclipseRow compareRow)
            {
                return gpsAlt.CompareTo(compareRow.gpsAlt);
            }
        }

        /// <summary>
        /// Pressure levels in hPa, in descending order. The method below uses only the first entry
        /// (316.228) and the last entry (0.00215443), as the bounds of the rows it writes.
        /// </summary>
        private static List<double> mlsWVMRPressures = new List<double>() { 316.228, 261.016, 215.443, 177.828, 146.78, 121.153, 100.000, 82.5404, 68.1292, 56.2341, 46.4159, 38.3119, 31.6228, 26.1016, 21.5443, 17.7828, 14.678, 12.1153, 10.0, 8.25404, 6.81292, 5.62341, 4.64159, 3.83119, 3.16228, 2.61016, 2.15443, 1.77828, 1.4678, 1.21153, 1.0, 0.681292, 0.464159, 0.316228, 0.215443, 0.14678, 0.1, 0.0464159, 0.0215443, 0.01, 0.00464159, 0.00215443};

        /// <summary>
        /// Writes a header-only file when the bounding pressure levels are not found. It throws,
        /// before creating the file, when the satellite data set is absent or its metadata lists
        /// disagree.
        /// </summary>
        public static void OutputOzoneMLSSatelliteCSVFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData, string originalLoadedFilename)
        {
            if (ozonesondeData.MLSDataSet == null)
                throw new Exception("Missing MLS ozone data for file output");

            SatelliteOzoneProfileDataSet mlsData = ozonesondeData.MLSDataSet;
            // Blocks until the download has finished, so that the profile lists and rows read
            // below are complete.
            mlsData.WaitOnMLSDownloadFinishing();

            // The header loops index the latitude, longitude and date lists by profile number up
            // to NumMLSProfiles, so all three lists must have exactly that many entries.
            if (!((mlsData.MLSProfileLatitudeList.Count == mlsData.MLSProfileLongitudeList.Count) && (mlsData.MLSProfileLatitudeList.Count == mlsData.MLSProfileDateTimeList.Count)) || (!(mlsData.MLSProfileLatitudeList.Count == mlsData.NumMLSProfiles)))
                throw new Exception("Invalid MLS ozone meta data counts for file output");

            // FileMode.Create replaces any existing file with the same name.
            StreamWriter mlsFile = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            var dataSet = radiosondeData.DataSet;

            // The header line count is written as a fixed number rather than counted from the
            // lines written.
            mlsFile.WriteLine("num header lines, {0}", 24);
            mlsFile.WriteLine("flight number, {0}", radiosondeData.FlightNumber);
            mlsFile.WriteLine("flight date [gmt], {0:d4}/{1:d2}/{2:d2}", radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day);
            mlsFile.WriteLine("flight time [gmt], {0:d2}:{1:d2}:{2:d2}", radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second);
            mlsFile.WriteLine("station location,{0}", radiosondeData.StationLocation);
            mlsFile.WriteLine("station latitude [deg], {0:0.000000}", radiosondeData.StationLatitude);
            mlsFile.WriteLine("station longitude [deg], {0:0.000000}", radiosondeData.StationLongitude);
            // Only the file name of the source is recorded, not its directory.
            string justFilename = new FileInfo(originalLoadedFilename).Name;
            mlsFile.WriteLine("original file source, {0}", justFilename);
            mlsFile.WriteLine("ozonesonde number, {0}", ozonesondeData.OzonesondeNumber);
            mlsFile.WriteLine("total column ozone SBUV [DU], {0:0.00}", ozonesondeData.TotalColumnOzoneWithSBUV);
            mlsFile.WriteLine("mls latitude window [+/- deg], {0:0.00}", Properties.Settings.Default.mlsCoincidenceDegLat);
            mlsFile.WriteLine("mls longitude window [+/- deg], {0:0.00}", Properties.Settings.Default.mlsCoincidenceDegLon);
            mlsFile.WriteLine("mls time window [+/- hours], {0:0.00}", Properties.Settings.Default.mlsCoincidenceHours);
            mlsFile.WriteLine("mls version, {0}", Properties.Settings.Default.mlsVersion.ToString());
            mlsFile.WriteLine("number of mls profiles, {0:d}", mlsData.NumMLSProfiles);

            // The label and two empty cells take the first three columns. Each profile value
            // therefore lands in the same column as its "MLS Profile n" heading, after the
            // pressure, altitude and median columns.
            mlsFile.Write("mls profile latitudes [deg],,");
            for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                mlsFile.Write(",{0:0.000000}", mlsData.MLSProfileLatitudeList[prof]);
            mlsFile.WriteLine();

            mlsFile.Write("mls profile longitudes [deg],,");
            for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                mlsFile.Write(",{0:0.000000}", mlsData.MLSProfileLongitudeList[prof]);
            mlsFile.WriteLine();

            mlsFile.Write("mls profile dates [gmt],,");
            for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                mlsFile.Write(",{0:d4}/{1:d2}/{2:d2}", mlsData.MLSProfileDateTimeList[prof].Year, mlsData.MLSProfileDateTimeList[prof].Month, mlsData.MLSProfileDateTimeList[prof].Day);
            mlsFile.WriteLine();

            mlsFile.Write("mls profile times [gmt],,");
            for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                mlsFile.Write(",{0:d2}:{1:d2}:{2:d2}", mlsData.MLSProfileDateTimeList[prof].Hour, mlsData.MLSProfileDateTimeList[prof].Minute, mlsData.MLSProfileDateTimeList[prof].Second);
            mlsFile.WriteLine();

            mlsFile.Write("mls profile hour diff [hours],,");
            // The format forces a sign. For example, a profile 90 minutes after launch prints
            // +1.5000, and one 30 minutes before prints -0.5000.
            for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                mlsFile.Write(",{0:+0.0000;-0.0000}", (mlsData.MLSProfileDateTimeList[prof] - radiosondeData.LaunchDateTime).TotalHours);
            mlsFile.WriteLine();

            mlsFile.Write("mls profile distance from launch [km],,");
            // Great-circle style distance in km from the station to each profile's location, as
            // labelled in the header.
            for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                mlsFile.Write(",{0:0.000}", ExtraCalculations.DistanceBetweenLatLonPoints(radiosondeData.StationLatitude, radiosondeData.StationLongitude, mlsData.MLSProfileLatitudeList[prof], mlsData.MLSProfileLongitudeList[prof]));
            mlsFile.WriteLine();

            mlsFile.WriteLine();
            mlsFile.Write("MLS Pressure, Matching Altitude, MLS Median");
            for (int i = 0; i < mlsData.NumMLSProfiles; i++)
                mlsFile.Write(", MLS Profile {0:d}", i);
            mlsFile.WriteLine();
            mlsFile.Write("[mb], [km], [o3mr ppmv]");
            for (int i = 0; i < mlsData.NumMLSProfiles; i++)
                mlsFile.Write(", [o3mr ppmv]");
            mlsFile.WriteLine();

            // Separate absolute tolerances are used because the two bounding pressures differ by
            // about five orders of magnitude. A 0.002 hPa window would be far wider than the
            // lowest level itself.
            const double tolerance_hPa = 0.002;
            const double tolerance_minPressure = 0.00000002;
            int startMLSDataIndex = -1;
            int endMLSDataIndex = -1;
            // Every row is scanned and later matches overwrite earlier ones, so each bound ends up
            // as the last row that matches it. Rows with a NaN pressure are ignored.
            for (int i = 0; i < mlsData.Count; i++)
            {
                double val = mlsData[i][mlsData.MLSPressureIndex];
                if (double.IsNaN(val))
                    continue;

                // For example, a row at 316.2285 hPa differs by 0.0005, which is within 0.002, so
                // it becomes the start row.
                double tolFromMin = Math.Abs(val - mlsWVMRPressures[0]);
                if (tolFromMin <= tolerance_hPa)
                    startMLSDataIndex = i;

                double tolFromMax = Math.Abs(val - mlsWVMRPressures[mlsWVMRPressures.Count - 1]);
                if (tolFromMax <= tolerance_minPressure)
                    endMLSDataIndex = i;
            }

            // Both bounds must be found. If only one pressure level is present, no data rows are
            // written.
            if (startMLSDataIndex < 0 || endMLSDataIndex < 0)
            {
                // Can't find the MLS data, so the file holds only the header
                ErrorStatusHandler.ReportStatusErrorMessage("No MLS pressure data available, outputting empty MLS file");
                mlsFile.Close();
                return;
            }

            // The range is inclusive at both ends. If the start row comes after the end row, this
            // loop writes nothing and the file keeps only its header.
            for (int dataIndex = startMLSDataIndex; dataIndex <= endMLSDataIndex; dataIndex++)
            {
                var row = mlsData[dataIndex];
                // The E format gives scientific notation, e.g. 316.228 prints as 3.162280E+002,
                // while altitude is printed in plain km with three decimals.
                mlsFile.Write("{0:E}, {1:0.000}, {2:E}", row[mlsData.MLSPressureIndex], row[mlsData.MLSAltitudeIndex], row[mlsData.MLSMedianIndex]);

                for (int prof = 0; prof < mlsData.NumMLSProfiles; prof++)
                {
                    // Profile values are read from consecutive columns starting at
                    // MLSProfilesStartIndex, one per profile, in the same order as the header
                    // columns.
                    mlsFile.Write(", {0:E}", row[mlsData.MLSProfilesStartIndex + prof]);
                }
                mlsFile.WriteLine();
            }

            // Closing flushes the buffered writer. On the normal path this is the only place the
            // file is closed.
            mlsFile.Close();
        }
    }
}
