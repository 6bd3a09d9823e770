using System;

namespace SkySonde_Processor.DataModels.PumpEfficiency
{
    /// <summary>
    /// Pump efficiency correction as a cubic in x = log10(pressure in hPa): pc0 + pc1 x + pc2 x^2
    /// + pc3 x^3. The correction multiplies the ozone partial pressure, so it is the inverse of
    /// the pump efficiency.
    /// </summary>
    public class CubicCoeffPumpEfficiency : PumpEfficiency
    {
        private double c0, c1, c2, c3;

        public CubicCoeffPumpEfficiency(string name, string description, double c0, double c1, double c2, double c3)
        {
            Name = name;
            Description = description;
            this.c0 = c0;
            this.c1 = c1;
            this.c2 = c2;
            this.c3 = c3;
        }

        public override double GetPumpEfficiencyCorrection(double pressure)
        {
            double x = Math.Log10(pressure);
            return c0 + x * (c1 + x * (c2 + x * c3));
        }

        /// <summary>
        /// A polynomial has no older reading, so this is the same correction.
        /// </summary>
        public override double GetTraditionalPumpEfficiencyCorrection(double pressure)
        {
            return GetPumpEfficiencyCorrection(pressure);
        }

        /// <summary>
        /// The fle2 header lines that load this correction again (Coefficients when it has a name,
        /// then pc0 to pc3), joined by new lines; returns their count.
        /// </summary>
        public override int GetHeaderDescriptionOutput(out string description)
        {
            description = string.Format("{0,27} = {1}" + Environment.NewLine + "{2,27} = {3}" + Environment.NewLine + "{4,27} = {5}" + Environment.NewLine + "{6,27} = {7}",
                "Pump coefficient pc0", c0, "pc1", c1, "pc2", c2, "pc3", c3);
            if (string.IsNullOrEmpty(Name))
                return 4;
            description = string.Format("{0,27} = {1}", "Coefficients", Name) + Environment.NewLine + description;
            return 5;
        }
    }
}
