using System.Diagnostics;

namespace OccultWatcher.Config {
    /// <summary>
    /// Trace switches to controll tracing of internal OccultWatcher functionality
    /// </summary>
    public static class TraceSwitches {
        /// <summary>
        /// Traces Events filtering
        /// </summary>
        public static TraceSwitch EventsFilter = new TraceSwitch("EventsFilter", "", "0");

        /// <summary>
        /// Traces UI Events
        /// </summary>
        public static TraceSwitch UIEvents = new TraceSwitch("UIEvents", "", "0");

        /// <summary>
        /// Traces interpolation points during multistar PathBuilder
        /// </summary>
        public static TraceSwitch PathInterpolator = new TraceSwitch("PathInterpolator", "", "0");

        /// <summary>
        /// Traces interpolation points during multistar PathBuilder
        /// </summary>
        public static TraceSwitch PathBuilder = new TraceSwitch("PathBuilder", "", "0");

        /// <summary>
        /// Traces event highlighting during prediction
        /// </summary>
        public static TraceSwitch EventHighlight = new TraceSwitch("EventHighlight", "", "0");

        /// <summary>
        /// Traces interactions with Occult web server
        /// </summary>
        public static TraceSwitch InternetActivity = new TraceSwitch("InternetActivity", "", "0");

        /// <summary>
        /// Traces calculations of alerts
        /// </summary>
        public static TraceSwitch Reminder = new TraceSwitch("Reminder", "", "0");
    }
}
