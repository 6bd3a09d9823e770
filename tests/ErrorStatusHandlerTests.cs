using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class ErrorStatusHandlerTests
    {
        // Stands in for BatchProcessingForm until it enters the build: a status strip and a
        // callback that, like the window's StatusErrorUpdate_NOT_TREAD_SAFE, writes the label.
        private class StatusForm : Form
        {
            public readonly StatusStrip Strip = new StatusStrip();
            public readonly ToolStripStatusLabel Label = new ToolStripStatusLabel();
            public readonly List<string> Calls = new List<string>();
            private readonly int uiThread = Thread.CurrentThread.ManagedThreadId;

            public StatusForm()
            {
                Strip.Items.Add(Label);
                Controls.Add(Strip);
            }

            public void StatusErrorUpdate_NOT_TREAD_SAFE(string shortMessage, string longMessage, bool showMessageBox, bool isError)
            {
                Label.ForeColor = isError ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                Label.Text = shortMessage;
                Calls.Add(string.Format("{0} box={1} ui={2}", shortMessage, showMessageBox, Thread.CurrentThread.ManagedThreadId == uiThread));
            }
        }

        private static void PumpUntil(Func<bool> done)
        {
            DateTime limit = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < limit)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ReportsFromAWorkerThreadReachTheWindowOnItsThreadAndTheLog()
        {
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SkySonde_Processor.Tests.log");
            File.Delete(log);
            var flightHarnessUpdate = AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE;   // given back below, so later tests still see reports
            using (StatusForm form = new StatusForm())
            {
                form.Show();
                AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = form.StatusErrorUpdate_NOT_TREAD_SAFE;
                AllenLib.ErrorStatusHandler.InitializeLogging("SkySonde_Processor.Tests", form.Strip);

                Task.Run(() => AllenLib.ErrorStatusHandler.ReportStatus("Processing a.dat"));
                PumpUntil(() => form.Label.Text == "Processing a.dat");
                Assert.Equal(System.Drawing.Color.Black, form.Label.ForeColor);

                // The QuavedexLib name hands on to the same handler.
                Task.Run(() => QuavedexLib.ErrorStatusHandler.ReportError("Processing failed", "details"));
                PumpUntil(() => form.Label.Text == "Processing failed");
                Assert.Equal(System.Drawing.Color.Red, form.Label.ForeColor);
                Assert.Equal(new[] { "Processing a.dat box=False ui=True", "Processing failed box=True ui=True" }, form.Calls);

                AllenLib.ErrorStatusHandler.Close();
                // After Close a report goes nowhere and does not throw.
                AllenLib.ErrorStatusHandler.ReportStatusErrorMessage("late");
                Assert.Equal(2, form.Calls.Count);
            }
            AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = flightHarnessUpdate;
            string text = File.ReadAllText(log);
            Assert.Contains("GMT] Processing a.dat", text);
            Assert.Contains("GMT] Processing failed\r\ndetails", text);
        }
    }
}
