/*
 * Keeps observer contact details, coordinate-format choices and named equipment sets in static
 * fields, and moves them between those fields and the current user's Software\OccultWatcher
 * registry key. Load reads every value, using a default for any that is absent, and rebuilds
 * EquipmentSets from two parallel separator-joined strings. Save writes everything back in that
 * same format, while SaveExcelStuff writes only the four coordinate-format fields. The static
 * constructor also makes sure the template folder exists and indexes its .txt files. Every
 * registry and template operation runs under the one shared lock.
 */
namespace OccultWatcher.Addins.ObservationReports {
  using Microsoft.Win32;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Text;

  internal class SavedProps {

    public static string Observers;
    public static string Email;
    public static string Address1;
    public static string Address2;
    public static string Phone;
    public static string Fax;
    /// <summary>
    /// -1 is the value used when nothing is stored, and Load applies the same default.
    /// </summary>
    public static int Region = -1;
    /// <summary>
    /// Guards the registry reads and writes and the shared template dictionary.
    /// </summary>
    private static object s_SyncRoot = new object();

    public static string _NorS;
    public static string _EorW;
    public static string _AltType;
    public static string _Datum;

    /// <summary>
    /// Keyed by the upper-cased ConfigurationName, so a lookup with CurrentEquipmentSetName, which
    /// is upper-cased on assignment, matches however the name was typed.
    /// </summary>
    public static Dictionary<string, EquipmentSet> EquipmentSets = new Dictionary<string, EquipmentSet>();
    private static string s_CurrentEquipmentSetName;

    public static string CurrentEquipmentSetName {
      get { return s_CurrentEquipmentSetName; }
      // Null stays null; any other value is upper-cased, so "Home Scope" is stored as "HOME
      // SCOPE".
      set { s_CurrentEquipmentSetName = (value == null ? null : value.ToUpper()); }
    }


    /// <summary>
    /// Resolved once, when the type loads, to an absolute path under the application's base
    /// directory.
    /// </summary>
    public static string REPORT_TEMPLATES_DIR = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + @"\Report Templates");
    /// <summary>
    /// Maps each upper-cased template name without extension to its full path; it is rebuilt or
    /// read only under s_SyncRoot.
    /// </summary>
    private static Dictionary<string, string> s_EurasterTemplateFiles = new Dictionary<string, string>();

    static SavedProps() {
      lock (s_SyncRoot) {
        // The folder is created first because Directory.GetFiles in ReloadTemplateFiles throws on
        // a missing directory.
        if (!Directory.Exists(REPORT_TEMPLATES_DIR)) {
          Directory.CreateDirectory(REPORT_TEMPLATES_DIR);
        }
        ReloadTemplateFiles();
      }
    }
    
    private static void ReloadTemplateFiles() {
      string[] templates = Directory.GetFiles(REPORT_TEMPLATES_DIR, "*.txt");

      // Cleared before refilling so that deleted template files drop out of the index.
      s_EurasterTemplateFiles.Clear();
      foreach (var templFile in templates) {
        string templName = Path.GetFileNameWithoutExtension(templFile).ToUpper();
        s_EurasterTemplateFiles.Add(templName, templFile);
      }
    }

    public static IDictionary<string, string> GetEurasterTemplateFiles() {
      // The directory is rescanned on every call, so newly added templates appear, and callers get
      // a copy rather than the shared dictionary.
      var result = new Dictionary<string, string>();
      lock (s_SyncRoot) {
        ReloadTemplateFiles();
        foreach (string key in s_EurasterTemplateFiles.Keys) {
          result.Add(key, s_EurasterTemplateFiles[key]);
        }
      }
      return result;
    }

    public static void Load() {
      lock (s_SyncRoot) {
        RegistryKey owLH = Registry.CurrentUser.OpenSubKey(@"Software\OccultWatcher", true);
        // The key is created on first run so that the reads below fall back to their defaults
        // instead of failing.
        if (owLH == null)
          owLH = Registry.CurrentUser.CreateSubKey(@"Software\OccultWatcher");
        Observers = Convert.ToString(owLH.GetValue("OWLH_Observers", string.Empty));
        Email = Convert.ToString(owLH.GetValue("OWLH_Email", string.Empty));
        Address1 = Convert.ToString(owLH.GetValue("OWLH_Address1", string.Empty));
        Address2 = Convert.ToString(owLH.GetValue("OWLH_Address2", string.Empty));
        Phone = Convert.ToString(owLH.GetValue("OWLH_Phone", string.Empty));
        Fax = Convert.ToString(owLH.GetValue("OWLH_Fax", string.Empty));
        CurrentEquipmentSetName = Convert.ToString(owLH.GetValue("OWLH_CurrentEquipmentSetName", string.Empty));
        Region = Convert.ToInt32(owLH.GetValue("OWLH_Region", -1));
        _NorS = Convert.ToString(owLH.GetValue("OWLH_NorS", "N"));
        _EorW = Convert.ToString(owLH.GetValue("OWLH_EorW", "E"));
        _AltType = Convert.ToString(owLH.GetValue("OWLH_AltType", "m"));
        _Datum = Convert.ToString(owLH.GetValue("OWLH_Datum", "WGS84"));

        // The names and data strings are parallel lists: entry i of one belongs with entry i of
        // the other.
        string owConfigNames = Convert.ToString(owLH.GetValue("OWLH_ConfigNames", ""));
        string owConfigData = Convert.ToString(owLH.GetValue("OWLH_ConfigData", ""));

        EquipmentSets.Clear();

        string[] configNames = owConfigNames.Split('\x02');
        string[] configData = owConfigData.Split('\x02');
        // Math.Min ignores any surplus entries in the longer list. An empty stored string splits
        // into one empty field, which is fewer than 13, so no set is created.
        for (int i = 0; i < Math.Min(configData.Length, configNames.Length); i++) {
          string[] eqConfig = configData[i].Split('\x03');
          // A record with fewer than 13 fields is skipped; a 14th field, when present, is the
          // nearest town.
          if (eqConfig.Length >= 13) {
            EquipmentSet c = new EquipmentSet();
            // The invariant culture matches Save, so a value written as "12.5" reads back the same
            // whatever the user's decimal separator is.
            c.Aperture = Convert.ToDouble(eqConfig[0], CultureInfo.InvariantCulture);
            c.ApertureUnit = Math.Min(1, Math.Max(0, Convert.ToInt32(eqConfig[1], CultureInfo.InvariantCulture)));
            c.ConfigurationName = configNames[i];
            c.FocalRatio = Convert.ToDouble(eqConfig[2], CultureInfo.InvariantCulture);
            c.Magnification = Convert.ToDouble(eqConfig[3], CultureInfo.InvariantCulture);
            // Out-of-range codes are clamped: a stored "9" becomes 7 and "-2" becomes 0.
            c.Method = Math.Min(7, Math.Max(0, Convert.ToInt32(eqConfig[4], CultureInfo.InvariantCulture)));
            c.TelescopeType = Math.Min(6, Math.Max(0, Convert.ToInt32(eqConfig[5], CultureInfo.InvariantCulture)));
            c.Timing = Math.Min(7, Math.Max(0, Convert.ToInt32(eqConfig[6], CultureInfo.InvariantCulture)));
            // Reads the "True" or "False" text that Save writes.
            c.IsPermanentSite = Convert.ToBoolean(eqConfig[7], CultureInfo.InvariantCulture);
            c.Longitude = Convert.ToDouble(eqConfig[8], CultureInfo.InvariantCulture);
            c.Latitude = Convert.ToDouble(eqConfig[9], CultureInfo.InvariantCulture);
            c.Altitude = Math.Max(0, Convert.ToInt32(eqConfig[10], CultureInfo.InvariantCulture));
            c.AltUnit = Math.Min(1, Math.Max(0, Convert.ToInt32(eqConfig[11], CultureInfo.InvariantCulture)));
            c.AltDatum = Math.Min(5, Math.Max(0, Convert.ToInt32(eqConfig[12], CultureInfo.InvariantCulture)));
            // Only a record with exactly 14 fields supplies a town.
            c.NearestTown = (eqConfig.Length == 14 ? eqConfig[13] : string.Empty);
            EquipmentSets.Add(c.ConfigurationName.ToUpper(), c);
          }
        }
        owLH.Close();
      }
    }
  

    public static void Save() {
      lock (s_SyncRoot) {
        RegistryKey owLH = Registry.CurrentUser.OpenSubKey(@"Software\OccultWatcher", true);
        if (owLH == null)
          owLH = Registry.CurrentUser.CreateSubKey(@"Software\OccultWatcher");
        owLH.SetValue("OWLH_Observers", Observers);
        owLH.SetValue("OWLH_Email", Email);
        owLH.SetValue("OWLH_Address1", Address1);
        owLH.SetValue("OWLH_Address2", Address2);
        owLH.SetValue("OWLH_Phone", Phone);
        owLH.SetValue("OWLH_Fax", Fax);
        owLH.SetValue("OWLH_CurrentEquipmentSetName", CurrentEquipmentSetName);
        owLH.SetValue("OWLH_Region", Region);
        owLH.SetValue("OWLH_NorS", _NorS);
        owLH.SetValue("OWLH_EorW", _EorW);
        owLH.SetValue("OWLH_AltType", _AltType);
        owLH.SetValue("OWLH_Datum", _Datum);
        // cN collects the names and cD the data. Both are appended in the same iteration, so their
        // positions stay paired for Load.
        StringBuilder cN = new StringBuilder();
        StringBuilder cD = new StringBuilder();
        foreach (EquipmentSet c in EquipmentSets.Values) {
          StringBuilder sb = new StringBuilder();
          // The field order here must match the indexes that Load reads.
          sb.Append(c.Aperture.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.ApertureUnit.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.FocalRatio.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.Magnification.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.Method.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.TelescopeType.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.Timing.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.IsPermanentSite.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.Longitude.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.Latitude.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.Altitude.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.AltUnit.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          sb.Append(c.AltDatum.ToString(CultureInfo.InvariantCulture));
          sb.Append('\x03');
          // The town is always written last, so every record Save writes has 14 fields.
          sb.Append(c.NearestTown);
          cN.Append(c.ConfigurationName);
          cN.Append('\x02');
          cD.Append(sb.ToString());
          cD.Append('\x02');
        }
        // TrimEnd drops the trailing separator. With no sets, both values are empty and Load
        // creates none.
        owLH.SetValue("OWLH_ConfigNames", cN.ToString().TrimEnd('\x02'));
        owLH.SetValue("OWLH_ConfigData", cD.ToString().TrimEnd('\x02'));
        owLH.Close();
      }
    }

    public static void SaveExcelStuff() {
      lock (s_SyncRoot) {
        RegistryKey owLH = Registry.CurrentUser.OpenSubKey(@"Software\OccultWatcher", true);
        if (owLH == null)
          owLH = Registry.CurrentUser.CreateSubKey(@"Software\OccultWatcher");
        // Only these four values are written; every other stored value is left as it was.
        owLH.SetValue("OWLH_NorS", _NorS);
        owLH.SetValue("OWLH_EorW", _EorW);
        owLH.SetValue("OWLH_AltType", _AltType);
        owLH.SetValue("OWLH_Datum", _Datum);
        owLH.Close();
      }
    }
  }

}
