/*
 * Builds its whole layout in code, as a two-column table where each AddRow call adds a label and a
 * control, so rows appear in call order. The header fields are read from SavedProps when the form
 * is created and written back only in btnOK_Click. Equipment-set and template actions, by
 * contrast, change SavedProps.EquipmentSets or the template folder at once, so Cancel does not
 * undo them. One set is shown at a time: m_ShownSet names it, ShowSet and StoreSet copy values
 * between the set and the fields, and ReloadEquipmentSets rebuilds the list after each change.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using OccultWatcher.Addins.ObservationReports;
using OccultWatcher.Reports.ObservationReports;

namespace OccultWatcher.Addins
{
	/// <summary>
	/// Configuration of the reporting add-in: observer details, region, equipment sets and Euraster
	/// templates. It edits SavedProps in place; the caller saves them on OK.
	/// </summary>
	public class frmReportingConfig : Form
	{
		/// <summary>
		/// Two columns filled left to right, so every row takes exactly one label and one control.
		/// </summary>
		private TableLayoutPanel m_Table = new TableLayoutPanel();

		private TextBox tbxObservers, tbxEmail, tbxAddress1, tbxAddress2, tbxPhone, tbxFax;
		private ComboBox cbxRegion, cbxEquipmentSet;
		private TextBox tbxAperture, tbxFocalRatio, tbxMagnification, tbxLongitude, tbxLatitude, tbxAltitude, tbxNearestTown;
		private ComboBox cbxApertureUnit, cbxTelescopeType, cbxTiming, cbxMethod, cbxAltUnit, cbxAltDatum;
		private CheckBox cbxPermanentSite;
		private ListBox lbTemplates;

		/// <summary>
		/// The set whose values the fields show. It is null only while ReloadEquipmentSets switches
		/// the selection, which keeps the change handler from storing the fields into the set being
		/// left.
		/// </summary>
		private EquipmentSet m_ShownSet;

		public frmReportingConfig()
		{
			Text = "IOTA Reporting Add-in Configuration";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			m_Table.ColumnCount = 2;
			m_Table.AutoSize = true;
			m_Table.Dock = DockStyle.Fill;
			Controls.Add(m_Table);

			tbxObservers = AddText("Observers:", "tbxObservers", SavedProps.Observers);
			tbxEmail = AddText("Email:", "tbxEmail", SavedProps.Email);
			tbxAddress1 = AddText("Address:", "tbxAddress1", SavedProps.Address1);
			tbxAddress2 = AddText("City:", "tbxAddress2", SavedProps.Address2);
			tbxPhone = AddText("Phone:", "tbxPhone", SavedProps.Phone);
			tbxFax = AddText("Fax:", "tbxFax", SavedProps.Fax);
			// Listed in the order of ReportingRegion.
			cbxRegion = AddCombo("Region:", "cbxRegion", "Europe", "Asia", "Africa", "Australasia", "North America", "South America");
			// The saved index must be between -1 and 5, or setting SelectedIndex throws.
			cbxRegion.SelectedIndex = SavedProps.Region;

			cbxEquipmentSet = AddCombo("Equipment set:", "cbxEquipmentSet");
			FlowLayoutPanel setButtons = new FlowLayoutPanel();
			setButtons.AutoSize = true;
			setButtons.Controls.Add(NewButton("btnSaveAs", "Save As...", btnSaveAs_Click));
			setButtons.Controls.Add(NewButton("btnRename", "Rename...", btnRename_Click));
			setButtons.Controls.Add(NewButton("btnDelete", "Delete", btnDelete_Click));
			AddRow(string.Empty, setButtons);

			// The equipment fields start empty and are filled by ShowSet from the set chosen in
			// ReloadEquipmentSets.
			tbxAperture = AddText("Aperture:", "tbxAperture", null);
			cbxApertureUnit = AddCombo("Aperture unit:", "cbxApertureUnit", "cm", "in");
			tbxFocalRatio = AddText("Focal ratio:", "tbxFocalRatio", null);
			tbxMagnification = AddText("Magnification:", "tbxMagnification", null);
			cbxTelescopeType = AddCombo("Telescope:", "cbxTelescopeType",
				"Newtonian", "SCT including Cass and Mak", "Refractor", "Dobsonian", "binoculars", "no optical aid", "other");
			cbxTiming = AddCombo("Time source:", "cbxTiming",
				"GPS - time inserted", "GPS - other linking", "Video + audio time signal", "Tape Recorder + time signal",
				"Eye-Ear + time signal", "Stopwatch", "Radio broadcast - calibrated", "other");
			cbxMethod = AddCombo("Timing method:", "cbxMethod",
				"Visual, PE applied", "Visual, standard PE applied", "Visual, no PE applied", "Video with frame analysis",
				"Video, photo or photoelectric", "Only duration timed", "Drift scan", "Preliminary only");
			cbxPermanentSite = new CheckBox();
			cbxPermanentSite.Name = "cbxPermanentSite";
			cbxPermanentSite.Text = "Permanent site";
			cbxPermanentSite.AutoSize = true;
			AddRow(string.Empty, cbxPermanentSite);
			tbxLongitude = AddText("Longitude (deg):", "tbxLongitude", null);
			tbxLatitude = AddText("Latitude (deg):", "tbxLatitude", null);
			tbxAltitude = AddText("Altitude:", "tbxAltitude", null);
			cbxAltUnit = AddCombo("Altitude unit:", "cbxAltUnit", "m", "ft");
			cbxAltDatum = AddCombo("Datum:", "cbxAltDatum", "NAD1927", "WGS84", "EP1950", "Tokyo", "GBSN80", "Other");
			tbxNearestTown = AddText("Nearest town:", "tbxNearestTown", null);

			lbTemplates = new ListBox();
			lbTemplates.Name = "lbTemplates";
			lbTemplates.Height = 60;
			lbTemplates.Width = 250;
			AddRow("Euraster templates:", lbTemplates);
			AddRow(string.Empty, NewButton("btnNewTemplate", "New Template...", btnNewTemplate_Click));

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.AutoSize = true;
			Button btnOK = NewButton("btnOK", "OK", btnOK_Click);
			// Cancel has no handler; its DialogResult closes the dialog without copying the header
			// fields.
			Button btnCancel = NewButton("btnCancel", "Cancel", null);
			btnCancel.DialogResult = DialogResult.Cancel;
			buttons.Controls.Add(btnOK);
			buttons.Controls.Add(btnCancel);
			AddRow(string.Empty, buttons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			// The list is loaded before the handler is attached, so the first selection goes only
			// through ShowSet.
			ReloadEquipmentSets(SavedProps.CurrentEquipmentSetName);
			cbxEquipmentSet.SelectedIndexChanged += cbxEquipmentSet_SelectedIndexChanged;
			ReloadTemplates();
		}

		private void AddRow(string label, Control control)
		{
			Label lbl = new Label();
			lbl.Text = label;
			lbl.AutoSize = true;
			lbl.Anchor = AnchorStyles.Left;
			m_Table.Controls.Add(lbl);
			m_Table.Controls.Add(control);
		}

		private TextBox AddText(string label, string name, string text)
		{
			TextBox tbx = new TextBox();
			tbx.Name = name;
			tbx.Width = 250;
			tbx.Text = text;
			AddRow(label, tbx);
			return tbx;
		}

		private ComboBox AddCombo(string label, string name, params string[] items)
		{
			ComboBox cbx = new ComboBox();
			cbx.Name = name;
			cbx.Width = 250;
			// Only listed items can be chosen, so each SelectedIndex is a position in the item
			// list, which is the value an EquipmentSet stores.
			cbx.DropDownStyle = ComboBoxStyle.DropDownList;
			cbx.Items.AddRange(items);
			AddRow(label, cbx);
			return cbx;
		}

		private static Button NewButton(string name, string text, EventHandler click)
		{
			Button btn = new Button();
			btn.Name = name;
			btn.Text = text;
			btn.AutoSize = true;
			if (click != null)
				btn.Click += click;
			return btn;
		}

		private void ReloadEquipmentSets(string selectName)
		{
			cbxEquipmentSet.Items.Clear();
			// The new-set entry is always first, followed by the saved sets in dictionary order.
			cbxEquipmentSet.Items.Add(EquipmentSet.NewSet);
			foreach (EquipmentSet set in SavedProps.EquipmentSets.Values)
				cbxEquipmentSet.Items.Add(set);

			EquipmentSet selected;
			// Keys are upper-cased names, so "Home" finds the set saved as "HOME"; a null or
			// unknown name selects the new-set entry.
			if (selectName == null || !SavedProps.EquipmentSets.TryGetValue(selectName.ToUpper(), out selected))
				selected = EquipmentSet.NewSet;
			// With m_ShownSet cleared, the change event raised by the next line only shows the
			// selection. The fields are never stored into the set being left, which may just have
			// been deleted or copied.
			m_ShownSet = null;
			cbxEquipmentSet.SelectedItem = selected;
			ShowSet(selected);
		}

		private void ShowSet(EquipmentSet set)
		{
			m_ShownSet = set;
			// Numbers are shown and parsed with the current culture, so 20.5 appears as "20,5"
			// where the comma is the decimal mark, and it reads back the same.
			tbxAperture.Text = set.Aperture.ToString(CultureInfo.CurrentCulture);
			cbxApertureUnit.SelectedIndex = set.ApertureUnit;
			tbxFocalRatio.Text = set.FocalRatio.ToString(CultureInfo.CurrentCulture);
			tbxMagnification.Text = set.Magnification.ToString(CultureInfo.CurrentCulture);
			cbxTelescopeType.SelectedIndex = set.TelescopeType;
			cbxTiming.SelectedIndex = set.Timing;
			cbxMethod.SelectedIndex = set.Method;
			cbxPermanentSite.Checked = set.IsPermanentSite;
			tbxLongitude.Text = set.Longitude.ToString(CultureInfo.CurrentCulture);
			tbxLatitude.Text = set.Latitude.ToString(CultureInfo.CurrentCulture);
			tbxAltitude.Text = set.Altitude.ToString(CultureInfo.CurrentCulture);
			cbxAltUnit.SelectedIndex = set.AltUnit;
			cbxAltDatum.SelectedIndex = set.AltDatum;
			tbxNearestTown.Text = set.NearestTown;
		}

		/// <summary>
		/// Copies the fields into the set; a number that does not parse leaves the set's value.
		/// </summary>
		private void StoreSet(EquipmentSet set)
		{
			double dbl;
			int num;
			// Text such as "abc" keeps the old aperture. The altitude accepts only whole numbers,
			// so "12.5" leaves it unchanged.
			if (double.TryParse(tbxAperture.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dbl)) set.Aperture = dbl;
			set.ApertureUnit = cbxApertureUnit.SelectedIndex;
			if (double.TryParse(tbxFocalRatio.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dbl)) set.FocalRatio = dbl;
			if (double.TryParse(tbxMagnification.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dbl)) set.Magnification = dbl;
			set.TelescopeType = cbxTelescopeType.SelectedIndex;
			set.Timing = cbxTiming.SelectedIndex;
			set.Method = cbxMethod.SelectedIndex;
			set.IsPermanentSite = cbxPermanentSite.Checked;
			if (double.TryParse(tbxLongitude.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dbl)) set.Longitude = dbl;
			if (double.TryParse(tbxLatitude.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dbl)) set.Latitude = dbl;
			if (int.TryParse(tbxAltitude.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out num)) set.Altitude = num;
			set.AltUnit = cbxAltUnit.SelectedIndex;
			set.AltDatum = cbxAltDatum.SelectedIndex;
			set.NearestTown = tbxNearestTown.Text;
		}

		private void cbxEquipmentSet_SelectedIndexChanged(object sender, EventArgs e)
		{
			EquipmentSet selected = cbxEquipmentSet.SelectedItem as EquipmentSet;
			// Re-selecting the set already shown does nothing.
			if (selected == null || selected == m_ShownSet)
				return;
			// Edits of a saved set are kept when another set is chosen; the new-set entry is only
			// kept by Save As.
			if (m_ShownSet != null && m_ShownSet != EquipmentSet.NewSet)
				StoreSet(m_ShownSet);
			ShowSet(selected);
		}

		private string AskName(frmSaveConfigAs.DialogType type)
		{
			using (frmSaveConfigAs frm = new frmSaveConfigAs(type))
			{
				frm.StartPosition = FormStartPosition.CenterParent;
				// Returns the typed name, or null when the dialog is not closed with OK.
				return frm.ShowDialog(this) == DialogResult.OK ? frm.tbxName.Text : null;
			}
		}

		private void btnSaveAs_Click(object sender, EventArgs e)
		{
			string name = AskName(frmSaveConfigAs.DialogType.ConfigurationNew);
			if (name == null)
				return;

			// The new set copies whatever the fields show, even when they show a saved set. That
			// saved set keeps its earlier stored values, because the reload that follows clears
			// m_ShownSet before switching.
			EquipmentSet set = new EquipmentSet();
			StoreSet(set);
			set.ConfigurationName = name;
			// Dictionary.Add throws when the upper-cased name is already a key, so a name that
			// differs from an existing set only in case cannot be added.
			SavedProps.EquipmentSets.Add(name.ToUpper(), set);
			ReloadEquipmentSets(name);
		}

		private void btnRename_Click(object sender, EventArgs e)
		{
			if (m_ShownSet == null || m_ShownSet == EquipmentSet.NewSet)
				return;

			string name = AskName(frmSaveConfigAs.DialogType.ConfigurationEdit);
			if (name == null)
				return;

			// Pending edits are stored first; the same object is then moved from its old
			// upper-cased key to the new one.
			StoreSet(m_ShownSet);
			SavedProps.EquipmentSets.Remove(m_ShownSet.ConfigurationName.ToUpper());
			m_ShownSet.ConfigurationName = name;
			SavedProps.EquipmentSets.Add(name.ToUpper(), m_ShownSet);
			ReloadEquipmentSets(name);
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (m_ShownSet == null || m_ShownSet == EquipmentSet.NewSet)
				return;

			SavedProps.EquipmentSets.Remove(m_ShownSet.ConfigurationName.ToUpper());
			// After a delete, the fields show the new-set entry.
			ReloadEquipmentSets(null);
		}

		private void ReloadTemplates()
		{
			lbTemplates.Items.Clear();
			foreach (string name in SavedProps.GetEurasterTemplateFiles().Keys)
				lbTemplates.Items.Add(name);
		}

		/// <summary>
		/// A new template starts as the blank Euraster report, for the user to fill in.
		/// </summary>
		private void btnNewTemplate_Click(object sender, EventArgs e)
		{
			string name = AskName(frmSaveConfigAs.DialogType.TemplateNew);
			if (name == null)
				return;

			// The file is written at once, named as the typed name plus ".txt" in the templates
			// folder, and it replaces any file of that name.
			File.WriteAllText(Path.Combine(SavedProps.REPORT_TEMPLATES_DIR, name + ".txt"), EurasterHelper.BLANK_EURASTER_TEMPLATE);
			ReloadTemplates();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			SavedProps.Observers = tbxObservers.Text;
			SavedProps.Email = tbxEmail.Text;
			SavedProps.Address1 = tbxAddress1.Text;
			SavedProps.Address2 = tbxAddress2.Text;
			SavedProps.Phone = tbxPhone.Text;
			SavedProps.Fax = tbxFax.Text;
			SavedProps.Region = cbxRegion.SelectedIndex;

			// Only a saved set is stored and remembered as current. With the new-set entry shown,
			// the fields are dropped and the current name is cleared.
			if (m_ShownSet != null && m_ShownSet != EquipmentSet.NewSet)
			{
				StoreSet(m_ShownSet);
				SavedProps.CurrentEquipmentSetName = m_ShownSet.ConfigurationName;
			}
			else
				SavedProps.CurrentEquipmentSetName = string.Empty;

			// Setting DialogResult before Close lets the caller of ShowDialog see OK.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
