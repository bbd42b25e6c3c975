/*
 * Astronomical helpers: converting a calendar date to a Julian Day, formatting degrees as degrees,
 * minutes and seconds text, and computing sidereal time in degrees. SiderealTime_deg takes a
 * Julian Day such as JD_from_Date returns, and calls AstroUtilities.Nutation for the apparent
 * value.
 */
using System;

namespace OccultWatcher;

internal static class OccultUtilities
{
    /// <summary>
    /// Uses a March-based month count, so January and February fall at the end of the previous
    /// year. Example: 2000, 1, 1.5 gives A = 81598 and 2451558 before the Gregorian term, which
    /// adds -13 and gives 2451545.0.
    /// </summary>
    public static double JD_from_Date(int Year, int Month, double day)
    {
        var A = 12.0 * (Convert.ToDouble(Year) + 4800.0) + Month - 3.0;
        var J1 = System.Math.Floor((2.0 * (A % 12.0) + 7.0 + 365.0 * A) / 12.0) + day;
        var jday = J1 + System.Math.Floor(A / 48.0) - 32083.5;
        // The Gregorian correction applies only after 1582 October 4; earlier dates stay Julian
        // calendar.
        if ((Year > 1582) | ((Year == 1582) & (Month > 10)) | ((Year == 1582) & (Month == 10) & (day > 4.0)))
            jday = jday + System.Math.Floor(A / 4800.0) - System.Math.Floor(A / 1200.0) + 38.0;
        return jday;
    }

    /// <summary>
    /// DecimalLength above 4 is clamped, but it must not be negative, since it indexes
    /// square_array. DegreesLength outside 2 to 4 becomes 4.
    /// </summary>
    public static string DEGtoDMS(double Degree,
        int DegreesLength,
        int DecimalLength,
        bool MinutesOnly)
    {
        //  here to convert degrees to degrees, minutes, seconds
        //  Note if the MinutesOnly is true then DegreeLength and DecimalLength refer to
        //  minunts minlength & Declength respectively
        var square_array = new double[] { 5.0 / 10.0, 5.0 / 100.0, 5.0 / 1000.0, 5.0 / 10000.0, 5.0 / 100000.0 };
        var Degrees = 0.0;

        if (DegreesLength is < 2 or > 4) DegreesLength = 4;
        if (DecimalLength > 4) DecimalLength = 4;
        var Deg = System.Math.Abs(Degree);
        double diviser = 1;
        if (!MinutesOnly) diviser = 60;
        // Adds half a unit of the last shown decimal, in degrees, so a value just below a boundary
        // carries into the next minute or degree. The same half unit is taken off the seconds
        // below.
        Deg = Deg + (square_array[DecimalLength] / 60.0 / diviser);

        var main_degrees = System.Math.Floor(Deg);
        var minutes = 60.0 * (Deg - main_degrees);
        double seconds;
        if (MinutesOnly)
        {
            seconds = minutes - square_array[DecimalLength] * 1 + 0.0000000001;  // -1 to trim the the digit not round it up and the added small bitty to plug the rounding hole
        }
        else
        {
            Degrees = System.Math.Floor(minutes);
            seconds = 60.0 * (minutes - Degrees) - square_array[DecimalLength];
        }

        var Dynamic_Degree = Convert.ToString(main_degrees).PadLeft(DegreesLength);
        // The first padded character becomes the minus sign, so the width stays DegreesLength.
        if (Degree < 0)
            Dynamic_Degree = Dynamic_Degree.Remove(0, 1).Insert(0, "-");
        if (!MinutesOnly)
            Dynamic_Degree = Dynamic_Degree + $"{Degrees,3:F0}";

        switch (DecimalLength)
        {
            case 0:
                return Dynamic_Degree + $"{seconds,3:F0}";

            case 1:
                return Dynamic_Degree + $"{seconds,5:F1}";

            case 2:
                return Dynamic_Degree + $"{seconds,6:F2}";

            case 3:
                return Dynamic_Degree + $"{seconds,7:F3}";

            case 4:
                return Dynamic_Degree + $"{seconds,8:F4}";

            default:
                return Dynamic_Degree + $"{seconds,6:F2}";
        }
    }

    public static double SiderealTime_deg(double JD, bool Apparent)
    {
        // Sidereal angle at the preceding 0 h UT from the century count T, plus the rotation since
        // then at 360.985647 degrees per day.
        var JD_0 = System.Math.Floor(JD) + 0.5;             // compute JD for 0 hr UT
        var T = (JD_0 - 2451545.0) / 36525.0;
        var ST = 100.46061837 + 36000.770053608 * T + 0.00038793 * T * T;
        ST = ST + 360.985647 * (JD - JD_0);
        // The % operator keeps the sign, so a negative sum is shifted back into 0-360.
        ST %= 360;
        if (ST < 0) ST += 360;
        if (Apparent)
        {
            // Nutation in longitude, in arcseconds, times cos(obliquity) and divided by 3600, adds
            // the apparent correction in degrees.
            AstroUtilities.Nutation(JD, out var dLongitude_arc, out _, out var ObliquityRad);
            ST = ST + (dLongitude_arc * System.Math.Cos(ObliquityRad) / 3600);
        }

        return ST;
    }
}
