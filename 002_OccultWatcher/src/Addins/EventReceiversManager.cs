using System;
using System.Collections.Generic;
using OccultWatcher.SDK;
using OccultWatcher.Config;
using System.Threading;
using Shared.Notification;
using System.Windows.Forms;

namespace OccultWatcher.Addins
{
    /// <summary>
    ///   A class that fires events when OccultWatcher changes its state.
    /// </summary>
    class EventReceiversManager : INotificationReceiver, IDisposable
    {
        /// <summary>
        ///   Gets the object used to synchronize access to the manager.
        /// </summary>
        private static object s_SyncRoot = new object();

        /// <summary>
        ///   Gets the worker thread.
        /// </summary>
        internal static Thread s_WorkerThread = null;


        /// <summary>
        /// Each pair is one event-receiver action and the addin that owns it. An addin with several
        /// such actions appears once per action and is called once per event for each.
        /// </summary>
        private static List<KeyValuePair<OWAddinAction, IOWAddin>> s_RegisteredEventReceivers = new List<KeyValuePair<OWAddinAction, IOWAddin>>();

        /// <summary>
        /// Creating the singleton subscribes it to notifications from frmMain and Occultations. Any
        /// static member access therefore both subscribes and starts the worker.
        /// </summary>
        private static EventReceiversManager s_Singleton = new EventReceiversManager();

        private static Queue<OWEventArguments> s_EventsQueue = new Queue<OWEventArguments>();

        /// <summary>
        /// These IDs must match the ones senders put in NotificationMessage.MessageId. The fields
        /// are public and not readonly, so reassigning one breaks the matching.
        /// </summary>
        public static byte MSG_LOADING_EVENTS = 16;

        public static byte MSG_EVENTS_LOADED = 17;

        public static byte MSG_EVENT_ADDED = 18;

        public static byte MSG_EVENT_HIGHLIGHTED = 19;

        public static byte MSG_EVENT_CLEARED = 20;

        public static byte MSG_SELECTED_EVENT_CHANGED = 21;

        public static byte MSG_FORM_MOVED = 24;

        public static byte MSG_FORM_STATE_CHANGED = 25;

        public static byte MSG_LANGUAGE_CHANGED = 26;

        private static IWin32Window s_MainForm = null;

        /// <summary>
        ///   Initializes the EventReceiversManager class and starts the worker thread.
        /// </summary>
        static EventReceiversManager()
        {
            // The static constructor starts one endless background STA thread on first use of the
            // class. The loop never exits, but as a background thread it does not keep the
            // process alive after the main form closes.
            s_WorkerThread = new Thread(new ThreadStart(EventReceiversWorker));
            s_WorkerThread.IsBackground = true;
            s_WorkerThread.Priority = System.Threading.ThreadPriority.Normal;
            s_WorkerThread.SetApartmentState(ApartmentState.STA);
            s_WorkerThread.Start();		
        }

        /// <summary>
        ///   Initializes a new instance of the EventReceiversManager class.
        /// </summary>
        private EventReceiversManager()
        {
            m_Disposed = false;

            NotificationManager.Subscribe(this, typeof(frmMain));
            NotificationManager.Subscribe(this, typeof(Occultations));
        }

        #region INotificationReceiver Members

        /// <summary>
        ///   Called by the manager when there's a notification for this receiver.
        /// </summary>
        /// <param name="message">The notification message.</param>
        /// <param name="deliveryFlags">Delivery flags, indicating whether the current invocation is an uicontext invocation.</param>
        void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            // Runs on the notifier's thread. It only queues work, so addins never run on the UI
            // thread from here. Messages with unknown IDs, or with an argument of the wrong type,
            // are dropped silently.
            OWEventArguments evtArgs = null;

            // The sender type selects which IDs are honoured. For example, MSG_EVENT_CLEARED
            // coming from frmMain is ignored.
            if (message.Sender is frmMain)
            {
                if (message.MessageId == MSG_LOADING_EVENTS)
                {
                    evtArgs = new OWEventArguments(OWEventType.LoadingEvents, null, (object)message.Argument);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }

                }
                else if (message.MessageId == MSG_EVENTS_LOADED)
                {
                    evtArgs = new OWEventArguments(OWEventType.EventsLoaded, null, (object)message.Argument);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }

                }
                else if (message.MessageId == MSG_EVENT_ADDED && message.Argument is IOWAsteroidEvent)
                {
                    evtArgs = new OWEventArguments(OWEventType.EventAdded, (IOWAsteroidEvent)message.Argument, null);
                     lock (s_SyncRoot)
                     {
                         s_EventsQueue.Enqueue(evtArgs);
                     }

                }
                else if (message.MessageId == MSG_EVENT_HIGHLIGHTED && message.Argument is IOWAsteroidEvent)
                {
                    evtArgs = new OWEventArguments(OWEventType.EventHighlighted, (IOWAsteroidEvent)message.Argument, null);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }
                }
                else if (message.MessageId == MSG_FORM_MOVED)
                {
                    evtArgs = new OWEventArguments(OWEventType.FormMoved, null, (object)message.Argument);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }
                }
                else if (message.MessageId == MSG_FORM_STATE_CHANGED)
                {
                    evtArgs = new OWEventArguments(OWEventType.FormStateChanged, null, (object)message.Argument);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }
                }
                else if (message.MessageId == MSG_LANGUAGE_CHANGED)
                {
                    evtArgs = new OWEventArguments(OWEventType.LanguageChanged, null, (object)message.Argument);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }
                }
            }

            if (message.Sender is Occultations)
            {
                if (message.MessageId == MSG_SELECTED_EVENT_CHANGED && message.Argument is IOWAsteroidEvent)
                {
                    evtArgs = new OWEventArguments(OWEventType.SelectedEventChanged, (IOWAsteroidEvent)message.Argument, null);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }
                }
                else if (message.MessageId == MSG_EVENT_CLEARED && message.Argument is IOWAsteroidEvent)
                {
                    evtArgs = new OWEventArguments(OWEventType.EventCleared, (IOWAsteroidEvent)message.Argument, null);
                    lock (s_SyncRoot)
                    {
                        s_EventsQueue.Enqueue(evtArgs);
                    }
                }
            }
        }

        #endregion

        #region Worker function

        /// <summary>
        ///   Fires all events.
        /// </summary>
        /// <param name="evtArgs">The event to pass to the registered addins.</param>
        private static void FireEvents(OWEventArguments evtArgs)
        {
            // The receivers are copied under the lock and addin code runs outside it, so a slow
            // addin does not block enqueueing on the UI thread or RegisterAddins.
            List<KeyValuePair<OWAddinAction, IOWAddin>> receivers = null;
            IWin32Window mainForm = null;
            lock (s_SyncRoot)
            {
                if (s_RegisteredEventReceivers != null && s_RegisteredEventReceivers.Count > 0)
                {
                    receivers = new List<KeyValuePair<OWAddinAction, IOWAddin>>(s_RegisteredEventReceivers);
                    mainForm = s_MainForm;
                }
            }

            if (receivers != null)
            {
                foreach (KeyValuePair<OWAddinAction, IOWAddin> kvp in receivers)
                {
                    try
                    {
                        // Each addin gets its own try/catch, so one failing addin does not
                        // stop the later ones from receiving the same event.
                        kvp.Value.ExecuteAction(kvp.Key.Id, evtArgs.AsteroidData, mainForm, evtArgs);
                    }
                    catch (Exception err)
                    {
                        frmMain.ReportError("Error running addin.", err);
                    }
                }
            }
        }

        /// <summary>
        ///   Worker function used by the event listener.
        /// </summary>
        [STAThread]
        private static void EventReceiversWorker()
        {
            OWEventArguments evtArgs = null;
            bool callEvents = false;

            while (true)
            {
                callEvents = false;

                // Dequeues at most one event per pass and then sleeps 100 ms. That caps delivery
                // at about 10 events per second, and a burst of 50 events takes roughly 5 seconds
                // to drain.
                lock (s_SyncRoot)
                {
                    if (s_EventsQueue.Count > 0)
                    {
                        evtArgs = s_EventsQueue.Dequeue();
                        callEvents = true;
                    }
                }

                if (callEvents)
                {
                    FireEvents(evtArgs);
                }

                Thread.Sleep(100);
            }
        }

        #endregion

        /// <summary>
        ///   Registers a set of addin receivers.
        /// </summary>
        /// <param name="loadedAddins">The loaded addins.</param>
        /// <param name="mainForm">The main window passed to the addins.</param>
        internal static void RegisterAddins(List<IOWAddin> loadedAddins, IWin32Window mainForm)
        {
            lock (s_SyncRoot)
            {
                // Registration replaces the whole set, and a null list unregisters everything.
                // Events already queued are delivered to the new set.
                s_RegisteredEventReceivers.Clear();
                if (loadedAddins != null)
                {
                    foreach (IOWAddin addin in loadedAddins)
                    {
                        // Addin code runs under the lock here, so SupportedActions must not
                        // wait on event delivery.
                        foreach (OWAddinAction action in addin.SupportedActions())
                        {
                            if (action.ActionType == OWAddinActionType.EventReceiver)
                            {
                                s_RegisteredEventReceivers.Add(new KeyValuePair<OWAddinAction, IOWAddin>(action, addin));
                            }
                        }
                    }
                }

                s_MainForm = mainForm;
            }
        }

        #region IDisposable Members

        /// <summary>
        ///   Flags this instance as disposed.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        ///   Unsubscribes this instance from the notification manager.
        /// </summary>
        public void Dispose()
        {
            //if not disposed
            if (!m_Disposed)
            {
                // Dispose only unsubscribes. The worker thread and the queued events are
                // unaffected.
                m_Disposed = true;

                //stop receiving notifications
                NotificationManager.Unsubscribe(this);
            }
        }
        #endregion
    }
}
