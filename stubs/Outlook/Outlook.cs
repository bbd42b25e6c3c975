// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook) and the Outlook
// behind it: only the members the program calls (Config/OutlookHelper.cs, Config/OutlookChecker.cs,
// utils.cs). There is no COM: the calendar's appointments, their user properties and the calendar
// views are kept in an XML file (OutlookStandIn.CalendarFile), so what the program adds and removes can
// be read back by a later run or a test; the windows (explorers) it opens, for the life of the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1 }
    public enum OlUserPropertyType { olText = 1 }
    public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }
    public enum OlBusyStatus { olFree = 0, olTentative = 1, olBusy = 2, olOutOfOffice = 3 }
    public enum OlDefaultFolders { olFolderCalendar = 9 }
    public enum OlFolderDisplayMode { olFolderDisplayNormal = 0 }
    public enum OlWindowState { olMaximized = 0, olMinimized = 1, olNormalWindow = 2 }
    public enum OlViewType { olCalendarView = 2 }
    public enum OlViewSaveOption { olViewSaveOptionThisFolderEveryone = 0, olViewSaveOptionThisFolderOnlyMe = 1, olViewSaveOptionAllFoldersOfType = 2 }

    /// <summary>The file the stand-in keeps its calendar in.</summary>
    public static class OutlookStandIn
    {
        public static string CalendarFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutlookStandIn", "calendar.xml");

        public static CalendarData Load()
        {
            if (!File.Exists(CalendarFile)) return new CalendarData();
            using (FileStream fs = File.OpenRead(CalendarFile))
                return (CalendarData)new XmlSerializer(typeof(CalendarData)).Deserialize(fs);
        }

        internal static void Change(Action<CalendarData> change)
        {
            CalendarData cal = Load();
            change(cal);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(CalendarFile)));
            // Written beside and then renamed over the calendar, so a reader never sees it half written.
            string written = CalendarFile + ".new";
            using (FileStream fs = File.Create(written))
                new XmlSerializer(typeof(CalendarData)).Serialize(fs, cal);
            if (File.Exists(CalendarFile)) File.Replace(written, CalendarFile, null);
            else File.Move(written, CalendarFile);
        }
    }

    public class CalendarData
    {
        public List<AppointmentData> Appointments = new List<AppointmentData>();
        public List<ViewData> Views = new List<ViewData>();
    }

    public class AppointmentData
    {
        public string EntryID;
        public string Subject;
        public string Location;
        public string Body;
        public DateTime Start;
        public DateTime End;
        public bool ReminderSet;
        public int ReminderMinutesBeforeStart;
        public OlImportance Importance;
        public OlBusyStatus BusyStatus;
        public List<PropertyData> UserProperties = new List<PropertyData>();
    }

    public class PropertyData
    {
        public string Name;
        public string Value;
    }

    public class ViewData
    {
        public string Name;
        public string XML;
        public bool LockUserChanges;
    }

    public class Application
    {
        /// <summary>Active reminders: appointments with a reminder set that have not ended yet.</summary>
        public Reminders Reminders
        {
            get
            {
                return new Reminders(OutlookStandIn.Load().Appointments
                    .Where(a => a.ReminderSet && a.End > DateTime.Now)
                    .Select(a => new Reminder(new AppointmentItem(a))).ToList());
            }
        }

        public object CreateItem(OlItemType itemType)
        {
            // Anything but an appointment gives null in this stub, unlike Outlook, where
            // olMailItem creates a MailItem.
            if (itemType != OlItemType.olAppointmentItem) return null;
            return new AppointmentItem(new AppointmentData());
        }

        public NameSpace GetNamespace(string type)
        {
            return new NameSpace();
        }

        public Explorers Explorers
        {
            get { return new Explorers(); }
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Reminders
    {
        List<Reminder> m_Items;
        internal Reminders(List<Reminder> items) { m_Items = items; }

        public int Count { get { return m_Items.Count; } }

        // Outlook collections are 1-based.
        public Reminder this[object index] { get { return m_Items[(int)index - 1]; } }
    }

    public class Reminder
    {
        internal Reminder(object item) { Item = item; }
        public object Item { get; private set; }
    }

    public class AppointmentItem
    {
        internal AppointmentData m_Data;
        internal AppointmentItem(AppointmentData data) { m_Data = data; }

        public string Subject { get { return m_Data.Subject; } set { m_Data.Subject = value; } }
        public string Location { get { return m_Data.Location; } set { m_Data.Location = value; } }
        public string Body { get { return m_Data.Body; } set { m_Data.Body = value; } }
        public DateTime Start { get { return m_Data.Start; } set { m_Data.Start = value; } }
        public DateTime End { get { return m_Data.End; } set { m_Data.End = value; } }
        public bool ReminderSet { get { return m_Data.ReminderSet; } set { m_Data.ReminderSet = value; } }
        public int ReminderMinutesBeforeStart { get { return m_Data.ReminderMinutesBeforeStart; } set { m_Data.ReminderMinutesBeforeStart = value; } }
        public OlImportance Importance { get { return m_Data.Importance; } set { m_Data.Importance = value; } }
        public OlBusyStatus BusyStatus { get { return m_Data.BusyStatus; } set { m_Data.BusyStatus = value; } }

        public UserProperties UserProperties { get { return new UserProperties(m_Data); } }

        public void Save()
        {
            if (m_Data.EntryID == null) m_Data.EntryID = Guid.NewGuid().ToString("N");
            OutlookStandIn.Change(cal =>
            {
                cal.Appointments.RemoveAll(a => a.EntryID == m_Data.EntryID);
                cal.Appointments.Add(m_Data);
            });
        }

        public void Delete()
        {
            OutlookStandIn.Change(cal => cal.Appointments.RemoveAll(a => a.EntryID == m_Data.EntryID));
        }
    }

    public class UserProperties
    {
        AppointmentData m_Data;
        internal UserProperties(AppointmentData data) { m_Data = data; }

        /// <summary>The property of that name, or null when the item has none.</summary>
        public UserProperty this[object name]
        {
            get
            {
                PropertyData p = m_Data.UserProperties.Find(x => x.Name == (string)name);
                return p == null ? null : new UserProperty(p);
            }
        }

        public UserProperty Add(string name, OlUserPropertyType type, object addToFolderFields, object displayFormat)
        {
            PropertyData p = new PropertyData() { Name = name };
            m_Data.UserProperties.Add(p);
            return new UserProperty(p);
        }
    }

    public class UserProperty
    {
        PropertyData m_Data;
        internal UserProperty(PropertyData data) { m_Data = data; }

        public object Value { get { return m_Data.Value; } set { m_Data.Value = (string)value; } }
    }

    public class NameSpace
    {
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            return new MAPIFolder();
        }
    }

    public class MAPIFolder
    {
        public View CurrentView { get { return new View(new ViewData() { Name = "Calendar" }); } }

        public Items Items
        {
            get { return new Items(OutlookStandIn.Load().Appointments.Select(a => (object)new AppointmentItem(a)).ToList()); }
        }

        public Views Views
        {
            get { return new Views(OutlookStandIn.Load().Views.Select(v => new View(v)).ToList()); }
        }
    }

    public class Items
    {
        List<object> m_Items;
        internal Items(List<object> items) { m_Items = items; }

        public bool IncludeRecurrences { get; set; }
        public int Count { get { return m_Items.Count; } }
        /// <summary>
        /// Only a 1-based number works here: a string index throws InvalidCastException in this
        /// stub, while Outlook also looks an item up by its default property.
        /// </summary>
        public object this[object index] { get { return m_Items[(int)index - 1]; } }
    }

    public class Views
    {
        List<View> m_Items;
        internal Views(List<View> items) { m_Items = items; }

        public int Count { get { return m_Items.Count; } }
        public View this[object index] { get { return m_Items[(int)index - 1]; } }

        public View Add(string name, OlViewType viewType, OlViewSaveOption saveOption)
        {
            // The new view joins the folder's list only when its Save runs in this stub, unlike
            // Outlook, where Views.Add already places it in the Views collection.
            return new View(new ViewData() { Name = name });
        }
    }

    public class View
    {
        ViewData m_Data;
        internal View(ViewData data) { m_Data = data; }

        public string Name { get { return m_Data.Name; } }
        public string XML { get { return m_Data.XML; } set { m_Data.XML = value; } }
        public bool LockUserChanges { get { return m_Data.LockUserChanges; } set { m_Data.LockUserChanges = value; } }

        /// <summary>
        /// Does nothing in this stub, while Outlook restores a built-in view to its original
        /// settings.
        /// </summary>
        public void Reset() { }
        /// <summary>
        /// Does nothing in this stub, while Outlook applies the view to the current explorer.
        /// </summary>
        public void Apply() { }

        public void Save()
        {
            OutlookStandIn.Change(cal =>
            {
                cal.Views.RemoveAll(v => v.Name == m_Data.Name);
                cal.Views.Add(m_Data);
            });
        }

        public void Delete()
        {
            OutlookStandIn.Change(cal => cal.Views.RemoveAll(v => v.Name == m_Data.Name));
        }
    }

    /// <summary>Outlook's windows: those Add opens stay open as long as this process.</summary>
    public class Explorers
    {
        static readonly List<Explorer> s_Open = new List<Explorer>();

        public int Count { get { return s_Open.Count; } }

        public Explorer Add(object folder, OlFolderDisplayMode displayMode)
        {
            Explorer explorer = new Explorer();
            s_Open.Add(explorer);
            return explorer;
        }
    }

    public class Explorer
    {
        public OlWindowState WindowState { get; set; }
        /// <summary>
        /// Does nothing in this stub, while Outlook brings the explorer window to the front.
        /// </summary>
        public void Activate() { }
    }
}
