// Stand-in for AllenLib.ErrorStatusHandler of the outside library AllenLib: one static reporter of
// status and error messages. Each message goes to a plain log file and to the window's callback,
// which is run on the thread of the StatusStrip given to InitializeLogging.
using System;
using System.IO;
using System.Windows.Forms;

namespace AllenLib
{
    public static class ErrorStatusHandler
    {
        public delegate void StatusErrorUpdateDelegate(string shortMessage, string longMessage, bool showMessageBox, bool isError);

        /// <summary>
        /// The window's display method. It touches controls, so it is only called on the thread
        /// that owns the status strip. Whether a message box appears is left to it.
        /// </summary>
        public static StatusErrorUpdateDelegate StatusErrorUpdate_NOT_TREAD_SAFE;

        private static readonly object logLock = new object();
        private static StreamWriter logWriter = null;
        private static StatusStrip statusControl = null;

        /// <summary>
        /// Opens (appending) the log file "applicationName.log" in the user's local application
        /// data folder and remembers the strip whose thread runs the callback.
        /// </summary>
        public static void InitializeLogging(string applicationName, StatusStrip statusStrip)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(folder);
            lock (logLock)
            {
                if (logWriter != null) logWriter.Close();
                logWriter = new StreamWriter(Path.Combine(folder, applicationName + ".log"), true);
                logWriter.AutoFlush = true;
            }
            statusControl = statusStrip;
        }

        /// <summary> Closes the log file and lets go of the window; later reports go nowhere. </summary>
        public static void Close()
        {
            statusControl = null;
            StatusErrorUpdate_NOT_TREAD_SAFE = null;
            lock (logLock)
            {
                if (logWriter != null) logWriter.Close();
                logWriter = null;
            }
        }

        public static void ReportStatus(string message)
        {
            Report(message, message, false, false);
        }

        public static void ReportStatusMessage(string message)
        {
            Report(message, message, false, false);
        }

        public static void ReportStatusErrorMessage(string message)
        {
            Report(message, message, false, true);
        }

        public static void ReportStatusErrorMessage(string shortMessage, string longMessage)
        {
            Report(shortMessage, longMessage, false, true);
        }

        /// <summary> An error: like a status error, but the callback is asked for a message box. </summary>
        public static void ReportError(string message)
        {
            Report(message, message, true, true);
        }

        public static void ReportError(string shortMessage, string longMessage)
        {
            Report(shortMessage, longMessage, true, true);
        }

        private static void Report(string shortMessage, string longMessage, bool showMessageBox, bool isError)
        {
            DateTime d = DateTime.UtcNow;
            string stamp = string.Format("[{0}{1:d4}/{2:d2}/{3:d2} {4:d2}:{5:d2}:{6:d2} GMT] ", isError ? "Error at " : "", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
            lock (logLock)
            {
                // The long text gets its own line only when it adds something.
                if (logWriter != null)
                    logWriter.WriteLine(stamp + shortMessage + (longMessage != shortMessage && longMessage != "" ? "\r\n" + longMessage : ""));
            }

            StatusErrorUpdateDelegate update = StatusErrorUpdate_NOT_TREAD_SAFE;
            StatusStrip strip = statusControl;
            if (update == null) return;
            // Reports from a worker thread are queued to the strip's thread, so the worker does
            // not wait for the display.
            if (strip != null && strip.InvokeRequired)
                strip.BeginInvoke(update, shortMessage, longMessage, showMessageBox, isError);
            else
                update(shortMessage, longMessage, showMessageBox, isError);
        }
    }
}
