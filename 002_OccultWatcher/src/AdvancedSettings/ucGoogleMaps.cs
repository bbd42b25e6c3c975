/*
 * Edits the station-marker settings in OWConfig. Three radio buttons pick GMCursorsType. Only the
 * third, own markers, uses the three image addresses and a three-by-four grid of size and anchor
 * boxes. The constructor loads all values from OWConfig.Instance, clamping each one to its box's
 * range. SaveSettings writes back the type, but saves the addresses and numbers only when own
 * markers are chosen, so picking a built-in set leaves the earlier custom values stored.
 */
namespace OccultWatcher.AdvancedSettings
{
    using System;
    using System.Windows.Forms;
    using OccultWatcher.Config;
    using OccultWatcher.Config.Translations;

    /// <summary>
    /// The station markers on the online map (GMCursorTypes): the two sets the planner site offers,
    /// or the user's own images with their sizes and anchor points.
    /// </summary>
    public class ucGoogleMaps : UserControl
    {
        private frmMain m_MainForm;

        private RadioButton[] m_CursorTypes;
        private Label[] m_MarkerLabels;
        private TextBox[] m_MarkerUrls;
        // Size x, size y, anchor x, anchor y for new, own and others' stations.
        private NumericUpDown[,] m_MarkerValues;
        private Label lblValues;

        public ucGoogleMaps(frmMain mainForm)
        {
            m_MainForm = mainForm;
            InitializeComponent();
            for (int i = 0; i < m_CursorTypes.Length; i++)
                m_CursorTypes[i].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.GoogleMaps." + m_CursorTypes[i].Name, m_CursorTypes[i].Text);
            for (int i = 0; i < m_MarkerLabels.Length; i++)
                m_MarkerLabels[i].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.GoogleMaps." + m_MarkerLabels[i].Name, m_MarkerLabels[i].Text);

            OWConfig cfg = OWConfig.Instance;
            m_MarkerUrls[0].Text = cfg.GMMarkerNewStationUrl;
            m_MarkerUrls[1].Text = cfg.GMMarkerMySubmittedStationUrl;
            m_MarkerUrls[2].Text = cfg.GMMarkerOtherSubmittedStationUrl;
            SetValues(0, cfg.GMNewStationSizeX, cfg.GMNewStationSizeY, cfg.GMNewStationAnchorX, cfg.GMNewStationAnchorY);
            SetValues(1, cfg.GMMyStationSizeX, cfg.GMMyStationSizeY, cfg.GMMyStationAnchorX, cfg.GMMyStationAnchorY);
            SetValues(2, cfg.GMOthersStationSizeX, cfg.GMOthersStationSizeY, cfg.GMOthersStationAnchorX, cfg.GMOthersStationAnchorY);

            // A saved type outside 0..2, for example 5, falls back to index 0, the telescope
            // markers.
            m_CursorTypes[cfg.GMCursorsType >= 0 && cfg.GMCursorsType < m_CursorTypes.Length ? cfg.GMCursorsType : 0].Checked = true;
            // Called directly so the address and number boxes start enabled only when own markers
            // are checked.
            rbCursorType_CheckedChanged(this, EventArgs.Empty);
        }

        private void SetValues(int row, params int[] values)
        {
            for (int i = 0; i < values.Length; i++)
                m_MarkerValues[row, i].Value = System.Math.Max(m_MarkerValues[row, i].Minimum, System.Math.Min(m_MarkerValues[row, i].Maximum, values[i]));
        }

        private int Value(int row, int column)
        {
            return (int)m_MarkerValues[row, column].Value;
        }

        internal void SaveSettings()
        {
            OWConfig cfg = OWConfig.Instance;
            // If no button is checked, GMCursorsType keeps its previous value.
            for (int i = 0; i < m_CursorTypes.Length; i++)
            {
                if (m_CursorTypes[i].Checked)
                    cfg.GMCursorsType = i;
            }
            // Index 2 is own markers; for the other two types nothing more is written.
            if (cfg.GMCursorsType != 2)
                return;

            cfg.GMMarkerNewStationUrl = m_MarkerUrls[0].Text;
            cfg.GMMarkerMySubmittedStationUrl = m_MarkerUrls[1].Text;
            cfg.GMMarkerOtherSubmittedStationUrl = m_MarkerUrls[2].Text;
            cfg.GMNewStationSizeX = Value(0, 0);
            cfg.GMNewStationSizeY = Value(0, 1);
            cfg.GMNewStationAnchorX = Value(0, 2);
            cfg.GMNewStationAnchorY = Value(0, 3);
            cfg.GMMyStationSizeX = Value(1, 0);
            cfg.GMMyStationSizeY = Value(1, 1);
            cfg.GMMyStationAnchorX = Value(1, 2);
            cfg.GMMyStationAnchorY = Value(1, 3);
            cfg.GMOthersStationSizeX = Value(2, 0);
            cfg.GMOthersStationSizeY = Value(2, 1);
            cfg.GMOthersStationAnchorX = Value(2, 2);
            cfg.GMOthersStationAnchorY = Value(2, 3);
        }

        private void rbCursorType_CheckedChanged(object sender, EventArgs e)
        {
            // Only the user's own markers take addresses and sizes.
            bool custom = m_CursorTypes[2].Checked;
            foreach (TextBox tbx in m_MarkerUrls)
                tbx.Enabled = custom;
            foreach (NumericUpDown nud in m_MarkerValues)
                nud.Enabled = custom;
        }

        /// <summary>
        /// Builds the controls in code. Each address box gets TabIndex 3+5*row and its four boxes
        /// 4+5*row+col, so row 1 runs from 8 to 12. The control names, such as rbCustomMarkers,
        /// double as translation keys in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            string[] cursorNames = new string[] { "rbTelescopeMarkers", "rbPinMarkers", "rbCustomMarkers" };
            string[] cursorTexts = new string[] { "Telescope markers", "Pin markers", "My own markers:" };
            m_CursorTypes = new RadioButton[3];
            for (int i = 0; i < 3; i++)
            {
                m_CursorTypes[i] = new RadioButton();
                m_CursorTypes[i].AutoSize = true;
                m_CursorTypes[i].Location = new System.Drawing.Point(11, 10 + 23 * i);
                m_CursorTypes[i].Name = cursorNames[i];
                m_CursorTypes[i].TabIndex = i;
                m_CursorTypes[i].Text = cursorTexts[i];
                m_CursorTypes[i].CheckedChanged += new EventHandler(this.rbCursorType_CheckedChanged);
                base.Controls.Add(m_CursorTypes[i]);
            }

            this.lblValues = new Label();
            this.lblValues.AutoSize = true;
            this.lblValues.Location = new System.Drawing.Point(190, 86);
            this.lblValues.Name = "lblValues";
            this.lblValues.Text = "Size X, Y      Anchor X, Y";
            base.Controls.Add(this.lblValues);

            string[] markerNames = new string[] { "lblNewStation", "lblMyStation", "lblOthersStation" };
            string[] markerTexts = new string[] { "New station", "My station", "Other stations" };
            m_MarkerLabels = new Label[3];
            m_MarkerUrls = new TextBox[3];
            m_MarkerValues = new NumericUpDown[3, 4];
            for (int row = 0; row < 3; row++)
            {
                int y = 104 + 50 * row;
                m_MarkerLabels[row] = new Label();
                m_MarkerLabels[row].AutoSize = true;
                m_MarkerLabels[row].Location = new System.Drawing.Point(28, y);
                m_MarkerLabels[row].Name = markerNames[row];
                m_MarkerLabels[row].Text = markerTexts[row];
                base.Controls.Add(m_MarkerLabels[row]);

                m_MarkerUrls[row] = new TextBox();
                m_MarkerUrls[row].Location = new System.Drawing.Point(31, y + 18);
                m_MarkerUrls[row].Name = "tbxMarkerUrl" + row;
                m_MarkerUrls[row].Size = new System.Drawing.Size(150, 20);
                m_MarkerUrls[row].TabIndex = 3 + 5 * row;
                base.Controls.Add(m_MarkerUrls[row]);

                for (int col = 0; col < 4; col++)
                {
                    NumericUpDown nud = new NumericUpDown();
                    nud.Location = new System.Drawing.Point(190 + 46 * col, y + 18);
                    nud.Maximum = 256;
                    nud.Name = "nudMarker" + row + col;
                    nud.Size = new System.Drawing.Size(42, 20);
                    nud.TabIndex = 4 + 5 * row + col;
                    m_MarkerValues[row, col] = nud;
                    base.Controls.Add(nud);
                }
            }
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Name = "ucGoogleMaps";
            base.Size = new System.Drawing.Size(423, 293);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
