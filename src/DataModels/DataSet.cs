using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// Rows of one sounding, all sharing HeaderDict, which holds each column's name, units and flag
    /// type; column indices are field positions within each row.
    /// </summary>
    public class DataSet : IEnumerable<DataRow>
    {
        public List<DataRow> DataRows { get; protected set; }
        public HeaderDictionary HeaderDict { get; set; }
        public DescriptionDictionary DescriptionDict { get; set; }
        public string Filename { get; set; }
        public string DescriptionFilename { get; set; }
        public int LaunchIndex { get; set; }
        protected int turnIndex = -1;
        /// <summary>
        /// A negative turnIndex means unset and falls back to the last row, so 500 rows give 499.
        /// </summary>
        public int TurnIndex { get { if (turnIndex < 0) return DataRows.Count - 1; else return turnIndex; } set { turnIndex = value; } }

        public List<string> ManipulatedFieldsList { get; protected set; }

        public DataSet()
        {
            DataRows = new List<DataRow>();
            HeaderDict = new HeaderDictionary();
            DescriptionDict = new DescriptionDictionary();
            Filename = "";
            DescriptionFilename = "";
            LaunchIndex = 0;
            turnIndex = -1;
            ManipulatedFieldsList = new List<string>();
        }

        public int Size()
        {
            return DataRows.Count;
        }
        //count property, same as Size()
        public int Count
        {
            get { return DataRows.Count; }
        }

        //constructs a dRow, and simultaneously returns it and adds it to dataRows
        //needed so the datarow gets a reference to the header dictionary added as a parameter
        public DataRow AddRow()
        {
            // The new row gets the dataset's HeaderDict rather than a copy, so later AddColumn
            // calls change the header every row sees.
            DataRow newRow = new DataRow(HeaderDict);
            DataRows.Add(newRow);
            return newRow;
        }

        //adds a column with input initialValue, which is input into every member dRow
        //returns the index of the added column
        public int AddColumn(double initialValue, string fieldName, string fieldUnits, DataRow.FlagType fieldFlagType)
        {
            HeaderDict.AddHeaderField(fieldName, fieldUnits, fieldFlagType);
            for (int i = 0; i < DataRows.Count; i++)
            {
                DataRows[i].AddField(initialValue);
            }
            // The returned index is the last field of row 0; this holds only while every row has
            // the same field count. With no rows it is the header's last field.
            return DataRows.Count == 0 ? HeaderDict.Count - 1 : DataRows[0].Size() - 1;
        }

        //adds a column with no flag type, one that no flag masks
        public int AddColumn(double initialValue, string fieldName, string fieldUnits)
        {
            return AddColumn(initialValue, fieldName, fieldUnits, DataRow.FlagType.NONE);
        }

        //adds a column of the given data, same as above
        public int AddColumn(double[] columnValues, string fieldName, string fieldUnits, DataRow.FlagType fieldFlagType)
        {
            if (DataRows.Count == 0)
            {
                // On an empty set, one row is created per value so the length check below can't
                // fail.
                for (int i = 0; i < columnValues.Length; i++)
                    AddRow();
            }
            else if (columnValues.Length != DataRows.Count)
                throw new Exception("Column to add does not match existing row count");

            // The header field is added only after the length check, so a mismatched column leaves
            // the header untouched.
            HeaderDict.AddHeaderField(fieldName, fieldUnits, fieldFlagType);
            for (int i = 0; i < DataRows.Count; i++)
            {
                DataRows[i].AddField(columnValues[i]);
            }
            return DataRows.Count == 0 ? HeaderDict.Count - 1 : DataRows[0].Size() - 1;
        }
        //copies the data from the column specified by source to destination
        public void CopyColumnData(int destinationIndex, int sourceIndex)
        {
            for (int rowIterator = 0; rowIterator < DataRows.Count; rowIterator++)
            {
                DataRows[rowIterator][destinationIndex] = DataRows[rowIterator][sourceIndex, false, true];
            }
        }

        //returns a datarow with index rowindex
        public DataRow this[int rowIndex]
        {
            get { return DataRows[rowIndex]; }
        }

        //returns a list of header field names with their units e.g. "Temperature C"
        public List<string> GetHeaderFieldNamesWithUnits()
        {
            List<string> headerFieldNames = HeaderDict.GetHeaderFieldNames();
            List<string> headerFieldUnits = HeaderDict.GetHeaderFieldUnits();
            if (headerFieldNames.Count != headerFieldUnits.Count)
                throw new Exception("Number of header field names and field units don't match");
            List<string> headerFieldNamesWithUnits = new List<string>();
            for (int i = 0; i < headerFieldNames.Count; i++)
            {
                headerFieldNamesWithUnits.Add((headerFieldNames[i].Trim() + " " + headerFieldUnits[i].Trim()));
            }
            return headerFieldNamesWithUnits;
        }

        //returns a string of header field name with units e.g. "Temperature C" for the column at index "index"
        public string GetHeaderFieldNameWithUnits(int index)
        {
            string headerFieldName = HeaderDict.GetHeaderFieldNames()[index];
            string headerFieldUnit = HeaderDict.GetHeaderFieldUnits()[index];
            return (headerFieldName.Trim() + " " + headerFieldUnit.Trim());
        }

        //returns a list of data at column columnIndex trimmed between start and stop row indices
        public List<double> GetColumnData(int columnIndex, int startRowIndex, int stopRowIndex, bool applyFlags)
        {
            List<double> columnValues = new List<double>();
            if(this.Count==0)
                throw new Exception("No data available for dataset column retrieval");
            // Rows from start up to but not including stop are returned, and stop must be below
            // Count, so start 10 and stop 20 give 10 values.
            if ((startRowIndex<0) || (startRowIndex >= stopRowIndex))
                throw new Exception("Invalid start index for column data retrieval");
            if(stopRowIndex >=this.Count)
                throw new Exception("Invalid stop index for column data retrieval");
            if((columnIndex<0) || (columnIndex >= DataRows[0].Size()))
                throw new Exception("Invalid column index for column data retrieval");
            for (int i = startRowIndex; i < stopRowIndex; i++)
            {
                DataRow thisRow = this[i];
                columnValues.Add(thisRow[columnIndex, applyFlags, true]);
            }
            return columnValues;
        }

        //same as above with the flags applied, as the row indexer reads values
        public List<double> GetColumnData(int columnIndex, int startRowIndex, int stopRowIndex)
        {
            return GetColumnData(columnIndex, startRowIndex, stopRowIndex, true);
        }

        public IEnumerator<DataRow> GetEnumerator()
        {
            // Enumerates the live list, so adding rows during a foreach throws.
            foreach (var ent in DataRows)
            {
            	yield return ent;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        //get directory to put output files in for current dataset
        public string GetFileOutputDirectory()
        {
            // An empty or missing outputDir falls back to the folder of Filename.
            if (Properties.Settings.Default.outputDir != "" && Directory.Exists(Properties.Settings.Default.outputDir))
            {
                //output directory setting is set to a custom directory and exists
                return Properties.Settings.Default.outputDir;
            }
            else
            {   //otherwise, if setting is empty or requested directory doesnt exist, default to input directory
                FileInfo thisFile = new FileInfo(Filename);
                return thisFile.Directory.ToString();
            }
        }

        //checks every row of a dataset column for data (the slower, exact check below)
        public bool CheckIfColumnHasData(int columnIndex)
        {
            return CheckIfColumnHasData(columnIndex, false);
        }

        //quickly checks a dataset for columns with no/empty data
        public bool CheckIfColumnHasData(int columnIndex, bool fast)
        {
            if ((columnIndex<0) || (columnIndex >= DataRows[0].Size()))
                throw new Exception("Invalid column index");
            // The fast check reads rows 0 and 1, so it needs at least two rows. With 1000 rows it
            // samples rows 0, 1, 500 and 999. It returns false only if all four are NaN or all
            // four are zero; a mix of the two counts as data.
            if (fast == true)
            {
                //shortcut: cancel if first, second, middle and last datapoints are NaN or 0
                if (double.IsNaN(DataRows[0][columnIndex]) && double.IsNaN(DataRows[1][columnIndex])
                    && double.IsNaN(DataRows[DataRows.Count / 2][columnIndex]) && double.IsNaN(DataRows[DataRows.Count - 1][columnIndex]))
                {
                    return false;
                }
                else if (DataRows[0][columnIndex] == 0 && DataRows[1][columnIndex] == 0
                        && DataRows[DataRows.Count / 2][columnIndex] == 0 && DataRows[DataRows.Count - 1][columnIndex] == 0)
                {
                    return false;
                }
                else return true;
            }
            else
            {
                // True once any single value is neither NaN nor zero; the loop still visits every
                // row.
                bool prospectiveReturnValue = false;
                //slower version: loop checks for multiple instances of nan and 0s
                //because sometimes first, second, middle and last datapoints are NaN or 0
                foreach (DataRow thisRow in DataRows)
                    if (!double.IsNaN(thisRow[columnIndex]) && thisRow[columnIndex] != 0)
                        prospectiveReturnValue = true;
                return prospectiveReturnValue;
            }
        }
    }
}
