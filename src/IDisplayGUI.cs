using SkySonde_Processor.DataModels;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SkySonde_Processor
{
    /// <summary>
    /// Display operations the controllers call on the main form. SetPlottingDataSelections takes
    /// parallel name, unit and flag-type lists, plus the list positions of the X and Y columns to
    /// select first.
    /// </summary>
    public interface IDisplayGUI
    {
        // clear the entire top information display
        void ClearMainInformationText();
        // append text to the information display - appends a newline automatically so the next one
        // will display as a new line after the text
        void AppendMainInformationText(string text);
        // need a way to remove stuff from the menus
        void ClearMenuItems();
        // add something to the Plots menu
        void AddPlotsMenuItem( string category, Color color, string name );
        /// <summary>
        /// Overload that takes only the menu name, with no category or color.
        /// </summary>
        void AddPlotsMenuItem(string name);
        // add something to the Options menu
        void AddOptionsMenuItem( string category, string name );
        /// <summary>
        /// Overload that takes only the menu name, with no category.
        /// </summary>
        void AddOptionsMenuItem( string name );
        // set the plot axis dropdown menus
        void SetPlottingDataSelections( DataModels.DataSet dataSet, List<string> fieldNames, List<string> fieldUnits, List<DataRow.FlagType> flagTypes, int selectedX, int selectedY );

        // set the Pressure offset to a specific value (for updates to this value)
        void SetPressureOffsetDisplay( double pressureOffset);
        
        // enable/disable the Ozone Adjustments panel
        void EnableOzoneAdjustmentsBox(bool enable);

        // enable/disable the Pressure Adjustments panel
        void EnablePressureAdjustmentsBox(bool enable);

        // set the text of the extrap point label in the gui
        void SetExtrapPointLabel(string text);

        // set the background current display
        void SetBackgroundCurrentDisplay(double background);

        // pop up an OK-CANCEL Dialog and return the result as a DialogResult
        DialogResult ShowOKCancelDialog(string text);

        // refresh the main app (process messages)
        void Refresh();

        // check to see if we are in batch mode
        bool IsBatchMode();
        // access to the plot control
        PlotControl GetPlotControl();

        // get the handle of the main GUI window
        IWin32Window GetWindowHandle();
    }
}
