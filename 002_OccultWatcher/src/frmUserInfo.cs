/*
 * Shows a dialog that creates or updates an online planner account, or deletes it, using the
 * stored configuration and the service's AccountInfo to fill the fields. When the action button is
 * pressed, the input is checked first. The dialog then calls the Service and writes the new
 * account name, encrypted password and display name back to OWConfig. The constructor fixes create
 * versus update behaviour and the starting tab, and tabControl_SelectedIndexChanged records each
 * visited tab in m_ReviewedTabs, which btnAccountAction_Click checks before a create or upgrade
 * submit. The dialog closes with DialogResult.OK only after a submit that raised no SoapException.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using OccultWatcher.Planning;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using Shared;

namespace OccultWatcher
{
	/// <summary>
	/// Modal account form: btnCancel carries DialogResult.Cancel, and only btnAccountAction_Click
	/// sets DialogResult.OK.
	/// </summary>
	internal class frmUserInfo : Form
	{
		// What mode should we open the form in
		internal enum UserInfoMode : int
		{ 
			/// <summary>
			/// Default mode: the Account tab opens first and preferences keep the values read from
			/// the service, except when creating.
			/// </summary>
			Normal = 0,

			// Called when upgrading from a V2 account
			UpgradeAccount = 1,
		}

		/// <summary>
		/// Reassigned to a new Service after fresh credentials are saved, so UpdateExtraSettings
		/// and later calls run on that new instance.
		/// </summary>
		private Service m_PlannerService;
		/// <summary>
		/// True makes the email box editable, hides the delete and change-email buttons, applies
		/// default preferences and requires every tab to be reviewed before submitting.
		/// </summary>
		private bool m_Create;
		
		/* Defines the mode we will run in. The main difference is
		 * that some fields will be defaulted to enabled for UpgradeAccount and
		 * the personal tab is opened first
		 */
		private UserInfoMode m_UserMode;

		/* Used to force the user to review each tab before allowing
		 * Bit 0 -> Tab 0 (Account)
		 * Bit 1 -> Tab 1 (Personal)
		 * Bit 2 -> Tab 2 (Preferences)
		 */
		uint m_ReviewedTabs;

		/// <summary>
		/// Owns errorProvider and is disposed in Dispose.
		/// </summary>
		private IContainer components;
		private Panel panel1;
		private Button btnAccountAction;
		private Button btnCancel;
		private Panel pnlFill;
		private TabControl tabControl;
		private TabPage pageAccount;
		private Panel pnlRepeatPassword;
		private Label lblRepeatPassword;
		private TextBox tbxRepeatPassword;
		private CheckBox cbxClearPassword;
		private Label lblPassword;
		private TextBox tbxPassword;
		private Label lblEmailDescr;
		private TextBox tbxEmail;
		private Label lblEmail;
		private TabPage pagePreferences;
		private Label lblPublicEmail;
		protected internal CheckBox cbxPublicEmail;
		private Label lblNotify;
		private CheckBox cbxNotify;
		private TabPage pagePersonal;
		private Label lblNameDescr;
		private Label lblAffiliationDescr;
		private TextBox tbxCity;
		private TextBox tbxCountry;
		private TextBox tbxAffiliation;
		private TextBox tbxObserverName;
		private Label lblCity;
		private Label lblCountry;
		private Label lblAffiliation;
		private Label lblName;
		private ErrorProvider errorProvider;
		private GroupBox gbxPassword;
		private CheckBox cbxResetPassword;
		protected internal CheckBox cbHighestPrivacy;
		private Label lblHighestPrivacy;
		private Button btnDelete;
		private Button btnChangeEmail;

		internal frmUserInfo(Service plannerService, bool createMode)
			: this(plannerService, createMode, UserInfoMode.Normal)
		{
		}

		/// <summary>
		/// InitializeComponent must run first, because every control is null until then and the
		/// event handlers are wired there. Values read from the service are loaded before the
		/// create and upgrade defaults, so those defaults overwrite them.
		/// </summary>
		internal frmUserInfo(Service plannerService, bool createMode, UserInfoMode mode)
		{
			InitializeComponent();

			LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

			m_PlannerService = plannerService;
			m_Create = createMode;
			m_UserMode = mode;

			Text = LanguageManagerFactory.LanguageManager.GetString("AccountOptionsForm.Title");
			btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("CANCEL");

			lblEmail.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblEmail");
			lblPassword.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblPassword");
			lblRepeatPassword.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblRepeatPassword");
			lblEmailDescr.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblEmailDescr");
			cbxClearPassword.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.cbxClearPassword");
			
			pageAccount.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.pageAccount");
			pagePersonal.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.pagePersonal");
			pagePreferences.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.pagePreferences");
			
			if (createMode)
			{
				btnAccountAction.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.btnCreateAccount");
			}
			else
			{
				btnAccountAction.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.btnUpdateAccount");
			}
			
			lblName.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblName");
			lblNameDescr.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblNameDescr");
			lblAffiliation.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblAffiliation");
			lblAffiliationDescr.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblAffiliationDescr");
			lblCountry.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblCountry");
			lblCity.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblCity");
			cbxPublicEmail.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.cbxPublicEmail");
			lblPublicEmail.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblPublicEmail");
			cbxNotify.Text = LanguageManagerFactory.LanguageManager.GetString("AccountOptionsForm.cbxNotify2");
			lblNotify.Text = LanguageManagerFactory.LanguageManager.GetString("AccountOptionsForm.lblNotify2");
			cbHighestPrivacy.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.cbHighestPrivacy");
			lblHighestPrivacy.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblHighestPrivacy");
			cbxResetPassword.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.cbxResetPassword");
			btnDelete.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.btnDelete");
            btnChangeEmail.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.btnChangeEmail");
			
			tbxEmail.Text = OWConfig.Instance.PlannerAccountName;
			
			string password;
			// The decrypted password goes into both boxes, so the repeat-password check passes
			// unless the user edits one of them.
			CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out password);
			
			tbxPassword.Text = password;
			tbxRepeatPassword.Text = password;
			
			// AccountInfo holds string flags: only the exact value "1" checks a box, and any other
			// value leaves it unchecked.
			cbxNotify.Checked = "1".Equals(m_PlannerService.AccountInfo["Notify"]);
			cbxPublicEmail.Checked = "1".Equals(m_PlannerService.AccountInfo["PublicEmail"]);

			cbHighestPrivacy.Checked = "1".Equals(m_PlannerService.AccountInfo["Extra"]);

			tbxObserverName.Text = m_PlannerService.AccountInfo["ObserverName"];
			tbxCountry.Text = m_PlannerService.AccountInfo["Country"];
			tbxCity.Text = m_PlannerService.AccountInfo["City"];
			tbxAffiliation.Text = m_PlannerService.AccountInfo["Affiliation"];
			
			// In update mode the email stays read-only until btnChangeEmail_Click enables it.
			tbxEmail.Enabled = m_Create;

			btnDelete.Visible = !m_Create;
            btnChangeEmail.Visible = !m_Create;

            if(!tbxEmail.Enabled)
			{
				// Keeps the normal white background so the disabled address still reads as a
				// field.
				tbxEmail.BackColor = SystemColors.Window;

				cbxResetPassword.Visible = true;
				// The password group stays disabled until the user ticks cbxResetPassword, whose
				// handler enables it.
				gbxPassword.Enabled = false;
				cbxResetPassword.Enabled = true;
			}
			else
			{
				// Hide the reset password CB
				cbxResetPassword.Visible = false;
				// Creating an account always needs a password, so the group is enabled and the
				// password checks in btnAccountAction_Click always run.
				gbxPassword.Enabled = true;
				
				// Apply the default settings when we're creating an account
				cbxNotify.Checked = true;
				cbxPublicEmail.Checked = true;
				cbHighestPrivacy.Checked = false;
			}

			// Bit 0 is set because the Account tab is shown when the form opens.
			m_ReviewedTabs = 0x01;

			if(m_UserMode == UserInfoMode.UpgradeAccount)
			{
				cbxNotify.Checked = true;
				cbxPublicEmail.Checked = true;
				cbHighestPrivacy.Checked = false;

				// Setting SelectedIndex also fires tabControl_SelectedIndexChanged, which sets bit
				// 1 as well; the next line sets bits 0 and 1 explicitly to the same result 0x03.
				tabControl.SelectedIndex = 1;
				m_ReviewedTabs = 0x02 | 0x01;
			}
		}

		/// <summary>
		/// Checks run in the order email, observer name, password, then tab review. Each failure
		/// selects the tab holding the problem and returns without calling the service. After that,
		/// the create or update branch talks to the service, and only success closes the form.
		/// </summary>
		private void btnAccountAction_Click(object sender, EventArgs e)
		{
			bool settingsChanged = false;
			
			if(string.IsNullOrEmpty(tbxEmail.Text))
			{
				errorProvider.SetError(tbxEmail, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errNoEmail"));
				tabControl.SelectedIndex = 0;
				tbxEmail.Focus();
				return;
			}
			
			errorProvider.SetError(tbxEmail, null);
			
			if(string.IsNullOrEmpty(tbxObserverName.Text))
			{
				errorProvider.SetError(tbxObserverName, LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.errNoObserverName"));
				tabControl.SelectedIndex = 1;
				tbxObserverName.Focus();
				return;
			}
			
			// Splits on single spaces: a name with no space gives one chunk and triggers the
			// confirmation, "first last" gives two, and a trailing space as in "first " also gives
			// two because the second chunk is empty.
			string[] chunks = tbxObserverName.Text.Split(new char[]{' '});
			
			if(chunks.Length == 1)
			{
				// There is no last name - confirm this is ok
				if(MessageBox.Show(this, string.Format(LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.msgConfirmInvalidName"), tbxObserverName.Text), "OccultWatcher", 
				                   MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
				{
					tabControl.SelectedIndex = 1;
					tbxObserverName.Focus();
					return;
				}
			}
			
			errorProvider.SetError(tbxObserverName, null);
			
			// Enabled always in create mode. In update mode it is enabled only while
			// cbxResetPassword is checked.
			if(gbxPassword.Enabled)
			{
				if(string.IsNullOrEmpty(tbxPassword.Text))
				{
					errorProvider.SetError(tbxPassword, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errBlankPass"));
					tabControl.SelectedIndex = 0;
					tbxPassword.Focus();
					return;
				}
				
				errorProvider.SetError(tbxPassword, null);
				
				// When the password is shown in clear text, the repeat panel is hidden, so the
				// match check is skipped.
				if(!cbxClearPassword.Checked && !tbxPassword.Text.Equals(tbxRepeatPassword.Text))
				{
					errorProvider.SetError(tbxPassword, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errPassNotMatch"));
					tabControl.SelectedIndex = 0;
					tbxPassword.Focus();
					return;
				}
				
				errorProvider.SetError(tbxPassword, null);
			}
			
			// All tabs must be reviewed before submitting
			if(m_Create || m_UserMode == UserInfoMode.UpgradeAccount)
			{
				// 0x07 means all three tab bits are set. For example, visiting only tabs 0 and 2
				// gives 0x05: bit 1 is clear, so the user is sent to tab 1. Selecting that tab
				// sets the bit through the handler, so the next press checks the remaining bits.
				if(0x07 != m_ReviewedTabs)
				{
					MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.msgReviewAllTabs"), "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					
					// Check each bit
					if(0==(m_ReviewedTabs&0x01))
					{
						tabControl.SelectedIndex = 0;
						return;
					}
					
					if(0==(m_ReviewedTabs & 0x02))
					{
						tabControl.SelectedIndex = 1;
						return;
					}
					
					if(0==(m_ReviewedTabs & 0x04))
					{
						tabControl.SelectedIndex = 2;
					}

					return;
				}
			}
			
			
			
			if(m_Create)
			{
                // Chooses between the "created" and "updated" success messages once the call
                // returns.
                bool bCreated = false;

				try
				{
					Cursor = Cursors.WaitCursor;
					
					string oldPassword;
					// The previously stored password is passed as the old password alongside the
					// new one.
					CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out oldPassword);
					
					bCreated = m_PlannerService.AddOrUpdateUserAccount(tbxEmail.Text, tbxObserverName.Text, oldPassword, tbxPassword.Text, true);

					// The new credentials are written to the configuration before a new Service is
					// created.
					OWConfig.Instance.PlannerAccountName = tbxEmail.Text;

					string passwordHash;
					CryptoHelper.EncryptSymetric(tbxPassword.Text, Service.OCCULT_PLANNER_PASS, out passwordHash);

					OWConfig.Instance.PlannerPasswordHash = passwordHash;
					OWConfig.Instance.PlannerDisplayName = tbxObserverName.Text;
					OWConfig.Instance.SavePlanner();
					
					// Update information
					m_PlannerService = new Service();

					// Sends the preferences and personal fields only after the account call has
					// returned without throwing.
					UpdateExtraSettings();
					// Reached only without a SoapException, so a fault leaves the dialog open for
					// correction.
					settingsChanged = true;
				}
				catch(SoapException ex)
				{
	                // Shows the inner text of the fault's Detail element as the error message.
	                MessageBox.Show(this, ex.Detail.InnerText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
				
				if(settingsChanged)
				{
					if(bCreated)
					{
						MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.msgAccCreatedOk"), "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.msgAccUpdatedOk"), "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
			}
			else
			{
				try
				{
					Cursor = Cursors.WaitCursor;
					
					// Update the email address
					if(tbxEmail.Enabled && !tbxEmail.Text.Equals(tbxEmail.Tag))
					{
						// Changed it
						// This is a bit dicey if it fails. We may want to roll-back the new information if so
						string pass;
						// Tag holds the old address stored by btnChangeEmail_Click, and the
						// current password is decrypted to authorize the change.
						CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out pass);

						bool success = m_PlannerService.ChangeAccountEmail((string)tbxEmail.Tag, tbxEmail.Text, pass, true);
						if(!success)
						{
							// Oops that email is already used
							MessageBox.Show(this, "User with this email address already exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							// Returning here leaves the dialog open; the finally block still
							// restores the cursor.
							return;
						}
						
						OWConfig.Instance.PlannerAccountName = tbxEmail.Text;
						OWConfig.Instance.Save();
						// Clears the static cached account info.
						Service.s_LastAccountInfo = null;
					}

					if(gbxPassword.Enabled && cbxResetPassword.Checked)
					{
						// Now update the password hash if we need it
						string oldPassword;
						CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out oldPassword);
						bool success = m_PlannerService.AddOrUpdateUserAccount(tbxEmail.Text, tbxObserverName.Text, oldPassword, tbxPassword.Text, true);
						
						if(!success)
						{
							string passwordHash;
							CryptoHelper.EncryptSymetric(tbxPassword.Text, Service.OCCULT_PLANNER_PASS, out passwordHash);

							OWConfig.Instance.PlannerPasswordHash = passwordHash;
							OWConfig.Instance.PlannerDisplayName = tbxObserverName.Text;
							OWConfig.Instance.SavePlanner();

							// Update information
							m_PlannerService = new Service();
						}
					}
					
					// The extra settings are sent in update mode whether or not the email or
					// password changed.
					UpdateExtraSettings();
					settingsChanged = true;
				}
				catch(SoapException ex)
				{
	                MessageBox.Show(this, ex.Detail.InnerText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
					
				if(settingsChanged)
				{
					MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.msgAccUpdatedOk"), "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			
			// Closes only when the create or update branch finished without a SoapException.
			if(settingsChanged)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Sends seven settings, each under its own numeric index. Checkboxes go as "1" or "0",
		/// matching how the constructor reads AccountInfo, and text fields go as typed. Each call
		/// is separate, so an exception part-way leaves the earlier settings applied and propagates
		/// to the caller's catch.
		/// </summary>
		void UpdateExtraSettings()
		{
			m_PlannerService.UpdateAccountSettings(0, cbxNotify.Checked?"1":"0");
			m_PlannerService.UpdateAccountSettings(1, cbxPublicEmail.Checked?"1":"0");
			m_PlannerService.UpdateAccountSettings(6, cbHighestPrivacy.Checked?"1":"0");
			m_PlannerService.UpdateAccountSettings(4, tbxAffiliation.Text);
			m_PlannerService.UpdateAccountSettings(2, tbxCountry.Text);
			m_PlannerService.UpdateAccountSettings(3, tbxCity.Text);
			m_PlannerService.UpdateAccountSettings(5, tbxObserverName.Text);
		}

		void cbxClearPassword_CheckedChanged(object sender, EventArgs e)
		{
			pnlRepeatPassword.Visible = !cbxClearPassword.Checked;
			// '\0' turns off masking so the text is shown; '*' masks it again.
			tbxPassword.PasswordChar = cbxClearPassword.Checked?'\0':'*';
		}

		void cbxResetPassword_CheckedChanged(object sender, EventArgs e)
		{
			gbxPassword.Enabled = cbxResetPassword.Checked;
		}

		void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Sets the bit for the selected tab: for example, index 2 gives 1 << 2 = 0x04.
			m_ReviewedTabs |= 1u << tabControl.SelectedIndex;
		}

		/// <summary>
		/// Asks for confirmation twice before calling DeleteAccount with the stored password. On
		/// success it clears the saved account name, hash and display name, purges MyEventsCache
		/// and restarts through the owning frmMain. Only the cursor is restored in the finally
		/// block, so an exception from DeleteAccount leaves the handler.
		/// </summary>
		void btnDelete_Click(object sender, EventArgs e)
		{
		    if(MessageBox.Show(ParentForm, LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.msgDeleteAccount"), "OccultWatcher",
		                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		    {
		        if(MessageBox.Show(ParentForm, LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.msgDeleteAccount2"), "OccultWatcher",
		                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		        {
			        bool bSuccess = false;
		            try
			        {
						Cursor = Cursors.WaitCursor;
						
                        string oldPassword;
                        CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out oldPassword);
                        bSuccess = m_PlannerService.DeleteAccount(tbxEmail.Text, oldPassword, true);
			        }
			        finally
			        {
						Cursor = Cursors.Default;
			        }

		            if (bSuccess)
		            {
		                OWConfig.Instance.PlannerAccountName = string.Empty;
		                OWConfig.Instance.PlannerPasswordHash = string.Empty;
		                OWConfig.Instance.PlannerDisplayName = string.Empty;
		                OWConfig.Instance.Save();

		                // nuke the cache
		                MyEventsCache.Instance.Purge();

		                MessageBox.Show(ParentForm, LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.msgDeleteAccount3"),
		                                "OccultWatcher",
		                                MessageBoxButtons.OK, MessageBoxIcon.Information);

		                (Owner as frmMain).RestartApplication(frmMain.RestartReason.Restart);
		            }
		            else
		            {
		                MessageBox.Show(ParentForm, "Error deleting account.",
		                                "OccultWatcher",
		                                MessageBoxButtons.OK, MessageBoxIcon.Information);
		            }
		        }
		    }
		}

        private void btnChangeEmail_Click(object sender, EventArgs e)
        {
            // Remembers the current address in Tag; btnAccountAction_Click compares the edited
            // text with it and sends it as the old email.
            tbxEmail.Tag = tbxEmail.Text;
            tbxEmail.Enabled = true;
            btnChangeEmail.Visible = false;
            tbxEmail.SelectAll();
            tbxEmail.Focus();
        }

		/// <summary>
		/// Disposes the designer container, which includes errorProvider, before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires the click, CheckedChanged and
		/// SelectedIndexChanged handlers. Layout is suspended during construction and resumed at
		/// the end.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmUserInfo));
			panel1 = new Panel();
			btnAccountAction = new Button();
			btnCancel = new Button();
			pnlFill = new Panel();
			tabControl = new TabControl();
			pageAccount = new TabPage();
			cbxResetPassword = new CheckBox();
			gbxPassword = new GroupBox();
			btnDelete = new Button();
			lblPassword = new Label();
			pnlRepeatPassword = new Panel();
			lblRepeatPassword = new Label();
			tbxRepeatPassword = new TextBox();
			tbxPassword = new TextBox();
			cbxClearPassword = new CheckBox();
			lblEmailDescr = new Label();
			tbxEmail = new TextBox();
			lblEmail = new Label();
			pagePersonal = new TabPage();
			lblNameDescr = new Label();
			lblAffiliationDescr = new Label();
			tbxCity = new TextBox();
			tbxCountry = new TextBox();
			tbxAffiliation = new TextBox();
			tbxObserverName = new TextBox();
			lblCity = new Label();
			lblCountry = new Label();
			lblAffiliation = new Label();
			lblName = new Label();
			pagePreferences = new TabPage();
			lblHighestPrivacy = new Label();
			cbHighestPrivacy = new CheckBox();
			lblPublicEmail = new Label();
			cbxPublicEmail = new CheckBox();
			lblNotify = new Label();
			cbxNotify = new CheckBox();
			errorProvider = new ErrorProvider(components);
			btnChangeEmail = new Button();
			panel1.SuspendLayout();
			pnlFill.SuspendLayout();
			tabControl.SuspendLayout();
			pageAccount.SuspendLayout();
			gbxPassword.SuspendLayout();
			pnlRepeatPassword.SuspendLayout();
			pagePersonal.SuspendLayout();
			pagePreferences.SuspendLayout();
			((ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.Controls.Add(btnAccountAction);
			panel1.Controls.Add(btnCancel);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new Point(0, 243);
			panel1.Name = "panel1";
			panel1.Size = new Size(474, 42);
			panel1.TabIndex = 1;
			// 
			// btnAccountAction
			// 
			btnAccountAction.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnAccountAction.Location = new Point(267, 9);
			btnAccountAction.Name = "btnAccountAction";
			btnAccountAction.Size = new Size(98, 23);
			btnAccountAction.TabIndex = 40;
			btnAccountAction.Text = "Create Account";
			btnAccountAction.UseVisualStyleBackColor = true;
			btnAccountAction.Click += new EventHandler(btnAccountAction_Click);
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(371, 9);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(98, 23);
			btnCancel.TabIndex = 39;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// pnlFill
			// 
			pnlFill.Controls.Add(tabControl);
			pnlFill.Dock = DockStyle.Fill;
			pnlFill.Location = new Point(0, 0);
			pnlFill.Name = "pnlFill";
			pnlFill.Size = new Size(474, 243);
			pnlFill.TabIndex = 2;
			// 
			// tabControl
			// 
			tabControl.Controls.Add(pageAccount);
			tabControl.Controls.Add(pagePersonal);
			tabControl.Controls.Add(pagePreferences);
			tabControl.Dock = DockStyle.Fill;
			tabControl.Location = new Point(0, 0);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new Size(474, 243);
			tabControl.TabIndex = 2;
			tabControl.SelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);
			// 
			// pageAccount
			// 
			pageAccount.Controls.Add(btnDelete);
			pageAccount.Controls.Add(btnChangeEmail);
			pageAccount.Controls.Add(cbxResetPassword);
			pageAccount.Controls.Add(gbxPassword);
			pageAccount.Controls.Add(lblEmailDescr);
			pageAccount.Controls.Add(tbxEmail);
			pageAccount.Controls.Add(lblEmail);
			pageAccount.Location = new Point(4, 22);
			pageAccount.Name = "pageAccount";
			pageAccount.Padding = new Padding(3);
			pageAccount.Size = new Size(466, 217);
			pageAccount.TabIndex = 0;
			pageAccount.Text = "User Account";
			pageAccount.UseVisualStyleBackColor = true;
			// 
			// cbxResetPassword
			// 
			cbxResetPassword.AutoSize = true;
			cbxResetPassword.Location = new Point(10, 72);
			cbxResetPassword.Name = "cbxResetPassword";
			cbxResetPassword.Size = new Size(102, 17);
			cbxResetPassword.TabIndex = 39;
			cbxResetPassword.Text = "Reset password";
			cbxResetPassword.UseVisualStyleBackColor = true;
			cbxResetPassword.CheckedChanged += new EventHandler(cbxResetPassword_CheckedChanged);
			// 
			// gbxPassword
			// 
			gbxPassword.Controls.Add(lblPassword);
			gbxPassword.Controls.Add(pnlRepeatPassword);
			gbxPassword.Controls.Add(tbxPassword);
			gbxPassword.Controls.Add(cbxClearPassword);
			gbxPassword.Location = new Point(6, 73);
			gbxPassword.Name = "gbxPassword";
			gbxPassword.Size = new Size(452, 138);
			gbxPassword.TabIndex = 39;
			gbxPassword.TabStop = false;
			// 
			// btnDelete
			// 
			btnDelete.Location = new Point(12, 182);
			btnDelete.Name = "btnDelete";
			btnDelete.Size = new Size(114, 23);
			btnDelete.TabIndex = 39;
			btnDelete.Text = "Delete Account";
			btnDelete.UseVisualStyleBackColor = true;
			btnDelete.Click += new EventHandler(btnDelete_Click);
			// 
			// lblPassword
			// 
			lblPassword.AutoSize = true;
			lblPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblPassword.ForeColor = SystemColors.ControlText;
			lblPassword.Location = new Point(2, 31);
			lblPassword.Name = "lblPassword";
			lblPassword.Size = new Size(61, 13);
			lblPassword.TabIndex = 36;
			lblPassword.Text = "Password";
			// 
			// pnlRepeatPassword
			// 
			pnlRepeatPassword.Controls.Add(lblRepeatPassword);
			pnlRepeatPassword.Controls.Add(tbxRepeatPassword);
			pnlRepeatPassword.Location = new Point(226, 31);
			pnlRepeatPassword.Name = "pnlRepeatPassword";
			pnlRepeatPassword.Size = new Size(195, 45);
			pnlRepeatPassword.TabIndex = 38;
			// 
			// lblRepeatPassword
			// 
			lblRepeatPassword.AutoSize = true;
			lblRepeatPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblRepeatPassword.ForeColor = SystemColors.ControlText;
			lblRepeatPassword.Location = new Point(3, 0);
			lblRepeatPassword.Name = "lblRepeatPassword";
			lblRepeatPassword.Size = new Size(105, 13);
			lblRepeatPassword.TabIndex = 12;
			lblRepeatPassword.Text = "Repeat password";
			// 
			// tbxRepeatPassword
			// 
			tbxRepeatPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			tbxRepeatPassword.Location = new Point(6, 16);
			tbxRepeatPassword.Name = "tbxRepeatPassword";
			tbxRepeatPassword.PasswordChar = '*';
			tbxRepeatPassword.Size = new Size(185, 20);
			tbxRepeatPassword.TabIndex = 11;
			// 
			// tbxPassword
			// 
			tbxPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			tbxPassword.Location = new Point(5, 47);
			tbxPassword.Name = "tbxPassword";
			tbxPassword.PasswordChar = '*';
			tbxPassword.Size = new Size(191, 20);
			tbxPassword.TabIndex = 35;
			// 
			// cbxClearPassword
			// 
			cbxClearPassword.AutoSize = true;
			cbxClearPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			cbxClearPassword.ForeColor = SystemColors.ControlText;
			cbxClearPassword.Location = new Point(4, 73);
			cbxClearPassword.Name = "cbxClearPassword";
			cbxClearPassword.Size = new Size(158, 17);
			cbxClearPassword.TabIndex = 37;
			cbxClearPassword.Text = "Show password in clear text";
			cbxClearPassword.UseVisualStyleBackColor = true;
			cbxClearPassword.CheckedChanged += new EventHandler(cbxClearPassword_CheckedChanged);
			// 
			// lblEmailDescr
			// 
			lblEmailDescr.Location = new Point(8, 31);
			lblEmailDescr.Name = "lblEmailDescr";
			lblEmailDescr.Size = new Size(427, 13);
			lblEmailDescr.TabIndex = 32;
			lblEmailDescr.Text = "Your email address is used as your login name and uniquely identifies your account";
			// 
			// tbxEmail
			// 
			tbxEmail.Location = new Point(10, 47);
			tbxEmail.Name = "tbxEmail";
			tbxEmail.Size = new Size(192, 20);
			tbxEmail.TabIndex = 25;
			// 
			// lblEmail
			// 
			lblEmail.AutoSize = true;
			lblEmail.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			lblEmail.Location = new Point(8, 14);
			lblEmail.Name = "lblEmail";
			lblEmail.Size = new Size(86, 13);
			lblEmail.TabIndex = 24;
			lblEmail.Text = "Email Address";
			// 
			// pagePersonal
			// 
			pagePersonal.Controls.Add(lblNameDescr);
			pagePersonal.Controls.Add(lblAffiliationDescr);
			pagePersonal.Controls.Add(tbxCity);
			pagePersonal.Controls.Add(tbxCountry);
			pagePersonal.Controls.Add(tbxAffiliation);
			pagePersonal.Controls.Add(tbxObserverName);
			pagePersonal.Controls.Add(lblCity);
			pagePersonal.Controls.Add(lblCountry);
			pagePersonal.Controls.Add(lblAffiliation);
			pagePersonal.Controls.Add(lblName);
			pagePersonal.Location = new Point(4, 22);
			pagePersonal.Name = "pagePersonal";
			pagePersonal.Size = new Size(466, 217);
			pagePersonal.TabIndex = 2;
			pagePersonal.Text = "Observer Information";
			pagePersonal.UseVisualStyleBackColor = true;
			// 
			// lblNameDescr
			// 
			lblNameDescr.AutoSize = true;
			lblNameDescr.Location = new Point(8, 31);
			lblNameDescr.Name = "lblNameDescr";
			lblNameDescr.Size = new Size(88, 13);
			lblNameDescr.TabIndex = 52;
			lblNameDescr.Text = "Observer's Name";
			// 
			// lblAffiliationDescr
			// 
			lblAffiliationDescr.AutoSize = true;
			lblAffiliationDescr.Location = new Point(234, 31);
			lblAffiliationDescr.Name = "lblAffiliationDescr";
			lblAffiliationDescr.Size = new Size(177, 13);
			lblAffiliationDescr.TabIndex = 51;
			lblAffiliationDescr.Text = "Observatory, Club, Organization, etc";
			// 
			// tbxCity
			// 
			tbxCity.Location = new Point(237, 104);
			tbxCity.Name = "tbxCity";
			tbxCity.Size = new Size(192, 20);
			tbxCity.TabIndex = 50;
			// 
			// tbxCountry
			// 
			tbxCountry.Location = new Point(10, 104);
			tbxCountry.Name = "tbxCountry";
			tbxCountry.Size = new Size(203, 20);
			tbxCountry.TabIndex = 49;
			// 
			// tbxAffiliation
			// 
			tbxAffiliation.Location = new Point(237, 47);
			tbxAffiliation.Name = "tbxAffiliation";
			tbxAffiliation.Size = new Size(192, 20);
			tbxAffiliation.TabIndex = 48;
			// 
			// tbxObserverName
			// 
			tbxObserverName.Location = new Point(10, 47);
			tbxObserverName.Name = "tbxObserverName";
			tbxObserverName.Size = new Size(203, 20);
			tbxObserverName.TabIndex = 47;
			tbxObserverName.Tag = "";
			// 
			// lblCity
			// 
			lblCity.AutoSize = true;
			lblCity.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			lblCity.Location = new Point(234, 88);
			lblCity.Name = "lblCity";
			lblCity.Size = new Size(28, 13);
			lblCity.TabIndex = 46;
			lblCity.Text = "City";
			// 
			// lblCountry
			// 
			lblCountry.AutoSize = true;
			lblCountry.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			lblCountry.Location = new Point(7, 88);
			lblCountry.Name = "lblCountry";
			lblCountry.Size = new Size(50, 13);
			lblCountry.TabIndex = 45;
			lblCountry.Text = "Country";
			// 
			// lblAffiliation
			// 
			lblAffiliation.AutoSize = true;
			lblAffiliation.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			lblAffiliation.Location = new Point(234, 15);
			lblAffiliation.Name = "lblAffiliation";
			lblAffiliation.Size = new Size(60, 13);
			lblAffiliation.TabIndex = 44;
			lblAffiliation.Text = "Affiliation";
			// 
			// lblName
			// 
			lblName.AutoSize = true;
			lblName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			lblName.Location = new Point(8, 15);
			lblName.Name = "lblName";
			lblName.Size = new Size(39, 13);
			lblName.TabIndex = 43;
			lblName.Text = "Name";
			// 
			// pagePreferences
			// 
			pagePreferences.Controls.Add(lblHighestPrivacy);
			pagePreferences.Controls.Add(cbHighestPrivacy);
			pagePreferences.Controls.Add(lblPublicEmail);
			pagePreferences.Controls.Add(cbxPublicEmail);
			pagePreferences.Controls.Add(lblNotify);
			pagePreferences.Controls.Add(cbxNotify);
			pagePreferences.Location = new Point(4, 22);
			pagePreferences.Name = "pagePreferences";
			pagePreferences.Padding = new Padding(3);
			pagePreferences.Size = new Size(466, 217);
			pagePreferences.TabIndex = 1;
			pagePreferences.Text = "Preferences";
			pagePreferences.UseVisualStyleBackColor = true;
			// 
			// lblHighestPrivacy
			// 
			lblHighestPrivacy.Location = new Point(26, 154);
			lblHighestPrivacy.Name = "lblHighestPrivacy";
			lblHighestPrivacy.Size = new Size(432, 48);
			lblHighestPrivacy.TabIndex = 12;
			lblHighestPrivacy.Text = resources.GetString("lblHighestPrivacy.Text");
			// 
			// cbHighestPrivacy
			// 
			cbHighestPrivacy.CheckAlign = ContentAlignment.TopLeft;
			cbHighestPrivacy.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			cbHighestPrivacy.Location = new Point(8, 131);
			cbHighestPrivacy.Name = "cbHighestPrivacy";
			cbHighestPrivacy.Size = new Size(394, 20);
			cbHighestPrivacy.TabIndex = 11;
			cbHighestPrivacy.Text = "Use extra site location privacy";
			cbHighestPrivacy.UseVisualStyleBackColor = true;
			// 
			// lblPublicEmail
			// 
			lblPublicEmail.Location = new Point(26, 28);
			lblPublicEmail.Name = "lblPublicEmail";
			lblPublicEmail.Size = new Size(432, 30);
			lblPublicEmail.TabIndex = 10;
			lblPublicEmail.Text = "Other observers that have submitted stations for the same events as you will be able to see your email address.";
			// 
			// cbxPublicEmail
			// 
			cbxPublicEmail.CheckAlign = ContentAlignment.TopLeft;
			cbxPublicEmail.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			cbxPublicEmail.Location = new Point(8, 5);
			cbxPublicEmail.Name = "cbxPublicEmail";
			cbxPublicEmail.Size = new Size(394, 20);
			cbxPublicEmail.TabIndex = 9;
			cbxPublicEmail.Text = "Make my email address public";
			cbxPublicEmail.UseVisualStyleBackColor = true;
			// 
			// lblNotify
			// 
			lblNotify.Location = new Point(26, 84);
			lblNotify.Name = "lblNotify";
			lblNotify.Size = new Size(432, 44);
			lblNotify.TabIndex = 8;
			lblNotify.Text = resources.GetString("lblNotify.Text");
			// 
			// cbxNotify
			// 
			cbxNotify.CheckAlign = ContentAlignment.TopLeft;
			cbxNotify.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			cbxNotify.Location = new Point(8, 61);
			cbxNotify.Name = "cbxNotify";
			cbxNotify.Size = new Size(412, 20);
			cbxNotify.TabIndex = 7;
			cbxNotify.Text = "Notify me of site updates and observation reports";
			cbxNotify.UseVisualStyleBackColor = true;
			// 
			// errorProvider
			// 
			errorProvider.ContainerControl = this;
			// 
			// btnChangeEmail
			// 
			btnChangeEmail.Location = new Point(208, 46);
			btnChangeEmail.Name = "btnChangeEmail";
			btnChangeEmail.Size = new Size(114, 23);
			btnChangeEmail.TabIndex = 40;
			btnChangeEmail.Text = "Change Email";
			btnChangeEmail.UseVisualStyleBackColor = true;
			btnChangeEmail.Click += new EventHandler(btnChangeEmail_Click);
			// 
			// frmUserInfo
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(474, 285);
			Controls.Add(pnlFill);
			Controls.Add(panel1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = ((Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmUserInfo";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Account Information";
			panel1.ResumeLayout(false);
			pnlFill.ResumeLayout(false);
			tabControl.ResumeLayout(false);
			pageAccount.ResumeLayout(false);
			pageAccount.PerformLayout();
			gbxPassword.ResumeLayout(false);
			gbxPassword.PerformLayout();
			pnlRepeatPassword.ResumeLayout(false);
			pnlRepeatPassword.PerformLayout();
			pagePersonal.ResumeLayout(false);
			pagePersonal.PerformLayout();
			pagePreferences.ResumeLayout(false);
			((ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
		}
	}
}
