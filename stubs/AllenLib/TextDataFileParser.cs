// Stand-in for AllenLib.TextDataFileParser of the outside library AllenLib: reads a delimited text
// file made of header lines ("key<delimiter>value", or a bare line), then a row of column names,
// then rows of numbers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace AllenLib
{
    public class TextDataFileParser
    {
        public class HeaderMetadataField
        {
            /// <summary> 0-based line number of the header line in the file. </summary>
            public int OrigRowIndex { get; private set; }
            /// <summary> The trimmed text after the first delimiter; "" for a line without one. </summary>
            public string ValueString { get; private set; }

            public HeaderMetadataField(int origRowIndex, string valueString)
            {
                OrigRowIndex = origRowIndex;
                ValueString = valueString;
            }
        }

        public class TextDataRow
        {
            private readonly string[] fields;

            public TextDataRow(string[] fields)
            {
                this.fields = fields;
            }

            public double GetDouble(int columnIndex)
            {
                return double.Parse(fields[columnIndex], CultureInfo.InvariantCulture);
            }
        }

        /// <summary> Header lines by trimmed key, in file order; a repeated key keeps its first line. </summary>
        public Dictionary<string, HeaderMetadataField> HeaderMetadataDict { get; private set; }
        public List<string> HeaderNameList { get; private set; }
        /// <summary> Column index by name; a repeated name keeps its first column. </summary>
        public Dictionary<string, int> HeaderNameIndexDict { get; private set; }
        public List<TextDataRow> DataRows { get; private set; }

        /// <summary>
        /// The data rows are the lines at the end of the file whose fields are all numbers, the
        /// line just before them names the columns, and every non-blank line before that is a
        /// header line. So numeric header lines (such as rows of missing-value codes) stay in the
        /// header as long as the names row follows them.
        /// </summary>
        public TextDataFileParser(string filename, string headerDelimiter, StringSplitOptions headerSplitOptions, string dataDelimiter, StringSplitOptions dataSplitOptions)
        {
            string[] lines = File.ReadAllLines(filename);
            string[] dataSeparator = new string[] { dataDelimiter };

            int end = lines.Length;
            while (end > 0 && lines[end - 1].Trim() == "") end--;
            int namesRow = end - 1;
            while (namesRow >= 0 && IsNumeric(lines[namesRow].Split(dataSeparator, dataSplitOptions))) namesRow--;

            HeaderMetadataDict = new Dictionary<string, HeaderMetadataField>();
            for (int i = 0; i < namesRow; i++)
            {
                if (lines[i].Trim() == "") continue;
                string[] parts = lines[i].Split(new string[] { headerDelimiter }, 2, headerSplitOptions);
                string key = parts[0].Trim();
                if (!HeaderMetadataDict.ContainsKey(key))
                    HeaderMetadataDict.Add(key, new HeaderMetadataField(i, parts.Length > 1 ? parts[1].Trim() : ""));
            }

            HeaderNameList = new List<string>(lines[namesRow].Split(dataSeparator, dataSplitOptions));
            HeaderNameIndexDict = new Dictionary<string, int>();
            for (int i = 0; i < HeaderNameList.Count; i++)
            {
                if (!HeaderNameIndexDict.ContainsKey(HeaderNameList[i])) HeaderNameIndexDict.Add(HeaderNameList[i], i);
            }

            DataRows = new List<TextDataRow>();
            for (int i = namesRow + 1; i < end; i++)
            {
                DataRows.Add(new TextDataRow(lines[i].Split(dataSeparator, dataSplitOptions)));
            }
        }

        /// <summary>
        /// The column's values from every data row; a value equal to the number errorValue (a
        /// missing-value code) becomes NaN.
        /// </summary>
        public List<double> GetDoubleColumn(int columnIndex, string errorValue)
        {
            double errorCode = double.Parse(errorValue, CultureInfo.InvariantCulture);
            List<double> column = new List<double>(DataRows.Count);
            foreach (TextDataRow row in DataRows)
            {
                double value = row.GetDouble(columnIndex);
                column.Add(value == errorCode ? double.NaN : value);
            }
            return column;
        }

        private static bool IsNumeric(string[] fields)
        {
            double value;
            foreach (string field in fields)
            {
                if (!double.TryParse(field, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
            }
            return fields.Length > 0;
        }
    }
}
