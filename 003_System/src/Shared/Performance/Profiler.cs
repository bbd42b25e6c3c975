/*
 * Records nested timings of instrumented calls as a tree of XML elements in memory, then writes
 * the tree to a timestamped XML file next to an XSL stylesheet. Callers wrap code in
 * BeginMethod/EndMethod or BeginBookmark/EndBookmark and finally call SaveReport. Each public
 * method is [Conditional("TRACE")], so its call sites compile away unless TRACE is defined. Under
 * the shared lock, IdentifyCaller reloads the static working fields from the per-process root
 * element. The root's CurrentId, NextId and CurrentLevel attributes carry the position in the call
 * tree from one call to the next.
 */
namespace Shared.Performance
{
  using System;
  using System.Reflection;
  using System.Diagnostics;
  using System.IO;
  using System.Xml;
  using System.Collections.Generic;
  using System.Text;
  using System.Globalization;

  public class Profiler
  {
    /// <summary>
    /// Only the directory, file name and extension are used. SaveReport inserts a timestamp before
    /// the extension and puts default.xsl in the same directory.
    /// </summary>
    public static string LogFile = Path.GetFullPath(String.Format(
      "{0}\\Profiler.xml", AppDomain.CurrentDomain.BaseDirectory));

    /// <summary>
    /// Checked at the start of BeginMethod and EndMethod. SaveReport does not read it.
    /// </summary>
    public static bool Enabled
    {
      get
      {
        return m_Enabled;
      }
      set
      {
        lock(m_SyncObject)
        {
          m_Enabled = value;
        }
      }
    }

    const string CONDITIONAL_EXPR = "TRACE";
    /// <summary>
    /// Guards writes to Enabled and the whole body of the Begin, End and SaveReport paths, because
    /// all working state below is static and shared by every thread.
    /// </summary>
    private static object m_SyncObject = new object();

    #region Private/Internal members

    /// <summary>
    /// Holds one root element and two stopwatches per process id. IdentifyCaller creates the
    /// entries on first use, and SaveReport removes them after writing.
    /// </summary>
    static Dictionary<int, XmlElement> m_XmlRoots = new Dictionary<int, XmlElement>();
    static Dictionary<int, Stopwatch> m_StopwatchesBeg = new Dictionary<int, Stopwatch>();
    static Dictionary<int, Stopwatch> m_StopwatchesEnd = new Dictionary<int, Stopwatch>();

    /// <summary>
    /// Working copies that IdentifyCaller reloads on every call. They are meaningful only while the
    /// lock is held, because the lasting position is kept in the root element's attributes.
    /// </summary>
    private static int m_ProcessId = -1;
    private static int m_ThreadId = -1;
    private static Stopwatch m_StopwatchBeg = null;
    private static Stopwatch m_StopwatchEnd = null;
    private static XmlDocument m_ProcessXmlDoc = null;
    private static XmlElement m_ProcessXmlDocRoot = null;
    private static XmlElement m_ProcessXmlDocCurrentNode = null;
    private static XmlAttribute m_CurrentEnter = null;
    private static XmlAttribute m_CurrentLeave = null;
    private static XmlAttribute m_CurrentProfiling = null;

    private static string m_AssemblyInfo = null;
    private static string m_MethodName = null;
    private static string m_ClassName = null;
    private static string m_Bookmark = null;

    /// <summary>
    /// CurrentId 0 means no MethodCall is open, so the next one is added directly under the root.
    /// Ids are taken from NextId, starting at 1.
    /// </summary>
    private static int m_CurrentId = 0;
    private static int m_NextId = 0;
    private static int m_Level = 0;

    private static bool m_Enabled = false;
    #endregion

    /// <summary>
    /// Fills the working fields for the current call: first the caller's identity from the stack,
    /// then the per-process document and tree position. If no document exists yet for this process,
    /// it creates one.
    /// </summary>
    [Conditional(CONDITIONAL_EXPR)]
    private static void IdentifyCaller()
    {
      m_ThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
      m_ProcessId = Process.GetCurrentProcess().Id;

      // Identify caller method and assemmebly
      StackFrame caller = new StackFrame(3, true);

      // Frame 3 skips IdentifyCaller, the private Begin/End overload and the public wrapper. So
      // when the entry point is BeginMethod() or BeginBookmark, this frame is the instrumented
      // method.
      MethodBase methodInfo = caller.GetMethod();
      m_MethodName = methodInfo.Name;
      m_ClassName = methodInfo.DeclaringType.FullName;
      m_AssemblyInfo = String.Format(
          "{0}({1})",
          methodInfo.Module.Assembly.FullName,
          methodInfo.Module.FullyQualifiedName);

      try
      {
        // A missing dictionary entry throws KeyNotFoundException. That is how the first call after
        // startup, or after SaveReport, reaches the catch block that builds a new document.
        m_ProcessXmlDocRoot = m_XmlRoots[m_ProcessId];
        m_StopwatchBeg = m_StopwatchesBeg[m_ProcessId];
        m_StopwatchEnd = m_StopwatchesEnd[m_ProcessId];
        m_ProcessXmlDoc = m_ProcessXmlDocRoot.OwnerDocument;

        // first time exception handling
        m_CurrentId = Convert.ToInt32(m_ProcessXmlDocRoot.Attributes["CurrentId"].Value, CultureInfo.InvariantCulture);

        if (m_CurrentId == 0)
        {
          m_ProcessXmlDocCurrentNode = null;
          m_CurrentEnter = null;
          m_CurrentLeave = null;
          m_CurrentProfiling = null;
        }
        else
        {
          // Finds the open MethodCall anywhere in the tree by its Id, then rebinds the Enter,
          // Leave and ProfilingDelay attributes that Begin and End write.
          m_ProcessXmlDocCurrentNode = (XmlElement)m_ProcessXmlDocRoot.SelectSingleNode(String.Format("//MethodCall[@Id = {0}]", m_CurrentId));
          m_CurrentEnter = m_ProcessXmlDocCurrentNode.Attributes["Enter"];
          m_CurrentLeave = m_ProcessXmlDocCurrentNode.Attributes["Leave"];
          m_CurrentProfiling = m_ProcessXmlDocCurrentNode.Attributes["ProfilingDelay"];
        }

        m_NextId = Convert.ToInt32(m_ProcessXmlDocRoot.Attributes["NextId"].Value, CultureInfo.InvariantCulture);
        m_Level = Convert.ToInt32(m_ProcessXmlDocRoot.Attributes["CurrentLevel"].Value, CultureInfo.InvariantCulture);
      }
      catch (KeyNotFoundException)
      {
        // New profiler process
        m_ProcessXmlDocCurrentNode = null;
        m_CurrentEnter = null;
        m_CurrentLeave = null;
        m_CurrentProfiling = null;
        // A new document starts at level 0 with the first id 1, and the root's CurrentId of 0
        // marks that no call is open.
        m_NextId = 1;
        m_Level = 0;

        m_ProcessXmlDoc = new XmlDocument();
        m_ProcessXmlDoc.AppendChild(m_ProcessXmlDoc.CreateXmlDeclaration("1.0", null, String.Empty));
        m_ProcessXmlDocRoot = m_ProcessXmlDoc.CreateElement("Profiler");
        m_ProcessXmlDoc.AppendChild(m_ProcessXmlDocRoot);

        XmlAttribute a;
        a = m_ProcessXmlDoc.CreateAttribute("ProcessId");
        a.Value = m_ProcessId.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes.Append(a);

        a = m_ProcessXmlDoc.CreateAttribute("Assembly");
        a.Value = Assembly.GetCallingAssembly().FullName;
        m_ProcessXmlDocRoot.Attributes.Append(a);

        a = m_ProcessXmlDoc.CreateAttribute("DateTime");
        a.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        m_ProcessXmlDocRoot.Attributes.Append(a);

        a = m_ProcessXmlDoc.CreateAttribute("CurrentLevel");
        a.Value = "0";
        m_ProcessXmlDocRoot.Attributes.Append(a);

        a = m_ProcessXmlDoc.CreateAttribute("CurrentId");
        a.Value = "0";
        m_ProcessXmlDocRoot.Attributes.Append(a);

        a = m_ProcessXmlDoc.CreateAttribute("NextId");
        a.Value = m_NextId.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes.Append(a);

        // Placeholders that SaveReport overwrites with the accumulated stopwatch totals.
        a = m_ProcessXmlDoc.CreateAttribute("TotalProfBeg");
        a.Value = m_NextId.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes.Append(a);

        a = m_ProcessXmlDoc.CreateAttribute("TotalProfEnd");
        a.Value = m_NextId.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes.Append(a);

        m_XmlRoots.Add(m_ProcessId, m_ProcessXmlDocRoot);

        m_StopwatchBeg = new Stopwatch();
        m_StopwatchesBeg.Add(m_ProcessId, m_StopwatchBeg);

        m_StopwatchEnd = new Stopwatch();
        m_StopwatchesEnd.Add(m_ProcessId, m_StopwatchEnd);
      }

      // Makes entries distinguishable within one method. For example, method Load with bookmark
      // "parse" is recorded as "Load#parse".
      if (!String.IsNullOrEmpty(m_Bookmark))
      {
        m_MethodName = String.Format("{0}#{1}", m_MethodName, m_Bookmark);
      }
    }

    /// <summary>
    /// Builds a MethodCall element for m_CurrentId, which BeginMethod sets just before this call,
    /// and makes it the current node. The time attributes start at 0 and are filled later by
    /// EndMethod and SaveReport. Enter, Leave and ProfilingDelay are kept in working fields so
    /// BeginMethod can set them without a lookup.
    /// </summary>
    [Conditional(CONDITIONAL_EXPR)]
    private static void CreateMethodCallElement()
    {
      XmlAttribute a;
      XmlElement methodCallNode = m_ProcessXmlDoc.CreateElement("MethodCall");

      a = m_ProcessXmlDoc.CreateAttribute("Id");
      a.Value = m_CurrentId.ToString(CultureInfo.InvariantCulture);
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("MethodName");
      a.Value = m_MethodName;
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("ClassName");
      a.Value = m_ClassName;
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("Level");
      a.Value = m_Level.ToString(CultureInfo.InvariantCulture);
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("ThreadId");
      a.Value = m_ThreadId.ToString(CultureInfo.InvariantCulture);
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("Assembly");
      a.Value = m_AssemblyInfo;
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("ExecutionTime");
      a.Value = "0";
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("ElapsedTime");
      a.Value = "0";
      methodCallNode.Attributes.Append(a);

      a = m_ProcessXmlDoc.CreateAttribute("PureTimeSpent");
      a.Value = "0";
      methodCallNode.Attributes.Append(a);

      m_CurrentEnter = m_ProcessXmlDoc.CreateAttribute("Enter");
      methodCallNode.Attributes.Append(m_CurrentEnter);

      m_CurrentLeave = m_ProcessXmlDoc.CreateAttribute("Leave");
      methodCallNode.Attributes.Append(m_CurrentLeave);

      m_CurrentProfiling = m_ProcessXmlDoc.CreateAttribute("ProfilingDelay");
      methodCallNode.Attributes.Append(m_CurrentProfiling);

      // With no open call, the element becomes a top-level child of the root and records the stack
      // trace starting at the instrumented method's frame. Otherwise it nests under the open call,
      // which builds the call tree.
      if (m_ProcessXmlDocCurrentNode == null)
      {
        StackTrace stackTrace = new StackTrace(3);

        XmlAttribute trace = m_ProcessXmlDoc.CreateAttribute("StackTrace");
        trace.Value = stackTrace.ToString();
        methodCallNode.Attributes.Append(trace);

        m_ProcessXmlDocRoot.AppendChild(methodCallNode);
      }
      else
      {
        m_ProcessXmlDocCurrentNode.AppendChild(methodCallNode);
      }

      m_ProcessXmlDocCurrentNode = methodCallNode;
    }

    /// <summary>
    /// Reuses the method path but adds a name suffix, so several timed regions inside one method
    /// can be told apart.
    /// </summary>
    [Conditional(CONDITIONAL_EXPR)]
    public static void BeginBookmark(String bookmarkName)
    {
      BeginMethod(bookmarkName);
    }

    [Conditional(CONDITIONAL_EXPR)]
    public static void EndBookmark(String bookmarkName)
    {
      EndMethod(bookmarkName);
    }

    [Conditional(CONDITIONAL_EXPR)]
    public static void BeginMethod()
    {
      BeginMethod(String.Empty);
    }

    [Conditional(CONDITIONAL_EXPR)]
    public static void EndMethod()
    {
      EndMethod(String.Empty);
    }

    /// <summary>
    /// Opens a new MethodCall under the current one and advances the stored position. On a fresh
    /// document the first call gets Id 1 at Level 0 and leaves NextId 2, CurrentLevel 1 and
    /// CurrentId 1. A nested call then gets Id 2 at Level 1 as a child of Id 1.
    /// </summary>
    [Conditional(CONDITIONAL_EXPR)]
    private static void BeginMethod(String bookmarkName)
    {
      if (!m_Enabled)
        return;

      // Also stored as the Enter time. The span from here to timeEnd, including any wait for the
      // lock, is saved as ProfilingDelay so SaveReport can subtract it.
      DateTime timeBeg = DateTime.Now;

      lock (m_SyncObject)
      {
        m_Bookmark = bookmarkName;

        IdentifyCaller();

        m_CurrentId = m_NextId;
        CreateMethodCallElement();

        m_NextId++;
        m_Level++;
        // Writing the position into the root lets the next IdentifyCaller restore it, since the
        // working fields are reloaded on every call.
        m_ProcessXmlDocRoot.Attributes["NextId"].Value = m_NextId.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes["CurrentLevel"].Value = m_Level.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes["CurrentId"].Value = m_CurrentId.ToString(CultureInfo.InvariantCulture);

        DateTime timeEnd = DateTime.Now;
        // Across all BeginMethod calls, this stopwatch adds up only the time of the writes before
        // Stop. SaveReport averages that total per MethodCall.
        m_StopwatchBeg.Start();

        TimeSpan profDelay = timeEnd.Subtract(timeBeg);
        m_CurrentProfiling.Value = TimeSpanToMilliseconds(profDelay).ToString(CultureInfo.InvariantCulture);
        m_CurrentEnter.Value = timeBeg.Ticks.ToString(CultureInfo.InvariantCulture);

        m_StopwatchBeg.Stop();
      }
    }

    /// <summary>
    /// Closes whichever MethodCall CurrentId names, whatever bookmark name is passed, so Begin and
    /// End calls must be paired and nested in order. It moves CurrentId to the parent, adds its own
    /// overhead to ProfilingDelay, and records Leave and ElapsedTime.
    /// </summary>
    [Conditional(CONDITIONAL_EXPR)]
    private static void EndMethod(String bookmarkName)
    {
      if (!m_Enabled)
        return;

      DateTime timeBeg = DateTime.Now;
      lock (m_SyncObject)
      {
        m_Bookmark = bookmarkName;

        IdentifyCaller();

        m_Level--;
        m_ProcessXmlDocRoot.Attributes["NextId"].Value = m_NextId.ToString(CultureInfo.InvariantCulture);
        m_ProcessXmlDocRoot.Attributes["CurrentLevel"].Value = m_Level.ToString(CultureInfo.InvariantCulture);

        // The root Profiler element has no Id attribute, so closing a top-level call sets
        // CurrentId back to 0.
        String parentId =
            (m_ProcessXmlDocCurrentNode.ParentNode.Attributes["Id"] == null)
                ? "0"
                : m_ProcessXmlDocCurrentNode.ParentNode.Attributes["Id"].Value;

        m_ProcessXmlDocRoot.Attributes["CurrentId"].Value = parentId;

        DateTime timeEnd = DateTime.Now;
        m_StopwatchEnd.Start();

        TimeSpan profDelay = timeEnd.Subtract(timeBeg);
        // Measured from the stored Enter ticks. For example, an Enter value 10,000,000 ticks
        // before timeEnd gives 1 s, stored as 1000 ms.
        TimeSpan elapsedTime =
            new TimeSpan(
                timeEnd.Ticks - Convert.ToInt64(m_CurrentEnter.Value, CultureInfo.InvariantCulture));

        // Update profiling delay node
        long profDelayMs = Convert.ToInt64(m_CurrentProfiling.Value, CultureInfo.InvariantCulture) + TimeSpanToMilliseconds(profDelay);
        // Adds this call's overhead to the delay already stored by BeginMethod, so ProfilingDelay
        // covers both ends.
        m_CurrentProfiling.Value = profDelayMs.ToString(CultureInfo.InvariantCulture);

        // Update leave time and elapsed time node
        m_CurrentLeave.Value = timeEnd.Ticks.ToString(CultureInfo.InvariantCulture);
        long lElapsedTime = TimeSpanToMilliseconds(elapsedTime);
        m_ProcessXmlDocCurrentNode.Attributes["ElapsedTime"].Value = lElapsedTime.ToString(CultureInfo.InvariantCulture);

        m_StopwatchEnd.Stop();
      }
    }

    /// <summary>
    /// Sums only the minute, second and millisecond components. For example, 1 min 2.5 s gives
    /// 60000 + 2000 + 500 = 62500.
    /// </summary>
    private static long TimeSpanToMilliseconds(TimeSpan ts)
    {
      return (ts.Minutes * 60 * 1000) + (ts.Seconds * 1000) + ts.Milliseconds;
    }

    /// <summary>
    /// Computes the derived times, writes the report and stylesheet, then drops the per-process
    /// state. Nothing is written if no document exists for this process.
    /// </summary>
    [Conditional(CONDITIONAL_EXPR)]
    public static void SaveReport()
    {
      lock (m_SyncObject)
      {
        IdentifyCaller();

        if (null != m_ProcessXmlDoc)
        {
          XmlNodeList nodes = m_ProcessXmlDocRoot.SelectNodes("//MethodCall");
          int nodesCount = nodes.Count;
          // Prevents division by zero when computing the per-node averages.
          if (nodesCount > 0)
          {
            long profilingBeg = (long)m_StopwatchBeg.ElapsedMilliseconds;
            long profilingEnd = (long)m_StopwatchEnd.ElapsedMilliseconds;

            m_ProcessXmlDocRoot.Attributes["TotalProfBeg"].Value =
                profilingBeg.ToString(CultureInfo.InvariantCulture);

            m_ProcessXmlDocRoot.Attributes["TotalProfEnd"].Value =
                profilingEnd.ToString(CultureInfo.InvariantCulture);

            long profilingBegAverage = profilingBeg / nodesCount;
            long profilingEndAverage = profilingEnd / nodesCount;

            XmlElement methodCallElement;
            foreach (XmlNode methodCallNode in nodes)
            {
              methodCallElement = methodCallNode as XmlElement;
              long profilingDelay = Convert.ToInt64(methodCallElement.Attributes["ProfilingDelay"].Value, CultureInfo.InvariantCulture);
              long elapsedTime = Convert.ToInt64(methodCallElement.Attributes["ElapsedTime"].Value, CultureInfo.InvariantCulture);
              long execTimeTotal = elapsedTime - profilingDelay;

              long childrenExecTimeSubtotal = GetDirectChildrenTimeSum(methodCallElement, "ElapsedTime");
              // Pure time removes the children's elapsed time and the averaged profiler overhead.
              // For example, ElapsedTime 100 and ProfilingDelay 2 give ExecutionTime 98. Two
              // children at 30 and 20, a begin average of 1 and an end average of 1 then give 98 -
              // 50 - 1 - 2*1 = 45.
              long pureTimeSpent = execTimeTotal - childrenExecTimeSubtotal - profilingBegAverage - methodCallNode.ChildNodes.Count * profilingEndAverage;

              methodCallElement.Attributes["ExecutionTime"].Value = execTimeTotal.ToString(CultureInfo.InvariantCulture);
              methodCallElement.Attributes["PureTimeSpent"].Value = pureTimeSpent.ToString(CultureInfo.InvariantCulture);
            }
          }

          // The timestamp gives each report its own file name. FileMode.CreateNew throws if a file
          // with that name already exists.
          string outputXmlFilePath = Path.GetFullPath(Path.GetDirectoryName(LogFile)
              + "\\"
              + Path.GetFileNameWithoutExtension(LogFile)
              + DateTime.Now.ToString(" yyy-dd-MM HHmmssffff")
              + Path.GetExtension(LogFile)
          );

          string xslFilePath = Path.GetFullPath(Path.GetDirectoryName(LogFile) + @"\default.xsl");
          // This processing instruction tells a browser to render the report with default.xsl from
          // the same directory.
          string content = "<?xml-stylesheet href=\"default.xsl\" type=\"text/xsl\"?>\r\n";

          content += m_ProcessXmlDoc.OuterXml;
          byte[] newMsgBytes = Encoding.ASCII.GetBytes(content);

          FileStream fs = new FileStream(outputXmlFilePath, FileMode.CreateNew);
          try
          {
            fs.Write(newMsgBytes, 0, newMsgBytes.Length);
          }
          finally
          {
            fs.Flush();
            fs.Close();
          }

          // An existing default.xsl is left as it is. Otherwise it is copied from the embedded
          // resource named after this assembly's file, and if that resource is absent no
          // stylesheet is written.
          if (!File.Exists(xslFilePath))
          {
            String defaultViewAssembly = "{0}.Performance.DefaultView.xslt";
            Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format(defaultViewAssembly, Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase)));

            byte[] buffer = null;
            try
            {
              if (null != input)
              {
                // Read the buffer from your Stream Object
                StreamReader inputReader = new StreamReader(input);

                string content1 = inputReader.ReadToEnd();
                buffer = Encoding.ASCII.GetBytes(content1);
              }
            }
            finally
            {
              if (null != input)
              {
                input.Close();
              }
            }


            if (null != buffer)
            {
              FileStream fs2 = new FileStream(xslFilePath, FileMode.CreateNew);

              try
              {
                fs2.Write(buffer, 0, buffer.Length);
              }
              finally
              {
                fs2.Flush();
                fs2.Close();
              }
            }
          }

          // Removing these entries sends the next IdentifyCaller down the new-document path, so
          // later calls go into a fresh report.
          m_XmlRoots.Remove(m_ProcessId);
          m_StopwatchesBeg.Remove(m_ProcessId);
          m_StopwatchesEnd.Remove(m_ProcessId);
        }
      }
    }

    /// <summary>
    /// Sums the named numeric attribute over direct children only, and a leaf returns 0. Every
    /// child is a MethodCall element, because CreateMethodCallElement appends nothing else.
    /// </summary>
    private static long GetDirectChildrenTimeSum(XmlElement node, string attName)
    {
      long retVal = 0;

      XmlElement methodCallElement;
      foreach (XmlNode methodCallNode in node.ChildNodes)
      {
        methodCallElement = methodCallNode as XmlElement;
        retVal += Convert.ToInt64(methodCallElement.Attributes[attName].Value, CultureInfo.InvariantCulture);
      }

      return retVal;
    }
  } // class Profiler
} // ns Shared.Performance
