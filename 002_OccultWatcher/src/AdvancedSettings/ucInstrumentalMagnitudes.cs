/*
 * A settings panel for choosing the camera model used to calculate instrumental magnitudes, and
 * where star colour magnitudes come from. The constructor fills the controls from OWConfig and
 * rebuilds the camera list from the video camera configuration. Changing the selection then
 * decides whether the details panel and help link are active. Other code reads the result through
 * GetSelectedCameraId and the protected internal controls.
 */
using System;
using System.Windows.Forms;

using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.WebQueries;

namespace OccultWatcher.AdvancedSettings
{
	/// <summary>
	/// Description of ucInstrumentalMagnitudes.
	/// </summary>
	public partial class ucInstrumentalMagnitudes : System.Windows.Forms.UserControl
	{
		static object s_SyncRoot = new Object();

		private frmMain m_MainForm = null;

		private ComboBox cbxSupportedCameras;
		private Label lblInstrCameraDescr;
		private Label lblCameraModel;
		private LinkLabel llblTransformMoreInfo;
		private Label lblQuickChangeDescr;
		private Label lblCalculatedValuesNote;
		protected internal CheckBox cbxEnableQuickDropdown;
		private Panel pnlLocalUCAC4Path;
		private Label lblAcquiringMagnitudes;
		private Button btnBrowseForFolder;
		private Panel pnlInstrMagCompDetails;
		private FolderBrowserDialog folderBrowserDialog;
		protected internal RadioButton rbOnline;
		protected internal RadioButton rbLocalUCAC4;
		protected internal TextBox tbxUCAC4Location;
		private Label lblLimitingMagWarning;
		protected internal CheckBox cbxProvideMagsToAddins;
		private Label lblProvideMagsToAddins;
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		/// 
		internal ucInstrumentalMagnitudes(frmMain mainForm)
		{
			// This must run first, because it creates every control that the following lines set.
			InitializeComponent();
			
			m_MainForm = mainForm;
			
			// Set the strings form the resources
			//
			lblCameraModel.Text =  LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblCameraModel");
			lblInstrCameraDescr.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblInstrCameraDescr");
			lblCalculatedValuesNote.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblCalculatedValuesNote");
			lblAcquiringMagnitudes.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblAcquiringMagnitudes");
			rbOnline.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.rbOnline");
			rbLocalUCAC4.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.rbLocalUCAC4");
			lblCalculatedValuesNote.Text =  LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblCalculatedValuesNote");
			cbxEnableQuickDropdown.Text =  LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.cbxEnableQuickDropdown");
			lblQuickChangeDescr.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblQuickChangeDescr");
			lblLimitingMagWarning.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblLimitingMagWarning");
			lblProvideMagsToAddins.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.lblProvideMagsToAddins");
			cbxProvideMagsToAddins.Text =  LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.cbxProvideMagsToAddins");

			// Init the dropdown list
			
			cbxEnableQuickDropdown.Checked = OWConfig.Instance.InstumentalMagsEnableQuickDropdown;
					
			// Drops the designer's plain string items, which are not SupportedCameraEntry objects
			// and would make GetSelectedCameraId return -1.
			cbxSupportedCameras.Items.Clear();
			
			// The empty entry at index 0 stays selected when no configured camera matches the
			// saved id. Setting SelectedIndex fires cbxSupportedCameras_SelectedIndexChanged.
			cbxSupportedCameras.Items.Add(SupportedCameraEntry.EmptyEntry);
			cbxSupportedCameras.SelectedIndex = 0;

			foreach (VideoCameraData camera in VideoCameraDataManager.CamerasConfig.VideoCameras)
			{
				// Items.Add returns the new item's index. If several cameras share the saved id,
				// the last one ends up selected.
				int selectedIndex = cbxSupportedCameras.Items.Add(new SupportedCameraEntry(camera));
				if (camera.CameraId == OWConfig.Instance.InstumentalMagsSelectedCameraId)
				{
					cbxSupportedCameras.SelectedIndex = selectedIndex;
				}
			}
			
			// Setting this to true fires rbLocalUCAC4_CheckedChanged, which enables the path
			// panel. Setting it to false leaves the designer's default, rbOnline, checked.
			rbLocalUCAC4.Checked = OWConfig.Instance.InstumentalMagsUseLocalUCAC4Catalogue;
			tbxUCAC4Location.Text = OWConfig.Instance.InstumentalMagsLocalUCAC4Path;
			
			cbxProvideMagsToAddins.Checked = OWConfig.Instance.InstumentalMagsGivenToAddins;
		}
		
		void llblTransformMoreInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The Tag was set by cbxSupportedCameras_SelectedIndexChanged to the currently
			// selected camera entry.
			SupportedCameraEntry cameraEntry = llblTransformMoreInfo.Tag as SupportedCameraEntry;
			if( (cameraEntry != null) && !String.IsNullOrEmpty(cameraEntry.HelpLink) )
			{
				System.Diagnostics.Process.Start(cameraEntry.HelpLink);
			}
		}
		
		/// <summary>
		/// Returns the selected entry's CameraId, or -1 when the selected item is not a
		/// SupportedCameraEntry.
		/// </summary>
		public int GetSelectedCameraId()
		{
			SupportedCameraEntry entry = cbxSupportedCameras.SelectedItem as SupportedCameraEntry;
			if(entry!=null)
			{
				return entry.CameraId;
			}
			else
			{
				return -1;
			}
		}
		
		void cbxSupportedCameras_SelectedIndexChanged(object sender, EventArgs e)
		{
			SupportedCameraEntry entry = cbxSupportedCameras.SelectedItem as SupportedCameraEntry;
			// Only an entry with CameraId 0 or above enables the details and link. For example, an
			// entry with id -1 hides the link and disables the panel.
			if( (entry!=null) && (entry.CameraId > -1) )
			{
				string infoMessage = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.InstrMag.llblTransformMoreInfo");
				// The entry's display text is inserted into the localized format string.
				llblTransformMoreInfo.Text = String.Format(infoMessage,entry.ToString());
				llblTransformMoreInfo.Tag = entry;
				if(!llblTransformMoreInfo.Visible)
				{
					llblTransformMoreInfo.Visible = true;
				}
				pnlInstrMagCompDetails.Enabled = true;
			}
			else
			{
				llblTransformMoreInfo.Visible = false;
				pnlInstrMagCompDetails.Enabled = false;
			}
		}
		
		void btnBrowseForFolder_Click(object sender, EventArgs e)
		{
			// Select the path of UCAC4 Folder
			//
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK) 
			{
				// The text box changes only when the dialog returns OK, so cancelling keeps the
				// previous path.
				tbxUCAC4Location.Text = folderBrowserDialog.SelectedPath;
			}
		}
		
		void rbLocalUCAC4_CheckedChanged(object sender, EventArgs e)
		{
			// The UCAC4 path box and browse button are editable only while the local catalogue
			// option is checked.
			pnlLocalUCAC4Path.Enabled = rbLocalUCAC4.Checked;
		}
	}
}
