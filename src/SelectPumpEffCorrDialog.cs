using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SkySonde_Processor.DataModels.PumpEfficiency;

namespace SkySonde_Processor
{
    /// <summary>
    /// Lists the pump efficiency corrections loaded from pumpEff.xml and lets the user pick one.
    /// </summary>
    public partial class SelectPumpEffCorrDialog : Form
    {
        private PumpEfficiency pumpEff;

        /// <summary>
        /// The chosen correction. It is never null after OK, since OK is only enabled while a
        /// correction is selected.
        /// </summary>
        public PumpEfficiency PumpEff { get { return pumpEff; } }

        /// <summary>
        /// Selects the correction with the same name as currentPumpEfficiency, or the first one
        /// when it is null or not in the list.
        /// </summary>
        public SelectPumpEffCorrDialog(PumpEfficiency currentPumpEfficiency)
        {
            InitializeComponent();

            List<PumpEfficiency> corrections = DefaultPumpEfficiencies.Instance.PumpEfficiencyCorrectionList;
            foreach (PumpEfficiency correction in corrections)
                pumpEffListBox.Items.Add(correction);

            // The list box shows each entry's ToString, which is its name.
            int index = 0;
            if (currentPumpEfficiency != null)
                index = Math.Max(0, corrections.FindIndex(value => value.Name == currentPumpEfficiency.Name));
            if (corrections.Count > 0)
                pumpEffListBox.SelectedIndex = index;

            okButton.Enabled = pumpEff != null;
        }

        private void pumpEffListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            pumpEff = pumpEffListBox.SelectedItem as PumpEfficiency;
            descriptionLabel.Text = pumpEff != null ? pumpEff.Description : "";
            okButton.Enabled = pumpEff != null;
        }
    }
}
