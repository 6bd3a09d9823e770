using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Forms;

using MLSSatelliteWVMRLibrary;
using SkySonde_Processor.Properties;

namespace SkySonde_Processor
{
    /// <summary>
    /// Edits the program settings that no other window sets: MLS download, wind calculation and
    /// output file options. OK saves them; Cancel leaves them as they were.
    /// </summary>
    public partial class SkySondeSettingsDialog : Form
    {
        /// <summary>
        /// The MLS downloads switch on these exact texts.
        /// </summary>
        private static readonly string[] mlsDataServers = {
            "avdc.gsfc.nasa.gov (reliable, fast, HDF5)",
            "acdisc.gsfc.nasa.gov (less reliable, OPeNDAP)",
            "acdisc.sci.gsfc.nasa.gov (alternate OPeNDAP)" };

        public SkySondeSettingsDialog()
        {
            InitializeComponent();

            Settings settings = Settings.Default;

            // A stored server or version not in the list leaves the box empty, and OK then keeps
            // the stored value.
            mlsDataServerComboBox.Items.AddRange(mlsDataServers);
            mlsDataServerComboBox.SelectedIndex = Array.IndexOf(mlsDataServers, settings.mlsDataServer);
            foreach (MLSVersion version in Enum.GetValues(typeof(MLSVersion)))
                mlsVersionComboBox.Items.Add(version);
            mlsVersionComboBox.SelectedItem = settings.mlsVersion;

            mlsCoincidenceHoursTextBox.Text = settings.mlsCoincidenceHours.ToString(CultureInfo.InvariantCulture);
            mlsCoincidenceDegLatTextBox.Text = settings.mlsCoincidenceDegLat.ToString(CultureInfo.InvariantCulture);
            mlsCoincidenceDegLonTextBox.Text = settings.mlsCoincidenceDegLon.ToString(CultureInfo.InvariantCulture);
            downloadNearRealTimeMLSDataCheckBox.Checked = settings.downloadNearRealTimeMLSData;
            earthdataUsernameTextBox.Text = settings.earthdataUsername;
            earthdataPasswordTextBox.Text = settings.earthdataPassword;

            windCalculationWindowSizeTextBox.Text = settings.windCalculationWindowSize.ToString(CultureInfo.InvariantCulture);
            windCalculationUsePercentileMeanCheckBox.Checked = settings.windCalculationUsePercentileMean;
            bypassWindCalculationsCheckBox.Checked = settings.bypassWindCalculations;

            organizationNameTextBox.Text = settings.organizationName;
            // One investigator a line, "Last, First", as the output files list them.
            List<string> investigators = new List<string>();
            for (int i = 0; i < Math.Min(settings.investigatorNamesFirst.Count, settings.investigatorNamesLast.Count); i++)
                investigators.Add(settings.investigatorNamesLast[i] + ", " + settings.investigatorNamesFirst[i]);
            investigatorsTextBox.Lines = investigators.ToArray();
            outputFullDateTimeColumnsInFleoutCheckBox.Checked = settings.outputFullDateTimeColumnsInFleout;
            useFlightNumForCustomSeriesNamesCheckBox.Checked = settings.useFlightNumForCustomSeriesNames;
            outputWaterVaporDataCheckBox.Checked = settings.outputWaterVaporData;
        }

        /// <summary>
        /// Reads a number typed in the invariant culture, or tells the user which field is wrong.
        /// </summary>
        private bool ParseNumber(TextBox textBox, string name, out double value)
        {
            if (double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return true;
            ShowError(name + " must be a number.");
            textBox.Focus();
            return false;
        }

        private void ShowError(string text)
        {
            MessageBox.Show(this, text, "Invalid Setting", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Saves every setting at once, and only when all of them are valid; otherwise the dialog
        /// stays open and nothing is changed.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            double hours, degLat, degLon, windowSize;
            if (!ParseNumber(mlsCoincidenceHoursTextBox, "Coincidence hours", out hours) ||
                !ParseNumber(mlsCoincidenceDegLatTextBox, "Coincidence latitude", out degLat) ||
                !ParseNumber(mlsCoincidenceDegLonTextBox, "Coincidence longitude", out degLon) ||
                !ParseNumber(windCalculationWindowSizeTextBox, "Wind window size", out windowSize))
                return;

            // The output files need at least one investigator, with a first name to take the
            // initial from. Blank lines are skipped.
            StringCollection firstNames = new StringCollection();
            StringCollection lastNames = new StringCollection();
            foreach (string line in investigatorsTextBox.Lines)
            {
                if (line.Trim() == "")
                    continue;
                int comma = line.IndexOf(',');
                string lastName = comma < 0 ? "" : line.Substring(0, comma).Trim();
                string firstName = comma < 0 ? "" : line.Substring(comma + 1).Trim();
                if (lastName == "" || firstName == "")
                {
                    ShowError("Each investigator line must read \"Last, First\": " + line);
                    return;
                }
                lastNames.Add(lastName);
                firstNames.Add(firstName);
            }
            if (firstNames.Count == 0)
            {
                ShowError("At least one investigator is needed.");
                return;
            }

            Settings settings = Settings.Default;
            if (mlsDataServerComboBox.SelectedItem != null)
                settings.mlsDataServer = (string)mlsDataServerComboBox.SelectedItem;
            if (mlsVersionComboBox.SelectedItem != null)
                settings.mlsVersion = (MLSVersion)mlsVersionComboBox.SelectedItem;
            settings.mlsCoincidenceHours = hours;
            settings.mlsCoincidenceDegLat = degLat;
            settings.mlsCoincidenceDegLon = degLon;
            settings.downloadNearRealTimeMLSData = downloadNearRealTimeMLSDataCheckBox.Checked;
            // Stored as typed; the downloads read them from here.
            settings.earthdataUsername = earthdataUsernameTextBox.Text;
            settings.earthdataPassword = earthdataPasswordTextBox.Text;

            settings.windCalculationWindowSize = windowSize;
            settings.windCalculationUsePercentileMean = windCalculationUsePercentileMeanCheckBox.Checked;
            settings.bypassWindCalculations = bypassWindCalculationsCheckBox.Checked;

            settings.organizationName = organizationNameTextBox.Text;
            settings.investigatorNamesFirst = firstNames;
            settings.investigatorNamesLast = lastNames;
            settings.outputFullDateTimeColumnsInFleout = outputFullDateTimeColumnsInFleoutCheckBox.Checked;
            settings.useFlightNumForCustomSeriesNames = useFlightNumForCustomSeriesNamesCheckBox.Checked;
            settings.outputWaterVaporData = outputWaterVaporDataCheckBox.Checked;

            settings.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
