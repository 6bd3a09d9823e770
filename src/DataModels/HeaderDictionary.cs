/*
 * Describes the columns of a data set: each column index has a name, a unit, an instrument flag
 * type and a good/bad mark, kept in parallel lists plus a name-to-index map. Names can be
 * converted to one standard spelling through a static alias table that reflection builds once from
 * the Names header classes. Columns are added in order, renamed, or marked bad when a newer column
 * replaces them. IndexOf resolves a list of alternative names to the first good column, and
 * DataRow uses the flag types to decide which instrument flag governs each value.
 */
using System.Collections.Generic;
using System.Reflection;

namespace SkySonde_Processor.DataModels
{
    public class HeaderDictionary
    {
        /// <summary>
        /// Maps each current column name, after any normalization, numeric suffix or rename, to its
        /// column index.
        /// </summary>
        protected Dictionary<string, int> nameIndexDictionary;
        protected Dictionary<int, bool> indexGoodDictionary; //Is the header good (not replaced by a newer header, etc) 
        protected List<string> headerFieldNames;
        protected List<string> headerFieldUnits;
        /// <summary>
        /// The names, units and flag type lists stay the same length; index i in each describes
        /// column i.
        /// </summary>
        protected List<DataRow.FlagType> headerFieldFlagTypes;

        /// <summary>
        /// Static alias-to-standard-name table, shared by all instances and built on first
        /// construction.
        /// </summary>
        protected static Dictionary<string, string> nameNormalizationDictonary;

        public HeaderDictionary()
        {
            headerFieldNames = new List<string>();
            headerFieldUnits = new List<string>();
            headerFieldFlagTypes = new List<DataRow.FlagType>();

            nameIndexDictionary = new Dictionary<string, int>();
            indexGoodDictionary = new Dictionary<int, bool>();

            BuildNormalizationDictionary();
        }

        public HeaderDictionary(List<string> headerFields, List<string> headerFieldUnits, List<DataRow.FlagType> headerFieldFlags, bool normalizeNames)
        {
            // The caller's lists are kept by reference, so normalizing and suffixing below change
            // those lists in place.
            this.headerFieldNames = headerFields;
            this.headerFieldUnits = headerFieldUnits;

            // Without a flag list, every column gets NONE, so no row flag can hide it.
            if (headerFieldFlags == null)
            {
                headerFieldFlagTypes = new List<DataRow.FlagType>();
                for (int i = 0; i < headerFieldNames.Count; ++i)
                    headerFieldFlagTypes.Add(DataRow.FlagType.NONE);
            }
            else
                headerFieldFlagTypes = headerFieldFlags;

            BuildNormalizationDictionary();

            nameIndexDictionary = new Dictionary<string, int>();
            indexGoodDictionary = new Dictionary<int, bool>();
            for (int i = 0; i < headerFieldNames.Count; ++i)
            {
                string fieldName = headerFieldNames[i].Trim();

                if (normalizeNames && nameNormalizationDictonary.ContainsKey(fieldName))
                {
                    fieldName = nameNormalizationDictonary[fieldName];
                    headerFieldNames[i] = fieldName;
                }

                //This will append a number as needed to make the column name unique (ex VALT_GPS and VALT_GPS, where VALT_GPS and VALT_GPS2 are generated)
                string newFieldName = fieldName;
                // The counter starts at 1 and is pre-incremented, so the first suffix added is 2
                // and a third copy becomes VALT_GPS3.
                int appendedNumber = 1;
                while (nameIndexDictionary.ContainsKey(newFieldName))
                {
                    newFieldName = fieldName + ++appendedNumber;
                }
                fieldName = newFieldName;
                headerFieldNames[i] = fieldName;

                nameIndexDictionary.Add(newFieldName, i);
                indexGoodDictionary.Add(i, true);
            }
        }

        /// <summary>
        /// Runs its body only while the table is null. Each public static string[] field holds a
        /// standard name at element 0 followed by its aliases. Single-entry arrays add nothing, and
        /// an alias listed in several arrays keeps the first standard name registered.
        /// </summary>
        protected static void BuildNormalizationDictionary()
        {
            if (nameNormalizationDictonary == null)
            {
                List<FieldInfo> nameFieldsList = new List<FieldInfo>();
                nameFieldsList.AddRange(typeof(Names.HeaderNames).GetFields(BindingFlags.Static | BindingFlags.Public));
                nameFieldsList.AddRange(typeof(Names.RadiosondeHeaderNames).GetFields(BindingFlags.Static | BindingFlags.Public));
                nameFieldsList.AddRange(typeof(Names.OzonesondeHeaderNames).GetFields(BindingFlags.Static | BindingFlags.Public));
                nameFieldsList.AddRange(typeof(Names.HygrometerHeaderNames).GetFields(BindingFlags.Static | BindingFlags.Public));

                nameNormalizationDictonary = new Dictionary<string, string>();
                foreach (FieldInfo fi in nameFieldsList)
                {
                    object obj = fi.GetValue(null);
                    if (obj is string[])
                    {
                        string[] names = obj as string[];
                        if (names.Length > 1)
                        {
                            string baseName = names[0];
                            for (int i = 1; i < names.Length; ++i)
                            {
                                if (!nameNormalizationDictonary.ContainsKey(names[i]))
                                    nameNormalizationDictonary.Add(names[i], baseName);
                            }
                        }
                    }
                }
            }
        }


        public int AddHeaderField(string fieldName, string unitsName, DataRow.FlagType flagType)
        {
            return AddHeaderField(fieldName, unitsName, flagType, true);
        }

        //Normalize names forces header name changes to the RS/Ozone standards in HeaderNames. If false, header names are used as is from the data source (i.e. COBALD).
        public int AddHeaderField(string fieldName, string unitsName, DataRow.FlagType flagType, bool normalizeNames)
        {
            // Standardization happens before the duplicate check, so an alias clashes with its
            // standard name that is already present.
            if (normalizeNames)
                if (nameNormalizationDictonary.ContainsKey(fieldName))
                    fieldName = nameNormalizationDictonary[fieldName];

            // Unlike the list constructor, this does not add a suffix to a duplicate name; it
            // throws.
            if (nameIndexDictionary.ContainsKey(fieldName))
            {
                throw new System.Exception("Duplicate column name when adding header fields: " + fieldName);
            }

            // The new index equals the number of mapped names, which matches the list length while
            // the lists and the map stay in step.
            int index = nameIndexDictionary.Keys.Count;
            nameIndexDictionary.Add(fieldName, index);
            indexGoodDictionary.Add(index, true);
            headerFieldNames.Add(fieldName);
            headerFieldUnits.Add(unitsName);
            headerFieldFlagTypes.Add(flagType);

            return headerFieldNames.Count - 1;
        }

        public int Size() { return headerFieldNames.Count; }
        public int Count { get { return headerFieldNames.Count; } }

        public List<string> GetHeaderFieldNames() { return headerFieldNames.Clone(); }
        public string GetHeaderFieldName(int index) { return headerFieldNames[index]; }

        public List<string> GetHeaderFieldUnits() { return headerFieldUnits.Clone(); }
        public string GetHeaderFieldUnit(int index) { return headerFieldUnits[index]; }

        /// <summary>
        /// Returns the internal list itself, so changes to it alter this header.
        /// </summary>
        public List<DataRow.FlagType> GetHeaderFieldFlagTypes() { return headerFieldFlagTypes; }
        public DataRow.FlagType GetHeaderFieldFlagType(int index) { return headerFieldFlagTypes[index]; }

        /// <summary>
        /// Fetch a data point from column-specified index from the row if the row flag is high, otherwise return NaN
        /// </summary>
        public double GetValueOrNaNIfFlaggedOrMissing(DataRow row, int fieldIndex)
        {
            // Bounds are checked against the row, not the header; the read goes through the row
            // indexer, which checks the flag again and throws if the row and header widths differ.
            if ((fieldIndex < 0) || (fieldIndex >= row.Size()))
                return System.Double.NaN;

            double data = System.Double.NaN;
            DataRow.FlagType flagIndicator = GetHeaderFieldFlagType(fieldIndex);
            if (row.GetFlag(flagIndicator))
            {
                data = row[fieldIndex];
            }
            return data;
        }

        public void SetHeaderFieldFlagType(int index, DataRow.FlagType flagType)
        {
            if ((index < 0) || (index >= headerFieldFlagTypes.Count))
                throw new System.Exception("Invalid header field index for setting flag type");
            headerFieldFlagTypes[index] = flagType;
        }

        public void SetHeaderField(int index, string newFieldName, string newFieldUnit, DataRow.FlagType newFlagType)
        {
            if ((index < 0) || (index >= headerFieldNames.Count))
                throw new System.Exception("Invalid header index for setting header field");

            // Always standardizes the new name, whatever normalization choice was used when the
            // column was added.
            if (nameNormalizationDictonary.ContainsKey(newFieldName))
                newFieldName = nameNormalizationDictonary[newFieldName];

            // This also throws when the new name equals the column's current name, because the old
            // name is still mapped at this point.
            if (nameIndexDictionary.ContainsKey(newFieldName))
                throw new System.Exception("New header field name already exists");
            // Drops the old name so it no longer resolves to this column.
            nameIndexDictionary.Remove(headerFieldNames[index]);
            if (nameIndexDictionary.ContainsKey(newFieldName))
                nameIndexDictionary[newFieldName] = index;
            else
                nameIndexDictionary.Add(newFieldName, index);
            headerFieldNames[index] = newFieldName;
            headerFieldUnits[index] = newFieldUnit;
            headerFieldFlagTypes[index] = newFlagType;
        }

        /// <summary>
        /// Mark an index/column as being bad (i.e. it has been "replaced" by a newer version in the same file)
        /// </summary>
        public void SetHeaderFieldBad(int index)
        {
            if ((index < 0) || (index >= indexGoodDictionary.Keys.Count))
                throw new System.Exception("Invalid index parameter for setting good/bad header index/column");

            // The column is marked bad and then renamed with a "_bad" suffix, for example
            // "GPS_ALT" to "GPS_ALT_bad", so a newer column can use the original name.
            indexGoodDictionary[index] = false;


            SetHeaderField(index, headerFieldNames[index] + "_bad", headerFieldUnits[index], headerFieldFlagTypes[index]);
        }

        public int IndexOf(string[] searchArray)
        {
            return IndexOf(searchArray, true);
        }

        public int IndexOf(string searchValue, bool required)
        {
            return IndexOf(new string[] { searchValue }, required);
        }

        public int IndexOf(string searchValue)
        {
            return IndexOf(new string[] { searchValue }, true);
        }

        /// <summary>
        /// Aliases are tried in order, and a bad column is passed over in favor of the next alias.
        /// For example, searching {"A","B"} where A is bad returns B's index. When nothing matches
        /// and the column is not required, the result is -1.
        /// </summary>
        public int IndexOf(string[] searchArray, bool required)
        {
            if (searchArray.Length == 0)
                throw new System.ArgumentException("Invalid input to header index search method");

            foreach (string s in searchArray)
            {
                if (nameIndexDictionary.ContainsKey(s))
                {
                    int foundIndex = nameIndexDictionary[s];
                    if (indexGoodDictionary[foundIndex])
                        return foundIndex;
                }
            }

            if (required)
                throw new System.ArgumentException("Cound not find index for " + searchArray[0]);

            return -1;
        }
    }
}
