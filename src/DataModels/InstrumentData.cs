using System.Windows.Forms;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// A common interface for different instrument data sets acting as a container
    /// to the DataSet built from parsing the *L1 file from radiosonde launches and its
    /// corresponding unit data file details
    /// </summary>
    public abstract class InstrumentData
    {
        /// <summary>
        /// Initializes an instance of the InstrumentData class
        /// </summary>
        protected InstrumentData()
        {
        }
        
        /// <summary>
        /// Calculates any extra properties for the instance that aren't
        /// initially included in the initial *L1 files
        /// </summary>
        public abstract void InitialCalculations();

        /// <summary>
        /// Calculates any vital properties for the instance that rely on pressure
        /// or altitude readings. This needs to be called whenever launch/turn is
        /// changed!
        /// </summary>
        public virtual void RecalculateFromPressureOrAltitudeChange()
        {
        }
    }
}
