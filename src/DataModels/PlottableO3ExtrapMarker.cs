using System;
using System.Linq;
using ZedGraph;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// The location of the bottom of the extrapolation line will get updated, and the text element will use the extrapolation value.
    /// </summary>
    class PlottableO3ExtrapMarker : PlottableMarker
    {
        protected OzonesondeData ozonesondeData;                            //!< Required to detrmine the O3 extrapolation x/y locations

        protected int xIndex;                                                   //!< Indices of the current assigned axes
        protected int yIndex;                                                   //!< Indices of the current assigned axes

        public delegate void UpdateDelegate();                                  //!< Generic delegate type for the two below methods
        protected UpdateDelegate guiInfoClearDelegate = null;                   //!< Clear the ozone info line edits if this object is not null
        protected UpdateDelegate guiInfoUpdateDelegate = null;                  //!< Update the ozone info line edits if this object is not null

        /// <summary>
        /// Plot callbacks and events are packaged in this GUI element - nullable, if a valid object, then use the ozone total calculation
        /// parameters from the UI element for the total ozone calculations
        /// </summary>
        /// <param name="ozonesondeData"></param>
        public PlottableO3ExtrapMarker(OzonesondeData ozonesondeData, int xIndex, int yIndex,
            UpdateDelegate guiInfoClearDelegate, UpdateDelegate guiUpdateDelegate)
        {
            this.ozonesondeData = ozonesondeData;
            this.xIndex = xIndex;
            this.yIndex = yIndex;
            this.guiInfoClearDelegate = guiInfoClearDelegate;
            this.guiInfoUpdateDelegate = guiUpdateDelegate;
            this.location = new ZedGraph.Location();
        }

        /// <summary>
        /// Reads the current stop row on every call, so the marker follows any change to
        /// TotalOzoneStopRowIndex.
        /// </summary>
        public override void Update()
        {
            DataRow totalOzoneStopRow = ozonesondeData.DataSet[ozonesondeData.TotalOzoneStopRowIndex];
            location.X = totalOzoneStopRow[xIndex];
            location.Y = totalOzoneStopRow[yIndex];
        }

        /// <summary>
        /// Only Y picks the row, and X is checked only for NaN. Candidates are good-ozone rows
        /// before TurnIndex, with the turn row excluded. For example, a click at y 25 against rows
        /// at 24.6 and 25.5 picks 24.6. If no row qualifies, the stop index stays and the totals
        /// are still recalculated.
        /// </summary>
        public void UpdateLocation(double xValue, double yValue)
        {
            DataSet dataSet = ozonesondeData.DataSet;
            int bestIndex = ozonesondeData.TotalOzoneStopRowIndex;
            double bestTotal = Double.MaxValue;
            for (int i = 0; i < dataSet.TurnIndex; i++)
            {
                DataRow row = dataSet[i];
                if (!Double.IsNaN(row[yIndex]) && !Double.IsNaN(row[xIndex]) &&
                    row.GoodOzoneFlag)
                {
                    double yDiff = Math.Abs(row[yIndex] - yValue);
                    if (yDiff < bestTotal)
                    {
                        bestTotal = yDiff;
                        bestIndex = i;
                    }
                }
            }
            // The new stop index must be stored before CalculateOzoneFields so the totals use it.
            // The existing Oltmans settings are passed back unchanged.
            ozonesondeData.TotalOzoneStopRowIndex = bestIndex;
            ozonesondeData.CalculateOzoneFields(true, ozonesondeData.OltmansSolutionCorrectionApplied,
                ozonesondeData.OltmansTermA, ozonesondeData.OltmansTermB);

            // Moves the marker only after the recalculation, so it shows the stored stop row.
            Update();

            // Now update the Total Ozone Quantities
            if (guiInfoClearDelegate != null)
                guiInfoClearDelegate(); // object wants to be notified before a typical update so that the line edits may be cleared
            if (guiInfoUpdateDelegate != null)
                guiInfoUpdateDelegate();
        }
    }
}
