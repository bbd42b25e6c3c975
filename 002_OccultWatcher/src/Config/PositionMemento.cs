/*
 * Saves and restores window bounds and state, grid column widths and renamed-column tables as
 * string name/value pairs, grouped by a key per control. The pairs live in a static store that is
 * filled from the XML file on first use. LoadControlPosition reads a copy of one key's pairs and
 * applies them. SaveControlPosition collects the same pairs and passes them to SetValues, which
 * replaces that key and rewrites the whole file. All store access runs under one lock, and read or
 * write failures are traced rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace OccultWatcher.Config
{
    /// <summary>
    /// Keeps the position and state of windows, grids and the renamed event columns in
    /// Positions.xml in the data folder, keyed by the control.
    /// </summary>
    internal static class PositionMemento
    {
        private static Dictionary<string, Dictionary<string, string>> s_Store;
        private static bool s_CacheReset;
        private static object s_SyncRoot = new object();

        private static string FileName
        {
            // Path.GetFullPath resolves a relative data folder against the current directory.
            get { return Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Positions.xml"); }
        }

        /// <summary>
        /// True when no saved positions could be read, so every window starts from its defaults.
        /// </summary>
        public static bool CacheReset
        {
            // Reading this triggers the first load, so it is accurate even before any window has
            // asked for its values.
            get
            {
                EnsureLoaded();
                return s_CacheReset;
            }
        }

        public static void LoadControlPosition(Control control)
        {
            // With no saved entry for the key, the control is left exactly as it is.
            Dictionary<string, string> values = GetValues(GetKey(control));
            if (values == null)
                return;

            // A missing or unparsable value throws a KeyNotFoundException or FormatException,
            // which is traced. The steps before it stay applied, so bounds may be restored while
            // the state is not.
            try
            {
                Form form = control as Form;
                DataGridView grid = control as DataGridView;
                Dictionary<int, string> names = GetCustomizedNames(control);
                if (form != null)
                {
                    Rectangle bounds = new Rectangle(
                        int.Parse(values["Left"], CultureInfo.InvariantCulture), int.Parse(values["Top"], CultureInfo.InvariantCulture),
                        int.Parse(values["Width"], CultureInfo.InvariantCulture), int.Parse(values["Height"], CultureInfo.InvariantCulture));
                    // A window that would be off every screen keeps its own place.
                    if (Screen.FromRectangle(bounds).WorkingArea.IntersectsWith(bounds))
                    {
                        form.StartPosition = FormStartPosition.Manual;
                        form.Bounds = bounds;
                    }
                    // Only Maximized is restored. SaveControlPosition never stores Minimized, so a
                    // window cannot reopen minimized.
                    if (values["State"] == FormWindowState.Maximized.ToString())
                        form.WindowState = FormWindowState.Maximized;
                }
                else if (grid != null)
                {
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        string width;
                        // Columns with no saved width keep their current width, and saved names
                        // that match no column are ignored.
                        if (values.TryGetValue(column.Name, out width))
                            column.Width = int.Parse(width, CultureInfo.InvariantCulture);
                    }
                }
                else if (names != null)
                {
                    // The table is cleared first so it ends up holding exactly the saved entries.
                    // Each key must parse as an int, as it does when SaveControlPosition writes
                    // it.
                    names.Clear();
                    foreach (KeyValuePair<string, string> entry in values)
                        names[int.Parse(entry.Key, CultureInfo.InvariantCulture)] = entry.Value;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }
        }

        public static void SaveControlPosition(Control control)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            Form form = control as Form;
            DataGridView grid = control as DataGridView;
            // A form is handled before the names check. A control that is neither a form nor a
            // grid and has no names table is saved with an empty set of pairs.
            Dictionary<int, string> names = GetCustomizedNames(control);
            if (form != null)
            {
                // A maximised or minimised window keeps the place it has when restored.
                Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
                values["Left"] = bounds.Left.ToString(CultureInfo.InvariantCulture);
                values["Top"] = bounds.Top.ToString(CultureInfo.InvariantCulture);
                values["Width"] = bounds.Width.ToString(CultureInfo.InvariantCulture);
                values["Height"] = bounds.Height.ToString(CultureInfo.InvariantCulture);
                values["State"] = (form.WindowState == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal).ToString();
            }
            else if (grid != null)
            {
                foreach (DataGridViewColumn column in grid.Columns)
                    values[column.Name] = column.Width.ToString(CultureInfo.InvariantCulture);
            }
            else if (names != null)
            {
                foreach (KeyValuePair<int, string> entry in names)
                    values[entry.Key.ToString(CultureInfo.InvariantCulture)] = entry.Value;
            }
            SetValues(GetKey(control), values);
        }

        /// <summary>
        /// The renamed column titles a carrier control (EventColumn.RenamedColumnsControlHost) holds
        /// in its CustomizedNames table, or null for other controls.
        /// </summary>
        private static Dictionary<int, string> GetCustomizedNames(Control control)
        {
            // The field may be public or non-public. A field of any other type yields null through
            // the as cast.
            FieldInfo field = control.GetType().GetField("CustomizedNames", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return field != null ? field.GetValue(control) as Dictionary<int, string> : null;
        }

        /// <summary>
        /// A window or control on its own is known by its class; a control inside a window or user
        /// control by the owner's class and its own name.
        /// </summary>
        internal static string GetKey(Control control)
        {
            // Controls are keyed by the nearest ContainerControl ancestor, such as a Form or
            // UserControl. For example, a grid named "grid" on form class X gets the key "X.grid".
            // Controls with the same Name under one owner share a key.
            if (control is Form)
                return control.GetType().FullName;
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is ContainerControl)
                    return parent.GetType().FullName + "." + control.Name;
            }
            // With no container ancestor, the key is the class name, plus the control's name when
            // it has one.
            return control.GetType().FullName + (string.IsNullOrEmpty(control.Name) ? "" : "." + control.Name);
        }

        internal static Dictionary<string, string> GetValues(string key)
        {
            lock (s_SyncRoot)
            {
                EnsureLoaded();
                Dictionary<string, string> values;
                if (s_Store.TryGetValue(key, out values))
                    return new Dictionary<string, string>(values);
                return null;
            }
        }

        internal static void SetValues(string key, Dictionary<string, string> values)
        {
            lock (s_SyncRoot)
            {
                EnsureLoaded();
                s_Store[key] = values;

                // The whole store is rewritten on every call, so the file keeps every key known in
                // memory, including keys loaded at start-up that no window has touched since.
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Positions");
                doc.AppendChild(root);
                foreach (KeyValuePair<string, Dictionary<string, string>> control in s_Store)
                {
                    XmlElement el = doc.CreateElement("Control");
                    el.SetAttribute("key", control.Key);
                    root.AppendChild(el);
                    foreach (KeyValuePair<string, string> value in control.Value)
                    {
                        XmlElement v = doc.CreateElement("V");
                        v.SetAttribute("name", value.Key);
                        v.SetAttribute("value", value.Value);
                        el.AppendChild(v);
                    }
                }
                try
                {
                    // CreateDirectory does nothing when the folder already exists. If the save
                    // fails, memory still holds the new values for this session.
                    Directory.CreateDirectory(OWConfig.DATABASE_PATH);
                    doc.Save(FileName);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                }
            }
        }

        private static void EnsureLoaded()
        {
            // The lock is re-entrant, so it is safe to call this from inside GetValues and
            // SetValues, which already hold it.
            lock (s_SyncRoot)
            {
                if (s_Store != null)
                    return;
                s_Store = new Dictionary<string, Dictionary<string, string>>();
                // The flag is set before loading and cleared only after a full read, so it stays
                // true when there is no file or the read fails.
                s_CacheReset = true;
                try
                {
                    if (File.Exists(FileName))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, the load does not fetch external DTDs or entities.
                        doc.XmlResolver = null;
                        doc.Load(FileName);
                        foreach (XmlElement el in doc.DocumentElement.SelectNodes("Control"))
                        {
                            Dictionary<string, string> values = new Dictionary<string, string>();
                            foreach (XmlElement v in el.SelectNodes("V"))
                                values[v.GetAttribute("name")] = v.GetAttribute("value");
                            s_Store[el.GetAttribute("key")] = values;
                        }
                        s_CacheReset = false;
                    }
                }
                catch (Exception ex)
                {
                    // Entries read before the failure are dropped, so a broken file yields no
                    // positions at all rather than only some of them.
                    s_Store.Clear();
                    Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                }
            }
        }
    }
}
