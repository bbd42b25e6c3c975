/*
 * A name prompt with three modes (new configuration, rename configuration, new template) where the
 * mode chosen in the constructor sets the title, the label text and which existing names are
 * checked. The OK handler trims the typed name, rejects an empty name, and rejects a name whose
 * upper-cased form is already a key among the saved template files or equipment sets. Pressing
 * Enter in the text box runs the same validation. The dialog closes with DialogResult.OK only when
 * the name passes, and the caller then reads the trimmed name from tbxName.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using OccultWatcher.Addins.ObservationReports;

namespace OccultWatcher.Addins
{
    public partial class frmSaveConfigAs : Form
    {
        internal enum DialogType
        {
            ConfigurationNew,
            ConfigurationEdit,
            TemplateNew
        }

        /// <summary>
        /// Chooses both the wording of the error messages and the collection that btnOK_Click
        /// searches for duplicates.
        /// </summary>
        private DialogType m_Type;
        
        internal frmSaveConfigAs(DialogType type)
		{
			InitializeComponent();
            m_Type = type;
            if (type == DialogType.ConfigurationNew)
            {
                this.Text = "Save New Configuration Set";
                lblQuestion.Text = "Configuration name (e.g. \"20cm + Video\")";
            }
            else if (type == DialogType.ConfigurationEdit)
            {
                this.Text = "Rename Configuration Set";
                lblQuestion.Text = "Configuration name (e.g. \"20cm + Video\")";
            }
            else
            {
                this.Text = "Create New Template File";
                lblQuestion.Text = "Template name (e.g. \"Home Observatory\")";
            }

            tbxName.Select();
            tbxName.Focus();
		}

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Writing the trimmed text back means the caller reads the trimmed name, and an input
            // of only spaces becomes empty and is rejected.
            tbxName.Text = tbxName.Text.Trim();
            if (string.IsNullOrEmpty(tbxName.Text))
            {
                MessageBox.Show(this,
                    m_Type == DialogType.TemplateNew ? "Please give a valid name to this template." : "Please give a valid name to this configuration.",
                    "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                tbxName.Select();
                tbxName.Focus();
                return;
            }

            if (m_Type == DialogType.TemplateNew)
            {
                IDictionary<string, string> templateFiles = SavedProps.GetEurasterTemplateFiles();
                // The lookup uses the upper-cased name, so "Home Observatory" is looked up as
                // "HOME OBSERVATORY".
                if (templateFiles.ContainsKey(tbxName.Text.ToUpper()))
                {
                    MessageBox.Show(this, "Template with this name already exist. Please choose a different name",
                    "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tbxName.Select();
                    tbxName.Focus();
                    return;
                }
            }
            else
            {
                // Both ConfigurationNew and ConfigurationEdit are checked against the existing
                // equipment sets.
                if (SavedProps.EquipmentSets.ContainsKey(tbxName.Text.ToUpper()))
                {
                    MessageBox.Show(this, "Configuration with this name already exist. Please choose a different name",
                    "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tbxName.Select();
                    tbxName.Focus();
                    return;
                }
            }

            // Reached only after every check passed; the Cancel button closes with
            // DialogResult.Cancel through its designer setting.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void tbxName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter runs the full OK validation, so a bad name keeps the dialog open just as
            // clicking OK does.
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                btnOK_Click(this, EventArgs.Empty);
            }
        }
    }
}
