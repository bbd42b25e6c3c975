#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Planning;
using Shared;
using Shared.Notification;

#endregion

namespace OccultWatcher.AdvancedSettings
{
	/// <summary>
	/// This user control allows a user to selected reminder settings.
	/// </summary>
	public class ucReminder : UserControl
	{
		#region Members

		/// <summary>
		/// The OccultWatcher main form.
		/// </summary>
		private frmMain m_MainForm;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// Label for the daily reminder.
		/// </summary>
		private Label lblDailyReminder;

		/// <summary>
		/// Label for the email reminder.
		/// </summary>
		private Label lvlEmailReminder;

		/// <summary>
		/// Label for the individual reminder.
		/// </summary>
		private Label lblIndividualReminder;

		/// <summary>
		/// Label for reminding at a time.
		/// </summary>
		private Label lblRemindAt;

		/// <summary>
		/// Colon between text boxes.
		/// </summary>
		private Label label1;

		/// <summary>
		/// Label for reminding the user.
		/// </summary>
		private Label lblRemindMe;

		/// <summary>
		/// Label stating the reminder time is before the event.
		/// </summary>
		private Label lblBeforeTheEvent;

		/// <summary>
		/// Label for reminding the user.
		/// </summary>
		private Label lblRemindMe2;

		/// <summary>
		/// Label stating the number of days before the event.
		/// </summary>
		private Label lblDaysBefore;

		/// <summary>
		/// Checkbox to enable daily reminder feature.
		/// </summary>
		protected internal CheckBox cbxDailyReminder;

		/// <summary>
		/// Checkbox to enable email reminder feature.
		/// </summary>
		protected internal CheckBox cbxEmailReminder;

		/// <summary>
		/// Checkbox to enable individual event reminders feature.
		/// </summary>
		protected internal CheckBox cbxIndividualReminder;

		/// <summary>
		/// Numeric text box for the number of hours.
		/// </summary>
		protected internal NumericUpDown nudDailyHr;

		/// <summary>
		/// Numeric text box for the number of minutes.
		/// </summary>
		protected internal NumericUpDown nudDailyMin;

		/// <summary>
		/// Combo box to select AM or PM.
		/// </summary>
		protected internal ComboBox cbxAMPM;

		/// <summary>
		/// Number for number of minutes, hours or days.
		/// </summary>
		protected internal NumericUpDown nudIndividualValue;

		/// <summary>
		/// Combo box to select minutes, hours or days.
		/// </summary>
		protected internal ComboBox cbxMinHrDays;

		/// <summary>
		/// Number of days before to send email reminder of upcoming events.
		/// </summary>
		protected internal NumericUpDown nudEmailDays;

		/// <summary>
		/// Radio button to indicate user receives reminders via OccultWatcher.
		/// </summary>
		private RadioButton rbOccultWatcher;

		/// <summary>
		/// Radio button to indicate user receives reminders via Microsoft Office Outlook.
		/// </summary>
		private RadioButton rbOutlook;

		/// <summary>
		/// Label of via where the user prefers to receive reminders.
		/// </summary>
		private Label lblReminder;

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ucReminder"/> class.
		/// </summary>
		public ucReminder()
			: this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ucReminder"/> class.
		/// </summary>
		/// <param name="mainForm">The main form.</param>
		public ucReminder(frmMain mainForm)
		{
			// Null when the parameterless constructor is used. It is used as the owner of message
			// boxes.
			m_MainForm = mainForm;

			InitializeComponent();

			// Set all text	for GUI objects.
			cbxDailyReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxDailyReminder");
			lblDailyReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblDailyReminder");
			lblRemindAt.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblRemindAt");
			cbxIndividualReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxIndividualReminder");
			lblIndividualReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblIndividualReminder");
			lblRemindMe.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblRemindMe");
			lblBeforeTheEvent.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblBeforeTheEvent");
			cbxEmailReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxEmailReminder");
			lvlEmailReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lvlEmailReminder");
			lblRemindMe2.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblRemindMe");
			lblDaysBefore.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblDaysBefore");
			lblReminder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.lblReminder");

			// Clear cbxMinHrDays and assign strings from the language file.
			cbxMinHrDays.Items.Clear();
			// The order must stay minutes, hours, days, because load and save rely on indexes 0, 1
			// and 2.
			cbxMinHrDays.Items.Add(LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxMinHrDays.0"));
			cbxMinHrDays.Items.Add(LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxMinHrDays.1"));
			cbxMinHrDays.Items.Add(LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxMinHrDays.2"));

			// Enable email reminders only if there is an Occult Planner account.
			cbxEmailReminder.Enabled = !String.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName);
			
			// Load the reminder settings from configuration.
			LoadReminderSettings();

			// Runs after LoadReminderSettings, so without Outlook a loaded Outlook choice gives
			// way to the in-app option.
			if (!Utils.IsOutlookInstalled())
			{
				rbOutlook.Enabled = false;
				rbOccultWatcher.Checked = true;
			}
			else
			{
				rbOutlook.Enabled = true;
			}
		}

		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Occurs when the daily reminder checkbox is changed.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The event arguments.</param>
		private void cbxDailyReminder_CheckedChanged(object sender, EventArgs e)
		{
			// The designer starts these controls disabled. Loading a checked setting raises this
			// event and enables them.
			nudDailyHr.Enabled = cbxDailyReminder.Checked;
			nudDailyMin.Enabled = cbxDailyReminder.Checked;
			cbxAMPM.Enabled = cbxDailyReminder.Checked;
		}

		/// <summary>
		/// Occurs when the individual reminder checkbox is changed.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The event arguments.</param>
		private void cbxIndividualReminder_CheckedChanged(object sender, EventArgs e)
		{
			nudIndividualValue.Enabled = cbxIndividualReminder.Checked;
			cbxMinHrDays.Enabled = cbxIndividualReminder.Checked;
		}

		/// <summary>
		/// Occurs when the email reminder checkbox is changed.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The event arguments.</param>
		private void cbxEmailReminder_CheckedChanged(object sender, EventArgs e)
		{
			// Loading can disable this again when the account holds 0 days.
			nudEmailDays.Enabled = cbxEmailReminder.Checked;
		}

		#endregion

		#region Load and Save Configuration

		/// <summary>
		/// Loads the reminder settings.
		/// </summary>
		private void LoadReminderSettings()
		{
			// RemindType holds flags: 1 is daily, 2 is individual and 4 is email.
			cbxDailyReminder.Checked = (OWConfig.Instance.RemindType & 1) != 0;
			cbxIndividualReminder.Checked = (OWConfig.Instance.RemindType & 2) != 0;

			// Get from the account settings - afraid of sync problems
			try
			{
				cbxEmailReminder.Enabled = true;
				nudEmailDays.Enabled = true;
				Service service = new Service();
				// The email lead time comes from the online account, not local config. A missing
				// key counts as 0, meaning off. A value that does not parse, or one outside
				// nudEmailDays' range of 1 to 15, throws and lands in the catch.
				int numRemindDays = (service.AccountInfo["RemindEmail"] != null) ? Int32.Parse(service.AccountInfo["RemindEmail"]) : 0;
				if (numRemindDays == 0)
				{
					cbxEmailReminder.Checked = false;
					nudEmailDays.Enabled = false;
				}
				else
				{
					nudEmailDays.Value = numRemindDays;
					cbxEmailReminder.Checked = true;
				}
			}
			catch (Exception x)
			{
				// Any failure here leaves the email controls disabled, so the account value cannot
				// be changed from this panel.
				System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(x));
				cbxEmailReminder.Enabled = false;
				nudEmailDays.Enabled = false;
			}

			if (cbxIndividualReminder.Checked)
			{
				// Set up the outlook radio button
				rbOutlook.Checked = OWConfig.Instance.OutlookReminder;
			}

			// Set the value and length of time for when to remind of individual events.
			if (OWConfig.Instance.RemindMinutesBefore % 1440 == 0)
			{
				// A whole number of days is shown in days, so 2880 minutes shows as 2 days.
				// Setting SelectedIndex afterwards runs cbxMinHrDays_SelectedIndexChanged, which
				// clamps the value into that unit's range.
				nudIndividualValue.Value = (Decimal)(OWConfig.Instance.RemindMinutesBefore / 1440);
				cbxMinHrDays.SelectedIndex = 2;
			}
			else if (OWConfig.Instance.RemindMinutesBefore % 60 == 0)
			{
				// A whole number of hours is shown in hours, so 120 minutes shows as 2 hours.
				nudIndividualValue.Value = (Decimal)(OWConfig.Instance.RemindMinutesBefore / 60);
				cbxMinHrDays.SelectedIndex = 1;
			}
			else
			{
				nudIndividualValue.Value = (Decimal)(OWConfig.Instance.RemindMinutesBefore % 60);
				cbxMinHrDays.SelectedIndex = 0;
			}

			// Determine if DateTimeFormatInfo is AM/PM or 24 hour time format.
			bool amPm = !String.IsNullOrEmpty(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator);
			// A culture with no AM designator uses 24-hour entry, and cbxAMPM stays hidden.
			if (amPm)
			{
				// Clear cbxAMPM and assign the name of the designators from date/time information.
				cbxAMPM.Items.Clear();
				cbxAMPM.Items.Add(CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator);
				cbxAMPM.Items.Add(CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator);
			}

			// Toggle the AM/PM designator text box.
			cbxAMPM.Visible = amPm;

			// Get the hour and the minute for when to remind user of daily events.
			int minutes = OWConfig.Instance.RemindDailyMinutes;
			int dMin = minutes % 60; // minutes
			int dHr = minutes / 60; // hours
			if (amPm)
			{
				// Set the combo box.
				nudDailyMin.Value = dMin;
				// Midnight shows as 12 AM, noon as 12 PM, and 810 minutes (13:30) as 1:30 PM.
				if (dHr == 0)
				{
					nudDailyHr.Value = 12;
					cbxAMPM.SelectedIndex = 0;
				}
				else if (dHr < 12)
				{
					nudDailyHr.Value = dHr;
					cbxAMPM.SelectedIndex = 0;
				}
				else if (dHr == 12)
				{
					nudDailyHr.Value = 12;
					cbxAMPM.SelectedIndex = 1;
				}
				else
				{
					nudDailyHr.Value = dHr - 12;
					cbxAMPM.SelectedIndex = 1;
				}
				// The range is narrowed after the value is set. The hour here is never above 12.
				nudDailyHr.Maximum = 12;
			}
			else
			{
				// Set the text box.
				nudDailyHr.Value = dHr;
				nudDailyHr.Maximum = 23;
				nudDailyMin.Value = dMin;
			}
		}

		/// <summary>
		/// Saves the reminder settings.
		/// </summary>
		/// <returns>
		/// True if the reminder settings are saved; otherwise false.
		/// </returns>
		internal bool SaveReminderSettings()
		{
			// Get minutes, hours or days for when to remind user of individual events.
			int ind = Convert.ToInt32(nudIndividualValue.Value);
			// Converts the chosen unit to minutes: 3 days gives 4320 and 2 hours gives 120.
			if (cbxMinHrDays.SelectedIndex == 2)
				ind *= 1440;
			if (cbxMinHrDays.SelectedIndex == 1)
				ind *= 60;

			// Turning individual reminders from Outlook to in-app asks whether to delete the
			// reminders already put into Outlook. The default button is Cancel, and Cancel returns
			// false with nothing saved. No keeps the Outlook entries.
			if (cbxIndividualReminder.Checked && OWConfig.Instance.OutlookReminder
					&& !rbOutlook.Checked)
			{
				DialogResult dr = MessageBox.Show(m_MainForm,
						LanguageManagerFactory.LanguageManager.GetString("Reminder.msgRemoveOutlook"),
						"OccultWatcher", MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
				if (dr == DialogResult.Yes)
				{
					// Makes sure the interop assembly is available before OutlookHelper is called.
					Utils.EnsureOutlookInteropAssembly();
					// Repeats until a pass reports that nothing was removed.
					while (OutlookHelper.RemoveAllEventReminders() > 0) { }
				}
				else if (dr == DialogResult.Cancel)
				{
					return false;
				}
			}
			else if (cbxIndividualReminder.Checked && !OWConfig.Instance.OutlookReminder
					&& rbOutlook.Checked)
			{
				// Turning Outlook on adds reminders for all events, using the new lead time in
				// minutes.
				OccultWatcher.Config.Reminder.AddAllOutlookReminders(ind);
			}

			// Set type of reminder - daily (1), individual (2), email (4)
			int rt = cbxDailyReminder.Checked ? 1 : 0;
			if (cbxIndividualReminder.Checked)
				rt |= 2;
			if (cbxEmailReminder.Checked)
				rt |= 4;

			// Save reminder settings in configuration.
			OWConfig.Instance.RemindMinutesBefore = ind;
			if (cbxIndividualReminder.Checked)
			{
				// Unchecking individual reminders keeps the earlier Outlook choice.
				OWConfig.Instance.OutlookReminder = rbOutlook.Checked;
			}

			// Get minutes for when to remind user of daily events.
			int dm = 0;
			if (cbxAMPM.Visible)
			{
				// 12 hour time.
				bool pm = cbxAMPM.SelectedIndex == 1;
				// Converts back to minutes after midnight: 12 AM gives 0, and 7:15 PM gives (12 +
				// 7) * 60 + 15 = 1155.
				if (nudDailyHr.Value == 12)
					dm = pm ? 12 : 0;
				else
					dm = pm ? 12 + Convert.ToInt32(nudDailyHr.Value) : Convert.ToInt32(nudDailyHr.Value);
				dm *= 60;
				dm += Convert.ToInt32(nudDailyMin.Value);
			}
			else
			{
				// 24 hour time.
				dm = Convert.ToInt32(nudDailyHr.Value) * 60 + Convert.ToInt32(nudDailyMin.Value);
			}
			OWConfig.Instance.RemindDailyMinutes = dm;

			// Read before RemindType is overwritten below. It decides whether the account must be
			// told to turn email reminders off.
			bool origEmailReminder = (OWConfig.Instance.RemindType & 4) != 0;

			try
			{
				// The account service is contacted only when email reminders are on now or were on
				// before.
				if (cbxEmailReminder.Enabled && (cbxEmailReminder.Checked || origEmailReminder))
				{
					Service service = new Service();

					if (cbxEmailReminder.Checked)
					{
						service.UpdateAccountSettings(7, 
							Convert.ToInt32(nudEmailDays.Value).ToString());
					}
					else if (origEmailReminder)
					{
						// "0" turns them off, which matches the load path treating 0 as off.
						service.UpdateAccountSettings(7, "0");
					}
				}
				
				// Only do this if we successfully updated the db
				OWConfig.Instance.RemindEmailDays = Convert.ToInt32(nudEmailDays.Value);
			}
			catch (Exception x)
			{
				frmMain.ReportError("Error updating email reminder settings", x);
				MessageBox.Show(m_MainForm, String.Format(LanguageManagerFactory.LanguageManager.GetString("Reminder.errUpdating"), x.Message), "Error");
				// Don't allow them to turn on email reminders
				rt &= 3;
				if (origEmailReminder)
					rt |= 4;
			}

			// Save reminder types in configuration.
			OWConfig.Instance.RemindType = rt;

			// Notify subscribers that reminder settings have been updated.
			NotificationManager.PostMessage(this, MSG_REMINDER_SETTINGS_UPDATED, null, null);
			// Still true after an email update failure, because the local settings above are
			// already saved.
			return true;
		}

		#endregion

		/// <summary>
		/// Occurs when the reminder selection is changed.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The event arguments.</param>
		private void cbxMinHrDays_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 is minutes, 1 is hours and 2 is days. The value is moved into the new range
			// before Minimum and Maximum change, so it never falls outside the limits in force at
			// the time it is set.
			if (cbxMinHrDays.SelectedIndex == 0)
			{
				// Set the list of valid values for minutes from 15 to 60 minutes.
				if (nudIndividualValue.Value < 15) nudIndividualValue.Value = 15;
				if (nudIndividualValue.Value > 60) nudIndividualValue.Value = 60;
				nudIndividualValue.Minimum = 15;
				nudIndividualValue.Maximum = 60;
			}
			else if (cbxMinHrDays.SelectedIndex == 1)
			{
				// Set the list of valid values for hours from 1 to 24 hours.
				if (nudIndividualValue.Value < 1) nudIndividualValue.Value = 1;
				if (nudIndividualValue.Value > 24) nudIndividualValue.Value = 24;
				nudIndividualValue.Minimum = 1;
				nudIndividualValue.Maximum = 24;
			}
			else if (cbxMinHrDays.SelectedIndex == 2)
			{
				// Set the list of valid values for days from 1 to 15 days.
				if (nudIndividualValue.Value < 1) nudIndividualValue.Value = 1;
				if (nudIndividualValue.Value > 15) nudIndividualValue.Value = 15;
				nudIndividualValue.Minimum = 1;
				nudIndividualValue.Maximum = 15;
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			lblDailyReminder = new Label();
			cbxDailyReminder = new CheckBox();
			cbxEmailReminder = new CheckBox();
			cbxIndividualReminder = new CheckBox();
			lvlEmailReminder = new Label();
			lblIndividualReminder = new Label();
			nudDailyHr = new NumericUpDown();
			lblRemindAt = new Label();
			nudDailyMin = new NumericUpDown();
			label1 = new Label();
			cbxAMPM = new ComboBox();
			lblRemindMe = new Label();
			nudIndividualValue = new NumericUpDown();
			cbxMinHrDays = new ComboBox();
			lblBeforeTheEvent = new Label();
			lblRemindMe2 = new Label();
			lblDaysBefore = new Label();
			nudEmailDays = new NumericUpDown();
			rbOccultWatcher = new RadioButton();
			rbOutlook = new RadioButton();
			lblReminder = new Label();
			((ISupportInitialize)(nudDailyHr)).BeginInit();
			((ISupportInitialize)(nudDailyMin)).BeginInit();
			((ISupportInitialize)(nudIndividualValue)).BeginInit();
			((ISupportInitialize)(nudEmailDays)).BeginInit();
			SuspendLayout();
			// 
			// lblDailyReminder
			// 
			lblDailyReminder.Location = new System.Drawing.Point(3, 24);
			lblDailyReminder.Name = "lblDailyReminder";
			lblDailyReminder.Size = new System.Drawing.Size(371, 30);
			lblDailyReminder.TabIndex = 10;
			lblDailyReminder.Text = "Remind me once a day for any My Events happening in the next 24 hours. OccultWatcher must be running at this time for the reminder to work.";
			// 
			// cbxDailyReminder
			// 
			cbxDailyReminder.AutoSize = true;
			cbxDailyReminder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
			cbxDailyReminder.Location = new System.Drawing.Point(4, 4);
			cbxDailyReminder.Name = "cbxDailyReminder";
			cbxDailyReminder.Size = new System.Drawing.Size(106, 17);
			cbxDailyReminder.TabIndex = 12;
			cbxDailyReminder.Text = "Daily reminder";
			cbxDailyReminder.UseVisualStyleBackColor = true;
			cbxDailyReminder.CheckedChanged += new EventHandler(cbxDailyReminder_CheckedChanged);
			// 
			// cbxEmailReminder
			// 
			cbxEmailReminder.AutoSize = true;
			cbxEmailReminder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
			cbxEmailReminder.Location = new System.Drawing.Point(4, 190);
			cbxEmailReminder.Name = "cbxEmailReminder";
			cbxEmailReminder.Size = new System.Drawing.Size(108, 17);
			cbxEmailReminder.TabIndex = 13;
			cbxEmailReminder.Text = "Email reminder";
			cbxEmailReminder.UseVisualStyleBackColor = true;
			cbxEmailReminder.CheckedChanged += new EventHandler(cbxEmailReminder_CheckedChanged);
			// 
			// cbxIndividualReminder
			// 
			cbxIndividualReminder.AutoSize = true;
			cbxIndividualReminder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
			cbxIndividualReminder.Location = new System.Drawing.Point(4, 94);
			cbxIndividualReminder.Name = "cbxIndividualReminder";
			cbxIndividualReminder.Size = new System.Drawing.Size(169, 17);
			cbxIndividualReminder.TabIndex = 14;
			cbxIndividualReminder.Text = "Individual event reminder";
			cbxIndividualReminder.UseVisualStyleBackColor = true;
			cbxIndividualReminder.CheckedChanged += new EventHandler(cbxIndividualReminder_CheckedChanged);
			// 
			// lvlEmailReminder
			// 
			lvlEmailReminder.Location = new System.Drawing.Point(3, 210);
			lvlEmailReminder.Name = "lvlEmailReminder";
			lvlEmailReminder.Size = new System.Drawing.Size(371, 43);
			lvlEmailReminder.TabIndex = 15;
			lvlEmailReminder.Text = "Send me an email reminder to my registered Occult Planner email address. Occult Watcher doesn't have to be running at the time for the reminder to work.";
			// 
			// lblIndividualReminder
			// 
			lblIndividualReminder.Location = new System.Drawing.Point(3, 114);
			lblIndividualReminder.Name = "lblIndividualReminder";
			lblIndividualReminder.Size = new System.Drawing.Size(371, 18);
			lblIndividualReminder.TabIndex = 16;
			lblIndividualReminder.Text = "Remind me for any event in \'My Events\' a fixed time before the event.";
			// 
			// nudDailyHr
			// 
			nudDailyHr.Enabled = false;
			nudDailyHr.Location = new System.Drawing.Point(128, 58);
			nudDailyHr.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
			nudDailyHr.Name = "nudDailyHr";
			nudDailyHr.Size = new System.Drawing.Size(39, 20);
			nudDailyHr.TabIndex = 17;
			// 
			// lblRemindAt
			// 
			lblRemindAt.Location = new System.Drawing.Point(9, 61);
			lblRemindAt.Name = "lblRemindAt";
			lblRemindAt.Size = new System.Drawing.Size(116, 16);
			lblRemindAt.TabIndex = 18;
			lblRemindAt.Text = "Remind me at";
			lblRemindAt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// nudDailyMin
			// 
			nudDailyMin.Enabled = false;
			nudDailyMin.Location = new System.Drawing.Point(183, 58);
			nudDailyMin.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
			nudDailyMin.Name = "nudDailyMin";
			nudDailyMin.Size = new System.Drawing.Size(39, 20);
			nudDailyMin.TabIndex = 19;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(170, 60);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(10, 13);
			label1.TabIndex = 20;
			label1.Text = ":";
			// 
			// cbxAMPM
			// 
			cbxAMPM.DropDownStyle = ComboBoxStyle.DropDownList;
			cbxAMPM.Enabled = false;
			cbxAMPM.FormattingEnabled = true;
			cbxAMPM.Items.AddRange(new object[] {
            "AM",
            "PM"});
			cbxAMPM.Location = new System.Drawing.Point(228, 57);
			cbxAMPM.Name = "cbxAMPM";
			cbxAMPM.Size = new System.Drawing.Size(43, 21);
			cbxAMPM.TabIndex = 21;
			// 
			// lblRemindMe
			// 
			lblRemindMe.Location = new System.Drawing.Point(3, 138);
			lblRemindMe.Name = "lblRemindMe";
			lblRemindMe.Size = new System.Drawing.Size(78, 13);
			lblRemindMe.TabIndex = 22;
			lblRemindMe.Text = "Remind me";
			lblRemindMe.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// nudIndividualValue
			// 
			nudIndividualValue.Enabled = false;
			nudIndividualValue.Location = new System.Drawing.Point(83, 135);
			nudIndividualValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			nudIndividualValue.Name = "nudIndividualValue";
			nudIndividualValue.Size = new System.Drawing.Size(39, 20);
			nudIndividualValue.TabIndex = 23;
			nudIndividualValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// cbxMinHrDays
			// 
			cbxMinHrDays.DropDownStyle = ComboBoxStyle.DropDownList;
			cbxMinHrDays.Enabled = false;
			cbxMinHrDays.FormattingEnabled = true;
			cbxMinHrDays.Items.AddRange(new object[] {
            "minutes",
            "hours",
            "days"});
			cbxMinHrDays.Location = new System.Drawing.Point(128, 135);
			cbxMinHrDays.Name = "cbxMinHrDays";
			cbxMinHrDays.Size = new System.Drawing.Size(93, 21);
			cbxMinHrDays.TabIndex = 24;
			cbxMinHrDays.SelectedIndexChanged += new EventHandler(cbxMinHrDays_SelectedIndexChanged);
			// 
			// lblBeforeTheEvent
			// 
			lblBeforeTheEvent.AutoSize = true;
			lblBeforeTheEvent.Location = new System.Drawing.Point(227, 138);
			lblBeforeTheEvent.Name = "lblBeforeTheEvent";
			lblBeforeTheEvent.Size = new System.Drawing.Size(85, 13);
			lblBeforeTheEvent.TabIndex = 25;
			lblBeforeTheEvent.Text = "before the event";
			// 
			// lblRemindMe2
			// 
			lblRemindMe2.Location = new System.Drawing.Point(3, 265);
			lblRemindMe2.Name = "lblRemindMe2";
			lblRemindMe2.Size = new System.Drawing.Size(78, 13);
			lblRemindMe2.TabIndex = 26;
			lblRemindMe2.Text = "Remind me";
			lblRemindMe2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDaysBefore
			// 
			lblDaysBefore.AutoSize = true;
			lblDaysBefore.Location = new System.Drawing.Point(128, 265);
			lblDaysBefore.Name = "lblDaysBefore";
			lblDaysBefore.Size = new System.Drawing.Size(116, 13);
			lblDaysBefore.TabIndex = 29;
			lblDaysBefore.Text = "day(s) before the event";
			// 
			// nudEmailDays
			// 
			nudEmailDays.Enabled = false;
			nudEmailDays.Location = new System.Drawing.Point(83, 262);
			nudEmailDays.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
			nudEmailDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			nudEmailDays.Name = "nudEmailDays";
			nudEmailDays.Size = new System.Drawing.Size(39, 20);
			nudEmailDays.TabIndex = 27;
			nudEmailDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// rbOccultWatcher
			// 
			rbOccultWatcher.AutoSize = true;
			rbOccultWatcher.Checked = true;
			rbOccultWatcher.Location = new System.Drawing.Point(228, 161);
			rbOccultWatcher.Name = "rbOccultWatcher";
			rbOccultWatcher.Size = new System.Drawing.Size(100, 17);
			rbOccultWatcher.TabIndex = 30;
			rbOccultWatcher.TabStop = true;
			rbOccultWatcher.Text = "Occult Watcher";
			rbOccultWatcher.UseVisualStyleBackColor = true;
			// 
			// rbOutlook
			// 
			rbOutlook.AutoSize = true;
			rbOutlook.Location = new System.Drawing.Point(83, 161);
			rbOutlook.Name = "rbOutlook";
			rbOutlook.Size = new System.Drawing.Size(139, 17);
			rbOutlook.TabIndex = 31;
			rbOutlook.Text = "Microsoft Office Outlook";
			rbOutlook.UseVisualStyleBackColor = true;
			// 
			// lblReminder
			// 
			lblReminder.Location = new System.Drawing.Point(3, 163);
			lblReminder.Name = "lblReminder";
			lblReminder.Size = new System.Drawing.Size(78, 13);
			lblReminder.TabIndex = 32;
			lblReminder.Text = "Reminder:";
			lblReminder.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// ucReminder
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(lblReminder);
			Controls.Add(rbOutlook);
			Controls.Add(rbOccultWatcher);
			Controls.Add(lblDaysBefore);
			Controls.Add(nudEmailDays);
			Controls.Add(lblRemindMe2);
			Controls.Add(lblBeforeTheEvent);
			Controls.Add(cbxMinHrDays);
			Controls.Add(nudIndividualValue);
			Controls.Add(lblRemindMe);
			Controls.Add(cbxAMPM);
			Controls.Add(label1);
			Controls.Add(nudDailyMin);
			Controls.Add(lblRemindAt);
			Controls.Add(nudDailyHr);
			Controls.Add(lblIndividualReminder);
			Controls.Add(lvlEmailReminder);
			Controls.Add(cbxIndividualReminder);
			Controls.Add(cbxEmailReminder);
			Controls.Add(cbxDailyReminder);
			Controls.Add(lblDailyReminder);
			Name = "ucReminder";
			Size = new System.Drawing.Size(444, 329);
			((ISupportInitialize)(nudDailyHr)).EndInit();
			((ISupportInitialize)(nudDailyMin)).EndInit();
			((ISupportInitialize)(nudIndividualValue)).EndInit();
			((ISupportInitialize)(nudEmailDays)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Message id posted once the settings have been saved.
		/// </summary>
		public static byte MSG_REMINDER_SETTINGS_UPDATED = 1;

		#endregion
	}
}
