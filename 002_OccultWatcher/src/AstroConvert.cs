using System;
using System.Globalization;
using System.Text;

namespace OccultWatcher
{
    /// <summary>
    /// Sexagesimal text for angles and hours, both ways.
    /// </summary>
    internal static class AstroConvert
    {
        /// <summary>
        /// Formats a value in degrees or hours by a pattern: "+" puts the sign, a run of D or H the
        /// whole units (padded to the run's length), MM the minutes, SS the seconds, ".T" (one T a
        /// decimal) the seconds' decimals; anything else is copied. E.g. "+DD° MM' SS.T\"". The
        /// value is rounded to the last field shown.
        /// </summary>
        public static string ToStringValue(double value, string format)
        {
            var decimals = 0;
            var dot = format.IndexOf(".T", StringComparison.Ordinal);
            if (dot >= 0)
                while (dot + 1 + decimals < format.Length && format[dot + 1 + decimals] == 'T') decimals++;
            var hasSeconds = format.Contains("S");
            var hasMinutes = format.Contains("M");

            var fractionScale = (long)System.Math.Pow(10, decimals);
            var scale = hasSeconds ? 3600.0 * fractionScale : (hasMinutes ? 60.0 : 1.0);
            var total = (long)System.Math.Round(System.Math.Abs(value) * scale);
            long fraction = 0, seconds = 0, minutes = 0;
            if (hasSeconds)
            {
                fraction = total % fractionScale;
                total /= fractionScale;
                seconds = total % 60;
                total /= 60;
            }
            if (hasMinutes)
            {
                minutes = total % 60;
                total /= 60;
            }

            var output = new StringBuilder();
            if (value < 0 && format.IndexOf('+') < 0)
                output.Append('-');
            for (var i = 0; i < format.Length; i++)
            {
                var c = format[i];
                var run = 1;
                while (i + run < format.Length && format[i + run] == c) run++;
                switch (c)
                {
                    case '+':
                        output.Append(value < 0 ? '-' : '+');
                        continue;
                    case 'D':
                    case 'H':
                        output.Append(total.ToString(CultureInfo.InvariantCulture).PadLeft(run, '0'));
                        break;
                    case 'M':
                        output.Append(minutes.ToString(CultureInfo.InvariantCulture).PadLeft(run, '0'));
                        break;
                    case 'S':
                        output.Append(seconds.ToString(CultureInfo.InvariantCulture).PadLeft(run, '0'));
                        break;
                    case 'T':
                        output.Append(fraction.ToString(CultureInfo.InvariantCulture).PadLeft(decimals, '0'));
                        break;
                    default:
                        output.Append(c);
                        continue;
                }
                i += run - 1;
            }
            return output.ToString();
        }

        /// <summary>
        /// Reads a signed coordinate in degrees given as "D", "D M" or "D M S" (each part may have
        /// decimals; blanks, ':', '°', ''' and '"' separate them). When signRequired, text without
        /// a leading '+' or '-' is refused. parsedTo gets the number of parts read.
        /// </summary>
        public static bool ReadObserverCoord(string text, bool signRequired, out double value, out int parsedTo)
        {
            value = double.NaN;
            parsedTo = 0;
            var s = text.Trim();
            var sign = 1;
            if (s.StartsWith("-") || s.StartsWith("+"))
            {
                if (s[0] == '-') sign = -1;
                s = s.Substring(1);
            }
            else if (signRequired)
                return false;

            var parts = s.Split(new[] { ' ', ':', '°', '\'', '"' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 1 || parts.Length > 3)
                return false;

            double result = 0, unit = 1;
            foreach (var part in parts)
            {
                double number;
                if (!double.TryParse(part, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                    return false;
                result += number / unit;
                unit *= 60;
            }
            value = sign * result;
            parsedTo = parts.Length;
            return true;
        }
    }
}
