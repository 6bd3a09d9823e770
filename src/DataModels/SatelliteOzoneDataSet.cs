using System;
using System.Globalization;
using System.IO;
using System.Net;
using AllenLib;
using SkySonde_Processor.Controllers;

namespace SkySonde_Processor.DataModels {

	class SatelliteOzoneDataSet : DataSet {
		public enum SatelliteType { OMI, OMPS };

		public SatelliteType CurrentSatelliteType;

		/// <summary>
		/// These positions match the AddField order below: date, nearest ozone, interpolated ozone.
		/// </summary>
		public int OADateIndex = 0;
		public int NearestOzoneIndex = 1;
		public int InterpolatedOzoneIndex = 2;

		public SatelliteOzoneDataSet(SatelliteType satelliteType, DateTime centerDateTime, double latitude, double longitude, AbstractController.SetProgressDelegate setProgress) 
			: base() {
			CurrentSatelliteType = satelliteType;

			LaunchIndex = 0; // kinda needed by the UI when switching between data sets

			// A station at 0,0 is treated as unset. The set is left empty, and TurnIndex and
			// progress are not updated.
			if (latitude == 0 && longitude == 0) {
				ErrorStatusHandler.ReportStatusErrorMessage("Station lat/lon are 0, probably a bad value... stopping total ozone satellite download");
				return;
			}

			// "#The script generates a file suitable for reading with PyNGL. Columns 1-3 are Year, Month, Day. 
			//		Columns 4 is nearest-neighbor pixel of which the center coordinates are closest to the coordinates of the observatory. 
			//		Column 5 is ozone from an area-weighted, inverse-distance interpolation that takes into account pixels within 200 miles of the observatory. 
			//		Column 6 is the relative position (in miles) of the observatory to the four surrounding pixel. Ranges from 0-1. 1 means that the observatory's coordinates fall on the center of one pixel's coordinates."
			// ^ https://www.esrl.noaa.gov/gmd/grad/neubrew/SatO3.jsp#unittable

			if (centerDateTime.Kind == DateTimeKind.Local)
				centerDateTime = centerDateTime.ToUniversalTime();
			// The window is taken from the UTC time before it is cut to noon. Only the dates reach
			// the request, so a center on the 10th asks for the 3rd to the 17th.
			DateTime startDateTime = centerDateTime.AddDays(-7);
			DateTime endDateTime = centerDateTime.AddDays(7);
			// The values provided by the OMI instrument are valid for broad region and are interpolated to all latitudes and times of day...
			centerDateTime = new DateTime(centerDateTime.Year, centerDateTime.Month, centerDateTime.Day, 12, 0, 0); 

			string satName = "OMI";
			if (CurrentSatelliteType == SatelliteType.OMPS)
				satName = "OMPS";

			// InvariantCulture keeps '.' as the decimal separator in lat/lon whatever the user's
			// locale is.
			string requestURL = string.Format(CultureInfo.InvariantCulture, Properties.Settings.Default.satelliteOzoneURL + "?sat_id=" + satName
						+ "&lat={0:0.00000}&lon={1:0.00000}&startdate={2:d4}-{3:d2}-{4:d2}&enddate={5:d4}-{6:d2}-{7:d2}"
						+ "&dateformat=yyyy%2C+MM%2C+dd&alldata=N&meta=N&view=text&width=800&height=600&bgcolor=gray&points=n", latitude,
						longitude, startDateTime.Year, startDateTime.Month, startDateTime.Day, endDateTime.Year, endDateTime.Month,
						endDateTime.Day);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestURL);
			request.Proxy = null;
			request.Timeout = 20000;
			HttpWebResponse response = (HttpWebResponse)request.GetResponse();

			StreamReader sr = new StreamReader(response.GetResponseStream());

			// check for empty response
			if (sr.EndOfStream) {
				ErrorStatusHandler.ReportStatusErrorMessage("No NeuBrew OMI data available");
				return;
			}

			// get the first data line
			string satNameLine = sr.ReadLine();

			// bad case: permission error
			if (satNameLine.Contains("(Permission denied)"))
				throw new Exception("File permission error in NOAA's OMI data server directory");

			// other bad case: some other error
			if (!satNameLine.Contains("Satellite: "))
				throw new Exception("Invalid first data line of OMI data server's response: " + satNameLine);

			// seek to just the field description line
			const string headerFieldDescriptionLine = "yyyy, MM, dd, O3_Nearest, O3_Interpolated, InterpolPos";
			// Lines before the exact header text are discarded. The loop throws if the stream ends
			// first.
			while (sr.ReadLine() != headerFieldDescriptionLine) {
				if (sr.EndOfStream)
					throw new Exception("Could not locate OMI data header field description line, the format might have changed");
			}

			//yyyy, MM, dd, O3_Nearest, O3_Interpolated, InterpolPos
			//2017, 01, 24,        251,            250,     0.7136
			char[] splitchars = { ',' };
			while (!sr.EndOfStream) {

				string fileLine = sr.ReadLine();
				string[] splits = fileLine.Split(splitchars);
				// Lines with fewer than six fields, such as blank trailing lines, are skipped.
				// Padded values like "        251" still parse because Parse allows surrounding
				// whitespace.
				if (splits.Length >= 6) {
					// There is one row per day, stamped at 12:00 UTC.
					DateTime rowDateTime = new DateTime(int.Parse(splits[0]), int.Parse(splits[1]), int.Parse(splits[2]), 12, 0, 0, DateTimeKind.Utc);
					double nearestOzone = double.Parse(splits[3]);
					double interpolatedOzone = double.Parse(splits[4]);

					DataRow dataRow;
					dataRow = AddRow();
					dataRow.DateTime = rowDateTime;
					dataRow.AddField(rowDateTime.ToOADate());
					dataRow.AddField(nearestOzone);
					dataRow.AddField(interpolatedOzone);
				}
			}
			response.Close(); // an open response holds one of the two connections allowed per server
			// With no data rows this is -1.
			TurnIndex = Size() - 1; // set turn index to last row
			// Unlike the profile set, this is called without a null check, so setProgress must be
			// non-null here.
			setProgress(100);
		}
	}
}
