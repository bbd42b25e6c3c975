/*
 * Uses the same newest-first directory scan as the LinOccult worker, but for files made of
 * ten-line Occelmnt records. Each file is split into consecutive ten-line blocks, and every block
 * must parse as valid. Only then is m_Content rebuilt as an occelmnts root with one event per
 * record. The first file that passes stops the search and sets m_LastUpdated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlriLin.Core;
using AlriLin.Core.Gatherer;

using System.Xml;
using OccultWatcher.WI_Alert.Core.Events;
using System.Diagnostics;

namespace OccultWatcher.Workers
{
    public class FindAndParseLatestOCCELMNTInDir : IExternalFunction
    {
        private string m_LocalPath = null;

        private DateTime m_LastUpdated = DateTime.MinValue;

        /// <summary>
        /// Kept between calls. A failing file leaves it untouched, because it is cleared only after
        /// every record of a file has parsed.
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
                List<string> aryFileNames = new List<string>(System.IO.Directory.GetFiles(m_LocalPath));

                bool sorted = false;
                // Newest-first bubble sort by last write time that ends early after a pass with no
                // swaps.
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

                List<Occelmnt> items = new List<Occelmnt>();
                foreach (string filename in aryFileNames)
                {
                    try
                    {
                        // Cleared for each file so records from a rejected file do not carry into
                        // the next.
                        items.Clear();

                        string[] aryFullContents = System.IO.File.ReadAllLines(filename);

                        for (int i = 0; i < aryFullContents.Length / 10; i++)
                        {
                            Occelmnt item = new Occelmnt(aryFullContents, i * 10);
                            // One invalid block rejects the whole file; the exception is swallowed
                            // and the next older file is tried.
                            if (!item.IsValid)
                                throw new InvalidDataException();

                            items.Add(item);
                        }

                        m_Content.RemoveAll();
                        XmlElement elOccelmnts = m_Content.CreateElement("occelmnts");
                        m_Content.AppendChild(elOccelmnts);

                        foreach (Occelmnt item in items)
                        {
                            XmlElement elEntry = m_Content.CreateElement("event");
                            elOccelmnts.AppendChild(elEntry);

                            XmlAttribute attId = m_Content.CreateAttribute("id");
                            attId.Value = item.UniqueId;
                            elEntry.Attributes.Append(attId);

                            // The record's raw lines become the element text.
                            elEntry.InnerText = item.RawLines;
                        }

                        System.Diagnostics.Trace.WriteLine("Loading personal predictions from " + filename);
                        m_LastUpdated = System.IO.File.GetLastWriteTime(filename);

                        // The most recent valid file has been loaded, so exit.
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public object GetParameterValue(string paramName)
        {
            if ("Content".Equals(paramName))
            {
                if (m_Content.DocumentElement != null)
                    return m_Content.DocumentElement.OuterXml;

                // Empty root when no file has been loaded yet.
                return "<occelmnts/>";
            }
            if ("LastUpdated".Equals(paramName))
            {
                return m_LastUpdated;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
