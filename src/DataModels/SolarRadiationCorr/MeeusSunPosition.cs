/*
 * Computes the sun's azimuth and elevation for a geographic position and moment using a
 * medium-accuracy series. GetJulianDay turns calendar fields into a Julian day.
 * GetSunPositionMediumAccuracy takes that day with latitude and longitude and works step by step:
 * Julian centuries since J2000.0, the sun's apparent longitude, nutation and obliquity, then right
 * ascension and declination, then sidereal time and hour angle, and finally azimuth and elevation.
 * Results come back in a fresh SunPosition, and nothing is kept between calls.
 */
using System;

namespace SkySonde_Processor.DataModels.SolarRadiationCorr
{

    /// <summary>
    /// Result holder filled by GetSunPositionMediumAccuracy. Both angles are in degrees, normalized
    /// to 0..360, so an elevation below the horizon shows up as 360 plus the negative value (−5
    /// becomes 355).
    /// </summary>
    public class SunPosition
    {
        public double azimuth;
        public double altitude;
        /// <summary>
        /// Holds NO_ERROR or ERROR_OBLIQUITY_OF_ECLIPTIC_OUT_OF_RANGE; the angles are still filled
        /// in when the error is set.
        /// </summary>
        public int errorCode;
    }

    public class MeeusSunPosition
    {


        /************************************************************** 
       Commonly used units conversion factors
      **************************************************************/

        public const double DEGTORAD = 0.01745329251994329576923;
        public const double RADTODEG = 57.29577951308232;

        /************************************************************** 
       return code default definition
      **************************************************************/

        public const int NO_ERROR = 0;
        /// <summary>
        /// Reported when |U| reaches 1, that is, when the Julian day lies 10000 or more Julian
        /// years from J2000.0.
        /// </summary>
        public const int ERROR_OBLIQUITY_OF_ECLIPTIC_OUT_OF_RANGE = 1;
        public const int ERROR_ECCENTRIC_ANOMALY_DID_NOT_CONVERGE = 2;



        /************************************************************** 
         normalize angle between 0 ... 360 degree
      **************************************************************/

        public static double NormalizeAngleDegrees(double angle)
        {
            // The C# % operator keeps the dividend's sign, so −30 % 360 is −30 and the next step
            // lifts it to 330; 720 yields 0.
            double m = angle % 360;
            if (m < 0)
                m = m + 360;
            return m;
        }

        /************************************************************** 
         normalize between 0 ... 24 hours
      **************************************************************/

        public static double NormalizeHours(double hours)
        {
            // Same sign handling as NormalizeAngleDegrees: −2 hours becomes 22 and 25 becomes 1.
            double m = hours % 24;
            if (m < 0)
                m = m + 24;
            return m;
        }

        /************************************************************** 
         FLOR(x) Returns the largest whole number not greater than x 
      **************************************************************/

        private static int INT(double value)
        {
            // Math.Floor rounds toward negative infinity, so −1.5 gives −2 where a plain cast
            // would give −1; this matters for negative years.
            return (int)Math.Floor(value);
        }

        /************************************************************** 
       Julian day from date and time of day
      **************************************************************/

        public static double GetJulianDay(double year, double monthNumber, double day, double hour, double minute, double second)
        {
            double julianDay;

            // The time of day is folded into a fractional day, so day 1 at 12:00:00 becomes 1.5.
            double myday = day;
            myday += hour / 24.0;
            myday += minute / 60.0 / 24.0;
            myday += second / 60.0 / 60.0 / 24.0;

            // See Meeus page 61
            if (monthNumber == 1 || monthNumber == 2)
            {
                // January and February are counted as months 13 and 14 of the previous year; for
                // example, month 2 of 1999 becomes month 14 of 1998.
                year--;
                monthNumber += 12;
            }

            double A = INT(year / 100);
            // This Gregorian correction is applied to every date, with no switch to the Julian
            // calendar for early years; for year 1999, A = 19 and B = 2 − 19 + 4 = −13.
            double B = 2 - A + INT(A / 4);
            // The first INT counts days in whole years since the series start, the second counts
            // days in the preceding months, and −1524.5 moves the epoch so that the day starts at
            // noon; for a month of 13, INT(30.6001 × 14) = 428.
            julianDay = INT(365.25 * (year + 4716)) + INT(30.6001 * (monthNumber + 1.0)) + myday + B - 1524.5;

            return julianDay;
        }

        public static SunPosition GetSunPositionMediumAccuracy(double latitude, double longitude, double julianDay)
        {

            // The sign flip feeds the hour angle below, which subtracts longitude/15. An input of
            // +15 therefore becomes −15 here and puts local sidereal time one hour ahead of
            // Greenwich.
            longitude *= -1;

            SunPosition sunPos = new SunPosition();

            double dObliquity;

            double EquationOfCenter;
            double LongitudeOfApparentSun;
            double LongitudeOfMeanSun;
            double MeanAnomalyOfSun;
            double MeanAnomalyOfSunRad;
            double MoonLongitudeFromAscendingPoint;
            double T;
            double T_squared;
            double TrueLongitudeOfSun;
            double U;

            sunPos.errorCode = NO_ERROR;

            // T is 0 at Julian day 2451545.0 and 1 one Julian century (36525 days) later; every
            // polynomial below is in T.
            T = (julianDay - 2451545.0) / 36525.0;
            T_squared = T * T;

            // Sun's mean longitude, Eq (25.2)
            LongitudeOfMeanSun = 280.46646 + 36000.76983 * T + 0.0003032 * T_squared;
            LongitudeOfMeanSun = NormalizeAngleDegrees(LongitudeOfMeanSun);

            // Sun's mean anomaly, Eq (25.3)
            MeanAnomalyOfSun = 357.52911 + 35999.05029 * T - 0.0001537 * T_squared;
            MeanAnomalyOfSun = NormalizeAngleDegrees(MeanAnomalyOfSun);

            // Sun's equation of center
            MeanAnomalyOfSunRad = DEGTORAD * MeanAnomalyOfSun;
            // Adds the first three harmonics of the mean anomaly; at T = 0 and M = 90° the first
            // term alone is about 1.91°.
            EquationOfCenter = (1.914602 - 0.004817 * T - 0.000014 * T_squared) * Math.Sin(MeanAnomalyOfSunRad)
                + (0.019993 - 0.000101 * T) * Math.Sin(2.0 * MeanAnomalyOfSunRad)
                + 0.000289 * Math.Sin(3.0 * MeanAnomalyOfSunRad);

            // Sun's true longitude
            TrueLongitudeOfSun = LongitudeOfMeanSun + EquationOfCenter;

            // Longitude of the ascending node of the Moon's mean orbit on the ecliptic,
            //  measured from the mean equinox of the date
            MoonLongitudeFromAscendingPoint = 125.04452 - 1934.136261 * T + 0.0020708 * T_squared + ((T_squared * T) / 450000.0);

            // Sun's apparent longitude: sun's constant aberration at mean distance and nutation
            LongitudeOfApparentSun = TrueLongitudeOfSun - 0.00569 - 0.00478 * Math.Sin(DEGTORAD * MoonLongitudeFromAscendingPoint);


            //correction for nutation

            double L1deg = 280.4665 + 36000.7698 * T;
            // L1deg and Omegadeg are used only as arguments of the nutation series; the sines and
            // cosines take them unreduced.
            double Omegadeg = 218.3165 + 481267.8813 * T;

            // Nutation in longitude, in arcseconds, from four periodic terms. It enters only the
            // sidereal time correction; the apparent longitude above carries its own nutation
            // term.
            double delta_psi_arcsec =

          -17.2 * Math.Sin(DEGTORAD * MoonLongitudeFromAscendingPoint)
          - 1.32 * Math.Sin((Math.PI / 180.0) * (2.0 * L1deg))
          - 0.23 * Math.Sin((Math.PI / 180.0) * (2.0 * Omegadeg))
          + 0.21 * Math.Sin(DEGTORAD * (2.0 * MoonLongitudeFromAscendingPoint));

            // Nutation in obliquity, in arcseconds; it is divided by 3600 before being added to
            // the mean obliquity.
            double delta_eps_arcsec =
            9.2 * Math.Cos(DEGTORAD * MoonLongitudeFromAscendingPoint)
            + 0.57 * Math.Cos((Math.PI / 180.0) * (2.0 * L1deg))
            + 0.10 * Math.Cos((Math.PI / 180.0) * (2.0 * Omegadeg))
            - 0.09 * Math.Cos(DEGTORAD * (2.0 * MoonLongitudeFromAscendingPoint));


            // units of 10000 Julian years
            U = T / 100.0;

            // The error is only flagged; the obliquity polynomial is still evaluated and the
            // position is still returned.
            if (Math.Abs(U) >= 1.0)
                sunPos.errorCode = ERROR_OBLIQUITY_OF_ECLIPTIC_OUT_OF_RANGE;


            // Mean obliquity of the ecliptic
            dObliquity
          = ((((((((2.45 * U + 5.79) * U + 27.87) * U + 7.12) * U - 39.05) * U - 249.67) * U - 51.38) * U + 1999.25) * U - 1.55) * U * U
          + (21.448 - 4680.93 * U) / 60.0 / 60.0 + 26.0 / 60.0 + 23.0;


            // dObliquity is a Horner polynomial in U plus a constant of 23°26′21.448″; at U = 0 it
            // equals 21.448/3600 + 26/60 + 23 ≈ 23.4393°.
            double mean_obliquity_of_ecliptic = dObliquity;

            //true obliquity of ecliptic

            double true_obliquity_of_ecliptic = mean_obliquity_of_ecliptic + delta_eps_arcsec / 60.0 / 60.0;


            // apparent obliquity of ecliptic

            double apparent_obliquity_of_ecliptic
                = true_obliquity_of_ecliptic + 0.00256 * Math.Cos(DEGTORAD * MoonLongitudeFromAscendingPoint);

            double alfadeg = LongitudeOfApparentSun;
            double epsilondeg = apparent_obliquity_of_ecliptic;

            double epsilon = DEGTORAD * epsilondeg;
            double alfa = DEGTORAD * alfadeg;

            // Converts the apparent longitude, with ecliptic latitude taken as zero, into right
            // ascension (atan, degrees in −180..180) and declination (asin, next line).
            double atan = RADTODEG * Math.Atan2(Math.Cos(epsilon) * Math.Sin(alfa), Math.Cos(alfa));

            double asin = RADTODEG * Math.Asin(Math.Sin(epsilon) * Math.Sin(alfa));


            // Dividing by 15 turns degrees into hours. The result can be negative, which the
            // hour-angle normalization later absorbs.
            double right_ascension = atan / 15.0; //in hours

            double geographic_latitude = latitude;
            double geographic_longitude = longitude;
            // Arcseconds divided by 15 give this equation-of-the-equinoxes term in seconds of
            // time; the sidereal time step divides it by 3600 to reach hours.
            double delta_psy_deg = delta_psi_arcsec * Math.Cos(DEGTORAD * ((apparent_obliquity_of_ecliptic))) / 15.0; //in hours


            //calculation of average (mean) sidereal time                               

            //used formula from USNO Circ. 179 (1984)


            double gmst = (280.46061837 + 360.98564736629 * (julianDay - 2451545.0)

                + 0.000387933 * T_squared - T_squared * T / 38710000.0) / 15.0;


            // Apparent Greenwich sidereal time, kept in 0..24 hours.
            double sidereal_time = NormalizeHours((gmst + delta_psy_deg / 60.0 / 60.0));  //in hours...

            // hour angle

            double hour_angle = (sidereal_time - geographic_longitude / 15.0 - right_ascension) * 15.0; //in degrees

            // Example: sidereal time 10 h, input longitude +15 (−15 after the flip) and right
            // ascension 8 h give (10 + 1 − 8) × 15 = 45°.
            hour_angle = NormalizeAngleDegrees(hour_angle);


            // Gives the azimuth measured from the south, positive westward; declination enters
            // through tan(asin).
            double atan2 = RADTODEG * Math.Atan2(Math.Sin(DEGTORAD * (hour_angle)),
                                     Math.Cos(DEGTORAD * (hour_angle)) * Math.Sin(DEGTORAD * geographic_latitude)

                                                                       - Math.Tan(DEGTORAD * asin) *
                                                                        Math.Cos(DEGTORAD * geographic_latitude));


            double azimuthangle = NormalizeAngleDegrees(atan2 + 180.0);
            //+180 gives azimuth from north


            //elevation

            double asin2 = RADTODEG * Math.Asin(Math.Sin(DEGTORAD * geographic_latitude) * Math.Sin(DEGTORAD * asin) +
                                                 Math.Cos(DEGTORAD * geographic_latitude) * Math.Cos(DEGTORAD * asin)
                                                                                          * Math.Cos(DEGTORAD * (hour_angle)));


            // Asin returns −90..90, and normalizing maps negative elevations to 270..360, so
            // values above 270 mean the sun is below the horizon.
            double elevationangle = NormalizeAngleDegrees(asin2);




            sunPos.altitude = elevationangle;
            sunPos.azimuth = azimuthangle;

            return sunPos;
        }
    }
}
