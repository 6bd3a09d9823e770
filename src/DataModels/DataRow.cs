/*
 * Holds one timestamped row of numeric values whose columns are described by the HeaderDictionary
 * given at construction, together with one good/bad flag per instrument. The header says which
 * instrument each column belongs to, so a flag-checked read returns NaN once that instrument's
 * flag is cleared for this row. Values are appended in column order with AddField or AddRange. The
 * header must have the same number of columns as the row before a flag-checked read, or that read
 * throws. Static helpers map each flag type to a display color and a readable name.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SkySonde_Processor.DataModels
{
    public class DataRow
    {
        /// <summary>
        /// Instrument groups a column can belong to; NONE marks a column that no row flag can hide.
        /// </summary>
        public enum FlagType
        {
            RS_PRESS_FLAG,
            RS_TEMP_FLAG,
            RS_HUM_FLAG,
            SS_FLAG,
            GPS_FLAG,
            OZONE_FLAG,
            HYGRO_FLAG,
            COBALD_FLAG,
            HYGRO_LAB_INSTRUMENT_FLAG,
            NONE,
        }

        /// <summary>
        /// Column values in header order, so index i pairs with header field i.
        /// </summary>
        protected List<double> rawData;

        public HeaderDictionary HeaderDict { get; protected set; }
        public System.DateTime DateTime { get; set; }

        // Radiosonde Pressure, Temperature, Humidity
        public bool GoodRSPressFlag { get; set; }
        public bool GoodRSTempFlag { get; set; }
        public bool GoodRSHumFlag { get; set; }

        /// <summary>
        /// Each Good*Flag is true while that instrument's data in this row is usable; the
        /// constructor sets all of them to true.
        /// </summary>
        public bool GoodSSFlag { get; set; }

        public bool GoodGPSFlag { get; set; }
        public bool GoodOzoneFlag { get; set; }
        public bool GoodHygroFlag { get; set; }
        public bool GoodCOBALDFlag { get; set; }

        public bool GoodHygroLabInstrumentFlag { get; set; }

        /// <summary>
        /// Get flag for header file field
        /// </summary>
        public bool GetFlag(int fieldIndex)
        {
            // Looks up which instrument owns the column, then reads that instrument's flag; an
            // index outside the header's flag list throws from the list lookup.
            return GetFlag(HeaderDict.GetHeaderFieldFlagType(fieldIndex));
        }

        public bool GetFlag(FlagType flagType)
        {
            switch (flagType)
            {
                case FlagType.RS_PRESS_FLAG: return GoodRSPressFlag;
                case FlagType.RS_TEMP_FLAG: return GoodRSTempFlag;
                case FlagType.RS_HUM_FLAG: return GoodRSHumFlag;
                case FlagType.SS_FLAG: return GoodSSFlag;
                case FlagType.GPS_FLAG: return GoodGPSFlag;
                case FlagType.OZONE_FLAG: return GoodOzoneFlag;
                case FlagType.HYGRO_FLAG: return GoodHygroFlag;
                case FlagType.COBALD_FLAG: return GoodCOBALDFlag;
                case FlagType.HYGRO_LAB_INSTRUMENT_FLAG: return GoodHygroLabInstrumentFlag;
                // Columns with no instrument, and any unlisted enum value, always count as good.
                case FlagType.NONE: return true;
                default: return true;
            }
        }

        public void SetFlag(FlagType flagType, bool value)
        {
            switch (flagType)
            {
                case FlagType.RS_PRESS_FLAG: GoodRSPressFlag = value; break;
                case FlagType.RS_TEMP_FLAG: GoodRSTempFlag = value; break;
                case FlagType.RS_HUM_FLAG: GoodRSHumFlag = value; break;
                case FlagType.SS_FLAG: GoodSSFlag = value; break;
                case FlagType.GPS_FLAG: GoodGPSFlag = value; break;
                case FlagType.OZONE_FLAG: GoodOzoneFlag = value; break;
                case FlagType.HYGRO_FLAG: GoodHygroFlag = value; break;
                case FlagType.COBALD_FLAG: GoodCOBALDFlag = value; break;
                case FlagType.HYGRO_LAB_INSTRUMENT_FLAG: GoodHygroLabInstrumentFlag = value; break;
                // NONE has no backing flag, so setting it does nothing.
                case FlagType.NONE: break;
                default: break;
            }
        }

        /// <summary>
        /// Get flag color (corresponds to instrument) for a header file field
        /// </summary>
        public Color GetInstrumentColor(int fieldIndex)
        {
            // Resolves the column's instrument through the header, so the color follows any later
            // change to that column's flag type.
            return GetInstrumentColor(HeaderDict.GetHeaderFieldFlagType(fieldIndex));
        }

        public static Color GetInstrumentColor(FlagType flagType)
        {
            switch (flagType)
            {
                case FlagType.RS_PRESS_FLAG: return System.Drawing.Color.Purple;
                case FlagType.RS_TEMP_FLAG: return System.Drawing.Color.Red;
                case FlagType.RS_HUM_FLAG: return System.Drawing.Color.Teal;
                case FlagType.SS_FLAG: return System.Drawing.Color.Pink;
                case FlagType.GPS_FLAG: return System.Drawing.Color.Gray;
                case FlagType.OZONE_FLAG: return System.Drawing.Color.Green;
                case FlagType.HYGRO_FLAG: return System.Drawing.Color.Blue;
                case FlagType.COBALD_FLAG: return System.Drawing.Color.Khaki;
                case FlagType.HYGRO_LAB_INSTRUMENT_FLAG: return System.Drawing.Color.Indigo;
                // Columns without an instrument, and unknown values, are drawn in black.
                case FlagType.NONE: return System.Drawing.Color.Black;
                default: return System.Drawing.Color.Black;
            }
        }

        public static string GetFlagName(FlagType flagType)
        {
            switch (flagType)
            {
                case FlagType.RS_PRESS_FLAG: return "Radiosonde Pressure";
                case FlagType.RS_TEMP_FLAG: return "Radiosonde Temperature";
                case FlagType.RS_HUM_FLAG: return "Radiosonde Humidity";
                case FlagType.SS_FLAG: return "Signal Strength";
                case FlagType.GPS_FLAG: return "GPS";
                case FlagType.OZONE_FLAG: return "Ozonesonde";
                case FlagType.HYGRO_FLAG: return "Hygrometer";
                case FlagType.COBALD_FLAG: return "COBALD";
                case FlagType.HYGRO_LAB_INSTRUMENT_FLAG: return "Hygrometer Lab Instrument";
                case FlagType.NONE: return "None";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Every flag starts good, so values read normally until a processing step clears one.
        /// </summary>
        public DataRow(HeaderDictionary headerDictionary)
        {
            HeaderDict = headerDictionary;
            GoodRSPressFlag = true;
            GoodRSTempFlag = true;
            GoodRSHumFlag = true;
            GoodSSFlag = true;
            GoodGPSFlag = true;
            GoodOzoneFlag = true;
            GoodHygroFlag = true;
            GoodCOBALDFlag = true;
            GoodHygroLabInstrumentFlag = true;

            rawData = new List<double>();
        }

        /// <summary>
        /// Append a range of values
        /// </summary>
        public void AddRange(IEnumerable<double> collection)
        {
            rawData.AddRange(collection);
        }

        /// <summary>
        /// Add a new field initialized to the argument value
        /// </summary>
        public void AddField(double initialValue)
        {
            rawData.Add(initialValue);
        }

        /// <summary>
        /// Get size of raw data list. Note that all RowDatas have the same size.
        /// </summary>
        public int Size()
        {
            return rawData.Count;
        }
        public int Count { get { return rawData.Count; } }

        /// <summary>
        /// An out-of-range index either throws or gives NaN, depending on checkFieldIndex; for
        /// example, index 5 on a 3-value row returns NaN when checkFieldIndex is false.
        /// </summary>
        public double GetValue(int fieldIndex, bool checkFlag, bool checkFieldIndex)
        {
            if ((fieldIndex < 0) || (fieldIndex >= Count)) 
            {
                if (checkFieldIndex)
                    throw new System.Exception("Invalid field index for value retrieval in DataRow");
                else
                    return System.Double.NaN;
            }

            if (checkFlag)
            {
                // Flag checking needs the header and the row to line up column for column, so any
                // difference in width throws here, even when fieldIndex is valid in both.
                if (HeaderDict.Count != rawData.Count)
                    throw new System.Exception("HeaderDictionary size mismatch to row data in GetValue");
                if (GetFlag(HeaderDict.GetHeaderFieldFlagType(fieldIndex)))
                    return rawData[fieldIndex];
                else
                    return System.Double.NaN;
            }
            else
            {
                return rawData[fieldIndex];
            }
        }

        /// <summary>
        /// Fetch value at index, but check good/bad good limites first and return NaN if flagged.
        /// </summary>
        public double GetValueWithGoodLimits(int fieldIndex, List<FileHelper.GoodLimit> goodDataLimits)
        {
            // The index and instrument-flag checks run first, and a flagged value stays NaN and
            // skips the range test. goodDataLimits is indexed by the same field index. Example:
            // with Low 0 and High 100, a value of 120 becomes NaN, while exactly 100 passes
            // because both bounds are inclusive.
            double value = GetValue(fieldIndex, true, true);
            if (!System.Double.IsNaN(value))
                if ((value < goodDataLimits[fieldIndex].Low) || (value > goodDataLimits[fieldIndex].High))
                    value = System.Double.NaN;
            return value;
        }

        public double this[int fieldIndex]
        {
            // Reads go through the full index and flag checks; writes store the raw value with no
            // flag check, and an out-of-range index throws from the list.
            get { return GetValue(fieldIndex, true, true); }
            set { rawData[fieldIndex] = value; }
        }

        public double this[int fieldIndex, bool checkFlag, bool checkFieldIndex]
        {
            get { return GetValue(fieldIndex, checkFlag, checkFieldIndex); }
            set { rawData[fieldIndex] = value; }
        }

        public override string ToString()
        {
            // Date and time are formatted with the current culture's short date and long time
            // patterns.
            return DateTime.ToShortDateString() + " " + DateTime.ToLongTimeString();
        }
    }
}
