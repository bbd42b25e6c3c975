/*
 * Fills a text template from one occultation event by replacing each %Name% token with a formatted
 * value. ReplaceTokens stores the passed event object, cast to each of the SDK interfaces it may
 * implement, in static fields. It then hands every token to EvaluateToken, which reads those
 * fields and returns text. GetStarDirection turns an azimuth into a compass label. The fields keep
 * the data of the most recent ReplaceTokens call, so EvaluateToken only gives meaningful results
 * after that call has set them.
 */
using System;
using System.Text;

using OccultWatcher.SDK;

namespace OccultWatcher.Addins.EventInfoTokens
{
    static class TokensManager
    {
        /// <summary>
        /// Added before and after the format string, then trimmed off both ends of the result.
        /// </summary>
        private const char NOT_USED_CHAR = '\x02';
        private const char TOKENIZING_CHAR = '%';

        /// <summary>
        /// Each interface field is null when the event object does not implement it, so the
        /// optional tokens check their field before using it.
        /// </summary>
        private static IOWAsteroidEvent s_AstEvent = null;
        private static IOWLocalEventData s_SiteData = null;
        private static IOWUserConfig s_UserSettings = null;
        private static IOWAsteroidEvent2 s_AstEvent2 = null;
        private static IOWLocalEventData2 s_SiteData2 = null; 
        private static IOWAsteroidEvent3 s_AstEvent3 = null;
        private static IOWResourceProvider s_ResourceProvider = null;
        /// <summary>
        /// True only when user settings exist and DistancesInMeters is false; ShadowWidth,
        /// TravelDistance and CenterDistance then convert kilometres to miles.
        /// </summary>
        private static bool s_UseMiles = false;

        /// Splits the string using the '%' char, and them parses every second string pairing into the corresponding symbol
        /// String separated without enclosing '%' are used without any replacement (actually they are replaced with the same text)
        public static string ReplaceTokens(
            IOWResourceProvider addin, 
            Object eventData,
            string formatString)
        {
            // All casts are redone on every call, so values left from an earlier event are
            // overwritten or set to null.
            s_ResourceProvider = addin;
            s_AstEvent = eventData as IOWAsteroidEvent;
            s_SiteData = eventData as IOWLocalEventData;
            s_UserSettings = eventData as IOWUserConfig;
            s_AstEvent2 = eventData as IOWAsteroidEvent2;
            s_AstEvent3 = eventData as IOWAsteroidEvent3;
            s_SiteData2 = eventData as IOWLocalEventData2;

            s_UseMiles = (s_UserSettings != null) && !s_UserSettings.DistancesInMeters;

            string myTokenizedLine = NOT_USED_CHAR + formatString + NOT_USED_CHAR;
            // Text outside tokens lands at even indices and token names at odd ones. For example,
            // "Mag %StarMagnitude% at %EventTime%" splits into "\x02Mag ", "StarMagnitude", " at
            // ", "EventTime", "\x02". A leading '%' still leaves an empty piece at index 0, so
            // token names stay at odd indices.
            string[] astring = myTokenizedLine.Split(TOKENIZING_CHAR);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < astring.Length; i++)
            {
                if ((i % 2) == 1)
                    sb.Append(EvaluateToken(astring[i]));
                else
                    sb.Append(astring[i]);
            }
            return sb.ToString().Trim(NOT_USED_CHAR);
        }

        // Give the name of data value returns corresponding string
        private static string EvaluateToken(string token)
        {
            /////////////////////////////////////////////
            // Names
            /////////////////////////////////////////////
            if(String.Equals(token, "AsteroidName", StringComparison.InvariantCultureIgnoreCase))
            {
                // Names are compared with InvariantCultureIgnoreCase, so "asteroidname" matches as
                // well.
                return s_AstEvent.AsteroidName;
            }
            else if (String.Equals(token, "StarName" , StringComparison.InvariantCultureIgnoreCase))
            {
                return s_AstEvent.StarName;
            }
            else if (String.Equals(token, "FeedName", StringComparison.InvariantCultureIgnoreCase))
            {
                // Only events that implement IOWAsteroidEvent2 and have a non-empty feed name give
                // text; all others give an empty string.
                if (s_AstEvent2 != null && !String.IsNullOrEmpty(s_AstEvent2.FeedName))
                    return s_AstEvent2.FeedName;

                return String.Empty;
            }

            /////////////////////////////////////////////
            // Time
            /////////////////////////////////////////////
            else if (String.Equals(token, "EventTime", StringComparison.InvariantCultureIgnoreCase))
            {
                DateTime et = s_SiteData.EventTime;
                // ToLocalTime treats a Local Kind as already local and converts any other Kind as
                // UTC, so the shown time follows the machine's time zone.
                DateTime dt = et.ToLocalTime(); 
                return dt.ToString ("dd MMM; HH:mm:ss");
            }            
            else if (String.Equals(token, "EventTimeUT", StringComparison.InvariantCultureIgnoreCase))
            {
                // The time is formatted without conversion and tagged with the localised "UT"
                // text.
                return s_SiteData.EventTime.ToString("dd MMM; HH:mm:ss") + 
                    " " + s_ResourceProvider.GetResourceString("UT", "UT"); 
            }
            
            else if (String.Equals(token, "ErrorInTime", StringComparison.InvariantCultureIgnoreCase))
            {
                // An ErrorInTime of -1.0 gives an empty string, just as a missing
                // IOWAsteroidEvent2 does. The output starts with a space so it can follow a time
                // directly.
                if (s_AstEvent2 != null && s_AstEvent2.ErrorInTime != -1.0)
                {
                    // Values over 90 seconds are shown in minutes: 150 gives " +/- 2.5 min", while
                    // 90 gives " +/- 90 sec".
                    if (s_AstEvent2.ErrorInTime > 90.0)
                    {
                        double mins = s_AstEvent2.ErrorInTime / 60.0;
                        return String.Format(" +/- {0} {1}", mins.ToString("#0.0"),
                            s_ResourceProvider.GetResourceString("min", "min"));
                    }
                    else
                        return String.Format(" +/- {0} {1}", s_AstEvent2.ErrorInTime.ToString("#0"),
                            s_ResourceProvider.GetResourceString("sec", "sec"));
                }
                else 
                    return String.Empty;
            }
            /////////////////////////////////////////////
            // Star & Event magnitude
            /////////////////////////////////////////////
            else if (String.Equals(token, "StarMagnitude", StringComparison.InvariantCultureIgnoreCase))
            {
                return s_AstEvent.StarMagnitude.ToString("0.0");
            }
            else if (String.Equals(token, "StarMagnitudeR", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_AstEvent2 != null && s_AstEvent2.Occelmnt != null &&
                    !double.IsNaN(s_AstEvent2.Occelmnt.StarMr))
                    return s_AstEvent2.Occelmnt.StarMr.ToString("0.0");
                else
                    return String.Empty;
            }
            else if (String.Equals(token, "CombinedMagnitude", StringComparison.InvariantCultureIgnoreCase))
            {
                // IOWAsteroidEvent3 is checked first. Occelmnt is used only when that is missing
                // or NaN, and NaN in both gives an empty string.
                if (s_AstEvent3 != null && !double.IsNaN(s_AstEvent3.CombinedMagnitude))
                {
                    return s_AstEvent3.CombinedMagnitude.ToString("0.0");
                }
                else if (s_AstEvent2 != null && s_AstEvent2.Occelmnt != null
                    && !double.IsNaN(s_AstEvent2.Occelmnt.CombinedMagnitude))
                    return s_AstEvent2.Occelmnt.CombinedMagnitude.ToString("0.0");
                else
                    return String.Empty;
            }
            else if (String.Equals(token, "MaxDuration", StringComparison.InvariantCultureIgnoreCase))
            {
                // Uses the same 90-second threshold as ErrorInTime, but with no "+/-" prefix: 125
                // gives "2.1 min".
                if (s_AstEvent.MaxDuration > 90.0)
                {
                    double mins = s_AstEvent.MaxDuration / 60.0;
                    return String.Format("{0} {1}", mins.ToString("#0.0"),
                        s_ResourceProvider.GetResourceString("min", "min"));
                }
                else
                    return String.Format("{0} {1}", s_AstEvent.MaxDuration.ToString("#0"),
                        s_ResourceProvider.GetResourceString("sec", "sec"));
            }
            else if (String.Equals(token, "MagnitudeDrop", StringComparison.InvariantCultureIgnoreCase))
            {
                return s_AstEvent.MagnitudeDrop.ToString("0.0");
            }
            else if (String.Equals(token, "MagnitudeDropR", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_AstEvent2 != null && s_AstEvent2.Occelmnt != null &&
                    !double.IsNaN(s_AstEvent2.Occelmnt.MagnitudeDropR))
                    return s_AstEvent2.Occelmnt.MagnitudeDropR.ToString("0.0");
                else
                    return String.Empty;
            }
            /////////////////////////////////////////////
            // Other
            /////////////////////////////////////////////
            else if (String.Equals(token, "EventRank", StringComparison.InvariantCultureIgnoreCase))
            {
                return s_AstEvent.EventRank.ToString();
            }
            else if (String.Equals(token, "Probability", StringComparison.InvariantCultureIgnoreCase))
            {
                // The "0.0" format is followed by a literal percent sign, so 42.37 gives "42.4%".
                if (s_SiteData2 != null)
                    return s_SiteData2.Probability.ToString("0.0") + "%";
                else
                    return String.Empty;
            }
            
            /////////////////////////////////////////////
            // Sky positions
            /////////////////////////////////////////////
            else if (String.Equals(token, "StarAltitude", StringComparison.InvariantCultureIgnoreCase))
            {
                // Math.Round rounds halves to even by default, so 12.5 gives "12°" and 13.5 gives
                // "14°".
                return ((int)System.Math.Round(s_SiteData.StarAltitude)).ToString() + '°';
            }
            else if (String.Equals(token, "StarAzimuth", StringComparison.InvariantCultureIgnoreCase))
            {
                // Whether the result is degrees or a compass point depends on the user settings.
                return GetStarDirection(s_UserSettings, s_SiteData.StarAzimuth);
            }
            else if (String.Equals(token, "SunAltitude", StringComparison.InvariantCultureIgnoreCase))
            {
                return ((int)System.Math.Round(s_SiteData.SunAltitude)).ToString() + '°';
            }
            else if (String.Equals(token, "MoonAltitude", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_SiteData2 != null)
                    return ((int)System.Math.Round(s_SiteData2.MoonAltitude)).ToString() + '°';
                else
                    return String.Empty;
            }
            else if (String.Equals(token, "SunDistance", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_AstEvent2 != null && s_AstEvent2.Occelmnt != null 
                    && !double.IsNaN(s_AstEvent2.Occelmnt.SunDistance))
                    return ((int)System.Math.Round(s_AstEvent2.Occelmnt.SunDistance)).ToString() + '°';
                else
                    return String.Empty;
            }                        
            /////////////////////////////////////////////
            // Shadow
            /////////////////////////////////////////////
            else if (String.Equals(token, "ShadowWidth", StringComparison.InvariantCultureIgnoreCase))
            {                
                // Multiplies kilometres by about 0.6214 to get miles: 50 km becomes 31.07, shown
                // as "31 mi".
                double width = (s_UseMiles) ? (s_SiteData.PathWidth * 0.62136994949495) : s_SiteData.PathWidth;
                return ((int)System.Math.Round(width)).ToString() + " " +
                    ((s_UseMiles) ? s_ResourceProvider.GetResourceString("mi", "mi") : s_ResourceProvider.GetResourceString("km", "km"));
            }
            else if (String.Equals(token, "TravelDistance", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_SiteData2 != null)
                {
                    double travelDistance = (s_UseMiles) ? (s_SiteData2.TravelDistance * 0.62136994949495) : s_SiteData2.TravelDistance;
                    return ((int)System.Math.Round(travelDistance)).ToString() + " " +
                        ((s_UseMiles) ? s_ResourceProvider.GetResourceString("mi", "mi") : s_ResourceProvider.GetResourceString("km", "km"));
                }
                else 
                    return String.Empty;
            }
            else if (String.Equals(token, "CenterDistance", StringComparison.InvariantCultureIgnoreCase))
            {
                // Unlike ShadowWidth, this token checks s_SiteData before using it and returns an
                // empty string when it is null.
                if (s_SiteData != null)
                {
                    double centerDistance = (s_UseMiles) ? (s_SiteData.CenterDistance * 0.62136994949495) : s_SiteData.CenterDistance;
                    return ((int)System.Math.Round(centerDistance)).ToString() + " " +
                        ((s_UseMiles) ? s_ResourceProvider.GetResourceString("mi", "mi") : s_ResourceProvider.GetResourceString("km", "km"));
                }
                else
                    return String.Empty;
            }
            else if (String.Equals(token, "ChordOffset", StringComparison.InvariantCultureIgnoreCase))
            {
                // int.MinValue counts as "no value". A positive offset gets an explicit sign: 3
                // gives "+3", -2 gives "-2" and 0 gives "0".
                if (s_SiteData2 != null && s_SiteData2.ChordOffset > int.MinValue)
                    return ((s_SiteData2.ChordOffset > 0) ? "+" : "") + s_SiteData2.ChordOffset.ToString();
                else
                    return String.Empty;
            }
            /////////////////////////////////////////////
            // Star sky coordinates
            /////////////////////////////////////////////
            else if (String.Equals(token, "Constellation", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_AstEvent != null)
                    return s_AstEvent.Constellation;
                else
                    return string.Empty;
            }
            else if (String.Equals(token, "StarRA", StringComparison.InvariantCultureIgnoreCase))
            {
                // The right ascension is passed in hours and formatted with the
                // hours/minutes/seconds pattern by AstroConvert.
                if (s_AstEvent != null)
                    return AstroConvert.ToStringValue(s_AstEvent.StarRAInHours, "HHh MMm SSs");
                else
                    return string.Empty;
            }
            else if (String.Equals(token, "StarDE", StringComparison.InvariantCultureIgnoreCase))
            {
                if (s_AstEvent != null)
                    return AstroConvert.ToStringValue(s_AstEvent.StarDEInDeg, "+DD° MM' SS.T\"");
                else
                    return string.Empty;
            }
            // An unknown name is put back between its '%' signs, so "%Foo%" passes through
            // unchanged.
            return '%' + token + '%';
        }

        private static string GetStarDirection(IOWUserConfig userSettings, double azimuth)
        {
            if (userSettings != null && userSettings.AzimuthsInDegrees)
                return string.Format("@{0}°", (int)azimuth);

            // Each of the eight 45° sectors is centred on its compass point, with the upper edge
            // included: 22.5 gives N, 30 gives NE and 337.6 gives N. Negative values fall into N,
            // and so do values above 337.5, including those of 360 or more.
            if (azimuth <= 22.5 || azimuth > 337.5)
                return s_ResourceProvider.GetResourceString("direction.N", "N");
            else if (azimuth <= 67.5 && azimuth > 22.5)
                return s_ResourceProvider.GetResourceString("direction.NE", "NE");
            else if (azimuth <= 112.5 && azimuth > 67.5)
                return s_ResourceProvider.GetResourceString("direction.E", "E");
            else if (azimuth <= 157.5 && azimuth > 112.5)
                return s_ResourceProvider.GetResourceString("direction.SE", "SE");
            else if (azimuth <= 202.5 && azimuth > 157.5)
                return s_ResourceProvider.GetResourceString("direction.S", "S");
            else if (azimuth <= 247.5 && azimuth > 202.5)
                return s_ResourceProvider.GetResourceString("direction.SW", "SW");
            else if (azimuth <= 292.5 && azimuth > 247.5)
                return s_ResourceProvider.GetResourceString("direction.W", "W");
            else if (azimuth <= 337.5 && azimuth > 292.5)
                return s_ResourceProvider.GetResourceString("direction.NW", "NW");

            // Reached only when no range matches, for example when azimuth is NaN, because every
            // comparison with NaN is false.
            return string.Empty;
        }
    }
}
