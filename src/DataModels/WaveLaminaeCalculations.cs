/*
 * Finds ozone and potential-temperature laminae in one sounding and labels each point of a uniform
 * altitude grid with a wave type. CalculateAndUpdate resamples theta and ozone mixing ratio from
 * the launch-to-turn rows onto the grid and subtracts a moving mean. That mean narrows near
 * tropopauses through MovingAverageWRTTropopauses when one is known. The method then normalizes
 * the perturbations and, in a sliding window, takes their Pearson correlation and the mean
 * absolute ozone perturbation; thresholds on those two values give each point its WaveType. The
 * constructor runs this once with saved settings, and each call writes its parameters back to
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AllenLib;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using static SkySonde_Processor.Common;
using SkySonde_Processor.Properties;


namespace SkySonde_Processor.DataModels
{
    public class WaveLaminaeCalculations
    {
        /// <summary>
        /// From Ignatov and Powell 2017 doi: 10.1002/2016JD025473
        /// </summary>
        public enum WaveType
        {
            GW_INSIG, // correlation >= 0.7, avg(|c- < c|) <= 0.1
            GW_SIG, // correlation >= 0.7, avg(|c- < c|) > 0.1
            RW_INSIG, // |correlation| <= 0.3, avg(|c- < c|) <= 0.1
            RW_SIG, // |correlation| <= 0.3, avg(|c- < c|) > 0.1
            /// <summary>
            /// UNKNOWN covers correlations with magnitude between 0.3 and 0.7, correlations at or
            /// below −0.7, and NaN.
            /// </summary>
            UNKNOWN
        }

        DataSet dataSet;
        RadiosondeData radiosondeData;
        OzonesondeData ozonesondeData;

        /// <summary>
        /// CalculateAndUpdate replaces every result list with a new instance, so references taken
        /// from the properties before a recalculation keep the old values.
        /// </summary>
        List<double> highResGridThetaList;
        List<double> highResGridO3MRList;
        List<double> highResGridAltList;
        List<double> meanThetaList;
        List<double> meanO3MRList;
        List<double> normPertThetaList;
        List<double> normPertO3MRList;
        List<double> correlationList;
        List<double> amplitudeAvgOfNormPertO3mrList;
        List<WaveType> waveTypeList;

        /// <summary>
        /// Grid spacing in metres. The three window properties are also in metres and are divided
        /// by it to get point counts.
        /// </summary>
        public double UniformGrid
        {
            get;
            private set;
        }
        public double HighResAvgWindow
        {
            get;
            private set;
        }
        public double PertSmoothWindow
        {
            get;
            private set;
        }
        public double CorrAmpCalcWindow
        {
            get;
            private set;
        }
        public List<double> HighResGridThetaList
        {
            get { return highResGridThetaList; }
        }

        public List<double> HighResGridO3MRList
        {
            get { return highResGridO3MRList; }
        }

        public List<double> HighResGridAltList
        {
            get { return highResGridAltList; }
        }

        public List<double> MeanThetaList
        {
            get { return meanThetaList; }
        }

        public List<double> MeanO3MRList
        {
            get { return meanO3MRList; }
        }

        public List<double> NormPertThetaList
        {
            get { return normPertThetaList; }
        }

        public List<double> NormPertO3MRList
        {
            get { return normPertO3MRList; }
        }

        public List<double> CorrelationList
        {
            get { return correlationList; }
        }

        public List<double> AmplitudeAvgOfNormPertO3mrList
        {
            get { return amplitudeAvgOfNormPertO3mrList; }
        }

        public List<WaveType> WaveTypeList
        {
            get { return waveTypeList; }
        }

        /// <summary>
        /// Throws for null data or missing theta or ozone columns. A missing first tropopause only
        /// produces a warning, and the plain boxcar average is then used.
        /// </summary>
        public WaveLaminaeCalculations(RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            if (ozonesondeData == null || radiosondeData == null || ozonesondeData.OzoneMixingRatioIndex < 0 || radiosondeData.RadiosondeThetaIndex < 0)
                throw new Exception("Invalid ozonesonde or radiosonde data for laminae calculation");

            if (radiosondeData.FirstTropopauseRowIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Missing tropopause for wave laminae calculation, using regular boxcar");
            }

            this.dataSet = radiosondeData.DataSet;
            this.radiosondeData = radiosondeData;
            this.ozonesondeData = ozonesondeData;

            // Parameters come from persisted settings, and CalculateAndUpdate saves them back once
            // it completes.
            CalculateAndUpdate(Settings.Default.laminaeUniformGrid, Settings.Default.laminaeHighResAvgWindow, Settings.Default.laminaePertSmoothWindow, Settings.Default.laminaeCorrAmpCalcWindow);
        }


        /// <summary>
        /// An exception midway leaves some result lists already replaced and others from the
        /// previous run, and settings unsaved.
        /// </summary>
        public void CalculateAndUpdate(double uniformGrid, double highResAvgWindow, double pertSmoothWindow, double corrAmpCalcWindow)
        {
            UniformGrid = uniformGrid;
            HighResAvgWindow = highResAvgWindow;
            PertSmoothWindow = pertSmoothWindow;
            CorrAmpCalcWindow = corrAmpCalcWindow;

            // altitude vs theta linear interpolator
            SortedDictionary<double, double> glaltThetaDict = new SortedDictionary<double, double>();
            SortedDictionary<double, double> glaltO3mrDict = new SortedDictionary<double, double>();
            // Uses rows from LaunchIndex up to but not including TurnIndex.
            for (int i = dataSet.LaunchIndex; i < dataSet.TurnIndex; i++)
            {
                // Ozonesonde data might not be completely null terminated, because a lot of values
                // are assigned to -9999, so just use data that isn't null (but isn't -9999)
                DataRow row = dataSet[i];
                double alt = row[radiosondeData.AltitudeIndex];
                double theta = row[radiosondeData.RadiosondeThetaIndex];
                double o3mr = row[ozonesondeData.OzoneMixingRatioIndex];

                if (!double.IsNaN(alt) && !double.IsNaN(theta))
                {
                    // For a repeated altitude only the first row's value is kept. NaN altitudes or
                    // values are skipped per series, so theta and ozone can end up with different
                    // altitude sets.
                    if (!glaltThetaDict.ContainsKey(alt))
                        glaltThetaDict.Add(alt, theta);
                }

                if (!double.IsNaN(alt) && !double.IsNaN(o3mr))
                {
                    if (!glaltO3mrDict.ContainsKey(alt))
                        glaltO3mrDict.Add(alt, o3mr);
                }
            }

            var glaltThetaKeys = glaltThetaDict.Keys.ToList();
            var glaltThetaValues = glaltThetaDict.Values.ToList();
            // The linear interpolators need at least two points; the SortedDictionary hands the
            // keys back in ascending order.
            if (glaltThetaKeys == null || glaltThetaKeys.Count < 2 || glaltThetaValues == null || glaltThetaValues.Count < 2)
                throw new Exception("Not enoguh good theta or altitude data for laminae calculation");
            IInterpolation thetaInterp = Interpolate.Linear(glaltThetaKeys, glaltThetaValues);

            // altitude vs O3MR linear interpolator
            glaltThetaKeys = glaltO3mrDict.Keys.ToList();
            var glaltO3mrValues = glaltO3mrDict.Values.ToList();
            if (glaltThetaKeys == null || glaltThetaKeys.Count < 2 || glaltO3mrValues == null || glaltO3mrValues.Count < 2)
                throw new Exception("Not enoguh good o3mr or altitude data for laminae calculation");
            IInterpolation o3mrInterp = Interpolate.Linear(glaltThetaKeys, glaltO3mrValues);

            // set up uniform grid interpolation range
            highResGridThetaList = new List<double>();
            highResGridO3MRList = new List<double>();
            highResGridAltList = new List<double>();
            double gridMetre = uniformGrid;
            double gridKM = gridMetre / 1000;
            //don't include balloon launch underground, usually little to no data, set to ground level
            double launchAlt = Math.Round(radiosondeData.LaunchAltitude / gridKM, 0) * gridKM;
            double highestAltKM = radiosondeData.TurnAltitude; 
            double firstTropopauseAlt = double.NaN;
            if (radiosondeData.FirstTropopauseRowIndex >= 0)
                firstTropopauseAlt = dataSet[radiosondeData.FirstTropopauseRowIndex][radiosondeData.AltitudeIndex];
            int firstTropopauseIndex = -1;
            double secondTropopausePt = double.NaN;
            if (radiosondeData.SecondTropopauseRowIndex >= 0)
                secondTropopausePt = dataSet[radiosondeData.SecondTropopauseRowIndex][radiosondeData.AltitudeIndex];
            int secondTropopauseIndex = -1;

            double difference = double.MaxValue;
            double secondDifference = double.MaxValue;

            // Steps upward by gridKM while at or below TurnAltitude. Grid altitudes are in km,
            // while the window sizes stay in metres.
            for (double curAlt = launchAlt; curAlt <= radiosondeData.TurnAltitude; curAlt += gridKM)
            {
                highResGridThetaList.Add(thetaInterp.Interpolate(curAlt));
                highResGridO3MRList.Add(o3mrInterp.Interpolate(curAlt));
                highResGridAltList.Add(curAlt);

                if (!double.IsNaN(firstTropopauseAlt))
                {
                    double diff = Math.Abs(curAlt - firstTropopauseAlt);
                    // Each tropopause maps to the grid point nearest its row's altitude; the
                    // strict < keeps the lower of two equally near points.
                    if (diff < difference)
                    {
                        difference = diff; // this is only for figuring out which index the first tropopause is at
                        firstTropopauseIndex = highResGridAltList.Count() - 1; // subtract 1 because we already added it to the list
                    }
                }

                if (!double.IsNaN(secondTropopausePt))
                {
                    double diff = Math.Abs(curAlt - secondTropopausePt);
                    if (diff < secondDifference)
                    {
                        secondDifference = diff; // this is only for figuring out which index the second tropopause is at
                        secondTropopauseIndex = highResGridAltList.Count() - 1;
                    }
                }
            }
            // calculate problem with window size
            if (highResAvgWindow / gridMetre <= 1)
            {
                throw new Exception("Invalid high res avg window size");
            }
            // include weighted moving average
            if (firstTropopauseIndex > 0)
            {
                // Only a tropopause index above 0 selects the tropopause-aware average; 0 or −1
                // falls through to the boxcar. The window in points is (int)(highResAvgWindow /
                // gridMetre), so 1000 m on a 5 m grid gives 200.
                meanThetaList = MovingAverageWRTTropopauses(highResGridThetaList, (int)(highResAvgWindow / gridMetre), firstTropopauseIndex,
                    secondTropopauseIndex, gridKM);
                meanO3MRList = MovingAverageWRTTropopauses(highResGridO3MRList, (int)(highResAvgWindow / gridMetre), firstTropopauseIndex,
                    secondTropopauseIndex, gridKM);
            }
            else
            {
                // do boxcar moving average, as before
                meanThetaList = ExtraCalculations.MovingAverage(highResGridThetaList, (int)(highResAvgWindow / gridMetre));
                meanO3MRList = ExtraCalculations.MovingAverage(highResGridO3MRList, (int)(highResAvgWindow / gridMetre));

            }
            normPertThetaList = new List<double>();
            normPertO3MRList = new List<double>();
            for (int i = 0; i < meanThetaList.Count; i++)
            {
                double curMeanO3mr = meanO3MRList[i];
                double curMeanTheta = meanThetaList[i];
                // The ozone perturbation is relative to its local mean: a mixing ratio of 5.5
                // against a mean of 5.0 gives 0.1.
                double curPertO3mr = (highResGridO3MRList[i] - curMeanO3mr) / curMeanO3mr;
                normPertO3MRList.Add(curPertO3mr);
                double lapseRateMultiplier = 1;
                if (i > 0)
                {
                    double prevMeanO3mr = meanO3MRList[i - 1];
                    double prevMeanTheta = meanThetaList[i - 1];
                    double prevAlt = highResGridAltList[i - 1];
                    double curAlt = highResGridAltList[i];
                    // Scales the theta perturbation by the ratio of the relative vertical gradient
                    // of mean ozone to that of mean theta between this point and the one below;
                    // the altitude step cancels out of the ratio. The first point has no point
                    // below, so its multiplier stays 1.
                    lapseRateMultiplier = ((curMeanO3mr - prevMeanO3mr) / (curMeanO3mr * (curAlt - prevAlt))) / ((curMeanTheta - prevMeanTheta) / (curMeanTheta * (curAlt - prevAlt)));
                }
                normPertThetaList.Add((highResGridThetaList[i] - curMeanTheta) / curMeanTheta * lapseRateMultiplier);
            }
            // smooth out perturbations (normPertO3MR) and theta perturbations
            if (pertSmoothWindow / gridMetre > 1)
            {
                // Runs only when the smoothing window spans more than one grid point; otherwise
                // the perturbations stay unsmoothed.
                normPertThetaList = ExtraCalculations.MovingAverage(normPertThetaList, (int)(pertSmoothWindow / gridMetre));
                normPertO3MRList = ExtraCalculations.MovingAverage(normPertO3MRList, (int)(pertSmoothWindow / gridMetre));
            }
            correlationList = new List<double>();
            amplitudeAvgOfNormPertO3mrList = new List<double>();
            //calculate problem with window size
            if (corrAmpCalcWindow / gridMetre <= 1)
            {
                throw new Exception("Invalid corr amp calc window size");
            }

            List<double> tmpCorrNormPertThetaList = new List<double>();
            List<double> tmpCorrNormPertO3mrList = new List<double>();
            List<double> tmpAmpNormPertO3mrList = new List<double>();
            // The half window is truncated to whole points: 500 m on a 5 m grid gives 50, so the
            // inner loop takes j from i − 50 to i + 49 (100 points, fewer near either end). If the
            // window spans fewer than 2 points, the half window is 0 and every window is empty.
            int corrAmpHalfWindow = (int)(corrAmpCalcWindow / gridMetre / 2.0);
            for (int i = 0; i < normPertThetaList.Count; i++)
            {
                tmpCorrNormPertThetaList.Clear();
                tmpCorrNormPertO3mrList.Clear();
                tmpAmpNormPertO3mrList.Clear();
                for (int j = i - corrAmpHalfWindow; j < i + corrAmpHalfWindow; j++)
                {
                    if (j >= 0 && j < normPertThetaList.Count)
                    {
                        tmpCorrNormPertThetaList.Add(normPertThetaList[j]);
                        tmpCorrNormPertO3mrList.Add(normPertO3MRList[j]);
                        tmpAmpNormPertO3mrList.Add(Math.Abs(normPertO3MRList[j]));
                    }
                }
                double correlationValue = 0, amplitudeAverageValue = 0;
                // Both temporary lists receive the same points, so the two Count checks agree. An
                // empty window leaves correlation and amplitude at 0, which classifies as
                // RW_INSIG.
                if (tmpCorrNormPertO3mrList.Count > 0)
                    correlationValue = Correlation.Pearson(tmpCorrNormPertO3mrList, tmpCorrNormPertThetaList);
                if (tmpAmpNormPertO3mrList.Count > 0)
                    amplitudeAverageValue = tmpAmpNormPertO3mrList.Average();

                correlationList.Add(correlationValue);
                amplitudeAvgOfNormPertO3mrList.Add(amplitudeAverageValue);
            }
            waveTypeList = new List<WaveType>();
            double launchAltitudeKM = highResGridAltList[0];
            for (int i = 0; i < normPertO3MRList.Count; i++)
            {
                double normPertO3mr = normPertO3MRList[i];
                double meanO3mr = meanO3MRList[i];
                double altKm = highResGridAltList[i];
                double corrValue = correlationList[i];
                double ampValue = amplitudeAvgOfNormPertO3mrList[i];
                bool significant = false;
                // Significant means the mean absolute ozone perturbation exceeds 0.1, that is,
                // more than 10% of the local mean.
                if (ampValue > 0.1)
                    significant = true;

                WaveType waveType = WaveType.UNKNOWN;
                // A NaN correlation fails both comparisons and leaves UNKNOWN.
                if (corrValue >= .7)
                {
                    if (significant)
                        waveType = WaveType.GW_SIG;
                    else
                        waveType = WaveType.GW_INSIG;
                }
                else if (Math.Abs(corrValue) <= 0.3)
                {
                    if (significant)
                        waveType = WaveType.RW_SIG;
                    else
                        waveType = WaveType.RW_INSIG;
                }
                waveTypeList.Add(waveType);
            }

            // Reached only when every step above has succeeded, so failed runs never overwrite the
            // saved parameters.
            Settings.Default.laminaeUniformGrid = uniformGrid;
            Settings.Default.laminaeHighResAvgWindow = highResAvgWindow;
            Settings.Default.laminaePertSmoothWindow = pertSmoothWindow;
            Settings.Default.laminaeCorrAmpCalcWindow = corrAmpCalcWindow;
            Settings.Default.Save();

        }

        /// <summary>
        /// Computes the same centered average as the boxcar, but the window narrows toward the
        /// nearer tropopause grid index. It runs from startingWindowSize points at 2.5 km or more
        /// away down to 2 points at the tropopause, producing one average per input point.
        /// </summary>
        private List<double> MovingAverageWRTTropopauses(List<double> inputList, int startingWindowSize, 
            int firstTropopauseIndex, int secondTropopauseIndex, double gridKm)
        {
            // width is decreased by this index
            List<double> averageList = new List<double>();
            List<double> tmpList = new List<double>();

            // coefficient is the number of grid points in 2.5 km, which is 500 on a 5 m grid.
            double coefficient = 2.5 / gridKm; // increments window by smoothing every 2500m
            double startDecrement = 2; // start decreasing window at 2*increment
            for (int i = 0; i < inputList.Count; i++)
            {
                // windowSize will decrease as calculations get closer to tropopause
                int windowSize = startingWindowSize;
                if (firstTropopauseIndex >= 0) // ignore tropopauses if it didn't find them
                {
                    double tropopauseDifference = Math.Abs(i - firstTropopauseIndex);
                    // The window grows linearly with distance. With start 200 and coefficient 500,
                    // a point 250 steps (1.25 km) away gets (int)(250 × 198 / 500 + 2) = 101.
                    // Beyond 500 steps the cap restores 200.
                    windowSize = (int)(tropopauseDifference * (startingWindowSize - startDecrement) / coefficient + startDecrement);
                    if (windowSize > startingWindowSize)
                        windowSize = startingWindowSize;

                    // do the above again for the second tropopause if we have one
                    if (secondTropopauseIndex >= 0)
                    {
                        double difference = Math.Abs(i - secondTropopauseIndex);
                        // The second tropopause takes over only where it is strictly nearer than
                        // the first.
                        if (difference < tropopauseDifference)
                        {
                            // we're definitely closer to second tropopause
                            windowSize = (int)(difference * (startingWindowSize - startDecrement) / coefficient + startDecrement);
                            if (windowSize > startingWindowSize)
                                windowSize = startingWindowSize;
                        }
                    }
                }

                int halfWindow = windowSize / 2;

                tmpList.Clear();
                // Covers i − halfWindow up to i + halfWindow − 1, clipped to the list. An odd
                // window therefore loses a point (101 becomes 100), and points near either end
                // average fewer values.
                for (int j = i - halfWindow; j < i + halfWindow; j++)
                {
                    if (j >= 0 && j < inputList.Count)
                        tmpList.Add(inputList[j]);
                }
                averageList.Add(tmpList.Average());
            }

            // Guards the one-average-per-input contract that callers rely on when indexing
            // alongside the grid lists.
            if (averageList.Count != inputList.Count)
                throw new Exception("Size mismatch between result and input of moving average calculation");

            return averageList;
        }
    }

}
