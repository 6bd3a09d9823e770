// Stand-in for the outside data servers the program downloads from, which can't be reached here:
// the University of Wyoming sounding page (TEXT:LIST), NOAA's OMI/OMPS total ozone servlet and
// NOAA's Dobson total ozone station files. A small local HTTP server (127.0.0.1, port from the
// command line) that answers those three requests in the formats the program's parsers read, with
// values computed from each request (site, date, position) by plain formulas: NOT real data.
//
//   mono DataServer.exe <port> [folder holding uwyoNWSSoundingSites.xml and "Dobson Station Codes.csv"]
//
// It answers by the last part of the path, so the program's settings keep their paths and only
// the host changes:  .../sounding  .../SatO3DataServlet  .../dobson_to<CODE>.txt
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace DataServer
{
    public class LocalDataServer
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Sounding sites by station number: name, abbreviation, latitude, elevation [m].
        readonly Dictionary<string, (string abbrev, string name, double lat, double lon, double elev)> sites = new Dictionary<string, (string, string, double, double, double)>();
        // Dobson stations by code: latitude, longitude.
        readonly Dictionary<string, (double lat, double lon)> stations = new Dictionary<string, (double, double)>(StringComparer.OrdinalIgnoreCase);
        readonly HttpListener listener = new HttpListener();

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: mono DataServer.exe <port> [data folder]");
                return;
            }
            int port = int.Parse(args[0], Inv);
            LocalDataServer server = Start(port, args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory);
            string b = "http://127.0.0.1:" + port;
            Console.WriteLine("Stand-in data server on " + b + "/  (Ctrl+C stops it). Program settings:");
            Console.WriteLine("  uwyoSoundingURL   = " + b + "/cgi-bin/sounding");
            Console.WriteLine("  satelliteOzoneURL = " + b + "/gmd/grad/neubrew/servlet/SatO3DataServlet");
            Console.WriteLine("  dobsonDataURL     = " + b + "/aftp/data/ozwv/Dobson");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary> Reads the station lists from dataFolder and starts answering on 127.0.0.1:port. </summary>
        public static LocalDataServer Start(int port, string dataFolder)
        {
            LocalDataServer server = new LocalDataServer();
            server.ReadStationLists(dataFolder);
            server.listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(Inv) + "/");
            server.listener.Start();
            new Thread(server.Serve) { IsBackground = true, Name = "DataServer" }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        void ReadStationLists(string folder)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(folder, "uwyoNWSSoundingSites.xml"));
            foreach (XmlNode s in doc.SelectNodes("/sitelist/site"))
                sites[s["ID"].InnerText.Trim()] = (s["abbreviation"].InnerText.Trim(), s["name"].InnerText.Trim(),
                    double.Parse(s["latitude"].InnerText, Inv), double.Parse(s["longitude"].InnerText, Inv), double.Parse(s["elevation"].InnerText, Inv));

            string[] lines = File.ReadAllLines(Path.Combine(folder, "Dobson Station Codes.csv"));
            for (int i = 1; i < lines.Length; i++)
            {
                string[] p = lines[i].Split(',');
                if (p.Length < 4) continue;
                stations[p[0].Trim()] = (Degrees(p[p.Length - 2], "S"), Degrees(p[p.Length - 1], "W"));
            }
        }

        // "40.0 N" -> 40.0, "45.0 S" -> -45.0
        static double Degrees(string text, string negative)
        {
            string[] p = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return double.Parse(p[0], Inv) * (p[1] == negative ? -1 : 1);
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // listener closed
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    try { Reply(context, 500, "text/plain", "Server error: " + e.Message); } catch (Exception) { }
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            var q = context.Request.QueryString;
            if (last == "sounding")
                Reply(context, 200, "text/html", Sounding(q["STNM"], q["YEAR"], q["MONTH"], q["FROM"]));
            else if (last == "SatO3DataServlet")
                Reply(context, 200, "text/plain", SatelliteOzone(q["sat_id"], q["lat"], q["lon"], q["startdate"], q["enddate"]));
            else if (last.StartsWith("dobson_to", StringComparison.Ordinal) && last.EndsWith(".txt", StringComparison.Ordinal)
                     && stations.ContainsKey(last.Substring(9, last.Length - 13)))
                Reply(context, 200, "text/plain", DobsonFile(last.Substring(9, last.Length - 13).ToUpperInvariant()));
            else
                Reply(context, 404, "text/plain", "Not found: " + path);
        }

        static void Reply(HttpListenerContext context, int status, string type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        // ---------------------------------------------------------------- UWyo sounding (TEXT:LIST)

        /// <summary>
        /// The US standard atmosphere (1976, up to 32 km) with the troposphere warmed or cooled by
        /// season (12 K * |sin lat| * cos(2 pi (doy - peak) / 365.25), peak day 200 north, 17 south,
        /// fading to 0 at 11 km), pressure integrated hydrostatically from 1013.25 hPa at sea level,
        /// listed every 250 m from the site's elevation up to 10 hPa. RH falls from 70 % at the ground
        /// to 10 % at 11 km (2 % above); westerly winds (easterly within 20 deg of the equator) with a
        /// jet near 11 km, stronger in winter. An unknown station or date gets the server's "Can't get" page.
        /// </summary>
        string Sounding(string stnm, string year, string month, string fromDDHH)
        {
            DateTime when;
            if (stnm == null || !sites.ContainsKey(stnm) || fromDDHH == null || fromDDHH.Length != 4 ||
                !DateTime.TryParseExact(year + month + fromDDHH, "yyyyMMddHH", Inv, DateTimeStyles.None, out when))
                return "<HTML><BODY><H2>Can't get " + stnm + " Observations at " + fromDDHH + " " + month + " " + year + ".</H2></BODY></HTML>\n";

            var site = sites[stnm];
            double season = Math.Cos(2 * Math.PI * (when.DayOfYear - (site.lat >= 0 ? 200 : 17)) / 365.25);
            double dT = 12 * Math.Abs(Math.Sin(site.lat * Math.PI / 180)) * season;
            Func<double, double> temperatureK = zKm => StandardTemperatureK(zKm) + dT * Math.Max(0, 1 - zKm / 11);

            StringBuilder page = new StringBuilder();
            page.Append("<HTML>\n<TITLE>University of Wyoming - Radiosonde Data</TITLE>\n<BODY BGCOLOR=\"white\">\n");
            page.AppendFormat(Inv, "<H2>{0} {1} {2} Observations at {3:HH}Z {3:dd MMM yyyy}</H2>\n", stnm, site.abbrev, site.name, when);
            page.Append("<PRE>\n-----------------------------------------------------------------------------\n");
            page.Append("   PRES   HGHT   TEMP   DWPT   RELH   MIXR   DRCT   SKNT   THTA   THTE   THTV\n");
            page.Append("    hPa     m      C      C      %    g/kg    deg   knot     K      K      K \n");
            page.Append("-----------------------------------------------------------------------------\n");

            // Hydrostatic integration in steps of at most 10 m: dp/dz = -p g / (Rd T).
            double p = 1013.25, z = 0;
            Action<double> climb = top =>
            {
                int n = Math.Max(1, (int)Math.Ceiling((top - z) / 10));
                double h = (top - z) / n;
                for (int i = 0; i < n; i++, z += h)
                    p *= Math.Exp(-9.80665 * h / (287.05 * temperatureK((z + h / 2) / 1000)));
            };
            climb(site.elev);
            while (p > 10)
            {
                double zKm = z / 1000, tK = temperatureK(zKm), tC = tK - 273.15;
                double rh = zKm < 11 ? 70 - 60 * (zKm - site.elev / 1000) / (11 - site.elev / 1000) : 2;
                double es = 6.112 * Math.Exp(17.62 * tC / (243.12 + tC));        // Magnus, hPa
                double e = rh / 100 * es, ln = Math.Log(e / 6.112);
                double dewC = 243.12 * ln / (17.62 - ln);
                double r = 0.622 * e / (p - e);                                   // kg/kg
                double theta = tK * Math.Pow(1000 / p, 0.2857);
                double winter = 0.5 - 0.5 * season;                               // 0 summer .. 1 winter
                double knots = 10 + (30 + 40 * winter) * Math.Exp(-Math.Pow((zKm - 11) / 4, 2));
                double dir = ((Math.Abs(site.lat) < 20 ? 90 : 270) + 15 * Math.Sin(zKm / 3) + 360) % 360;
                page.AppendFormat(Inv, "{0,7:0.0}{1,7:0}{2,7:0.0}{3,7:0.0}{4,7:0}{5,7:0.00}{6,7:0}{7,7:0}{8,7:0.0}{9,7:0.0}{10,7:0.0}\n",
                    p, z, tC, dewC, rh, r * 1000, dir, knots, theta, theta * Math.Exp(2.5e6 * r / (1004 * tK)), theta * (1 + 0.61 * r));
                climb(z + 250);
            }
            page.Append("</PRE><H3>Station information and sounding indices</H3><PRE>\n");
            page.AppendFormat(Inv, "                         Station number: {0}\n                       Observation time: {1:yyMMdd/HHmm}\n", stnm, when);
            page.AppendFormat(Inv, "                       Station latitude: {0:0.00}\n                      Station longitude: {1:0.00}\n                      Station elevation: {2:0.0}\n", site.lat, site.lon, site.elev);
            page.Append("</PRE>\n<P>Stand-in data: a seasonally adjusted standard atmosphere, not an observation.</P>\n</BODY></HTML>\n");
            return page.ToString();
        }

        // US standard atmosphere 1976 temperature [K] at geopotential height zKm, up to 32 km.
        static double StandardTemperatureK(double zKm)
        {
            if (zKm < 11) return 288.15 - 6.5 * zKm;
            if (zKm < 20) return 216.65;
            return 216.65 + 1.0 * (Math.Min(zKm, 32) - 20) + 2.8 * Math.Max(0, zKm - 32);
        }

        // ---------------------------------------------------------------- total ozone

        /// <summary>
        /// Climatological total ozone [DU]: 260 + 90 sin^2(lat) + 50 sin^2(lat) cos(2 pi (doy - peak) / 365.25),
        /// peak day 90 in the north and 273 in the south (spring maximum; ~260 DU in the tropics,
        /// ~300-350 DU at mid latitudes, more towards the poles).
        /// </summary>
        public static double TotalOzone(double latitude, int dayOfYear)
        {
            double s2 = Math.Pow(Math.Sin(latitude * Math.PI / 180), 2);
            double peak = latitude >= 0 ? 90 : 273;
            return 260 + 90 * s2 + 50 * s2 * Math.Cos(2 * Math.PI * (dayOfYear - peak) / 365.25);
        }

        /// <summary>
        /// The servlet's text view: daily rows from startdate to enddate. The nearest-pixel value is
        /// the formula at the centre of the grid cell holding the position (OMI 0.25 deg, OMPS 1 deg),
        /// the interpolated value the formula at the position itself, InterpolPos 1 at a pixel centre
        /// falling to 0 at a cell corner.
        /// </summary>
        static string SatelliteOzone(string satId, string lat, string lon, string start, string end)
        {
            double la, lo, cell = satId == "OMI" ? 0.25 : 1.0;
            DateTime d0, d1;
            if ((satId != "OMI" && satId != "OMPS") || !double.TryParse(lat, NumberStyles.Float, Inv, out la) || !double.TryParse(lon, NumberStyles.Float, Inv, out lo)
                || !DateTime.TryParseExact(start, "yyyy-MM-dd", Inv, DateTimeStyles.None, out d0) || !DateTime.TryParseExact(end, "yyyy-MM-dd", Inv, DateTimeStyles.None, out d1))
                return "Error: bad request (sat_id OMI or OMPS, lat, lon, startdate and enddate yyyy-MM-dd needed)\n";

            double cLat = (Math.Floor(la / cell) + 0.5) * cell, cLon = (Math.Floor(lo / cell) + 0.5) * cell;
            double pos = Math.Max(0, 1 - Math.Sqrt(Math.Pow(la - cLat, 2) + Math.Pow(lo - cLon, 2)) / (cell / Math.Sqrt(2)));

            StringBuilder text = new StringBuilder();
            text.AppendFormat(Inv, "Satellite: {0}\nLatitude: {1:0.00000}\nLongitude: {2:0.00000}\nStart date: {3:yyyy-MM-dd}\nEnd date: {4:yyyy-MM-dd}\n", satId, la, lo, d0, d1);
            text.Append("Total ozone in Dobson units (stand-in: climatological formula, not satellite data)\n\n");
            text.Append("yyyy, MM, dd, O3_Nearest, O3_Interpolated, InterpolPos\n");
            for (DateTime d = d0; d <= d1; d = d.AddDays(1))
                text.AppendFormat(Inv, "{0:yyyy}, {0:MM}, {0:dd}, {1,10:0}, {2,14:0}, {3,10:0.0000}\n",
                    d, TotalOzone(cLat, d.DayOfYear), TotalOzone(la, d.DayOfYear), pos);
            return text.ToString();
        }

        /// <summary>
        /// A station's Dobson file: one direct-sun value a day at local solar noon from 2000-01-01
        /// to today, the total ozone formula at the station's latitude; days whose noon solar zenith
        /// angle (declination 23.44 sin(2 pi (284 + doy) / 365)) is 85 deg or more have no value.
        /// 12 space-separated columns, GMT date and time in the 4th and 5th, total ozone in the 7th.
        /// </summary>
        string DobsonFile(string code)
        {
            var st = stations[code];
            StringBuilder text = new StringBuilder();
            text.Append(code + " Dobson total ozone, daily direct-sun values (stand-in: climatological formula, not observations)\n");
            text.Append("Local_Date Local_Time Local_OA_Date GMT_Date GMT_Time GMT_OA_Date Total_Ozone Airmass Total_SO2 Uncertainty Station Obs_Code\n");
            TimeSpan noonOffset = TimeSpan.FromMinutes(Math.Round(-st.lon / 15 * 60));     // GMT of local solar noon
            for (DateTime day = new DateTime(2000, 1, 1); day <= DateTime.UtcNow.Date; day = day.AddDays(1))
            {
                double declination = 23.44 * Math.Sin(2 * Math.PI * (284 + day.DayOfYear) / 365);
                double zenith = Math.Abs(st.lat - declination);
                if (zenith >= 85) continue;
                DateTime local = day.AddHours(12), gmt = local + noonOffset;
                double ozone = TotalOzone(st.lat, day.DayOfYear);
                text.AppendFormat(Inv, "{0:yyyy/MM/dd} {0:HH:mm} {1:0.0000} {2:yyyy/MM/dd} {2:HH:mm} {3:0.0000} {4:0.0} {5:0.000} 0.0 {6:0.0} {7} DS\n",
                    local, local.ToOADate(), gmt, gmt.ToOADate(), ozone, 1 / Math.Cos(zenith * Math.PI / 180), ozone * 0.01, code);
            }
            return text.ToString();
        }
    }
}
