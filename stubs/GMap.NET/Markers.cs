// Stand-in for GMap.NET.WindowsForms.Markers of the GMap.NET map library: the pin marker, drawn as a
// coloured pin whose tip is on the marked point.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>
    /// Pin colours; the name is the colour.
    /// </summary>
    public enum GMarkerGoogleType
    {
        red
    }

    /// <summary>
    /// A map pin of the given colour.
    /// </summary>
    public class GMarkerGoogle : GMapMarker
    {
        private readonly Color color;

        public GMarkerGoogle(PointLatLng p, GMarkerGoogleType type) : base(p)
        {
            color = Color.FromName(type.ToString());
        }

        protected internal override void OnRender(Graphics g, Point p)
        {
            // a round head over a point that ends on the marked spot
            using (GraphicsPath path = new GraphicsPath())
            using (Brush brush = new SolidBrush(color))
            {
                path.AddPolygon(new Point[] { new Point(p.X - 6, p.Y - 14), new Point(p.X, p.Y), new Point(p.X + 6, p.Y - 14) });
                path.AddEllipse(p.X - HeadRadius, p.Y - HeadHeight - HeadRadius, 2 * HeadRadius, 2 * HeadRadius);
                path.FillMode = FillMode.Winding;
                g.FillPath(brush, path);
                g.DrawEllipse(Pens.Black, p.X - HeadRadius, p.Y - HeadHeight - HeadRadius, 2 * HeadRadius, 2 * HeadRadius);
                g.FillEllipse(Brushes.White, p.X - 2, p.Y - HeadHeight - 2, 4, 4);
            }
        }
    }
}
