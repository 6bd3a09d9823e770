/*
 * Loads hygrometer thermistor calibrations from XML and hands them out by thermistor number. The
 * constructor reads thermistor_calibrations.xml first and then every .xml file in an FPH
 * Calibrations folder under the user's application data, and an earlier load wins when a number
 * repeats. Each calibration carries either a multi-point Steinhart-Hart fit together with its
 * older three-point fit, or just a three-point fit. GetCalibration serves a fixed built-in fit for
 * 9999 and an empty calibration for unknown numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AllenLib;
using System.IO;
using System.Xml.Linq;
using System.Globalization;

namespace SkySonde_Processor.DataModels.HygrometerCalibration
{
    public class ThermistorCalibrations {
        

        public List<Calibration> CalibrationList { get; protected set; }
        /// <summary>
        /// Built on the first request for 9999 and then reused, so every caller shares one
        /// instance.
        /// </summary>
        Calibration defaultCalibration = null;

        public Calibration GetCalibration(string thermistorNumber) {
            // Checked before the list, so a file entry numbered 9999 is never returned; the
            // built-in fit uses resistances 2425, 18301 and 139688 at 0, -45 and -79 degrees.
            if(thermistorNumber == "9999") {
                if(defaultCalibration == null) {
                    defaultCalibration = new Calibration("9999");
                    defaultCalibration.Fit3PointHolger = new ThermistorFitSteinhart3PointHolger(2425.0, 18301.0, 139688.0, 0.0, -45.0, -79.0);
                }
                return defaultCalibration;
            }
            // Matching is exact, and stored numbers were trimmed on load, so a number with
            // surrounding spaces finds nothing. More than one match throws; none gives a new
            // Calibration with no fits, whose CanCalculateTemperature is false and whose
            // GetTemperature throws.
            IEnumerable<Calibration> query = from cal in CalibrationList where cal.ThermistorNumber == thermistorNumber select cal;
            if(query.Count() > 1) throw new Exception("Multiple hygrometer thermistor calibrations found for " + thermistorNumber);

            if(query.Count() == 0) return new Calibration(thermistorNumber);

            else return query.First();
        }

        public ThermistorCalibrations() {
            CalibrationList = new List<Calibration>();
            // A relative path, resolved against the current directory; XDocument.Load throws if
            // the file is missing, so the constructor fails before the folder is read.
            AddCalibrations("thermistor_calibrations.xml");
            string lFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string lCalibrationsFolder = Path.Combine(lFolder, "FPH Calibrations");
            if(Directory.Exists(lCalibrationsFolder)) {
                string[] lXmlFilePaths = Directory.GetFiles(lCalibrationsFolder, "*.xml");
                // Files load in the order Directory.GetFiles returns, which decides which file
                // wins for a repeated number.
                foreach(string filename in lXmlFilePaths) AddCalibrations(filename);
            }
        }

        public void AddCalibrations(string calXMLFilename) {
            // Taken once before parsing, so it filters numbers loaded by earlier calls but not a
            // number repeated inside this file; such repeats are both added and later make
            // GetCalibration throw.
            List<string> alreadyExistingSerialNumbers = (from c in CalibrationList
                                                         select c.ThermistorNumber.Trim()).ToList();
            XDocument calibrationFile = XDocument.Load(calXMLFilename);

            IEnumerable<XElement> calibrations = calibrationFile.Descendants("calibration");

            foreach(XElement calibration in calibrations) {
                string serialNumber = calibration.Element("number").Value.Trim();
                Calibration theCalibration = new Calibration(serialNumber);
                IEnumerable<XElement> fits = calibration.Descendants("fit");
                // No fit element means the three-point layout, exactly one means the multi-point
                // layout, and more than one throws.
                if(fits.Count() > 0) {
                    if(fits.Count() != 1) throw new Exception("Multiple fits encountered, code not setup to parse more than one");
                    XElement fit = fits.First();
                    IEnumerable<XElement> points = fit.Descendants("point");
                    List<double> temperaturesList = new List<double>();
                    List<double> resistancesList = new List<double>();
                    List<double> coefficientsList = new List<double>();
                    // The three lists grow together, one entry per point, so their lengths match;
                    // zero points makes the fit constructor throw.
                    foreach(XElement point in points) {
                        // double.Parse uses the invariant culture, so decimal separators in the file
                        // must be points whatever the machine settings.
                        temperaturesList.Add(double.Parse(point.Element("temperature").Value, CultureInfo.InvariantCulture));
                        resistancesList.Add(double.Parse(point.Element("resistance").Value, CultureInfo.InvariantCulture));
                        coefficientsList.Add(double.Parse(point.Element("coefficient").Value, CultureInfo.InvariantCulture));
                    }
                    theCalibration.FitHighQuality = new ThermistorFitSteinhartHart(resistancesList.ToArray(), temperaturesList.ToArray(), coefficientsList.ToArray());
                    theCalibration.HighQualityFitName = fit.Element("fit_name").Value;
                    IEnumerable<XElement> lOldFits = calibration.Descendants("old_fit");
                    // A multi-point calibration must also hold exactly one old_fit element with
                    // exactly three points, or loading throws.
                    if(lOldFits.Count() != 1) throw new Exception("Missing the old calibration alongside the already-parsed new fit");
                    List<XElement> lOldFitPoints = (from newFitOldVersionPoint in lOldFits.Descendants("point")
                                                 select newFitOldVersionPoint).ToList();
                    if(lOldFitPoints.Count() != 3) throw new Exception("Unexpected number of points in standard 3-point XML calibration for thermistor " + serialNumber);
                    double t1 = double.Parse(lOldFitPoints[0].Element("temperature").Value, CultureInfo.InvariantCulture);
                    double r1 = double.Parse(lOldFitPoints[0].Element("resistance").Value, CultureInfo.InvariantCulture);
                    double t2 = double.Parse(lOldFitPoints[1].Element("temperature").Value, CultureInfo.InvariantCulture);
                    double r2 = double.Parse(lOldFitPoints[1].Element("resistance").Value, CultureInfo.InvariantCulture);
                    double t3 = double.Parse(lOldFitPoints[2].Element("temperature").Value, CultureInfo.InvariantCulture);
                    double r3 = double.Parse(lOldFitPoints[2].Element("resistance").Value, CultureInfo.InvariantCulture);
                    theCalibration.Fit3PointHolger = new ThermistorFitSteinhart3PointHolger(r1, r2, r3, t1, t2, t3);
                }
                else { // if no high-quality fit .. standard 3-point xml file
                    // Counts every point anywhere in the calibration element, so exactly three
                    // must appear in total.
                    List<XElement> points = calibration.Descendants("point").ToList();
                    if(points.Count() != 3) throw new Exception("Unexpected number of points in standard 3-point XML calibration for thermistor " + serialNumber);
                    double temperatureA = double.Parse(points[0].Element("temperature").Value, CultureInfo.InvariantCulture);
                    double resistanceA = double.Parse(points[0].Element("resistance").Value, CultureInfo.InvariantCulture);
                    double temperatureB = double.Parse(points[1].Element("temperature").Value, CultureInfo.InvariantCulture);
                    double resistanceB = double.Parse(points[1].Element("resistance").Value, CultureInfo.InvariantCulture);
                    double temperatureC = double.Parse(points[2].Element("temperature").Value, CultureInfo.InvariantCulture);
                    double resistanceC = double.Parse(points[2].Element("resistance").Value, CultureInfo.InvariantCulture);
                    // Points are taken in document order as A, B and C; the fit's header text
                    // labels those as the 0, -45 and -79 degree resistances.
                    theCalibration.Fit3PointHolger = new ThermistorFitSteinhart3PointHolger(resistanceA, resistanceB, resistanceC, temperatureA, temperatureB, temperatureC);
                }
                // A number already present from an earlier load is skipped silently, keeping the
                // earlier calibration.
                if(!alreadyExistingSerialNumbers.Contains(serialNumber)) CalibrationList.Add(theCalibration);
            }
            // Sorts by descending string comparison, not numerically: "120" sorts ahead of "1000"
            // because '2' compares above '0' at the second character.
            CalibrationList.Sort(delegate (Calibration x, Calibration y) { return y.ThermistorNumber.CompareTo(x.ThermistorNumber); });
        }

        public class Calibration {
            public string ThermistorNumber { get; protected set; }
            public ThermistorFitSteinhart3PointHolger Fit3PointHolger { get; set; }
            public ThermistorFitSteinhartHart FitHighQuality { get; set; }
            public string HighQualityFitName { get; set; }

            public Calibration(string thermistorNumber) {
                ThermistorNumber = thermistorNumber;
                Fit3PointHolger = null;
                FitHighQuality = null;
                HighQualityFitName = "n/a";
            }

            /// <summary>
            /// The multi-point fit wins whenever it is set; the three-point fit is only a fallback.
            /// </summary>
            public double GetTemperature(double resistance) {
                if(FitHighQuality != null) return FitHighQuality.GetTemperature(resistance);
                if(Fit3PointHolger == null) throw new Exception("Both thermistor fits are null, can't compute temperature");
                return Fit3PointHolger.GetTemperature(resistance);

            }

            public bool CanCalculateTemperature() {
                if(FitHighQuality != null || Fit3PointHolger != null) return true;
                else return false;
            }

            public override string ToString() {
                string returnString = ThermistorNumber;
                // A five-point fit on thermistor 1234 reads "1234 (new 5-point)"; without a
                // multi-point fit the text says traditional 3-point.
                if(FitHighQuality != null) returnString += " (new " + FitHighQuality.Temperatures.Count + "-point)";
                else returnString += " (traditional 3-point)";
                return returnString;
            }

        }
    }
}
