/*
 * Builds the events list control. The constructor replaces the list view's columns with the
 * configured visible ones, restores column layout through a memento helper, then loads language
 * resources, images, colors and the sorter, and subscribes the control to notifications. Dispose
 * releases designer components and asks each registered addin to finalize, reporting any addin
 * failure instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.SDK;

namespace OccultWatcher
{
	public partial class Occultations 
        : System.Windows.Forms.UserControl, Shared.Notification.INotificationReceiver
	{
        private OccultWatcher.Config.OWEventsFilter m_CurrentFilter = OWConfig.Instance.DefaultFilter;
		/// <summary>
		/// Internal so other code in the assembly can lock on the same object.
		/// </summary>
		internal object m_SyncRoot = new object();
		
		/// <summary>
		/// resetForm starts false and becomes true only when PositionMemento reports a cache reset,
		/// leaving the reaction to the caller.
		/// </summary>
		public Occultations(out bool resetForm)
		{
            resetForm = false;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.None;

            // A non-96 DPI only produces a trace message here; the constructor changes nothing
            // else for it.
            if (Utils.GetScreenDPI() != 96)
            {
                Trace.WriteLine("System font size is customized (not 'Normal' or 96 DPI). OccultWatcher will only "+
                    "display the details in two columns.");
            }

            // Designer columns are dropped so the view holds only the configured columns, in
            // configured order; each header is keyed by its column type name and keeps its
            // EventColumn in Tag.
            lvEvents.Columns.Clear(); 
            foreach (int i in OWConfig.Instance.EventsListViewColumnsVisible)
            {
                EventColumn ec = new EventColumn(i);
                Trace.WriteLineIf(OccultWatcher.Config.TraceSwitches.UIEvents.TraceInfo,
                    String.Format(CultureInfo.InvariantCulture, "Adding column '{0}'", ec.DisplayName), "OccultWatcher");

                ColumnHeader ch = this.lvEvents.Columns.Add(ec.ColumnType.ToString(), ec.DisplayName);
                ch.Tag = ec;
            }
            
            m_EventsMemento = new ListViewMementoHelper(lvEvents, EventColumn.COL_LAST_COL_INDEX, 
                new int[] { 0, 213, 150, 163, 56, 52, 150, 150, 119, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 150, 56, 150 }
                );
		
			// Runs only after the columns exist, since the helper works on the list view's current
			// columns.
			m_EventsMemento.LoadControlPosition();
            
            LoadLanguageSpecificResources();

            // Takes the panel's back color as it stands after resources have loaded.
            CONTROL_COLOR_BRUSH = new SolidBrush(pnlEventDetails.BackColor);

            moonPhases.TransparentColor = Color.Black;
            imgGoogleKMLFile.Visible = OWConfig.Instance.GoogleEarthInstalled;
            lnkGE.Visible = OWConfig.Instance.GoogleEarthInstalled;

            if (PositionMemento.CacheReset)
                resetForm = true;

            lvEvents.ListViewItemSorter = new EventsSorter();

            Shared.Notification.NotificationManager.Subscribe(this, this.GetType());

            SetupCustomImages();
            lvEvents.BackColor = OWConfig.Instance.CurrentColorScheme.AllEventsBackground;
		}

        public void SetupCustomImages()
        {
            OWConfig.Instance.CurrentColorScheme.SetupCustomImages(imageList);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

            // Addins are finalized whether or not disposing is true.
            if (m_RegisteredAddins != null)
            {
                foreach (IOWAddin addin in m_RegisteredAddins)
                {
                    // Each addin gets its own try block, so one failure does not skip the
                    // remaining addins or the base dispose.
                    try
                    {
                        addin.FinalizeAddin();
                    }
                    catch (Exception ex)
                    {
                        frmMain.ReportError("Error finalizing addin.", ex);
                    }
                }
            }

			base.Dispose( disposing );
		}
        private Dictionary<Rectangle, Dictionary<SubmittedPossion, string>> submittedPosCoor = new Dictionary<Rectangle, Dictionary<SubmittedPossion, string>>();
        private Addins.MoonInfo m_MoonInfo = new OccultWatcher.Addins.MoonInfo();
        private Font myFont = new Font("Verdana", 8.0f);        
        private Font myFontSmall = new Font("Verdana", 6f, System.Drawing.FontStyle.Bold);
        private int m_LabelsState = -1;

        Queue<char> chars = new Queue<char>();
    }
}
