using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;
using Xunit;

// The tests share the message handler, the settings and the working directory, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// Loads flights the way the batch window does: the window itself is the display, a
    /// ControllerFactory makes the controllers and messages go through MessageHandler. Output
    /// files go to a fresh folder per test.
    /// </summary>
    internal static class FlightHarness
    {
        private static BatchProcessingForm window;
        private static readonly ControllerFactory factory;

        static FlightHarness()
        {
            // The window reads its data files from the working directory, as the program does.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            window = new BatchProcessingForm();
            factory = new ControllerFactory();
            // Every report still reaches the window; the tests also keep a copy.
            AllenLib.ErrorStatusHandler.StatusErrorUpdateDelegate show = AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE;
            AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = (shortMessage, longMessage, box, isError) =>
            {
                lock (Reports) Reports.Add((isError ? "ERROR: " : "") + shortMessage);
                show(shortMessage, longMessage, box, isError);
            };
        }

        /// <summary> The status and error reports since the last CopyToNewFolder, errors marked "ERROR: ". </summary>
        public static readonly List<string> Reports = new List<string>();

        public static BatchProcessingForm Window { get { return window; } }

        public static string Data(string relativePath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", relativePath);
        }

        /// <summary> The output folder of the last CopyToNewFolder: "out" inside it, empty at first. </summary>
        public static string OutputDir { get; private set; }

        /// <summary> The lines of a file written to OutputDir, trimmed. </summary>
        public static string[] ReadOutput(string name)
        {
            return File.ReadAllLines(Path.Combine(OutputDir, name)).Select(l => l.Trim()).ToArray();
        }

        /// <summary> A copy of the named files (from data/) in a new folder; its "out" subfolder becomes the output folder. </summary>
        public static string CopyToNewFolder(params string[] relativePaths)
        {
            string folder = Path.Combine(Path.GetTempPath(), "skysonde-" + Guid.NewGuid().ToString("N"));
            OutputDir = Path.Combine(folder, "out");
            Directory.CreateDirectory(OutputDir);
            foreach (string p in relativePaths)
                File.Copy(Data(p), Path.Combine(folder, Path.GetFileName(p)));
            Properties.Settings.Default.outputDir = OutputDir;
            lock (Reports) Reports.Clear();
            return folder;
        }

        /// <summary> Copies the flight (from data/) to a new folder, as CopyToNewFolder does, and loads the copy. </summary>
        public static AbstractController LoadCopy(string relativePath)
        {
            return Load(Path.Combine(CopyToNewFolder(relativePath), Path.GetFileName(relativePath)));
        }

        public static AbstractController Load(string path, DataLoader.DataLoaderOptions options = DataLoader.DataLoaderOptions.NONE)
        {
            return factory.CreateController(path, options, window, window.SetProgress);
        }

        /// <summary> Sends a message as the window does; plots are sent with doneWhenProcessed, as a menu would. </summary>
        public static void Send(MessageCategory category, string name, object data = null, bool doneWhenProcessed = false)
        {
            MessageHandler.Instance.SendMessage(new Message(category, name, doneWhenProcessed, data));
        }
    }
}
