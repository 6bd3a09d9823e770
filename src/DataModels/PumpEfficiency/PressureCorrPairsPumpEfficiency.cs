using System;
using System.Collections.Generic;
using System.Linq;

namespace SkySonde_Processor.DataModels.PumpEfficiency
{
    /// <summary>
    /// Pump efficiency correction from a table of pressures (hPa) and corrections (the inverse of
    /// the pump efficiency, multiplying the ozone partial pressure). Outside the table the
    /// correction of the nearest end holds.
    /// </summary>
    public class PressureCorrPairsPumpEfficiency : PumpEfficiency
    {
        // Sorted by pressure, ascending, with the corrections in the same order.
        private List<double> pressures, corrections;

        public PressureCorrPairsPumpEfficiency(string name, string description, List<double> pressures, List<double> corrections)
        {
            Name = name;
            Description = description;
            List<int> order = Enumerable.Range(0, pressures.Count).OrderBy(i => pressures[i]).ToList();
            this.pressures = order.Select(i => pressures[i]).ToList();
            this.corrections = order.Select(i => corrections[i]).ToList();
        }

        /// <summary>
        /// Interpolated linearly in log pressure between the two table pressures around it, as
        /// the correction falls off with log pressure.
        /// </summary>
        public override double GetPumpEfficiencyCorrection(double pressure)
        {
            return Interpolate(pressure, Math.Log);
        }

        /// <summary>
        /// The table read the traditional way: interpolated linearly in pressure itself.
        /// </summary>
        public override double GetTraditionalPumpEfficiencyCorrection(double pressure)
        {
            return Interpolate(pressure, p => p);
        }

        private double Interpolate(double pressure, Func<double, double> axis)
        {
            if (double.IsNaN(pressure))
                return double.NaN;
            ExtraCalculations.FindSurroundingIndices(pressure, pressures, out int low, out int high);
            if (low < 0 || high < 0)
                return corrections[low < 0 ? high : low];
            return ExtraCalculations.LinearInterpolate(axis(pressure), axis(pressures[low]), corrections[low], axis(pressures[high]), corrections[high]);
        }

        /// <summary>
        /// The fle2 header lines that load this table again (Coefficients when it has a name, then
        /// the pressures and the corrections, comma separated), joined by new lines; returns their
        /// count.
        /// </summary>
        public override int GetHeaderDescriptionOutput(out string description)
        {
            description = string.Format("{0,27} = {1}" + Environment.NewLine + "{2,27} = {3}",
                "Pump eff corr pressures", string.Join(",", pressures), "Pump eff corr values", string.Join(",", corrections));
            if (string.IsNullOrEmpty(Name))
                return 2;
            description = string.Format("{0,27} = {1}", "Coefficients", Name) + Environment.NewLine + description;
            return 3;
        }
    }
}
