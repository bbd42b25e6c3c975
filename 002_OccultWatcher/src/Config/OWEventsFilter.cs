/*
 * Holds one feed's event filter settings and round-trips them through the attributes of an XML
 * element. WriteXml writes every setting as invariant-culture text, with doubles in round-trip "R"
 * form, and FromXml reads the same attribute names back into a new instance, so the two methods
 * must stay in step.
 */
using System;
using System.Globalization;
using System.Xml;

namespace OccultWatcher.Config
{
    /// <summary>
    /// Which events of a feed are listed: how far from the path the observer may be, and the
    /// magnitude, path width and star altitude limits.
    /// </summary>
    internal class OWEventsFilter
    {
        /// <summary>
        /// Written only when WriteXml is asked for it; FromXml leaves it at 0 when the attribute is
        /// absent.
        /// </summary>
        public int FeedID;
        public LimitType LimitType = LimitType.ShadowLine;
        /// <summary>Distance in km added to the chosen limit line.</summary>
        public double LimitDistance = 100;
        public double MagnitudeLimit = 14;
        public double ShadowWidthLimit = 0;
        public double StarAltitudeLimit = 10;
        public bool IncludeDaylightEvents = false;

        /// <summary>
        /// True for both ten-path limit kinds, plain and sigma, and false for every other
        /// LimitType.
        /// </summary>
        public bool ConsiderTenPaths
        {
            get { return LimitType == LimitType.TenPaths || LimitType == LimitType.TenPathsSigma; }
        }

        internal void WriteXml(XmlElement el, bool withFeed)
        {
            if (withFeed)
                el.SetAttribute("feed", FeedID.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("limitType", LimitType.ToString());
            // The "R" format makes double.Parse in FromXml return exactly the value written, with
            // no rounding across a save and load.
            el.SetAttribute("limitDistance", LimitDistance.ToString("R", CultureInfo.InvariantCulture));
            el.SetAttribute("magnitudeLimit", MagnitudeLimit.ToString("R", CultureInfo.InvariantCulture));
            el.SetAttribute("shadowWidthLimit", ShadowWidthLimit.ToString("R", CultureInfo.InvariantCulture));
            el.SetAttribute("starAltitudeLimit", StarAltitudeLimit.ToString("R", CultureInfo.InvariantCulture));
            // bool.ToString writes "True" or "False", which bool.Parse accepts back.
            el.SetAttribute("includeDaylightEvents", IncludeDaylightEvents.ToString());
        }

        /// <summary>
        /// Every attribute but feed must be present: GetAttribute returns an empty string for a
        /// missing one, and Enum.Parse, double.Parse and bool.Parse all throw on it, so an
        /// incomplete element fails instead of falling back to the field defaults.
        /// </summary>
        internal static OWEventsFilter FromXml(XmlElement el)
        {
            OWEventsFilter filter = new OWEventsFilter();
            if (el.HasAttribute("feed"))
                filter.FeedID = int.Parse(el.GetAttribute("feed"), CultureInfo.InvariantCulture);
            // This takes the enum name as WriteXml wrote it; the match is case-sensitive.
            filter.LimitType = (LimitType)Enum.Parse(typeof(LimitType), el.GetAttribute("limitType"));
            filter.LimitDistance = double.Parse(el.GetAttribute("limitDistance"), CultureInfo.InvariantCulture);
            filter.MagnitudeLimit = double.Parse(el.GetAttribute("magnitudeLimit"), CultureInfo.InvariantCulture);
            filter.ShadowWidthLimit = double.Parse(el.GetAttribute("shadowWidthLimit"), CultureInfo.InvariantCulture);
            filter.StarAltitudeLimit = double.Parse(el.GetAttribute("starAltitudeLimit"), CultureInfo.InvariantCulture);
            filter.IncludeDaylightEvents = bool.Parse(el.GetAttribute("includeDaylightEvents"));
            return filter;
        }
    }
}
