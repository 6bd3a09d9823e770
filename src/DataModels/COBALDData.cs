/*
 * Wraps one parsed instrument data set together with its radiosonde data and resolves which
 * columns hold which instrument readings. The constructor looks up column indexes by matching
 * header name lists; the temperature, backscatter and monitor columns are requested as required,
 * while the sonde number column is optional. InitialCalculations then reads the sonde number from
 * the row at the data set's turn index, or falls back to a value in the description dictionary.
 */
using System;
using SkySonde_Processor.DataModels.Names;

namespace SkySonde_Processor.DataModels
{
    public class COBALDData : InstrumentData
    {
        #region Member Variables
        protected DataSet dataSet;
        protected RadiosondeData radiosondeData;
        #endregion

        #region Properties
        public DataSet DataSet { get { return dataSet; } protected set { dataSet = value; } }
        /// <summary>
        /// Both dictionaries are read through dataSet, so they are usable only after dataSet is
        /// assigned.
        /// </summary>
        public HeaderDictionary HeaderDict { get { return dataSet.HeaderDict; } }
        public DescriptionDictionary DescriptionDict { get { return dataSet.DescriptionDict; } }

        public int SondeNumberIndex   { get; protected set; }
        public int InternalTemperatureIndex  { get; protected set; }
        public int RedBackscatterIndex    { get; protected set; }
        public int BlueBackscatterIndex   { get; protected set; }
        public int RedMonitorIndex        { get; protected set; }
        public int BlueMonitorIndex       { get; protected set; }
        public int IntegrationTimeIndex   { get; protected set; }
        public int IncrementalCounterIndex { get; protected set; }

        public int SondeNumber { get; protected set; }
        #endregion

        #region Constructors, Destructors, and Cloners
        public COBALDData(DataSet dataSet, RadiosondeData radiosondeData)
        {
            // These assignments must come first because the index lookups below go through
            // HeaderDict, which reads dataSet.
            this.dataSet = dataSet;
            this.radiosondeData = radiosondeData;

            SondeNumberIndex = HeaderDict.IndexOf( CobaldHeaderNames.CobaldSondeNumberStrings,          required:false );
            InternalTemperatureIndex = HeaderDict.IndexOf( CobaldHeaderNames.CobaldInternalTemperatureStrings, required:true  );
            RedBackscatterIndex = HeaderDict.IndexOf( CobaldHeaderNames.CobaldRedBackscatterStrings, required:true  );
            BlueBackscatterIndex = HeaderDict.IndexOf( CobaldHeaderNames.CobaldBlueBackscatterStrings, required:true  );
            RedMonitorIndex = HeaderDict.IndexOf( CobaldHeaderNames.CobaldRedMonitorStrings, required:true  );
            BlueMonitorIndex = HeaderDict.IndexOf( CobaldHeaderNames.CobaldBlueMonitorStrings, required:true  );
        }
        #endregion

        #region Public Functions
        public override void InitialCalculations()
        {
            // Starting at -1 sends a missing sonde number column straight to the description
            // fallback.
            double sonde_number = -1;

            if( SondeNumberIndex >= 0 )
                sonde_number = dataSet[ dataSet.TurnIndex ][SondeNumberIndex];

            // Both NaN and any negative value count as no reading, so the description value is
            // used instead.
            if (Double.IsNaN(sonde_number) || (sonde_number < 0.0 ))
            {
                // Double.Parse throws if the description text is not a number.
                sonde_number = Double.Parse( DescriptionDict.ValueOf(CobaldDescriptionNames.CobaldSondeNumberDe1Strings, required: true ));
            }

            // The cast truncates toward zero, so 12.7 becomes 12.
            SondeNumber = checked((int)sonde_number);  // throws an exception if it's too small or too large... 
        }
        #endregion
    }
}
