// Stand-in for FPHOnMLS of MLSSatelliteWVMRLibrary (the outside MLS library): brings a balloon hygrometer
// water-vapour profile onto the MLS pressure levels. The real MLS averaging kernels are not available here, so
// both results are plain weightings of the sonde values in x = ln(pressure):
//  - LS: the layer mean (the least-squares constant) of the sonde values in the layer of each MLS level, whose
//    bounds lie halfway, in x, to the neighbouring levels;
//  - AK: in place of the averaging-kernel smoothing, a triangular weighting of the sonde values: weight 1 at the
//    level, falling linearly to 0 at the neighbouring levels.
// The top and bottom levels take the spacing of their one neighbour on both sides. A level is given only when the
// sonde values span its whole layer; its AK value is NaN unless they also reach both neighbouring levels. The
// median MLS values, station position, altitudes, temperatures and version are accepted as the callers pass them
// but not used (in the real library they choose and apply the kernels).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MLSSatelliteWVMRLibrary
{
    public class FPHOnMLS
    {
        public List<double> FPHOnMLSPressureValues { get; } = new List<double>();
        public List<double> FPHOnMLSWVMRAKValues { get; } = new List<double>();
        public List<double> FPHOnMLSWVMRLSValues { get; } = new List<double>();

        public FPHOnMLS(List<double> mlsMedianValueList, List<double> mlsMedianPressureList, double stationLatitude, double stationLongitude,
            List<double> wvmrList, List<double> pressureList, List<double> altitudeList, List<double> temperatureList, MLSVersion version)
        {
            // Sonde points with both numbers, as (ln pressure, wvmr).
            List<double> xs = new List<double>();
            List<double> values = new List<double>();
            for (int i = 0; i < Math.Min(wvmrList.Count, pressureList.Count); i++)
            {
                if (pressureList[i] > 0 && !double.IsNaN(wvmrList[i]))
                {
                    xs.Add(Math.Log(pressureList[i]));
                    values.Add(wvmrList[i]);
                }
            }

            List<double> levels = mlsMedianPressureList.Where(p => p > 0).OrderBy(p => p).ToList();
            if (xs.Count == 0 || levels.Count < 2)
                return;
            double xMin = xs.Min();
            double xMax = xs.Max();

            for (int k = 0; k < levels.Count; k++)
            {
                double x = Math.Log(levels[k]);
                // Distances in x to the neighbouring levels of lower and of higher pressure.
                double lower = k > 0 ? x - Math.Log(levels[k - 1]) : Math.Log(levels[k + 1]) - x;
                double higher = k < levels.Count - 1 ? Math.Log(levels[k + 1]) - x : lower;
                if (xMin > x - lower / 2 || xMax < x + higher / 2)
                    continue;

                double layerSum = 0, weightedSum = 0, weightSum = 0;
                int layerCount = 0;
                for (int j = 0; j < xs.Count; j++)
                {
                    double d = xs[j] - x;
                    if (d >= -lower / 2 && d < higher / 2)
                    {
                        layerSum += values[j];
                        layerCount++;
                    }
                    double weight = 1 - Math.Abs(d) / (d < 0 ? lower : higher);
                    if (weight > 0)
                    {
                        weightedSum += weight * values[j];
                        weightSum += weight;
                    }
                }
                if (layerCount == 0)
                    continue;

                FPHOnMLSPressureValues.Add(levels[k]);
                FPHOnMLSWVMRAKValues.Add(xMin <= x - lower && xMax >= x + higher ? weightedSum / weightSum : double.NaN);
                FPHOnMLSWVMRLSValues.Add(layerSum / layerCount);
            }
        }
    }
}
