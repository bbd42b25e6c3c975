/*
 * Drives the events list of the occultation view. It refreshes one computed column in place, picks
 * the user's own events by time since closest approach, and switches detail labels between two-,
 * three- and four-row pixel layouts. Keystrokes on a single selected row feed the shared chars
 * queue, whose last five characters can trigger command words. Delete and Ctrl+Shift+Z hide or
 * restore events through stored event properties, followed by a reload by the parent frmMain.
 * EventsSorter orders rows by subitem tags, and the site menu submits chosen sites against
 * m_CurrentEvent.
 */
#region Using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Web.Services3;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Math;
using static OccultWatcher.Math.PathInterpolator;
using OccultWatcher.Planning;
using OccultWatcher.Workers;
using Shared;
using Shared.Generics;
using Shared.Notification;
using AlriLin.Core.Events;
using AlriLin.Core.Profiles;
#endregion

namespace OccultWatcher
{
	public partial class Occultations : UserControl, INotificationReceiver
	{
		/// <summary>
		/// Refreshes only the column of type 26, and only while the configured visible columns
		/// include it. Every row's Tag is assumed to hold an EventEntry.
		/// </summary>
		internal void UpdateRemainingTimeColumn()
		{
			if (OWConfig.Instance.EventsListViewColumnsVisible.IndexOf(26) > -1)
			{
				int colNb = 0;
				// colNb counts headers, so it equals the subitem index of the matching column in
				// each row.
				foreach (ColumnHeader column in lvEvents.Columns)
				{
					EventColumn ec = (EventColumn)column.Tag;
					if (ec != null && ec.ColumnType == 26)
					{
						foreach (ListViewItem item in lvEvents.Items)
						{
							EventEntry evt = item.Tag as EventEntry;
							ec.SetValue(item.SubItems[colNb], evt, evt.LimitType, m_AllServerEventsInfo);
						}
						// Stops at the first column of type 26; any later header of the same type
						// is not refreshed.
						break;
					}
					colNb++;
				}
			}
		}

		/// <summary>
		/// Returns the user's own events whose closest approach lies between the given numbers of minutes in the past
		/// </summary>
		/// <param name="upperMin">upper bound in minutes</param>
		/// <param name="lowerMin">lower bound in minutes</param>
		/// <returns>the matching events</returns>
		internal List<EventEntry> GetEventsWithRemainingType(int upperMin, int lowerMin)
		{
			List<EventEntry> lstEvt = new List<EventEntry>();
			foreach (ListViewItem item in lvEvents.Items)
			{
				EventEntry ee = item.Tag as EventEntry;

				//if this event is not my event then skip it

				if (!MyEventsCache.Instance.IsMyEvent(ee))
				{
					continue;
				}

				// Rows whose Tag has no PathDistances are skipped rather than treated as matches.
				PathDistances PD = (PathDistances)ee.Tag;
				if (PD != null)
				{
					// rz is the number of minutes since closest approach, both times in UT, and it
					// is negative for future events. Example: closest at 20:00 UT and now 20:05 UT
					// gives 5, kept for lowerMin 0 and upperMin 10 because both bounds are
					// inclusive.
					double rz = new TimeSpan(DateTime.Now.ToUniversalTime().Ticks - PD.ClosestEntry.UT.Ticks).TotalMinutes;
					if (rz >= lowerMin && rz <= upperMin)
					{
						lstEvt.Add(ee);
					}
				}
			}
			return lstEvt;
		}

		/// <summary>
		/// Hard-coded pixel positions for the two-row layout. Each descriptor label shares its Top
		/// with its value label, so every pair reads as one line. All three layout methods set the
		/// same set of controls, so switching layouts leaves nothing at a stale position.
		/// </summary>
		private void SetupTwoRowLebels()
		{
			// Magnitude pairs stack at 15-pixel steps (122, 137, 152) to the left of the
			// sky-position block.
			descrMagnDrop.Top = 122;
			descrMagnDrop.Left = 334;
			lblMagnitudeDrop.Top = 122;
			lblMagnitudeDrop.Left = 432;
			descrCombinedMagn.Top = 137;
			descrCombinedMagn.Left = 307;
			lblCombinedMagnitude.Top = 137;
			lblCombinedMagnitude.Left = 432;
			descrStarMagn.Top = 152;
			descrStarMagn.Left = 334;
			lblStarMagnitude.Top = 152;
			lblStarMagnitude.Left = 432;

			descrConstellation.Top = 67;
			descrConstellation.Left = 535;
			lblConstellation.Top = 67;
			lblConstellation.Left = 614;

			descrStarAltitude.Top = 93;
			descrStarAltitude.Left = 515;
			lblStarAltitude.Top = 93;
			lblStarAltitude.Left = 615;
			statusHorizon.Top = 92;
			statusHorizon.Left = 695;

			lblSunAltTxt.Top = 108;
			lblSunAltTxt.Left = 515;
			lblSunAltitude.Top = 108;
			lblSunAltitude.Left = 615;

			lblMoonAltLbl.Top = 124;
			lblMoonAltLbl.Left = 512;
			lblMoon.Top = 124;
			lblMoon.Left = 614;

			lblMoonDistLbl.Top = 139;
			lblMoonDistLbl.Left = 509;
			lblMoonDistance.Top = 139;
			lblMoonDistance.Left = 614;

			// Each link icon sits one pixel above its link text and about 15 pixels to its left,
			// for example 16 against 31.
			imgShowOnlineMap.Top = 172;
			imgShowOnlineMap.Left = 16;
			lnkShowOnlineMap.Top = 173;
			lnkShowOnlineMap.Left = 31;

			imgOnlineDetails.Top = 172;
			imgOnlineDetails.Left = 195;
			linkShowDetailsOnTheWeb.Top = 173;
			linkShowDetailsOnTheWeb.Left = 210;

			imgGoogleKMLFile.Top = 172;
			imgGoogleKMLFile.Left = 346;
			lnkGE.Top = 173;
			lnkGE.Left = 361;

			imgStationSort.Top = 172;
			imgStationSort.Left = 555;
			lnkStationSort.Top = 173;
			lnkStationSort.Left = 571;
		}

		/// <summary>
		/// Magnitudes move into their own column (x 517 to 642, tops 66, 84, 107). The sky-position
		/// block shifts 210 pixels right, for example constellation 535 to 745 and horizon status
		/// 695 to 905.
		/// </summary>
		private void SetupTreeRowLebels()
		{
			descrMagnDrop.Top = 107;
			descrMagnDrop.Left = 544;
			lblMagnitudeDrop.Top = 107;
			lblMagnitudeDrop.Left = 642;
			descrCombinedMagn.Top = 66;
			descrCombinedMagn.Left = 517;
			lblCombinedMagnitude.Top = 66;
			lblCombinedMagnitude.Left = 642;
			descrStarMagn.Top = 84;
			descrStarMagn.Left = 544;
			lblStarMagnitude.Top = 84;
			lblStarMagnitude.Left = 642;

			descrConstellation.Top = 67;
			descrConstellation.Left = 745;
			lblConstellation.Top = 67;
			lblConstellation.Left = 824;

			descrStarAltitude.Top = 93;
			descrStarAltitude.Left = 725;
			lblStarAltitude.Top = 93;
			lblStarAltitude.Left = 825;
			statusHorizon.Top = 92;
			statusHorizon.Left = 905;

			lblSunAltTxt.Top = 108;
			lblSunAltTxt.Left = 725;
			lblSunAltitude.Top = 108;
			lblSunAltitude.Left = 825;

			lblMoonAltLbl.Top = 124;
			lblMoonAltLbl.Left = 722;
			lblMoon.Top = 124;
			lblMoon.Left = 824;

			lblMoonDistLbl.Top = 139;
			lblMoonDistLbl.Left = 719;
			lblMoonDistance.Top = 139;
			lblMoonDistance.Left = 824;

			imgShowOnlineMap.Top = 172;
			imgShowOnlineMap.Left = 16;
			lnkShowOnlineMap.Top = 173;
			lnkShowOnlineMap.Left = 31;

			// The links spread wider than in two rows: details 195 to 215, KML 346 to 386, station
			// sort 555 to 631.
			imgOnlineDetails.Top = 172;
			imgOnlineDetails.Left = 215;
			linkShowDetailsOnTheWeb.Top = 173;
			linkShowDetailsOnTheWeb.Left = 230;

			imgGoogleKMLFile.Top = 172;
			imgGoogleKMLFile.Left = 386;
			lnkGE.Top = 173;
			lnkGE.Left = 401;

			imgStationSort.Top = 172;
			imgStationSort.Left = 615;
			lnkStationSort.Top = 173;
			lnkStationSort.Left = 631;
		}

		/// <summary>
		/// Same positions as the three-row layout, except that the moon pairs and the links differ.
		/// </summary>
		private void SetupFourRowLebels()
		{
			descrMagnDrop.Top = 107;
			descrMagnDrop.Left = 544;
			lblMagnitudeDrop.Top = 107;
			lblMagnitudeDrop.Left = 642;
			descrCombinedMagn.Top = 66;
			descrCombinedMagn.Left = 517;
			lblCombinedMagnitude.Top = 66;
			lblCombinedMagnitude.Left = 642;
			descrStarMagn.Top = 84;
			descrStarMagn.Left = 544;
			lblStarMagnitude.Top = 84;
			lblStarMagnitude.Left = 642;

			descrConstellation.Top = 67;
			descrConstellation.Left = 745;
			lblConstellation.Top = 67;
			lblConstellation.Left = 824;

			descrStarAltitude.Top = 93;
			descrStarAltitude.Left = 725;
			lblStarAltitude.Top = 93;
			lblStarAltitude.Left = 825;
			statusHorizon.Top = 92;
			statusHorizon.Left = 905;

			lblSunAltTxt.Top = 108;
			lblSunAltTxt.Left = 725;
			lblSunAltitude.Top = 108;
			lblSunAltitude.Left = 825;

			// The moon altitude and distance pairs move to a fourth column (x 909 to 1014) and
			// share tops 93 and 108 with the star and sun altitude rows.
			lblMoonAltLbl.Top = 93;
			lblMoonAltLbl.Left = 912;
			lblMoon.Top = 93;
			lblMoon.Left = 1014;

			lblMoonDistLbl.Top = 108;
			lblMoonDistLbl.Left = 909;
			lblMoonDistance.Top = 108;
			lblMoonDistance.Left = 1014;

			imgShowOnlineMap.Top = 172;
			imgShowOnlineMap.Left = 16;
			lnkShowOnlineMap.Top = 173;
			lnkShowOnlineMap.Left = 31;

			// The links spread another 20 to 60 pixels right, matching the wider layout.
			imgOnlineDetails.Top = 172;
			imgOnlineDetails.Left = 235;
			linkShowDetailsOnTheWeb.Top = 173;
			linkShowDetailsOnTheWeb.Left = 250;

			imgGoogleKMLFile.Top = 172;
			imgGoogleKMLFile.Left = 426;
			lnkGE.Top = 173;
			lnkGE.Left = 441;

			imgStationSort.Top = 172;
			imgStationSort.Left = 675;
			lnkStationSort.Top = 173;
			lnkStationSort.Left = 691;
		}

		/// <summary>
		/// Keys are queued only while exactly one row with an event is selected. The queue is not
		/// cleared when the selection changes, so a word can be typed across rows.
		/// </summary>
		private void lvEvents_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (lvEvents.SelectedItems.Count == 1)
			{
				EventEntry evt = (EventEntry)lvEvents.SelectedItems[0].Tag;
				if (evt != null)
				{
					chars.Enqueue(e.KeyChar);
					// Keeps only the last five characters. Typing "xpurge" leaves "purge" once the
					// x is dequeued.
					while (chars.Count > 5)
					{
						chars.Dequeue();
					}

					if (chars.Count == 5)
					{
						//clear the stored properties of the most reliable prediction
						if ("purge".Equals(new string(chars.ToArray()), StringComparison.InvariantCultureIgnoreCase))
						{
							// Clears every stored property of the most reliable prediction except
							// LastVersion, which is read first and written back. LastVersion must
							// be present and parse as an integer, or int.Parse throws.
							GathererEvents ge = OWProfile.ProfileEventProps(evt.MostReliablePrediction.ScriptName);

							EventProperties evtProp = ge == null ? null : ge[evt.MostReliablePrediction.EventId];
							if (evtProp != null)
							{
								int LastVersion = int.Parse(Convert.ToString(evtProp["LastVersion"]));

								evtProp.Properties.Clear();
								evtProp.Properties.Add("LastVersion", LastVersion);
								evtProp.Save();

								MessageBox.Show("The properties of " + evt.AsteroidName + " - " + evt.StarName + " have been purged.", "OccultWatcher");
							}
						}
					}

					// Tested against the same five characters as the purge branch; the two words
					// differ, so at most one branch acts per keystroke.
					if (chars.Count == 5)
					{
						//data!
						if ("data!".Equals(new string(chars.ToArray()), StringComparison.InvariantCultureIgnoreCase))
						{
							m_DataEasterEgg = true;
						}
					}
				}
			}
		}

		private void lvEvents_KeyDown(object sender, KeyEventArgs e)
		{
			//this is used to hide events from the UI. We don't delete the events
			//Just set a flag so that it doesn't get listed in the events list.
			if (e.KeyCode == Keys.Delete)
			{
				if (lvEvents.SelectedItems.Count == 1)
				{
					EventEntry evt = (EventEntry)lvEvents.SelectedItems[0].Tag;
					if (evt != null &&
						MessageBox.Show(this.ParentForm,
						  string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.msgConfirmHideEvent"), evt.AsteroidName, evt.StarName),
						  "OccultWatcher", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// The selected event and every other feed listing it are flagged together,
						// so the duplicate listings disappear at once. A feed whose profile has no
						// stored properties is left unflagged.
						List<EventEntry> lstToHide = new List<EventEntry>();
						lstToHide.AddRange(evt.OtherFeedsListingThisEvent);
						lstToHide.Add(evt);
						foreach (EventEntry otherEvent in lstToHide)
						{
							GathererEvents ge = OWProfile.ProfileEventProps(otherEvent.ScriptName);


							EventProperties evtProp = ge == null ? null : ge[otherEvent.EventId];
							if (evtProp != null)
							{
								evtProp.Properties["IgnoreUnlessUpdated"] = true;
								evtProp.Save();
							}
						}

						(this.ParentForm as frmMain).LoadEvents(1);
					}
				}
			}
			else if (e.KeyCode == Keys.Z && e.Shift && e.Control)
			{
				//this is used to reset the "Hidden" flag on all events
				//This will let them be visible again if needed.  
				MessageBox.Show(this.ParentForm,
						LanguageManagerFactory.LanguageManager.GetString("Occultations.msgResetHiddenFlag"),
						"OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Question);

				(this.ParentForm as frmMain).LoadEvents(3);
			}
		}

		private void statusHorizon_Click(object sender, EventArgs e)
		{
			// Opens the user horizon file with the shell's default handler, and only if the file
			// exists.
			if (System.IO.File.Exists(UserHorizon.USER_HORIZON_FILE_NAME))
			{
				Process.Start(UserHorizon.USER_HORIZON_FILE_NAME);
			}
		}

		private void statusHorizon_MouseHover(object sender, EventArgs e)
		{
			// The tooltip text comes from the icon's Tag. A null Tag becomes an empty string
			// through Convert.ToString.
			toolTipUserHorizon.SetToolTip(statusHorizon, Convert.ToString(statusHorizon.Tag).Trim());
		}

		/// <summary>
		/// Orders rows by the Tag stored on the sorted subitem rather than by its displayed text.
		/// Example: tags 3.5 and 7.0 compare to -1, so X sorts first, and m_Descending flips this
		/// to 1.
		/// </summary>
		public class EventsSorter : IComparer
		{
			public bool m_Descending;
			public int m_ColumnToSort;

			public int Compare(object ox, object oy)
			{
				ListViewItem itemX = (ListViewItem)ox;
				ListViewItem itemY = (ListViewItem)oy;

				// Returns 0, treating the rows as equal, when the index is out of range for either
				// row or X's tag is not IComparable.
				if (m_ColumnToSort < itemX.SubItems.Count && m_ColumnToSort >= 0)
				{
					try
					{
						//try to see if this is a number?
						if (itemX.SubItems[m_ColumnToSort].Tag is IComparable && itemX.SubItems.Count > m_ColumnToSort && itemY.SubItems.Count > m_ColumnToSort)
						{
							return (m_Descending ? -1 : 1) * (itemX.SubItems[m_ColumnToSort].Tag as IComparable).CompareTo(itemY.SubItems[m_ColumnToSort].Tag as IComparable);
						}
					}
					catch (Exception e)
					{
						Trace.WriteLine(DebugHelper.GetFullErrorDescription(e));
					}
				}

				return 0;
			}
		}

		private void miChooseFromList_Click(object sender, EventArgs e)
		{
			// Nothing is submitted if the dialog is cancelled or no event is current.
			frmIOTAUsers frm = new frmIOTAUsers();

			if (frm.ShowDialog(this) == DialogResult.OK && m_CurrentEvent != null)
			{
				// Captured once, so every selected site is submitted against the same event.
				EventEntry evt = m_CurrentEvent;

				foreach (SavedCoordinatorUsers.SavedSite ss in frm.SelectedSites)
				{
					// Each chosen site becomes a new SiteEntry carrying only its name and
					// coordinates, and is confirmed and submitted in turn.
					SiteEntry se = new SiteEntry();
					se.Name = ss.Name;
					se.Longitude = ss.Longitude;
					se.Latitude = ss.Latitude;
					ConfirmAndSubmitUserSite(se, evt, true);
				}
			}
		}
	}
}
