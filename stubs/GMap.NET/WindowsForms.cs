// Stand-in for GMap.NET.WindowsForms of the GMap.NET map library (a map control whose tiles come from
// online map servers): the map control draws its overlays' routes and markers in a plain latitude/
// longitude projection on a blank background with a degree grid, centred on Position and scaled by
// Zoom (each zoom level doubles the scale, as on a tile map). It zooms with the mouse wheel, pans by
// dragging and shows a marker's tool tip under the mouse. No tiles, no network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// Map control showing its overlays.
    /// </summary>
    public class GMapControl : UserControl
    {
        private double zoom = 2;
        private PointLatLng position;
        private GMapProvider mapProvider;
        private Point dragStart;
        private PointLatLng dragStartPosition;
        private bool dragging;
        private GMapMarker hoveredMarker;

        public GMapControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            Overlays.CollectionChanged += Overlays_CollectionChanged;
        }

        public GMaps Manager
        {
            get { return GMaps.Instance; }
        }

        public GMapProvider MapProvider
        {
            get { return mapProvider; }
            set { mapProvider = value; Invalidate(); }
        }

        public int MaxZoom { get; set; } = 17;

        public int MinZoom { get; set; } = 2;

        /// <summary>
        /// Zoom level, kept within MinZoom..MaxZoom; one level more doubles the scale.
        /// </summary>
        public double Zoom
        {
            get { return zoom; }
            set { zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value)); Invalidate(); }
        }

        /// <summary>
        /// Map point at the centre of the control.
        /// </summary>
        public PointLatLng Position
        {
            get { return position; }
            set { position = value; Invalidate(); }
        }

        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();

        public MouseButtons DragButton { get; set; } = MouseButtons.Right;

        public bool CanDragMap { get; set; } = true;

        public bool ShowCenter { get; set; } = true;

        public bool MarkersEnabled { get; set; } = true;

        public bool RoutesEnabled { get; set; } = true;

        public MouseWheelZoomType MouseWheelZoomType { get; set; }

        // The following only concern tiles, rotation or polygons, none of which this stand-in
        // draws; they are kept as set.
        public float Bearing { get; set; }

        public bool GrayScaleMode { get; set; }

        public bool NegativeMode { get; set; }

        public int LevelsKeepInMemmory { get; set; }

        public bool PolygonsEnabled { get; set; } = true;

        public int RetryLoadTile { get; set; }

        public bool ShowTileGridLines { get; set; }

        /// <summary>
        /// Pixels per degree: the whole 360 degrees of longitude span 256 pixels at zoom 0.
        /// </summary>
        private double PixelsPerDegree
        {
            get { return 256 * Math.Pow(2, zoom) / 360; }
        }

        private PointF ToLocal(PointLatLng p)
        {
            return new PointF((float)(Width / 2.0 + (p.Lng - position.Lng) * PixelsPerDegree), (float)(Height / 2.0 - (p.Lat - position.Lat) * PixelsPerDegree));
        }

        private PointLatLng ToLatLng(Point p)
        {
            return new PointLatLng(position.Lat - (p.Y - Height / 2.0) / PixelsPerDegree, position.Lng + (p.X - Width / 2.0) / PixelsPerDegree);
        }

        private void Overlays_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (GMapOverlay overlay in e.OldItems)
                    overlay.Control = null;
            if (e.NewItems != null)
                foreach (GMapOverlay overlay in e.NewItems)
                    overlay.Control = this;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            DrawGrid(g);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (GMapOverlay overlay in Overlays)
            {
                if (RoutesEnabled)
                    foreach (GMapRoute route in overlay.Routes)
                        if (route.Points.Count > 1)
                            g.DrawLines(route.Stroke, route.Points.ConvertAll(ToLocal).ToArray());
                if (MarkersEnabled)
                    foreach (GMapMarker marker in overlay.Markers)
                        marker.OnRender(g, Point.Round(ToLocal(marker.Position)));
            }
            if (ShowCenter)
            {
                g.DrawLine(Pens.Red, Width / 2 - 5, Height / 2, Width / 2 + 5, Height / 2);
                g.DrawLine(Pens.Red, Width / 2, Height / 2 - 5, Width / 2, Height / 2 + 5);
            }
            if (mapProvider != null)
            {
                string name = mapProvider.Name + " (no tiles)";
                g.DrawString(name, Font, Brushes.Gray, Width - g.MeasureString(name, Font).Width - 4, 4);
            }
            if (hoveredMarker != null && !String.IsNullOrEmpty(hoveredMarker.ToolTipText))
            {
                Point p = Point.Round(ToLocal(hoveredMarker.Position));
                SizeF size = g.MeasureString(hoveredMarker.ToolTipText, Font);
                RectangleF box = new RectangleF(p.X + 12, p.Y - GMapMarker.HeadHeight - size.Height - 4, size.Width + 6, size.Height + 4);
                g.FillRectangle(Brushes.White, box);
                g.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
                g.DrawString(hoveredMarker.ToolTipText, Font, Brushes.Black, box.X + 3, box.Y + 2);
            }
        }

        /// <summary>
        /// Draws meridians and parallels, labelled in degrees, at a round spacing of about 100 pixels.
        /// </summary>
        private void DrawGrid(Graphics g)
        {
            double step = Math.Pow(10, Math.Floor(Math.Log10(100 / PixelsPerDegree)));
            if (step * 5 <= 100 / PixelsPerDegree)
                step *= 5;
            else if (step * 2 <= 100 / PixelsPerDegree)
                step *= 2;
            step = Math.Min(step, 30);
            PointLatLng topLeft = ToLatLng(new Point(0, 0));
            PointLatLng bottomRight = ToLatLng(new Point(Width, Height));
            for (double lng = Math.Max(-180, Math.Ceiling(topLeft.Lng / step) * step); lng <= Math.Min(180, bottomRight.Lng); lng += step)
            {
                float x = ToLocal(new PointLatLng(0, lng)).X;
                g.DrawLine(Pens.LightGray, x, 0, x, Height);
                g.DrawString(lng.ToString("0.###", CultureInfo.InvariantCulture), Font, Brushes.DarkGray, x + 2, Height - Font.Height - 2);
            }
            for (double lat = Math.Max(-90, Math.Ceiling(bottomRight.Lat / step) * step); lat <= Math.Min(90, topLeft.Lat); lat += step)
            {
                float y = ToLocal(new PointLatLng(lat, 0)).Y;
                g.DrawLine(Pens.LightGray, 0, y, Width, y);
                g.DrawString(lat.ToString("0.###", CultureInfo.InvariantCulture), Font, Brushes.DarkGray, 2, y + 2);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // the wheel reaches the focused control
            Focus();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // MousePositionAndCenter: the point under the mouse becomes the centre
            position = ToLatLng(e.Location);
            Zoom += Math.Sign(e.Delta);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanDragMap && e.Button == DragButton)
            {
                dragging = true;
                dragStart = e.Location;
                dragStartPosition = position;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
            {
                Position = new PointLatLng(dragStartPosition.Lat + (e.Y - dragStart.Y) / PixelsPerDegree, dragStartPosition.Lng - (e.X - dragStart.X) / PixelsPerDegree);
                return;
            }
            // the marker whose pin head is under the mouse shows its tool tip
            GMapMarker hovered = null;
            if (MarkersEnabled)
                foreach (GMapOverlay overlay in Overlays)
                    foreach (GMapMarker marker in overlay.Markers)
                    {
                        PointF p = ToLocal(marker.Position);
                        if (Math.Abs(e.X - p.X) <= GMapMarker.HeadRadius && Math.Abs(e.Y - (p.Y - GMapMarker.HeadHeight)) <= GMapMarker.HeadRadius)
                            hovered = marker;
                    }
            if (hovered != hoveredMarker)
            {
                hoveredMarker = hovered;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// A named layer of routes and markers; adding to it redraws the control that shows it.
    /// </summary>
    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Routes.CollectionChanged += (sender, e) => Control?.Invalidate();
            Markers.CollectionChanged += (sender, e) => Control?.Invalidate();
        }

        public ObservableCollection<GMapRoute> Routes { get; } = new ObservableCollection<GMapRoute>();

        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();

        /// <summary>
        /// Control whose Overlays hold this overlay, or null.
        /// </summary>
        internal GMapControl Control { get; set; }
    }

    /// <summary>
    /// A line through map points, drawn with Stroke.
    /// </summary>
    public class GMapRoute
    {
        public GMapRoute(IEnumerable<PointLatLng> points, string name)
        {
            Points = new List<PointLatLng>(points);
            Name = name;
        }

        public string Name { get; }

        public List<PointLatLng> Points { get; }

        public Pen Stroke { get; set; } = new Pen(Color.MidnightBlue, 5);
    }

    /// <summary>
    /// A mark at a map point, with a tool tip shown when the mouse is over it.
    /// </summary>
    public abstract class GMapMarker
    {
        // size of a pin: its round head, this far above the marked point
        internal const int HeadRadius = 7;
        internal const int HeadHeight = 16;

        protected GMapMarker(PointLatLng pos)
        {
            Position = pos;
        }

        public PointLatLng Position { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// Draws the marker with its marked point at p (in control pixels).
        /// </summary>
        protected internal abstract void OnRender(Graphics g, Point p);
    }
}
