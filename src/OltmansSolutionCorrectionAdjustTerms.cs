using System;
using System.Globalization;
using System.Windows.Forms;

namespace SkySonde_Processor
{
    /// <summary>
    /// Edits the two terms of the Oltmans solution correction.
    /// </summary>
    public partial class OltmansSolutionCorrectionAdjustTerms : Form
    {
        private double termA;
        private double termB;

        /// <summary>
        /// Term A as entered; the value passed in unless OK was clicked.
        /// </summary>
        public double TermA { get { return termA; } }

        /// <summary>
        /// Term B as entered; the value passed in unless OK was clicked.
        /// </summary>
        public double TermB { get { return termB; } }

        public OltmansSolutionCorrectionAdjustTerms(double termA, double termB)
        {
            InitializeComponent();

            this.termA = termA;
            this.termB = termB;
            termATextBox.Text = termA.ToString(CultureInfo.InvariantCulture);
            termBTextBox.Text = termB.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps the dialog open, with nothing changed, while either text is not a number.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            double a, b;
            if (!double.TryParse(termATextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out a) ||
                !double.TryParse(termBTextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
            {
                MessageBox.Show(this, "Both terms must be numbers.", "Invalid Term", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            termA = a;
            termB = b;
            DialogResult = DialogResult.OK;
        }
    }
}
