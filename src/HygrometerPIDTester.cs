using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using AllenLib;
using SkySonde_Processor.DataModels;
using ZedGraph;

namespace SkySonde_Processor
{
    /// <summary>
    /// Replays the hygrometer mirror heater PID controller over the flight with P, I and D gains
    /// the user enters, and plots the simulated heater output against the recorded mirror heat
    /// versus elapsed time. Nothing is written to the data set.
    /// </summary>
    /// <remarks>
    /// The controller is the one HygrometerData's PID back-calculation replays (setpoint, clamps,
    /// step rate, starting row and integral seed), with fixed gains in place of its gain table.
    /// </remarks>
    public partial class HygrometerPIDTester : Form
    {
        // Taken from the PID back-calculation in HygrometerData.
        private const int START_ROW_INDEX = 400;
        private const int STEPS_PER_SECOND = 24;
        private const int MIRROR_SET_TEMP = 32767;
        private const float MIRROR_MIN_INTEGRAL = -1000;
        private const int MIRROR_MAX_TEMP_DEG_C = 40;
        private const int MAX_HEATER_OUTPUT = ushort.MaxValue;

        private RadiosondeData radiosondeData;
        private HygrometerData hygrometerData;
        private DataSet dataSet;

        private PointPairList recordedList = new PointPairList();
        private PointPairList simulatedList = new PointPairList();

        /// <summary>
        /// Throws before any controls are built if the frost coverage, mirror heat or frost point
        /// column is missing.
        /// </summary>
        public HygrometerPIDTester(RadiosondeData radiosondeData, HygrometerData hygrometerData)
        {
            if (hygrometerData.FilteredFrostCoverageIndex < 0 || hygrometerData.MirrorHeatIndex < 0 || hygrometerData.FrostpointIndex < 0)
                throw new Exception("Missing hygrometer fields for PID testing");

            InitializeComponent();

            this.radiosondeData = radiosondeData;
            this.hygrometerData = hygrometerData;
            this.dataSet = hygrometerData.DataSet;

            zedGraphControl1.GraphPane.Title.Text = "Mirror Heat vs Time";
            zedGraphControl1.GraphPane.XAxis.Title.Text = "Elapsed Time [min]";
            zedGraphControl1.GraphPane.YAxis.Title.Text = dataSet.GetHeaderFieldNameWithUnits(hygrometerData.MirrorHeatIndex);
            zedGraphControl1.GraphPane.Legend.Position = LegendPos.BottomCenter;

            zedGraphControl1.GraphPane.AddCurve("Recorded Mirror Heat", recordedList, Color.Blue, SymbolType.None);
            zedGraphControl1.GraphPane.AddCurve("Simulated Mirror Heat", simulatedList, Color.Red, SymbolType.None);

            // The back-calculation's gains for a warm mirror before the low-level clear.
            pGainTextBox.Text = "4";
            iGainTextBox.Text = "0.005";
            dGainTextBox.Text = "120";

            RunSimulation(4f, 0.005f, 120f);
        }

        /// <summary>
        /// Fills the recorded and simulated point lists and redraws the plot. Between two good
        /// rows the controller runs STEPS_PER_SECOND times a second on linearly interpolated
        /// filtered frost coverage; each row gets the output of its last step.
        /// </summary>
        private void RunSimulation(float pGain, float iGain, float dGain)
        {
            recordedList.Clear();
            simulatedList.Clear();

            float integral = (float)ExtraCalculations.FirstGoodValue(dataSet, START_ROW_INDEX, hygrometerData.MirrorHeatIndex, false);
            int previousError = MIRROR_SET_TEMP;
            double previousFrostCoverage = double.NaN;
            DateTime previousDateTime = DateTime.MinValue;

            for (int i = START_ROW_INDEX; i < dataSet.Count; i++)
            {
                DataRow row = dataSet[i];
                double elapsedMinutes = row[radiosondeData.ElapsedMinutesIndex, false, true];

                double recordedHeat = row[hygrometerData.MirrorHeatIndex, false, true];
                if (!double.IsNaN(recordedHeat))
                    recordedList.Add(elapsedMinutes, recordedHeat);

                double frostCoverage = row[hygrometerData.FilteredFrostCoverageIndex, false, true];
                if (double.IsNaN(frostCoverage) || row.DateTime == DateTime.MinValue)
                    continue;

                // The first good row only becomes the starting sample.
                if (double.IsNaN(previousFrostCoverage))
                {
                    previousFrostCoverage = frostCoverage;
                    previousDateTime = row.DateTime;
                    continue;
                }

                // With one step or fewer the row is skipped and the previous sample kept.
                int steps = (int)Math.Round((row.DateTime - previousDateTime).TotalSeconds * STEPS_PER_SECOND, 0);
                if (steps <= 1)
                    continue;

                double output = double.NaN;
                bool stopped = false;
                for (int j = 0; j < steps; j++)
                {
                    int coverage = (int)(previousFrostCoverage + (frostCoverage - previousFrostCoverage) * j / (steps - 1));

                    // A nearly saturated coverage or a mirror at 40 deg C or more ends the row and
                    // keeps the previous sample, as in the back-calculation.
                    if (coverage > 65530 || (int)row[hygrometerData.FrostpointIndex, false, true] >= MIRROR_MAX_TEMP_DEG_C)
                    {
                        stopped = true;
                        break;
                    }

                    int error = MIRROR_SET_TEMP - coverage;
                    float p = pGain * error;
                    integral += iGain * error;
                    if (integral > MAX_HEATER_OUTPUT) integral = MAX_HEATER_OUTPUT;
                    else if (integral < MIRROR_MIN_INTEGRAL) integral = MIRROR_MIN_INTEGRAL;
                    float d = dGain * (error - previousError);
                    previousError = error;

                    int heat = (int)(p + integral + d);
                    output = Math.Max(0, Math.Min(MAX_HEATER_OUTPUT, heat));
                }

                if (!double.IsNaN(output))
                    simulatedList.Add(elapsedMinutes, output);

                if (!stopped)
                {
                    previousFrostCoverage = frostCoverage;
                    previousDateTime = row.DateTime;
                }
            }

            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        /// <summary>
        /// Reruns the simulation with the gains in the text boxes.
        /// </summary>
        private void runButton_Click(object sender, EventArgs e)
        {
            float pGain, iGain, dGain;
            if (!float.TryParse(pGainTextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out pGain) ||
                !float.TryParse(iGainTextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out iGain) ||
                !float.TryParse(dGainTextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dGain))
            {
                ErrorStatusHandler.ReportStatusErrorMessage("Invalid PID gain for hygrometer PID test");
                return;
            }

            RunSimulation(pGain, iGain, dGain);
        }
    }
}
