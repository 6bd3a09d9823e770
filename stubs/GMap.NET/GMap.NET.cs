// Stand-in for the core namespace GMap.NET of the GMap.NET map library (not served by any registry here):
// the coordinate type, the access and mouse-wheel modes, and the map manager that holds the access mode.
// No tiles are fetched, so the access mode is only kept.
namespace GMap.NET
{
    /// <summary>
    /// A point given by latitude and longitude in degrees.
    /// </summary>
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }
    }

    /// <summary>
    /// Where map tiles may come from.
    /// </summary>
    public enum AccessMode
    {
        ServerAndCache,
        CacheOnly
    }

    /// <summary>
    /// How the mouse wheel zooms: at the point under the mouse, which becomes the new centre.
    /// </summary>
    public enum MouseWheelZoomType
    {
        MousePositionAndCenter
    }

    /// <summary>
    /// Map manager shared by every map control.
    /// </summary>
    public class GMaps
    {
        internal static readonly GMaps Instance = new GMaps();

        private GMaps()
        {
        }

        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
    }
}
