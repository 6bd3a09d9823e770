using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Statistics;
using SkySonde_Processor.DataModels;

namespace SkySonde_Processor
{
    /// <summary>
    /// Class that calculcates winds at each row of a radiosonde's data set using
    /// change in GPS latitude and longitude
    /// </summary>
    public class WindCalculator
    {
        /// <summary>
        /// Fixed window size, used only by the South Pole path. The regular path reads its window
        /// size from settings.
        /// </summary>
        private const int WIND_CALCULATION_INTERVAL = 30; // expected seconds between calculated wind values
        public double WindSpeed { get; private set; }     // m/s
        public double WindDirection { get; private set; } // degrees

        // stereographic projection stuff - only if station <= -80 degrees. Only works for SP.
        private double stationMetersEast = Double.NaN; // x offset from pole, in meters
        private double stationMetersNorth = Double.NaN; // y offset from pole, in meters
        private bool isSouthPole = false;

        public const double EARTH_RADIUS = 6356800; // Earth's radius in meters
        /// <summary>
        /// About 39,940,600 m, so one degree of arc along it is about 110,946 m.
        /// </summary>
        private const double EARTH_CIRCUMFERENCE = 2 * Math.PI * EARTH_RADIUS; // Earth's circumference in meters
        private double stationLat;
        private double stationLon;

        private RadiosondeData radiosondeData;

        private ExtraCalculations.GPSRowTester gpsRowTester;

        public WindCalculator(RadiosondeData radiosondeData)
        {
            this.radiosondeData = radiosondeData;
            this.stationLat = radiosondeData.StationLatitude;
            this.stationLon = radiosondeData.StationLongitude;
            this.gpsRowTester = new ExtraCalculations.GPSRowTester(radiosondeData);

            this.WindSpeed = Double.NaN;
            this.WindDirection = Double.NaN;

            // Stations at or south of -80 degrees latitude use the polar plane path for every row.
            if (this.stationLat <= -80) // only works for SP.
            {
                this.isSouthPole = true;
                double normalizedStationLon = ExtraCalculations.NormalizeAngleDegrees(this.stationLon);
                // angular distance of the station from the pole, in degrees
                double stationSDistance = Math.Abs(-90.0 - this.stationLat);

                // For example, a station at -85 is 5 degrees from the pole, giving about
                // 39,940,600 * 5 / 360 = 554,730 m.
                double meters = EARTH_CIRCUMFERENCE * (stationSDistance / 360.0); // number of meters in that distance
                // once we have that, the projected offset of the station is simply just meters * sin or cos of it's normalized longitude 
                this.stationMetersEast = meters * Math.Sin(normalizedStationLon * (Math.PI / 180.0));
                // Longitude 0 falls on the +north axis and longitude 90 on the +east axis.
                this.stationMetersNorth = meters * Math.Cos(normalizedStationLon * (Math.PI / 180.0));
            }

            double intervalTotal = 0.0;
            int intervalCount = 0;
            for (int rowIndex = radiosondeData.DataSet.LaunchIndex; rowIndex < radiosondeData.DataSet.Count - 1; rowIndex++)
            {
                DataRow currentRow = radiosondeData.DataSet[rowIndex];
                DataRow nextRow = radiosondeData.DataSet[rowIndex + 1];

                intervalTotal += (nextRow.DateTime - currentRow.DateTime).TotalSeconds;
                intervalCount += 1;
            }

            intervalTotal = intervalTotal / intervalCount;
        }

        /// <summary>
        /// Sets WindSpeed and WindDirection for one row. Both stay NaN when the row's window yields
        /// too few usable moves, so read them after each call and before the next.
        /// </summary>
        public void CalculateWinds(int currentRowIndex)
        {
            if (this.isSouthPole) { UpdateSouthPoleWinds(currentRowIndex); } else { UpdateRegularWinds(currentRowIndex); }
        }

        private void UpdateRegularWinds(int currentRowIndex)
        {
            // we can't calculate winds for the current row, so go ahead and
            // assume it is equal to the last calculated row. Note it if there
            // is no previous calculated row to record it for
            WindSpeed = Double.NaN;
            WindDirection = Double.NaN;

            DataSet dataSet = this.radiosondeData.DataSet;

            // get all lat/lon points within the wind interval
            // time test to make sure we have good GPS data
            List<DateTime> dts_list;
            List<int> valid_indecies;
            // Latitudes and longitudes come from two separate calls with the same window and row
            // test. The out lists from the second call replace those of the first, so dts_list
            // pairs with the longitude window.
            var lats = ExtraCalculations.GetCenteredTimeWindow(
                dataSet, 
                currentRowIndex, 
                radiosondeData.GPSLatitudeIndex, 
                (int)Properties.Settings.Default.windCalculationWindowSize,
                this.gpsRowTester.GPSRowTest,
                out dts_list,
                out valid_indecies
                );
            var lons = ExtraCalculations.GetCenteredTimeWindow(
                dataSet, 
                currentRowIndex, 
                radiosondeData.GPSLongitudeIndex, 
                (int)Properties.Settings.Default.windCalculationWindowSize,
                this.gpsRowTester.GPSRowTest,
                out dts_list,
                out valid_indecies
                );

            // The pairing of lats[i], lons[i] and dts_list[i] below depends on equal counts.
            if(!(lats.Count == lons.Count))
            {
                throw new Exception("Lat/lon window size mismatch in GPS wind calculation");
            }

            if(lats.Count == 0) { return; }

            // get all distances between consecutive lat/lon points. Also keep track of the time
            // duration between them
            LinkedList<double> moveEasts = new LinkedList<double>();
            LinkedList<double> moveNorths = new LinkedList<double>();
            LinkedList<double> moveDurations = new LinkedList<double>();
            double lastLat = lats[0];
            double lastLon = lons[0];
            DateTime lastDateTime = dts_list[0];
            // Each move is measured from the last accepted point, not from the previous sample.
            for (int windowIndex = 1; windowIndex < lats.Count; windowIndex++)
            {

                double thisLat = lats[windowIndex];
                double thisLon = lons[windowIndex];

                DateTime thisDateTime = dts_list[windowIndex];

                // get the bearing from last lat/lon to this lat/lon

                double angle = ExtraCalculations.BearingBetweenLatLonPoints(lastLat,lastLon,thisLat,thisLon);
                
                // get the distance from last lat/lon to this lat/lon and convert to meters
                double dist = ExtraCalculations.DistanceBetweenLatLonPoints(lastLat,lastLon,thisLat,thisLon) * 1000;

                double t = (thisDateTime - lastDateTime).TotalSeconds;

                // Skipped points do not advance the anchor, so short steps add up until the
                // combined move reaches 1 m and 0.1 s. This keeps GPS jitter from producing tiny,
                // noisy moves.
                if (dist < 1 || t < 0.1) {
                    continue;
                }
                // solve for moveEast and moveNorth in meters
                double moveEast = dist * Math.Sin(angle * (Math.PI / 180.0));
                double moveNorth = dist * Math.Cos(angle * (Math.PI / 180.0));

                moveEasts.AddLast(moveEast);
                moveNorths.AddLast(moveNorth);
                moveDurations.AddLast(t);


                lastLat = thisLat;
                lastLon = thisLon;
                lastDateTime = thisDateTime;
            }

            double moveEastMean = Double.NaN;
            double moveNorthMean = Double.NaN;

            // With fewer than three accepted moves, both outputs stay NaN.
            if (moveEasts.Count >= 3)
            {
                // Small sets keep the 10th to 90th percentile band. Larger sets keep only the
                // central 35th to 65th band, which trims outliers harder.
                if (moveEasts.Count <= 8)
                {
                    double moveEMeanPercentileUpper = moveEasts.Percentile(90);
                    double moveNMeanPercentileUpper = moveNorths.Percentile(90);
                    double moveEMeanPercentileLower = moveEasts.Percentile(10);
                    double moveNMeanPercentileLower = moveNorths.Percentile(10);
                    var moveEastsInPercentileBand = moveEasts.Where(u => u >= moveEMeanPercentileLower && u <= moveEMeanPercentileUpper);
                    var moveNorthsInPercentileBand = moveNorths.Where(v => v >= moveNMeanPercentileLower && v <= moveNMeanPercentileUpper);
                    // Falls back to the plain mean when the setting is off or a trimmed set comes
                    // back empty.
                    if (Properties.Settings.Default.windCalculationUsePercentileMean && moveEastsInPercentileBand.Count() != 0 && moveNorthsInPercentileBand.Count() != 0)
                    {
                        moveEastMean = moveEastsInPercentileBand.Average();
                        moveNorthMean = moveNorthsInPercentileBand.Average();
                    } else
                    {
                        moveEastMean = moveEasts.Mean();
                        moveNorthMean = moveNorths.Mean();
                    }

                }
                else
                {
                    double moveEMeanPercentileUpper = moveEasts.Percentile(65);
                    double moveNMeanPercentileUpper = moveNorths.Percentile(65);
                    double moveEMeanPercentileLower = moveEasts.Percentile(35);
                    double moveNMeanPercentileLower = moveNorths.Percentile(35);
                    var moveEastsInPercentileBand = moveEasts.Where(u => u >= moveEMeanPercentileLower && u <= moveEMeanPercentileUpper);
                    moveEastMean = moveEastsInPercentileBand.Average();
                    var moveNorthsInPercentileBand = moveNorths.Where(v => v >= moveNMeanPercentileLower && v <= moveNMeanPercentileUpper);
                    moveNorthMean = moveNorthsInPercentileBand.Average();
                }
                // Speed is the mean displacement over the mean duration, not a mean of per-move
                // speeds. For example, mean moves of 30 m east and 40 m north over a mean of 5 s
                // give 50 / 5 = 10 m/s.
                double moveDurationMean = moveDurations.Mean();
                WindSpeed = Math.Sqrt(moveEastMean * moveEastMean + moveNorthMean * moveNorthMean) / moveDurationMean;
                // Adding 180 turns the direction of travel into the direction the wind comes from.
                // For example, travel due north gives atan2 = 0, so the wind is from 180 degrees
                // (south).
                WindDirection = ExtraCalculations.NormalizeAngleDegrees(180 + (180 / Math.PI) * Math.Atan2(moveEastMean, moveNorthMean));
            }
        }
        /// <summary>
        /// Projects each point onto a plane centred on the pole and takes differences of the
        /// projected offsets. Unlike the regular path, each move is stored as a velocity, so the
        /// result needs no division by a mean duration.
        /// </summary>
        private void UpdateSouthPoleWinds(int currentRowIndex)
        {
            // we can't calculate winds for the current row, so go ahead and
            // assume it is equal to the last calculated row. Note it if there
            // is no previous calculated row to record it for
            WindSpeed = Double.NaN;
            WindDirection = Double.NaN;

            DataSet dataSet = radiosondeData.DataSet;

            // get all lat/lon points within the wind interval
            // time test to make sure we have good GPS data


            List<DateTime> dts_list;
            List<int> valid_indecies;

            var lats = ExtraCalculations.GetCenteredTimeWindow(
                dataSet, 
                currentRowIndex, 
                radiosondeData.GPSLatitudeIndex, 
                WIND_CALCULATION_INTERVAL,
                gpsRowTester.GPSRowTest,
                out dts_list,
                out valid_indecies);
            var lons = ExtraCalculations.GetCenteredTimeWindow(
                dataSet, 
                currentRowIndex, 
                radiosondeData.GPSLongitudeIndex, 
                WIND_CALCULATION_INTERVAL,
                this.gpsRowTester.GPSRowTest,
                out dts_list,
                out valid_indecies
                );

            if(lats.Count != lons.Count)
            {
                throw new Exception("Lat/lon window size mismatch in GPS wind calculation");
            }

            if(lats.Count == 0) { return; }

            // get all moves between consecutive lat/lon points. Also keep track of the time
            // duration between them
            LinkedList<double> moveEasts = new LinkedList<double>();
            LinkedList<double> moveNorths = new LinkedList<double>();

            // for computing polar coords of station projected vectors
            double lastMetersEast = Double.NaN;
            double lastMetersNorth = Double.NaN;
            DateTime lastDateTime = DateTime.MinValue;
            // The first point only seeds the anchor, so moves start from the second point.
            for (int windowIndex = 0; windowIndex < lats.Count; windowIndex++)
            {
                // solve for the given location in the SP projection
                double thisLat = lats[windowIndex];
                double thisLon = lons[windowIndex];
                DateTime thisDateTime = dts_list[windowIndex];

                double thisNormalizedLon = ExtraCalculations.NormalizeAngleDegrees(thisLon);
                // angular distance of the location from the pole, in degrees
                double thisSDistance = Math.Abs(-90.0 - thisLat);

                // get the distance from the pole in meters
                double meters = EARTH_CIRCUMFERENCE * (thisSDistance / 360.0);

                // once we have that, the projected meters offset of the given location from the pole
                // can be calculated by multiplying by the sin and cos of a normalized longitude
                double thisMetersEast = meters * Math.Sin(thisNormalizedLon * (Math.PI / 180.0));
                double thisMetersNorth = meters * Math.Cos(thisNormalizedLon * (Math.PI / 180.0));

                // as long as we have some last stuff, solve for the difference in the offsets and difference in time
                if(double.IsNaN(lastMetersEast) || double.IsNaN(lastMetersNorth) ||
                   lastDateTime == DateTime.MinValue)
                {
                    lastMetersEast = thisMetersEast;
                    lastMetersNorth = thisMetersNorth;
                    lastDateTime = thisDateTime;
                    continue;
                }
                // get the move for the current location in northern polar stereographic coordinates
                // note NOT southern polar, so we don't have to change latitude to -180 < lat < 0 domain
                double moveMetersEast = thisMetersEast - lastMetersEast;
                double moveMetersNorth = thisMetersNorth - lastMetersNorth;
                double moveSecs = (thisDateTime - lastDateTime).TotalSeconds;

                // reject the move if it's too short in distance or time.
                double moveTravel = Math.Sqrt(moveMetersEast * moveMetersEast + moveMetersNorth * moveMetersNorth);
                // As in the regular path, a rejected point leaves the anchor unchanged, so short
                // steps add up.
                if (moveTravel < 1 || moveSecs < 0.1)
                {
                    continue;
                }

                // if it's fine, add it
                moveEasts.AddLast(moveMetersEast / moveSecs);
                moveNorths.AddLast(moveMetersNorth / moveSecs);

                lastMetersEast = thisMetersEast;
                lastMetersNorth = thisMetersNorth;
                lastDateTime = thisDateTime;
            }

            double moveEastMean = Double.NaN;
            double moveNorthMean = Double.NaN;
            // Needs at least four moves and always trims to the 35th to 65th band, with no
            // settings check.
            if (moveEasts.Count > 3)
            {
                double moveEMeanPercentileUpper = moveEasts.Percentile(65);
                double moveNMeanPercentileUpper = moveNorths.Percentile(65);
                double moveEMeanPercentileLower = moveEasts.Percentile(35);
                double moveNMeanPercentileLower = moveNorths.Percentile(35);
                var moveEastsInPercentileBand = moveEasts.Where(u => u >= moveEMeanPercentileLower && u <= moveEMeanPercentileUpper);
                var moveNorthsInPercentileBand = moveNorths.Where(v => v >= moveNMeanPercentileLower && v <= moveNMeanPercentileUpper);
                moveEastMean = moveEastsInPercentileBand.Average();
                moveNorthMean = moveNorthsInPercentileBand.Average();
                // Already in m/s, since each entry is a velocity.
                WindSpeed = Math.Sqrt(moveEastMean * moveEastMean + moveNorthMean * moveNorthMean);
                WindDirection = ExtraCalculations.NormalizeAngleDegrees(180 + (180 / Math.PI) * Math.Atan2(moveEastMean, moveNorthMean));
            }
        }
    }
}
