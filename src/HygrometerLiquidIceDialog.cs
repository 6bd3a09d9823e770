/*
 * Shows two altitude profiles, relative humidity and frostpoint, built from the rows between the
 * launch and turn indices of the radiosonde data set. The constructor fills the plot lists and
 * places an orange marker on each plot at the first row whose condensate column equals 2. It then
 * fixes the axis ranges. A left click on the humidity plot moves both markers to the hygrometer
 * sample nearest in altitude. OK passes the frostpoint marker's altitude and frostpoint to
 * SetCondensate and closes the form with an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZedGraph;

using SkySonde_Processor.DataModels;

namespace SkySonde_Processor
{
	public class HygrometerLiquidIceDialog : Form
	{
		private RadiosondeData radiosondeData;
		private HygrometerData hygrometerData;
		/// <summary>
		/// These are fields because the click handler reads them. Both lists get a point in the
		/// same loop step, so an index into one refers to the same sample in the other.
		/// </summary>
		PointPairList hygrometerRHLiquidData;
		PointPairList hygrometerFPTData;
		/// <summary>
		/// The constructor sets the markers' first position, the click handler moves them, and the
		/// OK handler reads the frostpoint marker.
		/// </summary>
		ArrowObj markerRH;
		ArrowObj markerFPT;
		private ZedGraphControl zedGraphControl1;
		private ZedGraphControl zedGraphControl2;
		private SplitContainer splitContainer1;
		private Button okButton;
		private System.ComponentModel.IContainer components = null;

		public HygrometerLiquidIceDialog(RadiosondeData radiosondeData, HygrometerData hygrometerData)
		{
			this.InitializeComponent();

			this.radiosondeData = radiosondeData;
			this.hygrometerData = hygrometerData;

			DataSet dataSet = radiosondeData.DataSet;

			zedGraphControl1.GraphPane.Title.IsVisible = false;
			zedGraphControl2.GraphPane.Title.IsVisible = false;
			zedGraphControl1.GraphPane.XAxis.Title.Text = "Relative Humidity [%]";
			zedGraphControl2.GraphPane.XAxis.Title.Text = "Frostpoint Temperature [deg C]";
			zedGraphControl1.GraphPane.YAxis.Title.Text = "Altitude [km]";
			zedGraphControl2.GraphPane.YAxis.Title.Text = "Altitude [km]";
			zedGraphControl1.GraphPane.Legend.Position = LegendPos.BottomCenter;
			zedGraphControl2.GraphPane.Legend.Position = LegendPos.BottomCenter;

			PointPairList radiosondeRHData = new PointPairList();
			this.hygrometerRHLiquidData = new PointPairList();
			PointPairList hygrometerRHIceData = new PointPairList();

			PointPairList radiosondeFPTData = new PointPairList();
			this.hygrometerFPTData = new PointPairList();

			// Covers rows from LaunchIndex up to but excluding TurnIndex. Radiosonde points are
			// added only when altitude, humidity and frostpoint are all numbers.
			for (int i = dataSet.LaunchIndex; i < dataSet.TurnIndex; ++i)
			{
				DataRow dataRow = dataSet[i];
				double altitude = dataRow[radiosondeData.AltitudeIndex];
				double rhRadiosonde = dataRow[radiosondeData.RadiosondeHumidityIndex];
				double fptRadiosonde = dataRow[radiosondeData.RadiosondeFrostpointIndex];

				if (!double.IsNaN(altitude) && !double.IsNaN(rhRadiosonde) && !double.IsNaN(fptRadiosonde))
				{
					radiosondeRHData.Add(rhRadiosonde, altitude);
					radiosondeFPTData.Add(fptRadiosonde, altitude);
				}

				double fptHygrometer = dataRow[hygrometerData.FrostpointIndex];
				double tempRadiosonde = dataRow[radiosondeData.RadiosondeTemperatureIndex];
				if (!double.IsNaN(fptHygrometer) && !double.IsNaN(tempRadiosonde))
				{
					// Relative humidity is the ratio of the vapor pressure at the frostpoint to
					// the vapor pressure at the air temperature, times 100. For example, if the
					// liquid vapor pressure at the frostpoint is half that at the radiosonde
					// temperature, the result is 50. The ice curve uses the ice vapor pressure in
					// the numerator but keeps the liquid one in the denominator.
					double rhHygrometerLiquid = ExtraCalculations.VaporPressLiquid(fptHygrometer) / ExtraCalculations.VaporPressLiquid(tempRadiosonde) * 100;
					double rhHygrometerIce = ExtraCalculations.VaporPressIce(fptHygrometer) / ExtraCalculations.VaporPressLiquid(tempRadiosonde) * 100;

					this.hygrometerRHLiquidData.Add(rhHygrometerLiquid, altitude);
					hygrometerRHIceData.Add(rhHygrometerIce, altitude);

					this.hygrometerFPTData.Add(fptHygrometer, altitude);
				}
			}

			this.markerRH = new ArrowObj(Color.Orange, 25, 0, 1e-3, 0, 0);
			this.markerFPT = new ArrowObj(Color.Orange, 25, 0, 1e-3, 0, 0);
			zedGraphControl1.GraphPane.GraphObjList.Add(this.markerRH);
			zedGraphControl2.GraphPane.GraphObjList.Add(this.markerFPT);

			// Starts at -1 so the first increment checks row 0, which means the scan begins at the
			// start of the data set rather than at LaunchIndex. If no row with condensate value 2
			// is found by TurnIndex, the markers fall back to row 0.
			int condensateIndex = -1;
			bool foundLiquidToIceTransition = false;
			while (!foundLiquidToIceTransition)
			{
				++condensateIndex;
				if (dataSet[condensateIndex][hygrometerData.CondensateIndex] == 2)
				{
					foundLiquidToIceTransition = true;
				}
				else if (condensateIndex >= dataSet.TurnIndex)
				{
					condensateIndex = 0;
					foundLiquidToIceTransition = true;
				}
			}

			// Throws when the scan ended outside the range from 0 up to but excluding TurnIndex,
			// including a match found exactly at TurnIndex.
			if (!((condensateIndex >= 0) && (condensateIndex < dataSet.TurnIndex)))
				throw new Exception("Error while scanning initial condensate column for liquid/ice transition dialog setup");

			// The initial RH marker uses the stored hygrometer humidity column, while later clicks
			// use the liquid RH computed above.
			this.markerRH.Location.X = dataSet[condensateIndex][hygrometerData.RelativeHumidityIndex];
			this.markerRH.Location.Y = dataSet[condensateIndex][radiosondeData.AltitudeIndex];

			this.markerFPT.Location.X = dataSet[condensateIndex][hygrometerData.FrostpointIndex];
			this.markerFPT.Location.Y = dataSet[condensateIndex][radiosondeData.AltitudeIndex];

			LineItem curve = zedGraphControl1.GraphPane.AddCurve("Radiosonde RH", radiosondeRHData, Color.Red);
			curve.Line.IsVisible = false;
			curve.Symbol.Type = SymbolType.Circle;
			curve.Symbol.Size = 4;
			curve.Symbol.Fill.Type = FillType.Solid;
			curve.Symbol.Fill.IsVisible = true;

			curve = zedGraphControl1.GraphPane.AddCurve("Hygrometer RH (Liquid)", this.hygrometerRHLiquidData, Color.Blue);
			curve.Line.IsVisible = false;
			curve.Symbol.Type = SymbolType.Circle;
			curve.Symbol.Size = 4;
			curve.Symbol.Fill.Type = FillType.Solid;
			curve.Symbol.Fill.IsVisible = true;

			curve = zedGraphControl1.GraphPane.AddCurve("Hygrometer RH (Ice)", hygrometerRHIceData, Color.Silver);
			curve.Line.IsVisible = false;
			curve.Symbol.Type = SymbolType.Circle;
			curve.Symbol.Size = 4;
			curve.Symbol.Fill.Type = FillType.Solid;
			curve.Symbol.Fill.IsVisible = true;


			curve = zedGraphControl2.GraphPane.AddCurve("Radiosonde FPT", radiosondeFPTData, Color.Red);
			curve.Line.IsVisible = false;
			curve.Symbol.Type = SymbolType.Circle;
			curve.Symbol.Size = 4;
			curve.Symbol.Fill.Type = FillType.Solid;
			curve.Symbol.Fill.IsVisible = true;

			curve = zedGraphControl2.GraphPane.AddCurve("Hygrometer FPT", this.hygrometerFPTData, Color.Blue);
			curve.Line.IsVisible = false;
			curve.Symbol.Type = SymbolType.Circle;
			curve.Symbol.Size = 4;
			curve.Symbol.Fill.Type = FillType.Solid;
			curve.Symbol.Fill.IsVisible = true;

			// Set Y-Axis to 0 to 12 by default
			// X-Axis:
			// Radiosonde RH from 0 up to 100
			// Radiosonde FPT from -100 up to 20
			zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = false;
			zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = false;
			zedGraphControl1.GraphPane.XAxis.Scale.MinAuto = false;
			zedGraphControl1.GraphPane.XAxis.Scale.MaxAuto = false;
			zedGraphControl1.GraphPane.YAxis.Scale.Min = 0;
			zedGraphControl1.GraphPane.YAxis.Scale.Max = 12;
			zedGraphControl1.GraphPane.XAxis.Scale.Min = 0;
			zedGraphControl1.GraphPane.XAxis.Scale.Max = 100;
			// AxisChange applies the fixed scales before Refresh redraws the control.
			zedGraphControl1.AxisChange();
			zedGraphControl1.Refresh();

			zedGraphControl2.GraphPane.YAxis.Scale.MinAuto = false;
			zedGraphControl2.GraphPane.YAxis.Scale.MaxAuto = false;
			zedGraphControl2.GraphPane.XAxis.Scale.MinAuto = false;
			zedGraphControl2.GraphPane.XAxis.Scale.MaxAuto = false;
			zedGraphControl2.GraphPane.YAxis.Scale.Min = 0;
			zedGraphControl2.GraphPane.YAxis.Scale.Max = 12;
			zedGraphControl2.GraphPane.XAxis.Scale.Min = -100;
			zedGraphControl2.GraphPane.XAxis.Scale.Max = 20;
			zedGraphControl2.AxisChange();
			zedGraphControl2.Refresh();
		}

		/// <summary>
		/// Matches on altitude only: the click's X value is ignored and the hygrometer sample with
		/// the smallest vertical distance wins, with ties keeping the earlier index. Only the
		/// humidity plot is wired to this handler.
		/// </summary>
		private bool zedGraphControl1_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				zedGraphControl1.GraphPane.ReverseTransform(e.Location, out double x, out double y);

				int activeIndex = 0;
				double minDeltaY = double.MaxValue;
				for (int i = 0; i < this.hygrometerRHLiquidData.Count; ++i)
				{
					double deltaY = Math.Abs(this.hygrometerRHLiquidData[i].Y - y);
					if (deltaY < minDeltaY)
					{
						minDeltaY = deltaY;
						activeIndex = i;
					}
				}

				this.markerRH.Location.X = this.hygrometerRHLiquidData[activeIndex].X;
				this.markerRH.Location.Y = this.hygrometerRHLiquidData[activeIndex].Y;
				this.markerFPT.Location.X = this.hygrometerFPTData[activeIndex].X;
				this.markerFPT.Location.Y = this.hygrometerFPTData[activeIndex].Y;

				this.markerRH.IsVisible = true;
				this.markerFPT.IsVisible = true;

				this.zedGraphControl1.Refresh();
				this.zedGraphControl2.Refresh();
			}

			// Returning false lets ZedGraph continue its own mouse-down handling.
			return false;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Only the frostpoint marker is read, so the result is whichever sample the
			// constructor or the last click chose.
			double frostpoint = this.markerFPT.Location.X;
			double altitude = this.markerFPT.Location.Y;

			this.hygrometerData.SetCondensate(altitude, frostpoint);

			// Setting DialogResult closes the form when it is shown modally.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Designer-owned components are disposed only on an explicit dispose, not during
			// finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
			this.zedGraphControl2 = new ZedGraph.ZedGraphControl();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.okButton = new System.Windows.Forms.Button();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// zedGraphControl1
			// 
			this.zedGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.zedGraphControl1.Location = new System.Drawing.Point(0, 0);
			this.zedGraphControl1.Name = "zedGraphControl1";
			this.zedGraphControl1.PanButtons2 = System.Windows.Forms.MouseButtons.None;
			this.zedGraphControl1.ScrollGrace = 0D;
			this.zedGraphControl1.ScrollMaxX = 0D;
			this.zedGraphControl1.ScrollMaxY = 0D;
			this.zedGraphControl1.ScrollMaxY2 = 0D;
			this.zedGraphControl1.ScrollMinX = 0D;
			this.zedGraphControl1.ScrollMinY = 0D;
			this.zedGraphControl1.ScrollMinY2 = 0D;
			this.zedGraphControl1.Size = new System.Drawing.Size(580, 709);
			this.zedGraphControl1.TabIndex = 0;
			this.zedGraphControl1.ZoomButtons = System.Windows.Forms.MouseButtons.Middle;
			this.zedGraphControl1.ZoomButtons2 = System.Windows.Forms.MouseButtons.Left;
			this.zedGraphControl1.ZoomModifierKeys2 = System.Windows.Forms.Keys.Alt;
			this.zedGraphControl1.MouseDownEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
			// 
			// zedGraphControl2
			// 
			this.zedGraphControl2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.zedGraphControl2.Location = new System.Drawing.Point(0, 0);
			this.zedGraphControl2.Name = "zedGraphControl2";
			this.zedGraphControl2.PanButtons2 = System.Windows.Forms.MouseButtons.None;
			this.zedGraphControl2.ScrollGrace = 0D;
			this.zedGraphControl2.ScrollMaxX = 0D;
			this.zedGraphControl2.ScrollMaxY = 0D;
			this.zedGraphControl2.ScrollMaxY2 = 0D;
			this.zedGraphControl2.ScrollMinX = 0D;
			this.zedGraphControl2.ScrollMinY = 0D;
			this.zedGraphControl2.ScrollMinY2 = 0D;
			this.zedGraphControl2.Size = new System.Drawing.Size(576, 709);
			this.zedGraphControl2.TabIndex = 1;
			this.zedGraphControl2.ZoomButtons = System.Windows.Forms.MouseButtons.Middle;
			this.zedGraphControl2.ZoomButtons2 = System.Windows.Forms.MouseButtons.Left;
			this.zedGraphControl2.ZoomModifierKeys2 = System.Windows.Forms.Keys.Alt;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.splitContainer1.Location = new System.Drawing.Point(12, 12);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.zedGraphControl1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.zedGraphControl2);
			this.splitContainer1.Size = new System.Drawing.Size(1160, 709);
			this.splitContainer1.SplitterDistance = 580;
			this.splitContainer1.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(1097, 727);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// HygrometerLiquidIceDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1184, 762);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.splitContainer1);
			this.Name = "HygrometerLiquidIceDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Hygrometer Liquid/Ice Transition Selection";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
