/*
 * Lets the user pick which columns the events list view shows, set their order and rename them.
 * The constructor fills a checked list with the list view's current columns in their on-screen
 * order, all checked, and then adds every other column type from a fixed list, unchecked. The up
 * and down buttons move the selected entry and keep its checked state, and rename sets the entry's
 * custom name. On OK the list view's columns are rebuilt from the checked entries in list order,
 * keeping earlier widths, and the visible column types are written to the config and saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlriLin.Core.Events;
using OccultWatcher.Config;
using System.Drawing;
using OccultWatcher.Planning;
using OccultWatcher.Config.Translations;
using Shared.Generics;

namespace OccultWatcher {


    /// <summary>
    /// The form is also its own comparer, so the constructor can sort column headers by where they
    /// appear on screen.
    /// </summary>
    public class frmChooseEventColumns : Form, IComparer<ColumnHeader> {


        /// <summary>
        /// List view whose columns are edited; it is changed only when OK is clicked.
        /// </summary>
        ListView           m_lvEvents;
        SafeDictionary<string, AllEventsInfo> m_AllServerEventsInfo;
        /// <summary>
        /// Saved after OK rebuilds the columns, so the new layout is stored.
        /// </summary>
        ListViewMementoHelper m_EventColumnsMemento;

        private IContainer components;
        private Panel panel2;
        private Button btnOK;
        private Button btnCancel;
        private Panel panel1;
        private Button btnRename;
        private Panel pnlClient;
        private CheckedListBox clbColumns;
        private Panel pnlRight;
        private Button btnDown;
        private Button btnUp;


        internal frmChooseEventColumns(
            ListView                     lvEvents,
            EventEntry                  eventEntry,
            SafeDictionary<string, AllEventsInfo>  allServerEventsInfo,
            ListViewMementoHelper       eventColumnsMemento
            ) {

            InitializeComponent();
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

            m_lvEvents             = lvEvents;
            m_EventColumnsMemento  = eventColumnsMemento;
            m_AllServerEventsInfo  = allServerEventsInfo;

            btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("CANCEL");
            btnOK.Text = LanguageManagerFactory.LanguageManager.GetString("OK");
            btnRename.Text = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.btnRename");
            this.Text = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.Title");

            // Removes the placeholder texts that InitializeComponent adds to the list.
            clbColumns.Items.Clear();
            // Column type ids offered by the dialog; ids not currently shown are appended
            // unchecked in this order.
            List<int> events = new List<int>();
            events.Add(1);
            events.Add(2);
            events.Add(3);
            events.Add(27);
            events.Add(24);
            events.Add(4);
            events.Add(22);
            events.Add(25);
            events.Add(5);
            events.Add(7);
            events.Add(17);
            events.Add(18);
            events.Add(8);
            events.Add(9);
            events.Add(16);
            events.Add(10);
            events.Add(11);
            events.Add(12);
            events.Add(14);
            events.Add(15);
            events.Add(19);
            events.Add(20);
            events.Add(21);
            events.Add(6);
            events.Add(13);
            events.Add(23);
            events.Add(26);

            // Columns are kept in creation order, while DisplayIndex follows any reordering done
            // by dragging. Sorting by DisplayIndex gives the order the user sees: headers created
            // A, B, C with display indices 2, 0, 1 are listed B, C, A.
            List<ColumnHeader> sorted = new List<ColumnHeader>();
            foreach (ColumnHeader ch  in m_lvEvents.Columns) {
                sorted.Add(ch);
            }

            sorted.Sort(this);
            EventColumn ec;
            foreach (ColumnHeader ch in sorted) {
                // Headers without an EventColumn tag are skipped; each shown type is taken off the
                // pending list so it is not added a second time unchecked.
                ec = (EventColumn)ch.Tag;
                if (ec != null) {
                    clbColumns.Items.Add(new EventColumn(ec.ColumnType), true);
                    events.Remove(ec.ColumnType);
                }
            }

            foreach (int column in events) {
                clbColumns.Items.Add(new EventColumn(column), false);
            }

            // Nothing is selected yet, so this disables rename, up and down.
            UpdateControls();

            // position the form from our saved state
            PositionMemento.LoadControlPosition(this);

            // set our custom color scheme at the end
            clbColumns.BackColor = OWConfig.Instance.CurrentColorScheme.AllEventsBackground;
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            // make a temp store for the columns we have that contains the width
            Dictionary<int, int> widths = new Dictionary<int, int>();
            // Widths are keyed by column type, so a duplicate type among the headers would make
            // Add throw.
            EventColumn ec;
            foreach (ColumnHeader ch in m_lvEvents.Columns) { 
                ec = (EventColumn)ch.Tag;
                if (ec != null) {
                    widths.Add(ec.ColumnType, ch.Width);
                }
            }

            // Clearing the columns drops their widths, which is why they are captured first.
            m_lvEvents.Columns.Clear();
            OWConfig.Instance.EventsListViewColumnsVisible.Clear();

            // add our selections
            int width;
            // CheckedItems follow list order, so the order set with up and down becomes the new
            // column order.
            foreach (EventColumn eventColumn in clbColumns.CheckedItems) {
                ColumnHeader ch = m_lvEvents.Columns.Add(eventColumn.DisplayName);
                // Columns that were not shown before keep the default width.
                if (widths.TryGetValue(eventColumn.ColumnType, out width)) {
                    ch.Width = width;
                }
                ch.Tag = eventColumn;
                OWConfig.Instance.EventsListViewColumnsVisible.Add(eventColumn.ColumnType);
            }

            // With nothing checked, column type 1 is added alone, so the list view is never left
            // without columns.
            if (m_lvEvents.Columns.Count == 0) {
                EventColumn eventColumn = new EventColumn(1);
                ColumnHeader ch = m_lvEvents.Columns.Add(eventColumn.DisplayName);
                ch.Tag = eventColumn;
                OWConfig.Instance.EventsListViewColumnsVisible.Add(eventColumn.ColumnType);
            }

            OWConfig.Instance.Save();
            m_EventColumnsMemento.SaveControlPosition();

            // Setting DialogResult before Close reports OK to whoever showed the dialog.
            DialogResult = DialogResult.OK;

            // save the position of the form
            PositionMemento.SaveControlPosition(this);
            Close();
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, and then nothing happens.
            EventColumn ec = clbColumns.SelectedItem as EventColumn;
            if (ec != null) {
                frmRenameColumn form = new frmRenameColumn();
                form.lblColumnName.Text = ec.TranslatedTitle;
                form.tbxDisplayName.Text = ec.DisplayName;
                if(form.ShowDialog() == DialogResult.OK) {
                    ec.CustomizedValue = form.tbxDisplayName.Text;
                }
            }
        }

        private void clbColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void UpdateControls() {

            // SelectedIndex is -1 when no item is selected.
            if (clbColumns.SelectedIndex == -1) {
                btnRename.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;
                return;
            }

            btnRename.Enabled = true;
            // The first item cannot move up and the last cannot move down; with 5 items, index 4
            // disables down.
            btnUp.Enabled = clbColumns.SelectedIndex > 0;
            btnDown.Enabled = clbColumns.SelectedIndex < clbColumns.Items.Count - 1;
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            if (clbColumns.SelectedIndex > 0) {
                // swap
                int selected = clbColumns.SelectedIndex;
                object item   = clbColumns.Items[selected];
                bool   chk    = false;
                // The checked state is looked up first because removing the item loses it.
                foreach (int ix in clbColumns.CheckedIndices) {
                    if (ix == selected) {
                        chk = true;
                        break;
                    }
                }

                // Remove and re-insert one slot higher; setting SelectedIndex raises
                // SelectedIndexChanged, which refreshes the buttons.
                clbColumns.Items.RemoveAt(selected);
                clbColumns.Items.Insert(selected - 1, item);
                clbColumns.SelectedIndex = selected - 1;
                clbColumns.SetItemChecked(selected - 1, chk);

            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            if (clbColumns.SelectedIndex < clbColumns.Items.Count - 1) {
                // swap
                int    selected = clbColumns.SelectedIndex;
                object item     = clbColumns.Items[selected];
                bool   chk      = false;
                // Same lookup as in btnUp_Click, for the same reason.
                foreach (int ix in clbColumns.CheckedIndices) {
                    if (ix == selected) {
                        chk = true;
                        break;
                    }
                }

                // Mirror of the up move: the item is re-inserted one slot lower and its check is
                // restored.
                clbColumns.Items.RemoveAt(selected);
                clbColumns.Items.Insert(selected + 1, item);
                clbColumns.SelectedIndex = selected + 1;
                clbColumns.SetItemChecked(selected + 1, chk);
            }
        }

        #region IComparer<ColumnHeader> Members
        /// <summary>
        /// Orders headers by DisplayIndex; a null header sorts before any header, and two nulls are
        /// equal.
        /// </summary>
        public int Compare(ColumnHeader x, ColumnHeader y)
        {
            if (x != null && y != null) {
                return x.DisplayIndex.CompareTo(y.DisplayIndex);
            } else {
                if (x == null && y == null) return 0;
                else if (y == null) return 1;
                return -1;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The items added to clbColumns here are replaced by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            panel2 = new Panel();
            btnRename = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            panel1 = new Panel();
            pnlClient = new Panel();
            clbColumns = new CheckedListBox();
            pnlRight = new Panel();
            btnDown = new Button();
            btnUp = new Button();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            pnlClient.SuspendLayout();
            pnlRight.SuspendLayout();
            this.SuspendLayout();

            panel2.Controls.Add(btnRename);
            panel2.Controls.Add(btnOK);
            panel2.Controls.Add(btnCancel);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new Point(0, 298);
            panel2.Name = "panel2";
            panel2.Size = new Size(311, 34);
            panel2.TabIndex = 1;

            btnRename.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRename.Location = new Point(6, 6);
            btnRename.Name = "btnRename";
            btnRename.Size = new Size(75, 23);
            btnRename.TabIndex = 2;
            btnRename.Text = "Rename";
            btnRename.UseVisualStyleBackColor = true;
            btnRename.Click += new EventHandler(btnRename_Click);

            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Location = new Point(148, 6);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(229, 6);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            panel1.Controls.Add(pnlClient);
            panel1.Controls.Add(pnlRight);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(311, 298);
            panel1.TabIndex = 2;

            pnlClient.Controls.Add(clbColumns);
            pnlClient.Dock = DockStyle.Fill;
            pnlClient.Location = new Point(0, 0);
            pnlClient.Name = "pnlClient";
            pnlClient.Size = new Size(265, 298);
            pnlClient.TabIndex = 4;

            clbColumns.BackColor = Color.FromArgb(244, 245, 255);
            clbColumns.Dock = DockStyle.Fill;
            clbColumns.FormattingEnabled = true;
            clbColumns.Items.AddRange(new object[] {
                "Asteroid Name",
                "Feed Name",
                "Event Date",
                "Star Magnitude",
                "Event Rank",
                "Probability",
                "Travel Distance",
                "Site Distance (fp)",
                "Separation Angle",
                "Shadow Width",
                "Submitted Stations",
                "Last Updated",
                "Max Duration",
                "Magn Drop (V)",
                "Magn Drop (R)",
                "Star Altitude",
                "Sun Altitude"});
            clbColumns.Location = new Point(0, 0);
            clbColumns.Name = "clbColumns";
            clbColumns.Size = new Size(265, 289);
            clbColumns.TabIndex = 3;
            clbColumns.SelectedIndexChanged += new EventHandler(clbColumns_SelectedIndexChanged);

            pnlRight.Controls.Add(btnDown);
            pnlRight.Controls.Add(btnUp);
            pnlRight.Dock = DockStyle.Right;
            pnlRight.Location = new Point(265, 0);
            pnlRight.Name = "pnlRight";
            pnlRight.Size = new Size(46, 298);
            pnlRight.TabIndex = 3;

            btnDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDown.Image = OccultWatcher.Properties.Resources.down;
            btnDown.Location = new Point(6, 123);
            btnDown.Name = "btnDown";
            btnDown.Size = new Size(33, 25);
            btnDown.TabIndex = 1;
            btnDown.UseVisualStyleBackColor = true;
            btnDown.Click += new EventHandler(btnDown_Click);

            btnUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnUp.Image = OccultWatcher.Properties.Resources.up;
            btnUp.Location = new Point(6, 81);
            btnUp.Name = "btnUp";
            btnUp.Size = new Size(33, 25);
            btnUp.TabIndex = 0;
            btnUp.UseVisualStyleBackColor = true;
            btnUp.Click += new EventHandler(btnUp_Click);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(311, 332);
            this.Controls.Add(panel1);
            this.Controls.Add(panel2);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "frmChooseEventColumns";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Visible Columns";
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            pnlClient.ResumeLayout(false);
            pnlRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
