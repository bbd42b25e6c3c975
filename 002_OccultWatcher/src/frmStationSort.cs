/*
 * Shows where the reference lines of one predicted occultation path and each submitted observer
 * position lie across that path, as a sorted, colour-coded table. The constructor takes the most
 * reliable prediction, loads the path and 1-sigma widths into StationEntry's static fields, then
 * builds nine reference entries plus one entry per submitted position. ShowHideStationSortsColumns
 * turns that list into list-view columns and rows, driven by the column ids in
 * OWConfig.Instance.StationSortColumnsVisible. The menu handler edits the same id set and
 * rebuilds, and the copy button reads the finished list view back into a fixed-width text table.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AlriLin.Core.Events;
using System;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Math;
using OccultWatcher.Planning;
using OccultWatcher.WI_Alert.Core.Events;
using System.Text;
using System.Collections;

namespace OccultWatcher
{
	/// <summary>
	/// The form is its own IComparer so that m_Stations.Sort(this) can order rows by
	/// fundamental-plane distance.
	/// </summary>
	public class frmStationSort : Form, IComparer<frmStationSort.StationEntry>
	{
		/// <summary>
		/// Saves and restores the list-view column widths; it is created after the first column
		/// build and written back in FormClosing.
		/// </summary>
		ListViewMementoHelper m_StationsMemento;
		/// <summary>
		/// Taken from the closest path entry; it only decides whether the chord offset menu item is
		/// shown.
		/// </summary>
		bool m_IsNewStyleEvent;

		/// <summary>
		/// Holds the nine reference-line entries followed by one entry per submitted position; it
		/// is re-sorted in place on every rebuild.
		/// </summary>
		List<StationEntry> m_Stations = new List<StationEntry>();

		internal frmStationSort(EventEntry data, string eventKey, SubmittedPossion[] positions)
		{
			InitializeComponent();
			LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

			// From here on the path distances, elements, asteroid name and date all come from the
			// most reliable prediction, not from the entry passed in.
			data = data.MostReliablePrediction;
			PathInterpolator.PathDistances pd =  data.PathDistances;
			this.m_IsNewStyleEvent = pd.ClosestEntry.IsNewStyleEvent;

			// The distance column is always built, so its menu item is shown checked and disabled
			// so that it can't be unchecked.
			this.miOldDistance.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.0") + " (Occult)";
			this.miOldDistance.Checked = true;
			this.miOldDistance.Enabled = false;

			miChordOffset.Text = LanguageManagerFactory.LanguageManager.GetString("ChordOffset");
			// Hiding the item only stops the user from toggling it; ShowHideStationSortsColumns
			// still adds the chord offset column whenever id 10 is in the config.
			miChordOffset.Visible = m_IsNewStyleEvent;
			miColumn2.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.1");
			miColumn3.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.2");
			miColumn4.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.3");
			miColumn5.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblCountry");
			miColumn6.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblAffiliation");
			miColumn7.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.4");
			miColumn8.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.7");
			miColumn9.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.8");
			miColumnCity.Text = LanguageManagerFactory.LanguageManager.GetString("frmUserInfo.lblCity");
			miCloudCover.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.11");
			miEventTime.Text = LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.txtEvTUT");
			miStarAltitude.Text = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.14");

			// Each menu check mirrors one config id, and these ids equal the items' Tag strings,
			// which RebuildListView parses to add or remove ids.
			miChordOffset.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(10);
			miColumn2.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(2);
			miColumn3.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(3);
			miColumn4.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(4);
			miColumn5.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(5);
			miColumn6.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(6);
			miColumn7.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(7);
			miColumn8.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(8);
			miColumn9.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(9);
			miCloudCover.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(11);
			miColumnCity.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(12);
			miEventTime.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(13);
			miStarAltitude.Checked = OWConfig.Instance.StationSortColumnsVisible.Contains(14);

			btnCopy.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.btnCopy");
			btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("SavedSitesForm.btnClose");
			btnVisibleColumns.Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.btnVisibleColumns");

			SwitchListView();

			// The observers grid is bound here but stays hidden until SwitchDataView is called.
			dgBulkSubmit.DataSource = dsObservers.Tables[0];
			Text = string.Format(LanguageManagerFactory.LanguageManager.GetString("StationSort.Title"), data.AsteroidName, data.DateTimeTo.ToString("dd MMM yyyy"));

			// The wait cursor is reset in the finally block even if computing the entries throws.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				double atEarthPath = pd.ClosestEntry.PathWidthOldOrFP;
				double atEarthSigma1 = pd.ClosestEntry.Sigma1WidthOldOrFP;
				// Init must run before any StationEntry is built, because every constructor
				// computes Probability from these static widths. The second value is one sigma
				// step per side: with a path of 100 and a 1-sigma width of 140 it is (140 - 100) /
				// 2 = 20.
				StationEntry.Init(atEarthPath, (atEarthSigma1 - atEarthPath) / 2);

				m_Stations.Add(StationEntry.CenterEntry(data.Occelmnts));

				m_Stations.Add(StationEntry.ShadowEntry(atEarthPath / 2, data.Occelmnts));
				m_Stations.Add(StationEntry.ShadowEntry(-1 * atEarthPath / 2, data.Occelmnts));

				// With path 100 and 1-sigma width 140 the limits come to ±50 for the shadow edges
				// and ±70 for 1 sigma.
				m_Stations.Add(StationEntry.Sigma1Entry(atEarthSigma1 / 2, data.Occelmnts));
				m_Stations.Add(StationEntry.Sigma1Entry(-1 * atEarthSigma1 / 2, data.Occelmnts));

				// The 2-sigma and 3-sigma limits add two and three sigma steps to the shadow
				// half-width: with the numbers above, ±(50 + 40) = ±90 and ±(50 + 60) = ±110.
				m_Stations.Add(StationEntry.Sigma2Entry(atEarthPath / 2 + 2 * (atEarthSigma1 - atEarthPath) / 2, data.Occelmnts));
				m_Stations.Add(StationEntry.Sigma2Entry(-1 * (atEarthPath / 2) - 2 * (atEarthSigma1 - atEarthPath) / 2, data.Occelmnts));

				m_Stations.Add(StationEntry.Sigma3Entry(atEarthPath / 2 + 3 * (atEarthSigma1 - atEarthPath) / 2, data.Occelmnts));
				m_Stations.Add(StationEntry.Sigma3Entry(-1 * (atEarthPath / 2) - 3 * (atEarthSigma1 - atEarthPath) / 2, data.Occelmnts));

				// Each label is "(id) site", and when an observing method is given it is followed
				// by " : method + timing" in lower case.
				foreach (SubmittedPossion pos in positions)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(string.Format("({0}) {1}", pos.PositionId, pos.SiteName));
					if (!string.IsNullOrEmpty(pos.ObservingMethod))
					{
						sb.Append(string.Format(" : {0} + {1}", pos.ObservingMethod.ToLower(), pos.TimingMethod.ToLower()));
					}
					m_Stations.Add(new StationEntry(sb.ToString(), pos, data.Occelmnts));
				}

				ShowHideStationSortsColumns();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			// The fourteen numbers are the default column widths; loading runs after the columns
			// exist so that saved widths apply to them.
			m_StationsMemento = new ListViewMementoHelper(this.lvStations, 14, new int[] { 125, 67, 268, 161, 150, 150, 150, 150, 150, 150, 105, 60, 150, 150 });
			m_StationsMemento.LoadControlPosition();
			this.lvStations.BackColor = OWConfig.Instance.CurrentColorScheme.AllEventsBackground;

			// The 900-pixel width is set before the saved form position is loaded, so a stored
			// size takes precedence.
			if (OWConfig.Instance.IsDefaultStationSortColumns())
			{
				this.Width = 900;
			}
			PositionMemento.LoadControlPosition(this);
		}

		/// <summary>
		/// Only one of the two views fills pnlClient at a time; the other is hidden and undocked.
		/// </summary>
		private void SwitchListView()
		{
			dgBulkSubmit.Visible = false;
			dgBulkSubmit.Dock = DockStyle.None;
			lvStations.Visible = true;
			lvStations.Dock = DockStyle.Fill;
		}

		private void SwitchDataView()
		{
			dgBulkSubmit.Visible = true;
			dgBulkSubmit.Dock = DockStyle.Fill;
			lvStations.Visible = false;
			lvStations.Dock = DockStyle.None;
		}

		/// <summary>
		/// Clear removes both the columns and the rows, so every call rebuilds the table from
		/// scratch. Headers and sub-items are added in the same fixed order, and that order must
		/// stay matched or values land under the wrong heading. Header Tag values use their own
		/// numbering, separate from the config ids.
		/// </summary>
		private void ShowHideStationSortsColumns()
		{
			lvStations.BeginUpdate();
			try
			{
				lvStations.Clear();

				// The distance column is always added first, with no config check.
				ColumnHeader head = lvStations.Columns.Add(miOldDistance.Text);
				head.Tag = 0;

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(10))
				{
					head = lvStations.Columns.Add(miChordOffset.Text);
					head.Tag = 9;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(2))
				{
					head = lvStations.Columns.Add(miColumn2.Text);
					head.Tag = 1;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(11))
				{
					head = lvStations.Columns.Add(LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.11.Short"));
					head.Tag = 10;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(3))
				{
					head = lvStations.Columns.Add(miColumn3.Text);
					head.Tag = 2;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(4))
				{
					head = lvStations.Columns.Add(miColumn4.Text);
					head.Tag = 3;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(13))
				{
					head = lvStations.Columns.Add(miEventTime.Text);
					head.Tag = 13;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(14))
				{
					head = lvStations.Columns.Add(miStarAltitude.Text);
					head.Tag = 14;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(5))
				{
					head = lvStations.Columns.Add(miColumn5.Text);
					head.Tag = 4;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(12))
				{
					head = lvStations.Columns.Add(miColumnCity.Text);
					head.Tag = 12;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(6))
				{
					head = lvStations.Columns.Add(miColumn6.Text);
					head.Tag = 5;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(7))
				{
					head = lvStations.Columns.Add(miColumn7.Text);
					head.Tag = 6;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(8))
				{
					head = lvStations.Columns.Add(miColumn8.Text);
					head.Tag = 7;
				}

				if (OWConfig.Instance.StationSortColumnsVisible.Contains(9))
				{
					head = lvStations.Columns.Add(miColumn9.Text);
					head.Tag = 8;
				}

				// The sort is descending on DistanceFP, so the +110 3-sigma line comes first, the
				// centre line at 0 sits in the middle, and the -110 line comes last, with
				// observers placed between them by their own distance.
				this.m_Stations.Sort(this);
				foreach (StationEntry se in this.m_Stations)
				{
					// NaN marks a reference point that does not fall on the Earth and is shown as
					// "-". Otherwise the text is the distance to one decimal plus the km unit and
					// Direction, padded at the start to 15 characters.
					string distanceString = double.IsNaN(se.OnEarthDistance) ? "-" : string.Format("{0:F1}", se.OnEarthDistance) + " " + LanguageManagerFactory.LanguageManager.GetString("km") + se.Direction;
					ListViewItem item = lvStations.Items.Add(Utils.FillWithStartSpacesToLength(15, distanceString));
					// The colour comes from the entry: green for the centre, blue for the shadow
					// edges, red for the sigma limits and black for submitted positions.
					item.ForeColor = se.color;

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(10))
					{
						// The chord offset shows the raw fundamental-plane distance rounded to a
						// whole number, not the on-Earth distance used in the first column.
						string chordOffsetString = double.IsNaN(se.DistanceFP) ? "-" : string.Format("{0}", (int)System.Math.Round(se.DistanceFP));
						item.SubItems.Add(Utils.FillWithStartSpacesToLength(7, chordOffsetString));
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(2))
					{
						// Zero and NaN both show "-"; any other value is shown as an unsigned
						// percentage, so 0.834 becomes "83.4%".
						string probabilityString = (se.Probability == 0 || double.IsNaN(se.Probability)) ? "-" : string.Format("{0:F1}%", 100 * System.Math.Abs(se.Probability));
						item.SubItems.Add(Utils.FillWithStartSpacesToLength(6, probabilityString));
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(11))
					{
						item.SubItems.Add(Utils.FillWithStartSpacesToLength(6, se.CloudCoverForecast));
					}

					if(OWConfig.Instance.StationSortColumnsVisible.Contains(3))
					{
						item.SubItems.Add(se.Station);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(4))
					{
						item.SubItems.Add(se.Observer);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(13))
					{
						item.SubItems.Add(se.EventTimeUT);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(14))
					{
						item.SubItems.Add(Utils.FillWithStartSpacesToLength(7, se.StarAltitude));
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(5))
					{
						item.SubItems.Add(se.ObserverCountry);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(12))
					{
						item.SubItems.Add(se.ObserverCity);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(6))
					{
						item.SubItems.Add(se.ObserverAffiliation);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(7))
					{
						item.SubItems.Add(se.ObserverEmail);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(8))
					{
						item.SubItems.Add(se.OwnLongLat);
					}

					if (OWConfig.Instance.StationSortColumnsVisible.Contains(9))
					{
						item.SubItems.Add(se.Report);
					}
				}
			}
			finally
			{
				lvStations.EndUpdate();
			}
		}

		/// <summary>
		/// Descending order comes from comparing y with x. Because double.CompareTo ranks NaN below
		/// every number, any NaN distance sorts to the end.
		/// </summary>
		int IComparer<StationEntry>.Compare(StationEntry x, StationEntry y)
		{
			// sort descending
			return y.DistanceFP.CompareTo(x.DistanceFP);
		}

		/// <summary>
		/// Switches between the station list and the observers grid. The button caption then names
		/// the view the next click will switch to, and the update button is shown only with the
		/// grid.
		/// </summary>
		private void btnBulkSubmit_Click(object sender, EventArgs e)
		{
			if (dgBulkSubmit.Visible)
			{
				SwitchListView();
				btnBulkSubmit.Text = "My Observers";
				btnUpdateSites.Visible = false;
			}
			else
			{
				SwitchDataView();
				btnBulkSubmit.Text = "Station Sorts";
				btnUpdateSites.Visible = true;
			}
		}

		private void btnUpdateSites_Click(object sender, EventArgs e)
		{
		}


		/// <summary>
		/// Builds a plain-text copy of whatever columns are currently shown. Header cells get one
		/// space on each side and body cells get three trailing spaces, and lengths tracks the
		/// widest cell in each column. Every row must have at least as many sub-items as there are
		/// columns, which ShowHideStationSortsColumns ensures.
		/// </summary>
		private void btnCopy_Click(object sender, EventArgs e)
		{
			List<List<string>> lines = new List<List<string>>();
			List<int> lengths = new List<int>();

			List<string> header = new List<string>();
			for (int i = 0; i < lvStations.Columns.Count; i++)
			{
				header.Add(" " + lvStations.Columns[i].Text + " ");
				lengths.Add(header[i].Length);
			}
			lines.Add(header);

			foreach (ListViewItem item in lvStations.Items)
			{
				List<string> l = new List<string>();
				for (int i = 0; i < lvStations.Columns.Count; i++)
				{
					l.Add(item.SubItems[i].Text + "   ");
					if (lengths[i] < l[i].Length) lengths[i] = l[i].Length;
				}
				lines.Add(l);
			}

			for (int j = 1; j < lines.Count; j++)
			{
				List<string> l = lines[j];
				for (int i = 0; i < lvStations.Columns.Count; i++)
				{
					// Alignment depends only on column position: the first four columns are
					// right-aligned and the rest left-aligned, whatever those columns hold.
					if (i < 4)
						l[i] = Utils.FillWithStartSpacesToLength(lengths[i], l[i]);
					else
						l[i] = Utils.FillWithEndSpacesToLength(lengths[i], l[i]);
				}
			}

			List<string> line = new List<string>();
			for (int i = 0; i < lvStations.Columns.Count; i++)
			{
				string s = lines[0][i];
				// Headers are centred, with the larger half of the spare space placed before the
				// text. For a width of 15 and " Distance " (10 characters), ld is 5, so 3 spaces
				// go before it and 2 after.
				int ld = lengths[i] - s.Length;
				int left = ld / 2;
				int right = ld - left;
				if (right > 0) s = Utils.FillWithStartSpacesToLength(right + s.Length, s);
				if (left > 0) s = Utils.FillWithEndSpacesToLength(left + s.Length, s);
				lines[0][i] = s;

				// Builds a row of dashes as wide as each column; it is inserted as the second
				// line, under the header.
				line.Add(Utils.FillWithEndSpacesToLength(lengths[i], string.Empty, '-'));
			}
			lines.Insert(1, line);

			StringBuilder sb = new StringBuilder();
			foreach (List<string> l in lines)
			{
				for (int i = 0; i < lvStations.Columns.Count; i++)
				{
					sb.Append(l[i]);
				}
				sb.AppendLine();
			}

			// Whatever was on the clipboard is cleared before the table text is put there.
			Clipboard.Clear();
			Clipboard.SetText(sb.ToString());
		}

		/// <summary>
		/// Saves the column widths and the form position that the constructor loaded.
		/// </summary>
		private void frmStationSort_FormClosing(object sender, FormClosingEventArgs e)
		{
			m_StationsMemento.SaveControlPosition();

			PositionMemento.SaveControlPosition(this);
		}

		private void btnVisibleColumns_Click(object sender, EventArgs e)
		{
			// Opens the column menu anchored to the button's top-left corner and extending up and
			// to the right.
			mnuVisibleColumns.Show(btnVisibleColumns, new Point(0, 0), System.Windows.Forms.ToolStripDropDownDirection.AboveRight);
		}


		/// <summary>
		/// Handles clicks on every column menu item. Because CheckOnClick is set, Checked already
		/// holds the new state when Click fires. The config id is taken from the item's Tag, added
		/// or removed only if needed so no duplicates appear, and saved at once. The table is then
		/// rebuilt and the column widths are reset, because the set of columns has changed.
		/// </summary>
		private void RebuildListView(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi != null)
			{
				int colIx = 1;
				// If the Tag does not parse as a number the config is left alone, but the table is
				// still rebuilt.
				if (int.TryParse((string)mi.Tag, out colIx))
				{
					if (mi.Checked)
					{
						if (!OWConfig.Instance.StationSortColumnsVisible.Contains(colIx)) OWConfig.Instance.StationSortColumnsVisible.Add(colIx);
					}
					else
					{
						if (OWConfig.Instance.StationSortColumnsVisible.Contains(colIx)) OWConfig.Instance.StationSortColumnsVisible.Remove(colIx);
					}
					OWConfig.Instance.Save();
				}

				ShowHideStationSortsColumns();

				m_StationsMemento.ResetControlPosition();
			}
		}

		#region Windows Forms Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes the designer's component container, which owns the column menu, then the form
		/// itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The column headers and menu check states set here are replaced at run
		/// time: the columns are cleared and rebuilt from config, and the checks are set from
		/// config in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnVisibleColumns = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnUpdateSites = new System.Windows.Forms.Button();
			this.btnBulkSubmit = new System.Windows.Forms.Button();
			this.pnlClient = new System.Windows.Forms.Panel();
			this.dgBulkSubmit = new System.Windows.Forms.DataGridView();
			this.lvStations = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.dsObservers = new Observers();
			this.mnuVisibleColumns = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miColumn9 = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn8 = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn7 = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn6 = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumnCity = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn5 = new System.Windows.Forms.ToolStripMenuItem();
			this.miStarAltitude = new System.Windows.Forms.ToolStripMenuItem();
			this.miEventTime = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn4 = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn3 = new System.Windows.Forms.ToolStripMenuItem();
			this.miCloudCover = new System.Windows.Forms.ToolStripMenuItem();
			this.miColumn2 = new System.Windows.Forms.ToolStripMenuItem();
			this.miChordOffset = new System.Windows.Forms.ToolStripMenuItem();
			this.miOldDistance = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1.SuspendLayout();
			this.pnlClient.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgBulkSubmit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dsObservers)).BeginInit();
			this.mnuVisibleColumns.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnVisibleColumns);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnCopy);
			this.panel1.Controls.Add(this.btnUpdateSites);
			this.panel1.Controls.Add(this.btnBulkSubmit);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 351);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(769, 34);
			this.panel1.TabIndex = 2;
			// 
			// btnVisibleColumns
			// 
			this.btnVisibleColumns.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnVisibleColumns.Location = new System.Drawing.Point(3, 6);
			this.btnVisibleColumns.Name = "btnVisibleColumns";
			this.btnVisibleColumns.Size = new System.Drawing.Size(128, 23);
			this.btnVisibleColumns.TabIndex = 5;
			this.btnVisibleColumns.Text = "Visible Columns";
			this.btnVisibleColumns.UseVisualStyleBackColor = true;
			this.btnVisibleColumns.Click += new System.EventHandler(this.btnVisibleColumns_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(679, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(82, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnCopy
			// 
			this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCopy.Location = new System.Drawing.Point(586, 6);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(82, 23);
			this.btnCopy.TabIndex = 3;
			this.btnCopy.Text = "Copy";
			this.btnCopy.UseVisualStyleBackColor = true;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnUpdateSites
			// 
			this.btnUpdateSites.Location = new System.Drawing.Point(259, 3);
			this.btnUpdateSites.Name = "btnUpdateSites";
			this.btnUpdateSites.Size = new System.Drawing.Size(82, 23);
			this.btnUpdateSites.TabIndex = 2;
			this.btnUpdateSites.Text = "Update Sites";
			this.btnUpdateSites.UseVisualStyleBackColor = true;
			this.btnUpdateSites.Visible = false;
			this.btnUpdateSites.Click += new System.EventHandler(this.btnUpdateSites_Click);
			// 
			// btnBulkSubmit
			// 
			this.btnBulkSubmit.Location = new System.Drawing.Point(347, 3);
			this.btnBulkSubmit.Name = "btnBulkSubmit";
			this.btnBulkSubmit.Size = new System.Drawing.Size(82, 23);
			this.btnBulkSubmit.TabIndex = 1;
			this.btnBulkSubmit.Text = "My Observers";
			this.btnBulkSubmit.UseVisualStyleBackColor = true;
			this.btnBulkSubmit.Visible = false;
			this.btnBulkSubmit.Click += new System.EventHandler(this.btnBulkSubmit_Click);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.dgBulkSubmit);
			this.pnlClient.Controls.Add(this.lvStations);
			this.pnlClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlClient.Location = new System.Drawing.Point(0, 0);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(769, 351);
			this.pnlClient.TabIndex = 3;
			// 
			// dgBulkSubmit
			// 
			this.dgBulkSubmit.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgBulkSubmit.Location = new System.Drawing.Point(3, 41);
			this.dgBulkSubmit.Name = "dgBulkSubmit";
			this.dgBulkSubmit.Size = new System.Drawing.Size(593, 187);
			this.dgBulkSubmit.TabIndex = 1;
			// 
			// lvStations
			// 
			this.lvStations.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
			this.lvStations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader5,
			this.columnHeader2,
			this.columnHeader4,
			this.columnHeader3,
			this.columnHeader1,
			this.columnHeader6,
			this.columnHeader7,
			this.columnHeader8});
			this.lvStations.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvStations.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lvStations.FullRowSelect = true;
			this.lvStations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvStations.Location = new System.Drawing.Point(0, 0);
			this.lvStations.Name = "lvStations";
			this.lvStations.Size = new System.Drawing.Size(769, 351);
			this.lvStations.TabIndex = 0;
			this.lvStations.UseCompatibleStateImageBehavior = false;
			this.lvStations.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Distance";
			this.columnHeader5.Width = 115;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Prob.";
			this.columnHeader2.Width = 67;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Station info";
			this.columnHeader4.Width = 268;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Submitted by";
			this.columnHeader3.Width = 161;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Email";
			this.columnHeader1.Width = 150;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Width = 150;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Width = 150;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Width = 150;
			// 
			// dsObservers
			// 
			this.dsObservers.DataSetName = "Observers";
			this.dsObservers.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// mnuVisibleColumns
			// 
			this.mnuVisibleColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miColumn9,
			this.miColumn8,
			this.miColumn7,
			this.miColumn6,
			this.miColumnCity,
			this.miColumn5,
			this.miStarAltitude,
			this.miEventTime,
			this.miColumn4,
			this.miColumn3,
			this.miCloudCover,
			this.miColumn2,
			this.miChordOffset,
			this.miOldDistance});
			this.mnuVisibleColumns.Name = "mnuVisibleColumns";
			this.mnuVisibleColumns.Size = new System.Drawing.Size(186, 334);
			// 
			// miColumn9
			// 
			this.miColumn9.CheckOnClick = true;
			this.miColumn9.Name = "miColumn9";
			this.miColumn9.Size = new System.Drawing.Size(185, 22);
			this.miColumn9.Tag = "9";
			this.miColumn9.Text = "Observation report";
			this.miColumn9.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn8
			// 
			this.miColumn8.CheckOnClick = true;
			this.miColumn8.Name = "miColumn8";
			this.miColumn8.Size = new System.Drawing.Size(185, 22);
			this.miColumn8.Tag = "8";
			this.miColumn8.Text = "Long/Lat";
			this.miColumn8.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn7
			// 
			this.miColumn7.Checked = true;
			this.miColumn7.CheckOnClick = true;
			this.miColumn7.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miColumn7.Name = "miColumn7";
			this.miColumn7.Size = new System.Drawing.Size(185, 22);
			this.miColumn7.Tag = "7";
			this.miColumn7.Text = "Email address";
			this.miColumn7.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn6
			// 
			this.miColumn6.CheckOnClick = true;
			this.miColumn6.Name = "miColumn6";
			this.miColumn6.Size = new System.Drawing.Size(185, 22);
			this.miColumn6.Tag = "6";
			this.miColumn6.Text = "Affiliation";
			this.miColumn6.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumnCity
			// 
			this.miColumnCity.CheckOnClick = true;
			this.miColumnCity.Name = "miColumnCity";
			this.miColumnCity.Size = new System.Drawing.Size(185, 22);
			this.miColumnCity.Tag = "12";
			this.miColumnCity.Text = "City";
			this.miColumnCity.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn5
			// 
			this.miColumn5.CheckOnClick = true;
			this.miColumn5.Name = "miColumn5";
			this.miColumn5.Size = new System.Drawing.Size(185, 22);
			this.miColumn5.Tag = "5";
			this.miColumn5.Text = "Country";
			this.miColumn5.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miStarAltitude
			// 
			this.miStarAltitude.CheckOnClick = true;
			this.miStarAltitude.Name = "miStarAltitude";
			this.miStarAltitude.Size = new System.Drawing.Size(185, 22);
			this.miStarAltitude.Tag = "14";
			this.miStarAltitude.Text = "Star altitude";
			this.miStarAltitude.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miEventTime
			// 
			this.miEventTime.CheckOnClick = true;
			this.miEventTime.Name = "miEventTime";
			this.miEventTime.Size = new System.Drawing.Size(185, 22);
			this.miEventTime.Tag = "13";
			this.miEventTime.Text = "Event time";
			this.miEventTime.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn4
			// 
			this.miColumn4.Checked = true;
			this.miColumn4.CheckOnClick = true;
			this.miColumn4.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miColumn4.Name = "miColumn4";
			this.miColumn4.Size = new System.Drawing.Size(185, 22);
			this.miColumn4.Tag = "4";
			this.miColumn4.Text = "Submitted by";
			this.miColumn4.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn3
			// 
			this.miColumn3.Checked = true;
			this.miColumn3.CheckOnClick = true;
			this.miColumn3.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miColumn3.Name = "miColumn3";
			this.miColumn3.Size = new System.Drawing.Size(185, 22);
			this.miColumn3.Tag = "3";
			this.miColumn3.Text = "Station Info";
			this.miColumn3.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miCloudCover
			// 
			this.miCloudCover.CheckOnClick = true;
			this.miCloudCover.Name = "miCloudCover";
			this.miCloudCover.Size = new System.Drawing.Size(185, 22);
			this.miCloudCover.Tag = "11";
			this.miCloudCover.Text = "Cloud cover forecast";
			this.miCloudCover.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miColumn2
			// 
			this.miColumn2.Checked = true;
			this.miColumn2.CheckOnClick = true;
			this.miColumn2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miColumn2.Name = "miColumn2";
			this.miColumn2.Size = new System.Drawing.Size(185, 22);
			this.miColumn2.Tag = "2";
			this.miColumn2.Text = "Probability";
			this.miColumn2.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miChordOffset
			// 
			this.miChordOffset.CheckOnClick = true;
			this.miChordOffset.Name = "miChordOffset";
			this.miChordOffset.Size = new System.Drawing.Size(185, 22);
			this.miChordOffset.Tag = "10";
			this.miChordOffset.Text = "Chord Offset";
			this.miChordOffset.Click += new System.EventHandler(this.RebuildListView);
			// 
			// miOldDistance
			// 
			this.miOldDistance.Checked = true;
			this.miOldDistance.CheckOnClick = true;
			this.miOldDistance.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miOldDistance.Name = "miOldDistance";
			this.miOldDistance.Size = new System.Drawing.Size(185, 22);
			this.miOldDistance.Tag = "1";
			this.miOldDistance.Text = "Distance";
			this.miOldDistance.Click += new System.EventHandler(this.RebuildListView);
			// 
			// frmStationSort
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(769, 385);
			this.Controls.Add(this.pnlClient);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "frmStationSort";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmStationSort";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmStationSort_FormClosing);
			this.panel1.ResumeLayout(false);
			this.pnlClient.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgBulkSubmit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dsObservers)).EndInit();
			this.mnuVisibleColumns.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel pnlClient;
		private System.Windows.Forms.ListView lvStations;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button btnBulkSubmit;
		private System.Windows.Forms.DataGridView dgBulkSubmit;
		private System.Windows.Forms.Button btnUpdateSites;
		/// <summary>
		/// Typed data set whose first table feeds the observers grid.
		/// </summary>
		private Observers dsObservers;
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button btnVisibleColumns;
		private System.Windows.Forms.ContextMenuStrip mnuVisibleColumns;
		private System.Windows.Forms.ToolStripMenuItem miColumn3;
		private System.Windows.Forms.ToolStripMenuItem miColumn2;
		private System.Windows.Forms.ToolStripMenuItem miOldDistance;
		private System.Windows.Forms.ToolStripMenuItem miColumn8;
		private System.Windows.Forms.ToolStripMenuItem miColumn7;
		private System.Windows.Forms.ToolStripMenuItem miColumn4;
		private System.Windows.Forms.ToolStripMenuItem miColumn6;
		private System.Windows.Forms.ToolStripMenuItem miColumn5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ToolStripMenuItem miColumn9;
		private System.Windows.Forms.ToolStripMenuItem miChordOffset;
		private System.Windows.Forms.ToolStripMenuItem miCloudCover;
		private System.Windows.Forms.ToolStripMenuItem miColumnCity;
		private System.Windows.Forms.ToolStripMenuItem miStarAltitude;
		private System.Windows.Forms.ToolStripMenuItem miEventTime;

		#endregion

		/// <summary>
		/// One row of the table. The private constructor builds the reference lines, which have
		/// IsSpecial set and fixed colours. The public constructor builds a row from a submitted
		/// position. The path widths are static, so every instance uses whatever the last Init call
		/// stored.
		/// </summary>
		internal class StationEntry
		{
			/// <summary>
			/// Set by Init and read only when an entry computes its Probability.
			/// </summary>
			private static double s_pathWidth, s_sigma1Width;

			internal static void Init(double pathWidth, double sigma1Width)
			{
				s_pathWidth = pathWidth;
				s_sigma1Width = sigma1Width;
			}

			public readonly bool IsSpecial;
			/// <summary>
			/// Signed distance from the centre line on the fundamental plane; its sign is the side
			/// of the path and it is the sort key.
			/// </summary>
			public readonly double DistanceFP;
			/// <summary>
			/// DistanceFP divided by the elements' vertical scale factor, equal to DistanceFP when
			/// no elements exist, or NaN for a reference point not on the Earth.
			/// </summary>
			public readonly double OnEarthDistance;
			public readonly double Probability;
			public readonly string CloudCoverForecast;
			public readonly string Observer;
			public readonly string Station;
			public readonly string ObserverEmail;
			public readonly Color color;
			public readonly string ObserverCountry;
			public readonly string ObserverCity;
			public readonly string ObserverAffiliation;
			public readonly bool IsOwnPosition;
			public readonly string OwnLongLat;
			public readonly string Report;
			public readonly string EventTimeUT;
			public readonly string StarAltitude;
			/// <summary>
			/// Defaults to three spaces so that distance text lines up on rows that have no
			/// observer direction.
			/// </summary>
			public readonly string Direction = "   ";

			public StationEntry(string stationName, SubmittedPossion pos, Occelmnt occ)
			{
				IsSpecial = false;
				DistanceFP = pos.DistanceFP;
				// Probability depends only on the unsigned distance, so positions at equal
				// distance on either side get the same value.
				Probability = NormalPDF.SingleObserverProbability(System.Math.Abs(DistanceFP), s_pathWidth, s_sigma1Width);
				Observer = pos.ObserverName;
				Station = stationName;
				// The login is shown as the email only when the observer made it public; otherwise
				// the cell is empty.
				ObserverEmail = pos.PublicEmail ? pos.ObserverLogin : string.Empty;
				color = Color.Black;
				ObserverCountry = pos.ObserverCountry;
				ObserverCity = pos.ObserverCity;
				ObserverAffiliation = pos.ObserverAffiliation;
				IsOwnPosition = pos.IsOwnPosition;
				// Coordinates are shown only for the user's own positions, as "lng;lat" rounded to
				// five decimals.
				OwnLongLat = pos.IsOwnPosition ? LongLat(pos.Longitude, pos.Latitude) : "";

				// With no elements there is no projection: the fundamental-plane distance is shown
				// as is, time and altitude are "-", and Direction keeps its default.
				if (occ == null)
				{
					OnEarthDistance = pos.DistanceFP;
					EventTimeUT = "-";
					StarAltitude = "-";
				}
				else
				{
					double H = 0;
					double T1, T2, xcs, ycs, T3, T4;
					// Own positions use exact coordinates and other positions use the degraded
					// ones. H starts at 0 and comes back as the hour offset of closest approach.
					FundPlane.GetTforMinimumDistance(occ, pos.IsOwnPosition ? pos.Longitude : pos.LongitudeDegraded, pos.IsOwnPosition ? pos.Latitude : pos.LatitudeDegraded, 0, ref H, out T1, out T2, out xcs, out ycs, out T3, out T4);

					bool fc;
					FundPlane.CentrePathByTime(occ, H, 0, out fc, out xcs, out ycs);

					DateTime dt = occ.EventDateTime.AddHours(H);
					DateTime d = dt;
					// Rounds to the nearest second before HH:mm:ss drops the fraction:
					// 12:34:56.600 becomes 12:34:57, while 12:34:56.400 stays 12:34:56.
					if (dt.Millisecond >= 500) d = d.AddSeconds(1);
					EventTimeUT = d.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT");

					double alt, az;
					// Right ascension is converted from hours to degrees by multiplying by 15. The
					// altitude uses the unrounded time dt, not the rounded display time.
					xephem.AltAzCoords(occ.StarRAHours * 15, occ.StarDEDeg, pos.IsOwnPosition ? pos.Latitude : pos.LatitudeDegraded, pos.IsOwnPosition ? pos.Longitude : pos.LongitudeDegraded, dt, out alt, out az);
					// Altitude is shown rounded to whole degrees, followed by the star's compass
					// direction padded to two characters.
					StarAltitude = string.Format("{0}° {1}", (int)System.Math.Round(alt), Utils.FillWithEndSpacesToLength(2, OWConfig.Instance.GetStarDirection(az)));

					OnEarthDistance = pos.DistanceFP / occ.VerticalScaleFactor;

					Direction = " " + Utils.FillWithEndSpacesToLength(2, pos.ObserverDirection);
				}

				// Statuses not listed here leave Report null. If a comment exists, the null adds
				// nothing to the concatenation, so the text then starts with ", ".
				if (pos.ReportedStatus == (int)OccultationStatus.Occultation)
				{
					Report = string.Format(LanguageManagerFactory.LanguageManager.GetString("txtObservedOccultation"), pos.ReportedDuration);
				}
				else if (pos.ReportedStatus == (int)OccultationStatus.Miss)
				{
					Report = LanguageManagerFactory.LanguageManager.GetString("txtObservedAMiss");
				}
				else if (pos.ReportedStatus == (int)OccultationStatus.Clouded || pos.ReportedStatus == (int)OccultationStatus.Failed)
				{
					Report = LanguageManagerFactory.LanguageManager.GetString("txtWasCloudedOrFailed");
				}
				else if (pos.ReportedStatus == (int)OccultationStatus.PartialOccultation)
				{
					Report = LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.4");
				}
				else if (pos.ReportedStatus == (int)OccultationStatus.ProbableMiss)
				{
					Report = LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.5");
				}

				if (!string.IsNullOrEmpty(pos.ReportedComment))
				{
					Report = Report + ", " + pos.ReportedComment;
				}

				// Values 0 to 10 are in tenths: 7 becomes "70%". Anything outside that range,
				// including -1, shows "-".
				if (pos.CloudCoverForecast > -1 && pos.CloudCoverForecast < 11)
				{
					CloudCoverForecast = string.Format("{0}%", pos.CloudCoverForecast * 10);
				}
				else
				{
					CloudCoverForecast = "-";
				}
			}

			private string LongLat(double lng, double lat)
			{
				return string.Format("{0};{1}", System.Math.Round(lng, 5), System.Math.Round(lat, 5));
			}

			/// <summary>
			/// Builds a reference-line row. isOnEarth comes from the out flag of CentrePathByTime,
			/// and observer-specific fields stay empty.
			/// </summary>
			private StationEntry(double distanceFP, string observer, string station, Color clr, Occelmnt occ, bool isOnEarth)
			{
				IsSpecial = true;
				DistanceFP = distanceFP;

				CloudCoverForecast = "-";

				// Using the earlier numbers, a 70 limit with a scale factor of 2 gives 35 on
				// Earth, a null element set gives 70, and an off-Earth point gives NaN.
				if (occ == null)
				{
					OnEarthDistance = distanceFP;
				}
				else if (isOnEarth)
				{
					OnEarthDistance = distanceFP / occ.VerticalScaleFactor;
				}
				else
				{
					OnEarthDistance = double.NaN;
				}

				Probability = NormalPDF.SingleObserverProbability(System.Math.Abs(distanceFP), s_pathWidth, s_sigma1Width);
				Observer = observer;
				Station = station;
				ObserverEmail = string.Empty;
				color = clr;
				ObserverCountry = string.Empty;
				ObserverCity = string.Empty;
				ObserverAffiliation = string.Empty;
			}

			/// <summary>
			/// The centre line sits at distance 0 and is green. Without elements, fch stays true,
			/// so the on-Earth distance equals the distance.
			/// </summary>
			public static StationEntry CenterEntry(Occelmnt occ)
			{
				bool fch = true;
				double xch, ych;
				if (occ != null)
				{
					FundPlane.CentrePathByTime(occ, 0, 0, out fch, out xch, out ych);
				}
				StationEntry se = new StationEntry(0, "", LanguageManagerFactory.LanguageManager.GetString("StationSort.txtCenterRLLine"), Color.Green, occ, fch);
				return se;
			}

			/// <summary>
			/// A positive distance is labelled as the right limit and any other value as the left
			/// limit. The selector passed to CentrePathByTime is ±1, with its sign following the
			/// side.
			/// </summary>
			public static StationEntry ShadowEntry(double distanceFP, Occelmnt occ)
			{
				bool fch = true;
				double xch, ych;
				if (occ != null)
				{
					FundPlane.CentrePathByTime(occ, 0, distanceFP > 0 ? 1 : -1, out fch, out xch, out ych);
				}
				StationEntry se = new StationEntry(distanceFP, "", distanceFP > 0 ? LanguageManagerFactory.LanguageManager.GetString("StationSort.txtRightLimit") : LanguageManagerFactory.LanguageManager.GetString("StationSort.txtLeftLimit"), Color.Blue, occ, fch);
				return se;
			}

			/// <summary>
			/// Same pattern as ShadowEntry but red, with labels for the 1-sigma limits and a
			/// selector of ±2.
			/// </summary>
			public static StationEntry Sigma1Entry(double distanceFP, Occelmnt occ)
			{
				bool fch = true;
				double xch, ych;
				if (occ != null)
				{
					FundPlane.CentrePathByTime(occ, 0, distanceFP > 0 ? 2 : -2, out fch, out xch, out ych);
				}
				StationEntry se = new StationEntry(distanceFP, "", distanceFP > 0 ? LanguageManagerFactory.LanguageManager.GetString("StationSort.txtRightLimit1Sigma") : LanguageManagerFactory.LanguageManager.GetString("StationSort.txtLeftLimit1Sigma"), Color.Red, occ, fch);
				return se;
			}

			/// <summary>
			/// 2-sigma limits, red, passing ±4 as the selector.
			/// </summary>
			public static StationEntry Sigma2Entry(double distanceFP, Occelmnt occ)
			{
				bool fch = true;
				double xch, ych;
				if (occ != null)
				{
					FundPlane.CentrePathByTime(occ, 0, distanceFP > 0 ? 4 : -4, out fch, out xch, out ych);
				}
				StationEntry se = new StationEntry(distanceFP, "", distanceFP > 0 ? LanguageManagerFactory.LanguageManager.GetString("StationSort.txtRightLimit2Sigma") : LanguageManagerFactory.LanguageManager.GetString("StationSort.txtLeftLimit2Sigma"), Color.Red, occ, fch);
				return se;
			}

			/// <summary>
			/// 3-sigma limits, red, passing ±3 as the selector.
			/// </summary>
			public static StationEntry Sigma3Entry(double distanceFP, Occelmnt occ)
			{
				bool fch = true;
				double xch, ych;
				if (occ != null)
				{
					FundPlane.CentrePathByTime(occ, 0, distanceFP > 0 ? 3 : -3, out fch, out xch, out ych);
				}
				StationEntry se = new StationEntry(distanceFP, "", distanceFP > 0 ? LanguageManagerFactory.LanguageManager.GetString("StationSort.txtRightLimit3Sigma") : LanguageManagerFactory.LanguageManager.GetString("StationSort.txtLeftLimit3Sigma"), Color.Red, occ, fch);
				return se;
			}
		}
	}
}
