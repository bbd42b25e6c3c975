using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using AlriLin.Core.Data;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// Runs one gathering script (a feed) with its parameters. The entries it saves go to
    /// <see cref="DataManager"/>, under the script's Name.
    /// </summary>
    public class GatheringJob
    {
        private readonly string m_ScriptXml;
        private readonly string m_SchemaXml;
        private readonly Dictionary<string, string> m_Parameters = new Dictionary<string, string>();

        /// <summary>
        /// Raised with the error that ended a gathering, before it is thrown on.
        /// </summary>
        public event EventHandler<ErrorEventArgs> OnError;

        /// <param name="scriptXml">the gathering script</param>
        /// <param name="schemaXml">an XML schema the script is validated against; none when empty</param>
        public GatheringJob(string scriptXml, string schemaXml)
        {
            m_ScriptXml = scriptXml;
            m_SchemaXml = schemaXml;
        }

        public Dictionary<string, string> Parameters
        {
            get { return m_Parameters; }
        }

        /// <summary>
        /// True while nothing has been gathered for the script yet.
        /// </summary>
        public bool IsInitialLoad
        {
            get { return DataManager.Instance.IsInialLoad(LoadScript().DocumentElement.GetAttribute("Name")); }
        }

        /// <summary>
        /// Purges the script's old entries, then runs the script with the chosen engine.
        /// </summary>
        public void Gather(GatheringMethod method)
        {
            try
            {
                XmlDocument script = LoadScript();
                DataManager.Instance.PurgeOlderDatabaseEntries(script.DocumentElement.GetAttribute("Name"));

                if (method == GatheringMethod.Processor)
                {
                    new Processor().Process(script, m_Parameters);
                }
                else
                {
                    new ScriptInterpreter().Process(script, m_Parameters);
                }
            }
            catch (Exception ex)
            {
                EventHandler<ErrorEventArgs> handler = OnError;
                if (handler != null)
                {
                    handler(this, new ErrorEventArgs(ex));
                }
                throw;
            }
        }

        private XmlDocument LoadScript()
        {
            XmlDocument script = new XmlDocument();
            script.LoadXml(m_ScriptXml);
            if (!string.IsNullOrEmpty(m_SchemaXml))
            {
                script.Schemas.Add(null, XmlReader.Create(new StringReader(m_SchemaXml)));
                script.Validate(null);
            }
            return script;
        }
    }
}
