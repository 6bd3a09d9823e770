// Stand-in for QuavedexLib.ErrorStatusHandler of the outside library QuavedexLib: the same status and
// error reporter as AllenLib's under another name, so each call is handed on to AllenLib.ErrorStatusHandler.
namespace QuavedexLib
{
    public static class ErrorStatusHandler
    {
        public static void ReportStatusMessage(string message)
        {
            AllenLib.ErrorStatusHandler.ReportStatusMessage(message);
        }

        public static void ReportStatusErrorMessage(string message)
        {
            AllenLib.ErrorStatusHandler.ReportStatusErrorMessage(message);
        }

        public static void ReportError(string shortMessage, string longMessage)
        {
            AllenLib.ErrorStatusHandler.ReportError(shortMessage, longMessage);
        }
    }
}
