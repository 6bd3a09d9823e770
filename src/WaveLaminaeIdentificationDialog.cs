/*
 * Shows the wave laminae analysis for one radiosonde/ozonesonde pair in three ZedGraph panes: a
 * correlation pane and mean-versus-high-resolution panes for ozone mixing ratio and theta. The
 * constructor checks its inputs, loads four window sizes from saved settings into the spin boxes
 * and calls CalculateAndUpdate. That method clears every pane, reads the current spin-box values
 * and runs the WaveLaminaeCalculations object cached on ozonesondeData. It then plots the
 * resulting lists against the shared HighResGridAltList. The Recalculate button repeats the same
 * path, so the spin boxes are the only input that changes between runs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Properties;
using ZedGraph;

namespace SkySonde_Processor
{
    public partial class WaveLaminaeIdentificationDialog : Form
    {
        private DataSet dataSet;
        /// <summary>
        /// Kept so that each recalculation can build or rerun the calculation object without the
        /// caller passing the data again.
        /// </summary>
        private RadiosondeData radiosondeData;
        /// <summary>
        /// Owns the cached WaveLaminaeCalcs instance that every run of CalculateAndUpdate reads its
        /// plot lists from.
        /// </summary>
        private OzonesondeData ozonesondeData;

        public WaveLaminaeIdentificationDialog(RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            // Rejects null data or a negative ozone mixing ratio or theta index before any control
            // is created.
            if (ozonesondeData == null || radiosondeData == null || ozonesondeData.OzoneMixingRatioIndex < 0 || radiosondeData.RadiosondeThetaIndex < 0)
                throw new Exception("Invalid ozonesonde or radiosonde data for laminae calculation");

            // Must run before the settings are copied, because the spin boxes are only created
            // here.
            InitializeComponent();

            this.dataSet = radiosondeData.DataSet;
            this.radiosondeData = radiosondeData;
            this.ozonesondeData = ozonesondeData;

            // Each saved value must lie inside the designer's Minimum and Maximum for its spin box
            // (for example 1 to 1000 for the uniform grid), because assigning a NumericUpDown
            // Value outside that range throws.
            uniformGridNumericUpDown.Value = (decimal)Settings.Default.laminaeUniformGrid;
            highResAvgNumericUpDown.Value = (decimal)Settings.Default.laminaeHighResAvgWindow;
            pertSmoothNumericUpDown.Value = (decimal)Settings.Default.laminaePertSmoothWindow;
            corrAmpCalcNumericUpDown.Value = (decimal)Settings.Default.laminaeCorrAmpCalcWindow;

            // Populates all three panes before the dialog is first shown.
            CalculateAndUpdate();
        }

        private void CalculateAndUpdate()
        {
            // Clear zedgraphs
            zedGraphControlCorrelation.GraphPane.GraphObjList.Clear();
            // Both lists are cleared because each run adds new curves, lines and boxes; without
            // this, every Recalculate would stack duplicates on the old ones.
            zedGraphControlCorrelation.GraphPane.CurveList.Clear();
            zedGraphControlMeanO3MR.GraphPane.GraphObjList.Clear();
            zedGraphControlMeanO3MR.GraphPane.CurveList.Clear();
            zedGraphControlMeanTheta.GraphPane.GraphObjList.Clear();
            zedGraphControlMeanTheta.GraphPane.CurveList.Clear();

            double uniformGridSpacing = (double)uniformGridNumericUpDown.Value;
            double highResAvgWindowSize = (double)highResAvgNumericUpDown.Value;
            double pertSmoothWindowSize = (double)pertSmoothNumericUpDown.Value;
            double corrAmpCalcWindowSize = (double)corrAmpCalcNumericUpDown.Value;

            // Created lazily and stored on the ozonesonde data, so later runs reuse the same
            // object and only its inputs change.
            if (ozonesondeData.WaveLaminaeCalcs == null)
            {
                ozonesondeData.WaveLaminaeCalcs = new WaveLaminaeCalculations(radiosondeData, ozonesondeData);
            }

            // After this call the value lists read below are paired index by index with
            // HighResGridAltList. Altitude is passed as the Y array so each profile is drawn
            // vertically.
            ozonesondeData.WaveLaminaeCalcs.CalculateAndUpdate(uniformGridSpacing, highResAvgWindowSize, pertSmoothWindowSize,
                corrAmpCalcWindowSize);

            // Set up correlation gridlines
            PointPairList thetaPertNormPointPairList = new PointPairList(
                ozonesondeData.WaveLaminaeCalcs.NormPertThetaList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());
            PointPairList o3mrPertNormPointPairList = new PointPairList(
                ozonesondeData.WaveLaminaeCalcs.NormPertO3MRList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());
            PointPairList correlationPointPairList = new PointPairList(
                ozonesondeData.WaveLaminaeCalcs.CorrelationList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());

            // Fixed vertical reference lines at x = 0.7, -0.3 and 0.3, spanning 0 to 35, the same
            // range as the fixed Y scale set further down.
            LineObj trapezoidLine1 = new LineObj(Color.Black, 0.7, (float)0, 0.7, (float)35);
            trapezoidLine1.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDotDot;
            zedGraphControlCorrelation.GraphPane.GraphObjList.Add(trapezoidLine1);
            LineObj trapezoidLine2 = new LineObj(Color.Black, -0.3, (float)0, -0.3, (float)35);
            trapezoidLine2.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
            LineObj trapezoidLine3 = new LineObj(Color.Black, 0.3, (float)0, 0.3, (float)35);
            trapezoidLine3.Line.Style = System.Drawing.Drawing2D.DashStyle.DashDot;
            zedGraphControlCorrelation.GraphPane.GraphObjList.Add(trapezoidLine2);
            zedGraphControlCorrelation.GraphPane.GraphObjList.Add(trapezoidLine3);

            // Symbols are configured but hidden, so only the 2-pixel lines of the three curves
            // appear.
            LineItem correlationCurve = zedGraphControlCorrelation.GraphPane.AddCurve("5km correlation", correlationPointPairList, Color.Black);
            correlationCurve.Symbol.Type = SymbolType.Circle;
            correlationCurve.Symbol.Fill = new Fill(Color.Black);
            correlationCurve.Symbol.Size = 2;
            correlationCurve.Symbol.IsVisible = false;
            correlationCurve.Line.Width = 2;

            correlationCurve = zedGraphControlCorrelation.GraphPane.AddCurve("o3mr norm. pert.", o3mrPertNormPointPairList, Color.Green);
            correlationCurve.Symbol.Type = SymbolType.Circle;
            correlationCurve.Symbol.Fill = new Fill(Color.Green);
            correlationCurve.Symbol.Size = 2;
            correlationCurve.Symbol.IsVisible = false;
            correlationCurve.Line.Width = 2;

            correlationCurve = zedGraphControlCorrelation.GraphPane.AddCurve("theta norm. pert., scaled", thetaPertNormPointPairList, Color.Red);
            correlationCurve.Symbol.Type = SymbolType.Circle;
            correlationCurve.Symbol.Fill = new Fill(Color.Red);
            correlationCurve.Symbol.Size = 2;
            correlationCurve.Symbol.IsVisible = false;
            correlationCurve.Line.Width = 2;


            zedGraphControlCorrelation.GraphPane.XAxis.Title.Text = "Amplitude or Correlation";
            zedGraphControlCorrelation.GraphPane.YAxis.Title.Text = "Altitude [km]";
            zedGraphControlCorrelation.GraphPane.Title.IsVisible = false;
            zedGraphControlCorrelation.GraphPane.YAxis.Scale.Min = 0;
            zedGraphControlCorrelation.GraphPane.YAxis.Scale.Max = 35;
            // Computes the X scale from the curves; the wave boxes below read XAxis.Scale.Min and
            // Max, so this must come first.
            zedGraphControlCorrelation.AxisChange();

            // Add wave box
            WaveLaminaeCalculations.WaveType currentBoxWaveType = WaveLaminaeCalculations.WaveType.UNKNOWN;
            // Walks WaveTypeList in step with HighResGridAltList and closes a box each time the
            // type changes. The start altitude of the run currently open is held in
            // currentHighBoundAlt.
            double currentHighBoundAlt = ozonesondeData.WaveLaminaeCalcs.HighResGridAltList[0];
            for (int i = 0; i < ozonesondeData.WaveLaminaeCalcs.WaveTypeList.Count(); ++i)
            {
                WaveLaminaeCalculations.WaveType waveType = ozonesondeData.WaveLaminaeCalcs.WaveTypeList[i];
                double alt = ozonesondeData.WaveLaminaeCalcs.HighResGridAltList[i];

                // Points that continue the current run add nothing; only a change of type ends a
                // run.
                if (waveType == currentBoxWaveType)
                    continue;

                // The colour comes from the run that is ending, not from the new type. In each
                // FromArgb call the first argument is alpha: 120 for significant and 50 for
                // insignificant, red for GW and green for RW.
                Color waveTypeColor = Color.White;
                switch(currentBoxWaveType)
                {
                    case WaveLaminaeCalculations.WaveType.GW_SIG:
                        waveTypeColor = Color.FromArgb(120, 255, 0, 0);
                        break;
                    case WaveLaminaeCalculations.WaveType.GW_INSIG:
                        waveTypeColor = Color.FromArgb(50, 200, 0, 0);
                        break;
                    case WaveLaminaeCalculations.WaveType.RW_SIG:
                        waveTypeColor = Color.FromArgb(120, 0, 255, 0);
                        break;
                    case WaveLaminaeCalculations.WaveType.RW_INSIG:
                        waveTypeColor = Color.FromArgb(50, 0, 200, 0);
                        break;
                }

                // UNKNOWN runs get no box. Example: types UNKNOWN, GW_SIG, GW_SIG, RW_INSIG at
                // altitudes 1, 2, 3, 4 draw a single box from 2 to 4 with alpha 120 red.
                if (currentBoxWaveType != WaveLaminaeCalculations.WaveType.UNKNOWN)
                {
                    double boxBoundaryLeft = zedGraphControlCorrelation.GraphPane.XAxis.Scale.Min;
                    double boxBoundaryRight = zedGraphControlCorrelation.GraphPane.XAxis.Scale.Max;
                    double boxBoundaryBottom = currentHighBoundAlt;
                    double boxBoundaryTop = alt;
                    // A ZedGraph BoxObj is placed by its top-left corner, so Y is the upper
                    // altitude and the height is top minus bottom. Each box spans the full current
                    // X range.
                    BoxObj boundBox = new BoxObj(boxBoundaryLeft, boxBoundaryTop, boxBoundaryRight - boxBoundaryLeft,
                        boxBoundaryTop - boxBoundaryBottom);
                    boundBox.Fill = new Fill(waveTypeColor);
                    boundBox.Border.IsVisible = false;
                    zedGraphControlCorrelation.GraphPane.GraphObjList.Add(boundBox);
                }

                currentHighBoundAlt = alt;
                currentBoxWaveType = waveType;
            }

            // Rescales and redraws now that the boxes have been added.
            zedGraphControlCorrelation.AxisChange();
            zedGraphControlCorrelation.Refresh();

            // Draw high res and mean o3mr in correct plot
            PointPairList highResO3MR = new PointPairList(ozonesondeData.WaveLaminaeCalcs.HighResGridO3MRList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());
            PointPairList meanO3MR = new PointPairList(ozonesondeData.WaveLaminaeCalcs.MeanO3MRList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());
            // The mean profile is a thick line without symbols; the high-resolution profile uses
            // green filled circles, so the scatter of the raw grid stays visible against the mean.
            LineItem meanCurve = zedGraphControlMeanO3MR.GraphPane.AddCurve("mean O3MR", meanO3MR, Color.Black);
            meanCurve.Symbol.IsVisible = false;
            meanCurve.Line.Width = 2;
            meanCurve = zedGraphControlMeanO3MR.GraphPane.AddCurve("high res O3MR", highResO3MR, Color.Green);
            meanCurve.Symbol.Type = SymbolType.Circle;
            meanCurve.Symbol.Fill = new Fill(Color.Green);

            zedGraphControlMeanO3MR.GraphPane.Title.IsVisible = false;
            zedGraphControlMeanO3MR.GraphPane.XAxis.Title.Text = "O3MR [ppmv]";
            zedGraphControlMeanO3MR.GraphPane.YAxis.Title.Text = "Altitude [km]";
            // Same fixed 0 to 35 altitude range as the correlation pane, so the panes can be
            // compared at equal heights.
            zedGraphControlMeanO3MR.GraphPane.YAxis.Scale.Min = 0;
            zedGraphControlMeanO3MR.GraphPane.YAxis.Scale.Max = 35;
            zedGraphControlMeanO3MR.AxisChange();
            zedGraphControlMeanO3MR.Refresh();

            // Draw high res and mean theta in correct plot
            PointPairList highResTheta = new PointPairList(ozonesondeData.WaveLaminaeCalcs.HighResGridThetaList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());
            PointPairList meanTheta = new PointPairList(ozonesondeData.WaveLaminaeCalcs.MeanThetaList.ToArray(),
                ozonesondeData.WaveLaminaeCalcs.HighResGridAltList.ToArray());
            // Mirrors the O3MR pane for theta, with red symbols for the high-resolution values.
            meanCurve = zedGraphControlMeanTheta.GraphPane.AddCurve("mean theta", meanTheta, Color.Black);
            meanCurve.Symbol.IsVisible = false;
            meanCurve.Line.Width = 2;
            meanCurve = zedGraphControlMeanTheta.GraphPane.AddCurve("high res theta", highResTheta, Color.Red);
            meanCurve.Symbol.Type = SymbolType.Circle;
            meanCurve.Symbol.Fill = new Fill(Color.Red);
            zedGraphControlMeanTheta.GraphPane.Title.IsVisible = false;
            zedGraphControlMeanTheta.GraphPane.XAxis.Title.Text = "Theta [K]";
            zedGraphControlMeanTheta.GraphPane.YAxis.Title.Text = "Altitude [km]";
            zedGraphControlMeanTheta.GraphPane.YAxis.Scale.Min = 0;
            zedGraphControlMeanTheta.GraphPane.YAxis.Scale.Max = 35;
            zedGraphControlMeanTheta.AxisChange();
            zedGraphControlMeanTheta.Refresh();

        }

        /// <summary>
        /// Reruns the full calculation and redraw with the current spin-box values; nothing here
        /// writes them back to Settings.
        /// </summary>
        private void recalculateButton_Click(object sender, EventArgs e)
        {
            CalculateAndUpdate();
        }
    }
}
