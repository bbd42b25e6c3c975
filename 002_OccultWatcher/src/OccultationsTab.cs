/*
 * Declares the state of the Occultations user control, a partial class that also implements
 * INotificationReceiver. The state covers byte message codes, the WinForms controls and dialogs
 * that make up the events list and the details panel, and the fields that track sorting, the event
 * being shown, add-ins and server data. Several reference fields start as null, either explicitly
 * or by default, so code that reads them must allow for that. Access to the controls is split:
 * private ones are reachable only inside the class, while internal and protected internal ones are
 * open to other code in the assembly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using AlriLin.Core.Events;

using OccultWatcher.Math;
using OccultWatcher.SDK;

using OccultWatcher.Planning;
using OccultWatcher.Addins;
using OccultWatcher.Config;

using Shared.Generics;
using Shared.Notification;

namespace OccultWatcher
{
    public partial class Occultations : UserControl, INotificationReceiver
    {
        /// <summary>
        /// Byte message codes. The values 10 and 1 through 5 are all taken, so a new code needs a
        /// value outside those to stay distinct, and the byte type limits codes to 0 through 255.
        /// </summary>
        const byte MSG_ERROR_GETTING_STATION_INFO = 10;
        const byte MSG_PLANNER_SUBMITTED_SITES_AVAILABLE = 1;              
        const byte MSG_ERROR_NO_PLANNER_SVC_CONNECTION = 2;              
        const byte MSG_PLANNER_SUBMITTED_SITES_DATA_AVAILABLE = 3;              
        const byte MSG_WEATHER_DATA_AVAILABLE = 4;              
        const byte MSG_UPDATE_EVENT_DISPLAY_MAGNITUDES = 5;

        private IContainer components;
        private Panel panel2;
        private Panel pnlDetails;
        private Panel panel3;
        private LinkLabel lnkShowOnlineMap;
        private LinkLabel lnkGE;
        private LinkLabel linkShowDetailsOnTheWeb;
        private Label descrStarAltitude;
        private Label lblSunAltTxt;
        private Label descrMaxDuration;
        private Panel panel1;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private ColumnHeader columnHeader12;
        /// <summary>
        /// From here on some controls are internal, so other types in the same assembly can read
        /// and set them directly, while the private ones stay hidden.
        /// </summary>
        internal ListView lvEvents;
        internal Label lblPosition;
        internal Label lblStarAltitude;
        internal Label lblSunAltitude;
        internal Label lblMagnitudeDrop;
        internal Label lblMaxDuration;
        private SaveFileDialog saveFileDialog;
        internal Panel pnlEventDetails;
        private ToolTip toolTip;
        internal Label lblEventTime;
        private Label descrEventTime;
        private Label linkPosition;
        private Panel pnlColorPath;
        internal Label lblMoonDistance;
        private Label lblMoonDistLbl;
        private ImageList imageList;
        private LinkLabel printBriefing;
        internal Label lblMoon;
        private Label lblMoonAltLbl;
        private LinkLabel linkLabel2;
        private SaveFileDialog ICSSaveFileDialog;
        private PictureBox pbxMoonImage;
        private Panel pnlMoonImage;
        internal Label lblConstellation;
        private Label descrConstellation;
        private PictureBox imgShowOnlineMap;
        private PictureBox imgPringBriefing;
        private PictureBox imgCalendarEvent;
        private PictureBox imgOnlineDetails;
        private PictureBox imgGoogleKMLFile;
        private ImageList moonPhases;
        private Label lblPlannerInfo;
        private PictureBox imgStationSort;
        private LinkLabel lnkStationSort;
        private System.Windows.Forms.Timer hoverTimer;
        private ContextMenuStrip contextMenuWebDetails;
        private TextBox txtCaption;
        internal Label lblStarMagnitude;
        private ContextMenuStrip eventsPopUp;
        private ToolStripMenuItem miEventDetails;
        private ToolTip toolTipPosition;
        private ToolStripMenuItem miChooseColumns;
        private ToolStripSeparator miChooseColumnsSep;
        private ToolStripMenuItem miAddToMyEvents;
        private ToolStripMenuItem miUndoFollowUpEvent;
        private ToolStripMenuItem miViewInGoogleSky;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem miChooseSiteFromGM;
        private ToolStripMenuItem miAddEventForFollowUp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem miConfigureSavedSites;
        internal System.Windows.Forms.Label lblErrorInTime;
        private System.Windows.Forms.Label descrErrorInTime;
        private ToolStripMenuItem miReportObs;
        private ToolStripSeparator miReportColSep;
        private ToolStripMenuItem miReportMiss;
        private ToolStripMenuItem miReportClouded;
        private ToolStripMenuItem miReportNoObserve;
        private System.Windows.Forms.ToolStripSeparator miReportSeparator;
        private ToolStripMenuItem miReportPositive;
        internal Label lblCombinedMagnitude;
        private ToolStripMenuItem miCancelAllStations;
        private ToolStripMenuItem miAnnounceMoreStations;
        private ToolStripMenuItem miAnnounceAsLongLat2;
        private ToolStripMenuItem miChooseSiteFromGM2;
        private ContextMenuStrip ownSitePopUp;
        private PictureBox statusHorizon;
        private System.Windows.Forms.ToolTip toolTipUserHorizon;
        private PictureBox imgWeather;
        internal System.Windows.Forms.Label lblWeather; 
        private ToolStripMenuItem miChooseFromList;
        private ToolStripMenuItem miChooseFromList2;
        private ToolStripMenuItem miExportToExcel;
        private SaveFileDialog exportToCSVDialog;
        /// <summary>
        /// Protected internal widens access beyond internal: derived classes in other assemblies
        /// can also reach these three labels.
        /// </summary>
        protected internal Label descrMagnDrop;
        protected internal Label descrStarMagn;
        protected internal Label descrCombinedMagn;
        private System.Windows.Forms.ToolTip toolTipInstrMags;

        /// <summary>
        /// Sort state for the events list. Both column fields are ints that start at 0 by default
        /// until something assigns them.
        /// </summary>
        private int m_ColumnToSort;
        /// <summary>
        /// Unlike its neighbours this flag is public, so code outside the control can change the
        /// sort direction directly. It starts false.
        /// </summary>
        public  bool m_Descending ;
        private int m_LastSortedColumn;

        /// <summary>
        /// Internal and unset here, so it reads false until other code in the assembly sets it.
        /// </summary>
        internal bool m_CurrentUserIsCoordinator;

        private string m_EventKey;              // holds current event key in the event details panel
        private AlriLin.Core.Events.EventEntry m_CurrentEvent; // holds a copy of the event displayed in the event details panel
        private AlriLin.Core.Events.EventEntry m_SelectedFeedEvent;
        private PathInterpolator.PathDistances m_CurrentPathData;
        /// <summary>
        /// The array is not created here, so it is null until assigned, and reading its Length
        /// before then would throw.
        /// </summary>
        private SubmittedPossion[] m_SubmittedPositions;

        /// <summary>
        /// Not initialized here, so the list is null until something assigns it, and iterating it
        /// before then would throw.
        /// </summary>
        private List<IOWAddin> m_RegisteredAddins;

        internal Addins.AddinEventEntry m_CurrentEventAddinEntry = null;        /* holds copy when event is selected from
                                                                              * elsewhere other than list view */

        internal SafeDictionary<string, AllEventsInfo> m_AllServerEventsInfo = null;

        internal ListViewMementoHelper m_EventsMemento = null;

        /// <summary>
        /// Despite its constant-style name, this is an ordinary mutable field that starts null.
        /// System.Drawing.Brush wraps a disposable GDI+ resource.
        /// </summary>
        private System.Drawing.Brush CONTROL_COLOR_BRUSH;

        /// <summary>
        /// Point is a struct, so this starts at (0, 0) rather than null.
        /// </summary>
        private System.Drawing.Point lastMousePos;

        /// <summary>
        /// KeyValuePair is a struct, so the field itself is never null, but it starts with both Key
        /// and Value null. Code reading it must check them before calling into the add-in or its
        /// action.
        /// </summary>
        private KeyValuePair<IOWAddin, OWAddinAction> m_ReportingAddin = new KeyValuePair<IOWAddin, OWAddinAction>(null, null);

        /// <summary>
        /// Both flags start false, the same as the bool default, so the explicit initializers only
        /// make the starting state visible.
        /// </summary>
        private bool m_EventsListViewVisible = false;
        private bool m_DataEasterEgg = false;
    }
}
