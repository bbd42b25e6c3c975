/*
 * Tracks Tangra event-time reports whose file paths other programs register as values under a
 * current-user registry key. Each public call first runs LoadEvents, which reads every registered
 * path, loads the report files, and sorts them into reports that can still be associated and paths
 * treated as used. It then rewrites the separate used-reports key from that result. The public
 * methods let the user pick a report near a predicted event, record which event a report was
 * associated with, or just list the open reports.
 */
using System;
using System.Collections.Generic;
using OccultWatcher.SDK;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace OccultWatcher.Reports.TangraEvents
{
    public class TangraReportsHelper
    {
        /// <summary>
        /// Reports from the last load that still have something to associate, each stamped with the
        /// path it was loaded from.
        /// </summary>
        private List<EventTimesReport> m_AvailableReportsList = new List<EventTimesReport>();
        /// <summary>
        /// Paths judged used in the current load, plus used paths kept from the registry; written
        /// back by SaveUsedReports.
        /// </summary>
        private List<string> m_UsedReportPaths = new List<string>();
        /// <summary>
        /// Every registered path read without an exception, whether or not the file exists; used to
        /// prune stale entries from the used key.
        /// </summary>
        private List<string> m_AvailableReportPaths = new List<string>();

        private const string REGKEY_INCOMING_EVENTS = "Software\\OccultWatcherReporting\\IncomingEventReports";
        private const string REGKEY_USED_EVENTS = "Software\\OccultWatcherReporting\\UsedEventReports";

        public TangraReportsHelper()
        {
            try
            {
                // Only makes sure the incoming key exists, so that the programs that register
                // reports can write to it; failures are traced, not thrown.
                RegistryKey entries = Registry.CurrentUser.OpenSubKey(REGKEY_INCOMING_EVENTS, true);
                if (entries == null)
                {
                    Registry.CurrentUser.CreateSubKey(REGKEY_INCOMING_EVENTS);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void LoadEvents()
        {
            // All three lists are rebuilt from scratch, so state from an earlier call never leaks
            // into this one.
            m_AvailableReportsList.Clear();
            m_UsedReportPaths.Clear();
            m_AvailableReportPaths.Clear();

            try
            {
                RegistryKey entries = Registry.CurrentUser.OpenSubKey(REGKEY_INCOMING_EVENTS, true);
                if (entries == null)
                {
                    entries = Registry.CurrentUser.CreateSubKey(REGKEY_INCOMING_EVENTS);
                }

                foreach(string key in entries.GetValueNames())
                {
                    try
                    {
                        string reportsLocation = Convert.ToString(entries.GetValue(key));
                        if (File.Exists(reportsLocation))
                        {
                            EventTimesReport report = EventTimesReport.LoadReport(reportsLocation);
                            // Reports whose ReportTime is more than three months old count as
                            // used, even if nothing was ever associated with them.
                            if (report.ReportTime.AddMonths(3) < DateTime.Now)
                            {
                                m_UsedReportPaths.Add(reportsLocation);
                            }
                            else if (report.IsThisAMiss && String.IsNullOrEmpty(report.AssociatedOccultWatcherMissEventId))
                            {
                                report.OriginalReportFileLocation = reportsLocation;
                                m_AvailableReportsList.Add(report);
                            }
                            else if (!report.IsThisAMiss && report.Events.Count > 0)
                            {
                                for (int i = 0; i < report.Events.Count; i++)
                                {
                                    if (String.IsNullOrEmpty(report.Events[i].AssociatedOccultWatcherEventId))
                                    {
                                        report.OriginalReportFileLocation = reportsLocation;
                                        m_AvailableReportsList.Add(report);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Miss reports that already have an id, and non-miss reports with
                                // no events, fall through to here.
                                m_UsedReportPaths.Add(reportsLocation);
                            }
                         }
                        // Reached for missing files too, so a registered path whose file has
                        // vanished still keeps its entry in the used key alive.
                        m_AvailableReportPaths.Add(reportsLocation);
                     }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                    }
                }
               // Persisting on every load means even read-only calls such as
               // HasUnusedTangraReports rewrite the used key.
               SaveUsedReports();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void SaveUsedReports()
        {
            try
            {
                RegistryKey usedEntriesRegKey = Registry.CurrentUser.OpenSubKey(REGKEY_USED_EVENTS, true);
                if (usedEntriesRegKey == null)
                {
                    usedEntriesRegKey = Registry.CurrentUser.CreateSubKey(REGKEY_USED_EVENTS);
                }

                if (usedEntriesRegKey != null)
                {
                    string[] usedEntries = usedEntriesRegKey.GetValueNames();
                    foreach (string key in usedEntries)
                    {
                        string reportsLocation = Convert.ToString(usedEntriesRegKey.GetValue(key));
                        // A previously saved used path is carried over only if it is still
                        // registered as incoming. For example, with used values a and b but only a
                        // still incoming, b is dropped.
                        if (m_AvailableReportPaths.Contains(reportsLocation) && !m_UsedReportPaths.Contains(reportsLocation))
                        {
                            m_UsedReportPaths.Add(reportsLocation);
                        }
                        // Every old value is deleted and the list is rewritten below as values
                        // named 0, 1, 2…, so value names stay dense whatever they were before.
                        usedEntriesRegKey.DeleteValue(key);
                    }

                    for (int i = 0; i < m_UsedReportPaths.Count; i++)
                    {
                        usedEntriesRegKey.SetValue(i.ToString(), m_UsedReportPaths[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns null when no open reports exist or the dialog is not confirmed with OK.
        /// Otherwise it returns the report and event that the dialog selected.
        /// </summary>
        public SelectedEventTimesReport LocateTangraReportedEvent(object sdkObject, IWin32Window owner)
        {
            IOWLocalEventData eventData = sdkObject as IOWLocalEventData;
            IOWAsteroidEvent2 asteroidEvent = sdkObject as IOWAsteroidEvent2;

            LoadEvents();

            if (m_AvailableReportsList.Count > 0)
            {
                List<EventTimesReport> events = new List<EventTimesReport>();

                // The window is ten times the predicted time error on each side. For example, an
                // error of 2 s around 22:15:00 gives 22:14:40 to 22:15:20.
                double dblTimeErrorInSec = (double)asteroidEvent.ErrorInTime;

                DateTime predictedEventMinus10Sigma = eventData.EventTime.AddSeconds(-10 * dblTimeErrorInSec );
                DateTime predictedEventPlus10Sigma = eventData.EventTime.AddSeconds(10 * dblTimeErrorInSec);

                foreach (EventTimesReport report in m_AvailableReportsList)
                {
                    DateTime minRecordingTime;
                    DateTime maxRecodingTime;
                    try
                    {
                        // A report whose analysed range does not parse is skipped here. It can
                        // still be offered through the fallback below.
                        minRecordingTime = DateTime.Parse(report.AnalysedFromUT);
                        maxRecodingTime = DateTime.Parse(report.AnalysedToUT);
                    }
                    catch (Exception ex1)
                    {
                        Trace.WriteLine(ex1);
                        continue;
                    }

                    bool isInRange = false;
                    if (minRecordingTime.Year > 2000)
                    {
                        // Overlap test: the recording starts inside the window, ends inside it, or
                        // spans the whole of it. A recording from 22:15:10 to 22:16:00 matches the
                        // example window because its start is inside it.
                        isInRange =
                            minRecordingTime >= predictedEventMinus10Sigma && minRecordingTime <= predictedEventPlus10Sigma ||
                            maxRecodingTime >= predictedEventMinus10Sigma && maxRecodingTime <= predictedEventPlus10Sigma ||
                            minRecordingTime < predictedEventMinus10Sigma && maxRecodingTime > predictedEventPlus10Sigma;
                    }
                    else
                    {
                        // Located in year 2000 - test by time of the day
                        long timeOfTheDayRpt1 = minRecordingTime.Ticks;
                        long timeOfTheDayRpt2 = maxRecodingTime.Ticks;

                        // The predicted window is moved by whole years into the recording's year,
                        // and then full tick values are compared.
                        long risingTime = predictedEventMinus10Sigma.AddYears(minRecordingTime.Year - predictedEventMinus10Sigma.Year).Ticks;
                        long setTime = predictedEventPlus10Sigma.AddYears(minRecordingTime.Year - predictedEventPlus10Sigma.Year).Ticks;

                        isInRange = timeOfTheDayRpt1 >= risingTime && timeOfTheDayRpt1 <= setTime
                                 || timeOfTheDayRpt2 >= risingTime && timeOfTheDayRpt2 <= setTime
                                 || timeOfTheDayRpt1 < risingTime && timeOfTheDayRpt2 > setTime;
                    }

                    if (isInRange)
                    {
                        events.Add(report);
                    }
                }

                // If nothing overlaps the prediction, every open report is offered so that the
                // user can still choose manually.
                if (events.Count == 0)
                {
                    foreach (EventTimesReport report in m_AvailableReportsList)
                    {
                        events.Add(report);
                    }
                }

                if (events.Count > 0)
                {
                    frmChooseTangraEvent frm = new frmChooseTangraEvent(this);
                    frm.Events = events;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    if (frm.ShowDialog(owner) == DialogResult.OK)
                    {
                        SelectedEventTimesReport result = new SelectedEventTimesReport();
                        result.Report = frm.SelectedReport;
                        result.Event = frm.SelectedEvent;                        
                        return result;                       
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A null evt means the association is for a miss, and eventId is stored as the report's
        /// miss id. Otherwise eventId is stored on the report event whose EventId matches evt.
        /// </summary>
        public void MarkReportUsed(EventTimesReport report, OccultationEventInfo evt, string eventId)
        {
            if (File.Exists(report.OriginalReportFileLocation))
            {
                // Reloading first makes the used list match the registry before this report's path
                // is appended, so SaveUsedReports persists both.
                LoadEvents();
                try
                {
                    for (int i = 0; i < m_AvailableReportsList.Count; i++)
                    {
                        // Matching is by file location. The changes are made to the report passed
                        // in, not to the freshly loaded copy in the list.
                        if (m_AvailableReportsList[i].OriginalReportFileLocation == report.OriginalReportFileLocation)
                        {
                            if (evt == null)
                            {
                                report.AssociatedOccultWatcherMissEventId = eventId;
                                report.Save();                               
                                m_UsedReportPaths.Add(report.OriginalReportFileLocation);
                            }
                            else
                            {
                                // Despite its name, this flag becomes true when some other event
                                // in the report still has no id, which keeps the report open.
                                bool containsUsedEvents = false;
                                foreach (OccultationEventInfo e in report.Events)
                                {
                                    if (e.EventId == evt.EventId)
                                    {
                                        e.AssociatedOccultWatcherEventId = eventId;
                                        // Saved once per matching event, before the remaining
                                        // events have been checked.
                                        report.Save();
                                    }
                                    else if (String.IsNullOrEmpty(e.AssociatedOccultWatcherEventId))
                                    {
                                        containsUsedEvents = true;
                                    }
                                }

                                if (!containsUsedEvents)
                                {
                                    m_UsedReportPaths.Add(report.OriginalReportFileLocation);
                                }
                            }
                        }
                    }

                    SaveUsedReports();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Each call re-reads the registry and every report file, because availability is never
        /// cached between calls.
        /// </summary>
        public bool HasUnusedTangraReports()
        {
            LoadEvents();
            return m_AvailableReportsList.Count > 0;
        }

        public void DisplayReportedEvents(IWin32Window owner)
        {
            LoadEvents();

            if (m_AvailableReportsList.Count > 0)
            {
                List<EventTimesReport> events = new List<EventTimesReport>();

                foreach (EventTimesReport report in m_AvailableReportsList)
                {
                    // Filters out any report whose ReportFileName appears among the used paths.
                    // The dialog is then shown in display-all mode, and its result is ignored.
                    if (m_UsedReportPaths.IndexOf(report.ReportFileName) == -1)
                    {
                        events.Add(report);
                    }
                }

                frmChooseTangraEvent frm = new frmChooseTangraEvent(this);
                frm.Events = events;
                frm.DisplayAllReportsMode = true;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog(owner);                
            }
        }
    }
}
