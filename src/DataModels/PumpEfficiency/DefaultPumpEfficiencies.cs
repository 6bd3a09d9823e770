/*
 * Loads the pump efficiency corrections listed in pumpEff.xml into one shared instance, and lets
 * callers test for or fetch a correction by name. Each pumpEffCorrection element is read child by
 * child into a temporary holder and checked. It is then turned into either a cubic-coefficient or
 * a pressure-correction-pairs efficiency and added to the list. Loading runs in the private
 * constructor, called from the static field initializer. A load failure is reported through
 * ErrorStatusHandler rather than thrown, and any entries added before it are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using QuavedexLib;
using RadiosondeParsingLibrary;

namespace SkySonde_Processor.DataModels.PumpEfficiency
{
    public class DefaultPumpEfficiencies
    {
        /// <summary>
        /// Filled only by the constructor. The property returns this same list object, so changes
        /// made through it affect every caller.
        /// </summary>
        List<PumpEfficiency> pumpEfficiencyCorrectionList = new List<PumpEfficiency>();
        public List<PumpEfficiency> PumpEfficiencyCorrectionList { get { return pumpEfficiencyCorrectionList; } }

        /// <summary>
        /// Find returns the first entry whose Name equals the argument exactly and
        /// case-sensitively, or null, which is reported as false.
        /// </summary>
        public bool CheckIfPumpEfficiencyExistsByName(string name)
        {
            PumpEfficiency found = pumpEfficiencyCorrectionList.Find(value => value.Name == name);
            if (found == null)
                return false;
            return true;
        }
        /// <summary>
        /// Same lookup as above, but a missing name throws. If the file holds duplicate names, the
        /// first loaded entry is returned.
        /// </summary>
        public PumpEfficiency GetPumpEfficiencyByName(string name)
        {
            PumpEfficiency found = pumpEfficiencyCorrectionList.Find(value => value.Name == name);
            if (found == null)
                throw new Exception("Could not find pump efficiency: " + name);
            return found;
        }



        /// <summary>
        /// Temporary holder for one XML entry while its child elements are read. IsCubicPoly
        /// decides which fields are used afterwards.
        /// </summary>
        private class PumpEfficiencyCorrectionInformation
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public bool IsCubicPoly { get; set; }
            public double PC0 { get; set; }
            public double PC1 { get; set; }
            public double PC2 { get; set; }
            public double PC3 { get; set; }
            public List<double> Pressures { get; set; }
            public List<double> Corrections { get; set; }

            /// <summary>
            /// Used by the XML reader. IsCubicPoly starts false and both lists start null until the
            /// 'type', 'pressures' and 'corrections' children set them.
            /// </summary>
            public PumpEfficiencyCorrectionInformation()
            {

            }

            /// <summary>
            /// Sets up the cubic-polynomial form; Pressures and Corrections stay null.
            /// </summary>
            public PumpEfficiencyCorrectionInformation(string name, string description, double pc0, double pc1, double pc2, double pc3)
            {
                Name = name;
                Description = description;
                IsCubicPoly = true;
                PC0 = pc0;
                PC1 = pc1;
                PC2 = pc2;
                PC3 = pc3;
            }

            /// <summary>
            /// Sets up the pressure-correction pairs form; PC0 to PC3 stay 0.
            /// </summary>
            public PumpEfficiencyCorrectionInformation(string name, string description, List<double> pressures, List<double> corrections)
            {
                Name = name;
                Description = description;
                IsCubicPoly = false;
                Pressures = pressures;
                Corrections = corrections;
            }
        }

        private DefaultPumpEfficiencies()
        {
            try
            {
                char[] commaIdentifier = new char[] { ',' };
                XmlDocument pumpEffDocument = new XmlDocument();
                // The path is relative, so the file is looked up in the process's current
                // directory. A missing file throws into the catch below and leaves the list empty.
                pumpEffDocument.Load(new FileStream("pumpEff.xml", FileMode.Open, FileAccess.Read));
                XmlNodeList pumpEffCorrectionNodes = pumpEffDocument.GetElementsByTagName("pumpEffCorrection");
                foreach (XmlNode pumpEffCorrectionNode in pumpEffCorrectionNodes)
                {
                    PumpEfficiencyCorrectionInformation pumpEffCorrection = new PumpEfficiencyCorrectionInformation();
                    XmlNodeList pumpEffCorrectionNodeChildNodes = pumpEffCorrectionNode.ChildNodes;
                    foreach (XmlNode pumpEffCorrectionNodeChildNode in pumpEffCorrectionNodeChildNodes)
                    {
                        // Children are matched by exact element name, and unknown names are
                        // ignored. Each value is read from the element's first child node, so an
                        // empty element has no first child and throws.
                        if (pumpEffCorrectionNodeChildNode.Name == "name")
                            pumpEffCorrection.Name = pumpEffCorrectionNodeChildNode.FirstChild.Value;
                        else if (pumpEffCorrectionNodeChildNode.Name == "description")
                            pumpEffCorrection.Description = pumpEffCorrectionNodeChildNode.FirstChild.Value;
                        else if (pumpEffCorrectionNodeChildNode.Name == "type")
                        {
                            string typeStr = pumpEffCorrectionNodeChildNode.FirstChild.Value;
                            // Only these two type strings are accepted; any other value aborts
                            // loading of this entry and all later ones.
                            if (typeStr == "Cubic Polynomial Terms")
                                pumpEffCorrection.IsCubicPoly = true;
                            else if (typeStr == "Pressure-Correction Pairs")
                                pumpEffCorrection.IsCubicPoly = false;
                            else
                                throw new Exception("Invalid pump efficiency correction type " + typeStr + " in pumpEff.xml");
                        }
                        else if (pumpEffCorrectionNodeChildNode.Name == "PC0")
                            pumpEffCorrection.PC0 = double.Parse(pumpEffCorrectionNodeChildNode.FirstChild.Value);
                        else if (pumpEffCorrectionNodeChildNode.Name == "PC1")
                            pumpEffCorrection.PC1 = double.Parse(pumpEffCorrectionNodeChildNode.FirstChild.Value);
                        else if (pumpEffCorrectionNodeChildNode.Name == "PC2")
                            pumpEffCorrection.PC2 = double.Parse(pumpEffCorrectionNodeChildNode.FirstChild.Value);
                        else if (pumpEffCorrectionNodeChildNode.Name == "PC3")
                            pumpEffCorrection.PC3 = double.Parse(pumpEffCorrectionNodeChildNode.FirstChild.Value);
                        else if (pumpEffCorrectionNodeChildNode.Name == "pressures")
                        {
                            // Empty pieces are dropped, so '1000,500,,100' yields three pressures;
                            // each piece is parsed with double.Parse.
                            string[] pressuresStr = pumpEffCorrectionNodeChildNode.FirstChild.Value.Split(commaIdentifier, StringSplitOptions.RemoveEmptyEntries);
                            pumpEffCorrection.Pressures = new List<double>();
                            for (int i = 0; i < pressuresStr.Length; i++)
                                pumpEffCorrection.Pressures.Add(double.Parse(pressuresStr[i]));
                        }
                        else if (pumpEffCorrectionNodeChildNode.Name == "corrections")
                        {
                            string[] correctionsStr = pumpEffCorrectionNodeChildNode.FirstChild.Value.Split(commaIdentifier, StringSplitOptions.RemoveEmptyEntries);
                            pumpEffCorrection.Corrections = new List<double>();
                            for (int i = 0; i < correctionsStr.Length; i++)
                                pumpEffCorrection.Corrections.Add(double.Parse(correctionsStr[i]));
                        }
                    }
                    // The pairs form needs one correction per pressure; for example, 4 pressures
                    // and 3 corrections throws. An entry with no 'type' child is treated as pairs,
                    // and if its lists are missing it throws on Count.
                    if (!pumpEffCorrection.IsCubicPoly)
                    {
                        if (pumpEffCorrection.Pressures.Count != pumpEffCorrection.Corrections.Count)
                            throw new Exception("Count mismatch on pump efficiency corrections/pressures");
                    }

                    // A cubic entry whose PC children are missing keeps those terms at 0.
                    if (pumpEffCorrection.IsCubicPoly)
                    {
                        pumpEfficiencyCorrectionList.Add(new CubicCoeffPumpEfficiency(pumpEffCorrection.Name, pumpEffCorrection.Description, pumpEffCorrection.PC0, pumpEffCorrection.PC1, pumpEffCorrection.PC2, pumpEffCorrection.PC3));
                    }
                    else
                    {
                        pumpEfficiencyCorrectionList.Add(new PressureCorrPairsPumpEfficiency(pumpEffCorrection.Name, pumpEffCorrection.Description, pumpEffCorrection.Pressures, pumpEffCorrection.Corrections));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the loop. Entries before it stay in the list, the failing one
                // and all later ones are dropped, and the error is reported instead of rethrown,
                // so the instance is still created.
                ErrorStatusHandler.ReportError("Error loading pump efficiency xml file data", ex.ToString());
            }
        }

        /// <summary>
        /// Built by the static initializer, so the file is read once and every caller shares the
        /// same list.
        /// </summary>
        private static readonly DefaultPumpEfficiencies instance = new DefaultPumpEfficiencies();

        public static DefaultPumpEfficiencies Instance { get { return instance; } }
    }
}
