/*
 * Draws a flight's GPS track on a GMap.NET map as two routes: points before the turn index in red
 * and the rest in purple. The constructor checks that the input lists line up and switches to
 * cache-only tiles if a DNS lookup fails. It then filters each point and centers the view on the
 * last accepted ascent point. Any exception in the constructor is shown in a message box and the
 * form is closed. AddMLSSatelliteMarkers puts its markers on the overlay the constructor created,
 * and the combo box and buttons change provider and zoom afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

using ErikExtraCalculationLibrary;

namespace SkySonde_Processor
{
	public class TrajectoryMap : System.Windows.Forms.Form
	{
		/// <summary>
		/// One overlay holds both routes and any MLS markers; it is created in the constructor
		/// after the map options are set.
		/// </summary>
		private GMapOverlay mapOverlay;

		private GMapControl gMapControl1;
		private ComboBox mapProviderComboBox;
        private Button zoomInButton;
        private Button zoomOutButton;

        /// <summary>
        /// Container for the Designer
        /// </summary>
        private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// Instantiate and initialize mapping window.
		/// </summary>
		/// <param name="latitudeList">Latitudes of the flight, in degrees.</param>
		/// <param name="longitudeList">Longitudes of the flight, in degrees.</param>
		/// <param name="altitudeList">Altitudes of the flight.</param>
		/// <param name="numSatsList">Number of GPS satellites per point, or null.</param>
		/// <param name="turnIndex">Index where the ascent ends and the descent begins.</param>
		public TrajectoryMap(List<double> latitudeList, List<double> longitudeList, List<double> altitudeList, List<double> numSatsList, int turnIndex)
		{
            try
            {
                InitializeComponent();

                //validate input data
                if (latitudeList.Count != longitudeList.Count || latitudeList.Count != altitudeList.Count)
                    throw new Exception("Invalid counts of lat/lon/alt data for mapping");
                if (numSatsList != null && latitudeList.Count != numSatsList.Count)
                    throw new Exception("Invalid num sats count for mapping");
                // Each side of the turn must keep at least one point: with 10 points turnIndex
                // must be 1..9, so the ascent covers 0..turnIndex-1 and the descent covers
                // turnIndex..Count-1.
                if (turnIndex <= 0 || turnIndex >= latitudeList.Count)
                    throw new Exception("Invalid turn index for mapping");

                //set map options
                try
                {
                    // Only whether the lookup throws matters, and the resolved entry is discarded;
                    // on failure tiles come from the local cache only.
                    IPHostEntry ipHostEntry = Dns.GetHostEntry(Properties.Settings.Default.mapConnectionTestHost);
                }
                catch
                {
                    gMapControl1.Manager.Mode = GMap.NET.AccessMode.CacheOnly;
                    MessageBox.Show(this, "No internet connection avaible, going to CacheOnly mapping mode.", "Mapping Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                gMapControl1.MapProvider = GMapProviders.GoogleMap;
                gMapControl1.MaxZoom = 15;
                gMapControl1.MinZoom = 1;
                // This overrides the designer's 2..17 range; the map starts at zoom 9 within
                // 1..15.
                gMapControl1.Zoom = gMapControl1.MaxZoom - 6;
                gMapControl1.DragButton = MouseButtons.Left;
                gMapControl1.ShowCenter = false;

                mapOverlay = new GMapOverlay("overlay");
                gMapControl1.Overlays.Add(mapOverlay);

                //setup the map provider combo box
                mapProviderComboBox.DataSource = GMap.NET.MapProviders.GMapProviders.List;
                // The handler is attached only after DataSource and SelectedItem are set, so these
                // assignments cannot fire it.
                mapProviderComboBox.SelectedItem = gMapControl1.MapProvider;
                mapProviderComboBox.SelectedIndexChanged += new EventHandler(mapProviderComboBox_SelectedIndexChanged);

                // This stays at 0,0 if no ascent point passes the filters.
                double centerLat = 0, centerLon = 0;

                //create ascent route
                List<PointLatLng> ascentPoints = new List<PointLatLng>();
                for (int i = 0; i < turnIndex; i++)
                {
                    double lat = latitudeList[i];
                    double lon = longitudeList[i];
                    double alt = altitudeList[i];
                    double numSats = Double.NaN;
                    if (numSatsList != null)
                        numSats = numSatsList[i];

                    // A point is kept when its satellite count is unknown (no list or a NaN entry)
                    // or at least 4. Lat, lon and alt must also be non-NaN, lat must be in -90..90
                    // and lon in -180..180 with neither exactly 0, and alt must be above -0.5. For
                    // example, lat 40.0 with lon 0.0 is dropped.
                    if (Double.IsNaN(numSats) || numSats >= 4)
                    {
                        if (!Double.IsNaN(lat) && !Double.IsNaN(lon) && !Double.IsNaN(alt))
                        {
                            if ((lat >= -90) && (lat <= 90) && (lat != 0) && (lon >= -180) && (lon <= 180) && (lon != 0) && (alt > -0.5))
                            {
                                ascentPoints.Add(new PointLatLng(lat, lon));
                                // This is overwritten on each accepted point, so the center ends
                                // at the last accepted ascent point.
                                centerLat = lat;
                                centerLon = lon;
                            }
                        }
                    }
                }
                GMapRoute ascentRoute = new GMapRoute(ascentPoints, "ascent");
                ascentRoute.Stroke = new Pen(System.Drawing.Color.Red);
                ascentRoute.Stroke.Width = 4f;
                mapOverlay.Routes.Add(ascentRoute);
                // The position is set before the descent loop, so that loop's later updates to
                // centerLat and centerLon do not move the view.
                gMapControl1.Position = new PointLatLng(centerLat, centerLon);

                //create descent route
                List<PointLatLng> descentPoints = new List<PointLatLng>();
                // These are the same filters as the ascent loop; the two loops must be changed
                // together.
                for (int i = turnIndex; i < latitudeList.Count; i++)
                {
                    double lat = latitudeList[i];
                    double lon = longitudeList[i];
                    double alt = altitudeList[i];
                    double numSats = Double.NaN;
                    if (numSatsList != null)
                        numSats = numSatsList[i];

                    if (Double.IsNaN(numSats) || numSats >= 4)
                    {
                        if (!Double.IsNaN(lat) && !Double.IsNaN(lon) && !Double.IsNaN(alt))
                        {
                            if ((lat >= -90) && (lat <= 90) && (lat != 0) && (lon >= -180) && (lon <= 180) && (lon != 0) && (alt > -0.5))
                            {
                                descentPoints.Add(new PointLatLng(lat, lon));
                                centerLat = lat;
                                centerLon = lon;
                            }
                        }
                    }
                }
                GMapRoute descentRoute = new GMapRoute(descentPoints, "descent");
                descentRoute.Stroke = new Pen(System.Drawing.Color.Purple);
                descentRoute.Stroke.Width = 4f;
                mapOverlay.Routes.Add(descentRoute);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.ToString(), "Mapping Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// Adds a red marker for each entry with non-NaN lat and lon. The counter i advances even
        /// for skipped entries, so with three entries where the second is NaN the tooltips read "1
        /// of 3" and "3 of 3".
        /// </summary>
        public void AddMLSSatelliteMarkers(List<ExtraCalculations.SatelliteCoincidenceForMapping> mlsCoincidenceList)
        {
            int i = 1;
            foreach(ExtraCalculations.SatelliteCoincidenceForMapping mlsCoincidence in mlsCoincidenceList)
            {
                if (!Double.IsNaN(mlsCoincidence.Lat) && !Double.IsNaN(mlsCoincidence.Lon))
                {
                    GMarkerGoogle m = new GMarkerGoogle(new PointLatLng(mlsCoincidence.Lat, mlsCoincidence.Lon), GMarkerGoogleType.red);
                    m.ToolTipText = String.Format("MLS ({0:d} of {1:d}): {2:0.00000}, {3:0.00000}, {4} UTC", i, mlsCoincidenceList.Count, mlsCoincidence.Lat, mlsCoincidence.Lon, mlsCoincidence.DateTimeUTC.ToString("yyyy/MM/dd HH:mm:ss"));
                    mapOverlay.Markers.Add(m);
                }
                i++;
            }
        }

        private void TrajectoryMap_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void mapProviderComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected.
			if(mapProviderComboBox.SelectedIndex >= 0)
			{
				this.gMapControl1.MapProvider = (GMapProvider)mapProviderComboBox.SelectedItem;
			}
		}

		private void zoomOutButton_Click(object sender, EventArgs e)
		{
			gMapControl1.Zoom -= 1;
		}

		private void zoomInButton_Click(object sender, EventArgs e)
		{
			gMapControl1.Zoom += 1;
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
			this.gMapControl1 = new GMap.NET.WindowsForms.GMapControl();
			this.mapProviderComboBox = new System.Windows.Forms.ComboBox();
            this.zoomInButton = new System.Windows.Forms.Button();
            this.zoomOutButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// gMapControl1
			// 
			this.gMapControl1.Bearing = 0F;
			this.gMapControl1.CanDragMap = true;
			this.gMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gMapControl1.GrayScaleMode = false;
			this.gMapControl1.LevelsKeepInMemmory = 5;
			this.gMapControl1.Location = new System.Drawing.Point(0, 0);
			this.gMapControl1.MarkersEnabled = true;
			this.gMapControl1.MaxZoom = 17;
			this.gMapControl1.MinZoom = 2;
			this.gMapControl1.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
			this.gMapControl1.Name = "gMapControl1";
			this.gMapControl1.NegativeMode = false;
			this.gMapControl1.PolygonsEnabled = true;
			this.gMapControl1.RetryLoadTile = 0;
			this.gMapControl1.RoutesEnabled = true;
			this.gMapControl1.ShowTileGridLines = false;
			this.gMapControl1.Size = new System.Drawing.Size(900, 739);
			this.gMapControl1.TabIndex = 0;
			this.gMapControl1.Zoom = 0D;
			// 
			// mapProviderComboBox
			// 
			this.mapProviderComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mapProviderComboBox.FormattingEnabled = true;
			this.mapProviderComboBox.Location = new System.Drawing.Point(738, 706);
			this.mapProviderComboBox.Name = "mapProviderComboBox";
			this.mapProviderComboBox.Size = new System.Drawing.Size(150, 21);
			this.mapProviderComboBox.TabIndex = 1;
			// 
			// zoomInButton
			// 
			this.zoomInButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.zoomInButton.Image = global::SkySonde_Processor.Properties.Resources.zoomIn;
			this.zoomInButton.Location = new System.Drawing.Point(856, 677);
			this.zoomInButton.Name = "zoomInButton";
			this.zoomInButton.Size = new System.Drawing.Size(32, 23);
			this.zoomInButton.TabIndex = 2;
			this.zoomInButton.UseVisualStyleBackColor = true;
			this.zoomInButton.Click += new System.EventHandler(this.zoomInButton_Click);
			// 
			// zoomOutButton
			// 
			this.zoomOutButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.zoomOutButton.Image = global::SkySonde_Processor.Properties.Resources.zoomOut;
			this.zoomOutButton.Location = new System.Drawing.Point(818, 677);
			this.zoomOutButton.Name = "zoomOutButton";
			this.zoomOutButton.Size = new System.Drawing.Size(32, 23);
			this.zoomOutButton.TabIndex = 3;
			this.zoomOutButton.UseVisualStyleBackColor = true;
			this.zoomOutButton.Click += new System.EventHandler(this.zoomOutButton_Click);
			// 
			// TrajectoryMap
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(900, 739);
			this.Controls.Add(this.zoomOutButton);
			this.Controls.Add(this.zoomInButton);
			this.Controls.Add(this.mapProviderComboBox);
			this.Controls.Add(this.gMapControl1);
			this.Name = "TrajectoryMap";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Flight Trajectory Map";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrajectoryMap_FormClosing);
			this.ResumeLayout(false);

		}
        #endregion
    }
}
