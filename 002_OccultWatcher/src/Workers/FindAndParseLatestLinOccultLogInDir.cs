/*
 * Finds the newest file in a directory that contains LinOccult event sections and turns it into an
 * XML document of event elements. Invoke first orders the directory's files by last write time,
 * newest first, then tries each in turn. The first file that has the marker and parses without an
 * exception replaces m_Content and sets m_LastUpdated, and the loop stops there. GetParameterValue
 * then hands out the content as an XML string, along with the timestamp. Path must be set before
 * Invoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlriLin.Core;
using AlriLin.Core.Gatherer;

using System.Xml;
using OccultWatcher.LinOccult;
using System.Diagnostics;
using System.Globalization;
using Shared;

namespace OccultWatcher.Workers
{
    public class FindAndParseLatestLinOccultLogInDir : IExternalFunction
    {
        /// <summary>
        /// Absolute path, resolved against the process's current directory at set time, not when
        /// Invoke runs.
        /// </summary>
        private string m_LocalPath = null;

        /// <summary>
        /// Stays MinValue until a log has been loaded.
        /// </summary>
        private DateTime m_LastUpdated = DateTime.MinValue;

        /// <summary>
        /// Reused across Invoke calls; its root is rebuilt on each successful load.
        /// </summary>
        private XmlDocument m_Content = new XmlDocument();

        public void Init()
        {
        }

        public void SetParameterValue(string paramName, object value)
        {
            if ("Path".Equals(paramName))
            {
                m_LocalPath = System.IO.Path.GetFullPath((string)value);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public void Invoke()
        {
            // Step 1:
            // Sort the items within the m_LocalPath by last-modified-date.
            // Order in descending order so that most recent items are on top.

            if (System.IO.Directory.Exists(m_LocalPath))
            {
                // Top-level files only; subdirectories are not searched.
                List<string> aryFileNames = new List<string>(System.IO.Directory.GetFiles(m_LocalPath));

                bool sorted = false;
                // Bubble sort that swaps whenever a file is older than the next, so the newest
                // comes first; a pass with no swaps ends it early. Timestamps are read from disk
                // on every comparison, so n files cost up to about n squared lookups.
                for (int j = aryFileNames.Count; j > 0; j--)
                {
                    sorted = true;
                    for (int i = 0; i < j - 1; i++)
                    {
                        DateTime dtmI = File.GetLastWriteTime(aryFileNames[i]);
                        DateTime dtmK = File.GetLastWriteTime(aryFileNames[i + 1]);
                        if (dtmI.CompareTo(dtmK) < 0)
                        {
                            sorted = false;
                            string tmp = aryFileNames[i];
                            aryFileNames[i] = aryFileNames[i + 1];
                            aryFileNames[i + 1] = tmp;
                        }
                    }

                    if (sorted == true)
                        break;
                }

                foreach (string filename in aryFileNames)
                {
                    try
                    {
                        string rawText = System.IO.File.ReadAllText(filename);

                        // Files without the marker are passed over, and the next older file is
                        // tried.
                        if (rawText.IndexOf("-------- Start event ----------") > -1)
                        {
                            // The marker is swapped for a \x1 character so a single-character
                            // split yields the header in slot 0 and one chunk per event after it.
                            // For example, a header followed by three markers gives four elements.
                            string[] aryRawTexts = rawText.Replace("-------- Start event ----------", "\x1").Split(new [] { '\x1' });

                            if (aryRawTexts.Length > 1)
                            {
                                // The header is handed to LinOccultEntry before any event chunk is
                                // parsed.
                                LinOccultEntry.FindCurrentDataVersion(aryRawTexts[0]);

                                // Clearing happens only once a file has the marker. A directory
                                // with no marked files, and no file that throws, leaves earlier
                                // content as it was.
                                m_Content.RemoveAll();
                                XmlElement elLinOccult = m_Content.CreateElement("linoccult");
                                m_Content.AppendChild(elLinOccult);

                                for (int i = 1; i < aryRawTexts.Length; i++)
                                {
                                    LinOccultEntry evt = LinOccultEntry.Parse(aryRawTexts[i]);

                                    // A MaxValue start date from the parser drops that event from
                                    // the output.
                                    if (evt.EventDateFromUT == DateTime.MaxValue)
                                        continue;

                                    XmlElement elEntry = m_Content.CreateElement("event");
                                    elLinOccult.AppendChild(elEntry);

                                    XmlAttribute attId = m_Content.CreateAttribute("id");
                                    attId.Value = evt.UniqueId;
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("asteroidName");
                                    // Numbered asteroids get "(number) name", so 123 and Name give
                                    // "(123) Name"; number 0 keeps the bare name.
                                    attId.Value = evt.AsteroidNumber == 0 ? evt.AsteroidName : string.Format("({0}) {1}", evt.AsteroidNumber, evt.AsteroidName);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("starName");
                                    attId.Value = evt.StarName;
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("starMagnitude");
                                    // The invariant culture keeps a dot as the decimal separator
                                    // whatever the user's locale.
                                    attId.Value = (evt.StarMag).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("asteroidMagnitude");
                                    attId.Value = (evt.AsteroidMag).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("maxDuration");
                                    attId.Value = (evt.MaxDuration).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("moonSunLit");
                                    // Rounded to whole numbers. Math.Round defaults to banker's
                                    // rounding, so 42.5 becomes 42 and 43.5 becomes 44.
                                    attId.Value = ((int)System.Math.Round(evt.MoonPhase)).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("moonDistance");
                                    attId.Value = ((int)System.Math.Round(evt.MoonDistance)).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("sunDistance");
                                    attId.Value = ((int)System.Math.Round(evt.SunDistance)).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("timeUncertanty");
                                    attId.Value = (evt.UncertaintySeconds).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("starRA");
                                    attId.Value = (evt.StarRAHours).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("starDE");
                                    attId.Value = (evt.StarDEDeg).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("dtFrom");
                                    // Dates also use the invariant culture, so their text does not
                                    // depend on the machine's locale.
                                    attId.Value = (evt.EventDateFromUT).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    attId = m_Content.CreateAttribute("dtTo");
                                    attId.Value = (evt.EventDateToUT).ToString(CultureInfo.InvariantCulture);
                                    elEntry.Attributes.Append(attId);

                                    // The unparsed chunk is stored as the element's text alongside
                                    // the parsed attributes.
                                    elEntry.InnerText = aryRawTexts[i];
                                }

                                Trace.WriteLine("Loading LinOccult predictions from " + filename);

                                // Taken from the file actually loaded.
                                m_LastUpdated = File.GetLastWriteTime(filename);

                                // The most recent valid log has been loaded, so exit.
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure partway through clears whatever was built, and the loop moves
                        // on to the next older file.
                        Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                        m_Content.RemoveAll();
                    }
                }
            }
        }

        public object GetParameterValue(string paramName)
        {
            // Falls back to an empty root element when nothing has been loaded or the last attempt
            // failed.
            if ("Content".Equals(paramName))
            {
                if ( m_Content.DocumentElement != null )
                    return m_Content.DocumentElement.OuterXml;

                return "<linoccult/>";
            }
            if ("LastUpdated".Equals(paramName))
            {
                // Returned as a boxed DateTime.
                return m_LastUpdated;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
