using System;
using System.IO;
using System.Windows.Forms;

namespace SkySonde_Processor
{
    /// <summary>
    /// Static holder for error reporting, so one log writer, one switch and one listener are shared
    /// across the whole app.
    /// </summary>
    public class ErrorHandler
    {
        /// <summary>
        /// When this is null, no error log is written. The caller opens and closes the writer.
        /// </summary>
        private static StreamWriter errorWriter = null;
        public static StreamWriter ErrorWriter
        {
            get { return errorWriter; }
            set { errorWriter = value; }
        }

        /// <summary>
        /// Global override. When false, no message box appears even if showMessageBox is true, but
        /// logging and the callback still run.
        /// </summary>
        public static bool MessageBoxEnabled = true;

        public delegate void MessageDelegate(string errorShort, string errorLong);
        /// <summary>
        /// Only the setter is public, so callers can replace the listener but cannot read it.
        /// </summary>
        public static MessageDelegate ErrorMessageCallback
        {
            private get;
            set;
        }



        /// <summary>
        /// This function will send an error message to the error log file as well as display a MessageBox
        /// containing the error message   
        /// NOTE THAT THIS FUNCTION CAN THROW AN EXCEPTION!
        /// </summary>
        /// <param name="shortDescription">A brief description of the error</param>
        /// <param name="longDescription">A long description of the error with additional data (file name, exception text, etc...)</param>
        public static void ReportError(string shortDescription, string longDescription, bool showMessageBox)
        {
            ReportError(null, shortDescription, longDescription, showMessageBox);
        }

        /// <summary>
        /// This function will send an error message to the error log file as well as display a MessageBox
        /// containing the error message   
        /// NOTE THAT THIS FUNCTION CAN THROW AN EXCEPTION!
        /// </summary>
        /// <param name="shortDescription">A brief description of the error</param>
        /// <param name="longDescription">A long description of the error with additional data (file name, exception text, etc...)</param>
        public static void ReportError(string shortDescription, string longDescription)
        {
            ReportError(null, shortDescription, longDescription, true);
        }


        /// <summary>
        /// This function will send an error message to the error log file as well as display a MessageBox
        /// containing the error message   
        /// NOTE THAT THIS FUNCTION CAN THROW AN EXCEPTION!
        /// </summary>
        /// <param name="parentWindow">The parent window to which (owner of this message box) this message box message belongs to (maybe null for root window)</param>
        /// <param name="shortDescription">A brief description of the error</param>
        /// <param name="longDescription">A long description of the error with additional data (file name, exception text, etc...)</param>
        public static void ReportError(IWin32Window parentWindow, string shortDescription, string longDescription)
        {
            ReportError(parentWindow, shortDescription, longDescription, true);
        }


        /// <summary>
        /// This function will send an error message to the error log file as well as display a MessageBox
        /// containing the error message   
        /// NOTE THAT THIS FUNCTION CAN THROW AN EXCEPTION!
        /// </summary>
        /// <param name="parentWindow">The parent window to which (owner of this message box) this message box message belongs to (maybe null for root window)</param>
        /// <param name="shortDescription">A brief description of the error</param>
        /// <param name="longDescription">A long description of the error with additional data (file name, exception text, etc...)</param>
        public static void ReportError(IWin32Window parentWindow, string shortDescription, string longDescription, bool showMessageBox)
        {
            // The message box is modal and comes first, so the log entry and the callback wait
            // until the user dismisses it.
            if (MessageBoxEnabled && showMessageBox)
            {
                if (parentWindow == null)
                    MessageBox.Show(shortDescription + ":\n" + longDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(parentWindow, shortDescription + ":\n" + longDescription, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (errorWriter != null)
            {
                // The date and time come from the current culture's short and long formats. The
                // extra "\n\n" leaves blank lines between entries.
                errorWriter.WriteLine(String.Format("{0} {1}\n{2}:\n{3}\n\n", DateTime.UtcNow.ToShortDateString(), DateTime.UtcNow.ToLongTimeString(), shortDescription, longDescription));
                // Each entry is flushed so the log holds every error written before an abnormal
                // exit.
                errorWriter.Flush();
            }

            // The callback runs last, so an exception from the message box or the writer means it
            // is never called.
            if (ErrorMessageCallback != null)
                ErrorMessageCallback(shortDescription, longDescription);
        }
    }
}
