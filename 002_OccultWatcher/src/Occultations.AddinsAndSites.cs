/*
 * Builds and runs the right-click menus of the occultation list, and the popup and hover tooltip
 * over the path panel. RegisterAddinsAndBuildPopupMenu finalizes any previously registered addins
 * and rebuilds eventsPopUp from scratch. It also picks m_ReportingAddin and calls
 * AddOrUpdateObserveFromStationsMenuItems, which fills the two site-selection submenus.
 * miReportObs_Click uses m_CurrentEvent, m_ReportingAddin and m_CurrentEventAddinEntry to submit a
 * report through Service, run the reporting addin and queue a station refresh on the thread pool.
 * The right-click popup and the hover timer both read submittedPosCoor, which maps drawn
 * rectangles to submitted positions and their tooltip texts.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Office.Interop;

using AlriLin.Core;
using AlriLin.Core.Events;

using System.Web.Services;
using System.Web.Services.Protocols;

using Shared;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Tokens;
using System.Threading;

using OccultWatcher.Planning;
using OccultWatcher.Config;
using OccultWatcher.Addins;
using OccultWatcher.Config.Translations;
using Shared.Notification;

namespace OccultWatcher
{
	public partial class Occultations : UserControl
		, INotificationReceiver
	{
		#region user control interface

		/// <summary>
		/// Register the addins that'll handle observations reports.
		/// </summary>
		/// <param name="loadedAddins"></param>
		public void RegisterAddinsAndBuildPopupMenu(List<OccultWatcher.SDK.IOWAddin> loadedAddins)
		{
			// Each addin from an earlier registration gets FinalizeAddin before the field is
			// replaced; on the first call the field is null and nothing is finalized.
			if(m_RegisteredAddins != null)
			{
				foreach (OccultWatcher.SDK.IOWAddin addin in m_RegisteredAddins)
				{
					addin.FinalizeAddin();
				}
			}

			// The new list is stored as given and may be null, which is why the loops below check
			// it before use.
			m_RegisteredAddins = loadedAddins;

			// Clearing drops every old item together with its handlers, so each menu field below
			// is recreated on every call and the order of the Add calls is the order shown in the
			// popup.
			eventsPopUp.Items.Clear();

			this.miChooseColumns = (ToolStripMenuItem)eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miChooseColumns"));
			this.miChooseColumns.Image = Properties.Resources.columns;
			this.miChooseColumns.ImageTransparentColor = Color.White;
			this.miChooseColumns.Click += new System.EventHandler(this.miChooseColumns_Click);

			this.miChooseColumnsSep = (System.Windows.Forms.ToolStripSeparator)this.eventsPopUp.Items.Add("-");

			// Search for the report addin with the highest id in it's supported actions list.
			this.m_ReportingAddin = new KeyValuePair<OccultWatcher.SDK.IOWAddin, OccultWatcher.SDK.OWAddinAction>(null, default(OccultWatcher.SDK.OWAddinAction));
			// With a null or empty list m_ReportingAddin keeps a null Key, and miReportObs_Click
			// then skips every addin reporting step.
			if (m_RegisteredAddins != null && m_RegisteredAddins.Count > 0)
			{
				// Set only when a single-event item is added, so the separator after the addin
				// actions appears only if there is at least one.
				bool hasActions = false;
				foreach (OccultWatcher.SDK.IOWAddin addin in m_RegisteredAddins)
				{
					// Add menu items to run addin actions
					foreach (SDK.OWAddinAction action in addin.SupportedActions())
					{
						// Supports running single event
						if (action.ActionType == SDK.OWAddinActionType.SingleEvent)
						{
							// The Tag carries the addin and action pair so the shared mi_Click
							// handler can tell which action was picked.
							ToolStripItem menuItem;
							menuItem = this.eventsPopUp.Items.Add(action.Title);
							menuItem.Tag = new KeyValuePair<SDK.IOWAddin, SDK.OWAddinAction>(addin, action);
							menuItem.Image = action.Icon;
							menuItem.Click += new EventHandler(mi_Click);

							hasActions = true;
						}

						// Reporting actions get no menu item of their own; they are only
						// candidates for m_ReportingAddin.
						if (action.ActionType == SDK.OWAddinActionType.ReportObservation)
						{
							// Take as our reporting addin the addin that defines the reporting
							// action with the highest index (i.e., the most combatible one with OT)
							if (action.Id % 7 == 0)
							{
								// Only Ids that are multiples of 7 are compared. Example: actions
								// with Id 7 and then 14 are both kept in turn, and 14 wins because
								// 7 < 14; an Id of 10 is ignored. On equal Ids the first one found
								// stays, since the comparison is strict.
								if(this.m_ReportingAddin.Key == null
									|| this.m_ReportingAddin.Value.Id < action.Id)
								{
									this.m_ReportingAddin = new KeyValuePair<SDK.IOWAddin, SDK.OWAddinAction>(addin, action);
								}
							}
						}
					}
				}

				if (hasActions)
				{
					this.eventsPopUp.Items.Add("-");
				}
			}

			// The report item is added disabled, and this method never enables it.
			this.miReportObs = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miReportObs"));
			this.miReportObs.Click += new EventHandler(this.miReportObs_Click);
			this.miReportObs.Enabled = false;
			this.miReportColSep = (ToolStripSeparator)this.eventsPopUp.Items.Add("-");

			this.miEventDetails = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miEventDetails"));
			this.miEventDetails.Image = Properties.Resources.MSGBOX04;
			this.miEventDetails.ImageTransparentColor = Color.White;
			this.miEventDetails.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
			this.miExportToExcel = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miExportToExcel"));
			this.miExportToExcel.Image = Properties.Resources.MSExcel;
			this.miExportToExcel.ImageTransparentColor = Color.White;
			this.miExportToExcel.Click += new System.EventHandler(this.miExportToExcel_Click);

			// When this flag is off, the item is not added and the field is not assigned by this
			// call.
			if(OWConfig.Instance.GoogleEarthInstalled)
			{
				this.miViewInGoogleSky = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miViewInGoogleSky"));
				this.miViewInGoogleSky.Image = Properties.Resources.earth;
				this.miViewInGoogleSky.ImageTransparentColor = Color.Transparent;
				this.miViewInGoogleSky.Click += new System.EventHandler(this.miViewInGoogleSky_Click);
			}

			// populate miAnnounceMoreStations
			this.miAnnounceMoreStations = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miAnnounceMoreSites"));
			this.miAnnounceMoreStations.Image = Properties.Resources.scope;
			this.miAnnounceMoreStations.Visible = false;

			this.miAddToMyEvents = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miFollowUpEvent"));
			this.miAddToMyEvents.Image = Properties.Resources.scope;
			// This call must come after miAnnounceMoreStations and miAddToMyEvents exist, because
			// it clears and refills both drop-downs.
			this.AddOrUpdateObserveFromStationsMenuItems();

			this.miUndoFollowUpEvent = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miUndoFollowUpEvent"));
			this.miUndoFollowUpEvent.Image = Properties.Resources.Delete;
			this.miUndoFollowUpEvent.ImageTransparentColor = Color.White;
			this.miUndoFollowUpEvent.Click += new EventHandler(this.miUndoFollowUpEvent_Click);

			// Added last and hidden, so it is not shown until something else makes it visible.
			this.miCancelAllStations = (ToolStripMenuItem)this.eventsPopUp.Items.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miCancelAllStations"));
			this.miCancelAllStations.Image = Properties.Resources.Delete;
			this.miCancelAllStations.ImageTransparentColor = Color.White;
			this.miCancelAllStations.Visible = false;
			this.miCancelAllStations.Click += new EventHandler(this.miCancelAllStations_Click);

		}

		// populate miAnnounceMoreStations menu.
		internal void AddOrUpdateObserveFromStationsMenuItems()
		{
			// Both drop-downs are cleared first, so the method can be called again without
			// duplicating items; miReportObs_Click does this after an account is configured.
			this.miAddToMyEvents.DropDownItems.Clear();
			this.miAnnounceMoreStations.DropDownItems.Clear();

			// The site entries are built only when a planner password hash is stored. Without one,
			// miAnnounceMoreStations stays empty and miAddToMyEvents holds only the follow-up item
			// added at the end.
			if(!String.IsNullOrEmpty(OWConfig.Instance.PlannerPasswordHash))
			{
				SiteEntry mainStation = OWConfig.Instance.HomeSite;
				ToolStripItem tsi;

				// Every site item starts disabled. Its Tag is the SiteEntry that
				// miObserveFromSite_Click receives.
				ToolStripMenuItem mi = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.miObserveFrom"), mainStation.ToString()));
				mi.Tag = mainStation;
				mi.Enabled = false;
				mi.Click += new EventHandler(miObserveFromSite_Click);

				tsi = this.miAddToMyEvents.DropDownItems.Add("-");
				// Separators and non-site items are tagged with SiteEntry.Dummy rather than left
				// with a null Tag.
				tsi.Tag = SiteEntry.Dummy;

				ToolStripMenuItem miCoordinates = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.miTypeCoordinates"), mainStation.ToString()));
				miCoordinates.Image = Properties.Resources.LambdaFi;
				miCoordinates.ImageTransparentColor = Color.White;
				// The type-coordinates item is tagged with a new SiteEntry whose latitude and
				// longitude are NaN, and it goes to the same handler as the real sites.
				SiteEntry site = new SiteEntry();
				site.Latitude = Double.NaN;
				site.Longitude = Double.NaN;
				miCoordinates.Tag = site;
				miCoordinates.Enabled = false;
				miCoordinates.Click += new EventHandler(miObserveFromSite_Click);

				
				// Hidden and disabled. Unlike its neighbours, its text is a fixed English string
				// that does not come from the language manager.
				this.miChooseFromList = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add("Choose from List of Sites");
				this.miChooseFromList.Image = Properties.Resources.iota;
				this.miChooseFromList.ImageTransparentColor = Color.White;
				this.miChooseFromList.Visible = false;
				this.miChooseFromList.Enabled = false;
				this.miChooseFromList.Click += new EventHandler(this.miChooseFromList_Click);

				tsi = this.miAddToMyEvents.DropDownItems.Add("-");
				tsi.Tag = SiteEntry.Dummy;

				foreach (SiteEntry se in OWConfig.Instance.SavedSites)
				{
					mi = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.miObserveFrom"), se.Name));
					mi.Tag = se;
					mi.Enabled = false;
					mi.Click += new EventHandler(miObserveFromSite_Click);
				}
				// The separator after the saved sites is added only when at least one saved site
				// exists.
				if (OWConfig.Instance.SavedSites.Count > 0)
				{
					tsi = this.miAddToMyEvents.DropDownItems.Add("-");
					tsi.Tag = SiteEntry.Dummy;
				}
				this.miConfigureSavedSites = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miConfigureSavedSites"));
				this.miConfigureSavedSites.Tag = SiteEntry.Dummy;
				this.miConfigureSavedSites.Enabled = false;
				this.miConfigureSavedSites.Click += new EventHandler(miConfigureSavedSites_Click);

				tsi = this.miAddToMyEvents.DropDownItems.Add("-");
				tsi.Tag = SiteEntry.Dummy;

				this.miChooseSiteFromGM = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miChooseSiteFromGM"));
				this.miChooseSiteFromGM.Image = Properties.Resources.OnlineMap;
				this.miChooseSiteFromGM.Tag = SiteEntry.Dummy;
				this.miChooseSiteFromGM.Enabled = false;
				this.miChooseSiteFromGM.Click += new EventHandler(miChooseSiteFromGM_Click);



				// populate miAnnounceMoreStations with stations from which to observe later.
				this.miAnnounceAsLongLat2 = (ToolStripMenuItem)this.miAnnounceMoreStations.DropDownItems.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.miTypeCoordinates"), mainStation.ToString()));
				this.miAnnounceAsLongLat2.Image = Properties.Resources.LambdaFi;
				this.miAnnounceAsLongLat2.ImageTransparentColor = Color.White;
				site = new SiteEntry();
				site.Latitude = Double.NaN;
				site.Longitude = Double.NaN;
				this.miAnnounceAsLongLat2.Tag = site;
				this.miAnnounceAsLongLat2.Enabled = false;
				this.miAnnounceAsLongLat2.Click += new EventHandler(miObserveFromSite_Click);

				
				this.miChooseFromList2 = (ToolStripMenuItem)this.miAnnounceMoreStations.DropDownItems.Add("Choose from List of Sites");
				this.miChooseFromList2.Image = Properties.Resources.iota;
				this.miChooseFromList2.ImageTransparentColor = Color.White;
				this.miChooseFromList2.Visible = false;
				this.miChooseFromList2.Enabled = false;
				this.miChooseFromList2.Click += new EventHandler(this.miChooseFromList_Click);


				// With saved sites, the list is wrapped in separators on both sides; with none,
				// neither separator is added.
				if (OWConfig.Instance.SavedSites.Count > 0)
				{
					tsi = this.miAnnounceMoreStations.DropDownItems.Add("-");
					tsi.Tag = SiteEntry.Dummy;
				}

				foreach (SiteEntry se in OWConfig.Instance.SavedSites)
				{
					mi = (ToolStripMenuItem)this.miAnnounceMoreStations.DropDownItems.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.miObserveFrom"), se.Name));
					mi.Tag = se;
					mi.Enabled = false;
					mi.Click += new EventHandler(miObserveFromSite_Click);
				}
				if (OWConfig.Instance.SavedSites.Count > 0)
				{
					tsi = this.miAnnounceMoreStations.DropDownItems.Add("-");
					tsi.Tag = SiteEntry.Dummy;
				}

				this.miChooseSiteFromGM2 = (ToolStripMenuItem)this.miAnnounceMoreStations.DropDownItems.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miChooseSiteFromGM"));
				this.miChooseSiteFromGM2.Image = Properties.Resources.OnlineMap;
				this.miChooseSiteFromGM2.Tag = SiteEntry.Dummy;
				this.miChooseSiteFromGM2.Enabled = false;
				this.miChooseSiteFromGM2.Click += new EventHandler(miChooseSiteFromGM_Click);
			}

			// This item is added outside the password check, so it is always present, and it is
			// last in miAddToMyEvents.
			this.miAddEventForFollowUp = (ToolStripMenuItem)this.miAddToMyEvents.DropDownItems.Add(LanguageManagerFactory.LanguageManager.GetString("Occultations.miAddEventForFollowUp"));
			this.miAddEventForFollowUp.Image = Properties.Resources.Followup;
			this.miAddEventForFollowUp.ImageTransparentColor = Color.White;
			this.miAddEventForFollowUp.Click += new System.EventHandler(this.miFollowUpEvent_Click);
		}

		private void miReportObs_Click(object sender, EventArgs e)
		{
			// The handler does nothing when no event is selected.
			if (m_CurrentEvent == null)
			{
				return;
			}

			// Without an account name the user is offered to create one. Declining, or closing the
			// options dialog with anything but OK, ends the handler.
			if(string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName))
			{
				if (MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("Occultations.msgCreateAccount"), LanguageManagerFactory.LanguageManager.GetString("Occultations.captCreateAccount"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					frmOptions frmOptions = new frmOptions();
					frmOptions.PrepareConfigurePlannerAccount();
					if (frmOptions.ShowDialog() != DialogResult.OK)
					{
						return;
					}
					// The menus are rebuilt because configuring the account may have stored the
					// password hash that the site items depend on.
					this.AddOrUpdateObserveFromStationsMenuItems();
				}
				else
				{
					return;
				}
			}

			// The name is checked again because the options dialog can return OK without an
			// account name having been entered.
			if(string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName))
			{
				MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("Occultations.msgAccountNeeded"), "Occult Watcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			// Only events in MyEventsCache go through the server report. Other events go to the
			// else branch, which runs the reporting addin directly.
			if (MyEventsCache.Instance.IsMyEvent(m_CurrentEvent))
			{
				// The Old key type is used for the server calls in this branch.
				string eventKey = Service.GetEventKey(m_CurrentEvent, Service.EventKeyType.Old);

				Service s = new Service();

				try
				{
					// See if we are on line
					if (s.IsConnectionAvailable)
					{
						// The dialog is shown only when the event has own sites. Otherwise this
						// branch ends with no report and no refresh.
						frmReportObservation fro = new frmReportObservation(m_CurrentEvent, this.m_SubmittedPositions);
						if (fro.HasOwnSites && fro.ShowDialog() == DialogResult.OK)
						{
							// An unchanged report is not sent to the server again.
							if (fro.IsNewOrUpdatedReport)
							{
								// IndicateUsingInternet is paired with the call in the finally
								// block, so the tracker is reset even when ReportObservation
								// throws.
								InternetUsageTracker.IndicateUsingInternet(InternetUsageTracker.SubmittingReportComponentId, "Reporting observation");
								try
								{
									s.ReportObservation(eventKey, fro.ReportingSiteId, fro.ReportedStatus, fro.ReportedDuration, fro.ReportComment, true);
								}
								finally
								{
									InternetUsageTracker.IndicateStoppedUsingInternet(InternetUsageTracker.SubmittingReportComponentId);
								}
							}

							// See if we need to prepare a report from an addin
							if (this.m_CurrentEventAddinEntry != null
								&& this.m_ReportingAddin.Key != null)
							{
								// Status succeeded or partial?
								if (fro.ReportedStatus == 1
									|| fro.ReportedStatus == 4)
								{
									// Check if we even may need to report.
									if (fro.IsNewOrUpdatedReport == false
										|| MessageBox.Show(this, "Would you like to prepare your official occultation report now?", "OccultWatcher", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
									{

										// Reached when the report was unchanged (no prompt is
										// needed) or when the user agreed to the prompt. Station
										// info is set before the reported info, and then the
										// action with m_ReportingAddin's Id runs. A failure in any
										// of the three calls is traced and shown, and it does not
										// escape the handler.
										try
										{
											this.m_CurrentEventAddinEntry.SetCurrentStationInfo(this.m_SubmittedPositions);

											this.m_CurrentEventAddinEntry.SetReportedObservationInfo(fro.ReportingSiteId, fro.ReportedStatus, fro.ReportedDuration, fro.ReportComment);

											m_ReportingAddin.Key.ExecuteAction(this.m_ReportingAddin.Value.Id, this.m_CurrentEventAddinEntry, this.ParentForm, SDK.OWEventArguments.Empty);
										}
										catch (Exception ex)
										{
											Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
											MessageBox.Show(this, ex.Message, "Error running observation reporting adding", MessageBoxButtons.OK, MessageBoxIcon.Stop);
										}
									}
								}
							}

							// Clearing and re-selecting the only selected item re-triggers the
							// list's selection handling. The item is then handed to a pool thread
							// that downloads the stations.
							if (lvEvents.SelectedItems.Count == 1)
							{
								ListViewItem lvi = lvEvents.SelectedItems[0];
								lvEvents.SelectedItems.Clear();
								lvi.Selected = true;

								(lvi.Tag as EventEntry).Tag = 0 - 1; // Indicate we do not know the number of stations we tried to download
								ThreadPool.QueueUserWorkItem(new WaitCallback(this.UpdateStationsFromServerAndUpdateEvent), lvi);
							}
						}
					}
					else
					{
						// When offline, no dialog is shown; a stop message carrying the event key
						// is posted instead.
						NotificationManager.PostMessage(this, NotificationType.StopGettingReportStatusMessage, null, eventKey);
					}
				}
				catch (SoapException soapEx)
				{
					// SOAP faults are posted as a notification with the event key, while any other
					// exception goes to frmMain.ReportError.
					NotificationManager.PostMessage(this, NotificationType.ReportDownloadedReportStationsError, soapEx, eventKey);
				}
				catch (Exception ex)
				{
					frmMain.ReportError("GetStationsInfo", ex);
				}
			}
			else if (m_CurrentEventAddinEntry != null
				&& this.m_ReportingAddin.Key != null)
			{
				// This path skips the report dialog and SetReportedObservationInfo and runs the
				// reporting action with the addin entry as it is.
				try
				{
					m_ReportingAddin.Key.ExecuteAction(this.m_ReportingAddin.Value.Id, this.m_CurrentEventAddinEntry, this.ParentForm, SDK.OWEventArguments.Empty);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
					MessageBox.Show(this, ex.Message, "Error running observation reporting adding", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
		}
		#endregion

		private void pnlColorPath_MouseClick(object sender, MouseEventArgs e)
		{
			// Only a right click acts. The popup is cleared and rebuilt on every click from the
			// rectangles under the pointer.
			if (e.Button == MouseButtons.Right)
			{
				this.ownSitePopUp.Items.Clear();
				List<Planning.SubmittedPossion> SharedPossitions = new List<Planning.SubmittedPossion>();
				// Search if click inside a known avaianle rectangle
				foreach (Rectangle rc in this.submittedPosCoor.Keys)
				{
					if (rc.Contains(e.Location))
					{
						// Got it
						Dictionary<Planning.SubmittedPossion, string> sps = this.submittedPosCoor[rc];
						foreach (Planning.SubmittedPossion sp in sps.Keys)
						{
							if (sp.IsOwnPosition)
							{
								SharedPossitions.Add(sp);

								// Coordinates are compared only with saved sites flagged
								// FavoriteMobileLocation; other saved sites do not count as a
								// match.
								bool isAFavoriteMobileSite = false;

								foreach (SiteEntry se in OWConfig.Instance.SavedSites)
								{
									// check if this submitted station's coordinates match the saved site
									// don't compare names to eliminate some problems on regional configurations
									if (se.FavoriteMobileLocation
										&& se.IsTheSameSiteAs(sp.Longitude, sp.Latitude))
									{
										isAFavoriteMobileSite = true;
										break;
									}
								}

								// If not, offer to add it to saved sites for next observations
								if (!isAFavoriteMobileSite)
								{
									// Own positions that do not match a favourite get an item
									// offering to add them, with the position as its Tag.
									ToolStripMenuItem mi = (ToolStripMenuItem)this.ownSitePopUp.Items.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("GoogleMap.msgAddToFavorites"), sp.SiteName));
									mi.Tag = sp;
									mi.Click += new EventHandler(this.miAddToFavoriteMobileSites_Click);
								}
							}
						}

						// Add a menu item to own positions
						if (SharedPossitions.Count > 0)
						{
							// For each own position, a separator is added, followed by a delete
							// item tagged with that position.
							foreach (OccultWatcher.Planning.SubmittedPossion sharedPos in SharedPossitions)
							{
								this.ownSitePopUp.Items.Add("-");
								ToolStripMenuItem miDelete = (ToolStripMenuItem)this.ownSitePopUp.Items.Add(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.miDeleteOwnSite"), sharedPos.SiteName));
								miDelete.Tag = sharedPos;
								miDelete.Click += new EventHandler(this.miDeleteOwnSite_Click);
							}
						}
					}
				}

				// Show
				if (this.ownSitePopUp.Items.Count > 0)
				{
					// The popup is shown only if something was added, so a right click outside
					// every rectangle shows nothing.
					this.ownSitePopUp.Show(this.pnlColorPath, e.Location);
				}
			}
		}

		private void miDeleteOwnSite_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi == null)
			{
				return;
			}
			Planning.SubmittedPossion sp = (Planning.SubmittedPossion)(sender as ToolStripMenuItem).Tag;
			if (sp == null)
			{
				return;
			}

			// Nothing is deleted unless the user confirms in a dialog owned by ParentForm.
			if (MessageBox.Show(this.ParentForm, LanguageManagerFactory.LanguageManager.GetString("GoogleMap.msgConfirmDeleteSite"), "Occult Watcher", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				Planning.Service service = new OccultWatcher.Planning.Service();
				InternetUsageTracker.IndicateUsingInternet(InternetUsageTracker.DeletingSingleStation, "Deleting submitted station");

				string passwordHash, eventKey;

				// The stored hash is decrypted with Service.OCCULT_PLANNER_PASS before the cancel
				// call. The finally block only resets the tracker; exceptions are not caught here.
				try
				{
					// Get pass from hash
					CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash,
						Planning.Service.OCCULT_PLANNER_PASS,
						out passwordHash);

					// Cancel submitted site
					eventKey = Service.GetEventKey(m_CurrentEvent, Service.EventKeyType.Old);
					service.CancelSubmittedSite(OWConfig.Instance.PlannerAccountName, passwordHash, eventKey, sp.PositionId, true);
				}
				finally
				{
					InternetUsageTracker.IndicateStoppedUsingInternet(InternetUsageTracker.DeletingSingleStation);
				}

				int sps_Cnt;
				// See if this was our last station
				sps_Cnt = GetMyPositions();
				// The count is read after the server cancel. A value of one is taken to mean the
				// deleted position was the only one, so the event's local server info, follow-up
				// state and own stations are cleared and the cache is saved.
				if (sps_Cnt == 1)
				{
					// m_AllServerEventsInfo is keyed by the New key type, while the cancel call
					// above used the Old type.
					eventKey = Service.GetEventKey(m_CurrentEvent, Service.EventKeyType.New);
					if (this.m_AllServerEventsInfo.ContainsKey(eventKey))
						this.m_AllServerEventsInfo.Remove(eventKey); // Remove event old station information

					// This was our last station. Cancel device follow-up event.
					MyEventsCache.Instance.ResetFollowUpEvent(m_CurrentEvent);
					MyEventsCache.Instance.ClearEventOwnStations(m_CurrentEvent);

					// Save cache
					MyEventsCache.Instance.Save();
				}

				// The list is refreshed only when the single selected item is still the event that
				// was just handled.
				if (lvEvents.SelectedItems.Count == 1 &&
					lvEvents.SelectedItems[0] != null &&
					lvEvents.SelectedItems[0].Tag is EventEntry &&
					(lvEvents.SelectedItems[0].Tag as EventEntry) == m_CurrentEvent)
				{
					// Update event group (if we have no more stations, this will leave the event where it is.
					this.SetEventGroup(lvEvents.SelectedItems[0], this.m_CurrentEvent);

					// Resort to refresh list still selecting this one event.
					SortByLastSortedColumn();
					Trace.WriteLineIf(TraceSwitches.UIEvents.TraceInfo, "Sort on miDeleteOwnSite_Click()", "Sort");

					lvEvents.SelectedItems[0].EnsureVisible();
					ListViewItem lvi;
					lvi = lvEvents.SelectedItems[0];
					lvEvents.SelectedItems.Clear();
					lvi.Selected = true;

					(lvi.Tag as EventEntry).Tag = sps_Cnt;
					ThreadPool.QueueUserWorkItem(new WaitCallback(this.UpdateStationsFromServerAndUpdateEvent), lvi);
				}
			}
		}

		private void miEditOwnSite_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi == null)
			{
				return;
			}
			Planning.SubmittedPossion sp = (Planning.SubmittedPossion)(sender as ToolStripMenuItem).Tag;
		}

		/// <summary>
		/// Opens the saved-sites dialog, already filled with this position through
		/// AddFavoriteMobileLocation, as a modal dialog over ParentForm.
		/// </summary>
		private void miAddToFavoriteMobileSites_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi != null)
			{
				Planning.SubmittedPossion sp = mi.Tag as Planning.SubmittedPossion;
				if (sp != null)
				{
					frmSavedSites frmSavedSites = new frmSavedSites();
					frmSavedSites.AddFavoriteMobileLocation(sp);
					frmSavedSites.ShowDialog(this.ParentForm);
				}
			}
		}

		/// <summary>
		/// Make the tooltip show with the position's timestamp.
		/// The mouse shoould stop for at least a specified number of 
		/// millisec (by setting this to a non zero positive value)
		/// before the tooltip appears.
		/// </summary>
		private void hoverTimer_Tick(object sender, EventArgs e)
		{
			// The timer is disabled first, so each tick fires only once per hover.
			hoverTimer.Enabled = false;

			StringBuilder sb = new StringBuilder();
			bool added = false;
			int toolTipX = 0;
			int toolTipY = 0;

			// Every rectangle under lastMousePos adds its texts. Texts inside one rectangle are
			// joined by a blank line, and rectangles by a single line break. Example: positions A
			// and B in one rectangle and C in another give "A\r\n\r\nB\r\nC".
			foreach (Rectangle rc in this.submittedPosCoor.Keys)
			{
				if (rc.Contains(this.lastMousePos))
				{
					if (added)
					{
						sb.Append("\r\n");
					}

					Dictionary<Planning.SubmittedPossion, string> sps = this.submittedPosCoor[rc];
					int i = 0;
					foreach (string txt in sps.Values)
					{
						sb.Append(txt);
						if(i < sps.Values.Count - 1)
							sb.Append("\r\n\r\n");
						i++;
					}
					added = true;

					// The tooltip is placed 15 pixels to the right of the last matching rectangle;
					// earlier matches are overwritten.
					toolTipX = rc.Location.X + 15;
					toolTipY = rc.Location.Y;
				}
			}

			if (added)
			{
				toolTip.RemoveAll();
				// RemoveAll runs before Show, and the tooltip stays for 5000 milliseconds.
				toolTip.Show(sb.ToString(), this.pnlColorPath, toolTipX, toolTipY, 5000); // Does remove other tooltip
			}
			else
			{
				// When nothing is under the pointer, any visible tooltip is cleared.
				toolTip.RemoveAll();
			}
		}

		private void pnlColorPath_Click(object sender, EventArgs e)
		{
			// Any click on the panel clears the tooltip.
			toolTip.RemoveAll();
		}

	}
}
