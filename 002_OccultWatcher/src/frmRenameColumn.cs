/*
 * Builds a fixed-size modal prompt with a label, a text box and OK and Cancel buttons. The two
 * fields are internal so the code that opens it can set the prompt and read the typed name.
 * Neither button has a click handler: each closes the dialog only through its DialogResult, and
 * Enter and Escape trigger them as AcceptButton and CancelButton.
 */
using System.Drawing;
using System.Windows.Forms;
using OccultWatcher.Config.Translations;

namespace OccultWatcher
{
    /// <summary>
    /// Asks for the name a column of the events list is shown under.
    /// </summary>
    internal class frmRenameColumn : Form
    {
        internal Label lblColumnName;
        internal TextBox tbxDisplayName;

        internal frmRenameColumn()
        {
            lblColumnName = new Label();
            lblColumnName.Location = new Point(12, 12);
            lblColumnName.Size = new Size(296, 18);

            tbxDisplayName = new TextBox();
            tbxDisplayName.Location = new Point(12, 34);
            tbxDisplayName.Size = new Size(296, 20);

            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(152, 64);

            Button btnCancel = new Button();
            btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("btnCancel", "Cancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            // Cancel's right edge at 233 + 75 (default button width) = 308 matches the text box's
            // 12 + 296. Its bottom at 64 + 23 = 87 fits in the 98-high client area.
            btnCancel.Location = new Point(233, 64);

            Controls.AddRange(new Control[] { lblColumnName, tbxDisplayName, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 98);
            Text = "OccultWatcher";
        }
    }
}
