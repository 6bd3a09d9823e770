// Stand-in for GMap.NET.MapProviders of the GMap.NET map library: map providers by name only. The
// stand-in map control fetches no tiles, so a provider only names the map it would show.
using System.Collections.Generic;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// A source of map tiles, known here by its name.
    /// </summary>
    public class GMapProvider
    {
        internal GMapProvider(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The known map providers.
    /// </summary>
    public static class GMapProviders
    {
        public static GMapProvider GoogleMap { get; } = new GMapProvider("GoogleMap");

        /// <summary>
        /// Every provider, for choosing one in a list.
        /// </summary>
        public static List<GMapProvider> List { get; } = new List<GMapProvider>
        {
            GoogleMap, new GMapProvider("OpenStreetMap"), new GMapProvider("BingMap")
        };
    }
}
