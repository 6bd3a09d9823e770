/*
 * Three-point thermistor fit. It stores three resistance and temperature pairs and converts a
 * resistance to temperature with a closed-form curve through them, plus an extra offset below -79
 * degrees.
 */
using System;
using System.Text;
using AllenLib;

namespace SkySonde_Processor.DataModels.HygrometerCalibration {
    public class ThermistorFitSteinhart3PointHolger : ThermistorFit {
        public double ResistanceA { get; protected set; }
        public double ResistanceB { get; protected set; }
        public double ResistanceC { get; protected set; }
        public double TemperatureA { get; protected set; }
        public double TemperatureB { get; protected set; }
        public double TemperatureC { get; protected set; }

        public ThermistorFitSteinhart3PointHolger(double resistanceA, double resistanceB, double resistanceC, double temperatureA, double temperatureB, double temperatureC) {
            ResistanceA = resistanceA;
            TemperatureA = temperatureA;
            ResistanceB = resistanceB;
            TemperatureB = temperatureB;
            ResistanceC = resistanceC;
            TemperatureC = temperatureC;
        }

        /// <summary>
        /// With negated temperatures t, the curve is log10(R) = mt + my/(t + mx), and gg, mx and my
        /// are solved from the three points. Tracing R = ResistanceA gives mo = my/(tUp + mx), so
        /// mi = mx - (tUp + mx) = TemperatureA.
        /// </summary>
        public override double GetTemperature(double resistance) {

            double rUp = ResistanceA;
            double rNz = ResistanceB;
            double rKs = ResistanceC;
            double tUp = -1.0 * TemperatureA;
            double tNz = -1.0 * TemperatureB;
            double tKs = -1.0 * TemperatureC;
            double gg = ((tKs - tNz) / (tNz - tUp) * (Math.Log10(rUp / rNz) / Math.Log10(rNz / rKs)));
            double mx = (tUp * gg - tKs) / (1.0 - gg);
            double my = Math.Log10(rNz / rKs) * ((tNz + mx) * (tKs + mx) / (tKs - tNz));
            double mt = Math.Log10(rUp) - my / (tUp + mx);
            double mo = Math.Log10(resistance) - mt;
            double mi = mx - my / mo;
            // Below -79 a squared term is subtracted, so the result only moves colder; just below
            // -79 the shift is 0.082683189 squared, about 0.0068.
            if(mi < -79.0) {
                mi = mi - Math.Pow(-0.029191202 * (mi + 79.0) + 0.082683189, 2);
            }
            return mi;
        }

        /// <summary>
        /// Lists the three resistances rounded to whole numbers, labelled 0, -45 and -79 degrees
        /// whatever temperatures were stored.
        /// </summary>
        public override string GetFlightEditedHeaderString() {
            StringBuilder lBuilder = new StringBuilder();
            lBuilder.AppendLine(String.Format("          Resistance,   0øC = {0:0.}", ResistanceA));
            lBuilder.AppendLine(String.Format("          Resistance, -45øC = {0:0.}", ResistanceB));
            lBuilder.AppendLine(String.Format("          Resistance, -79øC = {0:0.}", ResistanceC));
            return lBuilder.ToString();

        }

    }
}
