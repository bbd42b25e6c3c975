/*
 * Builds one station record from the attributes of a reply element, reading numbers and dates with
 * the invariant culture so the machine's settings do not change how they parse. The exact
 * coordinates fall back to the degraded ones when the reply leaves them out. A station counts as
 * the account's own only when the account id matches its AccountId. Everything read from the reply
 * is readonly; only the forecast fields are set later.
 */
using System;
using System.Globalization;
using System.Xml;

using Shared.Generics;

namespace OccultWatcher.Planning
{
    /// <summary>
    /// One station announced on an event, read from an element of the GetSubmittedSites reply.
    /// Other observers' stations carry only degraded coordinates; the exact ones are sent for the
    /// account's own stations, which are recognised by the account id of GetAccountInfo.
    /// The weather forecast fields stay -1 until the weather look-up fills them.
    /// </summary>
    internal class SubmittedPossion
    {
        public readonly int PositionId;
        public readonly string SiteName;
        public readonly bool IsOwnPosition;
        public readonly float Longitude;
        public readonly float Latitude;
        public readonly float LongitudeDegraded;
        public readonly float LatitudeDegraded;
        public readonly float DistanceFP;
        public readonly string ObservingMethod;
        public readonly string TimingMethod;

        public readonly int ReportedStatus;
        public readonly float ReportedDuration;
        public readonly string ReportedComment;
        public readonly DateTime AllowReportUpdatesBeforeUT;

        public readonly string ObserverName;
        public readonly string ObserverLogin;
        public readonly bool PublicEmail;
        public readonly string ObserverCountry;
        public readonly string ObserverCity;
        public readonly string ObserverAffiliation;
        public readonly string ObserverDirection;

        /// <summary>
        /// -1 marks a forecast not looked up yet; WeatherForecastBy stays null until then.
        /// </summary>
        public int CloudCoverForecast = -1;
        public int AirTempForecast = -1;
        public int WindForecast = -1;
        public int LiftedIndexForecast = -1;
        public string WeatherForecastBy;

        public SubmittedPossion(XmlElement element, SafeDictionary<string, string> accountInfo)
        {
            // GetAttribute gives an empty string for a missing attribute, so a station without
            // PositionId makes int.Parse throw and the whole element fails.
            PositionId = int.Parse(element.GetAttribute("PositionId"), CultureInfo.InvariantCulture);
            SiteName = element.GetAttribute("SiteName");
            string accountId = accountInfo != null ? accountInfo["Id"] : null;
            // A null accountInfo or an empty id marks no station as own, even one whose AccountId
            // is also empty.
            IsOwnPosition = !string.IsNullOrEmpty(accountId) && accountId == element.GetAttribute("AccountId");

            // These are required: unlike the exact coordinates they have no fallback, and a
            // missing one throws in GetFloat.
            LongitudeDegraded = GetFloat(element, "LongitudeDegraded");
            LatitudeDegraded = GetFloat(element, "LatitudeDegraded");
            Longitude = element.HasAttribute("Longitude") ? GetFloat(element, "Longitude") : LongitudeDegraded;
            Latitude = element.HasAttribute("Latitude") ? GetFloat(element, "Latitude") : LatitudeDegraded;
            // NaN, not 0, when the reply gives no distance, so callers can tell a missing distance
            // from a zero one.
            DistanceFP = element.HasAttribute("DistanceFP") ? GetFloat(element, "DistanceFP") : float.NaN;
            ObservingMethod = element.GetAttribute("ObservingMethod");
            TimingMethod = element.GetAttribute("TimingMethod");

            // 0 stands for not reported, since OccultationStatus has no member for it.
            ReportedStatus = element.HasAttribute("ReportedStatus") ? int.Parse(element.GetAttribute("ReportedStatus"), CultureInfo.InvariantCulture) : 0;
            ReportedDuration = element.HasAttribute("ReportedDuration") ? GetFloat(element, "ReportedDuration") : 0;
            ReportedComment = element.GetAttribute("ReportedComment");
            // A time without an offset is taken as UT, and one with an offset is converted to UT;
            // either way the result has DateTimeKind.Utc. It is DateTime.MinValue when the
            // attribute is absent.
            AllowReportUpdatesBeforeUT = element.HasAttribute("AllowReportUpdatesBeforeUT")
                ? DateTime.Parse(element.GetAttribute("AllowReportUpdatesBeforeUT"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal)
                : DateTime.MinValue;

            ObserverName = element.GetAttribute("ObserverName");
            ObserverLogin = element.GetAttribute("ObserverLogin");
            // Only the exact string "1" makes the email public; "true", "0" or a missing attribute
            // give false.
            PublicEmail = "1".Equals(element.GetAttribute("PublicEmail"));
            ObserverCountry = element.GetAttribute("ObserverCountry");
            ObserverCity = element.GetAttribute("ObserverCity");
            ObserverAffiliation = element.GetAttribute("ObserverAffiliation");
            ObserverDirection = element.GetAttribute("ObserverDirection");
        }

        private static float GetFloat(XmlElement element, string name)
        {
            // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
            // white space, but no thousands separator, so "1.5e2" reads as 150 and "1,500" throws.
            return float.Parse(element.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
