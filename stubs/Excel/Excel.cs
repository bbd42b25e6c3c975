// Stand-in for Microsoft.Office.Interop.Excel, the interop assembly of Microsoft Excel, with only the
// members the observation-report add-in (ExcelHelper) calls. There is no COM here: ApplicationClass
// is a plain class. A workbook is a text file: a "[SheetN]" line opens each sheet and every
// "name=value" line under it is a named cell (a '\' in a value escapes a line break or itself).
// Making the application visible opens a window with the workbook's text for the user to edit;
// closing it saves the workbook and closes it, after which the workbook object answers like a
// disconnected COM object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        bool ShowWindowsInTaskbar { get; set; }
        bool Visible { get; set; }
        bool PromptForSummaryInfo { get; set; }
        bool DisplayAlerts { get; set; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        private Workbooks m_Workbooks;
        private bool m_Visible;
        private System.Windows.Forms.Form m_Window;

        public ApplicationClass()
        {
            m_Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get { return m_Workbooks; } }

        public Workbook ActiveWorkbook { get; internal set; }

        public bool ShowWindowsInTaskbar { get; set; }

        public bool PromptForSummaryInfo { get; set; }

        public bool DisplayAlerts { get; set; }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                if (value && m_Window == null && ActiveWorkbook != null)
                    ShowWindow(ActiveWorkbook);
                else if (!value && m_Window != null)
                    m_Window.Hide();
            }
        }

        public void Quit()
        {
            if (m_Window != null)
                m_Window.Dispose();
            m_Window = null;
            ActiveWorkbook = null;
        }

        private void ShowWindow(Workbook book)
        {
            var text = new System.Windows.Forms.TextBox();
            text.Name = "txtCells";
            text.Multiline = true;
            text.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            text.Dock = System.Windows.Forms.DockStyle.Fill;
            text.Text = book.ToText().Replace("\n", "\r\n");

            m_Window = new System.Windows.Forms.Form();
            m_Window.Text = Path.GetFileName(book.FullName) + " - Excel";
            m_Window.ShowInTaskbar = ShowWindowsInTaskbar;
            m_Window.Controls.Add(text);
            m_Window.FormClosed += delegate
            {
                book.FromText(text.Text.Replace("\r\n", "\n"));
                book.Save();
                book.Close();
                m_Window = null;
            };
            m_Window.Show();
        }
    }

    public class Workbooks
    {
        private ApplicationClass m_Application;

        internal Workbooks(ApplicationClass application)
        {
            m_Application = application;
        }

        /// <summary>
        /// All arguments but Filename are ignored in this stub, unlike Excel, which honours
        /// ReadOnly, Password and the rest.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru)
        {
            if (!File.Exists(Filename))
                throw new COMException("'" + Filename + "' could not be found.", unchecked((int)0x800A03EC));

            Workbook book = new Workbook(Path.GetFullPath(Filename));
            book.FromText(File.ReadAllText(Filename));
            m_Application.ActiveWorkbook = book;
            return book;
        }
    }

    public class Workbook
    {
        private bool m_Closed;
        private Sheets m_Sheets = new Sheets();

        internal Workbook(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; private set; }

        public Sheets Sheets { get { CheckConnected(); return m_Sheets; } }

        /// <summary>
        /// Only Save sets this; writing a cell leaves it unchanged, unlike Excel, which clears
        /// Saved when the workbook changes.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Always false in this stub, unlike Excel, which reports true for a workbook open inside
        /// another application.
        /// </summary>
        public bool IsInplace { get { CheckConnected(); return false; } }

        public void Save()
        {
            CheckConnected();
            File.WriteAllText(FullName, ToText());
            Saved = true;
        }

        internal void Close()
        {
            m_Closed = true;
        }

        private void CheckConnected()
        {
            if (m_Closed)
                throw new COMException("The object invoked has disconnected from its clients.", unchecked((int)0x80010108));
        }

        internal string ToText()
        {
            StringBuilder text = new StringBuilder();
            for (int i = 1; i <= m_Sheets.Count; i++)
            {
                text.Append("[Sheet" + i + "]\n");
                foreach (KeyValuePair<string, string> cell in ((Worksheet)m_Sheets.get_Item(i)).Cells)
                    text.Append(cell.Key + "=" + cell.Value.Replace("\\", "\\\\").Replace("\r", "").Replace("\n", "\\n") + "\n");
            }
            return text.ToString();
        }

        internal void FromText(string text)
        {
            m_Sheets = new Sheets();
            Worksheet sheet = null;
            foreach (string line in text.Split('\n'))
            {
                if (line.StartsWith("[Sheet"))
                    m_Sheets.Add(sheet = new Worksheet());
                else if (sheet != null && line.IndexOf('=') > 0)
                {
                    int eq = line.IndexOf('=');
                    string value = Regex.Replace(line.Substring(eq + 1), @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value);
                    sheet.Cells[line.Substring(0, eq).Trim()] = value;
                }
            }
        }
    }

    public class Sheets
    {
        private List<Worksheet> m_Sheets = new List<Worksheet>();

        public int Count { get { return m_Sheets.Count; } }

        // Sheets are numbered from 1, as in Excel.
        public object get_Item(object Index)
        {
            int index = Convert.ToInt32(Index);
            if (index < 1 || index > m_Sheets.Count)
                throw new COMException("Invalid index.", unchecked((int)0x8002000B));
            return m_Sheets[index - 1];
        }

        internal void Add(Worksheet sheet)
        {
            m_Sheets.Add(sheet);
        }
    }

    public class Worksheet
    {
        internal Dictionary<string, string> Cells = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Does nothing and returns true, unlike Excel, which makes this sheet the selected one.
        /// </summary>
        public object Select(object Replace)
        {
            return true;
        }

        // A name the sheet does not define fails as in Excel; a cell address (e.g. "A25") always
        // exists and is empty until written.
        public Range get_Range(object Cell1, object Cell2)
        {
            string name = Convert.ToString(Cell1);
            if (!Cells.ContainsKey(name) && !Regex.IsMatch(name, "^[A-Za-z]{1,3}[0-9]+$"))
                throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            return new Range(this, name);
        }
    }

    public class Range
    {
        private Worksheet m_Sheet;
        private string m_Name;

        internal Range(Worksheet sheet, string name)
        {
            m_Sheet = sheet;
            m_Name = name;
        }

        // An empty cell reads as null, as in Excel.
        public object Value
        {
            get
            {
                string value;
                return m_Sheet.Cells.TryGetValue(m_Name, out value) && value.Length > 0 ? value : null;
            }
            // Every value is stored as text, so a number written here reads back as a string,
            // unlike Excel, which keeps numbers and dates as typed values.
            set { m_Sheet.Cells[m_Name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
