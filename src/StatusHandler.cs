using System;
using System.Collections.Generic;
using System.IO;

namespace SkySonde_Processor
{
    /// <summary>
    /// Static holder for status reporting, so one buffer, one log writer and both listeners are
    /// shared app-wide.
    /// </summary>
    public class StatusHandler
    {
        private static StreamWriter statusWriter = null;
        public static StreamWriter StatusWriter
        {
            get { return statusWriter; }
            set { statusWriter = value; }
        }

        public delegate void MessageDelegate(string message);
        public static MessageDelegate StatusMessageCallback
        {
            private get;
            set;
        }
        public static MessageDelegate StatusErrorMessageCallback
        {
            private get;
            set;
        }

        /// <summary>
        /// The buffer keeps only the most recent 500 lines. Each report adds one line and drops at
        /// most the oldest one.
        /// </summary>
        private const int MAX_STATUS_MESSAGE_BUFFER_COUNT = 500;
        private static LinkedList<string> statusMessageBuffer = new LinkedList<string>();
        /// <summary>
        /// This returns the live list, so readers see later additions and removals.
        /// </summary>
        public static LinkedList<string> StatusMessageBuffer { get { return statusMessageBuffer; } } 

        /// <summary>
        /// This function will send any string message to the status log file and a status display
        /// </summary>
        /// <param name="message">The string to display</param>
        public static void ReportStatusMessage(string message)
        {
            DateTime d = DateTime.UtcNow;
            // The timestamp uses a fixed, culture-independent layout: a 4-digit year and 2-digit
            // month, day, hour, minute and second.
            string message_short = string.Format("[{0:d4}/{1:d2}/{2:d2} {3:d2}:{4:d2}:{5:d2} GMT] ", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
            statusMessageBuffer.AddLast(message_short + message);
            if (statusMessageBuffer.Count > MAX_STATUS_MESSAGE_BUFFER_COUNT)
                statusMessageBuffer.RemoveFirst();
            if (statusWriter != null)
            {
                statusWriter.WriteLine(message_short + message);
                statusWriter.Flush();
            }

            // The display receives the message without the timestamp that the buffer and the log
            // get.
            if (StatusMessageCallback != null)
                StatusMessageCallback(message);
        }


        /// <summary>
        /// This function will send an error message to the Status Log Output as well as the status display
        /// containing the report status error   
        /// NOTE THAT THIS FUNCTION CAN THROW AN EXCEPTION!
        /// </summary>
        /// <param name="error">The report status error message</param>
        public static void ReportStatusErrorMessage(string error)
        {
            // The same text serves as both the short and the full message.
            ReportStatusErrorMessage(error, error);
        }

        /// <summary>
        /// This function will send an error message to the Status Log Output as well as the status display
        /// containing the report status error   
        /// NOTE THAT THIS FUNCTION CAN THROW AN EXCEPTION!
        /// </summary>
        /// <param name="errorShort">The short report status error message</param>
        /// <param name="errorFull">The long report status error message</param>
        public static void ReportStatusErrorMessage(string errorShort, string errorFull)
        {
            DateTime d = DateTime.UtcNow;
            string message_short = string.Format("[Error at {0:d4}/{1:d2}/{2:d2} {3:d2}:{4:d2}:{5:d2} GMT] ", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
            // The buffer stores the full text, the log gets the short line followed by the full
            // text, and the display gets only the short text.
            statusMessageBuffer.AddLast(message_short + errorFull);
            if (statusMessageBuffer.Count > MAX_STATUS_MESSAGE_BUFFER_COUNT)
                statusMessageBuffer.RemoveFirst();
            if (statusWriter != null)
            {
                statusWriter.WriteLine(message_short + errorShort + "\r\n" + errorFull);
                statusWriter.Flush();
            }

            // When no error listener is set, the error falls back to the plain status listener.
            if (StatusErrorMessageCallback != null)
                StatusErrorMessageCallback(errorShort);
            else if (StatusMessageCallback != null)
                StatusMessageCallback(errorShort);
        }

        public static void ClearStatusMessages()
        {
            statusMessageBuffer.Clear();
            // Sends an empty string so the display can clear itself. The log file is left
            // untouched.
            if (StatusMessageCallback != null)
                StatusMessageCallback("");
        }
    }
}
