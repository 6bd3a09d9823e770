/*
 * Wraps a sonde DataSet and looks up where each measured quantity sits in its rows. The
 * constructor resolves every column index once, by header name. InitialCalculations then scans the
 * pressure column and records the lowest-pressure row in the data set's TurnIndex.
 */
using System;

namespace SkySonde_Processor.DataModels
{
	public class RS92Data : InstrumentData
	{
		/// <summary>
		/// The current data set.
		/// </summary>
		protected DataSet dataSet;
		public DataSet DataSet
		{
			get => dataSet;
			protected set => dataSet = value;
		}
		public HeaderDictionary HeaderDict
		{
			get => dataSet.HeaderDict;
		}
		public DescriptionDictionary DescriptionDict
		{
			get => dataSet.DescriptionDict;
		}
		public int TimeIndex
		{
			get;
			set;
		}
		public int PressureIndex
		{
			get;
			set;
		}
		public int TemperatureIndex
		{
			get;
			set;
		}
		public int HumidityIndex
		{
			get;
			set;
		}
		public int WindDirectionIndex
		{
			get;
			set;
		}
		public int WindSpeedIndex
		{
			get;
			set;
		}
		public int GeopotAltitudeIndex
		{
			get;
			set;
		}
		public int LongitudeIndex
		{
			get;
			set;
		}
		public int LatitudeIndex
		{
			get;
			set;
		}
		public int GPSAltitudeIndex
		{
			get;
			set;
		}
		public int FrostpointIndex
		{
			get;
			set;
		}
		public int WVMRIndex
		{
			get;
			set;
		}

		public RS92Data(DataSet dataSet)
		{
			// dataSet must be assigned first, because HeaderDict reads through it. The indices are
			// captured only here, so they go stale if the header dictionary is later rebuilt.
			this.dataSet = dataSet;
			TimeIndex = HeaderDict.IndexOf("time");
			PressureIndex = HeaderDict.IndexOf("press");
			TemperatureIndex = HeaderDict.IndexOf("temp");
			HumidityIndex = HeaderDict.IndexOf("rh");
			WindDirectionIndex = HeaderDict.IndexOf("wdir");
			WindSpeedIndex = HeaderDict.IndexOf("wspeed");
			GeopotAltitudeIndex = HeaderDict.IndexOf("geopot");
			LongitudeIndex = HeaderDict.IndexOf("lon");
			LatitudeIndex = HeaderDict.IndexOf("lat");
			GPSAltitudeIndex = HeaderDict.IndexOf("alt");
			FrostpointIndex = HeaderDict.IndexOf("FP");
			WVMRIndex = HeaderDict.IndexOf("WVMR");
		}

		public override void InitialCalculations()
		{
			// turn index = we're searching for when the balloon burst, i.e. the row with the lowest pressure
			double turnPressure = double.MaxValue;
			// The strict < keeps the first row on ties, and NaN pressures never win. For pressures
			// 1000, 20, 5, 5, 30 the TurnIndex is 2. With zero rows, TurnIndex is left unchanged.
			for (int i = 0; i < dataSet.Count; i++)
			{
				if (dataSet[i][PressureIndex] < turnPressure)
				{
					turnPressure = dataSet[i][PressureIndex];
					dataSet.TurnIndex = i;
				}
			}
		}
	}
}
