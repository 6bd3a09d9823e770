/*
 * Loads a monthly ozone climatology of 18 latitude-band tables from a text file and answers point
 * lookups in it. The constructor scans for each table's header line, takes the band's latitude
 * limits from it, then reads a column line and 32 rows of pressure plus twelve monthly values into
 * an SBUVSingleTable. ResidualDUValueAtPressure picks a table by 10-degree latitude band, and that
 * table interpolates linearly along pressure for the requested month.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MathNet.Numerics;

namespace SkySonde_Processor
{
    public class SBUVSondeSageClimatology
    {
        /// <summary>
        /// Holds one latitude band's grid: one shared pressure column and, for each month, a value
        /// list parallel to it.
        /// </summary>
        private class SBUVSingleTable
        {
            private Dictionary<int, List<double>> monthToDUVsPressureDict; // months 0:11
            private List<double> pressureList;
            public double LatitudeMin { get; private set; }
            public double LatitudeMax { get; private set; }
            
            public SBUVSingleTable(Dictionary<int, List<double>> monthToDUVsPressureDict, List<double> pressureList, double latitudeMin, double latitudeMax)
            {
                // Only the month-0 list is checked against the pressure count; the parser fills
                // all twelve lists row by row, so they grow together.
                if (monthToDUVsPressureDict[0].Count != pressureList.Count) throw new Exception("Invalid SBUV pressure count when building table");
                this.monthToDUVsPressureDict = monthToDUVsPressureDict;
                this.pressureList = pressureList;
                LatitudeMin = latitudeMin;
                LatitudeMax = latitudeMax;
            }

            public double InterpDU(double pressure, int month)
            {
                if (double.IsNaN(pressure)) return double.NaN;
                // A pressure below the first row's value is raised to it and one above the last
                // row's is lowered to it, so out-of-range pressures get the edge row's value.
                if (pressure < pressureList[0]) pressure = pressureList[0];
                if (pressure > pressureList[pressureList.Count - 1]) pressure = pressureList[pressureList.Count - 1];
                // Months are 1-based here but the dictionary keys are 0-based, hence month - 1
                // below.
                if (month <= 0 || month > 12) throw new Exception("Invalid month for SBUV interpolation: " + month);
                // A new interpolator is built on every call from the stored pressure and month
                // lists.
                var duInterpolator = Interpolate.Linear(pressureList, monthToDUVsPressureDict[month - 1]);
                return duInterpolator.Interpolate(pressure);
            }
        }

        /// <summary>
        /// Lookup indexes this list by latitude band, so it relies on the tables appearing in the
        /// file in ascending latitude order.
        /// </summary>
        private List<SBUVSingleTable> tableList;

        public SBUVSondeSageClimatology()
        {
            char[] whitespace = new char[] { ' ' };
            char[] minusSep = new char[] { '-' };

            // The relative path is resolved against the process working directory.
            StreamReader sbuvFile = new StreamReader(File.Open(@"mcpeters labow ozone climatology 2011.txt", FileMode.Open, FileAccess.Read));

            tableList = new List<SBUVSingleTable>();
            while(!sbuvFile.EndOfStream)
            {
                string header = "";
                while (!header.Contains("SONDE/MLS  CLIMATOLOGY (1988-2010)"))
                {
                    // Reaching end of file while searching for a header is the normal way out:
                    // every table must have been read by then.
                    if(sbuvFile.EndOfStream)
                    {
                        if(tableList.Count != 18) throw new Exception("Bad header format in mcpeters labow ozone residual climatology 2011 file");
                        sbuvFile.Close();
                        return;
                    }
                    header = sbuvFile.ReadLine();
                }
                if (header.Contains("SONDE/MLS  CLIMATOLOGY (1988-2010)"))
                {
                    // Exactly five whitespace-separated tokens are expected, the last being the
                    // latitude range.
                    string[] headerParts = header.Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
                    if (headerParts.Length != 5) throw new Exception("Invalid SBUV table name line");

                    // Parse latitude
                    string[] ordinateStrs = headerParts[4].Split(minusSep);
                    if (ordinateStrs.Length != 2) throw new Exception("Invalid SBUV table name lat range");
                    // For a range such as "10-20S", the parts are "10" and "20S" and the
                    // hemisphere is 'S'. This gives -10 and -20, which the swap below orders as
                    // -20 to -10. The "eq" token yields 0 with no sign applied.
                    char hemisphere = ordinateStrs[1][ordinateStrs[1].Length - 1];
                    string latA = ordinateStrs[0].Trim();
                    double lat1;
                    if (latA == "eq") lat1 = 0;
                    else lat1 = double.Parse(ordinateStrs[0]) * (hemisphere == 'S' ? -1 : 1);
                    string latB = ordinateStrs[1].Trim();
                    double lat2;
                    if (latB == "eq") lat2 = 0;
                    else lat2 = double.Parse(ordinateStrs[1].Substring(0, ordinateStrs[1].Length - 1)) * (hemisphere == 'S' ? -1 : 1);

                    


                    if (lat2 < lat1)
                    {
                        double tmp = lat1;
                        lat1 = lat2;
                        lat2 = tmp;
                    }

                    // The line after the header holds column titles and is only checked for 13
                    // tokens, not parsed.
                    string[] columnStrs = sbuvFile.ReadLine().Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
                    if (columnStrs.Length != 13) throw new Exception("Invalid SBUV table header line");
                    var monthToDUVsPressureDict = new Dictionary<int, List<double>>();
                    for(int monthI = 0; monthI < 12; monthI++) monthToDUVsPressureDict.Add(monthI, new List<double>());

                    List<double> pressureList = new List<double>();
                    // parse rows
                    for (int pressI = 0; pressI < 32; pressI++)
                    {
                        // Each row is the pressure followed by twelve monthly values; a short or
                        // malformed row throws, and so does a table cut off by end of file.
                        string[] rowStrs = sbuvFile.ReadLine().Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
                        if (rowStrs.Length != 13) throw new Exception("Invalid SBUV table row count");
                        pressureList.Add(Double.Parse(rowStrs[0]));
                        for(int monthI = 0; monthI < 12; monthI++)
                        {
                            monthToDUVsPressureDict[monthI].Add(Double.Parse(rowStrs[monthI + 1]));
                        }
                    }
                    SBUVSingleTable table = new SBUVSingleTable(monthToDUVsPressureDict, pressureList, lat1, lat2);
                    tableList.Add(table);
                }
            }

            if (tableList.Count != 18) throw new Exception("Invalid number of SBUV tables");

            sbuvFile.Close();
        }

        public double ResidualDUValueAtPressure(double latitude, double pressure, int month)
        {
            // get the correct table and return the table's value at pressure for the month
            int latIndex = (int)((latitude + 90.0) / 10.0);
            // The band index truncates toward zero. Latitude -85 gives 0.5, so index 0; latitude
            // 45 gives 13.5, so index 13. Latitude 90 gives 18, which is past the last table and
            // is pulled back to 17.
            if (latIndex == tableList.Count) latIndex -= 1;
            SBUVSingleTable table = tableList[latIndex];
            // These checks throw when the chosen table's stored limits do not contain the
            // latitude, which happens if the tables are out of order.
            if (latitude < table.LatitudeMin) throw new Exception("latitude below matching SBUV table's min latitude");
            if (latitude > table.LatitudeMax) throw new Exception("latitude above matching SBUV table's max latitude");

            return table.InterpDU(pressure, month);
        }
    }
}
