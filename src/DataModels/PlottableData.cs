using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZedGraph;
using SkySonde_Processor.Messaging;
using Message = SkySonde_Processor.Messaging.Message;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// The base class contains the main data lists for plotting, as well as a settings struct that is the main mechanism for using the other class types.
    /// The plot data classes get their information from a dataset, including header data, and the settings struct has options for different plot display formats.
    /// </summary>
    public class PlottableData
    {

        /// <summary>
        /// Settings for the plot data, to influence how the contents of a plot control are displayed.
        /// </summary>
        public class SeriesSettings
        {

            /// <summary>
            /// The associated data set containing the x,y,flag data lists
            /// </summary>
            public DataSet DataSet { get; set; }

            /// <summary>
            /// Name displayed in the plot window - usually the parameter's name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// X axis parameter domain range bounds for plotting
            /// </summary>
            public SeriesRange XRange;

            /// <summary>
            /// Y axis parameter domain range bounds for plotting
            /// </summary>
            public SeriesRange YRange;

            /// <summary>
            /// X-parameter data series index in data rows
            /// </summary>
            public int XIndex { get; set; }

            /// <summary>
            /// Y-parameter data series index in data rows
            /// </summary>
            public int YIndex { get; set; }

            /// <summary>
            /// Which data set to display from a dataset that has both ascent and descent data.
            /// The indices for ascent are from LaunchIndex to TurnIndex, inclusive.
            /// The indices for descent are from TurnIndex to the end of the data.
            /// </summary>
            public AscentDescentType AscentDescentMode { get; set; }

            /// <summary>
            /// Color of the plot for ascent
            /// </summary>
            public Color AscentColor { get; set; }

            /// <summary>
            /// Color of the plot for descent
            /// </summary>
            public Color DescentColor { get; set; }

            /// <summary>
            /// Shape of the markers on the plot (triangle, circle, cross etc.)
            /// </summary>
            public SymbolType SymbolType { get; set; }

            /// <summary>
            /// Size of the plot markers
            /// </summary>
            public int SymbolSize { get; set; }

            /// <summary>
            /// Whether to show the connecting lines between markers or just the symbols joining the markers
            /// </summary>
            public bool LineVisible { get; set; }

            /// <summary>
            /// Type of dashing if the symbols are being joined with lines between markers
            /// </summary>
            public DashStyle LineDashStyle { get; set; }

            /// <summary>
            /// Width of the joining lines between markers
            /// </summary>
            public int LineSize { get; set; }

            /// <summary>
            /// Whether this data should be mapped to the X2 axis
            /// </summary>
            public bool IsX2Axis { get; set; }

            /// <summary>
            /// Whether this data should be mapped to the Y2 axis
            /// </summary>
            public bool IsY2Axis { get; set; }

            /// <summary>
            /// Whether we should show the plot markers for data points before LaunchIndex.
            /// </summary>
            public bool IncludePreflight { get; set; }

            /// <summary>
            /// Whether we should show the plot markers for data points flagged as bad from the flag type's ascent and descent lists.
            /// </summary>
            public bool BadDataVisible { get; set; }

            /// <summary>
            /// For the flagging controls to adjust the flags for this data.
            /// </summary>
            public DataRow.FlagType FlagType { get; set; }

            /// <summary>
            /// If true, show the "(A)" or "(D)" label in the axis labels, indicating which mission is shown for that axis.
            /// </summary>
            public bool UseAscentDescentLabels { get; set; }

            /// <summary>
            /// Constructor with two (x,y) indicies
            /// </summary>
            /// <param name="dataSet">The data</param>
            /// <param name="name">Name of the series to display</param>
            /// <param name="flagType">The flag state will be used as this type.</param>
            /// <param name="xIndex">X data index - also, check header field dict for transforms</param>
            /// <param name="yIndex">Y data index - also, check header field dict for transforms</param>
            public SeriesSettings(DataSet dataSet, string name, DataRow.FlagType flagType, int xIndex, int yIndex)
            {
                // FieldDefaults must run before the assignments below. If it ran after them, it
                // would reset DataSet to null and both indices to -1.
                FieldDefaults();
                this.DataSet = dataSet;
                Name = name;
                FlagType = flagType;
                XIndex = xIndex;
                YIndex = yIndex;
            }

            /// <summary>
            /// Constructor with two (x,y) indicies
            /// </summary>
            /// <param name="dataSet">The data</param>
            /// <param name="name">Name of the series to display</param>
            /// <param name="xIndex">X data index - also, check header field dict for transforms</param>
            /// <param name="yIndex">Y data index - also, check header field dict for transforms</param>
            public SeriesSettings(DataSet dataSet, string name, int xIndex, int yIndex)
            {
                // FieldDefaults runs first, so FlagType stays NONE when the header check below
                // fails.
                FieldDefaults();
                this.DataSet = dataSet;
                Name = name;
                // The flag type is taken from the header entry of the X index only. The Y index is
                // never consulted.
                if (dataSet.HeaderDict != null && dataSet.HeaderDict.Count > xIndex)
                    FlagType = dataSet.HeaderDict.GetHeaderFieldFlagType(xIndex);
                XIndex = xIndex;
                YIndex = yIndex;
            }

            /// <summary>
            /// Shallow copy creation - fast cloning - only one level deep
            /// </summary>
            /// <returns>They cloned object</returns>
            public SeriesSettings ShallowCopy()
            {
                // DataSet is shared with the copy, not duplicated. XRange and YRange are structs,
                // so the copy gets its own bounds.
                return (SeriesSettings)this.MemberwiseClone();
            }

            private void FieldDefaults()
            {
                this.DataSet = null; // The calling constructor should assign this
                this.Name = "";
                // A NaN bound means that side is unbounded. UpdateLists skips the range test for
                // any NaN bound.
                XRange.Min = double.NaN;
                XRange.Max = double.NaN;
                YRange.Min = double.NaN;
                YRange.Max = double.NaN;
                XIndex = -1;
                YIndex = -1;
                AscentDescentMode = AscentDescentType.BOTH;
                AscentColor = Color.Blue;
                DescentColor = Color.Green;
                SymbolType = SymbolType.Circle;
                SymbolSize = 3;
                LineVisible = true;
                LineDashStyle = DashStyle.Solid;
                LineSize = 3;
                IsX2Axis = false;
                IsY2Axis = false;
                IncludePreflight = false;
                BadDataVisible = true;
                FlagType = DataRow.FlagType.NONE;
                UseAscentDescentLabels = true;
            }

            /// <summary>
            /// A method callback when the flagging dialog is closed.
            /// </summary>
            /// <param name="flagType">The flag type data that was changed from a callback</param>
            public delegate void PostFlaggingCallbackDelegate(DataRow.FlagType flagType);

            /// <summary>
            /// Max and min values for a series
            /// </summary>
            public struct SeriesRange
            {
                /// <summary>
                /// SeriesRange is a value type, so XRange and YRange are fields rather than
                /// properties. Only a field lets code assign XRange.Min directly.
                /// </summary>
                public double Min;
                public double Max;
            }
        }

        /// <summary>
        /// The type of ascent or descent data to show
        /// </summary>
        public enum AscentDescentType
        {
            ASCENT, DESCENT, BOTH
        }

        protected SeriesSettings settings;

        public SeriesSettings Settings { get { return settings; } }

        public PointPairList GoodListAscent { get; private set; }

        public PointPairList BadListAscent { get; private set; }

        public PointPairList GoodListDescent { get; private set; }

        public PointPairList BadListDescent { get; private set; }


        /// <summary>
        /// Plot data for making plot graphs
        /// </summary>
        public PlottableData(SeriesSettings settings)
        {
            this.settings = settings;
            GoodListAscent = new PointPairList();
            BadListAscent = new PointPairList();
            GoodListDescent = new PointPairList();
            BadListDescent = new PointPairList();
            // The lists are built at once, so settings.DataSet must be set here. LaunchIndex must
            // also be non-negative unless IncludePreflight is true.
            UpdateLists();
        }


        public override string ToString()
        {
            if (settings == null) return "unitialized series settings";
            return settings.Name;
        }

        /// <summary>:
        /// Flag the data according to the supplied bounding box.
        /// </summary>
        /// <param name="xMin">Minimum X value - choose nan or double.min if there shouldn't be a lower x bound</param>
        /// <param name="xMax">Maximum X value - choose nan or double.max if there shouldn't be a upper x bound</param>
        /// <param name="yMin">Minimum Y value - choose nan or double.min if there shouldn't be a lower y bound</param>
        /// <param name="yMax">Maximum Y value - choose nan or double.max if there shouldn't be a upper y bound</param>
        /// <param name="good">True if the flag should be set to 'good'</param>
        /// <param name="flaggingRangeMode">What part of the ascent or descent data set we should consider to be within the bounding box
        /// BOTH = whole data set, ASCENT_ONLY = from index 0 to index TurnIndex, and DESCENT_ONLY = from TurnIndex to the end of the data
        /// </param>
        public virtual void FlagData(double xMin, double xMax, double yMin, double yMax, bool good, PlotControl.FlaggingRangeMode flaggingRangeMode)
        {
            // A zero-width or inverted box throws before any row is changed.
            if (xMin >= xMax || yMin >= yMax)
                throw new ArgumentException("Invalid selection range for flagging");
            DataSet dataSet = settings.DataSet;
            int indexFrom = 0;
            int indexTo = dataSet.Size();
            // ASCENT_ONLY covers rows 0 to TurnIndex inclusive, and DESCENT_ONLY starts after
            // TurnIndex. The turn row therefore belongs to ascent only. For example, with
            // TurnIndex 100, ascent is rows 0..100 and descent is rows 101 to Size()-1.
            if (flaggingRangeMode == PlotControl.FlaggingRangeMode.ASCENT_ONLY)
                indexTo = dataSet.TurnIndex + 1;
            else if (flaggingRangeMode == PlotControl.FlaggingRangeMode.DESCENT_ONLY)
                indexFrom = dataSet.TurnIndex + 1;
            for (int dataIndex = indexFrom; dataIndex < indexTo; dataIndex++)
            {
                DataRow thisRow = dataSet[dataIndex];
                double x = thisRow[settings.XIndex, false, true];
                double y = thisRow[settings.YIndex, false, true];
                // Both bounds are inclusive, so a point lying exactly on the box edge is flagged.
                if (!double.IsNaN(x) && (double.IsNaN(xMin) || x >= xMin) && (double.IsNaN(xMax) || x <= xMax))
                {
                    if (!double.IsNaN(y) && (double.IsNaN(yMin) || y >= yMin) && (double.IsNaN(yMax) || y <= yMax))
                        thisRow.SetFlag(settings.FlagType, good);
                }
            }
            // The message is sent even when no row fell inside the box.
            MessageHandler.Instance.SendMessage(new Message(MessageCategory.OPTIONS_MENU, "Flags Changed", false));
        }

        /// <summary>
        /// Rebuilds all four lists from scratch on every call. Points outside a set range are
        /// dropped, not clamped to the bound.
        /// </summary>
        public virtual void UpdateLists()
        {
            DataSet dataSet = settings.DataSet;
            GoodListAscent.Clear();
            BadListAscent.Clear();
            GoodListDescent.Clear();
            BadListDescent.Clear();
            int startIndex = 0;
            // Preflight rows before LaunchIndex are skipped by default. That needs a valid
            // LaunchIndex, hence the throw for a negative one.
            if (!settings.IncludePreflight)
            {
                if (dataSet.LaunchIndex < 0)
                    throw new Exception("Invalid launch index in dataset when trying to build plot data lists");
                startIndex = dataSet.LaunchIndex;
            }
            for (int dataIndex = startIndex; dataIndex < dataSet.Size(); dataIndex++)
            {
                DataRow thisRow = dataSet[dataIndex];
                double x = thisRow[settings.XIndex, false, true];
                double y = thisRow[settings.YIndex, false, true];

                // An out-of-range value becomes NaN so that the NaN check below drops the whole
                // point.
                if (!double.IsNaN(settings.XRange.Min) && x < settings.XRange.Min) x = double.NaN;
                if (!double.IsNaN(settings.XRange.Max) && x > settings.XRange.Max) x = double.NaN;
                if (!double.IsNaN(settings.YRange.Min) && y < settings.YRange.Min) y = double.NaN;
                if (!double.IsNaN(settings.YRange.Max) && y > settings.YRange.Max) y = double.NaN;

                if (!double.IsNaN(x) && !double.IsNaN(y))
                {
                    // This split matches FlagData: rows up to and including TurnIndex are ascent,
                    // and later rows are descent. A TurnIndex beyond the last row puts everything
                    // in ascent. A negative TurnIndex puts everything in descent.
                    if (dataIndex <= dataSet.TurnIndex)
                    {
                        // GetFlag returning true means good, so that row goes in the good list.
                        if (thisRow.GetFlag(settings.FlagType))
                            GoodListAscent.Add(x, y);
                        else
                            BadListAscent.Add(x, y);
                    }
                    if (dataIndex > dataSet.TurnIndex)
                    {
                        if (thisRow.GetFlag(settings.FlagType))
                            GoodListDescent.Add(x, y);
                        else
                            BadListDescent.Add(x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the turn to the row nearest the clicked point, measured as |dx| + |dy| in raw axis
        /// units. For example, a click at (10, 500) against a row at (12, 497) gives 2 + 3 = 5.
        /// Ties keep the earlier row. If no row has both values, TurnIndex is left unchanged.
        /// </summary>
        public void UpdateTurnIndex(double xValue, double yValue)
        {
            DataSet dataSet = settings.DataSet;
            int bestIndex = dataSet.TurnIndex;
            double bestTotal = Double.MaxValue;
            for (int i = dataSet.LaunchIndex; i < dataSet.Count; i++)
            {
                DataRow row = dataSet[i];
                if (!Double.IsNaN(row[settings.YIndex]) && !Double.IsNaN(row[settings.XIndex]))
                {
                    double yDiff = Math.Abs(row[settings.YIndex] - yValue);
                    double xDiff = Math.Abs(row[settings.XIndex] - xValue);
                    double totalAbsDiff = xDiff + yDiff;
                    if (totalAbsDiff < bestTotal)
                    {
                        bestTotal = totalAbsDiff;
                        bestIndex = i;
                    }
                }
            }
            // The plot lists are not rebuilt here, so UpdateLists must run before the new
            // ascent/descent split shows.
            dataSet.TurnIndex = bestIndex;
            MessageHandler.Instance.SendMessage(new Message(MessageCategory.OPTIONS_MENU, "Flags Changed", false));
        }
    }
}
