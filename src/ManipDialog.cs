using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using AllenLib;
using SkySonde_Processor.DataModels;

/// <summary>
/// Lets the user change the values of one of the offered fields over a range of rows: set them
/// to a value, add an offset, multiply them by a factor or set them to NaN. After each change the
/// caller's post-manipulation calculations run with the changed column's index.
/// </summary>
public partial class ManipDialog : Form
{
    /// <summary>
    /// Runs after a field has been changed; fieldIndex is the changed column of the data set.
    /// </summary>
    public delegate void PostManipCalculationsDelegate(int fieldIndex);

    /// <summary>
    /// A column of the data set offered for manipulation, shown by its name and units.
    /// </summary>
    public class FieldInfo
    {
        public int ColumnIndex { get; private set; }
        public string Name { get; private set; }

        public FieldInfo(DataSet dataSet, int columnIndex)
        {
            ColumnIndex = columnIndex;
            Name = dataSet.GetHeaderFieldNameWithUnits(columnIndex);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The operations offered, in the order of the operation list.
    /// </summary>
    private enum Operation
    {
        SET_VALUE,
        ADD_OFFSET,
        MULTIPLY,
        SET_NAN
    }

    private DataSet dataSet;
    private int elapsedMinutesIndex;
    private int altitudeIndex;
    private int pressureIndex;
    private PostManipCalculationsDelegate postManipCalculations;

    /// <summary>
    /// The elapsed minutes, altitude and pressure columns are only shown beside the chosen rows
    /// so the user can find the range.
    /// </summary>
    public ManipDialog(DataSet dataSet, int elapsedMinutesIndex, int altitudeIndex, int pressureIndex,
        List<FieldInfo> fields, PostManipCalculationsDelegate postManipCalculations)
    {
        this.dataSet = dataSet;
        this.elapsedMinutesIndex = elapsedMinutesIndex;
        this.altitudeIndex = altitudeIndex;
        this.pressureIndex = pressureIndex;
        this.postManipCalculations = postManipCalculations;

        InitializeComponent();

        fieldComboBox.Items.AddRange(fields.ToArray());
        if (fields.Count > 0)
            fieldComboBox.SelectedIndex = 0;

        operationComboBox.Items.AddRange(new object[] { "Set to value", "Add offset", "Multiply by", "Set to NaN (bad)" });
        operationComboBox.SelectedIndex = (int)Operation.SET_VALUE;

        // The range starts as the whole data set.
        startRowNumericUpDown.Maximum = dataSet.Count - 1;
        stopRowNumericUpDown.Maximum = dataSet.Count - 1;
        startRowNumericUpDown.Value = 0;
        stopRowNumericUpDown.Value = dataSet.Count - 1;

        UpdateRowLabels();
    }

    /// <summary>
    /// Shows the elapsed minutes, altitude and pressure of the first and last chosen rows.
    /// </summary>
    private void UpdateRowLabels()
    {
        startRowLabel.Text = RowDescription(RowNumber(startRowNumericUpDown));
        stopRowLabel.Text = RowDescription(RowNumber(stopRowNumericUpDown));
    }

    /// <summary>
    /// The row number as shown in the box, kept inside the data set. Under Mono a typed number
    /// can stay in the box without ever reaching Value, so the text is read.
    /// </summary>
    private int RowNumber(NumericUpDown box)
    {
        int row;
        if (!int.TryParse(box.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out row))
            row = (int)box.Value;
        return Math.Max(0, Math.Min(dataSet.Count - 1, row));
    }

    private string RowDescription(int rowIndex)
    {
        DataRow row = dataSet[rowIndex];
        return string.Format(CultureInfo.InvariantCulture, "{0:0.00} min, {1:0.000} km, {2:0.00} mb",
            row.GetValue(elapsedMinutesIndex, false, false), row.GetValue(altitudeIndex, false, false), row.GetValue(pressureIndex, false, false));
    }

    private void rowNumericUpDown_TextChanged(object sender, EventArgs e)
    {
        UpdateRowLabels();
    }

    private void operationComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        valueTextBox.Enabled = operationComboBox.SelectedIndex != (int)Operation.SET_NAN;
    }

    /// <summary>
    /// Applies the chosen operation to the chosen field in every row from the lower to the
    /// higher row number, both included, then runs the post-manipulation calculations. The
    /// stored values are changed whatever the instrument flags say.
    /// </summary>
    private void applyButton_Click(object sender, EventArgs e)
    {
        FieldInfo field = (FieldInfo)fieldComboBox.SelectedItem;
        if (field == null)
            return;

        Operation operation = (Operation)operationComboBox.SelectedIndex;
        double value = double.NaN;
        if (operation != Operation.SET_NAN &&
            !double.TryParse(valueTextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            ErrorStatusHandler.ReportStatusErrorMessage("Invalid value for data manipulation: " + valueTextBox.Text);
            return;
        }

        int startRow = Math.Min(RowNumber(startRowNumericUpDown), RowNumber(stopRowNumericUpDown));
        int stopRow = Math.Max(RowNumber(startRowNumericUpDown), RowNumber(stopRowNumericUpDown));

        for (int i = startRow; i <= stopRow; i++)
        {
            DataRow row = dataSet[i];
            double oldValue = row[field.ColumnIndex, false, true];

            if (operation == Operation.SET_VALUE)
                row[field.ColumnIndex] = value;
            else if (operation == Operation.ADD_OFFSET)
                row[field.ColumnIndex] = oldValue + value;
            else if (operation == Operation.MULTIPLY)
                row[field.ColumnIndex] = oldValue * value;
            else
                row[field.ColumnIndex] = double.NaN;
        }

        postManipCalculations(field.ColumnIndex);

        // The pressure column shown beside the rows may have been recalculated.
        UpdateRowLabels();
        ErrorStatusHandler.ReportStatusMessage(string.Format(CultureInfo.InvariantCulture,
            "Manipulated {0} in rows {1} to {2}", field.Name, startRow, stopRow));
    }
}
