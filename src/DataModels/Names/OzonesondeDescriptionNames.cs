/*
 * Adds the ozonesonde entries of a flight description to the radiosonde ones. These cover the
 * serial number, solution, flowrate and its lab conditions, background currents, pump efficiency
 * settings, attachment and daisy-chain details, and correction settings. Each array lists every
 * label or camel-case key accepted for one entry, so the same setting can be read from files that
 * label it differently.
 */
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class OzonesondeDescriptionNames : RadiosondeDescriptionNames
    {
        public OzonesondeDescriptionNames()
        {
        }

        public static string[] OzonesondeNumberStrings = { "Ozone sonde number", "Ozonesonde Number", "ozoneSerialNumber" };
        public static string[] OzonesondeSolutionStrings = { "Solution", "ozoneSolution" };
        public static string[] FlowrateStrings = { "Time (sec) to pump 100 ml", "ozonePumpFlowrate" };
        public static string[] LabTemperatureStrings = { "Lab temp. for flowrate", "Flowrate lab temp (deg C)", "ozoneLabTemperature" };
        public static string[] LabHumidityStrings = { "Lab humidity for flowrate", "Flowrate lab humidity (%)", "ozoneLabHumidity" };
        public static string[] FlowrateRHCorrectionStrings = { "Dry flowrate correction", "ozoneRHFlowrateCorrection" };
        /// <summary>
        /// The first background current is accepted under four labels, including a camel-case key.
        /// The second is accepted the same way, while IB2 has only two spaced labels and no key.
        /// </summary>
        public static string[] CellBackgroundIB0Strings = { "Cell background IB0 (uA)", "Prep background #1 (uA)", "Background current #1 (uA)", "backgroundCurrentBeforeExposureToO3"};
        public static string[] TimeToDropFrom4To1p5uAStrings = { "Drop time 4 to 1.5 uA [s]", "Time to Drop from 4 to 1.5 uA [s]", "timeToDropFrom4To1p5uA" };
        public static string[] CellBackgroundIB1Strings = { "Cell background IB1 (uA)", "Prep background #2 (uA)", "Background current #2 (uA)", "backgroundCurrent10MinutesAfterO3Exposure"};
        public static string[] CellBackgroundIB2Strings = { "Cell background IB2 (uA)", "Prep background #3 (uA)" };
        /// <summary>
        /// The general background current is a separate entry from the three IB lists, with its own
        /// key ozoneCellBackground.
        /// </summary>
        public static string[] BackgroundCurrentStrings = { "Background current (uA)", "ozoneCellBackground" };
        public static string[] CoefficientsStrings = { "Coefficients", "pumpEfficiencyCorrection" };
        public static string[] OzonePumpCorrectionFileStrings = { "Ozone pump correction file", "pumpEfficiencyCoefficientsFile" };
        /// <summary>
        /// Only pc0 has a long label; pc1 to pc3 are accepted only as bare keys. These four terms
        /// line up with PC0 to PC3 of a cubic-polynomial correction in DefaultPumpEfficiencies.
        /// </summary>
        public static string[] PumpCoeff0Strings = { "Pump coefficient pc0", "pc0" };
        public static string[] PumpCoeff1Strings = { "pc1" };
        public static string[] PumpCoeff2Strings = { "pc2" };
        public static string[] PumpCoeff3Strings = { "pc3" };
        /// <summary>
        /// The pressure and value lists here parallel the pressure-correction pairs form of
        /// correction loaded in DefaultPumpEfficiencies.
        /// </summary>
        public static string[] PumpEffCorrPressuresStrings = { "Pump eff corr pressures" };
        public static string[] PumpEffCorrValuesStrings = { "Pump eff corr values" };
        public static string[] PumpEffInterpolationStrings = { "Pump eff interpolation" };
        /// <summary>
        /// The attachment flags and the chain number come only as camel-case keys, with no spaced
        /// label.
        /// </summary>
        public static string[] OzonesondeAttachedStrings = { "ozonesondeAttached" };
        public static string[] MultipleOzonesondesAttachedStrings = { "multipleOzonesondesAttached" };
        public static string[] OzonesondeDaisyChainNumberStrings = { "ozonesondeChainNumber" };
        public static string[] OltmansSolutionCorrectionStrings = { "Oltmans solution correction" };
        public static string[] OltmansTermAStrings = { "Oltmans term A" };
        public static string[] OltmansTermBStrings = { "Oltmans term B" };
        public static string[] TotalOzoneStopPressureStrings = { "Total ozone stop pressure" };
        public static string[] PumpTemperatureCorrectionAppliedStrings = { "Ozone pump temp correction" };
        /// <summary>
        /// Each flowrate-condition entry pairs a spaced label that carries its unit with a
        /// camel-case key. The A/D system, correction type and 6A correction entries have only the
        /// spaced label.
        /// </summary>
        public static string[] PumpTempForFlowrateStrings = { "Flowrate pump temp (deg C)", "pumpTempDuringFlowrateMeas" };
        public static string[] SamplingHumidityForFlowrateStrings = { "Flowrate sampling hum (%)", "samplingHumidityDuringFlowrateMeas" };
        public static string[] LabPressureForFlowrateStrings = { "Flowrate lab press (mb)", "labPressureDuringFlowrateMeas" };
        public static string[] SolutionVolumeStrings = { "Ozone solution vol (cc)", "ozoneSolutionVolume" };
        public static string[] ADSystemStrings = { "A/D System" };
        public static string[] FlowrateCorrectionTypeStrings = { "Flowrate corr type" };
        public static string[] Ozonesonde6ASondeTypeCorrectionStrings = { "6A sonde type corr (%)" };
        


    }

}
