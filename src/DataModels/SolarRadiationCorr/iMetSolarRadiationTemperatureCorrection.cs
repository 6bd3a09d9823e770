/*
 * Corrects radiosonde air temperatures for solar radiation and related effects using lookup
 * tables. The constructor loads three one-dimensional and three two-dimensional tables from text
 * files in the executable's folder. Each call to GetSolarRadiationCorrectedTemperature gets the
 * sun's elevation from MeeusSunPosition and chooses day or night handling. It then sums correction
 * terms interpolated by altitude, sun elevation, air temperature and surface temperature, and
 * subtracts that sum. The last correction is kept for reuse when a call arrives with a NaN
 * altitude, so results depend on the order of calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AllenLib;

namespace SkySonde_Processor.DataModels.SolarRadiationCorr
{
    /// <summary>
    /// One instance holds the loaded tables and the previous correction; that correction carries
    /// across calls until a new instance is made.
    /// </summary>
    public class iMetSolarRadiationTemperatureCorrection
    {
        /// <summary>
        /// Piecewise-linear lookup of y against x, built from a text file of whitespace-separated
        /// pairs.
        /// </summary>
        public class Table1D
        {
            List<double> independentList = new List<double>();
            List<double> dependentList = new List<double>();

            public Table1D(string filename)
            {
                char[] delimiter = { ' ', '\t' };
                StreamReader reader = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
                while(!reader.EndOfStream)
                {
                    string[] splitString = reader.ReadLine().Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                    // Lines with fewer than two fields, including blank lines, are skipped. Fields
                    // past the second are ignored, and a non-numeric field makes double.Parse
                    // throw.
                    if (splitString.Length < 2)
                        continue;
                    // double.Parse uses the current culture, so the file's decimal separator has
                    // to match it.
                    double ind = double.Parse(splitString[0]);
                    double dep = double.Parse(splitString[1]);
                    independentList.Add(ind);
                    dependentList.Add(dep);
                }
                reader.Close();
            }

            /// <summary>
            /// The first and last rows act as the range ends, so rows need ascending x. Inputs at
            /// or beyond either end return that end's y instead of extrapolating; for example, with
            /// x from 0 to 30, an input of 35 returns the y at 30.
            /// </summary>
            public double Interp(double independentValue)
            {
                if (!(independentList.Count > 0))
                    throw new Exception("no data elements for interpolation");
                if (independentList.Count != dependentList.Count)
                    throw new Exception("data list sizes don't match for interpolation");
                int listSize = independentList.Count;
                if (independentValue <= independentList[0])
                    return dependentList[0];
                if (independentValue >= independentList[listSize - 1])
                    return dependentList[listSize - 1];

                int lowPos, highPos;
                Common.ExtraCalculations.FindSurroundingIndices(independentValue, independentList, out lowPos, out highPos);
                if (lowPos < 0 || lowPos >= independentList.Count)
                    throw new Exception("Low index out of range for imet solar rad interpolation");
                if (highPos < 0 || highPos >= independentList.Count)
                    throw new Exception("High index out of range for imet solar rad interpolation");
                return Common.ExtraCalculations.LinearInterpolate(independentValue, independentList[lowPos], dependentList[lowPos], independentList[highPos], dependentList[highPos]);
            }
        }

        /// <summary>
        /// Grid lookup with zList[yIndex][xIndex]: the file's first line supplies y values and each
        /// later line is one y row across the x values.
        /// </summary>
        public class Table2D
        {
            List<double> xIndepList = new List<double>();
            List<double> yIndepList = new List<double>();
            List<List<double>> zList = new List<List<double>>();

            public Table2D(string filename)
            {
                char[] delimiter = { ' ', '\t' };
                StreamReader reader = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
                /* File contents:
                 * first line has y0 y1 y2 .... 
                 * second line has x0 x1 x2 ....
                 * Loop over rest of lines, each is a row of z values
                 */
                // initial y indep
                string[] splitString = reader.ReadLine().Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in splitString)
                    yIndepList.Add(double.Parse(str));
                // x indep
                splitString = reader.ReadLine().Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in splitString)
                    xIndepList.Add(double.Parse(str));

                while (!reader.EndOfStream)
                {
                    splitString = reader.ReadLine().Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                    List<double> zRow = new List<double>();
                    foreach (string str in splitString)
                    {
                        // A NAN token is stored as double.MaxValue, so any interpolation touching
                        // that cell yields a very large number rather than NaN.
                        if (str.Contains("NAN"))
                            zRow.Add(double.MaxValue);
                        else
                            zRow.Add(double.Parse(str));
                    }

                    // A blank line still appends an empty row, which shifts the y index of every
                    // later row.
                    zList.Add(zRow);
                }
                reader.Close();
            }

            /// <summary>
            /// The branches read a negative low index as the point lying below the first grid value
            /// and a negative high index as lying above the last. In those directions the nearest
            /// edge row or column is used, so the table clamps instead of extrapolating.
            /// </summary>
            public double Interp(double xIndep, double yIndep)
            {
                if (!(xIndepList.Count > 0))
                    throw new Exception("No x data in table for interpolation.");
                if (!(yIndepList.Count > 0))
                    throw new Exception("No y data in table for interpolation.");
                //find closest x and y values and return that z value
                int xCount = xIndepList.Count;
                int yCount = yIndepList.Count;
                int xIndLow, xIndHigh;
                Common.ExtraCalculations.FindSurroundingIndices(xIndep, xIndepList, out xIndLow, out xIndHigh);
                int yIndLow, yIndHigh;
                Common.ExtraCalculations.FindSurroundingIndices(yIndep, yIndepList, out yIndLow, out yIndHigh);
                // Both indices negative is treated as a failed search.
                if (xIndLow < 0 && xIndHigh < 0)
                    throw new Exception("Error calculating surrounding x indices");
                if (yIndLow < 0 && yIndHigh < 0)
                    throw new Exception("Error calculating surrounding y indices");
                // edge case, below x index low, linear interpolate y only
                if (xIndLow < 0)
                {
                    // When x and y are both off the grid, the matching corner value is returned.
                    if (yIndLow < 0)
                        return zList[0][0];
                    else if (yIndHigh < 0)
                        return zList[yCount - 1][0];
                    else
                        return Common.ExtraCalculations.LinearInterpolate(yIndep, yIndepList[yIndLow], zList[yIndLow][0], yIndepList[yIndHigh], zList[yIndHigh][0]);
                }
                else if (xIndHigh < 0) // edge case, above x index high, linear interpolate y only
                {
                    if (yIndLow < 0)
                        return zList[0][xCount - 1];
                    else if (yIndHigh < 0)
                        return zList[yCount - 1][xCount - 1];
                    else
                        return Common.ExtraCalculations.LinearInterpolate(yIndep, yIndepList[yIndLow], zList[yIndLow][xCount - 1], yIndepList[yIndHigh], zList[yIndHigh][xCount - 1]);
                }
                else if (yIndLow < 0) // edge case, below y index low, linear interpolate x only
                {
                    return Common.ExtraCalculations.LinearInterpolate(xIndep, xIndepList[xIndLow], zList[0][xIndLow], xIndepList[xIndHigh], zList[0][xIndHigh]);
                }
                else if (yIndHigh < 0) //edge case, above y index high, linear interpolate x only
                {
                    return Common.ExtraCalculations.LinearInterpolate(xIndep, xIndepList[xIndLow], zList[yCount - 1][xIndLow], xIndepList[xIndHigh], zList[yCount - 1][xIndHigh]);
                }
                else // non-edge case, bilinear interpolate
                {
                    // Corner order passed to BilinearInterpolate is (xLow,yHigh), (xHigh,yHigh),
                    // (xHigh,yLow), (xLow,yLow); changing it alters the result.
                    double value = Common.ExtraCalculations.BilinearInterpolate(xIndep, yIndep, xIndepList[xIndLow], yIndepList[yIndLow], xIndepList[xIndHigh], yIndepList[yIndHigh],
                        zList[yIndHigh][xIndLow], zList[yIndHigh][xIndHigh], zList[yIndLow][xIndHigh], zList[yIndLow][xIndLow]);
                    return value;
                }
            }
        }

        /// <summary>
        /// The 1D tables are indexed by altitude in km. The 2D tables take altitude in km as y and,
        /// as x, sun elevation, adjusted air temperature in kelvin or surface temperature in
        /// kelvin, as the calls below show.
        /// </summary>
        Table1D Delta_TRef_Night, Delta_TRef_Day, T_MLS;
        Table2D Delta_SE, Delta_BkT, Delta_SurfT;
        /// <summary>
        /// Correction in kelvin from the latest call that had a valid altitude; it stays 0 until
        /// such a call succeeds.
        /// </summary>
        double previousTemperatureDeltaCorrection = 0;
        public iMetSolarRadiationTemperatureCorrection()
        {
            // get current binary directory
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            // CodeBase is a file URI; going through Uri.LocalPath yields a plain directory path.
            string binaryDirectory = Path.GetDirectoryName(new Uri(codeBase).LocalPath);
            // this is needed for the ScientificDataSet since I couldn't figure out how
            // to use an absolute path
            Environment.CurrentDirectory = binaryDirectory;
            // The table names are relative, so they resolve against the working directory just
            // set, which applies to the whole process. A missing or malformed file makes the
            // constructor throw.
            Delta_TRef_Night = new Table1D("Table 1-1.txt");
            Delta_TRef_Day = new Table1D("Table 1-2.txt");
            T_MLS = new Table1D("Table 1-3.txt");
            Delta_SE = new Table2D("Table 2.txt");
            Delta_BkT = new Table2D("Table 3.txt");
            Delta_SurfT = new Table2D("Table 4.txt");
        }
        /// <summary>
        /// The result is air temperature minus the sum of the reference, elevation, background and
        /// surface corrections, all worked in kelvin and returned in Celsius.
        /// </summary>
        public double GetSolarRadiationCorrectedTemperature(double altitude, double radiosondeAirTemperature, double surfaceTemperature, double latitude, double longitude, DateTime currentDateTimeGMT)
        {
            // input temperatures are expected in C
            radiosondeAirTemperature += 273.15; // C to Kelvin
            surfaceTemperature += 273.15; // C to Kelvin
            // altitude is expected in metres but we need it in km
            altitude /= 1000;
            // get solar elevation angle
            double julianDay = MeeusSunPosition.GetJulianDay(currentDateTimeGMT.Year, currentDateTimeGMT.Month, currentDateTimeGMT.Day, currentDateTimeGMT.Hour, currentDateTimeGMT.Minute, currentDateTimeGMT.Second);
            SunPosition sunPos = MeeusSunPosition.GetSunPositionMediumAccuracy(latitude, longitude, julianDay);
            // This elevation is in 0..360 degrees, with values below the horizon wrapped into
            // 270..360.
            double solarElevationAngle = sunPos.altitude;
            bool daytime = true;
            // Night means an elevation strictly between 90 and 353, that is, the sun more than 7°
            // below the horizon. An elevation of −5° arrives as 355 and counts as day, while −10°
            // arrives as 350 and counts as night.
            if (solarElevationAngle > 90 && solarElevationAngle < 353)
                daytime = false;
            else
                daytime = true;
            if (double.IsNaN(altitude))
            {
                // if we have no range yet, then we don't need to correct
                ErrorStatusHandler.ReportStatusErrorMessage("NaN altitude in iMet solar radiation correction, using previous correction delta");
                // This check runs after the sun computation. Before any successful call the stored
                // correction is 0, so the input temperature comes back unchanged.
                return radiosondeAirTemperature - previousTemperatureDeltaCorrection - 273.15;
            }
            // The T_MLS value is subtracted from the kelvin air temperature to form the x
            // coordinate for the background table.
            double Delta_MLS = T_MLS.Interp(altitude);
            double Delta_TRef = 0;
            if (daytime)
                Delta_TRef = Delta_TRef_Day.Interp(altitude);
            else
                Delta_TRef = Delta_TRef_Night.Interp(altitude);
            double Delta_SE = 0;
            if (daytime)
                Delta_SE = this.Delta_SE.Interp(solarElevationAngle, altitude);
            double Delta_TBk = Delta_BkT.Interp(radiosondeAirTemperature - Delta_MLS, altitude);
            double Delta_TSurf = Delta_SurfT.Interp(surfaceTemperature, altitude);

            double TempDeltaCorrection = Delta_TRef + Delta_SE + Delta_TBk + Delta_TSurf;
            // Stored before returning so that a later NaN-altitude call repeats this correction.
            previousTemperatureDeltaCorrection = TempDeltaCorrection; // store for next NaN correction

            return radiosondeAirTemperature - TempDeltaCorrection - 273.15;
        }
    }
}
