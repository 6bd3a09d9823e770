/*
 * Plots a radiosonde's GPS track on a ZedGraph pane as a flat map centered on the South Pole, in
 * kilometers. The constructor styles the axes and adds red ascent and purple descent symbol curves
 * backed by two point lists. It also adds one dashed reference circle and layers three bitmaps
 * behind the grid. Each data row that passes the satellite, NaN, zero and altitude tests goes to
 * AddData, which projects it, appends it to the matching list and widens the running bounds. Those
 * bounds, padded and evened out, then fix the axis ranges. Resize sizes the control from the
 * window height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZedGraph;

using SkySonde_Processor.DataModels;
using SkySonde_Processor.Properties;

using AllenLib;

using ErikExtraCalculationLibrary;

namespace SkySonde_Processor
{
    public class TrajectoryMapSouthPole : System.Windows.Forms.Form
    {
        /// <summary>
        /// This is the source of the rows and of the column indices read in the constructor.
        /// </summary>
        private RadiosondeData radiosondeData;

        private ZedGraphControl zedGraphControl1;
        /// <summary>
        /// AddData fills these lists; the constructor hands them to the ascent and descent curves
        /// before any point is added.
        /// </summary>
        private PointPairList dataListAscent = new PointPairList();
        private PointPairList dataListDescent = new PointPairList();

        /// <summary>
        /// These hold the last position accepted by AddData.
        /// </summary>
        private double prevLat = 0.0;
		private double prevLon = 0.0;

        /// <summary>
        /// The bounds start inverted so the first point sets both min and max. If no point arrives
        /// they stay inverted and are replaced by the axis range.
        /// </summary>
        private double minX = Double.MaxValue, maxX = Double.MinValue;
		private double minY = Double.MaxValue, maxY = Double.MinValue; 

        /// <summary>
		/// Container for the Designer
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Instantiate and initialize window for mapping.
		/// </summary>
		public TrajectoryMapSouthPole(RadiosondeData radiosondeData)
		{
            this.radiosondeData = radiosondeData;

			InitializeComponent();
			// Called directly so the control is sized before any Resize event arrives.
			MapperSouthPole_Resize(null, null);

            //check that latitude and longitude are avaible for mapping
            if(radiosondeData.GPSLatitudeIndex < 0 || radiosondeData.GPSLongitudeIndex < 0)
            {
                ErrorStatusHandler.ReportStatusErrorMessage("No GPS data available for mapping");
                Close();
                // Without latitude and longitude columns no row can be plotted, so the rest of the
                // setup is skipped.
                return;
            }

            Color graphColor = Color.DarkBlue;

            zedGraphControl1.GraphPane.Title.IsVisible = false;
            zedGraphControl1.GraphPane.Legend.IsVisible = false;
            zedGraphControl1.GraphPane.XAxis.Title.Text = "";
            zedGraphControl1.GraphPane.YAxis.Title.Text = "";

            //modify crosses so we get full border
            zedGraphControl1.GraphPane.XAxis.CrossAuto = false;
            zedGraphControl1.GraphPane.YAxis.CrossAuto = false;
            // The axes meet at 0,0, which is the pole in the projected coordinates.
            zedGraphControl1.GraphPane.XAxis.Cross = 0;
            zedGraphControl1.GraphPane.YAxis.Cross = 0;

            zedGraphControl1.GraphPane.XAxis.MajorTic.IsAllTics = true;
            zedGraphControl1.GraphPane.YAxis.MajorTic.IsAllTics = true;
            zedGraphControl1.GraphPane.XAxis.Color = graphColor;
            zedGraphControl1.GraphPane.XAxis.MajorTic.Color = graphColor;
            zedGraphControl1.GraphPane.XAxis.MinorTic.Color = graphColor;
            zedGraphControl1.GraphPane.XAxis.Scale.FontSpec.FontColor = graphColor;
            zedGraphControl1.GraphPane.YAxis.Color = graphColor;
            zedGraphControl1.GraphPane.YAxis.MajorTic.Color = graphColor;
            zedGraphControl1.GraphPane.YAxis.MinorTic.Color = graphColor;
            zedGraphControl1.GraphPane.YAxis.Scale.FontSpec.FontColor = graphColor;

            // These ranges become the bounds only when no point is plotted; otherwise they are
            // replaced below.
            zedGraphControl1.GraphPane.XAxis.Scale.Min = -180;
            zedGraphControl1.GraphPane.XAxis.Scale.Max = 180;
            zedGraphControl1.GraphPane.YAxis.Scale.Min = -180;
            zedGraphControl1.GraphPane.YAxis.Scale.Max = 180;

            LineItem ascentCurve;
            ascentCurve = zedGraphControl1.GraphPane.AddCurve("ascent", dataListAscent, Color.Red);
            LineItem descentCurve;
            descentCurve = zedGraphControl1.GraphPane.AddCurve("descent", dataListDescent, Color.Purple);

            ascentCurve.Symbol.Type = SymbolType.Circle;
            ascentCurve.Symbol.Fill = new Fill(Color.Red);
            ascentCurve.Symbol.Size = 3;
            ascentCurve.Line.IsVisible = false;

            descentCurve.Symbol.Type = SymbolType.Circle;
            descentCurve.Symbol.Fill = new Fill(Color.Purple);
            descentCurve.Symbol.Size = 3;
            descentCurve.Line.IsVisible = false;

            // With one circle, delta is 150 and the loop runs once at radius 150.
            int num_circles = 1;
            double radius = 150;

            RadarPointList[] list1 = new RadarPointList[num_circles];
            LineItem[] GraphMyData = new LineItem[num_circles];

            double delta = radius / num_circles;

            for (int k = 0; k < num_circles; k++)
            {
                list1[k] = new RadarPointList();

                //Add 360 points around circle
                for (int i = 0; i <= 359; i++)
                    list1[k].Add(radius, 1);

                GraphMyData[k] = zedGraphControl1.GraphPane.AddCurve("", list1[k], graphColor, SymbolType.None);

                //this creates definition for smoothing circle
                GraphMyData[k].Line.IsSmooth = true;
                GraphMyData[k].Line.SmoothTension = 0.6F;
                GraphMyData[k].Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                GraphMyData[k].Line.DashOff = 2;
                GraphMyData[k].Line.DashOn = 4;

                // Each later circle would be delta smaller; after the last pass the radius reaches
                // 0.
                radius -= delta;
            }

            ImageObj image;
            double latAdjust, lonAdjust;

            // latAdjust is added to every image's first coordinate (left) and lonAdjust to its
            // second (top), shifting all three images by the same amount.
            latAdjust = -0.04;
            lonAdjust = 0.08;

            Bitmap bmp4S = new Bitmap(Resources.spo_map_4s);
            // The ImageObj arguments are left, top, width and height in axis units. The three
            // bitmaps are nested at widths 2.515, 45 and 360 and all sit behind the grid.
            image = new ImageObj(bmp4S, -1.407 + latAdjust, 1.122 + lonAdjust, 2.515, 1.875);
            image.ZOrder = ZOrder.F_BehindGrid;
            zedGraphControl1.GraphPane.GraphObjList.Add(image);

            Bitmap bmp2S = new Bitmap(Resources.spo_map_2s);
            image = new ImageObj(bmp2S, -24.76 + latAdjust, 36.07 + lonAdjust, 45, 57.35);
            image.ZOrder = ZOrder.F_BehindGrid;
            zedGraphControl1.GraphPane.GraphObjList.Add(image);

            Bitmap bmp1S = new Bitmap(Resources.spo_map_1s);
            image = new ImageObj(bmp1S, -179.65 + latAdjust, 180.75 + lonAdjust, 360, 361);
            image.ZOrder = ZOrder.F_BehindGrid;
            zedGraphControl1.GraphPane.GraphObjList.Add(image);

            for(int i = 0; i < radiosondeData.DataSet.Count; i++)
            {
                DataRow row = radiosondeData.DataSet[i];

                // A row is kept when there is no satellite column or its count exceeds 3. It is an
                // ascent point when its index is below TurnIndex.
                if (radiosondeData.GPSNumSatsIndex < 0 || row[radiosondeData.GPSNumSatsIndex] > 3)
                {
                    if (!double.IsNaN(row[radiosondeData.GPSLatitudeIndex]) && !double.IsNaN(row[radiosondeData.GPSLongitudeIndex]) && !double.IsNaN(row[radiosondeData.GPSAltitudeIndex]))
                    {
                        if ((row[radiosondeData.GPSLatitudeIndex] != 0) && (row[radiosondeData.GPSLongitudeIndex] != 0) && (row[radiosondeData.GPSAltitudeIndex] >= (-424)))
                        {
                            AddData(row[radiosondeData.GPSLatitudeIndex], row[radiosondeData.GPSLongitudeIndex], (i < radiosondeData.DataSet.TurnIndex));
                        }
                    }
                }
            }

            // If no point was plotted, the bounds fall back to the -180..180 axis ranges set
            // earlier.
            if (dataListAscent.Count + dataListDescent.Count == 0)
            {
                minX = zedGraphControl1.GraphPane.XAxis.Scale.Min;
                maxX = zedGraphControl1.GraphPane.XAxis.Scale.Max;
                minY = zedGraphControl1.GraphPane.YAxis.Scale.Min;
                maxY = zedGraphControl1.GraphPane.YAxis.Scale.Max;
            }

            double xMargin, yMargin;
            // Each margin is 5% of its span, with a floor of 0.5. For example, x from -20 to 30
            // gives a span of 50 and a margin of 2.5.
            xMargin = (maxX - minX) * 5 / 100;
            yMargin = (maxY - minY) * 5 / 100;
            if (xMargin < 0.5)
                xMargin = 0.5;
            if (yMargin < 0.5)
                yMargin = 0.5;

            //modify plot so the same length in X and Y
            double xLen, yLen, xAdj, yAdj;
            // The shorter span is widened equally on both sides. With x in -20..30 and y in 0..20,
            // yAdj is 30, so the y axis becomes -16..36 (margin 1 plus 15 on each side) and the x
            // axis becomes -22.5..32.5.
            xLen = Math.Abs(maxX - minX);
            yLen = Math.Abs(maxY - minY);
            xAdj = 0.0;
            yAdj = 0.0;
            if (xLen > yLen)
                yAdj = xLen - yLen;
            else
                xAdj = yLen - xLen;

            zedGraphControl1.GraphPane.XAxis.Scale.MinAuto = false;
            zedGraphControl1.GraphPane.XAxis.Scale.MaxAuto = false;
            zedGraphControl1.GraphPane.XAxis.Scale.Min = minX - xMargin - (xAdj / 2);
            zedGraphControl1.GraphPane.XAxis.Scale.Max = maxX + xMargin + (xAdj / 2);
            zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = false;
            zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = false;
            zedGraphControl1.GraphPane.YAxis.Scale.Min = minY - yMargin - (yAdj / 2);
            zedGraphControl1.GraphPane.YAxis.Scale.Max = maxY + yMargin + (yAdj / 2);

            //update graph
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
		}
		
		/// <summary>
		/// Add a GPS position to the polar map.
		/// </summary>
		/// <param name="lat">Latitude in degrees.</param>
		/// <param name="lon">Longitude in degrees.</param>
		/// <param name="inAscent">True if the point belongs to the ascent, false for the descent.</param>
		private void AddData(double lat, double lon, bool inAscent)
		{
            //calc distance from pole
            if (double.IsNaN(lat) || (lat < -90) || (lat > 90))
                return;
		    // Out-of-range or NaN input returns without plotting or moving the bounds.
		    if (double.IsNaN(lon) || (lon < -180) || (lon > 180))
                return;

            // The angle used for x and y below comes from this normalized value, not from lon
            // directly.
            double normalizedLon = ExtraCalculations.NormalizeAngleDegrees(lon);

            double distanceFromPole;
            // This is the number of degrees from the south pole: lat -89 gives 1 and lat +90 gives
            // 180.
            distanceFromPole = Math.Abs(-90 - lat);

            //calc X and Y in meters along the earth's surface from the pole
            double distanceM;
            // The constant is the meters for a full 360 degrees, so 1 degree from the pole gives
            // about 110,947 m.
            distanceM = 3.9940952360679194e+07 * (distanceFromPole / 360);

            double y, x;
            // Longitude 0 points along +y and 90 along +x. For example, lat -89 with lon 90 gives
            // x of about 110.9 km and y near 0 after the conversion below.
            x = distanceM * Math.Sin(normalizedLon * Math.PI / 180);
            y = distanceM * Math.Cos(normalizedLon * Math.PI / 180);

            //convert X and Y to km
            y /= 1000;
            x /= 1000;

            if(inAscent)
			    this.dataListAscent.Add(x, y);
            else
                this.dataListDescent.Add(x, y);

            // These running bounds are read by the constructor to set the axis ranges.
            if (x < this.minX) this.minX = x;
            if (x > this.maxX) this.maxX = x;
            if (y < this.minY) this.minY = y;
            if (y > this.maxY) this.maxY = y;

			prevLat = lat;
			prevLon = lon;
		}

		/// <summary>
		/// Resize the map along with the window.
		/// </summary>
		private void MapperSouthPole_Resize(object sender, EventArgs e)
		{
			// Only the height sets the size: a window height of 1000 gives ysize 938 and xsize
			// 968.
			int width = Width, 
				height = Height;

			//Let's keep the map square...
			int ysize = height - 30 - 32;//size of map is height model window minus the axis texts
			int xsize = ysize+30;//30 is because the y-axis is further to the left than it is right; this way, x axis centers on map center (instead of center of chart)
 
			this.zedGraphControl1.Width = xsize;
			this.zedGraphControl1.Height = ysize;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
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
            this.SuspendLayout();
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Location = new System.Drawing.Point(12, 12);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0;
            this.zedGraphControl1.ScrollMaxX = 0;
            this.zedGraphControl1.ScrollMaxY = 0;
            this.zedGraphControl1.ScrollMaxY2 = 0;
            this.zedGraphControl1.ScrollMinX = 0;
            this.zedGraphControl1.ScrollMinY = 0;
            this.zedGraphControl1.ScrollMinY2 = 0;
            this.zedGraphControl1.Size = new System.Drawing.Size(73, 69);
            this.zedGraphControl1.TabIndex = 0;
            // 
            // TrajectoryMapSouthPole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1018, 986);
            this.Controls.Add(this.zedGraphControl1);
            this.Name = "TrajectoryMapSouthPole";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Flight Trajectory Map (South Pole)";
            this.Resize += new System.EventHandler(this.MapperSouthPole_Resize);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
