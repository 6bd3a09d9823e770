using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using RadiosondeParsingLibrary;
using SatelliteWaterVaporLibrary;
using SkySonde_Processor.Controllers;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// A container object which holds the information read in from a standard SkySonde *L2
    /// format data file
    /// </summary>
    public class LEVL100Data : InstrumentData
    {
        protected DataSet dataSet;
        /// <summary>
        /// This is kept only to hand on to SatelliteWaterDataSet.
        /// </summary>
        private AbstractController.SetProgressDelegate setProgress;

        /// <summary>
        /// Gets the current DataSet
        /// </summary>
        public DataSet DataSet
        {
            get { return dataSet; }
            protected set { dataSet = value; }
        }

        /// <summary>
        /// Gets or sets the pressure index inside the data file
        /// </summary>
        public int PressureIndex { get; set; }

        /// <summary>
        /// Gets or sets the altitude index inside the data file
        /// </summary>
        public int AltitudeIndex { get; set; }

        /// <summary>
        /// Gets or sets the temperature index in the data file
        /// </summary>
        public int TemperatureIndex { get; set; }

        /// <summary>
        /// Gets or sets the radiosonde frostpoint index inside the data file
        /// </summary>
        public int RadiosondeFrostpointIndex { get; set; }

        /// <summary>
        /// Gets or sets the humidity index inside the data file
        /// </summary>
        public int HumidityIndex { get; set; }

        /// <summary>
        /// Gets or set the ozone presssure index inside the data file
        /// </summary>
        public int OzonePressureIndex { get; set; }

        /// <summary>
        /// Gets or sets the ozone mixing ratio index inside the data file
        /// </summary>
        public int OzoneMixingRatioIndex { get;set;}

        /// <summary>
        /// Gets or sets the hygrometer frostpoint index in the data file
        /// </summary>
        public int HygroFrostpointIndex { get; set; }

        /// <summary>
        /// Gets or sets the hygrometer wvmr index in the data file
        /// </summary>
        public int HygroWVMRIndex { get; set; }

        /// <summary>
        /// Gets or sets the station zone location
        /// </summary>
        public string StationLocation { get; private set; }

        /// <summary>
        /// Gets or sets the station altitude
        /// </summary>
        public double StationAltitude { get; private set; }

        /// <summary>
        /// Gets or sets the station latitude
        /// </summary>
        public double StationLatitude { get; private set; }

        /// <summary>
        /// Gets or sets the station longitude
        /// </summary>
        public double StationLongitude { get; private set; }

        /// <summary>
        /// Gets or sets the flight number
        /// </summary>
        public string FlightNumber { get; private set; }

        /// <summary>
        /// Gets or sets the launch date + time
        /// </summary>
        public DateTime LaunchDateTime { get; private set; }

        /// <summary>
        /// Gets or sets the hygrometer number
        /// </summary>
        public string HygrometerNumber { get; private set; }

        /// <summary>
        /// This stays null until StartMLSDownloading runs, and each call replaces it.
        /// </summary>
        public SatelliteWaterDataSet MLSDataSet { get; private set; }
        
        /// <summary>
        /// Initializes an instance of the LEVL100Data class.
        /// Parses the *L2 data file from the HeaderDictionary index, populating its members
        /// </summary>
        public LEVL100Data(DataSet dataSet, AbstractController.SetProgressDelegate setProgress)
        {
            // Copy the reference to the provided DataSet instance
            this.dataSet = dataSet;
            this.setProgress = setProgress;

            // Populate the LEVL100 dataset with the following indices from the file, flagging
            // errors when needed.
            // Mandatory indexes flag errors if not present, if the header is missing and the
            // index is less than 0 or more than the header count
            // Add to this list as needed when new options become available
            PressureIndex = dataSet.HeaderDict.IndexOf("Press");
            // Press, Alt, Temp, FtempV and Hum use the default IndexOf. The ozone and hygrometer
            // columns pass false and may be negative.
            AltitudeIndex = dataSet.HeaderDict.IndexOf("Alt");
            TemperatureIndex = dataSet.HeaderDict.IndexOf("Temp");
            RadiosondeFrostpointIndex = dataSet.HeaderDict.IndexOf("FtempV");
            HumidityIndex = dataSet.HeaderDict.IndexOf("Hum");
            OzonePressureIndex = dataSet.HeaderDict.IndexOf("OzoneP", false);
            OzoneMixingRatioIndex = dataSet.HeaderDict.IndexOf("OzoneMR", false);
            HygroFrostpointIndex = dataSet.HeaderDict.IndexOf("Ftemp", false);
            HygroWVMRIndex = dataSet.HeaderDict.IndexOf("Water", false);

            // Populate payload data by parsing through the descriptiondict
            // Station (location) : parse to string
            // Station Height (altitude) : parse to double from string [num] [meters]
            // Latitude : parse to double
            // Longitude : parse to double
            // Launch Date : parsed from launch date and launch time
            // *No Radiosonde Number! will be part of the sounding call number*
            // Flight Number : Needed in the report generator, so will have to load this
            StationLocation = dataSet.DescriptionDict.ValueOf("Station", false);

            // separate number and meters when we get here
            var stationHeightBuffer = dataSet.DescriptionDict.ValueOf("Station Height");

            // Sincle the sonde station height is in meters, converting to km here for all instances
            var stationHeightSplit = stationHeightBuffer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // With no tokens, StationAltitude stays 0. Only the first token is parsed, so "1743 m"
            // gives 1.743 km. double.Parse uses the current culture and throws if that token is
            // not a number.
            if (stationHeightSplit.Length > 0)
                StationAltitude = double.Parse(stationHeightSplit[0]) / 1000;

            // Keep lon and lat in their native format
            StationLatitude = dataSet.DescriptionDict.DoubleValueOf("Latitude");
            StationLongitude = dataSet.DescriptionDict.DoubleValueOf("Longitude");


            FlightNumber = dataSet.DescriptionDict.ValueOf("Flight Number", false);

            // Parse launch date (UTC) into a datetime
            var dateString = dataSet.DescriptionDict.ValueOf("Launch Date");
            var timeString = dataSet.DescriptionDict.ValueOf("Launch Time");
            // DateTime.Parse reads the joined date and time with the current culture. It throws
            // FormatException when the text cannot be read, which stops construction.
            LaunchDateTime = DateTime.Parse(dateString + " " + timeString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            HygrometerNumber = dataSet.DescriptionDict.ValueOf("Hygrometer ID", false);
        }

        public override void InitialCalculations()
        {
        }

        public void StartMLSDownloading()
        {
            List<double> wvmr = new List<double>();
            List<double> pressures = new List<double>();
            List<double> altitudes = new List<double>();
            List<double> temperatures = new List<double>();

            // Without a hygrometer mixing ratio column all four lists stay empty, yet the
            // satellite set below is still built from them.
            if (HygroWVMRIndex >= 0)
            {
                // Both ends are inclusive: LaunchIndex 10 and TurnIndex 14 give 5 rows, and
                // TurnIndex below LaunchIndex gives none. The four lists stay parallel, with
                // element k of each coming from the same row.
                for (int i = dataSet.LaunchIndex; i <= dataSet.TurnIndex; i += 1)
                {
                    DataRow row = dataSet[i];
                    wvmr.Add(row[HygroWVMRIndex]);
                    // Press, Alt and Temp are read here without a negative check, so those headers
                    // must have been found; only the Water index is tested above.
                    pressures.Add(row[PressureIndex]);
                    altitudes.Add(row[AltitudeIndex]);
                    temperatures.Add(row[TemperatureIndex]);
                }
            }

            MLSDataSet = new SatelliteWaterDataSet(LaunchDateTime, StationLatitude, StationLongitude, wvmr, pressures, altitudes, temperatures, false, setProgress);
        }
    }
}
