using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.Core.Events
{
    /// <summary>
    /// represents a possible event
    /// </summary>
    public interface IEventEntryHandler
    {
        /// <summary>
        /// sets data xml for the event with all the fields one expects the event to contain
        /// </summary>
        /// <param name="data"></param>
        void SetContext(XmlDocument data);

        /// <summary>
        /// event type (asteroidal or not)
        /// </summary>
        bool IsAsteroidalEvent { get; }

        /// <summary>
        /// <see langword="true"/> if the event is filtering status of accepted events
        /// in any custom way (rather than filtering by apriori given predetermined fields)
        /// </summary>
        bool HasCustomFiltering { get; }

        /// <summary>
        /// <see langword="true"/> if the event has details designed to be displayed in a window of its own
        /// (rather than merely presenting the raw data provided by remote server)
        /// </summary>
        bool HasCustomDetails { get;  }

        /// <summary>
        /// <see langword="true"/> if the event results in a custom text in event messages
        /// </summary>
        bool HasCustomPositionText { get; }

        /// <summary>
        /// <see langword="true"/> if the event results in a custom caption in event message boxes
        /// </summary>
        bool HasCustomCaptionText { get; }

        /// <summary>
        /// <see langword="true"/> if the event has an owner-drawn time bar
        /// (currently set as true for the possible events)
        /// </summary>
        bool HasOwnerDrawBar { get; }

        /// <summary>
        /// combined estimated magnitude
        /// </summary>
        double CombinedMagnitude { get; }

        /// <summary>
        /// error in instant of central occultation, in milliseconds
        /// </summary>
        double ErrorInTime { get; }

        /// <summary>
        /// some classification for comparison purposes
        /// </summary>
        int EventRank { get; }

        /// <summary>
        /// some representative number, used in sorting
        /// </summary>
        long ReducedStarNumber { get; }

        /// <summary>
        /// sun distance, in arcminutes
        /// </summary>
        double SunDistance { get; }

        /// <summary>
        /// moon distance, in arcminutes
        /// </summary>
        double MoonDistance { get; }

        /// <summary>
        /// moon phase, in percent
        /// </summary>
        double MoonPhase { get; }

        /// <summary>
        /// a string usually including the object names and other predetermined informations on the event
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// a string describing the position of central location
        /// </summary>
        string PositionText { get; }


        /// <summary>
        /// a string describing the outcome of central location (central star, dark satellite, magnitude drop etc.)
        /// </summary>
        string CaptionText { get; }

        /// <summary>
        /// checks whether an event is valid for an observer's location
        /// </summary>
        /// <param name="latitude">observer's latitude</param>
        /// <param name="longitude">observer's longitude</param>
        /// <param name="nonAsteroidals">non-asteroidals visible from the location (may contain more than one) </param>
        /// <param name="asteroidals">GFP visible from the location</param>
        /// <returns><see langword="true"/> if the event is valid for at least one object in the location's visibility</returns>
        bool ShouldIncludeEvent(double latitude, double longitude, out NonAsteroidalEventPositions nonAsteroidals, out FundamentalPlanPosition asteroidals);

        /// <summary>
        /// shows individual event details outside the general event list
        /// (this method is only called if <see cref="HasCustomDetails"/> returns <see langword="true"/>)
        /// </summary>
        /// <param name="parentWindow">will probably be the WatcherForm</param>
        void ShowDetails(IWin32Window parentWindow);

        /// <summary>
        /// draws an individual event's time bar
        /// (this method is only called if <see cref="HasOwnerDrawBar"/> returns <see langword="true"/>)
        /// </summary>
        /// <param name="g"><see cref="Graphics"/> object to be used in the drawing</param>
        /// <param name="width">width of the bar</param>
        /// <param name="height">height of the bar</param>
        void DrawBar(Graphics g, int width, int height);

        /// <summary>
        /// returns a list of columns that should not be displayed for the event
        /// </summary>
        List<string> LabelsToHide();
    }
}
