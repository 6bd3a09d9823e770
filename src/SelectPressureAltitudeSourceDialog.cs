using System.Collections.Generic;
using System.Windows.Forms;

namespace SkySonde_Processor
{
    /// <summary>
    /// Lets the user pick the pressure and altitude sources of the flight from the names the
    /// caller offers; the current sources are selected when the dialog opens.
    /// </summary>
    public partial class SelectPressureAltitudeSourceDialog : Form
    {
        /// <summary>
        /// The pressure source name chosen in the dialog.
        /// </summary>
        public string SelectedPressureSource { get { return (string)pressureSourceComboBox.SelectedItem; } }

        /// <summary>
        /// The altitude source name chosen in the dialog.
        /// </summary>
        public string SelectedAltitudeSource { get { return (string)altitudeSourceComboBox.SelectedItem; } }

        /// <summary>
        /// Fills both lists and selects the entries at the given indices.
        /// </summary>
        public SelectPressureAltitudeSourceDialog(List<string> pressureSources, List<string> altitudeSources, int pressureSourceIndex, int altitudeSourceIndex)
        {
            InitializeComponent();

            pressureSourceComboBox.Items.AddRange(pressureSources.ToArray());
            altitudeSourceComboBox.Items.AddRange(altitudeSources.ToArray());
            pressureSourceComboBox.SelectedIndex = pressureSourceIndex;
            altitudeSourceComboBox.SelectedIndex = altitudeSourceIndex;
        }
    }
}
