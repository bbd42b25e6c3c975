/*
 * Builds the control's layout: an event list with a context menu on top, and a bottom details
 * panel that starts hidden, with control events wired to handlers.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Security.Cryptography;

using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.Services;
using System.Web.SessionState;
using Microsoft.Office.Interop.Outlook;

using Shared.Notification;

namespace OccultWatcher
{
	/// <summary>
	/// This is the main user control
	/// </summary>
	public partial class Occultations : System.Windows.Forms.UserControl, INotificationReceiver
	{
		/// <summary>
		/// Layout and image setup are suspended until all properties are set. The Fill panel is
		/// added before the Bottom panel so the bottom one is docked first and the list takes the
		/// remaining space.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Occultations));
			this.panel2 = new System.Windows.Forms.Panel();
			this.pnlDetails = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pnlEventDetails = new System.Windows.Forms.Panel();
			this.imgWeather = new System.Windows.Forms.PictureBox();
			this.lblWeather = new System.Windows.Forms.Label();
			this.statusHorizon = new System.Windows.Forms.PictureBox();
			this.lblCombinedMagnitude = new System.Windows.Forms.Label();
			this.descrCombinedMagn = new System.Windows.Forms.Label();
			this.lblErrorInTime = new System.Windows.Forms.Label();
			this.descrErrorInTime = new System.Windows.Forms.Label();
			this.lblStarMagnitude = new System.Windows.Forms.Label();
			this.descrStarMagn = new System.Windows.Forms.Label();
			this.imgStationSort = new System.Windows.Forms.PictureBox();
			this.lnkStationSort = new System.Windows.Forms.LinkLabel();
			this.lblPlannerInfo = new System.Windows.Forms.Label();
			this.imgPringBriefing = new System.Windows.Forms.PictureBox();
			this.imgCalendarEvent = new System.Windows.Forms.PictureBox();
			this.imgOnlineDetails = new System.Windows.Forms.PictureBox();
			this.imgGoogleKMLFile = new System.Windows.Forms.PictureBox();
			this.imgShowOnlineMap = new System.Windows.Forms.PictureBox();
			this.lblConstellation = new System.Windows.Forms.Label();
			this.descrConstellation = new System.Windows.Forms.Label();
			this.pnlMoonImage = new System.Windows.Forms.Panel();
			this.pbxMoonImage = new System.Windows.Forms.PictureBox();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.lblMoon = new System.Windows.Forms.Label();
			this.lblMoonAltLbl = new System.Windows.Forms.Label();
			this.printBriefing = new System.Windows.Forms.LinkLabel();
			this.lblMoonDistance = new System.Windows.Forms.Label();
			this.lblMoonDistLbl = new System.Windows.Forms.Label();
			this.pnlColorPath = new System.Windows.Forms.Panel();
			this.linkPosition = new System.Windows.Forms.Label();
			this.lblEventTime = new System.Windows.Forms.Label();
			this.descrEventTime = new System.Windows.Forms.Label();
			this.lnkShowOnlineMap = new System.Windows.Forms.LinkLabel();
			this.lnkGE = new System.Windows.Forms.LinkLabel();
			this.linkShowDetailsOnTheWeb = new System.Windows.Forms.LinkLabel();
			this.lblPosition = new System.Windows.Forms.Label();
			this.lblStarAltitude = new System.Windows.Forms.Label();
			this.lblSunAltitude = new System.Windows.Forms.Label();
			this.lblMagnitudeDrop = new System.Windows.Forms.Label();
			this.lblMaxDuration = new System.Windows.Forms.Label();
			this.descrStarAltitude = new System.Windows.Forms.Label();
			this.lblSunAltTxt = new System.Windows.Forms.Label();
			this.descrMagnDrop = new System.Windows.Forms.Label();
			this.descrMaxDuration = new System.Windows.Forms.Label();
			this.txtCaption = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lvEvents = new System.Windows.Forms.ListView();
			this.columnHeader5 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
			this.columnHeader6 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
			this.columnHeader9 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
			this.columnHeader10 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
			this.columnHeader11 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
			this.columnHeader12 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
			this.eventsPopUp = (new System.Windows.Forms.ContextMenuStrip(this.components));
			this.miChooseColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.miChooseColumnsSep = new System.Windows.Forms.ToolStripSeparator();
			this.miReportObs = new System.Windows.Forms.ToolStripMenuItem();
			this.miReportMiss = new System.Windows.Forms.ToolStripMenuItem();
			this.miReportClouded = new System.Windows.Forms.ToolStripMenuItem();
			this.miReportNoObserve = new System.Windows.Forms.ToolStripMenuItem();
			this.miReportSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.miReportPositive = new System.Windows.Forms.ToolStripMenuItem();
			this.miReportColSep = new System.Windows.Forms.ToolStripSeparator();
			this.miEventDetails = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportToExcel = new System.Windows.Forms.ToolStripMenuItem();
			this.miViewInGoogleSky = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.miAnnounceMoreStations = new System.Windows.Forms.ToolStripMenuItem();
			this.miAnnounceAsLongLat2 = new System.Windows.Forms.ToolStripMenuItem();
			this.miChooseFromList = new System.Windows.Forms.ToolStripMenuItem();
			this.miChooseSiteFromGM2 = new System.Windows.Forms.ToolStripMenuItem();
			this.miAddToMyEvents = new System.Windows.Forms.ToolStripMenuItem();
			this.miChooseSiteFromGM = new System.Windows.Forms.ToolStripMenuItem();
			this.miAddEventForFollowUp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.miConfigureSavedSites = new System.Windows.Forms.ToolStripMenuItem();
			this.miUndoFollowUpEvent = new System.Windows.Forms.ToolStripMenuItem();
			this.miCancelAllStations = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.ICSSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.moonPhases = new System.Windows.Forms.ImageList(this.components);
			this.hoverTimer = new System.Windows.Forms.Timer(this.components);
			this.contextMenuWebDetails = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolTipPosition = new System.Windows.Forms.ToolTip(this.components);
			this.ownSitePopUp = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolTipUserHorizon = new System.Windows.Forms.ToolTip(this.components);
			this.exportToCSVDialog = new System.Windows.Forms.SaveFileDialog();
			this.toolTipInstrMags = new System.Windows.Forms.ToolTip(this.components);
			this.panel3.SuspendLayout();
			this.pnlEventDetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgWeather)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusHorizon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgStationSort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgPringBriefing)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgCalendarEvent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgOnlineDetails)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgGoogleKMLFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgShowOnlineMap)).BeginInit();
			this.pnlMoonImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxMoonImage)).BeginInit();
			this.panel1.SuspendLayout();
			this.eventsPopUp.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(3, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(723, 343);
			this.panel2.TabIndex = 2;
			// 
			// pnlDetails
			// 
			this.pnlDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlDetails.Location = new System.Drawing.Point(3, 346);
			this.pnlDetails.Name = "pnlDetails";
			this.pnlDetails.Size = new System.Drawing.Size(723, 110);
			this.pnlDetails.TabIndex = 1;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.pnlEventDetails);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 350);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(747, 192);
			this.panel3.TabIndex = 4;
			// 
			// pnlEventDetails
			// 
			this.pnlEventDetails.Controls.Add(this.imgWeather);
			this.pnlEventDetails.Controls.Add(this.lblWeather);
			this.pnlEventDetails.Controls.Add(this.statusHorizon);
			this.pnlEventDetails.Controls.Add(this.lblCombinedMagnitude);
			this.pnlEventDetails.Controls.Add(this.descrCombinedMagn);
			this.pnlEventDetails.Controls.Add(this.lblErrorInTime);
			this.pnlEventDetails.Controls.Add(this.descrErrorInTime);
			this.pnlEventDetails.Controls.Add(this.lblStarMagnitude);
			this.pnlEventDetails.Controls.Add(this.descrStarMagn);
			this.pnlEventDetails.Controls.Add(this.imgStationSort);
			this.pnlEventDetails.Controls.Add(this.lnkStationSort);
			this.pnlEventDetails.Controls.Add(this.lblPlannerInfo);
			this.pnlEventDetails.Controls.Add(this.imgPringBriefing);
			this.pnlEventDetails.Controls.Add(this.imgCalendarEvent);
			this.pnlEventDetails.Controls.Add(this.imgOnlineDetails);
			this.pnlEventDetails.Controls.Add(this.imgGoogleKMLFile);
			this.pnlEventDetails.Controls.Add(this.imgShowOnlineMap);
			this.pnlEventDetails.Controls.Add(this.lblConstellation);
			this.pnlEventDetails.Controls.Add(this.descrConstellation);
			this.pnlEventDetails.Controls.Add(this.pnlMoonImage);
			this.pnlEventDetails.Controls.Add(this.linkLabel2);
			this.pnlEventDetails.Controls.Add(this.lblMoon);
			this.pnlEventDetails.Controls.Add(this.lblMoonAltLbl);
			this.pnlEventDetails.Controls.Add(this.printBriefing);
			this.pnlEventDetails.Controls.Add(this.lblMoonDistance);
			this.pnlEventDetails.Controls.Add(this.lblMoonDistLbl);
			this.pnlEventDetails.Controls.Add(this.pnlColorPath);
			this.pnlEventDetails.Controls.Add(this.linkPosition);
			this.pnlEventDetails.Controls.Add(this.lblEventTime);
			this.pnlEventDetails.Controls.Add(this.descrEventTime);
			this.pnlEventDetails.Controls.Add(this.lnkShowOnlineMap);
			this.pnlEventDetails.Controls.Add(this.lnkGE);
			this.pnlEventDetails.Controls.Add(this.linkShowDetailsOnTheWeb);
			this.pnlEventDetails.Controls.Add(this.lblPosition);
			this.pnlEventDetails.Controls.Add(this.lblStarAltitude);
			this.pnlEventDetails.Controls.Add(this.lblSunAltitude);
			this.pnlEventDetails.Controls.Add(this.lblMagnitudeDrop);
			this.pnlEventDetails.Controls.Add(this.lblMaxDuration);
			this.pnlEventDetails.Controls.Add(this.descrStarAltitude);
			this.pnlEventDetails.Controls.Add(this.lblSunAltTxt);
			this.pnlEventDetails.Controls.Add(this.descrMagnDrop);
			this.pnlEventDetails.Controls.Add(this.descrMaxDuration);
			this.pnlEventDetails.Controls.Add(this.txtCaption);
			this.pnlEventDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlEventDetails.Location = new System.Drawing.Point(0, 0);
			this.pnlEventDetails.Name = "pnlEventDetails";
			this.pnlEventDetails.Size = new System.Drawing.Size(747, 192);
			this.pnlEventDetails.TabIndex = 0;
			this.pnlEventDetails.Visible = false;
			this.pnlEventDetails.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlEventDetails_Paint);
			this.pnlEventDetails.Resize += new System.EventHandler(this.pnlEventDetails_Resize);
			// 
			// imgWeather
			// 
			this.imgWeather.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgWeather.Image = ((System.Drawing.Image)(resources.GetObject("imgWeather.Image")));
			this.imgWeather.Location = new System.Drawing.Point(16, 150);
			this.imgWeather.Name = "imgWeather";
			this.imgWeather.Size = new System.Drawing.Size(16, 16);
			this.imgWeather.TabIndex = 66;
			this.imgWeather.TabStop = false;
			// 
			// lblWeather
			// 
			this.lblWeather.AutoSize = true;
			this.lblWeather.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblWeather.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.lblWeather.Location = new System.Drawing.Point(34, 152);
			this.lblWeather.Name = "lblWeather";
			this.lblWeather.Size = new System.Drawing.Size(0, 13);
			this.lblWeather.TabIndex = 65;
			this.lblWeather.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// statusHorizon
			// 
			this.statusHorizon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.statusHorizon.Image = ((System.Drawing.Image)(resources.GetObject("statusHorizon.Image")));
			this.statusHorizon.Location = new System.Drawing.Point(695, 93);
			this.statusHorizon.Name = "statusHorizon";
			this.statusHorizon.Size = new System.Drawing.Size(22, 15);
			this.statusHorizon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.statusHorizon.TabIndex = 63;
			this.statusHorizon.TabStop = false;
			this.statusHorizon.Click += new System.EventHandler(this.statusHorizon_Click);
			this.statusHorizon.MouseHover += new System.EventHandler(this.statusHorizon_MouseHover);
			// 
			// lblCombinedMagnitude
			// 
			this.lblCombinedMagnitude.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCombinedMagnitude.Location = new System.Drawing.Point(432, 137);
			this.lblCombinedMagnitude.Name = "lblCombinedMagnitude";
			this.lblCombinedMagnitude.Size = new System.Drawing.Size(77, 13);
			this.lblCombinedMagnitude.TabIndex = 62;
			this.lblCombinedMagnitude.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// descrCombinedMagn
			// 
			this.descrCombinedMagn.ForeColor = System.Drawing.SystemColors.ControlText;
			this.descrCombinedMagn.Location = new System.Drawing.Point(307, 137);
			this.descrCombinedMagn.Name = "descrCombinedMagn";
			this.descrCombinedMagn.Size = new System.Drawing.Size(125, 13);
			this.descrCombinedMagn.TabIndex = 61;
			this.descrCombinedMagn.Text = "Combined magnitude:";
			this.descrCombinedMagn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblErrorInTime
			// 
			this.lblErrorInTime.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblErrorInTime.Location = new System.Drawing.Point(432, 84);
			this.lblErrorInTime.Name = "lblErrorInTime";
			this.lblErrorInTime.Size = new System.Drawing.Size(77, 13);
			this.lblErrorInTime.TabIndex = 60;
			this.lblErrorInTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// descrErrorInTime
			// 
			this.descrErrorInTime.Location = new System.Drawing.Point(334, 84);
			this.descrErrorInTime.Name = "descrErrorInTime";
			this.descrErrorInTime.Size = new System.Drawing.Size(98, 13);
			this.descrErrorInTime.TabIndex = 59;
			this.descrErrorInTime.Text = "Error in time:";
			this.descrErrorInTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblStarMagnitude
			// 
			this.lblStarMagnitude.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblStarMagnitude.Location = new System.Drawing.Point(432, 152);
			this.lblStarMagnitude.Name = "lblStarMagnitude";
			this.lblStarMagnitude.Size = new System.Drawing.Size(77, 13);
			this.lblStarMagnitude.TabIndex = 58;
			this.lblStarMagnitude.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// descrStarMagn
			// 
			this.descrStarMagn.ForeColor = System.Drawing.SystemColors.ControlText;
			this.descrStarMagn.Location = new System.Drawing.Point(334, 152);
			this.descrStarMagn.Name = "descrStarMagn";
			this.descrStarMagn.Size = new System.Drawing.Size(98, 13);
			this.descrStarMagn.TabIndex = 57;
			this.descrStarMagn.Text = "Star magnitude:";
			this.descrStarMagn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imgStationSort
			// 
			this.imgStationSort.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgStationSort.Image = ((System.Drawing.Image)(resources.GetObject("imgStationSort.Image")));
			this.imgStationSort.Location = new System.Drawing.Point(555, 172);
			this.imgStationSort.Name = "imgStationSort";
			this.imgStationSort.Size = new System.Drawing.Size(16, 16);
			this.imgStationSort.TabIndex = 53;
			this.imgStationSort.TabStop = false;
			this.imgStationSort.Visible = false;
			this.imgStationSort.Click += new System.EventHandler(this.imgStationSort_Click);
			// 
			// lnkStationSort
			// 
			this.lnkStationSort.AutoSize = true;
			this.lnkStationSort.Location = new System.Drawing.Point(571, 173);
			this.lnkStationSort.Name = "lnkStationSort";
			this.lnkStationSort.Size = new System.Drawing.Size(89, 13);
			this.lnkStationSort.TabIndex = 52;
			this.lnkStationSort.TabStop = true;
			this.lnkStationSort.Text = "View station sorts";
			this.lnkStationSort.Visible = false;
			this.lnkStationSort.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkStationSort_LinkClicked);
			// 
			// lblPlannerInfo
			// 
			this.lblPlannerInfo.AutoSize = true;
			this.lblPlannerInfo.ForeColor = System.Drawing.Color.DarkGreen;
			this.lblPlannerInfo.Location = new System.Drawing.Point(14, 115);
			this.lblPlannerInfo.Name = "lblPlannerInfo";
			this.lblPlannerInfo.Size = new System.Drawing.Size(322, 13);
			this.lblPlannerInfo.TabIndex = 51;
			this.lblPlannerInfo.Text = "There are currently 5 announced observing positions for this event.";
			// 
			// imgPringBriefing
			// 
			this.imgPringBriefing.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgPringBriefing.Image = ((System.Drawing.Image)(resources.GetObject("imgPringBriefing.Image")));
			this.imgPringBriefing.Location = new System.Drawing.Point(192, 66);
			this.imgPringBriefing.Name = "imgPringBriefing";
			this.imgPringBriefing.Size = new System.Drawing.Size(16, 16);
			this.imgPringBriefing.TabIndex = 50;
			this.imgPringBriefing.TabStop = false;
			this.imgPringBriefing.Visible = false;
			this.imgPringBriefing.Click += new System.EventHandler(this.imgPringBriefing_Click);
			// 
			// imgCalendarEvent
			// 
			this.imgCalendarEvent.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgCalendarEvent.Image = ((System.Drawing.Image)(resources.GetObject("imgCalendarEvent.Image")));
			this.imgCalendarEvent.Location = new System.Drawing.Point(211, 66);
			this.imgCalendarEvent.Name = "imgCalendarEvent";
			this.imgCalendarEvent.Size = new System.Drawing.Size(16, 16);
			this.imgCalendarEvent.TabIndex = 49;
			this.imgCalendarEvent.TabStop = false;
			this.imgCalendarEvent.Visible = false;
			this.imgCalendarEvent.Click += new System.EventHandler(this.imgCalendarEvent_Click);
			// 
			// imgOnlineDetails
			// 
			this.imgOnlineDetails.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgOnlineDetails.Image = ((System.Drawing.Image)(resources.GetObject("imgOnlineDetails.Image")));
			this.imgOnlineDetails.Location = new System.Drawing.Point(195, 172);
			this.imgOnlineDetails.Name = "imgOnlineDetails";
			this.imgOnlineDetails.Size = new System.Drawing.Size(16, 16);
			this.imgOnlineDetails.TabIndex = 48;
			this.imgOnlineDetails.TabStop = false;
			this.imgOnlineDetails.Click += new System.EventHandler(this.imgOnlineDetails_Click);
			// 
			// imgGoogleKMLFile
			// 
			this.imgGoogleKMLFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgGoogleKMLFile.Image = ((System.Drawing.Image)(resources.GetObject("imgGoogleKMLFile.Image")));
			this.imgGoogleKMLFile.Location = new System.Drawing.Point(346, 172);
			this.imgGoogleKMLFile.Name = "imgGoogleKMLFile";
			this.imgGoogleKMLFile.Size = new System.Drawing.Size(16, 16);
			this.imgGoogleKMLFile.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.imgGoogleKMLFile.TabIndex = 47;
			this.imgGoogleKMLFile.TabStop = false;
			this.imgGoogleKMLFile.Click += new System.EventHandler(this.imgGoogleKMLFile_Click);
			// 
			// imgShowOnlineMap
			// 
			this.imgShowOnlineMap.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgShowOnlineMap.Image = ((System.Drawing.Image)(resources.GetObject("imgShowOnlineMap.Image")));
			this.imgShowOnlineMap.Location = new System.Drawing.Point(16, 172);
			this.imgShowOnlineMap.Name = "imgShowOnlineMap";
			this.imgShowOnlineMap.Size = new System.Drawing.Size(16, 16);
			this.imgShowOnlineMap.TabIndex = 46;
			this.imgShowOnlineMap.TabStop = false;
			this.imgShowOnlineMap.Click += new System.EventHandler(this.imgShowOnlineMap_Click);
			// 
			// lblConstellation
			// 
			this.lblConstellation.AutoSize = true;
			this.lblConstellation.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblConstellation.Location = new System.Drawing.Point(614, 66);
			this.lblConstellation.Name = "lblConstellation";
			this.lblConstellation.Size = new System.Drawing.Size(0, 14);
			this.lblConstellation.TabIndex = 45;
			this.lblConstellation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// descrConstellation
			// 
			this.descrConstellation.Location = new System.Drawing.Point(535, 67);
			this.descrConstellation.Name = "descrConstellation";
			this.descrConstellation.Size = new System.Drawing.Size(74, 13);
			this.descrConstellation.TabIndex = 44;
			this.descrConstellation.Text = "Constellation:";
			this.descrConstellation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pnlMoonImage
			// 
			this.pnlMoonImage.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.pnlMoonImage.BackColor = System.Drawing.Color.Ivory;
			this.pnlMoonImage.Controls.Add(this.pbxMoonImage);
			this.pnlMoonImage.Location = new System.Drawing.Point(705, 148);
			this.pnlMoonImage.Name = "pnlMoonImage";
			this.pnlMoonImage.Padding = new System.Windows.Forms.Padding(1);
			this.pnlMoonImage.Size = new System.Drawing.Size(42, 42);
			this.pnlMoonImage.TabIndex = 43;
			// 
			// pbxMoonImage
			// 
			this.pbxMoonImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbxMoonImage.InitialImage = null;
			this.pbxMoonImage.Location = new System.Drawing.Point(1, 1);
			this.pbxMoonImage.Name = "pbxMoonImage";
			this.pbxMoonImage.Size = new System.Drawing.Size(40, 40);
			this.pbxMoonImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbxMoonImage.TabIndex = 42;
			this.pbxMoonImage.TabStop = false;
			// 
			// linkLabel2
			// 
			this.linkLabel2.AutoSize = true;
			this.linkLabel2.Location = new System.Drawing.Point(227, 67);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(148, 13);
			this.linkLabel2.TabIndex = 41;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "Save as ICAL Calendar Event";
			this.linkLabel2.Visible = false;
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SaveCalendarEvent_LinkClicked);
			// 
			// lblMoon
			// 
			this.lblMoon.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMoon.Location = new System.Drawing.Point(614, 124);
			this.lblMoon.Name = "lblMoon";
			this.lblMoon.Size = new System.Drawing.Size(132, 13);
			this.lblMoon.TabIndex = 40;
			this.lblMoon.Text = "(below horizon)";
			this.lblMoon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMoonAltLbl
			// 
			this.lblMoonAltLbl.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMoonAltLbl.Location = new System.Drawing.Point(512, 124);
			this.lblMoonAltLbl.Name = "lblMoonAltLbl";
			this.lblMoonAltLbl.Size = new System.Drawing.Size(96, 13);
			this.lblMoonAltLbl.TabIndex = 39;
			this.lblMoonAltLbl.Text = "Moon altitude:";
			this.lblMoonAltLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// printBriefing
			// 
			this.printBriefing.AutoSize = true;
			this.printBriefing.Location = new System.Drawing.Point(208, 67);
			this.printBriefing.Name = "printBriefing";
			this.printBriefing.Size = new System.Drawing.Size(103, 13);
			this.printBriefing.TabIndex = 38;
			this.printBriefing.TabStop = true;
			this.printBriefing.Text = "Observation Planner";
			this.printBriefing.Visible = false;
			this.printBriefing.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.printBriefing_LinkClicked);
			// 
			// lblMoonDistance
			// 
			this.lblMoonDistance.AutoSize = true;
			this.lblMoonDistance.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMoonDistance.Location = new System.Drawing.Point(614, 139);
			this.lblMoonDistance.Name = "lblMoonDistance";
			this.lblMoonDistance.Size = new System.Drawing.Size(0, 14);
			this.lblMoonDistance.TabIndex = 37;
			this.lblMoonDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMoonDistLbl
			// 
			this.lblMoonDistLbl.Location = new System.Drawing.Point(509, 139);
			this.lblMoonDistLbl.Name = "lblMoonDistLbl";
			this.lblMoonDistLbl.Size = new System.Drawing.Size(99, 13);
			this.lblMoonDistLbl.TabIndex = 36;
			this.lblMoonDistLbl.Text = "Moon distance:";
			this.lblMoonDistLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pnlColorPath
			// 
			this.pnlColorPath.BackColor = System.Drawing.Color.Ivory;
			this.pnlColorPath.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlColorPath.Location = new System.Drawing.Point(0, 0);
			this.pnlColorPath.Name = "pnlColorPath";
			this.pnlColorPath.Size = new System.Drawing.Size(747, 60);
			this.pnlColorPath.TabIndex = 35;
			this.pnlColorPath.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlColorPath_Paint);
			this.pnlColorPath.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlColorPath_MouseMove);
			this.pnlColorPath.Click += new System.EventHandler(this.pnlColorPath_Click);
			this.pnlColorPath.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlColorPath_MouseClick);
			this.pnlColorPath.Resize += new System.EventHandler(this.pnlColorPath_Resize);
			// 
			// linkPosition
			// 
			this.linkPosition.AutoSize = true;
			this.linkPosition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.linkPosition.ForeColor = System.Drawing.SystemColors.ControlText;
			this.linkPosition.Location = new System.Drawing.Point(14, 93);
			this.linkPosition.Name = "linkPosition";
			this.linkPosition.Size = new System.Drawing.Size(47, 13);
			this.linkPosition.TabIndex = 34;
			this.linkPosition.Text = "Position:";
			// 
			// lblEventTime
			// 
			this.lblEventTime.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblEventTime.Location = new System.Drawing.Point(432, 67);
			this.lblEventTime.Name = "lblEventTime";
			this.lblEventTime.Size = new System.Drawing.Size(98, 13);
			this.lblEventTime.TabIndex = 33;
			this.lblEventTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// descrEventTime
			// 
			this.descrEventTime.Location = new System.Drawing.Point(352, 66);
			this.descrEventTime.Name = "descrEventTime";
			this.descrEventTime.Size = new System.Drawing.Size(80, 13);
			this.descrEventTime.TabIndex = 32;
			this.descrEventTime.Text = "Event time:";
			this.descrEventTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lnkShowOnlineMap
			// 
			this.lnkShowOnlineMap.AutoSize = true;
			this.lnkShowOnlineMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lnkShowOnlineMap.Location = new System.Drawing.Point(31, 173);
			this.lnkShowOnlineMap.Name = "lnkShowOnlineMap";
			this.lnkShowOnlineMap.Size = new System.Drawing.Size(149, 13);
			this.lnkShowOnlineMap.TabIndex = 30;
			this.lnkShowOnlineMap.TabStop = true;
			this.lnkShowOnlineMap.Text = "Show online map with stations";
			this.lnkShowOnlineMap.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowOnlineMap_LinkClicked);
			// 
			// lnkGE
			// 
			this.lnkGE.AutoSize = true;
			this.lnkGE.Location = new System.Drawing.Point(361, 173);
			this.lnkGE.Name = "lnkGE";
			this.lnkGE.Size = new System.Drawing.Size(136, 13);
			this.lnkGE.TabIndex = 29;
			this.lnkGE.TabStop = true;
			this.lnkGE.Text = "Save \'Google Earth\' kml file";
			this.lnkGE.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SaveKMLFile_LinkClicked);
			// 
			// linkShowDetailsOnTheWeb
			// 
			this.linkShowDetailsOnTheWeb.AutoSize = true;
			this.linkShowDetailsOnTheWeb.Location = new System.Drawing.Point(210, 173);
			this.linkShowDetailsOnTheWeb.Name = "linkShowDetailsOnTheWeb";
			this.linkShowDetailsOnTheWeb.Size = new System.Drawing.Size(119, 13);
			this.linkShowDetailsOnTheWeb.TabIndex = 28;
			this.linkShowDetailsOnTheWeb.TabStop = true;
			this.linkShowDetailsOnTheWeb.Text = "View details on the web";
			this.linkShowDetailsOnTheWeb.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ViewDetailsOnTheWeb_LinkClicked);
			// 
			// lblPosition
			// 
			this.lblPosition.AutoSize = true;
			this.lblPosition.Location = new System.Drawing.Point(61, 93);
			this.lblPosition.Name = "lblPosition";
			this.lblPosition.Size = new System.Drawing.Size(0, 13);
			this.lblPosition.TabIndex = 27;
			// 
			// lblStarAltitude
			// 
			this.lblStarAltitude.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblStarAltitude.Location = new System.Drawing.Point(615, 93);
			this.lblStarAltitude.Name = "lblStarAltitude";
			this.lblStarAltitude.Size = new System.Drawing.Size(78, 13);
			this.lblStarAltitude.TabIndex = 25;
			this.lblStarAltitude.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSunAltitude
			// 
			this.lblSunAltitude.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSunAltitude.Location = new System.Drawing.Point(615, 108);
			this.lblSunAltitude.Name = "lblSunAltitude";
			this.lblSunAltitude.Size = new System.Drawing.Size(78, 13);
			this.lblSunAltitude.TabIndex = 24;
			this.lblSunAltitude.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMagnitudeDrop
			// 
			this.lblMagnitudeDrop.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMagnitudeDrop.Location = new System.Drawing.Point(432, 122);
			this.lblMagnitudeDrop.Name = "lblMagnitudeDrop";
			this.lblMagnitudeDrop.Size = new System.Drawing.Size(77, 13);
			this.lblMagnitudeDrop.TabIndex = 23;
			this.lblMagnitudeDrop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMaxDuration
			// 
			this.lblMaxDuration.Font = new System.Drawing.Font("Courier New", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMaxDuration.Location = new System.Drawing.Point(432, 107);
			this.lblMaxDuration.Name = "lblMaxDuration";
			this.lblMaxDuration.Size = new System.Drawing.Size(84, 13);
			this.lblMaxDuration.TabIndex = 22;
			this.lblMaxDuration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// descrStarAltitude
			// 
			this.descrStarAltitude.Location = new System.Drawing.Point(512, 93);
			this.descrStarAltitude.Name = "descrStarAltitude";
			this.descrStarAltitude.Size = new System.Drawing.Size(94, 13);
			this.descrStarAltitude.TabIndex = 20;
			this.descrStarAltitude.Text = "Star altitude:";
			this.descrStarAltitude.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblSunAltTxt
			// 
			this.lblSunAltTxt.ForeColor = System.Drawing.Color.Yellow;
			this.lblSunAltTxt.Location = new System.Drawing.Point(515, 108);
			this.lblSunAltTxt.Name = "lblSunAltTxt";
			this.lblSunAltTxt.Size = new System.Drawing.Size(94, 13);
			this.lblSunAltTxt.TabIndex = 19;
			this.lblSunAltTxt.Text = "Sun altitude:";
			this.lblSunAltTxt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// descrMagnDrop
			// 
			this.descrMagnDrop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.descrMagnDrop.Location = new System.Drawing.Point(334, 122);
			this.descrMagnDrop.Name = "descrMagnDrop";
			this.descrMagnDrop.Size = new System.Drawing.Size(98, 13);
			this.descrMagnDrop.TabIndex = 18;
			this.descrMagnDrop.Text = "Magnitude drop:";
			this.descrMagnDrop.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// descrMaxDuration
			// 
			this.descrMaxDuration.Location = new System.Drawing.Point(317, 107);
			this.descrMaxDuration.Name = "descrMaxDuration";
			this.descrMaxDuration.Size = new System.Drawing.Size(115, 13);
			this.descrMaxDuration.TabIndex = 17;
			this.descrMaxDuration.Text = "Max duration:";
			this.descrMaxDuration.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtCaption
			// 
			this.txtCaption.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtCaption.Location = new System.Drawing.Point(14, 67);
			this.txtCaption.Name = "txtCaption";
			this.txtCaption.ReadOnly = true;
			this.txtCaption.Size = new System.Drawing.Size(351, 13);
			this.txtCaption.TabIndex = 56;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lvEvents);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(747, 350);
			this.panel1.TabIndex = 5;
			// 
			// lvEvents
			// 
			this.lvEvents.AllowColumnReorder = true;
			this.lvEvents.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(245)), ((System.Byte)(255)));
			this.lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader5,
																						  this.columnHeader6,
																						  this.columnHeader9,
																						  this.columnHeader10,
																						  this.columnHeader11,
																						  this.columnHeader12});
			this.lvEvents.ContextMenuStrip = this.eventsPopUp;
			this.lvEvents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvEvents.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lvEvents.FullRowSelect = true;
			this.lvEvents.HideSelection = false;
			this.lvEvents.Location = new System.Drawing.Point(0, 0);
			this.lvEvents.MultiSelect = false;
			this.lvEvents.Name = "lvEvents";
			this.lvEvents.Size = new System.Drawing.Size(747, 350);
			this.lvEvents.SmallImageList = this.imageList;
			this.lvEvents.TabIndex = 2;
			this.lvEvents.UseCompatibleStateImageBehavior = false;
			this.lvEvents.View = System.Windows.Forms.View.Details;
			this.lvEvents.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvEvents_ColumnWidthChanged);
			this.lvEvents.SelectedIndexChanged += new System.EventHandler(this.lvEvents_SelectedIndexChanged);
			this.lvEvents.DoubleClick += new System.EventHandler(this.lvEvents_DoubleClick);
			this.lvEvents.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvEvents_ColumnClick);
			this.lvEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlColorPath_MouseMove);
			this.lvEvents.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvEvents_KeyPress);
			this.lvEvents.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.lvEvents_ColumnReordered);
			this.lvEvents.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvEvents_KeyDown);
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Asteroid";
			this.columnHeader5.Width = 189;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Event Date";
			this.columnHeader6.Width = 160;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Star Magn.";
			this.columnHeader9.Width = 82;
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Rank";
			this.columnHeader10.Width = 44;
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "Distance";
			this.columnHeader11.Width = 94;
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = "Last Updated";
			this.columnHeader12.Width = 149;
			// 
			// eventsPopUp
			// 
			this.eventsPopUp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																							 this.miChooseColumns,
																							 this.miChooseColumnsSep,
																							 this.miReportObs,
																							 this.miReportColSep,
																							 this.miEventDetails,
																							 this.miExportToExcel,
																							 this.miViewInGoogleSky,
																							 this.toolStripSeparator2,
																							 this.miAnnounceMoreStations,
																							 this.miAddToMyEvents,
																							 this.miUndoFollowUpEvent,
																							 this.miCancelAllStations});
			this.eventsPopUp.Name = "eventsPopUp";
			this.eventsPopUp.Size = new System.Drawing.Size(237, 220);
			this.eventsPopUp.Opening += new System.ComponentModel.CancelEventHandler(this.eventsPopUp_Opening);
			// 
			// miChooseColumns
			// 
            this.miChooseColumns.Image = ((System.Drawing.Image)(resources.GetObject("miChooseColumns.Image")));
			this.miChooseColumns.Name = "miChooseColumns";
			this.miChooseColumns.Size = new System.Drawing.Size(236, 22);
			this.miChooseColumns.Text = "Select Visible Columns";
			this.miChooseColumns.Visible = false;
			this.miChooseColumns.Click += new System.EventHandler(this.miChooseColumns_Click);
			// 
			// miChooseColumnsSep
			// 
			this.miChooseColumnsSep.Name = "miChooseColumnsSep";
			this.miChooseColumnsSep.Size = new System.Drawing.Size(233, 6);
			this.miChooseColumnsSep.Visible = false;
			// 
			// miReportObs
			// 
			this.miReportObs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																								 this.miReportMiss,
																								 this.miReportClouded,
																								 this.miReportNoObserve,
																								 this.miReportSeparator,
																								 this.miReportPositive});
			this.miReportObs.Name = "miReportObs";
			this.miReportObs.Size = new System.Drawing.Size(236, 22);
			this.miReportObs.Text = "Report Observation";
			// 
			// miReportMiss
			// 
			this.miReportMiss.Name = "miReportMiss";
			this.miReportMiss.Size = new System.Drawing.Size(187, 22);
			this.miReportMiss.Text = "Observed a miss";
			// 
			// miReportClouded
			// 
			this.miReportClouded.Name = "miReportClouded";
			this.miReportClouded.Size = new System.Drawing.Size(187, 22);
			this.miReportClouded.Text = "Clouded out";
			// 
			// miReportNoObserve
			// 
			this.miReportNoObserve.Name = "miReportNoObserve";
			this.miReportNoObserve.Size = new System.Drawing.Size(187, 22);
			this.miReportNoObserve.Text = "Failed to observe";
			// 
			// miReportSeparator
			// 
			this.miReportSeparator.Name = "miReportSeparator";
			this.miReportSeparator.Size = new System.Drawing.Size(184, 6);
			// 
			// miReportPositive
			// 
			this.miReportPositive.Name = "miReportPositive";
			this.miReportPositive.Size = new System.Drawing.Size(187, 22);
			this.miReportPositive.Text = "Observed occultation";
			// 
			// miReportColSep
			// 
			this.miReportColSep.Name = "miReportColSep";
			this.miReportColSep.Size = new System.Drawing.Size(233, 6);
			// 
			// miEventDetails
			// 
            this.miEventDetails.Image = ((System.Drawing.Image)(resources.GetObject("miEventDetails.Image")));
			this.miEventDetails.ImageTransparentColor = System.Drawing.Color.White;
			this.miEventDetails.Name = "miEventDetails";
			this.miEventDetails.Size = new System.Drawing.Size(236, 22);
			this.miEventDetails.Text = "Event Details";
			this.miEventDetails.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
			// 
			// miExportToExcel
			// 
            this.miExportToExcel.Image = ((System.Drawing.Image)(resources.GetObject("miExportToExcel.Image")));
			this.miExportToExcel.Name = "miExportToExcel";
			this.miExportToExcel.Size = new System.Drawing.Size(236, 22);
			this.miExportToExcel.Text = "Export All Events to Excel";
			// 
			// miViewInGoogleSky
			// 
            this.miViewInGoogleSky.Image = ((System.Drawing.Image)(resources.GetObject("miViewInGoogleSky.Image")));
			this.miViewInGoogleSky.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.miViewInGoogleSky.Name = "miViewInGoogleSky";
			this.miViewInGoogleSky.Size = new System.Drawing.Size(236, 22);
			this.miViewInGoogleSky.Text = "View Target Star in \'Google Sky\'";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(233, 6);
			// 
			// miAnnounceMoreStations
			// 
			this.miAnnounceMoreStations.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																											this.miAnnounceAsLongLat2,
																											this.miChooseFromList,
																											this.miChooseSiteFromGM2});
            this.miAnnounceMoreStations.Image = ((System.Drawing.Image)(resources.GetObject("miAnnounceMoreStations.Image")));
			this.miAnnounceMoreStations.Name = "miAnnounceMoreStations";
			this.miAnnounceMoreStations.Size = new System.Drawing.Size(236, 22);
			this.miAnnounceMoreStations.Text = "Annonce More Stations";
			// 
			// miAnnounceAsLongLat2
			// 
            this.miAnnounceAsLongLat2.Image = ((System.Drawing.Image)(resources.GetObject("miAnnounceAsLongLat2.Image")));
			this.miAnnounceAsLongLat2.ImageTransparentColor = System.Drawing.Color.White;
			this.miAnnounceAsLongLat2.Name = "miAnnounceAsLongLat2";
			this.miAnnounceAsLongLat2.Size = new System.Drawing.Size(280, 22);
			this.miAnnounceAsLongLat2.Text = "Type Site Coordinates";
			// 
			// miChooseFromList
			// 
			this.miChooseFromList.Name = "miChooseFromList";
			this.miChooseFromList.Size = new System.Drawing.Size(280, 22);
			this.miChooseFromList.Text = "Choose from List of Observers / Stations";
			this.miChooseFromList.Click += new System.EventHandler(this.miChooseFromList_Click);
			// 
			// miChooseSiteFromGM2
			// 
            this.miChooseSiteFromGM2.Image = ((System.Drawing.Image)(resources.GetObject("miChooseSiteFromGM2.Image")));
			this.miChooseSiteFromGM2.Name = "miChooseSiteFromGM2";
			this.miChooseSiteFromGM2.Size = new System.Drawing.Size(280, 22);
			this.miChooseSiteFromGM2.Text = "Choose Observing Site from GoogleMap";
			// 
			// miAddToMyEvents
			// 
			this.miAddToMyEvents.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																									  this.miChooseSiteFromGM,
																									  this.miAddEventForFollowUp,
																									  this.toolStripMenuItem1,
																									  this.miConfigureSavedSites});
			this.miAddToMyEvents.ImageTransparentColor = System.Drawing.Color.White;
			this.miAddToMyEvents.Name = "miAddToMyEvents";
			this.miAddToMyEvents.Size = new System.Drawing.Size(236, 22);
			this.miAddToMyEvents.Text = "Add to \'My Events\'";
			// 
			// miChooseSiteFromGM
			// 
            this.miChooseSiteFromGM.Image = ((System.Drawing.Image)(resources.GetObject("miChooseSiteFromGM.Image")));
			this.miChooseSiteFromGM.Name = "miChooseSiteFromGM";
			this.miChooseSiteFromGM.Size = new System.Drawing.Size(275, 22);
			this.miChooseSiteFromGM.Text = "Choose Observing Site from GoogleMap";
			// 
			// miAddEventForFollowUp
			// 
            this.miAddEventForFollowUp.Image = ((System.Drawing.Image)(resources.GetObject("miAddEventForFollowUp.Image")));
			this.miAddEventForFollowUp.ImageTransparentColor = System.Drawing.Color.White;
			this.miAddEventForFollowUp.Name = "miAddEventForFollowUp";
			this.miAddEventForFollowUp.Size = new System.Drawing.Size(275, 22);
			this.miAddEventForFollowUp.Text = "Add Event for Follow Up";
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(272, 6);
			// 
			// miConfigureSavedSites
			// 
			this.miConfigureSavedSites.ImageTransparentColor = System.Drawing.Color.White;
			this.miConfigureSavedSites.Name = "miConfigureSavedSites";
			this.miConfigureSavedSites.Size = new System.Drawing.Size(275, 22);
			this.miConfigureSavedSites.Text = "Configure Saved Sites";
			// 
			// miUndoFollowUpEvent
			// 
            this.miUndoFollowUpEvent.Image = ((System.Drawing.Image)(resources.GetObject("miUndoFollowUpEvent.Image")));
			this.miUndoFollowUpEvent.ImageTransparentColor = System.Drawing.Color.White;
			this.miUndoFollowUpEvent.Name = "miUndoFollowUpEvent";
			this.miUndoFollowUpEvent.Size = new System.Drawing.Size(236, 22);
			this.miUndoFollowUpEvent.Text = "Remove from \'My Events\'";
			// 
			// miCancelAllStations
			// 
            this.miCancelAllStations.Image = ((System.Drawing.Image)(resources.GetObject("miCancelAllStations.Image")));
			this.miCancelAllStations.Name = "miCancelAllStations";
			this.miCancelAllStations.Size = new System.Drawing.Size(236, 22);
			this.miCancelAllStations.Text = "Cancel All Stations";
			// 
			// imageList
			// 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "blue3.bmp");
			this.imageList.Images.SetKeyName(1, "red3.bmp");
			this.imageList.Images.SetKeyName(2, "yellow3.bmp");
			this.imageList.Images.SetKeyName(3, "none3.bmp");
			this.imageList.Images.SetKeyName(4, "exclamation3.bmp");
			this.imageList.Images.SetKeyName(5, "exclamation3_green.bmp");
			this.imageList.Images.SetKeyName(6, "double_asteroid.bmp");
			this.imageList.Images.SetKeyName(7, "must_travel.bmp");
			this.imageList.Images.SetKeyName(8, "satelites.bmp");
			this.imageList.Images.SetKeyName(9, "blue4.bmp");
			this.imageList.Images.SetKeyName(10, "red4.bmp");
			this.imageList.Images.SetKeyName(11, "yellow4.bmp");
			this.imageList.Images.SetKeyName(12, "none3.bmp");
			this.imageList.Images.SetKeyName(13, "exclamation3.bmp");
			this.imageList.Images.SetKeyName(14, "exclamation3_green.bmp");
			this.imageList.Images.SetKeyName(15, "double_asteroid.bmp");
			this.imageList.Images.SetKeyName(16, "must_travel.bmp");
			this.imageList.Images.SetKeyName(17, "satelites.bmp");
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "kml";
			this.saveFileDialog.Filter = "Google Earth (*.kml)|*.kml";
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 15000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			// 
			// ICSSaveFileDialog
			// 
			this.ICSSaveFileDialog.DefaultExt = "ics";
			this.ICSSaveFileDialog.Filter = "iCalendar File|*.ics";
			// 
			// moonPhases
			// 
            this.moonPhases.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("moonPhases.ImageStream")));
			this.moonPhases.TransparentColor = System.Drawing.Color.Transparent;
			this.moonPhases.Images.SetKeyName(0, "53.gif");
			this.moonPhases.Images.SetKeyName(1, "n_p2.gif");
			this.moonPhases.Images.SetKeyName(2, "21.gif");
			this.moonPhases.Images.SetKeyName(3, "22.gif");
			this.moonPhases.Images.SetKeyName(4, "23.gif");
			this.moonPhases.Images.SetKeyName(5, "24.gif");
			this.moonPhases.Images.SetKeyName(6, "25.gif");
			this.moonPhases.Images.SetKeyName(7, "26.gif");
			this.moonPhases.Images.SetKeyName(8, "27.gif");
			this.moonPhases.Images.SetKeyName(9, "28.1.gif");
			this.moonPhases.Images.SetKeyName(10, "30.2.gif");
			this.moonPhases.Images.SetKeyName(11, "45.2.gif");
			this.moonPhases.Images.SetKeyName(12, "46.1.gif");
			this.moonPhases.Images.SetKeyName(13, "46.2.gif");
			this.moonPhases.Images.SetKeyName(14, "47.gif");
			this.moonPhases.Images.SetKeyName(15, "48.2.gif");
			this.moonPhases.Images.SetKeyName(16, "49.gif");
			this.moonPhases.Images.SetKeyName(17, "50.1.gif");
			this.moonPhases.Images.SetKeyName(18, "50.2.gif");
			this.moonPhases.Images.SetKeyName(19, "51.gif");
			// 
			// hoverTimer
			// 
			this.hoverTimer.Interval = 300;
			this.hoverTimer.Tick += new System.EventHandler(this.hoverTimer_Tick);
			// 
			// contextMenuWebDetails
			// 
			this.contextMenuWebDetails.Name = "contextMenuWebDetails";
			this.contextMenuWebDetails.Size = new System.Drawing.Size(61, 4);
			// 
			// ownSitePopUp
			// 
			this.ownSitePopUp.Name = "ownSitePopUp";
			this.ownSitePopUp.Size = new System.Drawing.Size(61, 4);
			// 
			// exportToCSVDialog
			// 
			this.exportToCSVDialog.DefaultExt = "csv";
			this.exportToCSVDialog.Filter = "Coma Separated Values File|*.csv";
			// 
			// Occultations
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel3);
			this.Name = "Occultations";
			this.Size = new System.Drawing.Size(747, 542);
			this.Load += new System.EventHandler(this.Occultations_Load);
			this.panel3.ResumeLayout(false);
			this.pnlEventDetails.ResumeLayout(false);
			this.pnlEventDetails.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgWeather)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusHorizon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgStationSort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgPringBriefing)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgCalendarEvent)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgOnlineDetails)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgGoogleKMLFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgShowOnlineMap)).EndInit();
			this.pnlMoonImage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxMoonImage)).EndInit();
			this.panel1.ResumeLayout(false);
			this.eventsPopUp.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
