/*
 * A Windows Forms control that wraps a ZedGraph pane to show PlottableData series as separate
 * ascent and descent curves for good and bad points, and lets the user flag points by dragging a
 * rectangle over them. A mouse press records the pixel start point. Mouse moves turn it and the
 * pointer into graph units to size a translucent selection box. The release converts both corners
 * and hands them to FlagDataInBox, which calls FlagData on the last series (or on every series),
 * then refreshes all point lists and markers. The order of plottableDataList matters: its last
 * entry is the default target for flagging and for the turn index, and
 * ReloadCurvesFromPlottableDataList rebuilds the whole CurveList from it. Key presses switch the
 * drag mode and flagging range, and Ctrl+Z replays the last box with the opposite flag; they only
 * arrive once MouseEnter has given the control focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ZedGraph;

using SkySonde_Processor.DataModels;

namespace SkySonde_Processor
{
    public partial class PlotControl : UserControl
    {
        /// <summary>
        /// SetDragMode tints the selection box only for FLAG_BAD and FLAG_GOOD. On mouse release,
        /// only FLAG_GOOD marks boxed points good; any other value flags them bad.
        /// </summary>
        public enum DragMode
        {
            ZOOM,
            FLAG_BAD,
            FLAG_GOOD
        }

        /// <summary>
        /// The current value goes unchanged into every PlottableData.FlagData call. It is chosen
        /// with the A, D and S keys or with SetFlaggingRangeMode.
        /// </summary>
        public enum FlaggingRangeMode
        {
            ASCENT_ONLY,
            DESCENT_ONLY,
            ASCENT_AND_DESCENT
        }

        /// <summary>
        /// SetFlaggingRangeMode calls this after storing the new mode, so a host can show which
        /// range the keys selected.
        /// </summary>
        public delegate void FlaggingRangeChangedDelegate(FlaggingRangeMode mode);

        /// <summary>
        /// Each entry owns one to four curves in the pane's CurveList, so the two collections must
        /// be rebuilt together. The last entry receives single-series flagging and Alt+Shift
        /// clicks.
        /// </summary>
        protected List<PlottableData> plottableDataList;
        /// <summary>
        /// Only the last entry is checked on an Alt-click, and only if it is a
        /// PlottableO3ExtrapMarker.
        /// </summary>
        protected List<PlottableMarker> plottableMarkerList;
        protected PlotControl.DragMode dragMode;

        /// <summary>
        /// A single box is reused for every drag and must stay in GraphObjList to be drawn; for
        /// this reason ClearPlot adds it back after clearing that list.
        /// </summary>
        protected BoxObj selectionBox = new BoxObj();

        /// <summary>
        /// Set on press and cleared on release; MouseMove only resizes the box while it is true.
        /// </summary>
        protected bool mouseDown = false;
        /// <summary>
        /// Pixel positions of the press and the release. If the two are equal the gesture counts as
        /// a click for the Alt shortcuts, not as a drag.
        /// </summary>
        protected Point mouseDownPoint = new Point();
        protected Point mouseUpPoint = new Point();

        /// <summary>
        /// Corners of the last flagged box in graph units. They stay NaN until the first drag that
        /// flags data, and UndoLatestFlagging returns false until then.
        /// </summary>
        protected double previousXDown = Double.NaN;
        protected double previousYDown = Double.NaN;
        protected double previousXUp = Double.NaN;
        protected double previousYUp = Double.NaN;

        protected FlaggingRangeMode flaggingRangeMode = FlaggingRangeMode.ASCENT_ONLY;

        public List<PlottableData> PlottableDataList
        {
            get { return plottableDataList; }
        }

        public List<PlottableMarker> PlottableMarkerList
        {
            get { return plottableMarkerList; }
        }

        /// <summary>
        /// True makes a drag flag every series; false flags only the last series added. ClearPlot
        /// sets it back to false.
        /// </summary>
        public bool FlagAllPlottableDataSeries { get; set; }
        /// <summary>
        /// Gates only the Alt-click marker move. The Alt+Shift turn-index click does not check it.
        /// </summary>
        public bool MarkerClickable { get; set; }
        /// <summary>
        /// Read when SetXAxisType and the other Set*AxisType methods run. Changing it later does
        /// not reformat an axis that is already of Date type.
        /// </summary>
        public string DateAxisFormat { get; set; }

        public FlaggingRangeChangedDelegate FlaggingRangeChangedCallback { get; set; }

        private bool showGridMajor = false;
        private bool showGridMinor = false;

        /// <summary>
        /// InitializeComponent must run first because every later step uses zedGraphControl1. Drag
        /// mode is set through SetDragMode so that the box also gets its red tint.
        /// </summary>
        public PlotControl()
        {
            InitializeComponent();

            FlaggingRangeChangedCallback = null;

            FlagAllPlottableDataSeries = false;

            MarkerClickable = true;

            plottableDataList = new List<PlottableData>();
            plottableMarkerList = new List<PlottableMarker>();

            // The box is hidden until a left-button drag moves over the plot.
            selectionBox.Border.Style = DashStyle.Dash;
            selectionBox.IsVisible = false;

            zedGraphControl1.GraphPane.GraphObjList.Add(selectionBox);

            // Turning off IsOpposite on all four axes keeps each axis's tics from being repeated
            // on the opposite edge of the chart frame.
            zedGraphControl1.GraphPane.XAxis.MinorTic.IsOpposite = false;
            zedGraphControl1.GraphPane.XAxis.MajorTic.IsOpposite = false;

            zedGraphControl1.GraphPane.X2Axis.MinorTic.IsOpposite = false;
            zedGraphControl1.GraphPane.X2Axis.MajorTic.IsOpposite = false;

            zedGraphControl1.GraphPane.YAxis.MinorTic.IsOpposite = false;
            zedGraphControl1.GraphPane.YAxis.MajorTic.IsOpposite = false;

            zedGraphControl1.GraphPane.Y2Axis.MinorTic.IsOpposite = false;
            zedGraphControl1.GraphPane.Y2Axis.MajorTic.IsOpposite = false;

            //Set the legend not visible initially
            SetLegendSize(10.0f);
            SetLegendVisible(false);

            DateAxisFormat = "yyyy-MM-dd";

            this.SetDragMode(DragMode.FLAG_BAD);

            return;
        }

        /// <summary>
        /// Uses purple as the default arrow colour.
        /// </summary>
        public void AddPlottableMarker(PlottableMarker plottableMarker)
        {
            AddPlottableMarker(plottableMarker, Color.Purple);

            return;
        }

        /// <summary>
        /// The arrow is created here, but its real position comes from the marker. The marker is
        /// bound to the arrow's Location, the arrow is added to the pane so it is drawn, Update
        /// places it, and the marker joins plottableMarkerList so that UpdateMarkers and box
        /// flagging move it again later.
        /// </summary>
        public void AddPlottableMarker(PlottableMarker plottableMarker, Color color)
        {
            ArrowObj arrowObj = new ArrowObj(
                color,  //color
                18.0f,  //arrow head width (pixels)
                0.0, //points to x
                0.001, //points to y
                0.0,  //left side of arrow tail x
                0.0);

            // This binding has to happen before the first Update call below.
            plottableMarker.InitializeFromLocation(arrowObj.Location); //Needed for proper handling by PlottableMarker for of arrowObj.Location's delayed initialization

            arrowObj.IsVisible = true;

            zedGraphControl1.GraphPane.GraphObjList.Add(arrowObj);

            plottableMarker.Update();

            plottableMarkerList.Add(plottableMarker);

            return;
        }
        
        /// <summary>
        /// Same as the full overload, with symbolFilled set to true.
        /// </summary>
        protected void AddAndSetupLineItemCurveFromPlottableData(LineItem curve, PlottableData plottableData, Color color, bool visibleInLegend, bool isGoodData)
        {
            AddAndSetupLineItemCurveFromPlottableData(curve, plottableData, color, true, visibleInLegend, isGoodData);

            return;
        }

        /// <summary>
        /// Every curve is inserted at index 0. As a result, the curve added last sits first in
        /// CurveList.
        /// </summary>
        protected void AddAndSetupLineItemCurveFromPlottableData(LineItem curve, PlottableData plottableData, Color color, bool symbolFilled, bool visibleInLegend, bool isGoodData)
        {
            zedGraphControl1.GraphPane.CurveList.Insert(0, curve);

            // Good curves are filled only when they have points. Bad curves pass false, so no fill
            // is set here.
            if (symbolFilled)
                curve.Symbol.Fill = new Fill(color);

            curve.Symbol.Size = (float)plottableData.Settings.SymbolSize;

            curve.Line.IsVisible = (isGoodData ? plottableData.Settings.LineVisible : false); //for the sets of bad data, overridet to false - bad data isn't plotted connected by lines
            curve.Line.Style = plottableData.Settings.LineDashStyle;
            curve.Line.Width = (float)plottableData.Settings.LineSize;
            curve.Line.Color = color;

            // AddPlottableData turns on the X2 or Y2 axis when a series asks for it.
            curve.IsX2Axis = plottableData.Settings.IsX2Axis;
            curve.IsY2Axis = plottableData.Settings.IsY2Axis;

            curve.Label.IsVisible = visibleInLegend;

            return;
        }

        /// <summary>
        /// Builds the curves for one series from AscentDescentMode and BadDataVisible. BOTH with
        /// bad data visible gives four curves; ASCENT without bad data gives one. Descent curves
        /// are inserted before ascent curves, each at index 0, so BOTH ends with the order ascent
        /// bad, ascent good, descent bad, descent good at the front of CurveList. The series is
        /// appended last, which makes it the flagging target.
        /// </summary>
        public void AddPlottableData(PlottableData plottableData)
        {
            PlottableData.AscentDescentType ascentDescentMode = plottableData.Settings.AscentDescentMode;

            // Bad points use these fixed colours whatever the series settings say. Only the good
            // curves take AscentColor or DescentColor.
            Color ascentBadColor = Color.Black;
            Color descentBadColor = Color.Gray;

            if (ascentDescentMode == PlottableData.AscentDescentType.BOTH ||
                ascentDescentMode == PlottableData.AscentDescentType.DESCENT)
            {
                // With UseAscentDescentLabels a series named "X" shows as "X Descent". Without it,
                // the plain name is used for both the good and the bad curves.
                string nameDescent = plottableData.Settings.Name + (plottableData.Settings.UseAscentDescentLabels ? " Descent" : "");
                LineItem descentCurve = new LineItem(nameDescent, plottableData.GoodListDescent, plottableData.Settings.DescentColor, plottableData.Settings.SymbolType);

                // The good curve appears in the legend and is filled only if GoodListDescent holds
                // points.
                AddAndSetupLineItemCurveFromPlottableData(descentCurve, plottableData, plottableData.Settings.DescentColor, (plottableData.GoodListDescent.Count > 0), true);

                if (plottableData.Settings.BadDataVisible)
                {
                    string nameDescentFlag = plottableData.Settings.Name + (plottableData.Settings.UseAscentDescentLabels ? " Descent Bad" : "");
                    descentCurve = new LineItem(nameDescentFlag, plottableData.BadListDescent, descentBadColor, plottableData.Settings.SymbolType);

                    descentCurve.Line.IsVisible = false;

                    // Passing isGoodData false keeps the bad points as unconnected symbols; they
                    // are also left out of the legend and not filled.
                    AddAndSetupLineItemCurveFromPlottableData(descentCurve, plottableData, descentBadColor, false, false);
                }
            }

            if (ascentDescentMode == PlottableData.AscentDescentType.BOTH ||
                ascentDescentMode == PlottableData.AscentDescentType.ASCENT)
            {
                string nameAscent = plottableData.Settings.Name + (plottableData.Settings.UseAscentDescentLabels ? " Ascent" : "");
                LineItem ascentCurve = new LineItem(nameAscent, plottableData.GoodListAscent, plottableData.Settings.AscentColor, plottableData.Settings.SymbolType);

                AddAndSetupLineItemCurveFromPlottableData(ascentCurve, plottableData, plottableData.Settings.AscentColor, (plottableData.GoodListAscent.Count > 0), true);

                if (plottableData.Settings.BadDataVisible)
                {
                    string nameAscentFlag = plottableData.Settings.Name + (plottableData.Settings.UseAscentDescentLabels ? " Ascent Bad" : "");
                    ascentCurve = new LineItem(nameAscentFlag, plottableData.BadListAscent, ascentBadColor, plottableData.Settings.SymbolType);

                    ascentCurve.Line.IsVisible = false;

                    AddAndSetupLineItemCurveFromPlottableData(ascentCurve, plottableData, ascentBadColor, false, false);
                }
            }

            plottableDataList.Add(plottableData);

            // Secondary axes are only switched on here, never off. ClearPlot hides them again.
            if (plottableData.Settings.IsX2Axis)
            {
                SetX2Visible(true);
            }

            if (plottableData.Settings.IsY2Axis)
            {
                SetY2Visible(true);
            }

            // Rescales the axes so the new points fall inside the visible range.
            zedGraphControl1.AxisChange();

            return;
        }

        /// <summary>
        /// A series can own one to four curves, so the method does not look for them one by one. It
        /// drops the series and rebuilds every curve. An out-of-range index throws from RemoveAt.
        /// </summary>
        public void RemovePlottableData(int index)
        {
            plottableDataList.RemoveAt(index);

            ReloadCurvesFromPlottableDataList();

            return;
        }

        /// <summary>
        /// Markers, drawn lines and the selection box live in GraphObjList and are not affected.
        /// </summary>
        public void ReloadCurvesFromPlottableDataList()
        {
            //Clears all curves
            zedGraphControl1.GraphPane.CurveList.Clear();

            // A copy is needed because AddPlottableData appends back into plottableDataList.
            // Looping over that same list while adding would fail. Keeping the order means the
            // last series stays the flagging target.
            List<PlottableData> plottableDataTempList = new List<PlottableData>(plottableDataList);
            plottableDataList.Clear();

            //Creates curves for each plottableData
            foreach (PlottableData plottableData in plottableDataTempList)
                AddPlottableData(plottableData);

            return;
        }

        /// <summary>
        /// Applies to the primary X and Y axes only, with a 7-on, 2-off dash pattern.
        /// </summary>
        public bool ShowGridMajor
        {
            get
            {
                return showGridMajor;
            }
            set
            {
                showGridMajor = value;

                zedGraphControl1.GraphPane.XAxis.MajorGrid.DashOn = 7.0f;
                zedGraphControl1.GraphPane.XAxis.MajorGrid.DashOff = 2.0f;
                zedGraphControl1.GraphPane.YAxis.MajorGrid.DashOn = 7.0f;
                zedGraphControl1.GraphPane.YAxis.MajorGrid.DashOff = 2.0f;

                zedGraphControl1.GraphPane.XAxis.MajorGrid.IsVisible = showGridMajor;
                zedGraphControl1.GraphPane.YAxis.MajorGrid.IsVisible = showGridMajor;

                return;
            }
        }

        /// <summary>
        /// Applies to the primary X and Y axes only, with a 3-on, 3-off dash pattern.
        /// </summary>
        public bool ShowGridMinor
        {
            get
            {
                return showGridMinor;
            }
            set
            {
                showGridMinor = value;

                zedGraphControl1.GraphPane.XAxis.MinorGrid.DashOn = 3.0f;
                zedGraphControl1.GraphPane.XAxis.MinorGrid.DashOff = 3.0f;
                zedGraphControl1.GraphPane.YAxis.MinorGrid.DashOn = 3.0f;
                zedGraphControl1.GraphPane.YAxis.MinorGrid.DashOff = 3.0f;

                zedGraphControl1.GraphPane.XAxis.MinorGrid.IsVisible = showGridMinor;
                zedGraphControl1.GraphPane.YAxis.MinorGrid.IsVisible = showGridMinor;

                return;
            }
        }

        /// <summary>
        /// Reads and writes the same title text that SetTitle and SetGraphWarningText change.
        /// </summary>
        public String PlotTitle
        {
            get { return zedGraphControl1.GraphPane.Title.Text; }
            set { zedGraphControl1.GraphPane.Title.Text = value; }
        }

        public String XTitle
        {
            get { return zedGraphControl1.GraphPane.XAxis.Title.Text; }
            set { zedGraphControl1.GraphPane.XAxis.Title.Text = value; }
        }

        public String X2Title
        {
            get { return zedGraphControl1.GraphPane.X2Axis.Title.Text; }
            set { zedGraphControl1.GraphPane.X2Axis.Title.Text = value; }
        }

        public String YTitle
        {
            get { return zedGraphControl1.GraphPane.YAxis.Title.Text; }
            set { zedGraphControl1.GraphPane.YAxis.Title.Text = value; }
        }

        public String Y2Title
        {
            get { return zedGraphControl1.GraphPane.Y2Axis.Title.Text; }
            set { zedGraphControl1.GraphPane.Y2Axis.Title.Text = value; }
        }

        /// <summary>
        /// Unlike SetXAxisType, this setter leaves Scale.Format unchanged, so DateAxisFormat is not
        /// applied.
        /// </summary>
        public AxisType XType
        {
            get { return zedGraphControl1.GraphPane.XAxis.Type; }
            set { zedGraphControl1.GraphPane.XAxis.Type = value; }
        }

        public AxisType X2Type
        {
            get { return zedGraphControl1.GraphPane.X2Axis.Type; }
            set { zedGraphControl1.GraphPane.X2Axis.Type = value; }
        }

        public AxisType YType
        {
            get { return zedGraphControl1.GraphPane.YAxis.Type; }
            set { zedGraphControl1.GraphPane.YAxis.Type = value; }
        }

        public AxisType Y2Type
        {
            get { return zedGraphControl1.GraphPane.Y2Axis.Type; }
            set { zedGraphControl1.GraphPane.Y2Axis.Type = value; }
        }

        public bool XAxisReverse
        {
            get { return zedGraphControl1.GraphPane.XAxis.Scale.IsReverse; }
            set { zedGraphControl1.GraphPane.XAxis.Scale.IsReverse = value; }
        }

        public bool X2AxisReverse
        {
            get { return zedGraphControl1.GraphPane.X2Axis.Scale.IsReverse; }
            set { zedGraphControl1.GraphPane.X2Axis.Scale.IsReverse = value; }
        }

        public bool YAxisReverse
        {
            get { return zedGraphControl1.GraphPane.YAxis.Scale.IsReverse; }
            set { zedGraphControl1.GraphPane.YAxis.Scale.IsReverse = value; }
        }

        public bool Y2AxisReverse
        {
            get { return zedGraphControl1.GraphPane.Y2Axis.Scale.IsReverse; }
            set { zedGraphControl1.GraphPane.Y2Axis.Scale.IsReverse = value; }
        }

        public bool X2AxisVisible
        {
            get { return zedGraphControl1.GraphPane.X2Axis.IsVisible; }
            set { zedGraphControl1.GraphPane.X2Axis.IsVisible = value; }
        }

        public bool Y2AxisVisible
        {
            get { return zedGraphControl1.GraphPane.Y2Axis.IsVisible; }
            set { zedGraphControl1.GraphPane.Y2Axis.IsVisible = value; }
        }

        /// <summary>
        /// Clearing GraphObjList removes the marker arrows, any drawn lines and the selection box,
        /// so the box is added back at once. Axes return to visible-off, linear, unreversed and
        /// untitled, with autoscaling on. Drag mode, flagging range, grid settings and the stored
        /// undo box are left as they are.
        /// </summary>
        public void ClearPlot()
        {
            //Clears curves
            ClearPlotCurves();
            
            //Clears markers
            zedGraphControl1.GraphPane.GraphObjList.Clear();
            plottableMarkerList.Clear();
            zedGraphControl1.GraphPane.GraphObjList.Add(selectionBox);

            //Clears axis properties
            this.SetX2Visible(false);
            this.SetY2Visible(false);

            this.SetXAxisLog(false);
            this.SetX2AxisLog(false);
            this.SetYAxisLog(false);
            this.SetY2AxisLog(false);

            this.SetXAxisReverse(false);
            this.SetX2AxisReverse(false);
            this.SetYAxisReverse(false);
            this.SetY2AxisReverse(false);

            this.SetXAxisType(AxisType.Linear);
            this.SetX2AxisType(AxisType.Linear);
            this.SetYAxisType(AxisType.Linear);
            this.SetY2AxisType(AxisType.Linear);

            this.SetTitle("");
            this.SetXTitle("");
            this.SetX2Title("");
            this.SetYTitle("");
            this.SetY2Title("");

            this.SetLegendVisible(false);
            
            this.SetAutoScale(true);

            this.FlagAllPlottableDataSeries = false;

            return;
        }

        /// <summary>
        /// The line runs from the primary Y axis Min to Max as they stand at call time. It does not
        /// follow later rescaling, so call it after the axes have been scaled. Different x1 and x2
        /// values give a slanted line.
        /// </summary>
        public void DrawVerticalLine(double x1, double x2, Color color, float width, DashStyle dashStyle)
        {
            double yMin = zedGraphControl1.GraphPane.YAxis.Scale.Min;
            double yMax = zedGraphControl1.GraphPane.YAxis.Scale.Max;

            LineObj lineObj = new LineObj(color, x1, yMin, x2, yMax);
            lineObj.Line.Width = width;
            lineObj.Line.Style = dashStyle;

            zedGraphControl1.GraphPane.GraphObjList.Add(lineObj);

            return;
        }

        /// <summary>
        /// The line spans the primary X axis Min to Max at call time. It stays in GraphObjList
        /// until ClearPlot.
        /// </summary>
        public void DrawHorizontalLine(double y1, double y2, Color color, float width, DashStyle dashStyle)
        {
            double xMin = zedGraphControl1.GraphPane.XAxis.Scale.Min;
            double xMax = zedGraphControl1.GraphPane.XAxis.Scale.Max;

            LineObj lineObj = new LineObj(color, xMin, y1, xMax, y2);
            lineObj.Line.Width = width;
            lineObj.Line.Style = dashStyle;

            zedGraphControl1.GraphPane.GraphObjList.Add(lineObj);

            return;
        }

        /// <summary>
        /// Widens the X range to be symmetric about zero using the larger magnitude. For example,
        /// Min -3 and Max 5 become -5 to 5, and Min -8 and Max 2 become -8 to 8.
        /// </summary>
        public void SetXScaleSymmetricMax()
        {
            double scaleMaxAbs = Math.Abs(zedGraphControl1.GraphPane.XAxis.Scale.Max);
            double scaleMinAbs = Math.Abs(zedGraphControl1.GraphPane.XAxis.Scale.Min);

            double largerMagnitude = 0;
            if (scaleMaxAbs > scaleMinAbs)
                largerMagnitude = scaleMaxAbs;
            else
                largerMagnitude = scaleMinAbs;

            zedGraphControl1.GraphPane.XAxis.Scale.Min = -(largerMagnitude);
            zedGraphControl1.GraphPane.XAxis.Scale.Max = largerMagnitude;

            return;
        }

        public bool GetLegendVisible()
        {
            return zedGraphControl1.GraphPane.Legend.IsVisible;
        }

        public void SetLegendVisible(bool visible)
        {
            zedGraphControl1.GraphPane.Legend.IsVisible = visible;

            return;
        }

        public void SetLegendPosition(LegendPos legendPos)
        {
            zedGraphControl1.GraphPane.Legend.Position = legendPos;

            return;
        }

        public void SetLegendSize(float size)
        {
            zedGraphControl1.GraphPane.Legend.FontSpec.Size = size;

            return;
        }

        public void SetXAxisReverse(bool reverse)
        {
            zedGraphControl1.GraphPane.XAxis.Scale.IsReverse = reverse;

            return;
        }

        public void SetX2AxisReverse(bool reverse)
        {
            zedGraphControl1.GraphPane.X2Axis.Scale.IsReverse = reverse;

            return;
        }

        public void SetYAxisReverse(bool reverse)
        {
            zedGraphControl1.GraphPane.YAxis.Scale.IsReverse = reverse;

            return;
        }

        public void SetY2AxisReverse(bool reverse)
        {
            zedGraphControl1.GraphPane.Y2Axis.Scale.IsReverse = reverse;

            return;
        }

        /// <summary>
        /// Auto scaling is turned off first so a later AxisChange keeps these bounds.
        /// SetAutoScale(true) gives control back to ZedGraph.
        /// </summary>
        public void SetXAxisScale(double xMin, double xMax)
        {
            zedGraphControl1.GraphPane.XAxis.Scale.MinAuto = false;
            zedGraphControl1.GraphPane.XAxis.Scale.MaxAuto = false;
            zedGraphControl1.GraphPane.XAxis.Scale.Min = xMin;
            zedGraphControl1.GraphPane.XAxis.Scale.Max = xMax;

            return;
        }

        public void SetX2AxisScale(double xMin, double xMax)
        {
            zedGraphControl1.GraphPane.X2Axis.Scale.MinAuto = false;
            zedGraphControl1.GraphPane.X2Axis.Scale.MaxAuto = false;
            zedGraphControl1.GraphPane.X2Axis.Scale.Min = xMin;
            zedGraphControl1.GraphPane.X2Axis.Scale.Max = xMax;

            return;
        }

        public void SetYAxisScale(double yMin, double yMax)
        {
            zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = false;
            zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = false;
            zedGraphControl1.GraphPane.YAxis.Scale.Min = yMin;
            zedGraphControl1.GraphPane.YAxis.Scale.Max = yMax;

            return;
        }

        public void SetY2AxisScale(double yMin, double yMax)
        {
            zedGraphControl1.GraphPane.Y2Axis.Scale.MinAuto = false;
            zedGraphControl1.GraphPane.Y2Axis.Scale.MaxAuto = false;
            zedGraphControl1.GraphPane.Y2Axis.Scale.Min = yMin;
            zedGraphControl1.GraphPane.Y2Axis.Scale.Max = yMax;

            return;
        }

        /// <summary>
        /// A Date axis takes DateAxisFormat as it is at this moment. Any other type resets the
        /// format.
        /// </summary>
        public void SetXAxisType(AxisType axisType)
        {
            zedGraphControl1.GraphPane.XAxis.Type = axisType;

            //Assumes that YYYY-MM-DD format is wanted if graph type is date
            if (axisType == AxisType.Date)
                zedGraphControl1.GraphPane.XAxis.Scale.Format = DateAxisFormat;
            else
                zedGraphControl1.GraphPane.XAxis.Scale.Format = "";

            return;
        }

        public void SetYAxisType(AxisType axisType)
        {
            zedGraphControl1.GraphPane.YAxis.Type = axisType;

            //Assumes that YYYY-MM-DD format is wanted if graph type is date
            if (axisType == AxisType.Date)
                zedGraphControl1.GraphPane.YAxis.Scale.Format = DateAxisFormat;
            else
                zedGraphControl1.GraphPane.YAxis.Scale.Format = "";

            return;
        }

        public void SetX2AxisType(AxisType axisType)
        {
            zedGraphControl1.GraphPane.X2Axis.Type = axisType;

            //Assumes that YYYY-MM-DD format is wanted if graph type is date
            if (axisType == AxisType.Date)
                zedGraphControl1.GraphPane.X2Axis.Scale.Format = DateAxisFormat;
            else
                zedGraphControl1.GraphPane.X2Axis.Scale.Format = "";

            return;
        }

        public void SetY2AxisType(AxisType axisType)
        {
            zedGraphControl1.GraphPane.Y2Axis.Type = axisType;

            //Assumes that YYYY-MM-DD format is wanted if graph type is date
            if (axisType == AxisType.Date)
                zedGraphControl1.GraphPane.Y2Axis.Scale.Format = DateAxisFormat;
            else
                zedGraphControl1.GraphPane.Y2Axis.Scale.Format = "";

            return;
        }

        public void SetTitle(String title)
        {
            zedGraphControl1.GraphPane.Title.Text = title;

            return;
        }

        public void SetXTitle(String xAxisTitle)
        {
            zedGraphControl1.GraphPane.XAxis.Title.Text = xAxisTitle;

            return;
        }

        public void SetX2Title(String x2AxisTitle)
        {
            zedGraphControl1.GraphPane.X2Axis.Title.Text = x2AxisTitle;

            return;
        }

        public void SetYTitle(String yAxisTitle)
        {
            zedGraphControl1.GraphPane.YAxis.Title.Text = yAxisTitle;

            return;
        }

        public void SetY2Title(String y2AxisTitle)
        {
            zedGraphControl1.GraphPane.Y2Axis.Title.Text = y2AxisTitle;

            return;
        }

        /// <summary>
        /// Only the main, X and Y titles change; the X2 and Y2 titles are left alone.
        /// </summary>
        public void SetTitles(String title, String xAxisTitle, String yAxisTitle)
        {
            zedGraphControl1.GraphPane.Title.Text = title;
            zedGraphControl1.GraphPane.XAxis.Title.Text = xAxisTitle;
            zedGraphControl1.GraphPane.YAxis.Title.Text = yAxisTitle;

            return;
        }

        public void SetX2Visible(bool visible)
        {
            zedGraphControl1.GraphPane.X2Axis.IsVisible = visible;

            return;
        }

        public bool GetX2Visible()
        {
            return zedGraphControl1.GraphPane.X2Axis.IsVisible;
        }

        public void SetY2Visible(bool visible)
        {
            zedGraphControl1.GraphPane.Y2Axis.IsVisible = visible;

            return;
        }

        public bool GetY2Visible()
        {
            return zedGraphControl1.GraphPane.Y2Axis.IsVisible;
        }

        /// <summary>
        /// The fill alpha is 50 out of 255, so points under the box stay visible. Red gives
        /// ARGB(50, 255, 0, 0). ZOOM keeps whatever tint was set before.
        /// </summary>
        public void SetDragMode(DragMode dragMode)
        {
            this.dragMode = dragMode;

            if (dragMode == DragMode.FLAG_BAD)
            {
                Color color = Color.Red;
                selectionBox.Fill.Color = Color.FromArgb(50, color.R, color.G, color.B);
            }
            else if (dragMode == DragMode.FLAG_GOOD)
            {
                Color color = Color.Green;
                selectionBox.Fill.Color = Color.FromArgb(50, color.R, color.G, color.B);
            }
        }

        /// <summary>
        /// The callback runs on every call, even if the mode has not changed.
        /// </summary>
        public void SetFlaggingRangeMode(FlaggingRangeMode mode)
        {
            flaggingRangeMode = mode;

            if (FlaggingRangeChangedCallback != null)
                FlaggingRangeChangedCallback(mode);
        }

        /// <summary>
        /// Moves each marker to match the current data.
        /// </summary>
        public void UpdateMarkers()
        {
            foreach (PlottableMarker plottableMarker in plottableMarkerList)
                plottableMarker.Update();
        }

        /// <summary>
        /// Rebuilds each series' good and bad point lists so the curves show changed flags.
        /// </summary>
        public void UpdateCurves()
        {
            foreach (PlottableData plottableData in plottableDataList)
                plottableData.UpdateLists();
        }

        /// <summary>
        /// Unlike ClearPlot, leaves markers, drawn lines and axis settings in place.
        /// </summary>
        public void ClearPlotCurves()
        {
            //Clears all curves
            zedGraphControl1.GraphPane.CurveList.Clear();
            plottableDataList.Clear();
        }

        /// <summary>
        /// Passing false forces Linear, which replaces a Date or Text type on this axis.
        /// </summary>
        protected void SetXAxisLog(bool enable)
        {
            zedGraphControl1.GraphPane.XAxis.Type = (enable ? AxisType.Log : AxisType.Linear);
        }

        protected void SetX2AxisLog(bool enable)
        {
            zedGraphControl1.GraphPane.X2Axis.Type = (enable ? AxisType.Log : AxisType.Linear);
        }

        protected void SetYAxisLog(bool enable)
        {
            zedGraphControl1.GraphPane.YAxis.Type = (enable ? AxisType.Log : AxisType.Linear);
        }

        protected void SetY2AxisLog(bool enable)
        {
            zedGraphControl1.GraphPane.Y2Axis.Type = (enable ? AxisType.Log : AxisType.Linear);
        }

        /// <summary>
        /// Affects all four axes and takes effect at the next AxisChange.
        /// </summary>
        public void SetAutoScale(bool enabled)
        {
            zedGraphControl1.GraphPane.XAxis.Scale.MinAuto = enabled;
            zedGraphControl1.GraphPane.XAxis.Scale.MaxAuto = enabled;
            zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = enabled;
            zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = enabled;
            zedGraphControl1.GraphPane.X2Axis.Scale.MinAuto = enabled;
            zedGraphControl1.GraphPane.X2Axis.Scale.MaxAuto = enabled;
            zedGraphControl1.GraphPane.Y2Axis.Scale.MinAuto = enabled;
            zedGraphControl1.GraphPane.Y2Axis.Scale.MaxAuto = enabled;

            return;
        }

        /// <summary>
        /// Replays the last box with the opposite of the current drag mode: in FLAG_BAD it flags
        /// good, otherwise it flags bad. The current flagging range and FlagAllPlottableDataSeries
        /// are used. The stored corners are not cleared, so pressing Ctrl+Z again replays the same
        /// box.
        /// </summary>
        public bool UndoLatestFlagging()
        {
            if (!Double.IsNaN(previousXDown) && !Double.IsNaN(previousYDown) && !Double.IsNaN(previousXUp) && !Double.IsNaN(previousYUp))
            {
                bool flagGood = true;
                if (this.dragMode == DragMode.FLAG_GOOD)
                    flagGood = false;

                FlagDataInBox(previousXDown, previousYDown, previousXUp, previousYUp, flagGood);

                return true;
            }
            else
                return false;
        }

        public void AxisChangeAndRefresh()
        {
            zedGraphControl1.GraphPane.AxisChange();
            zedGraphControl1.Refresh();

            return;
        }

        public void AxisChange()
        {
            zedGraphControl1.GraphPane.AxisChange();
        }

        public void RefreshPlot()
        {
            zedGraphControl1.Refresh();

            return;
        }

        /// <summary>
        /// Overwrites the plot title, forces it visible and repaints at once.
        /// </summary>
        public void SetGraphWarningText(String text)
        {
            zedGraphControl1.GraphPane.Title.Text = text;
            zedGraphControl1.GraphPane.Title.IsVisible = true;
            zedGraphControl1.Refresh();

            return;
        }

        /// <summary>
        /// The box size is zeroed so a click with no movement cannot reuse the size from an earlier
        /// drag. Returning false lets ZedGraph carry on with its own handling of the press.
        /// </summary>
        private bool zedGraphControl1_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            mouseDown = true;
            mouseDownPoint = e.Location;
            selectionBox.Location.Width = 0;
            selectionBox.Location.Height = 0;

            return false;
        }

        /// <summary>
        /// Boxes with zero width or zero height are ignored. Otherwise the corners are put in
        /// order: a press at (10, 5) and release at (4, 9) give x from 4 to 10 and y from 5 to 9.
        /// All series and markers are refreshed even when only the last series was flagged.
        /// </summary>
        private void FlagDataInBox(double xDown, double yDown, double xUp, double yUp, bool flagGood)
        {
            if (Math.Abs(xDown - xUp) > 0 && Math.Abs(yDown - yUp) > 0)
            {
                if (FlagAllPlottableDataSeries)
                {
                    foreach (PlottableData plottableData in plottableDataList)
                    {
                        plottableData.FlagData(
                                Math.Min(xDown, xUp),
                                Math.Max(xDown, xUp),
                                Math.Min(yDown, yUp),
                                Math.Max(yDown, yUp),
                                flagGood,
                                flaggingRangeMode);
                    }
                }
                else if (plottableDataList.Count > 0)
                {
                    int lastIndex = (plottableDataList.Count - 1);

                    plottableDataList[lastIndex].FlagData(
                            Math.Min(xDown, xUp),
                            Math.Max(xDown, xUp),
                            Math.Min(yDown, yUp),
                            Math.Max(yDown, yUp),
                            flagGood,
                            flaggingRangeMode);
                }

                foreach (PlottableData plottableData in plottableDataList)
                {
                    plottableData.UpdateLists();
                }

                foreach (PlottableMarker plottableMarker in plottableMarkerList)
                {
                    plottableMarker.Update();
                }

                zedGraphControl1.Refresh();
            }

            return;
        }

        /// <summary>
        /// Checks three separate gestures in turn. Alt-click without Shift moves the last
        /// extrapolation marker. Alt+Shift click sets the turn index of the last series. A plain
        /// left drag flags the boxed points. A click is a release at exactly the pixel where the
        /// press happened.
        /// </summary>
        private bool zedGraphControl1_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            Keys keyModifierFlags = ModifierKeys;

            bool controlDown = (keyModifierFlags & Keys.Control) != 0;
            bool shiftDown = (keyModifierFlags & Keys.Shift) != 0;
            bool altDown = (keyModifierFlags & Keys.Alt) != 0;

            mouseDown = false;
            mouseUpPoint = e.Location;

            // The box is hidden on every release, whatever gesture follows.
            selectionBox.IsVisible = false;

            //Alt + click moves the extrapolation marker
            if (
                (MarkerClickable && mouseDownPoint.X == mouseUpPoint.X && mouseDownPoint.Y == mouseUpPoint.Y) &&
                altDown &&
                !shiftDown
            )
            {
                double x, y;

                zedGraphControl1.GraphPane.ReverseTransform(mouseDownPoint, out x, out y);

                // Nothing happens unless the last marker is a PlottableO3ExtrapMarker. Earlier
                // markers are never moved this way.
                if (plottableMarkerList.Count > 0 && plottableMarkerList[plottableMarkerList.Count - 1] is PlottableO3ExtrapMarker)
                {
                    ((PlottableO3ExtrapMarker)plottableMarkerList[plottableMarkerList.Count - 1]).UpdateLocation(x, y);

                    UpdateCurves();
                    RefreshPlot();
                }
            }

            //Alt + Shift + click sets the turn index
            if (
                (mouseDownPoint.X == mouseUpPoint.X && mouseDownPoint.Y == mouseUpPoint.Y) &&
                altDown &&
                shiftDown &&
                plottableDataList.Count > 0
            )
            {
                double x, y;

                zedGraphControl1.GraphPane.ReverseTransform(mouseDownPoint, out x, out y);

                // The clicked position, in primary axis units, goes to the last series added.
                plottableDataList[plottableDataList.Count - 1].UpdateTurnIndex(x, y);

                UpdateCurves();
                RefreshPlot();
            }

            // The box size comes from the last MouseMove. It stays zero when the pointer did not
            // move with the left button held, because MouseDown reset it. Any modifier held at
            // release also prevents flagging.
            if (
                !controlDown &&
                !shiftDown &&
                !altDown &&
                e.Button == MouseButtons.Left &&
                plottableDataList.Count > 0 &&
                selectionBox.Location.Width > 0 &&
                selectionBox.Location.Height > 0
                )
            {
                // Only FLAG_GOOD marks points good; every other mode flags them bad.
                bool flagGood = false;

                if (dragMode == DragMode.FLAG_GOOD)
                    flagGood = true;

                // Get the starting points of the selection box
                double x1, y1;
                // ReverseTransform with two outputs gives the point in primary X and Y axis units.
                zedGraphControl1.GraphPane.ReverseTransform(mouseDownPoint, out x1, out y1);

                // Get the ending points of the selection box
                double x2, y2;
                zedGraphControl1.GraphPane.ReverseTransform(mouseUpPoint, out x2, out y2);

                FlagDataInBox(x1, y1, x2, y2, flagGood);

                // Stored in graph units so that undo hits the same data region even after zooming
                // or panning.
                previousXDown = x1;
                previousYDown = y1;
                previousXUp = x2;
                previousYUp = y2;

                UpdateCurves();
                UpdateMarkers();
                RefreshPlot();
            }
            else
                zedGraphControl1.Refresh();

            // Returning false leaves ZedGraph's own release handling in place.
            return false;
        }

        /// <summary>
        /// The box spans from the press point to the pointer in graph units, and Location.Y is its
        /// top edge. A press at (2, 10) with the pointer at (5, 4) gives X 2, Y 10, width 3, height
        /// 6.
        /// </summary>
        private void zedGraphControl1_MouseMove(object sender, MouseEventArgs e)
        {
            Keys keyModifierFlags = ModifierKeys;

            bool controlDown = (keyModifierFlags & Keys.Control) != 0;
            bool shiftDown = (keyModifierFlags & Keys.Shift) != 0;
            bool altDown = (keyModifierFlags & Keys.Alt) != 0;

            // Any modifier hides the box. In the designer setup, Shift with the left button pans
            // and Alt with the left button zooms, so those drags show no flag box.
            if (controlDown || shiftDown || altDown)
                selectionBox.IsVisible = false;
            else if (mouseDown && e.Button == MouseButtons.Left)
            {
                double x1, y1;

                zedGraphControl1.GraphPane.ReverseTransform(mouseDownPoint, out x1, out y1);

                double x2, y2;

                zedGraphControl1.GraphPane.ReverseTransform(e.Location, out x2, out y2);

                double width = Math.Abs(x2 - x1);
                double height = Math.Abs(y2 - y1);

                selectionBox.Location.X = Math.Min(x1, x2);
                selectionBox.Location.Y = Math.Max(y1, y2);
                selectionBox.Location.Width = width;
                selectionBox.Location.Height = height;

                selectionBox.IsVisible = true;

                this.Refresh();
            }
        }

        /// <summary>
        /// The letter checks ignore modifiers, so Ctrl+D also switches to DESCENT_ONLY. Only Z
        /// requires Control.
        /// </summary>
        private void zedGraphControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Check if the 'B' key has been pressed
            if (e.KeyCode == Keys.B)
            {
                // Set the mode to flag bad
                SetDragMode(DragMode.FLAG_BAD);
            }
            else if (e.KeyCode == Keys.G)
            {
                // Set the mode to flag good
                SetDragMode(DragMode.FLAG_GOOD);
            }

            if (e.KeyCode == Keys.A)
                SetFlaggingRangeMode(FlaggingRangeMode.ASCENT_ONLY);
            else if (e.KeyCode == Keys.D)
                SetFlaggingRangeMode(FlaggingRangeMode.DESCENT_ONLY);
            else if (e.KeyCode == Keys.S)
                SetFlaggingRangeMode(FlaggingRangeMode.ASCENT_AND_DESCENT);

            Keys keyModifierFlags = ModifierKeys;

            bool controlDown = (keyModifierFlags & Keys.Control) != 0;

            if (controlDown && e.KeyCode == Keys.Z)
                UndoLatestFlagging();
        }

        /// <summary>
        /// Key shortcuts work only after the pointer has entered the plot and given it focus.
        /// </summary>
        private void zedGraphControl1_MouseEnter(object sender, EventArgs e)
        {
            //Forces focus for recognition of key input
            this.Focus();
        }
    }
}
