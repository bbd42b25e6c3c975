/*
 * Takes one Occelmnt record as text and attaches its ten lines to an XML element supplied by the
 * caller. It finds the lines by the same marker-or-whole-text rule as OCCELMNTToStarAst. When the
 * line count matches, Invoke appends an Occelmnt child holding the lines in a CDATA section and
 * removes a direct Path child if there is one. It then sets the flag reported as IsSectionFound.
 * Both DataEntryXmlElement and TextData must be set first.
 */
using System;
using System.Text;
using AlriLin.Core;
using AlriLin.Core.Gatherer;
using System.Xml;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.Workers
{
    public class ParseOCCELMNT : IExternalFunction
    {
        private string m_FullText = null;
        private XmlElement m_DataEntry = null;

        /// <summary>
        /// Only ever set to true, so a later Invoke whose text does not match keeps a true from an
        /// earlier call.
        /// </summary>
        private bool m_ParsedOk = false;

        public void Init()
        {
            // NOP
        }

        public void SetParameterValue(string paramName, object value)
        {
            if ("DataEntryXmlElement".Equals(paramName))
            {
                m_DataEntry = (XmlElement)value;
            }
            else if ("TextData".Equals(paramName))
            {
                m_FullText = (string)value;
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public void Invoke()
        {
            // occelmnt file for Occult  BEGIN

            string[] aryLines = null;

            int totalNumLines = -1;
            int startingLineNum = 0;

            int pos = m_FullText.IndexOf("occelmnt file for Occult  BEGIN");
            if (pos > -1)
            {
                string newFullText = m_FullText.Substring(pos, m_FullText.Length - pos);
                // The split is limited to 12 parts, so the record is parts 1 to 10, after the
                // marker line.
                aryLines = newFullText.Split(new char[] { '\n' }, 12);

                totalNumLines = 12;
                startingLineNum = 1;
            }
            else
            {
                // Without the marker, the text must hold exactly ten non-empty lines.
                aryLines = m_FullText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                totalNumLines = 10;
                startingLineNum = 0;
            }

            if (aryLines != null && aryLines.Length == totalNumLines)
            {
                try
                {
                    new Occelmnt(aryLines, startingLineNum);
                }
                catch (Exception)
                {
                }

                XmlElement elOccelmnt = m_DataEntry.OwnerDocument.CreateElement("Occelmnt");
                m_DataEntry.AppendChild(elOccelmnt);

                StringBuilder sbRawLines = new StringBuilder();
                // Rebuilds the record from exactly ten lines, each ending in CRLF, starting after
                // the marker line when there is one.
                for (int i = startingLineNum; i < startingLineNum + 10; i++)
                {
                    sbRawLines.Append(aryLines[i]);
                    sbRawLines.Append("\r\n");
                }
                // CDATA keeps characters such as < and & as written, without escaping.
                System.Xml.XmlCDataSection cdataSection = m_DataEntry.OwnerDocument.CreateCDataSection(sbRawLines.ToString());
                elOccelmnt.AppendChild(cdataSection);

                // Only a Path element directly under the entry is removed.
                XmlNode nodePath = m_DataEntry.SelectSingleNode("./Path");
                if (nodePath != null)
                {
                    m_DataEntry.RemoveChild(nodePath);
                }

                m_ParsedOk = true;
            }
        }

        public object GetParameterValue(string paramName)
        {
            if ("IsSectionFound".Equals(paramName))
            {
                return m_ParsedOk;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
