/*
 * Base for fits that turn a resistance into a temperature and describe their calibration as header
 * text.
 */
namespace SkySonde_Processor.DataModels.HygrometerCalibration
{
    public abstract class ThermistorFit
    {
        public abstract double GetTemperature(double resistance);
        public abstract string GetFlightEditedHeaderString();

        protected ThermistorFit() {
        }
    }
}
