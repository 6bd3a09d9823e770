// Stand-in for AllenLib.WebDownloader of the outside library AllenLib: fetches a web page or file
// with a plain HTTP GET and returns its body as text.
using System.IO;
using System.Net;

namespace AllenLib
{
    public static class WebDownloader
    {
        /// <summary>
        /// GETs the url and returns the response body. A failed request, or one not answered
        /// within timeoutMilliseconds, throws WebException; the same limit applies to each read.
        /// </summary>
        public static string DownloadHTTPString(string url, int timeoutMilliseconds)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = timeoutMilliseconds;
            request.ReadWriteTimeout = timeoutMilliseconds;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
