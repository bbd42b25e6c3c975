/*
 * Loads user-defined horizon profiles from UserHorizon.txt next to the executable and answers
 * whether a sky position is clear of the profile for the current home site. The static constructor
 * resolves the path, builds the single Instance, and, if no file exists, writes a
 * language-specific embedded template. The private constructor walks the file line by line through
 * ParseLine, gathers azimuth/altitude points per "Name =" block, validates each block and stores
 * it by name; an error stops parsing and is shown in a message box. IsDefinedForCurrentSite and
 * CheckUserHorizon look profiles up by the home site's SavedAsName.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using OccultWatcher.Config.Translations;
using System;
using Shared;
using System.Windows.Forms;

namespace OccultWatcher.Workers
{
    internal class UserHorizon
    {
        /// <summary>
        /// Full path of UserHorizon.txt in the application's base directory, set by the static
        /// constructor before the instance parses it.
        /// </summary>
        public static string USER_HORIZON_FILE_NAME;
        /// <summary>
        /// Classification ParseLine returns for each line; the constructor's loop uses it to decide
        /// whether to close a block, add a point, skip the line or stop.
        /// </summary>
        internal enum LineType
        {
            Invalid = 0,
            ConfigurationName,
            HorizonPoint,
            Blank,
            EndOfFile
        }

        static UserHorizon()
        {
            USER_HORIZON_FILE_NAME = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + @"\UserHorizon.txt");
            // Instance is created before the template is written below, so this parse sees only a
            // file that already existed; a template written here is read when the class is next
            // initialized in a new run.
            Instance = new UserHorizon();
            try
            {
                // The template is written only when no file exists, so an existing edited file is
                // not overwritten here.
                if (File.Exists(USER_HORIZON_FILE_NAME) == false)
                {
                    // Initialize the terget language. - creates localized version of UserHorizon.txt if it does not exists

                    string embededFileName = "UserHorizon.bin";

                    // The UI language picks the embedded template; French, Italian and any
                    // language not listed keep the default UserHorizon.bin.
                    switch ((OccultWatcher.Config.OWConfig.Language)LanguageManagerFactory.LanguageManager.Language)
                    {
                        case OccultWatcher.Config.OWConfig.Language.Belarusian:
                            embededFileName = "UserHorizon.BL.bin";
                            break;

                        case OccultWatcher.Config.OWConfig.Language.Czech:
                            embededFileName = "UserHorizon.CZ.bin";
                            break;

                        case OccultWatcher.Config.OWConfig.Language.Spanish:
                            embededFileName = "UserHorizon.SP.bin";
                            break;

                        case OccultWatcher.Config.OWConfig.Language.German:
                            embededFileName = "UserHorizon.DEU.bin";
                            break;

                        case OccultWatcher.Config.OWConfig.Language.French:
                            break;

                        case OccultWatcher.Config.OWConfig.Language.Italian:
                            break;
                    }

                    string localizedFile = AssemblyHelper.GetEmbededResource("OccultWatcher.Config.Translations.UserHorizon", embededFileName, Encoding.UTF8);
                    // When the resource text is null or empty, nothing is written.
                    if (string.IsNullOrEmpty(localizedFile) == false)
                    {
                        // put in place the name of the site with available stations,...
                        if (OccultWatcher.Config.OWConfig.Instance.HomeSite != null && OccultWatcher.Config.OWConfig.Instance.HomeSite.SavedAs != null)
                        {
                            // The placeholder is replaced only when the home site is linked to a
                            // saved site, so the template's block name can match a saved site
                            // during parsing.
                            localizedFile = localizedFile.Replace("[Put Your OccultWatcher Site Name Here]", OccultWatcher.Config.OWConfig.Instance.HomeSite.SavedAsName);
                        }

                        File.WriteAllText(USER_HORIZON_FILE_NAME, localizedFile, Encoding.UTF8);
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures here are only traced, so a missing resource or an unwritable directory
                // does not stop the type from initializing.
                System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(exc));
            }
        }

        /// <summary>
        /// Copies the UserHorizon.txt file to the config file location, if it does not exist.
        /// </summary>
        internal static void EnsureUserHorizonFile()
        {
        }

        // TRUE if any UserHorizon is defined, otherwise FALSE
        bool m_IsDefined;

        // List of errors encountered by the parser. If non is found the configuration is OK.
        List<string> m_ParserErrors = new List<string>();
        // All User Horizons found in the file stroted by "site"
        Dictionary<string, UserHorizonConfiguration> m_UserHorizons = new Dictionary<string, UserHorizonConfiguration>();

        public static UserHorizon Instance;

        private UserHorizon()
        {
            m_IsDefined = false;

            m_UserHorizons.Clear();

            if (File.Exists(USER_HORIZON_FILE_NAME) == true)
            {
                string[] lines = File.ReadAllLines(USER_HORIZON_FILE_NAME, Encoding.UTF8);

                // currently parsed configuration name
                string configName = null;
                // items for the configuration, they will be copied to the UserHorizon instance when configuration ends
                List<int> lAzimuths = new List<int>();
                // Parallel lists: index i of lAzimuths, lAltitiudes and comments describes the
                // same horizon point.
                List<int> lAltitiudes = new List<int>();
                List<string> comments = new List<string>();

                // The loop runs one step past the last line, so ParseLine sees null and returns
                // EndOfFile, and the final block is validated and saved like any other.
                for (int idx = 0; idx <= lines.Length; idx++)
                {
                    string line = lines.Length == idx ? null : lines[idx];

                    int az = int.MinValue;
                    int alt = int.MinValue;
                    string comment;

                    // az and alt start at int.MinValue and are only meaningful for a HorizonPoint;
                    // comment carries either the block name or the text after '#'.
                    UserHorizon.LineType type = ParseLine(line, ref az, ref alt, configName, out comment);

                    if (type == LineType.ConfigurationName || type == LineType.EndOfFile)
                    {
                        // current line identifies new configuration - but if there is
                        // current configuration from before - it must be saved
                        // or when this is last line - file end meant that last configuraiton must be saved
                        if (configName != null)
                        {
                            // check data in the configuration
                            if (lAzimuths.Count < 2)
                            {
                                // Fewer than two points ends parsing at once, before the 0 and 360
                                // checks.
                                m_ParserErrors.Add("There must be at least two entries - one for 0 deg and one for 360 deg.");
                                break;
                            }
                            // The 360 check runs only when the first entry is 0, so a block
                            // failing both reports just the first.
                            if (lAzimuths[0] != 0)
                            {
                                m_ParserErrors.Add(string.Format("{0}: The first entry must be for 0 deg azimuth", configName));
                            }
                            else if (lAzimuths[lAzimuths.Count - 1] != 360)
                            {
                                m_ParserErrors.Add(string.Format("{0}: The last entry must be for 360 deg azimuth", configName));
                            }
                            // Check that azimuth is  increasing and that there is acceptable number of values for each azimuth
                            for (int azIdx = 0; azIdx < lAzimuths.Count - 1; azIdx++)
                            {
                                // Equal neighbours pass, so a vertical step can be written as two
                                // points at one azimuth, e.g. 90,10 then 90,40; a decrease stops
                                // the scan.
                                if (lAzimuths[azIdx] > lAzimuths[azIdx + 1])
                                {
                                    m_ParserErrors.Add(string.Format("{2}: The azimuth values can be only increasing. {0} < {1} and this is not allowed.",
                                                                     lAzimuths[azIdx + 1],
                                                                     lAzimuths[azIdx],
                                                                     configName));
                                    break;
                                }
                                if (azIdx > 0)
                                {
                                    // From the second point on, a run of three equal azimuths is
                                    // rejected; with azimuths 0,90,90,90,360 the check fails at
                                    // the middle 90.
                                    if (lAzimuths[azIdx] == lAzimuths[azIdx + 1] &&
                                         lAzimuths[azIdx] == lAzimuths[azIdx - 1])
                                    {
                                        m_ParserErrors.Add(string.Format("{1}: Only two consequative points for the same azimuth is allowed. There are 3 points for {0}",
                                                                     lAzimuths[azIdx],
                                                                     configName));
                                        break;
                                    }
                                }
                            }
                            //If the configuration name has more than one horizon point and is not the current site name - remove the "[]" characters.
                            if (lAzimuths.Count > 2)
                            {
                                // A saved-site match is only required for blocks with more than
                                // two points; a block of exactly two passes without it.
                                bool canBeIgnored = false;
                                string configNameLocal = configName;
                                // Example: "[Backyard]" trims to "Backyard"; if that equals a
                                // saved site's SavedAsName, the block is stored under the trimmed
                                // name.
                                string withoutsquareBrackets = configNameLocal.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' }).Trim();
                                foreach (OccultWatcher.Config.SiteEntry se in Config.OWConfig.Instance.SavedSites)
                                {
                                    // For each saved site the raw name is tried before the trimmed
                                    // one, and matching is case-sensitive.
                                    if (configName.Equals(se.SavedAsName))
                                    {
                                        canBeIgnored = true;
                                        break;
                                    }
                                    else if (withoutsquareBrackets.Equals(se.SavedAsName))
                                    {
                                        configName = withoutsquareBrackets;
                                        canBeIgnored = true;
                                        break;
                                    }
                                }

                                // if there were no site name match... report error
                                if (canBeIgnored == false)
                                {
                                    m_ParserErrors.Add(string.Format("{0}: Cannot find saved site in OccultWatcher called '{0}'.\r\nMake sure the name of your user horizon configuration matches exactly - it is case sensitive.", configName));
                                }
                            }
                            // only continue if all test passed, otherwise stay and return the result
                            if (m_ParserErrors.Count > 0)
                            {
                                // Any recorded error, from this block or earlier, ends parsing
                                // here; blocks saved before it stay in the dictionary.
                                break;
                            }

                            // all OK, save the configuration
                            UserHorizonConfiguration uhz = new UserHorizonConfiguration(configName, lAzimuths, lAltitiudes, comments);

                            // A second block with the same name is rejected after validation; the
                            // first stays stored and parsing stops.
                            if (m_UserHorizons.ContainsKey(configName))
                            {
                                m_ParserErrors.Add(string.Format("There are two configurations called '{0}'", configName));
                                break;
                            }

                            m_UserHorizons.Add(configName, uhz);
                        }
                        // Start new configuration 
                        configName = comment;
                        // comments, like the azimuth and altitude lists, restarts for each configuration.
                        lAzimuths.Clear();
                        lAltitiudes.Clear();
                        comments.Clear();
                    }
                    else if (type == LineType.HorizonPoint)
                    {
                        // Points are added only for altitudes greater than -5 and at most 90, and
                        // for azimuths from 0 to 360.
                        if (alt > -5 &&
                            alt <= 90 &&
                            az >= 0 &&
                            az <= 360)
                        {
                            lAzimuths.Add(az);
                            lAltitiudes.Add(alt);
                            comments.Add(comment);
                        }
                    }
                    else if (type == LineType.Invalid)
                    {
                        // ParseLine has already recorded the error, so breaking here leads
                        // straight to the message box below.
                        break;
                    }
                    else if (type == LineType.Blank)
                    {
                        continue;
                    }
                }

                // Errors are shown once; m_IsDefined stays false on any error, so
                // IsDefinedForCurrentSite reports false even for blocks stored before the failure.
                string errors = ValidateUserHorizon();
                if (errors != null)
                {
                    MessageBox.Show("There was a problem loading the UserHorizon.txt file" + Environment.NewLine + Environment.NewLine + errors,
                                    "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                else
                {
                    // True when at least one block was stored.
                    m_IsDefined = (m_UserHorizons.Keys.Count > 0);
                }
            }
        }
        /// <summary>
        /// TRUE if file contians definition of user horizon for current site.
        /// </summary>
        public bool IsDefinedForCurrentSite
        {
            get
            {
                try
                {
                    if (m_IsDefined == false) return false;

                    // Any exception, such as a null HomeSite, is traced and reported as not
                    // defined.
                    return (m_UserHorizons.ContainsKey(OccultWatcher.Config.OWConfig.Instance.HomeSite.SavedAsName));
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(exc));
                    return false;
                }
            }
        }

        public HorizonCheckResult CheckUserHorizon(double altitude, double azimuth, double threasholdValue, out string userHorizonComment)
        {
            try
            {
                UserHorizonConfiguration uhz;
                // With no profile for the home site, or on an exception, the result is OK with a
                // null comment, so sites without a profile are not restricted.
                if (m_UserHorizons.TryGetValue(OccultWatcher.Config.OWConfig.Instance.HomeSite.SavedAsName, out uhz))
                {
                    return uhz.CheckUserHorizon(altitude, azimuth, threasholdValue, out userHorizonComment);
                }

                // if this is ok, because file can define many sites, but only for the current one the user horison is actually checked
                userHorizonComment = null;
                return HorizonCheckResult.OK;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(exc));
                userHorizonComment = null;
                return HorizonCheckResult.OK;
            }
        }

        /// <summary>
        /// Returns null if validation is a-ok - otherwise it returns error messages.
        /// </summary>
        private string ValidateUserHorizon()
        {
            // Joins all recorded errors one per line; null means parsing found nothing to report.
            if (m_ParserErrors.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                foreach (string s in m_ParserErrors)
                {
                    sb.AppendLine(s);
                }

                return sb.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns type of the line, altitude, azimuth and configuration name is the line contaiends them.
        /// </summary>
        private UserHorizon.LineType ParseLine(string line, ref int az, ref int alt, string configName, out string comment)
        {
            comment = null;

            // A null line is the extra step past the end of the file that the constructor's loop
            // supplies.
            if (line == null)
            {
                // end of the file
                return LineType.EndOfFile;
            }
            line = line.Trim();
            // Whole-line comments start with '#' after trimming; they and empty lines are skipped.
            if (String.IsNullOrEmpty(line) ||
                line.StartsWith("#"))
            {
                return LineType.Blank;
            }

            string[] arr;

            // Any '=' marks a name line; only the key "Name" is accepted, and everything after the
            // first '=' becomes the block name, e.g. "Name = Backyard" gives "Backyard".
            if (line.Contains("="))
            {
                // this identifies the configuration name
                arr = line.Split(new char[] { '=' }, 2);
                if ("Name".Equals(arr[0].Trim()))
                {
                    comment = arr[1].Trim();
                    return LineType.ConfigurationName;
                }

                m_ParserErrors.Add(String.Format("{0}: Invalid line: " + line, comment));
                return LineType.Invalid;
            }

            //Check for comment
            int idx = line.IndexOf("#");
            // A trailing '#' comment is kept for the point; e.g. "90, 15 # tree" gives az 90, alt
            // 15, comment "tree".
            if (idx > -1)
            {
                comment = line.Substring(idx + 1).Trim();
                // cut the comment
                line = line.Substring(0, idx).Trim();
            }

            arr = line.Split(new char[] { ',' });
            // Exactly two comma-separated fields are required; "90,15,3" or "90" falls through to
            // the invalid-line error.
            if (arr.Length == 2)
            {
                try
                {
                    // int.Parse uses the current culture and accepts surrounding spaces; an
                    // overflowing value raises OverflowException, which is reported as invalid.
                    az = int.Parse(arr[0]);
                }
                catch (FormatException)
                {
                    m_ParserErrors.Add(string.Format("{1}: '{0}' is not a valid azimuth value", arr[0], configName));
                    return LineType.Invalid;
                }
                catch (OverflowException)
                {
                    m_ParserErrors.Add(string.Format("{1}: '{0}' is not a valid azimuth value", arr[0], configName));
                    return LineType.Invalid;
                }
                try
                {
                    alt = int.Parse(arr[1]);
                }
                catch (FormatException)
                {
                    m_ParserErrors.Add(string.Format("{1}: '{0}' is not a valid altitude value", arr[1], configName));
                    return LineType.Invalid;
                }
                catch (OverflowException)
                {
                    m_ParserErrors.Add(string.Format("{1}: '{0}' is not a valid altitude value", arr[1], configName));
                    return LineType.Invalid;
                }

                // Ranges are inclusive: altitude -5 to 90 and azimuth 0 to 360, with altitude
                // checked first.
                if (alt < -5 || alt > 90)
                {
                    m_ParserErrors.Add(string.Format("{1}: {0} is not a valid altitude value. The value is out of range.", alt, configName));
                    return LineType.Invalid;
                }
                if (az < 0 || az > 360)
                {
                    m_ParserErrors.Add(string.Format("{1}: {0} is not a valid azimuth value. The value is out of range.", az, configName));
                    return LineType.Invalid;
                }
                // OK, this is valid point
                return LineType.HorizonPoint;
            }

            m_ParserErrors.Add(string.Format("{0}: Invalid line: {1}", configName, line));
            return LineType.Invalid;
        }
    }
}
