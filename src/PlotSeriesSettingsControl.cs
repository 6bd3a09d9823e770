/*
 * A WinForms user control that edits one SeriesSettings object for a ZedGraph plot series.
 * LoadFromSeriesSettings must be called first: it keeps a reference to the caller's object and
 * copies its values into the controls. UpdateXYDataSource then writes new data columns straight
 * into that object, and GetSeriesSettings writes every control back into the same object and
 * returns it. Chosen colors live in the two ColorDialogs, and the buttons' BackColor only shows
 * them, so every path that changes one must change the other.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ZedGraph;

using static SkySonde_Processor.DataModels.PlottableData;
using SkySonde_Processor.DataModels.Names;

namespace SkySonde_Processor
{
    public partial class PlotSeriesSettingsControl : UserControl
    {
        public PlotSeriesSettingsControl()
        {
            InitializeComponent();
            // Outside the designer, every combo box starts with a valid item selected instead of
            // none.
            if (!DesignMode) ClearSeriesSettingsAndDisplay();
        }

        /// <summary>
        /// Null until LoadFromSeriesSettings runs. UpdateXYDataSource and GetSeriesSettings throw
        /// while it is null, and both change this shared object in place.
        /// </summary>
        SeriesSettings settings = null;
        /// <summary>
        /// Source of the channel values for randomColorButton_Click.
        /// </summary>
        Random random = new Random();

        /// <summary>
        /// Resets the controls to defaults: Circle, Solid, primary axes and Both, with the range
        /// boxes empty. The settings reference and the name and data-source boxes are left as they
        /// were.
        /// </summary>
        public void ClearSeriesSettingsAndDisplay()
        {
            // GetSeriesSettings reads colors from the dialogs, so they are synced to the buttons'
            // default blue and green.
            ascentColorDialog.Color = seriesAscentColorButton.BackColor;
            descentColorDialog.Color = seriesDescentColorButton.BackColor;

            seriesSymbolStyleComboBox.SelectedIndex = 0;
            seriesLineStyleComboBox.SelectedIndex = 0;

            seriesXAxisComboBox.SelectedIndex = 0;
            seriesYAxisComboBox.SelectedIndex = 0;

            seriesAscentDescentComboBox.SelectedIndex = 0;

            xMinTextBox.Text = "";
            xMaxTextBox.Text = "";
            yMinTextBox.Text = "";
            yMaxTextBox.Text = "";
        }

        public void LoadFromSeriesSettings(SeriesSettings settings)
        {
            this.settings = settings;

            // If there is no header dictionary, or it returns an empty name, the label becomes
            // "index = N", for example "index = 3".
            string xName = "";
            string xUnit = "";
            string yName = "";
            string yUnit = "";
            if (settings.DataSet.HeaderDict != null)
            {
                xName = settings.DataSet.HeaderDict.GetHeaderFieldName(settings.XIndex);
                xUnit = settings.DataSet.HeaderDict.GetHeaderFieldUnit(settings.XIndex);
                yName = settings.DataSet.HeaderDict.GetHeaderFieldName(settings.YIndex);
                yUnit = settings.DataSet.HeaderDict.GetHeaderFieldUnit(settings.YIndex);
            }
            if (xName == "") xName = "index = " + settings.XIndex.ToString();
            if (yName == "") yName = "index = " + settings.YIndex.ToString();

            // Trim drops the trailing space when the unit is empty, so "Temp" plus "" shows as
            // "Temp".
            seriesXDataSourceTextBox.Text = (xName + " " + xUnit).Trim();
            seriesYDataSourceTextBox.Text = (yName + " " + yUnit).Trim();
            seriesFlagTypeTextBox.Text = DataModels.DataRow.GetFlagName(settings.FlagType);

            // An empty stored name gets a default built from the field names without units, such
            // as "Temp vs Time".
            if (settings.Name == "") seriesNameTextBox.Text = yName + " vs " + xName;
            else seriesNameTextBox.Text = settings.Name;

            seriesAscentColorButton.BackColor = settings.AscentColor;
            ascentColorDialog.Color = settings.AscentColor;

            seriesDescentColorButton.BackColor = settings.DescentColor;
            descentColorDialog.Color = settings.DescentColor;

            // Indexes follow the designer's item order: Circle, Diamond, Square, Triangle, None.
            // Any other ZedGraph symbol type is shown as Circle.
            seriesSymbolStyleComboBox.SelectedIndex = 4;
            switch (settings.SymbolType)
            {
                case SymbolType.Circle:
                    seriesSymbolStyleComboBox.SelectedIndex = 0;
                    break;
                case SymbolType.Diamond:
                    seriesSymbolStyleComboBox.SelectedIndex = 1;
                    break;
                case SymbolType.Square:
                    seriesSymbolStyleComboBox.SelectedIndex = 2;
                    break;
                case SymbolType.Triangle:
                    seriesSymbolStyleComboBox.SelectedIndex = 3;
                    break;
                case SymbolType.None:
                    seriesSymbolStyleComboBox.SelectedIndex = 4;
                    break;
                default:
                    seriesSymbolStyleComboBox.SelectedIndex = 0;
                    break;
            }
            // The designer limits this box to 1 through 20, and the NumericUpDown setter throws
            // for a value outside that range.
            seriesSymbolSizeNumericUpDown.Value = (decimal)settings.SymbolSize;


            // Indexes follow the order Solid, Dash, Dash Dot, Dash Dot Dot, Dot, None. Other dash
            // styles are shown as Solid.
            seriesLineStyleComboBox.SelectedIndex = 5;
            switch (settings.LineDashStyle)
            {
                case DashStyle.Solid:
                    seriesLineStyleComboBox.SelectedIndex = 0;
                    break;
                case DashStyle.Dash:
                    seriesLineStyleComboBox.SelectedIndex = 1;
                    break;
                case DashStyle.DashDot:
                    seriesLineStyleComboBox.SelectedIndex = 2;
                    break;
                case DashStyle.DashDotDot:
                    seriesLineStyleComboBox.SelectedIndex = 3;
                    break;
                case DashStyle.Dot:
                    seriesLineStyleComboBox.SelectedIndex = 4;
                    break;
                default:
                    seriesLineStyleComboBox.SelectedIndex = 0;
                    break;
            }
            // "None" is not a DashStyle but stands for a hidden line. It is applied after the
            // switch so it overrides whatever style was picked there.
            if (!settings.LineVisible) seriesLineStyleComboBox.SelectedIndex = 5;
            seriesLineSizeNumericUpDown.Value = (decimal)settings.LineSize;

            if (settings.IsX2Axis) seriesXAxisComboBox.SelectedIndex = 1;
            else seriesXAxisComboBox.SelectedIndex = 0;

            if (settings.IsY2Axis) seriesYAxisComboBox.SelectedIndex = 1;
            else seriesYAxisComboBox.SelectedIndex = 0;

            seriesIncludePreflightCheckBox.Checked = settings.IncludePreflight;

            seriesBadDataVisibleCheckBox.Checked = settings.BadDataVisible;

            // NaN means no limit, and in that case the box keeps its earlier text. ToString and
            // the later TryParse both use the current culture, so a value survives the round trip.
            if (!double.IsNaN(settings.XRange.Min)) xMinTextBox.Text = settings.XRange.Min.ToString() ?? "";
            if (!double.IsNaN(settings.XRange.Max)) xMaxTextBox.Text = settings.XRange.Max.ToString() ?? "";

            if (!double.IsNaN(settings.YRange.Min)) yMinTextBox.Text = settings.YRange.Min.ToString() ?? "";
            if (!double.IsNaN(settings.YRange.Max)) yMaxTextBox.Text = settings.YRange.Max.ToString() ?? "";


            // A mode other than these three leaves the previous selection in place.
            if (settings.AscentDescentMode == AscentDescentType.BOTH) seriesAscentDescentComboBox.SelectedIndex = 0;
            else if (settings.AscentDescentMode == AscentDescentType.ASCENT) seriesAscentDescentComboBox.SelectedIndex = 1;
            else if (settings.AscentDescentMode == AscentDescentType.DESCENT) seriesAscentDescentComboBox.SelectedIndex = 2;

            seriesUseAscentDescentLabelsCheckBox.Checked = settings.UseAscentDescentLabels;
        }

        /// <summary>
        /// Stores the new X and Y columns and flag type in the settings at once, without waiting
        /// for GetSeriesSettings. It then refreshes the read-only labels and always overwrites the
        /// name box.
        /// </summary>
        public void UpdateXYDataSource(int xIndex, int yIndex, DataModels.DataRow.FlagType flagType)
        {
            if (settings == null) throw new Exception("Series settings not initialized.  Call LoadFromSeriesSettings first.  ");
            
            settings.XIndex = xIndex;
            settings.YIndex = yIndex;
            settings.FlagType = flagType;

            string xName = "";
            string xUnit = "";
            string yName = "";
            string yUnit = "";
            if (settings.DataSet.HeaderDict != null)
            {
                xName = settings.DataSet.HeaderDict.GetHeaderFieldName(settings.XIndex);
                xUnit = settings.DataSet.HeaderDict.GetHeaderFieldUnit(settings.XIndex);
                yName = settings.DataSet.HeaderDict.GetHeaderFieldName(settings.YIndex);
                yUnit = settings.DataSet.HeaderDict.GetHeaderFieldUnit(settings.YIndex);
            }
            if (xName == "") xName = "index = " + settings.XIndex.ToString();
            if (yName == "") yName = "index = " + settings.YIndex.ToString();

            seriesXDataSourceTextBox.Text = (xName + " " + xUnit).Trim();
            seriesYDataSourceTextBox.Text = (yName + " " + yUnit).Trim();
            seriesFlagTypeTextBox.Text = DataModels.DataRow.GetFlagName(settings.FlagType);

            // With this option on, the name is the flight number, plus the launch date when that
            // date is after DateTime.MinValue and its year is after 1900. The format pads the
            // month and day to two digits, so month 7 becomes "07".
            if (Properties.Settings.Default.useFlightNumForCustomSeriesNames)
            {
                DateTime dateTime = settings.DataSet[settings.DataSet.LaunchIndex].DateTime;

                seriesNameTextBox.Text = settings.DataSet.DescriptionDict.ValueOf(DescriptionNames.FlightNumberStrings);
                if (dateTime.CompareTo(DateTime.MinValue) > 0 && dateTime.Year > 1900)
                    seriesNameTextBox.Text += string.Format(" {0:d4}/{1:d2}/{2:d2}", dateTime.Year, dateTime.Month, dateTime.Day);
            }
            else
            {
                seriesNameTextBox.Text = yName + " vs " + xName;
            }
        }

        /// <summary>
        /// True for any text without "Primary", including empty text when nothing is selected.
        /// </summary>
        public bool IsX2
        {
            get { return (!seriesXAxisComboBox.Text.Contains("Primary")); }
        }
        public bool IsY2
        {
            get { return (!seriesYAxisComboBox.Text.Contains("Primary")); }
        }

        /// <summary>
        /// Writes the control values into the stored object and returns that same reference, not a
        /// copy.
        /// </summary>
        public SeriesSettings GetSeriesSettings()
        {
            if (settings == null) throw new Exception("Series settings not initialized.  Call LoadFromSeriesSettings first.  ");

            settings.Name = seriesNameTextBox.Text.Trim();

            // Taken from the dialogs, which the click handlers and LoadFromSeriesSettings keep in
            // step with the buttons.
            settings.AscentColor = ascentColorDialog.Color;
            settings.DescentColor = descentColorDialog.Color;

            // Matched on the display text, so these strings must stay identical to the designer
            // items. "None" and any unmatched text both give SymbolType.None.
            settings.SymbolType = SymbolType.None;
            switch (seriesSymbolStyleComboBox.Text)
            {
                case "Circle":
                    settings.SymbolType = SymbolType.Circle;
                    break;
                case "Diamond":
                    settings.SymbolType = SymbolType.Diamond;
                    break;
                case "Square":
                    settings.SymbolType = SymbolType.Square;
                    break;
                case "Triangle":
                    settings.SymbolType = SymbolType.Triangle;
                    break;
                default:
                    settings.SymbolType = SymbolType.None;
                    break;
            }
            // The cast drops any fraction of the decimal value.
            settings.SymbolSize = (int)seriesSymbolSizeNumericUpDown.Value;

            // "None" is stored as Solid with LineVisible false, which LoadFromSeriesSettings maps
            // back to "None" through its LineVisible check.
            settings.LineDashStyle = DashStyle.Solid;
            settings.LineVisible = true;
            switch (seriesLineStyleComboBox.Text)
            {
                case "Solid":
                    settings.LineDashStyle = DashStyle.Solid;
                    break;
                case "Dash":
                    settings.LineDashStyle = DashStyle.Dash;
                    break;
                case "Dash Dot":
                    settings.LineDashStyle = DashStyle.DashDot;
                    break;
                case "Dash Dot Dot":
                    settings.LineDashStyle = DashStyle.DashDotDot;
                    break;
                case "Dot":
                    settings.LineDashStyle = DashStyle.Dot;
                    break;
                default:
                    settings.LineDashStyle = DashStyle.Solid;
                    settings.LineVisible = false;
                    break;
            }
            settings.LineSize = (int)seriesLineSizeNumericUpDown.Value;

            bool isX2Axis = (!seriesXAxisComboBox.Text.Contains("Primary"));
            bool isY2Axis = (!seriesYAxisComboBox.Text.Contains("Primary"));
            settings.IsX2Axis = isX2Axis;
            settings.IsY2Axis = isY2Axis;

            // TryParse sets the output to 0 when it fails, so empty or unparsable text is
            // explicitly turned into NaN, meaning no limit.
            if (!double.TryParse(xMinTextBox.Text, out settings.XRange.Min))
                settings.XRange.Min = double.NaN;
            if (!double.TryParse(xMaxTextBox.Text, out settings.XRange.Max))
                settings.XRange.Max = double.NaN;

            if (!double.TryParse(yMinTextBox.Text, out settings.YRange.Min))
                settings.YRange.Min = double.NaN;
            if (!double.TryParse(yMaxTextBox.Text, out settings.YRange.Max))
                settings.YRange.Max = double.NaN;

            settings.IncludePreflight = seriesIncludePreflightCheckBox.Checked;

            settings.BadDataVisible = seriesBadDataVisibleCheckBox.Checked;

            // If the text matches none of the three items, the stored mode is left unchanged.
            if (seriesAscentDescentComboBox.Text == "Both") settings.AscentDescentMode = AscentDescentType.BOTH;
            else if (seriesAscentDescentComboBox.Text == "Ascent Only") settings.AscentDescentMode = AscentDescentType.ASCENT;
            else if (seriesAscentDescentComboBox.Text == "Descent Only") settings.AscentDescentMode = AscentDescentType.DESCENT;

            settings.UseAscentDescentLabels = seriesUseAscentDescentLabelsCheckBox.Checked;

            return settings;
        }

        /// <summary>
        /// The dialog keeps its new Color only when the user confirms with OK, and the button
        /// follows it. Cancel leaves both unchanged.
        /// </summary>
        private void seriesAscentColorButton_Click(object sender, EventArgs e)
        {
            if (ascentColorDialog.ShowDialog() == DialogResult.OK) 
                seriesAscentColorButton.BackColor = ascentColorDialog.Color;
        }

        private void seriesDescentColorButton_Click(object sender, EventArgs e)
        {
            if (descentColorDialog.ShowDialog() == DialogResult.OK)
                seriesDescentColorButton.BackColor = descentColorDialog.Color;
        }

        /// <summary>
        /// Each channel is 0 to 255 because the upper bound of Next is exclusive. The
        /// three-argument FromArgb gives an opaque color.
        /// </summary>
        private void randomColorButton_Click(object sender, EventArgs e)
        {
            seriesAscentColorButton.BackColor = System.Drawing.Color.FromArgb(random.Next(0, 256), random.Next(0, 256), random.Next(0, 256));
            // Without this sync, GetSeriesSettings would still return the old dialog color.
            ascentColorDialog.Color = seriesAscentColorButton.BackColor;

            seriesDescentColorButton.BackColor = System.Drawing.Color.FromArgb(random.Next(0, 256), random.Next(0, 256), random.Next(0, 256));
            descentColorDialog.Color = seriesDescentColorButton.BackColor;
        }
    }
}
