/*
 * Defines what the OccultWatcher host and an add-in exchange. The host hands an IOWHost to
 * InitializeAddin. An add-in describes itself through OWAddinInfo and its menu or report entries
 * through OWAddinAction. A chosen entry comes back to ExecuteAction by its id, together with an
 * IOWAsteroidEvent. OWAddinInfo and OWAddinAction take all their values in the constructor and
 * expose them read-only, and OWEventArguments bundles an OWEventType, an event and a free-form
 * argument the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OccultWatcher.SDK
{
    public interface IOWAddin
    {
        void InitializeAddin(IOWHost hostInfo);
        void FinalizeAddin();
        OWAddinInfo GetAddinInfo();
        void Configure(IWin32Window owner);
        IEnumerable<OWAddinAction> SupportedActions();
        /// <summary>
        /// ReportingAddin answers true here for every action and event, so its entry is always
        /// offered.
        /// </summary>
        bool ShouldDisplayAction(int actionId, IOWAsteroidEvent astEvent);
        /// <summary>
        /// actionId is the Id of an OWAddinAction returned by SupportedActions; ReportingAddin
        /// returns at once for any other id, so the id must be the same in both methods.
        /// </summary>
        void ExecuteAction(int actionId, IOWAsteroidEvent astEvent, IWin32Window owner, OWEventArguments eventArgs);
    }

    public interface IOWHost
    {
        IWin32Window Window { get; }
        int CurrentLanguage { get; }
    }

    public interface IOWResourceProvider
    {
        string GetResourceString(string resourceName, string defaultValue);
    }

    public class OWAddinInfo
    {
        private string m_Name;
        private bool m_CanConfigure;
        private Image m_Icon;
        private string m_Url;

        /// <summary>
        /// Icon and url may be null, as ReportingAddin passes for both.
        /// </summary>
        public OWAddinInfo(string name, bool canConfigure, Image icon, string url)
        {
            m_Name = name;
            m_CanConfigure = canConfigure;
            m_Icon = icon;
            m_Url = url;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public bool CanConfigure
        {
            get { return m_CanConfigure; }
        }

        public Image Icon
        {
            get { return m_Icon; }
        }

        public string Url
        {
            get { return m_Url; }
        }
    }

    /// <summary>
    /// The add-ins were written against two sets of names: EventHandlerAction is SingleEvent (an
    /// item of the events menu) and LanguageChange is EventReceiver (gets the host's events).
    /// </summary>
    public enum OWAddinActionType
    {
        SingleEvent = 1,
        /// <summary>
        /// Because this name and LanguageChange share a value with SingleEvent and EventReceiver, a
        /// switch on this enum cannot list both names of a pair as separate cases; the compiler
        /// rejects the duplicate case label.
        /// </summary>
        EventHandlerAction = SingleEvent,
        ReportObservation = 2,
        EventReceiver = 3,
        LanguageChange = EventReceiver,
        FeedInterface = 4
    }

    public class OWAddinAction
    {
        private int m_Id;
        private string m_Title;
        private OWAddinActionType m_ActionType;
        private Image m_Icon;

        public OWAddinAction(int id, string title, OWAddinActionType actionType, Image icon)
        {
            m_Id = id;
            m_Title = title;
            m_ActionType = actionType;
            m_Icon = icon;
        }

        public int Id
        {
            get { return m_Id; }
        }

        public string Title
        {
            get { return m_Title; }
        }

        public OWAddinActionType ActionType
        {
            get { return m_ActionType; }
        }

        public Image Icon
        {
            get { return m_Icon; }
        }
    }

    public enum OWEventType
    {
        LoadingEvents = 1,
        EventsLoaded,
        EventAdded,
        EventHighlighted,
        EventCleared,
        SelectedEventChanged,
        FormMoved,
        FormStateChanged,
        /// <summary>
        /// The members above take 1 to 8 by position (EventsLoaded is 2, FormStateChanged is 8),
        /// while LanguageChanged is set apart at 200.
        /// </summary>
        LanguageChanged = 200
    }

    public class OWEventArguments : EventArgs
    {
        /// <summary>
        /// new hides EventArgs.Empty with a value of this type; its event type 0 matches no
        /// OWEventType member, so OWEventId reads 0 and AsteroidData and Args are null.
        /// </summary>
        public static new readonly OWEventArguments Empty = new OWEventArguments(0, null, null);

        private OWEventType m_EventType;
        private IOWAsteroidEvent m_AsteroidData;
        private object m_Args;

        public OWEventArguments(OWEventType eventType, IOWAsteroidEvent asteroidData, object args)
        {
            m_EventType = eventType;
            m_AsteroidData = asteroidData;
            m_Args = args;
        }

        public int OWEventId
        {
            get { return (int)m_EventType; }
        }

        public IOWAsteroidEvent AsteroidData
        {
            get { return m_AsteroidData; }
        }

        public object Args
        {
            get { return m_Args; }
        }
    }
}
