/*
 * Lets the user edit the C2A add-in settings, which live as fields on the parent add-in object.
 * The constructor copies each stored setting into the controls and fills in defaults where a value
 * is missing. The Load handler then replaces the captions with strings from the add-in's
 * GetResourceString. When OK is pressed, IsInputValid parses and range-checks the path, field
 * size, rotation and lead time, and only when all of them pass does it write every control back
 * into the add-in and close the form with DialogResult.OK. Cancel has no handler here, so it
 * closes the form without writing anything back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace OccultWatcher.C2a
{
	// Configuration form of the C2A add-in
	internal partial class frmC2aConfig : System.Windows.Forms.Form
	{
		// Variables
		private OccultWatcher.Addins.C2a m_ParentAddin = null;

		//---------------------------------------------------------------------
		// Function : .New
		// Purpose  : Initialization of the component add-in
		//---------------------------------------------------------------------
        public frmC2aConfig(OccultWatcher.Addins.C2a parentAddin)
        {
            this.m_ParentAddin = parentAddin;

            // Must come before any control access below, because the control fields stay null
            // until InitializeComponent creates them.
            InitializeComponent();

            // A null path means no path has been stored yet. A stored empty string is not null, so
            // it takes the else branch and shows an empty box.
            if (this.m_ParentAddin.m_C2awPath == null)
            {
                string strDefaultPath = null;
                // The default executable location depends on whether the UI language is French.
                if (Language.isLanguageFrench())
                    strDefaultPath = OccultWatcher.Addins.C2a.C2A_ADDIN_PATH_FR;
                else
                    strDefaultPath = OccultWatcher.Addins.C2a.C2A_ADDIN_PATH_EN;

                // The default is offered only if a file exists there; otherwise the box starts
                // empty, which IsInputValid accepts without checking.
                if (File.Exists(strDefaultPath ))
                    this.txtC2awPath.Text = strDefaultPath;
                else
                    this.txtC2awPath.Text = string.Empty;
            }
            else
            {
                this.txtC2awPath.Text = this.m_ParentAddin.m_C2awPath;
            }

            // Field size
            if (this.m_ParentAddin.m_C2awFieldX != 0)
                this.txtFieldSizeX.Text = this.m_ParentAddin.m_C2awFieldX.ToString();
            else
                this.txtFieldSizeX.Text ="1";

            // A stored size of 0 is treated as unset and shown as "1", for X and Y separately.
            // IsInputValid rejects 0 on save, so the user cannot store it back.
            if (this.m_ParentAddin.m_C2awFieldY != 0)
                this.txtFieldSizeY.Text = this.m_ParentAddin.m_C2awFieldY.ToString();
            else
                this.txtFieldSizeY.Text = "1";

            this.chkDisplayAsteroid.Checked = this.m_ParentAddin.m_C2awDisplayAsteroid;
            this.chkLoadAsteroid.Checked = this.m_ParentAddin.m_C2awLoadAsteroid;

            // Catalog policy
            if (this.m_ParentAddin.m_C2awCatalogPolicy == 0)
                this.optCatalogEvent.Checked = true;
            else if (this.m_ParentAddin.m_C2awCatalogPolicy == 1)
                this.optCatalogForceSpecified.Checked = true;
            else 
                this.optCatalogForceNOMAD.Checked = true;

            // Single instance def
            this.cmbForcedCatalog.SelectedIndex = this.m_ParentAddin.m_C2awForcedCatalog;
            // The catalog index set just above is used as a position in the Designer's combo list,
            // and IsInputValid writes SelectedIndex back, so stored numbers and list order must
            // stay in step.
            this.chkSingleInstance.Checked = this.m_ParentAddin.m_C2awSingleInstance;

            // Map Type
            if (this.m_ParentAddin.m_C2awMapType == 0)
                this.optMapTypeEquatorial.Checked = true;
            else
                this.optMapTypeAltaz.Checked = true;

			// Symetry
			this.chkHorizontalSymetry.Checked = this.m_ParentAddin.m_C2awHorizontalSymetry;
			// Setting a map-type radio above already fired its CheckedChanged handler. With
			// Altazimuth selected, the symmetry boxes and the rotation box are disabled but still
			// get their stored values, and IsInputValid still validates and saves them.
			this.chkVerticalSymetry.Checked = this.m_ParentAddin.m_C2awVerticalSymetry;

			// Rotation
			this.txtFieldRotation.Text = this.m_ParentAddin.m_C2awRotation.ToString();

			// Time before
            this.txtTimeBefore.Text = this.m_ParentAddin.m_C2awTimeBefore.ToString();

            // Prepoint track
            this.chkPrepointTrack.Checked = this.m_ParentAddin.m_C2awPrepointTrack;
        }

		//---------------------------------------------------------------------
		// Function : .butClose_Click
		// Purpose  : Event managed when the closing button is pressed
		//---------------------------------------------------------------------
		private void butClose_Click(object sender, System.EventArgs e)
		{
			// On failure IsInputValid has already shown an error and focused the bad field, so the
			// form simply stays open.
			if (this.IsInputValid())
			{
				// Setting DialogResult tells the caller that the add-in fields now hold the new
				// settings.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		//---------------------------------------------------------------------
		// Function : frmC2aConfig_Load
		// Purpose  : Initializations when the form is loaded
		//---------------------------------------------------------------------
		private void frmC2aConfig_Load(object sender, System.EventArgs e)
		{
            // Load runs after the constructor has filled in values, so only captions change here.
            // Each caption becomes whatever GetResourceString returns for its key, with the
            // English text passed as the second argument.
            this.lblC2awPath.Text = this.m_ParentAddin.GetResourceString("C2A.LabelC2aPath", "C2a Path:");
			this.lblFieldSize1.Text = this.m_ParentAddin.GetResourceString("C2A.LabeFieldSize", "Field Size:");
			this.lblFieldSymetry.Text = this.m_ParentAddin.GetResourceString("C2A.LabelFieldSymmetries", "Field Symmetries:");
            this.lblMapType.Text = this.m_ParentAddin.GetResourceString("C2A.LabelMapType", "Map Type:");
			this.chkHorizontalSymetry.Text = this.m_ParentAddin.GetResourceString("C2A.LabelSymmetryH", "Horizontal Symmetry");
			this.chkVerticalSymetry.Text = this.m_ParentAddin.GetResourceString("C2A.LabelSymmetryV", "Vertical Symmetry");
			this.lblFieldRotation.Text = this.m_ParentAddin.GetResourceString("C2A.LabelFieldRotation", "Field Rotation:");
			this.lblTimeBefore1.Text = this.m_ParentAddin.GetResourceString("C2A.LabelTimeBefore1", "Display the Field");
			this.lblTimeBefore2.Text = this.m_ParentAddin.GetResourceString("C2A.LabelTimeBefore2", "Hours before Occultation Event");
			this.chkDisplayAsteroid.Text = this.m_ParentAddin.GetResourceString("C2A.LabelDisplayAsteroid", "Display Asteroid in the Field (requires asteroid orbital elements to be loaded)");
            this.chkLoadAsteroid.Text = this.m_ParentAddin.GetResourceString("C2A.LabelLoadAsteroid", "Automatically load asteroid orbital elements from local Astorb.dat file");
            this.gbCatalog.Text = this.m_ParentAddin.GetResourceString("C2A.LabelCatalogGroup", "Catalog to be Used in C2A Display");
            this.optCatalogEvent.Text = this.m_ParentAddin.GetResourceString("C2A.LabelCatalogEvent", "Use the star catalog from the event");
            this.optCatalogForceSpecified.Text = this.m_ParentAddin.GetResourceString("C2A.LabelCatalogForced", "Force star catalog:");
            this.optCatalogForceNOMAD.Text = this.m_ParentAddin.GetResourceString("C2A.LabelCatalogNomad", "Force NOMAD catalog except when UCAC3 is referenced by the event");
            this.chkSingleInstance.Text = this.m_ParentAddin.GetResourceString("C2A.LabelSingleInstance", "Use a single instance of C2A when called from Occult Watcher");
			this.chkPrepointTrack.Text = this.m_ParentAddin.GetResourceString("C2A.LabelPrepointTrack", "Display Prepoint Track in the field map");
			this.btnOK.Text = this.m_ParentAddin.GetResourceString("OK", "OK");
            this.btnCancel.Text = this.m_ParentAddin.GetResourceString("CANCEL", "Cancel");
			this.butAbout.Text = this.m_ParentAddin.GetResourceString("C2A.LabelAbout", "About...");
			this.Text = this.m_ParentAddin.GetResourceString("C2A.ConfigurationTitle", "C2A Add-in Configuration");
			this.lnkC2aWebSite.Text = this.m_ParentAddin.GetResourceString("C2A.LabelLinkToC2aWebSite", "Link to the C2a Web Site");
			this.lnkOWWebSite.Text = this.m_ParentAddin.GetResourceString("C2A.LabelLinkToOWWebSite", "Link to get help for setting up the C2A add-in");
		}

		//---------------------------------------------------------------------
		// Function : .butAbout_Click
		// Purpose  : Event managed when the about button is pressed
		//---------------------------------------------------------------------
		private void butAbout_Click(object sender, System.EventArgs e)
		{
			// The version display is left entirely to the parent add-in.
			this.m_ParentAddin.DisplayVersionInformation();
		}

		//---------------------------------------------------------------------
		// Function : .butLocateExec_Click
		// Purpose  : Event managed when the browse button is pressed
		//---------------------------------------------------------------------
		private void butLocateExec_Click(object sender, System.EventArgs e)
		{
            // Browsing starts in the language's default C2A location, but only when it exists as a
            // directory; otherwise the dialog picks its own starting folder.
            OpenFileDialog m_Dialog = new OpenFileDialog();
            if (Language.isLanguageFrench())
            {
                if (Directory.Exists(OccultWatcher.Addins.C2a.C2A_ADDIN_PATH_FR))
                    m_Dialog.InitialDirectory = OccultWatcher.Addins.C2a.C2A_ADDIN_PATH_FR;
            }
            else
            {
                if (Directory.Exists(OccultWatcher.Addins.C2a.C2A_ADDIN_PATH_EN))
                    m_Dialog.InitialDirectory = OccultWatcher.Addins.C2a.C2A_ADDIN_PATH_EN;
            }

            // A single filter entry is defined, and FilterIndex is 1-based, so it is the active
            // one.
            m_Dialog.Filter = "Exe files (*.exe)|*.exe";
			m_Dialog.FilterIndex = 1;
			// CheckFileExists stops the dialog from returning a missing file, but the text box can
			// still be typed into, so IsInputValid checks the path again.
			m_Dialog.CheckFileExists = true;
			m_Dialog.Multiselect = false;

			// Cancelling the dialog leaves the box unchanged. A chosen path is only shown here and
			// is saved later by IsInputValid.
			if (m_Dialog.ShowDialog() == DialogResult.OK)
				this.txtC2awPath.Text = m_Dialog.FileName;
		}

		//---------------------------------------------------------------------
		// Function : lnkC2aWebSite_LinkClicked
		// Purpose  : Event managed when the link label is pressed
		//---------------------------------------------------------------------
		private void lnkC2aWebSite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            // Opens the French or English page of the C2A site through the shell's default
            // handler, depending on the UI language.
            if (Language.isLanguageFrench())
                Process.Start("http://c2a.example/index.htm");
            else
                Process.Start("http://c2a.example/english/index.htm");
		}

		//---------------------------------------------------------------------
		// Function : lnkOWWebSite_LinkClicked
		// Purpose  : Event managed when the link label is pressed
		//---------------------------------------------------------------------
		private void lnkOWWebSite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            // Opens the add-in help page the same way, with no language choice.
            Process.Start("http://occultwatcher.example/OccultWatcher/C2A-Addin.html");
		}

		//---------------------------------------------------------------------
		// Function : Functions .isInputValid
		// Purpose  : Convert fields inputed to resquested format
		//---------------------------------------------------------------------
		private bool IsInputValid()
		{
            // An empty path skips the check entirely and is saved as an empty string.
            if (this.txtC2awPath.Text != string.Empty)
            {
                // The file must exist and have an .exe extension. ToLower makes the test
                // case-insensitive, so "C2A.EXE" passes.
                if (!File.Exists(this.txtC2awPath.Text) || Path.GetExtension(this.txtC2awPath.Text).ToLower() != ".exe")
                {
                    // The message box is owned by the host application's window, not by this form.
                    // Every later error uses the same pattern.
                    MessageBox.Show(this.m_ParentAddin.m_HostInfo.Window, this.m_ParentAddin.GetResourceString("C2A.Error009", "C2A executable path is invalid."), this.m_ParentAddin.GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.txtC2awPath.SelectAll();
                    this.txtC2awPath.Focus();
                    return false;
                }
            }
	
            // Parsed values are held locally and copied into the add-in only at the very end,
            // after every check has passed.
            double fieldX = 0, fieldY = 0, rotation = 0, timeBefore = 0;

            // Field size
			try
			{
				// X starts at 0, which lets the catch block tell which box failed. If parsing X
				// throws, X is still 0 and gets focus; any later failure leaves X nonzero, so Y
				// gets focus.
				// double.Parse uses the current culture, and the constructor fills the box with
				// ToString in the same culture, so a saved value round-trips. "1.5" may be
				// rejected where the comma is the decimal separator.
				fieldX = double.Parse(this.txtFieldSizeX.Text);
				// Zero and negative sizes are rejected. X is reset to 0 first so the catch focuses
				// the right box: for input "-2", X parses to -2, and without the reset the catch
				// would focus Y instead.
				if (fieldX <= 0)
				{
					fieldX = 0;
					throw new System.ArgumentOutOfRangeException(this.m_ParentAddin.GetResourceString("C2A.Error001", "X field value must be positive"));
				}

				// Reaching this line means X is positive, so any failure from here on focuses Y.
				fieldY = double.Parse(this.txtFieldSizeY.Text);
				if (fieldY <= 0)
				{
					throw new System.ArgumentOutOfRangeException(this.m_ParentAddin.GetResourceString("C2A.Error002", "Y field value must be positive"));
				}
            }
            catch
			{
				// The bare catch handles format errors, overflow and the range exceptions thrown
				// above alike. The user always sees this one general message, never the text of
				// the thrown exception.
				MessageBox.Show(this.m_ParentAddin.m_HostInfo.Window, this.m_ParentAddin.GetResourceString("C2A.Error003", "Field size specification is incorrect. Please enter positive float numbers."), this.m_ParentAddin.GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				if (fieldX == 0)
				{
					this.txtFieldSizeX.SelectAll();
					this.txtFieldSizeX.Focus();
				}
				else
				{
					this.txtFieldSizeY.SelectAll();
					this.txtFieldSizeY.Focus();
				}
				return false;
			}

            // Rotation
			try
			{
				// The range is open at both ends: -360 and 360 are rejected, while -359.5 and
				// 359.9 pass.
				rotation = double.Parse(this.txtFieldRotation.Text);
				if (rotation <= -360)
				{
					throw new System.ArgumentOutOfRangeException(this.m_ParentAddin.GetResourceString("C2A.Error004", "Rotation value must be greater than -360°"));
				}
				if (rotation >= 360)
				{
					throw new System.ArgumentOutOfRangeException(this.m_ParentAddin.GetResourceString("C2A.Error005", "Rotation value must be smaller than 360°"));
				}
			}
			catch
			{
				MessageBox.Show(this.m_ParentAddin.m_HostInfo.Window, this.m_ParentAddin.GetResourceString("C2A.Error006", "Field rotation specification is incorrect. Please enter a valid float number between -360 and +360."), this.m_ParentAddin.GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtFieldRotation.SelectAll();
				this.txtFieldRotation.Focus();
				return false;
			}

			// Time before
			try
			{
				// The range is closed: -96 and 96 are accepted and 96.5 is rejected. Negative
				// values pass as well.
				timeBefore = double.Parse(this.txtTimeBefore.Text);
				if (timeBefore < -96 || timeBefore > 96)
				{
					throw new System.ArgumentOutOfRangeException(this.m_ParentAddin.GetResourceString("C2A.Error007" , "Time before occultation must be between -96 and +96 hours"));
				}
			}
			catch
			{
				MessageBox.Show(this.m_ParentAddin.m_HostInfo.Window, this.m_ParentAddin.GetResourceString("C2A.Error008" , "Time before occultation specification is incorrect. Please enter a valid float number between -96 and +96."), this.m_ParentAddin.GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtTimeBefore.SelectAll();
				this.txtTimeBefore.Focus();
				return false;
			}

            // string.Compare treats null as less than any string, so with no stored path and an
            // empty box, ("", null) gives a nonzero result and the stored path becomes "".
            if (string.Compare(this.txtC2awPath.Text, this.m_ParentAddin.m_C2awPath) != 0)
                this.m_ParentAddin.m_C2awPath = this.txtC2awPath.Text;

			// Asteroid display
			this.m_ParentAddin.m_C2awDisplayAsteroid = this.chkDisplayAsteroid.Checked;
            // Settings are written to the add-in only once every field above has been checked,
            // so a failure leaves the stored values untouched.
            this.m_ParentAddin.m_C2awLoadAsteroid = this.chkLoadAsteroid.Checked;

            // Catalog policy
            if (this.optCatalogEvent.Checked)
                this.m_ParentAddin.m_C2awCatalogPolicy = 0;
            else if (this.optCatalogForceSpecified.Checked)
                this.m_ParentAddin.m_C2awCatalogPolicy = 1;
            else
                this.m_ParentAddin.m_C2awCatalogPolicy = 2;
            // If no catalog is selected, SelectedIndex is -1, and -1 is what gets stored. The
            // value is narrowed to a 16-bit integer.
            this.m_ParentAddin.m_C2awForcedCatalog = Convert.ToInt16(this.cmbForcedCatalog.SelectedIndex);

			// Single instance def
            this.m_ParentAddin.m_C2awSingleInstance= this.chkSingleInstance.Checked;

			// Symetry
			this.m_ParentAddin.m_C2awHorizontalSymetry = this.chkHorizontalSymetry.Checked;
			this.m_ParentAddin.m_C2awVerticalSymetry = this.chkVerticalSymetry.Checked;

			// Prepoint track display
            this.m_ParentAddin.m_C2awPrepointTrack = this.chkPrepointTrack.Checked;

            // Map Tyoe
            if (this.optMapTypeEquatorial.Checked)
                this.m_ParentAddin.m_C2awMapType = 0;
            else
                this.m_ParentAddin.m_C2awMapType = 1;

            // These are the parsed values. Rotation and lead time are saved even when their
            // controls are disabled.
            this.m_ParentAddin.m_C2awFieldX = fieldX;
            this.m_ParentAddin.m_C2awFieldY = fieldY;
            this.m_ParentAddin.m_C2awRotation = rotation;
            this.m_ParentAddin.m_C2awTimeBefore = timeBefore;

			// True means every setting has been copied into the add-in.
			return true;
		}

        //---------------------------------------------------------------------
        // Function : Functions .optMapTypeEquatorial_CheckedChanged
        // Purpose  : Managed depending of the map debded to be displayed
        //---------------------------------------------------------------------
        private void optMapTypeEquatorial_CheckedChanged(object sender, EventArgs e)
        {
            // Switching between the two radios raises CheckedChanged on both buttons. Only the one
            // that became checked acts, so each handler tests Checked first.
            if (this.optMapTypeEquatorial.Checked == true)
            {
                // If optMapType has been checked, then enable the controls that apply only to the equatorial map display
                this.chkHorizontalSymetry.Enabled = true;
                this.chkVerticalSymetry.Enabled = true;
                this.txtFieldRotation.Enabled = true;
            }
        }

        //---------------------------------------------------------------------
        // Function : Functions .optMapTypeAltaz_CheckedChanged
        // Purpose  : Managed depending of the map debded to be displayed
        //---------------------------------------------------------------------
        private void optMapTypeAltaz_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the controls keeps their values. Switching back to Equatorial re-enables
            // them with whatever they last held.
            if (this.optMapTypeAltaz.Checked == true)
            {
                // If optMapTypeAltaz has been checked, then disable the controls that apply only to the equatorial map display
                this.chkHorizontalSymetry.Enabled = false;
                this.chkVerticalSymetry.Enabled = false;
                this.txtFieldRotation.Enabled = false;
            }
        }
    }
}
