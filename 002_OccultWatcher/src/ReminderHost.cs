using System;
using System.Windows.Forms;
using AlriLin.Core.Events;
using OccultWatcher.Config;
using Shared.Notification;

namespace OccultWatcher
{
    /// <summary>
    /// The main window's side of the reminders. It owns the reminder window and starts the
    /// reminder engine; it shows the window when the engine asks (a reminder, or the daily
    /// reminder) and hands the window's "view event" to the main window.
    /// </summary>
    internal sealed class ReminderHost : INotificationReceiver, IDisposable
    {
        private frmReminder m_Reminder;
        private Action<string, EventEntry> m_ViewEvent;

        /// <summary>
        /// Create on the main window's thread, after the configuration is loaded. viewEvent gets
        /// the event key and the event the user wants to see, on that thread.
        /// </summary>
        public ReminderHost(Action<string, EventEntry> viewEvent)
        {
            m_ViewEvent = viewEvent;
            m_Reminder = new frmReminder();
            // The hidden window gets the engine's messages only once it has a handle.
            IntPtr handle = m_Reminder.Handle;

            NotificationManager.Subscribe(this, typeof(Reminder), Reminder.MSG_ID_SHOW_REMINDER);
            NotificationManager.Subscribe(this, typeof(Reminder), Reminder.MSG_ID_SHOW_DAILY_REMINDER);
            NotificationManager.Subscribe(this, typeof(frmReminder), Reminder.MSG_ID_VIEW_EVENT);

            Reminder.Initialize();
        }

        void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            if (m_Reminder.IsDisposed)
                return;

            if (message.Sender is Reminder &&
                (message.MessageId == Reminder.MSG_ID_SHOW_REMINDER || message.MessageId == Reminder.MSG_ID_SHOW_DAILY_REMINDER))
            {
                bool daily = message.MessageId == Reminder.MSG_ID_SHOW_DAILY_REMINDER;
                m_Reminder.BeginInvoke(new MethodInvoker(delegate { ShowReminder(daily); }));
            }
            else if (message.Sender is frmReminder && message.MessageId == Reminder.MSG_ID_VIEW_EVENT)
            {
                string eventKey = message.Message as string;
                EventEntry evt = message.Argument as EventEntry;
                if (m_ViewEvent != null)
                    m_Reminder.BeginInvoke(new MethodInvoker(delegate { m_ViewEvent(eventKey, evt); }));
            }
        }

        private void ShowReminder(bool daily)
        {
            m_Reminder.IsDailyReminder = daily;
            if (string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName))
            {
                // Without a planner account there is no weather to look up, and
                // UpdateWeatherInfoAndShow leaves the window as it is.
                if (!m_Reminder.Visible)
                {
                    m_Reminder.Show();
                    frmMain.SetForegroundWindow(m_Reminder.Handle);
                }
                m_Reminder.WindowState = FormWindowState.Normal;
            }
            else
            {
                m_Reminder.UpdateWeatherInfoAndShow();
            }
        }

        public void Dispose()
        {
            NotificationManager.Unsubscribe(this);
            m_Reminder.m_Closing = true;
            m_Reminder.Close();
        }
    }
}
