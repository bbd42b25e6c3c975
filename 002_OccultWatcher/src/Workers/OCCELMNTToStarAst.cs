/*
 * Pulls the star name and a "(number) name" asteroid label out of one Occelmnt record given as
 * text. The record is located after an "occelmnt file for Occult  BEGIN" marker, or else taken as
 * the whole text. TextData must be set before Invoke, and both names are read afterwards through
 * GetParameterValue.
 */
using System;
using AlriLin.Core;
using AlriLin.Core.Gatherer;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.Workers
{
    public class OCCELMNTToStarAst : IExternalFunction
    {
        /// <summary>
        /// These stay empty unless a parse succeeds. A failed Invoke leaves the values from an
        /// earlier successful one.
        /// </summary>
        private string m_StarName = "";
        private string m_AsteroidName = "";

        private string m_FullText;

        public void Init()
        {
            // NOP
        }

        public void SetParameterValue(string paramName, object value)
        {
            if ("TextData".Equals(paramName))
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
                // At most 12 parts: the marker line, ten record lines, and everything after them
                // in the last part. Fewer newlines give fewer parts, and the text is skipped.
                aryLines = newFullText.Split(new char[] { '\n' }, 12);

                totalNumLines = 12;
                startingLineNum = 1;
            }
            else
            {
                // Without the marker, the text must be exactly ten non-empty lines once blank
                // lines are dropped.
                aryLines = m_FullText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                totalNumLines = 10;
                startingLineNum = 0;
            }

            if (aryLines != null && aryLines.Length == totalNumLines)
            {
                try
                {
                    Occelmnt parsedEvent = new Occelmnt(aryLines, startingLineNum);
                    m_StarName = parsedEvent.StarName;
                    // Spaces and asterisks are trimmed from both ends of the name, so number 7 and
                    // " Name* " give "(7) Name".
                    m_AsteroidName = string.Format("({0}) {1}", parsedEvent.AsteroidNumber, parsedEvent.AsteroidName.Trim(' ', '*'));
                }
                catch (Exception)
                {
                }
            }
        }

        public object GetParameterValue(string paramName)
        {
            if ("AsteroidName".Equals(paramName))
            {
                return m_AsteroidName;
            }
            else if ("StarName".Equals(paramName))
            {
                return m_StarName;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
