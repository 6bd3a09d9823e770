/*
 * Declares an abstract base whose subclasses supply pressure-based pump efficiency corrections,
 * while the base only holds a public name and a description that only subclasses can set.
 */
namespace SkySonde_Processor.DataModels.PumpEfficiency

{
    public abstract class PumpEfficiency

    {

        #region Public Properties

        public abstract double GetPumpEfficiencyCorrection(double pressure);

        public abstract double GetTraditionalPumpEfficiencyCorrection(double pressure);

        public abstract int GetHeaderDescriptionOutput(out string description);



        public string Name { get; set; }

        public string Description { get; protected set; }

        #endregion



        /// <summary>
        /// Returns Name directly, so an instance whose Name was never set yields null here.
        /// </summary>
        public override string ToString()

        {

            return Name;

        }

    }

}
