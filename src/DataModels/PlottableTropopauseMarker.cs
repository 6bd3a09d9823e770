using System;
using ZedGraph;
using SkySonde_Processor.Messaging;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// If the tropopause parameter is non-blank, it will be shown on the temperature plot
    /// </summary>
    public class PlottableTropopauseMarker : PlottableMarker
    {
        private RadiosondeData radiosondeData;                                      //!< The radiosonde data object has indices for the tropopauses
        private int xIndex;                                                         //!< Current plot configurations x/y axes
        private int yIndex;                                                         //!< Current plot configurations x/y axes

        private TropopauseType tropopauseType;                                          //!< Which tropopause to find in the dataset

        /// <summary>
        /// Tropopause enum type
        /// </summary>
        public enum TropopauseType { first, second };

        /// <summary>
        /// Construct the instance object
        /// </summary>
        /// <param name="radiosondeData">Not null</param>
        /// <param name="xIndex">Current plot axes</param>
        /// <param name="yIndex">Current plot axes</param>
        /// <param name="tropopauseType">Either the first or second tropopause type</param>
        /// <exception cref="Exception">If the requested tropopause type has an invalid index in the radiosonde data object</exception>
        public PlottableTropopauseMarker(RadiosondeData radiosondeData, int xIndex, int yIndex, TropopauseType tropopauseType)
        {
            // Only the index for the requested type is checked, and only here. A later change to
            // that index is not re-checked.
            if (tropopauseType == TropopauseType.first && radiosondeData.FirstTropopauseRowIndex < 0)
                throw new Exception("No first tropopause available to set plot marker");
            else if (tropopauseType == TropopauseType.second && radiosondeData.SecondTropopauseRowIndex < 0)
                throw new Exception("No second tropopause available to set plot marker");

            this.radiosondeData = radiosondeData;
            this.xIndex = xIndex;
            this.yIndex = yIndex;
            this.tropopauseType = tropopauseType;
        }

        public override void Update()
        {
            // The row is looked up on each call, so a changed tropopause index moves the marker.
            // The location is not created in the constructor, so InitializeFromLocation must be
            // called before Update.
            DataRow row = radiosondeData.DataSet[radiosondeData.FirstTropopauseRowIndex];
            if (tropopauseType == TropopauseType.second)
                row = radiosondeData.DataSet[radiosondeData.SecondTropopauseRowIndex];
            location.X = row[xIndex];
            location.Y = row[yIndex];
        }
    }
}
