/*
 * Stores descriptive metadata as string key/value pairs, read from a DE1 text file of key=value
 * lines, from a RAWCONFIG XML file, or added one pair at a time. Lookups take an array of
 * alternative key spellings and return the value of the first one present, so callers put the
 * preferred name first. String and double lookups either throw or fall back to an empty string or
 * NaN, depending on the required argument. SetDescriptionValue overwrites every alias already
 * present, or adds the value under the first alias.
 */
using System.Collections.Generic;
using AllenLib;

namespace SkySonde_Processor.DataModels
{
    public class DescriptionDictionary
    {
        /// <summary>
        /// Keys are case-sensitive exactly as read or added; values are kept as raw strings and
        /// parsed only on request.
        /// </summary>
        protected Dictionary<string, string> dictionary;

        public DescriptionDictionary()
        {
            dictionary = new Dictionary<string, string>();
        }

        public void AddDescriptionPair(string key, string value)
        {
            // A repeated key is reported and skipped, so the first value stays.
            if (dictionary.ContainsKey(key))
                ErrorStatusHandler.ReportStatusErrorMessage("Description key already exists: " + key + ", skipping it.");
            else
                dictionary.Add(key, value);
        }

        /// <summary>
        /// True if any alias is present; an empty array throws, as the lookup methods do.
        /// </summary>
        public bool ContainsKey(string[] searchArray)
        {
            if (searchArray.Length == 0)
                throw new System.ArgumentException("Search array cannot be empty");

            foreach (string s in searchArray)
            {
                if (dictionary.ContainsKey(s))
                    return true;
            }

            return false;
        }

        public void LoadFromDE1File(string descriptionFilename)
        {
            char[] deliniters = { '=' };
            System.IO.StreamReader sr = new System.IO.StreamReader(new System.IO.FileStream(descriptionFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read));
            bool dataHeaderBoundaryFound = false; //The DE1 file has an unmatched header/labels boundry
            while (!sr.EndOfStream && !dataHeaderBoundaryFound)
            {
                string line = sr.ReadLine();
                // Only lines with exactly one '=' become pairs; a value that itself contains '='
                // splits into more parts and is dropped, along with lines that have no '='.
                string[] parts = line.Split(deliniters);
                if (parts.Length == 2)
                {
                    string trimmedKey = parts[0].Trim();
                    if (dictionary.ContainsKey(trimmedKey))
                        ErrorStatusHandler.ReportStatusErrorMessage("DE1 description key already exists: " + trimmedKey + ", skipping it.");
                    else
                        dictionary.Add(trimmedKey, parts[1].Trim());
                }
                else if (line.Contains("Time,") || line.Contains("[Ozone sonde #2]")) //This is a hack since the label portion of the file is not matched with the data
                {
                    // Reading stops at the first non-pair line that mentions "Time," or "[Ozone
                    // sonde #2]". A line with exactly one '=' is stored even if it contains those
                    // markers, because the pair test runs first.
                    dataHeaderBoundaryFound = true;
                }
            }
            sr.Close();
        }

        public void LoadFromRAWCONFIGFile(string descriptionFilename)
        {
            System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(new System.IO.FileStream(descriptionFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read));
            // A null resolver stops the reader from fetching external resources the XML refers to.
            xmlReader.XmlResolver = null;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string name = xmlReader.Name.Trim();
                    // The settings element holds the other elements, so the loop moves on and
                    // reads the elements inside it.
                    if (name == "settings")
                        continue;
                    // Reads the element's text content and moves the reader past that element.
                    string value = xmlReader.ReadElementContentAsString().Trim();

                    // Unlike the DE1 loader, a repeated element name throws instead of being
                    // skipped.
                    if (dictionary.ContainsKey(name))
                        throw new System.Exception("RAWCONFIG dictionary already contains header key " + name);
                    dictionary.Add(name, value);
                }
            }
            xmlReader.Close();
        }

        public string ValueOf(string[] searchArray)
        {
            return ValueOf(searchArray, true);
        }

        public string ValueOf(string searchStr, bool required)
        {
            return ValueOf(new string[] { searchStr }, required);
        }

        public string ValueOf(string searchStr)
        {
            return ValueOf(new string[] { searchStr }, true);
        }

        /// <summary>
        /// Returns the value of the first alias found, in array order. When nothing is found and
        /// the value is not required, it returns an empty string, which looks the same as a stored
        /// empty value.
        /// </summary>
        public string ValueOf(string[] searchArray, bool required)
        {
            if (searchArray.Length == 0)
                throw new System.ArgumentException("Search array cannot be empty");

            foreach(string s in searchArray)
            {
                if (dictionary.ContainsKey(s))
                    return dictionary[s];
            }

            if (required)
                throw new System.ArgumentException("Cound not find description value for " + searchArray[0]);

            return "";
        }

        /// <summary>
        /// A stored empty string counts as missing, the same as an absent key.
        /// </summary>
        public double DoubleValueOf(string[] searchArray, bool required)
        {
            if (searchArray.Length == 0)
                throw new System.ArgumentException("Search array cannot be empty");

            string val = "";
            foreach (string s in searchArray)
            {
                if (dictionary.ContainsKey(s))
                {
                    val = dictionary[s];
                    break;
                }
            }
            double res;
            // A missing value throws when required; otherwise it gives NaN, as an unparsable value
            // does below. TryParse follows the current culture's number format.
            if (val == "")
            {
                if (required)
                    throw new System.Exception("Could not find description value for " + searchArray[0]);
                else
                    return System.Double.NaN;
            }
            else if (double.TryParse(val, out res))
            {
                return res;
            }
            else
            {
                if (required)
                    throw new System.Exception("Could not parse description value " + searchArray[0] + " into a double");
                else
                    return System.Double.NaN;
            }
        }

        public double DoubleValueOf(string[] searchArray)
        {
            return DoubleValueOf(searchArray, true);
        }

        public double DoubleValueOf(string searchStr)
        {
            return DoubleValueOf(new string[] { searchStr }, true);
        }

        public double DoubleValueOf(string searchStr, bool required)
        {
            return DoubleValueOf(new string[] { searchStr }, required);
        }

        /// <summary>
        /// Every alias already present gets the new value, not just the first one; if none is
        /// present, the value is added under searchArray[0].
        /// </summary>
        public void SetDescriptionValue(string[] searchArray, string newValue)
        {
            bool found = false;
            foreach (string s in searchArray)
            {
                if (dictionary.ContainsKey(s))
                {
                    dictionary[s] = newValue;
                    found = true;
                }
            }
            if (!found)
                dictionary.Add(searchArray[0], newValue);
        }

        /// <summary>
        /// The indexer uses the required lookup, so a missing key throws.
        /// </summary>
        public string this[string[] searchArray] { get { return ValueOf(searchArray); } }
    }
}
