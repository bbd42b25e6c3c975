namespace Shared.Data
{
    /// <summary>
    /// Ids of the messages EventManager posts while it filters a feed's events.
    /// </summary>
    public enum NotificationId : byte
    {
        /// <summary>
        /// a filtering starts; the message is the number of entries
        /// </summary>
        FilterEventsReset = 1,
        /// <summary>
        /// the feed's filtering is done
        /// </summary>
        FilterEventsFinished = 3,
        /// <summary>
        /// progress; the message is the number of entries checked
        /// </summary>
        FilterEventsTick = 4,
        /// <summary>
        /// an event passed; the message is its EventEntry
        /// </summary>
        FilterEventsPassed = 5
    }
}
