using System;
using System.Drawing;
using System.Windows.Forms;
using OccultWatcher.AdvancedSettings;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;

namespace OccultWatcher
{
    /// <summary>
    /// The reminder page of the advanced settings on its own, opened from the reminder window.
    /// </summary>
    public class frmReminderSettings : Form
    {
        private ucReminder m_Reminder;
        private Button btnOK;
        private Button btnCancel;

        public frmReminderSettings()
        {
            m_Reminder = new ucReminder();
            btnOK = new Button();
            btnCancel = new Button();

            m_Reminder.Location = new Point(0, 0);

            btnOK.Size = new Size(75, 23);
            btnOK.Text = LanguageManagerFactory.LanguageManager.GetString("OK");
            btnOK.Click += new EventHandler(btnOK_Click);

            btnCancel.Size = new Size(75, 23);
            btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("CANCEL");
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.Add(m_Reminder);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // Scaled with the font as the reminder page is, so the buttons stay below it.
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.btnSettings").Replace("&", "");

            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
        }

        /// <summary>
        /// Places the buttons under the page once it is scaled and laid out, and sizes the window
        /// to hold both.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            btnCancel.Location = new Point(m_Reminder.Right - btnCancel.Width, m_Reminder.Bottom + 6);
            btnOK.Location = new Point(btnCancel.Left - 6 - btnOK.Width, m_Reminder.Bottom + 6);
            ClientSize = new Size(m_Reminder.Right, btnOK.Bottom + 8);
        }

        /// <summary>
        /// Saves the page (it may refuse, e.g. when the user cancels removing the Outlook
        /// reminders), stores the configuration and restarts the reminder engine with it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!m_Reminder.SaveReminderSettings())
                return;

            OWConfig.Instance.Save();
            Reminder.Initialize();
            DialogResult = DialogResult.OK;
        }
    }
}
