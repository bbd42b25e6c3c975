/*
 * Tests the gathering engine against an HTML table held in a temp-directory file store. The
 * constructor swaps the shared DataManager.Instance for a FileSystemDataManager rooted in a fresh
 * directory, and Dispose restores the old one and deletes the directory, so each test starts
 * empty. The collection attribute keeps other classes that touch the same singleton from running
 * at the same time. Scripts read the table from a local file, through FileFunctions, or from an
 * HttpListener on loopback, and the tests check the stored entries, versions and events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using AlriLin.Core.Data;
using AlriLin.Core.Gatherer;
using GatheringDefinition = AlriLin.Core.Gatherer.BE.GatheringDefinition;
using Shared;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The gathering engine. Scripts here carry no signature, so a whole job ends in the
    /// signature error; the engine itself is run from the point after the check.
    /// </summary>
    [Collection("DataManager")]
    public class GathererTests : IDisposable
    {
        private const string NS = "http://www.wi-alert.com/2007/XMLSchema";

        /// <summary>
        /// The {0} is the third row's stamp, so a test can make that row newer than the others. The
        /// th header row has no td cells, so the script's //table/tr[td] skips it.
        /// </summary>
        private const string PAGE =
            "<html><body><table>" +
            "<tr><th>Id</th><th>Stamp</th><th>Name</th></tr>" +
            "<tr><td>1</td><td>1/2/2024 10:00:00</td><td>alpha</td></tr>" +
            "<tr><td>skip</td><td>1/2/2024 10:00:00</td><td>beta</td></tr>" +
            "<tr><td>3</td><td>{0}</td><td>gamma</td></tr>" +
            "</table></body></html>";

        private readonly IDataManager m_SavedDataManager = DataManager.Instance;
        /// <summary>
        /// A new GUID per test instance keeps parallel or leftover runs from sharing a store.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "owgather" + Guid.NewGuid().ToString("N"));

        public GathererTests()
        {
            FileSystemDataManager store = new FileSystemDataManager();
            Directory.CreateDirectory(m_Root);
            // The root is set before the store is published, so no entry lands outside m_Root.
            store.m_RootDirectory = m_Root;
            DataManager.Instance = store;
        }

        public void Dispose()
        {
            DataManager.Instance = m_SavedDataManager;
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// A script that reads a content (the retrieve element given), and saves an entry for
        /// each table row but the one marked skip.
        /// </summary>
        private static string Script(string retrieveElement, string retrieveAttributes)
        {
            // Ids become "E-" plus the first cell. Label joins the Id and the upper-cased name
            // with a colon. Ends takes the name's first three and last two letters around a bar.
            // Uid hashes the translated name.
            return
                "<GatheringDefinition xmlns='" + NS + "' Name='TestFeed' Version='1' Signature='none'>" +
                "<Parameter Name='SOURCE'/><Const Name='Prefix' Value='E-'/>" +
                "<Function Name='label' Expression='concat(%1, &quot;:&quot;, %2)'/>" +
                "<Function Name='ReadFile' Type='External' Assembly='Tests' ClassName='Tests.FileFunctions'/>" +
                "<" + retrieveElement + " Name='Page' Type='Html' " + retrieveAttributes + ">" +
                "<NodeList Name='Rows' XPathExpr='//table/tr[td]'/>" +
                "<ForEachNode Content='Rows'>" +
                "<Var Name='Id' Value='td[1]'/><Var Name='Name' Value='td[3]'/>" +
                "<If Test=\"$Id = 'skip'\"><ContinueForEachNode/></If>" +
                "<DataEntry Id='concat($Prefix, $Id)' TimeStamp='string(td[2])'>" +
                "<SetAttribute Name='Label' Value='label($Id, str:upper($Name))'/>" +
                "<SetAttribute Name='Ends' Value='concat(str:left($Name, 3), &quot;|&quot;, str:right($Name, 2))'/>" +
                "<SetAttribute Name='Uid' Value='str:unique-id(translate($Name, &quot;alphgm&quot;, &quot;ééééèè&quot;))'/>" +
                "<Expires ExpirationType='Never'/>" +
                "</DataEntry></ForEachNode></" + retrieveElement + "></GatheringDefinition>";
        }

        /// <summary>
        /// Does what ScriptInterpreter.Process does once the script's signature is verified.
        /// </summary>
        private static void RunBehindSignatureCheck(string script, string source)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(script);
            // XmlSerializer fills only the root's attributes; DeserializeChildren then builds the
            // nested operations from the same element.
            GatheringDefinition root = (GatheringDefinition)new XmlSerializer(typeof(GatheringDefinition)).Deserialize(new XmlNodeReader(doc.DocumentElement));
            root.DeserializeChildren(doc.DocumentElement);

            ScriptInterpreter interpreter = new ScriptInterpreter();
            Reflector reflected = new Reflector(interpreter);
            // The interpreter's private fields are set by reflection so that $SOURCE resolves to
            // the given path or URL.
            reflected.SetReflectedValue("m_ScriptParams", new Dictionary<string, string> { { "SOURCE", source } });
            reflected.SetReflectedValue("m_ExecutionContext", new GathererExecutionContext(root.Name));
            root.PerformOperation(interpreter);
        }

        private static string Label(string id)
        {
            XmlDocument entry = DataManager.Instance.GetDataEntry("TestFeed", id);
            // Returns null when no entry with that id was stored.
            return entry == null ? null : entry.DocumentElement.GetAttribute("Label");
        }

        [Fact]
        public void UnsignedScriptIsRefused()
        {
            string script = Script("RetrieveHttpContent", "Protocol='HTTP' Method='GET' Address='$SOURCE'");
            GatheringJob job = new GatheringJob(script, string.Empty);
            Exception reported = null;
            // Keeps what the job reports, to check that the reported exception is the same object
            // as the thrown one.
            job.OnError += delegate(object sender, AlriLin.Core.Gatherer.ErrorEventArgs e) { reported = e.InnerException; };
            job.Parameters.Add("SOURCE", "http://127.0.0.1:1/");

            // With UseMsXml the signature exception reaches the caller as it is. With the .NET XSL
            // processor it comes wrapped in a GathererProcessorException.
            Exception ex = Assert.Throws<GathererSignatureException>(() => job.Gather(GatheringMethod.UseMsXml));
            Assert.Equal("Signature verification failed!", ex.Message);
            Assert.Same(ex, reported);

            ex = Assert.Throws<GathererProcessorException>(() => job.Gather(GatheringMethod.UseDotNetXslProcessor));
            Assert.Equal("Signature verification failed!", ex.InnerException.Message);
            // The signature check fails before anything is gathered, so no entry exists.
            Assert.Null(DataManager.Instance.GetDataEntry("TestFeed", "E-1"));
        }

        [Fact]
        public void LocalFileIsGatheredIntoDataEntries()
        {
            string file = Path.Combine(m_Root, "page.html");
            // All three rows carry the same stamp here.
            File.WriteAllText(file, string.Format(PAGE, "1/2/2024 10:00:00"));
            string script = Script("RetrieveFileSystemContent", "Path='$SOURCE' Function='ReadFile'");

            RunBehindSignatureCheck(script, file);

            // For row 1, label("1", "ALPHA") gives "1:ALPHA".
            Assert.Equal("1:ALPHA", Label("E-1"));
            Assert.Equal("3:GAMMA", Label("E-3"));
            // "alpha" gives left 3 "alp" and right 2 "ha", joined as "alp|ha".
            Assert.Equal("alp|ha", DataManager.Instance.GetDataEntry("TestFeed", "E-1").DocumentElement.GetAttribute("Ends"));
            // Names as long in letters beyond ASCII ("ééééé", "èéèèé") get ids of their own.
            Assert.NotEqual(DataManager.Instance.GetDataEntry("TestFeed", "E-1").DocumentElement.GetAttribute("Uid"),
                DataManager.Instance.GetDataEntry("TestFeed", "E-3").DocumentElement.GetAttribute("Uid"));
            Assert.Null(Label("E-skip"));
            // One event for each new entry, E-1 and E-3; the skipped row adds none.
            Assert.Equal(2, DataManager.Instance.GetEvents("TestFeed", 10, 10).Count);
        }

        [Fact]
        public void PageFromLocalServerIsGatheredAndEntriesUpdatedOnlyWhenNewer()
        {
            int port;
            // Binding port 0 makes the OS pick a free port. The probe is stopped so that
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string stamp = "1/2/2024 10:00:00";
            HttpListener server = new HttpListener();
            server.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            server.Start();
            // Every request gets the page built from the current value of stamp. The lambda
            // captures the variable, so changing stamp later changes the next response.
            Thread serving = new Thread(delegate()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext request = server.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(string.Format(PAGE, stamp));
                        request.Response.ContentType = "text/html; charset=utf-8";
                        request.Response.OutputStream.Write(body, 0, body.Length);
                        request.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            // A background thread cannot keep the test process alive.
            serving.IsBackground = true;
            serving.Start();
            try
            {
                string script = Script("RetrieveHttpContent", "Protocol='HTTP' Method='GET' Address='$SOURCE'");
                string url = string.Format("http://127.0.0.1:{0}/events.html", port);
                // Before any run the store holds nothing for TestFeed, so this counts as an
                // initial load.
                Assert.True(new GatheringJob(script, null).IsInitialLoad);

                RunBehindSignatureCheck(script, url);
                Assert.Equal("3:GAMMA", Label("E-3"));
                Assert.False(new GatheringJob(script, null).IsInitialLoad);

                // same stamps: nothing saved again; a newer stamp: a second version
                stamp = "1/3/2024 10:00:00";
                RunBehindSignatureCheck(script, url);
                // Row 1 keeps its literal stamp, so it is not saved again and stays at one
                // version.
                Assert.Single(DataManager.Instance.GetDataEntryVersions("TestFeed", "E-1"));
                List<XmlDocument> versions = DataManager.Instance.GetDataEntryVersions("TestFeed", "E-3");
                // Row 3 now carries the newer stamp, so a second version is stored with Version
                // "2".
                Assert.Equal(2, versions.Count);
                Assert.Equal("2", versions[1].DocumentElement.GetAttribute("Version"));
                // The update raises no new event, so there is still one event per entry.
                Assert.Equal(2, DataManager.Instance.GetEvents("TestFeed", 10, 10).Count);
            }
            finally
            {
                // Stopping the listener also ends the serving thread, through the exception caught
                // above.
                server.Stop();
            }
        }
    }

    /// <summary>
    /// The file-system function the test scripts name: reads the file at Path.
    /// </summary>
    public class FileFunctions : IExternalFunctionsProvider, IExternalFunction
    {
        /// <summary>
        /// The path is set by SetParameterValue, whatever the parameter name, and read by
        /// GetParameterValue.
        /// </summary>
        private string m_Path;

        IExternalFunction IExternalFunctionsProvider.ResolveFunction(string functionName)
        {
            // The same object serves every function name.
            return this;
        }

        void IExternalFunction.Init()
        {
        }

        void IExternalFunction.SetParameterValue(string paramName, object value)
        {
            m_Path = (string)value;
        }

        void IExternalFunction.Invoke()
        {
        }

        object IExternalFunction.GetParameterValue(string paramName)
        {
            // "Content" returns the file's text. Any other name returns its last write time in
            // UTC, which the engine can use as a timestamp.
            return "Content".Equals(paramName) ? (object)File.ReadAllText(m_Path) : File.GetLastWriteTimeUtc(m_Path);
        }
    }
}
