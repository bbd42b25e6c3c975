using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using OccultWatcher.SDK;
using OccultWatcher.C2a;
using System.Drawing.Imaging;

namespace OccultWatcher.Addins
{
    /// <summary>
    /// Class to handle the "C2A" add-in.
    /// </summary>
    public class C2a : IOWAddin
    {
        /// <summary>
        /// The version of C2A Add-in for Occult Watcher.
        /// </summary>
        public const string C2A_ADDIN_ASSEMBLY = "1.6.0.0";

        /// <summary>
        /// The add-in version number.
        /// </summary>
        public const string C2A_ADDIN_VERSION_NUM = "1.6";

        /// <summary>
        /// The add-in version type.
        /// </summary>
        public const string C2A_ADDIN_VERSION_TYPE = "Release";

        /// <summary>
        /// The add-in release date in French.
        /// </summary>
        public const string C2A_ADDIN_VERSION_DATE_FR = "16 novembre 2011";

        /// <summary>
        /// The add-in release date in English.
        /// </summary>
        public const string C2A_ADDIN_VERSION_DATE_EN = "November 16, 2011";

        /// <summary>
        /// The URL to the <c>Occult Watcher</c> add-in for C2A.
        /// </summary>
        /// <remarks>
        ///  To install this add-in in <c>Occult Watcher</c> with previous versions of C2A:
        ///  <list type="bullet">
        ///   <item>Unzip the add-in package</item>
        ///   <item>Optional: if you use an old version of C2A (before 1.9.58), rename the file <i><b>OccultWatcher.c2aw.dll</b></i> to <i><b>OccultWatcher.C2a.dll</b></i></item>
        ///   <item>Use the command <i><b>Install Add-in</b></i> from the <i><b>Add-ins</b></i> menu in <c>Occult Watcher</c>. If this command is not found in the menu, it's probably because the add-in has already been installed. In such a case, use the command <i><b>Why add-ins are not installed?</b></i> and uninstall the previous version if any.</item>
        ///  </list>
        /// </remarks>
        public const string C2A_ADDIN_OWC2A_URL = "http://www.c2a-site.example/download/OccultWatcher.C2a.zip";

        /// <summary>
        /// The url to the Web site of C2A (french version).
        /// </summary>
        public const string C2A_ADDIN_C2A_FR_URL = "http://www.c2a-site.example/index.htm";

        /// <summary>
        /// The url to the Web site of C2A (english version).
        /// </summary>
        public const string C2A_ADDIN_C2A_EN_URL = "http://www.c2a-site.example/english/index.htm";

        /// <summary>
        /// The URL indicated by the C2A Add-in command in the Add-in menu.
        /// </summary>
        /// <remarks>
        ///  If this URL is changed, please inform the author so that C2A is updated.
        /// </remarks>
        public const string C2A_ADDIN_OW_ADDIN_URL = "http://www.ow-addins.example/OccultWatcher/C2A-Addin.html";

        /// <summary>
        /// The version of C2A required to use the add-in (string format).
        /// </summary>
        public const string C2A_ADDIN_REQUIRED_C2A_VERSION_STR = "2.0.43";

        /// <summary>
        /// The version of C2A required to use the add-in (numeric format).
        /// </summary>
        public const string C2A_ADDIN_REQUIRED_C2A_VERSION_NUM = "2043";

        /// <summary>
        /// The default port to use to communicate with C2A (must be the same as TcpPort in C2A).
        /// </summary>
        private const int C2A_OW_ADDIN_TCP_PORT = 5876;

        /// <summary>
        /// Interface with host program (how to access resources).
        /// </summary>
        private IOWResourceProvider m_ResourceProvider;

        /// <summary>
        /// Gives information on the Occult Watcher host program.
        /// </summary>
        internal IOWHost m_HostInfo;

        /// <summary>
        /// Path of C2A Win32 application.
        /// </summary>
        internal string m_C2awPath;

        /// <summary>
        /// C2A field size in X direction.
        /// </summary>
        internal double m_C2awFieldX;

        /// <summary>
        /// C2A field size in Y direction.
        /// </summary>
        internal double m_C2awFieldY;

        /// <summary>
        /// Option to display asteroid in C2A.
        /// </summary>
        internal bool m_C2awDisplayAsteroid;

        /// <summary>
        /// Option to search for asteroid in catalogs in C2A.
        /// </summary>
        internal bool m_C2awLoadAsteroid;

        /// <summary>
        /// Catalog to use.
        /// </summary>
        internal short m_C2awCatalogPolicy;

        /// <summary>
        /// Catalog forced in C2A.
        /// </summary>
        internal short m_C2awForcedCatalog;

        /// <summary>
        /// Option to reuse an already running instance of C2A.
        /// </summary>
        internal bool m_C2awSingleInstance = true;

        /// <summary>
        /// Juste internal shortcuts to customize Map parameters
        /// </summary>
        internal short m_C2awMapType;
        internal bool m_C2awHorizontalSymetry;
        internal bool m_C2awVerticalSymetry;
        internal double m_C2awRotation;
        internal double m_C2awTimeBefore;
        internal bool m_C2awPrepointTrack;

        Language language;

        /// <summary>
        /// The root directory of C2A add-in (french version).
        /// </summary>
        public static string C2A_ADDIN_PATH_FR = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\C2a");

        /// <summary>
        /// The root directory of C2A add-in (english version).
        /// </summary>
        public static string C2A_ADDIN_PATH_EN = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\C2a");

        /// <summary>
        /// Public list of add-in actions.
        /// </summary>
        public static OWAddinAction[] ADDIN_ACTIONS;
        #region IOWAddin Members

        /// <summary>
        /// Gets the content of a resource from the host program. If resource is not available, use the default value.
        /// </summary>
        /// <param name="resourceName">The name of the resource.</param>
        /// <param name="defaultValue">The value to use if the resource is not found.</param>
        /// <remarks>
        ///  Substitute to provide resources when the associated messages will be moved to the host
        ///  program.
        /// </remarks>
        internal string GetResourceString(string resourceName, string defaultValue)
        {
            // Without a host resource provider, the add-in's own French table is skipped and the
            // caller's default is returned directly.
            if (m_ResourceProvider == null)
            {
                return defaultValue;
            }

            // Passing null as the default makes a missing host resource show up as null, so the
            // local table below can be tried.
            string resource = m_ResourceProvider.GetResourceString(resourceName, null);
            if (resource == null)
            {
                // Falling back to the local table means a French label appears even when the host
                // has no translation for it.
                return Language.GetResource(resourceName, defaultValue);
            }

            return resource;
        }

        /// <summary>
        /// Displays version information.
        /// </summary>
        internal void DisplayVersionInformation()
        {
            StringBuilder txt = new StringBuilder();
            txt.Append(GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"));
            // The version text here is written out by hand and is not taken from the version
            // constants, so both must be changed together.
            txt.Append("\nVersion: Release 1.6\n");
            // The release date follows the add-in language only; French gets the French date and
            // every other language gets the English one.
            if (Language.isLanguageFrench())
            {
                txt.Append("16 novembre 2011\n");
            }
            else
            {
                txt.Append("November 16, 2011\n");
            }
            txt.Append(GetResourceString("C2A.RequiredC2aVersion1", "Required C2A version:"));
            txt.Append(string.Format(GetResourceString("C2A.RequiredC2aVersion", "C2A {0}"), C2A_ADDIN_REQUIRED_C2A_VERSION_STR) + " ");
            txt.Append(GetResourceString("C2A.RequiredC2aVersion2", "or higher") + "\n");
            txt.Append(GetResourceString("C2A.Developer", "C2A is developed by Jean Martin") + "\n\n");
            txt.Append(GetResourceString("C2A.Usage", "To use the C2A Add-in, select an asteroid in the Occult Watcher list, go into the \"Add-ins\" menu and select the command \"Create C2A Occultation Map\". You can also use the context menu accessible through a right click on a given asteroid in the list. This will launch automatically C2A and generate a field view of the occultation event."));
            MessageBox.Show(txt.ToString(), GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Reads add-in configuration from user profile of the C2A add-in.
        /// </summary>
        private void ReadConfiguration()
        {
            // Read options from user profile
            string sLine;
            // The configuration lives in per-user, per-assembly isolated storage, so each Windows
            // user keeps a separate copy of the settings.
            IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();
            try
            {
                // Opening with FileMode.Open throws when the file does not exist yet; the empty
                // catch below turns a first run into all-default settings.
                IsolatedStorageFileStream myIsolatedStream = new IsolatedStorageFileStream("C2a.cfg", FileMode.Open, myIsolatedStorage);
                StreamReader myReader = new StreamReader(myIsolatedStream);
                try
                {
                    do
                    {
                        sLine = myReader.ReadLine();
                        if (sLine != null)
                        {
                            // Each line has the form "key<TAB>value". A line that splits into any
                            // other number of parts is skipped, so a path holding a tab is lost.
                            string[] sLineSplit = sLine.Split('\t');
                            if (sLineSplit.Length == 2)
                            {
                                // Unknown keys are ignored, so files with extra or newer keys
                                // still load.
                                switch (sLineSplit[0])
                                {
                                    case "Path":
                                        m_C2awPath = sLineSplit[1];
                                        break;
                                    case "FieldSizeX":
                                        // The invariant culture matches the writer in Configure,
                                        // so "1.5" reads back the same under any regional setting.
                                        m_C2awFieldX = Convert.ToDouble(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "FieldSizeY":
                                        m_C2awFieldY = Convert.ToDouble(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "DisplayAsteroid":
                                        m_C2awDisplayAsteroid = Convert.ToBoolean(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "LoadAsteroid":
                                        m_C2awLoadAsteroid = Convert.ToBoolean(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "CatalogPolicy":
                                        m_C2awCatalogPolicy = Convert.ToInt16(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "ForcedCatalog":
                                        m_C2awForcedCatalog = Convert.ToInt16(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    // An older file may still hold this key; it is accepted and
                                    // dropped so the values after it still load.
                                    case "ForceNomad": // Ignore legacy configuration
                                        break;
                                    case "SingleInstance":
                                        // If this key is absent, the field keeps its initializer
                                        // value of true.
                                        m_C2awSingleInstance = Convert.ToBoolean(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "MapType":
                                        m_C2awMapType = Convert.ToInt16(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "HorizontalSymetry":
                                        m_C2awHorizontalSymetry = Convert.ToBoolean(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "VerticalSymetry":
                                        m_C2awVerticalSymetry = Convert.ToBoolean(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "Rotation":
                                        m_C2awRotation = Convert.ToDouble(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "TimeBefore":
                                        m_C2awTimeBefore = Convert.ToDouble(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                    case "PrepointTrack":
                                        m_C2awPrepointTrack = Convert.ToBoolean(sLineSplit[1], CultureInfo.InvariantCulture);
                                        break;
                                }
                            }
                        }
                    } while (sLine != null);
                }
                finally
                {
                    if (myReader != null) myReader.Dispose();
                }
            }
            catch
            {
            }
            finally
            {
                // A parse error on any line jumps to the empty catch, so only the keys read before
                // that line are applied.
                if (myIsolatedStorage != null) myIsolatedStorage.Dispose();
            }

            // Default path
            if (m_C2awPath == null)
            {
                try
                {
                    // Both constants point to the same folder at present, so the second check
                    // finds the same file as the first.
                    if (File.Exists(C2A_ADDIN_PATH_EN + "\\C2aw.exe"))
                    {
                        m_C2awPath = C2A_ADDIN_PATH_EN + "\\C2aw.exe";
                    }
                    else if (File.Exists(C2A_ADDIN_PATH_FR + "\\C2aw.exe"))
                    {
                        m_C2awPath = C2A_ADDIN_PATH_FR + "\\C2aw.exe";
                    }
                    else
                    {
                        // An empty path makes the File.Exists check in ExecuteAction fail, which
                        // sends the user to the download page and then to configuration.
                        m_C2awPath = "";
                    }
                }
                catch
                {
                    m_C2awPath = "";
                }
            }
        }

        /// <summary>
        /// Initializes the add-in.
        /// </summary>
        /// <param name="hostInfo">Information on the host program.</param>
        void IOWAddin.InitializeAddin(IOWHost hostInfo)
        {
            m_HostInfo = hostInfo;
            m_ResourceProvider = hostInfo as IOWResourceProvider;
            // The configuration is read before the language is set, so nothing in
            // ReadConfiguration may depend on the current language.
            ReadConfiguration();
            language = new Language();
            // The language is stored in a static field, so a later language-change event updates
            // it for all lookups.
            language.SetLanguage(hostInfo.CurrentLanguage);
        }

        /// <summary>
        /// Performs any cleanups needed before unloading the add-in
        /// </summary>
        void IOWAddin.FinalizeAddin()
        {
            // no cleanup needed in this version
        }

        /// <summary>
        /// Retrieves information relative to the add-in
        /// </summary>
        /// <returns>Information relative to the add-in</returns>
        OWAddinInfo IOWAddin.GetAddinInfo()
        {
            return new OWAddinInfo(
                "C2A Add-in", true, 
                OccultWatcher.C2a.Properties.Resources.C2a.ToBitmap(), 
                C2A_ADDIN_OWC2A_URL);
        }

        /// <summary>
        /// Displays a configuration dialog for the add-in.
        /// </summary>
        /// <param name="owner">The dialog's owner window.</param>
        void IOWAddin.Configure(IWin32Window owner)
        {
            Configure(owner);
        }

        /// <summary>
        /// Displays a configuration dialog for the add-in.
        /// </summary>
        /// <param name="owner">The dialog's owner window.</param>
        /// <returns>True if configuration updated.</returns>
        private bool Configure(IWin32Window owner)
        {
            frmC2aConfig frmConfigC2a = new frmC2aConfig(this);

            // Settings are written only after OK; on Cancel the file is left as it was. The form
            // gets this object, so it can change the fields directly.
            if (frmConfigC2a.ShowDialog(owner) == DialogResult.OK)
            {
                // Save configuration when user clicks on Ok
                IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();
                try
                {
                    // FileMode.Create truncates the old file, so every key must be written each
                    // time or it falls back to its default on the next read.
                    IsolatedStorageFileStream myIsolatedStream = new IsolatedStorageFileStream("C2a.cfg", FileMode.Create, myIsolatedStorage);
                    try
                    {
                        using (StreamWriter myWriter = new StreamWriter(myIsolatedStream))
                        {
                            // Write configuration values to file
                            myWriter.Write("Path" + "\t" + m_C2awPath.Replace("\n", "") + "\n");
                            myWriter.Write("FieldSizeX" + "\t" + m_C2awFieldX.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("FieldSizeY" + "\t" + m_C2awFieldY.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("DisplayAsteroid" + "\t" + m_C2awDisplayAsteroid.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("LoadAsteroid" + "\t" + m_C2awLoadAsteroid.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("CatalogPolicy" + "\t" + m_C2awCatalogPolicy.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("ForcedCatalog" + "\t" + m_C2awForcedCatalog.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("SingleInstance" + "\t" + m_C2awSingleInstance.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("MapType" + "\t" + m_C2awMapType.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("HorizontalSymetry" + "\t" + m_C2awHorizontalSymetry.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("VerticalSymetry" + "\t" + m_C2awVerticalSymetry.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("Rotation" + "\t" + m_C2awRotation.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("TimeBefore" + "\t" + m_C2awTimeBefore.ToString(CultureInfo.InvariantCulture) + "\n");
                            myWriter.Write("PrepointTrack" + "\t" + m_C2awPrepointTrack.ToString(CultureInfo.InvariantCulture) + "\n");
                        }
                    }
                    finally
                    {
                        // Disposing the stream again after the using block closed the writer is
                        // harmless, since Dispose can be called more than once.
                        if (myIsolatedStream != null) myIsolatedStream.Dispose();
                    }
                }
                finally
                {
                    if (myIsolatedStorage != null) myIsolatedStorage.Dispose();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a list of actions supported by the add-in.
        /// </summary>
        /// <returns>The list of supported actions.</returns>
        IEnumerable<OWAddinAction> IOWAddin.SupportedActions()
        {
            // The array is also kept in a static field, so each call replaces the shared list with
            // labels in the current language.
            return ADDIN_ACTIONS = new OWAddinAction[] 
            {
                new OWAddinAction(1, 
                                GetResourceString("C2A.MenuAction", "Create C2A Occultation Map"), 
                                OWAddinActionType.EventHandlerAction, 
                                OccultWatcher.C2a.Properties.Resources.C2a.ToBitmap()),
                new OWAddinAction(2,
                                "Language Change", 
                                OWAddinActionType.LanguageChange,
                                null),
            };
        }

        /// <summary>
        /// Describes whether a specific add-in action is to be performed.
        /// </summary>
        /// <returns>Always true.</returns>
        bool IOWAddin.ShouldDisplayAction(int actionId, IOWAsteroidEvent astEvent)
        {
            // The map command is offered for every event; a missing event is checked in
            // ExecuteAction instead.
            return true;
        }

        /// <summary>
        /// Gets the upper direction letter.
        /// </summary>
        /// <param name="userSettings">The user's settings (may be null).</param>
        /// <param name="azimuth">The azimuth to convert.</param>
        /// <returns>The direction represented as a letter.</returns>
        string GetStarDirection(IOWUserConfig userSettings, double azimuth)
        {
            // When the user wants degrees, the whole-degree azimuth is returned (truncated, so
            // 359.9 gives "@359°"), and no compass letter is used.
            if (userSettings != null && userSettings.AzimuthsInDegrees)
                return String.Format("@{0}°", (int)azimuth);

            // The circle is cut into eight 45° sectors centred on each point, each closed at its
            // upper edge. For example, 22.5 gives "N" and 22.6 gives "NE".
            if ((azimuth <= 22.5) || (azimuth > 337.5))
                return ("N");
            if ((azimuth <= 67.5) && (azimuth > 22.5))
                return ("NE");
            if ((azimuth <= 112.5) && (azimuth > 67.5))
                return ("E");
            if ((azimuth <= 157.5) && (azimuth > 112.5))
                return ("SE");
            if ((azimuth <= 202.5) && (azimuth > 157.5))
                return ("S");
            if ((azimuth <= 247.5) && (azimuth > 202.5))
                return ("SW");
            if ((azimuth <= 292.5) && (azimuth > 247.5))
                return ("W");
            if ((azimuth <= 337.5) && (azimuth > 292.5))
                return ("NW");

            // This is reached only for NaN, or for negative values down to 22.5 or below... a
            // value such as -10 returns "N" on the first test; NaN fails every test.
            return ("");
        }

        /// <summary>
        /// Executes the action specified for the event.
        /// </summary>
        /// <param name="actionId">The action id specified at registration</param>
        /// <param name="astEvent">The event for which we execute the action</param>
        /// <param name="owner">The dialog's owner window</param>
        /// <param name="eventArgs">The range of additional event arguments (optional)</param>
        void IOWAddin.ExecuteAction(int actionId, IOWAsteroidEvent astEvent, IWin32Window owner, OWEventArguments eventArgs)
        {
            if (actionId == 1)
            {
                if (astEvent != null)
                {
                    bool doAction = true;

                    // First check if C2A is installed
                    // ******************************
                    if (!File.Exists(m_C2awPath))
                    {
                        string webUrl = Language.isLanguageFrench() ? C2A_ADDIN_C2A_FR_URL : C2A_ADDIN_C2A_EN_URL;
                        MessageBox.Show(owner, GetResourceString("C2A.Error009", "C2A executable path is invalid. Please configure it using the Add-in menu.") + "\n\n" + GetResourceString("C2A.Error012", "If C2a is not installed on your computer, you can get this free software from ") + webUrl + "\n\n" + GetResourceString("C2A.Error013", "After closing this dialog box, a Web Browser window will bring you to the C2A Web page."), GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        System.Diagnostics.Process.Start(webUrl);
                        doAction = false;
                    }

                    // Both field sizes must be strictly positive; zero means no setting was read.
                    if (m_C2awFieldX <= 0.0 || m_C2awFieldY <= 0.0)
                    {
                        MessageBox.Show(owner, GetResourceString("C2A.Error010", "C2A field definition is invalid. Please configure it using the Add-in menu."), GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        doAction = false;
                    }

                    if (!doAction)
                    {
                        // The config dialog opens with the host window as its owner. Only OK lets
                        // the map be made; Cancel ends the action.
                        doAction = Configure(m_HostInfo.Window);
                    }

                    if (doAction)
                    {
                        StringBuilder args = new StringBuilder();

                        // These casts return null when the event lacks the interface. The local
                        // event data is used below without a check, so it must be present.
                        IOWLocalEventData localEvent = astEvent as IOWLocalEventData;
                        IOWUserConfig userSettings = astEvent as IOWUserConfig;
                        IOWAsteroidEvent2 event2 = astEvent as IOWAsteroidEvent2;

                        // Prepoint - read from configuration
                        string prepoint;
                        // Unknown stored values fall back to "eventCatalog", the same as 0.
                        switch (m_C2awCatalogPolicy)
                        {
                            case 0:
                                prepoint = "eventCatalog";
                                break;

                            case 1:
                                prepoint = "forcedCatalog";
                                break;

                            case 2:
                                prepoint = "forcedNomadExceptUcac3";
                                break;

                            default:
                                prepoint = "eventCatalog";
                                break;
                        }

                        // Forced Catalog - read from configuration
                        string forcedCatalog;
                        // Stored indexes outside 0–10 fall back to "SAO", the same as 0.
                        switch (m_C2awForcedCatalog)
                        {
                            case 0:
                                forcedCatalog = "SAO";
                                break;

                            case 1:
                                forcedCatalog = "Hipparcos";
                                break;

                            case 2:
                                forcedCatalog = "GSC";
                                break;

                            case 3:
                                forcedCatalog = "Tycho-2";
                                break;

                            case 4:
                                forcedCatalog = "USNO-SA1.0";
                                break;

                            case 5:
                                forcedCatalog = "USNO-A2.0";
                                break;

                            case 6:
                                forcedCatalog = "USNO-B1.0";
                                break;

                            case 7:
                                forcedCatalog = "NOMAD";
                                break;

                            case 8:
                                forcedCatalog = "UCAC1";
                                break;

                            case 9:
                                forcedCatalog = "UCAC2";
                                break;

                            case 10:
                                forcedCatalog = "UCAC3";
                                break;

                            default:
                                forcedCatalog = "SAO";
                                break;
                        }


                        // Every value ends with ";". Names that hold ";" or "=" would break the
                        // parsing on the other side, since they are not escaped.
                        args.Append("/ow ");
                        // This number must stay in step with C2A_ADDIN_REQUIRED_C2A_VERSION_NUM,
                        // which is not used here.
                        args.Append("versionC2aMin=2043;");
                        // These numbers use the current culture, so on a comma-decimal system
                        // "12.5" is sent as "12,5".
                        args.Append("ra=" + astEvent.StarRAInHours.ToString("0.########") + ";");
                        args.Append("de=" + astEvent.StarDEInDeg.ToString("0.########") + ";");
                        args.Append("fieldX=" + m_C2awFieldX.ToString("0.########") + ";");
                        args.Append("fieldY=" + m_C2awFieldY.ToString("0.########") + ";");
                        // The "/" in the format becomes the current culture's date separator. For
                        // example, a German system sends "16.11.2011".
                        args.Append("eventTime=" + localEvent.EventTime.ToString("dd/MM/yyyy HH:mm:ss") + ";");
                        args.Append("starName=" + astEvent.StarName + ";");
                        args.Append("astName=" + astEvent.AsteroidName + ";");
                        args.Append("astNum=" + astEvent.AsteroidNumber + ";");
                        args.Append("lat=" + localEvent.SiteLatitude.ToString("0.########") + ";");
                        args.Append("lon=" + localEvent.SiteLongitude.ToString("0.########") + ";");
                        args.Append("displayAsteroid=" + m_C2awDisplayAsteroid.ToString() + ";");
                        args.Append("loadAsteroid=" + m_C2awLoadAsteroid.ToString() + ";");
                        args.Append("catalogPolicy=" + prepoint + ";");
                        args.Append("forcedCatalog=" + forcedCatalog + ";");
                        args.Append("singleInstance=" + m_C2awSingleInstance.ToString() + ";");
                        // Only 0 gives "equatorial"; every other stored value is sent as "altaz".
                        args.Append("mapType=" + ((m_C2awMapType == 0) ? "equatorial" : "altaz") + ";");
                        args.Append("horizontalSymetry=" + m_C2awHorizontalSymetry.ToString() + ";");
                        args.Append("verticalSymetry=" + m_C2awVerticalSymetry.ToString() + ";");
                        args.Append("rotation=" + m_C2awRotation.ToString("0.########") + ";");
                        args.Append("timeBefore=" + m_C2awTimeBefore.ToString("0.########") + ";");
                        args.Append("prepointTrack=" + m_C2awPrepointTrack.ToString() + ";");
                        // The offset is taken from the system's own time zone at the event time,
                        // in whole minutes. For example, UTC+1 gives "60".
                        args.Append("UTCoffset=" + TimeZone.CurrentTimeZone.GetUtcOffset(localEvent.EventTime).TotalMinutes.ToString("0") + ";");
                        args.Append("DST=" + (TimeZone.CurrentTimeZone.IsDaylightSavingTime(localEvent.EventTime) ? "1" : "0") + ";");

                        string magnitude = "";
                        // The combined magnitude is used when the extended event data is present;
                        // otherwise the star's own magnitude is used.
                        if (event2 != null && event2.Occelmnt != null)
                            magnitude = "  mag(combined): " + event2.Occelmnt.CombinedMagnitude.ToString("0.0");
                        else
                            magnitude = "  mag: " + astEvent.StarMagnitude.ToString("0.0");
                        // The time error is included only when the host provides
                        // IOWAsteroidEvent2.
                        args.Append("eventInfo=" + astEvent.AsteroidName + " occults " + astEvent.StarName + magnitude + "  alt: " + ((int)Math.Round(localEvent.StarAltitude)).ToString() + "°  dir: " + GetStarDirection(userSettings, localEvent.StarAzimuth) + " *** " + localEvent.EventTime.ToString("dd MMM") + " at " + localEvent.EventTime.ToString("HH:mm:ss UT") + (event2 != null ? "  +/- " + event2.ErrorInTime.ToString("0.0") + " s" : "") + "   duration: " + astEvent.MaxDuration.ToString("0.0") + " s   drop: " + astEvent.MagnitudeDrop.ToString("0.0") + " mag;");

                        // Is an instance of C2a is already running
                        // **********************************
                        Process[] p = Process.GetProcessesByName("c2aw");
                        // Any running process named c2aw is reused when single-instance mode is
                        // on; the configured path is not compared with it.
                        if ((m_C2awSingleInstance) && (p.Length > 0))
                        {
                            // The bytes use the system's default ANSI code page, so the receiver
                            // must decode with the same page.
                            byte[] arg = Encoding.Default.GetBytes(args.ToString());
                            using (Socket tcpComm = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                            {
                                try
                                {
                                    // The port must match the TcpPort set in C2A. Any failure to
                                    // connect or send shows one error message and does not start a
                                    // new instance.
                                    tcpComm.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), C2A_OW_ADDIN_TCP_PORT));
                                    tcpComm.Send(arg);
                                }
                                catch
                                {
                                    MessageBox.Show(owner, GetResourceString("C2A.Error011", "Unable to connect to the existing instance of C2A. Please close all the C2A windows and try again."), GetResourceString("C2A.ProgramName", "C2A Add-in for Occult Watcher"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        else
                        {
                            // The argument string is passed as is, without quoting, so spaces in
                            // names become part of one raw command line.
                            System.Diagnostics.ProcessStartInfo c2a = new System.Diagnostics.ProcessStartInfo(m_C2awPath);
                            c2a.Arguments = args.ToString();
                            System.Diagnostics.Process.Start(c2a);
                        }
                    }
                }
            } // Call C2A Addin
               
            // Language
            if (actionId == 2)
            {
                // The event args are cast to int without a check. Only id 200 is handled, and
                // other events for this action are ignored.
                if (eventArgs.OWEventId == 200 /* EventLanguageChanged */)
                {
                    language.SetLanguage((int)eventArgs.Args);
                }

            } // Language Changed
        }
        #endregion
    }
}
