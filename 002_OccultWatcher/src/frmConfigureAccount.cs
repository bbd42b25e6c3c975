/*
 * Collects an email address and password for an existing planner account in a modal dialog, and
 * can request a password reset for the typed address. The email box is filled from OWConfig, and
 * every edit to it reruns the pattern check that enables both OK and the reset button. OK closes
 * the dialog with DialogResult.OK only when both boxes are non-empty, and the caller reads the
 * values through the protected internal text boxes. A reset request closes the dialog with Cancel,
 * while a SOAP fault leaves it open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.Config.Translations;
using System.Text.RegularExpressions;

namespace OccultWatcher
{
    internal class frmConfigureAccount : System.Windows.Forms.Form
    {
        private Service m_PlannerService;
        private Regex m_EmailRegex = new Regex(@"^[\w\.=-]+@[\w\.-]+\.[\w]{2,}$");

        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private CheckBox cbxClearPassword;
        private Label lblPassword;
        private Label lblEmail;
        private ErrorProvider errorProvider;
        /// <summary>
        /// Exposed so the code that shows the dialog can read the entered credentials after OK.
        /// </summary>
        protected internal TextBox tbxPassword;
        protected internal TextBox tbxEmail;
        private Button btnForgotPassword;

        public frmConfigureAccount(Service plannerService)
        {
            InitializeComponent(); 
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

            this.Text = LanguageManagerFactory.LanguageManager.GetString("frmConfigureAccount.Title");
            lblEmail.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblEmail");
            lblPassword.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblPassword");
            cbxClearPassword.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.cbxClearPassword");
            btnOK.Text = LanguageManagerFactory.LanguageManager.GetString("OK");
            btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("CANCEL");
            btnForgotPassword.Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.btnForgotPassword");

            m_PlannerService = plannerService;

            // Try identify if there is a planner account
            tbxEmail.Text = OWConfig.Instance.PlannerAccountName;
        }

        /// <summary>
        /// Checks the email first, then the password, marking the first empty box with an error and
        /// focusing it; passing null to SetError removes a mark left by an earlier attempt.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // validate email
            if (string.IsNullOrEmpty(tbxEmail.Text))
            {
                errorProvider.SetError(tbxEmail, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errNoEmail"));
                tbxEmail.Focus();
                return;
            }
            errorProvider.SetError(tbxEmail, null);

            // validate password
            if (string.IsNullOrEmpty(tbxPassword.Text))
            {
                errorProvider.SetError(tbxPassword, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errBlankPass"));
                tbxPassword.Focus();
                return;
            }
            errorProvider.SetError(tbxPassword, null);

            // The caller sees this result because btnOK itself carries no DialogResult.
            DialogResult = DialogResult.OK;
            Close(); // OK
        }

        private void cbxClearPassword_CheckedChanged(object sender, EventArgs e)
        {
            // '\0' turns masking off, and '*' masks the text again.
            tbxPassword.PasswordChar = cbxClearPassword.Checked ? '\0' : '*';
        }

        private void btnForgotPassword_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, string.Format(LanguageManagerFactory.LanguageManager.GetString("OptionsForm.msgConfirmResetPassword"), tbxEmail.Text),
                "OccultWatcher", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Uses a new Service instance, not the one passed to the constructor.
                Service service = new Service();
                Cursor = Cursors.WaitCursor;
                try
                {
                    if (service.RequestResetPassword(tbxEmail.Text))
                    {
                        MessageBox.Show(this, string.Format(LanguageManagerFactory.LanguageManager.GetString("OptionsForm.msgResetPasswordDone"), tbxEmail.Text),
                            "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // The dialog closes with Cancel even when the request returns false, and in
                    // that case no confirmation is shown.
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                catch (System.Web.Services.Protocols.SoapException ex)
                {
                    // A SOAP fault shows its detail text and keeps the dialog open so the address
                    // can be changed; the finally block restores the cursor in both cases.
                    MessageBox.Show(this, ex.Detail.InnerText, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Also runs when the constructor assigns the stored account name, so a stored address that
        /// matches enables both buttons as soon as the dialog opens; both buttons start disabled in
        /// InitializeComponent.
        /// </summary>
        private void tbxEmail_TextChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = m_EmailRegex.IsMatch(tbxEmail.Text);
            btnForgotPassword.Enabled = btnOK.Enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnCancel closes the dialog through its DialogResult with no handler, while btnOK
        /// depends on btnOK_Click to set the result.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btnOK = new Button();
            btnCancel = new Button();
            cbxClearPassword = new CheckBox();
            lblPassword = new Label();
            tbxPassword = new TextBox();
            tbxEmail = new TextBox();
            lblEmail = new Label();
            errorProvider = new ErrorProvider(components);
            btnForgotPassword = new Button();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();

            // btnOK
            btnOK.Enabled = false;
            btnOK.Location = new Point(65, 140);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);

            // btnCancel
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(146, 140);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            // cbxClearPassword
            cbxClearPassword.AutoSize = true;
            cbxClearPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cbxClearPassword.ForeColor = SystemColors.ControlText;
            cbxClearPassword.Location = new Point(19, 105);
            cbxClearPassword.Name = "cbxClearPassword";
            cbxClearPassword.Size = new Size(158, 17);
            cbxClearPassword.TabIndex = 42;
            cbxClearPassword.Text = "Show password in clear text";
            cbxClearPassword.UseVisualStyleBackColor = true;
            cbxClearPassword.CheckedChanged += new EventHandler(cbxClearPassword_CheckedChanged);

            // lblPassword
            lblPassword.AutoSize = true;
            lblPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblPassword.ForeColor = SystemColors.ControlText;
            lblPassword.Location = new Point(16, 63);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new Size(61, 13);
            lblPassword.TabIndex = 41;
            lblPassword.Text = "Password";

            // tbxPassword
            tbxPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tbxPassword.Location = new Point(18, 79);
            tbxPassword.Name = "tbxPassword";
            tbxPassword.PasswordChar = '*';
            tbxPassword.Size = new Size(203, 20);
            tbxPassword.TabIndex = 40;

            // tbxEmail
            tbxEmail.Location = new Point(18, 25);
            tbxEmail.Name = "tbxEmail";
            tbxEmail.Size = new Size(203, 20);
            tbxEmail.TabIndex = 39;
            tbxEmail.TextChanged += new EventHandler(tbxEmail_TextChanged);

            // lblEmail
            lblEmail.AutoSize = true;
            lblEmail.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            lblEmail.Location = new Point(16, 9);
            lblEmail.Name = "lblEmail";
            lblEmail.Size = new Size(86, 13);
            lblEmail.TabIndex = 38;
            lblEmail.Text = "Email Address";

            // errorProvider
            errorProvider.ContainerControl = this;

            // btnForgotPassword
            btnForgotPassword.Enabled = false;
            btnForgotPassword.Location = new Point(65, 187);
            btnForgotPassword.Name = "btnForgotPassword";
            btnForgotPassword.Size = new Size(156, 23);
            btnForgotPassword.TabIndex = 43;
            btnForgotPassword.Text = "Forgot Password";
            btnForgotPassword.UseVisualStyleBackColor = true;
            btnForgotPassword.Click += new EventHandler(btnForgotPassword_Click);

            // frmConfigureAccount
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(242, 222);
            Controls.Add(btnForgotPassword);
            Controls.Add(cbxClearPassword);
            Controls.Add(lblPassword);
            Controls.Add(tbxPassword);
            Controls.Add(tbxEmail);
            Controls.Add(lblEmail);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "frmConfigureAccount";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Configure Existing Account";
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
