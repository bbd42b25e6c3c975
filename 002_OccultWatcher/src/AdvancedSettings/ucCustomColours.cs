/*
 * Lets the user choose a colour scheme and edit each colour of the custom one. The constructor
 * takes the colours of the scheme in use into m_Colors and lists every public field of
 * ColorScheme.CustomColors by reflection. Each row is tagged with its FieldInfo and painted in
 * that colour. Double-clicking a row writes the picked colour back through that field, and
 * GetCustomColors hands the edited object to the caller.
 */
namespace OccultWatcher.AdvancedSettings
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using OccultWatcher.Config;
    using OccultWatcher.Config.Translations;

    /// <summary>
    /// The colour scheme: pastel, bright or the user's own colours, which are picked here.
    /// </summary>
    public class ucCustomColours : UserControl
    {
        private frmMain m_MainForm;
        private ColorScheme.CustomColors m_Colors;

        private Label lblColorScheme;
        protected internal ComboBox cbxColorScheme;
        private ListView lvColors;
        private ColumnHeader colName;
        private ColorDialog colorDialog;

        public ucCustomColours(frmMain mainForm)
        {
            m_MainForm = mainForm;
            InitializeComponent();
            lblColorScheme.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Colours.lblColorScheme", lblColorScheme.Text);

            // The colours start from the scheme in use, so a custom scheme is edited from there.
            m_Colors = OWConfig.Instance.CurrentColorScheme.GetColors();
            // Rows come from the public fields, so a colour field added to CustomColors shows up
            // here without other changes. Every field must hold a Color, or the unboxing cast
            // below throws.
            foreach (FieldInfo fi in typeof(ColorScheme.CustomColors).GetFields())
            {
                ListViewItem item = lvColors.Items.Add(fi.Name);
                item.Tag = fi;
                item.BackColor = (Color)fi.GetValue(m_Colors);
            }

            cbxColorScheme.Items.Add(ColorScheme.ColorSchemeType.Pastel.ToString());
            cbxColorScheme.Items.Add(ColorScheme.ColorSchemeType.Bright.ToString());
            cbxColorScheme.Items.Add(ColorScheme.ColorSchemeType.Custom.ToString());
            // The three items must be added in ColorSchemeType's value order, because the saved
            // index selects an item directly. Setting the index raises SelectedIndexChanged, which
            // enables the colour list only for Custom.
            cbxColorScheme.SelectedIndex = OWConfig.Instance.ColorScheme;
        }

        internal ColorScheme.CustomColors GetCustomColors()
        {
            return m_Colors;
        }

        private void cbxColorScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            lvColors.Enabled = cbxColorScheme.SelectedIndex == (int)ColorScheme.ColorSchemeType.Custom;
        }

        private void lvColors_DoubleClick(object sender, EventArgs e)
        {
            if (lvColors.SelectedItems.Count == 0)
                return;
            ListViewItem item = lvColors.SelectedItems[0];
            colorDialog.Color = item.BackColor;
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                ((FieldInfo)item.Tag).SetValue(m_Colors, colorDialog.Color);
                item.BackColor = colorDialog.Color;
                // The cached ARGB values are reset after each edit so they follow the newly chosen
                // colour.
                m_Colors.ResetARGBCache();
            }
        }

        private void InitializeComponent()
        {
            this.lblColorScheme = new System.Windows.Forms.Label();
            this.cbxColorScheme = new System.Windows.Forms.ComboBox();
            this.lvColors = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.SuspendLayout();
            this.lblColorScheme.AutoSize = true;
            this.lblColorScheme.Location = new System.Drawing.Point(8, 12);
            this.lblColorScheme.Name = "lblColorScheme";
            this.lblColorScheme.Text = "Colour scheme";
            this.cbxColorScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxColorScheme.Location = new System.Drawing.Point(110, 9);
            this.cbxColorScheme.Name = "cbxColorScheme";
            this.cbxColorScheme.Size = new System.Drawing.Size(150, 21);
            this.cbxColorScheme.TabIndex = 0;
            this.cbxColorScheme.SelectedIndexChanged += new System.EventHandler(this.cbxColorScheme_SelectedIndexChanged);
            this.colName.Width = 330;
            this.lvColors.Columns.Add(this.colName);
            this.lvColors.FullRowSelect = true;
            this.lvColors.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvColors.Location = new System.Drawing.Point(11, 40);
            this.lvColors.MultiSelect = false;
            this.lvColors.Name = "lvColors";
            this.lvColors.Size = new System.Drawing.Size(356, 240);
            this.lvColors.TabIndex = 1;
            this.lvColors.View = System.Windows.Forms.View.Details;
            this.lvColors.DoubleClick += new System.EventHandler(this.lvColors_DoubleClick);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.lblColorScheme);
            base.Controls.Add(this.cbxColorScheme);
            base.Controls.Add(this.lvColors);
            base.Name = "ucCustomColours";
            base.Size = new System.Drawing.Size(423, 293);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
