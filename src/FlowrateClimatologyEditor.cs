using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Forms;

using SkySonde_Processor.Properties;

namespace SkySonde_Processor
{
    /// <summary>
    /// Edits the twelve monthly values of the flowrate climatology setting, January first, which
    /// the ozonesonde "Climatology" flowrate correction applies by launch month.
    /// </summary>
    public partial class FlowrateClimatologyEditor : Form
    {
        private TextBox[] monthTextBoxes = new TextBox[12];

        public FlowrateClimatologyEditor()
        {
            InitializeComponent();

            // One row per month, January to June in the left column and July to December in the
            // right one.
            for (int i = 0; i < 12; i++)
            {
                int x = 12 + (i / 6) * 150;
                int y = 12 + (i % 6) * 26;

                Label monthLabel = new Label();
                monthLabel.AutoSize = true;
                monthLabel.Location = new System.Drawing.Point(x, y + 3);
                monthLabel.Text = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(i + 1) + ":";

                monthTextBoxes[i] = new TextBox();
                monthTextBoxes[i].Location = new System.Drawing.Point(x + 70, y);
                monthTextBoxes[i].Size = new System.Drawing.Size(70, 20);
                monthTextBoxes[i].TabIndex = i;
                // A setting with fewer than twelve values leaves the later months blank.
                if (i < Settings.Default.flowrateClimatology.Count)
                    monthTextBoxes[i].Text = Settings.Default.flowrateClimatology[i];

                Controls.Add(monthLabel);
                Controls.Add(monthTextBoxes[i]);
            }
        }

        /// <summary>
        /// Saves the twelve values only when every month holds a number; otherwise the dialog
        /// stays open and the setting is unchanged.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            StringCollection flowrates = new StringCollection();
            for (int i = 0; i < 12; i++)
            {
                double flowrate;
                if (!double.TryParse(monthTextBoxes[i].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out flowrate))
                {
                    MessageBox.Show(this, "The value for " + CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(i + 1) +
                        " is not a number.", "Invalid Flowrate Climatology", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    monthTextBoxes[i].Focus();
                    return;
                }
                flowrates.Add(flowrate.ToString(CultureInfo.InvariantCulture));
            }

            Settings.Default.flowrateClimatology = flowrates;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
