/*
 * Multi-point thermistor fit in which inverse Kelvin temperature is a polynomial in the natural
 * log of resistance. It accepts any number of coefficients and returns the result in degrees
 * Celsius.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SkySonde_Processor.DataModels.HygrometerCalibration
{
    public class ThermistorFitSteinhartHart : ThermistorFit
    {

        public List<double> Resistances { get; protected set; }
        public List<double> Temperatures { get; protected set; }
        public List<double> Coefficients { get; protected set; }

        /// <summary>
        /// All three arrays must have the same non-zero length or this throws; the arrays are
        /// copied into new lists.
        /// </summary>
        public ThermistorFitSteinhartHart(double[] resistances, double[] temperatures, double[] coefficients) {
            Coefficients = new List<double>();
            if(resistances.Length != temperatures.Length) throw new Exception("Invalid counts on resistance and temperature lists");
            if(temperatures.Length != coefficients.Length) throw new Exception("Invalid counts on temperature and coefficient lists");
            if(resistances.Length == 0) throw new Exception("Not enough data points for steinhart-hart fit");
            Resistances = new List<double>(resistances);
            Temperatures = new List<double>(temperatures);
            Coefficients = new List<double>(coefficients);
        }


        /// <summary>
        /// Sums c0 + c1*ln(R) + c2*ln(R)^2 and so on for however many coefficients exist, then
        /// inverts. For example, a sum of 0.004 gives 250 K, returned as -23.15.
        /// </summary>
        public override double GetTemperature(double resistance) {
            double logResistance = Math.Log(resistance);
            double sumTerms = Coefficients[0];
            for(int i = 1; i < Coefficients.Count; i++) {
                sumTerms += Coefficients[i] * Math.Pow(logResistance, i);
            }
            double tempCalibrated = 1.0 / sumTerms - 273.15;
            return tempCalibrated;
        }

        /// <summary>
        /// Builds three lines: temperatures and resistances to one decimal, and coefficients in
        /// round-trip R format so they print at full precision. Reading element 0 relies on the
        /// constructor's non-empty check.
        /// </summary>
        public override string GetFlightEditedHeaderString() {
            StringBuilder theString = new StringBuilder();
            theString.AppendFormat("     Hygro cal temperatures = {0:0.0}", Temperatures[0]);
            for(int i = 1; i < Temperatures.Count; i++) theString.AppendFormat(", {0:0.0}", Temperatures[i]);
            theString.AppendLine();
            theString.AppendFormat("      Hygro cal resistances = {0:0.0}", Resistances[0]);
            for(int i = 1; i < Resistances.Count; i++) theString.AppendFormat(", {0:0.0}", Resistances[i]);
            theString.AppendLine();
            theString.AppendFormat("     Hygro cal coefficients = {0:R}", Coefficients[0]);
            for(int i = 1; i < Coefficients.Count; i++) theString.AppendFormat(", {0:R}", Coefficients[i]);
            theString.AppendLine();

            return theString.ToString();
        }
    }

}
