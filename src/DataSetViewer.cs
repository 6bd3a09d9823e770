using System.Globalization;
using System.Windows.Forms;

using SkySonde_Processor.DataModels;

namespace SkySonde_Processor
{
    /// <summary>
    /// Shows the whole data set read-only: one grid row per data row, the row number and its
    /// date/time first and then every field under its header name and units.
    /// </summary>
    public partial class DataSetViewer : Form
    {
        private DataSet dataSet;

        public DataSetViewer(DataSet dataSet)
        {
            this.dataSet = dataSet;

            InitializeComponent();

            dataGridView.Columns.Add("row", "Row");
            dataGridView.Columns.Add("dateTime", "Date/Time [GMT]");
            foreach (string headerFieldName in dataSet.GetHeaderFieldNamesWithUnits())
                dataGridView.Columns.Add(headerFieldName, headerFieldName);
            foreach (DataGridViewColumn column in dataGridView.Columns)
                column.SortMode = DataGridViewColumnSortMode.NotSortable;

            // Virtual mode asks for the cells that are on screen only, so long flights open
            // quickly.
            dataGridView.RowCount = dataSet.Count;
        }

        /// <summary>
        /// Supplies the value of one cell. Field values are the stored values, whatever the
        /// instrument flags say.
        /// </summary>
        private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            DataRow row = dataSet[e.RowIndex];

            if (e.ColumnIndex == 0)
                e.Value = e.RowIndex.ToString(CultureInfo.InvariantCulture);
            else if (e.ColumnIndex == 1)
                e.Value = row.DateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            else
                e.Value = row.GetValue(e.ColumnIndex - 2, false, false).ToString(CultureInfo.InvariantCulture);
        }
    }
}
