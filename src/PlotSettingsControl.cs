/*
 * Gives a panel for editing a PlotControl's titles and axis options. LoadFromPlotControl copies
 * the plot's current settings into the text boxes and checkboxes, the user edits them, and
 * SetInPlotControl writes them back. Both methods handle the same set of fields, so a load
 * followed by a set with no edits returns each setting unchanged, apart from axis types noted
 * below. The title properties hold no state of their own and read or write the text boxes
 * directly.
 */
using System.Windows.Forms;

using ZedGraph;

namespace SkySonde_Processor
{
    public partial class PlotSettingsControl : UserControl
    {
        public PlotSettingsControl()
        {
            // InitializeComponent creates the text boxes and checkboxes, so the properties and
            // methods below cannot be used until it has run.
            InitializeComponent();
        }

        #region Property(ies)
        /// <summary>
        /// Reads the box live, so it reflects edits not yet passed to a PlotControl by
        /// SetInPlotControl.
        /// </summary>
        public string PlotTitle
        {
            get
            {
                return plotTitleTextBox.Text;
            }
            set
            {
                plotTitleTextBox.Text = value;
            }
        }

        public string XTitle
        {
            get
            {
                return plotXAxisTitleTextBox.Text;
            }
            set
            {
                plotXAxisTitleTextBox.Text = value;
            }
        }

        public string YTitle
        {
            get
            {
                return plotYAxisTitleTextBox.Text;
            }
            set
            {
                plotYAxisTitleTextBox.Text = value;
            }
        }


        public string X2Title
        {
            get
            {
                return plotX2AxisTitleTextBox.Text;
            }
            set
            {
                plotX2AxisTitleTextBox.Text = value;
            }
        }

        public string Y2Title
        {
            get
            {
                return plotY2AxisTitleTextBox.Text;
            }
            set
            {
                plotY2AxisTitleTextBox.Text = value;
            }
        }


        #endregion

        #region Methods(s)
        public void LoadFromPlotControl(PlotControl plotControl)
        {
            // Each field is copied on its own, so the order of these assignments carries no
            // dependency.
            plotTitleTextBox.Text = plotControl.PlotTitle;

            plotXAxisTitleTextBox.Text = plotControl.XTitle;
            plotYAxisTitleTextBox.Text = plotControl.YTitle;
                     
            // Only Log shows as checked; any other AxisType, for example Date, leaves the box
            // unchecked.
            xAxisLogScaleCheckBox.Checked = plotControl.XType == AxisType.Log;
            yAxisLogScaleCheckBox.Checked = plotControl.YType == AxisType.Log;

            reverseXCheckBox.Checked = plotControl.XAxisReverse;
            reverseYCheckBox.Checked = plotControl.YAxisReverse;

            // Visibility and title are loaded separately, so an X2 or Y2 title is filled in even
            // when that axis is hidden.
            showX2AxisCheckBox.Checked = plotControl.X2AxisVisible;
            plotX2AxisTitleTextBox.Text = plotControl.X2Title;
            showY2AxisCheckBox.Checked = plotControl.Y2AxisVisible;
            plotY2AxisTitleTextBox.Text = plotControl.Y2Title;

            x2AxisLogScaleCheckBox.Checked = plotControl.X2Type == AxisType.Log;
            y2AxisLogScaleCheckBox.Checked = plotControl.Y2Type == AxisType.Log;

            reverseX2CheckBox.Checked = plotControl.X2AxisReverse;
            reverseY2CheckBox.Checked = plotControl.Y2AxisReverse;

        }

        /// <summary>
        /// Overwrites every setting that LoadFromPlotControl reads, whether or not the user changed
        /// it.
        /// </summary>
        public void SetInPlotControl(PlotControl plotControl)
        {
            plotControl.PlotTitle = plotTitleTextBox.Text;
                    
            plotControl.XTitle = plotXAxisTitleTextBox.Text;
            plotControl.YTitle = plotYAxisTitleTextBox.Text;

            // An unchecked box always yields Linear, so an axis loaded as Date or another non-Log
            // type is written back as Linear.
            plotControl.XType = xAxisLogScaleCheckBox.Checked ? AxisType.Log : AxisType.Linear;
            plotControl.YType = yAxisLogScaleCheckBox.Checked ? AxisType.Log : AxisType.Linear;

            plotControl.XAxisReverse = reverseXCheckBox.Checked;
            plotControl.YAxisReverse = reverseYCheckBox.Checked;

            // The title is written whether or not the axis is shown.
            plotControl.X2AxisVisible = showX2AxisCheckBox.Checked;
            plotControl.X2Title = plotX2AxisTitleTextBox.Text;
            plotControl.Y2AxisVisible = showY2AxisCheckBox.Checked;
            plotControl.Y2Title = plotY2AxisTitleTextBox.Text;

            plotControl.X2Type = x2AxisLogScaleCheckBox.Checked ? AxisType.Log : AxisType.Linear;
            plotControl.Y2Type = y2AxisLogScaleCheckBox.Checked ? AxisType.Log : AxisType.Linear;

            plotControl.X2AxisReverse = reverseX2CheckBox.Checked;
            plotControl.Y2AxisReverse = reverseY2CheckBox.Checked;

        }
        #endregion
    }
}
