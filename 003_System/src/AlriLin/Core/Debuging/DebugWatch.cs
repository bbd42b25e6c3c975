/*
 * Builds a watch panel with two labels docked at the top and a tab control that fills the rest;
 * other code fills its seven fixed tabs through the internal fields.
 */
using System.Windows.Forms;

namespace AlriLin.Core.Debuging
{
    /// <summary>
    /// Shows a gatherer's execution context: the script, its stack trace, and one tab per live
    /// collection of the context (GathererExecutionContext.DisplayDebugContext fills it).
    /// </summary>
    internal class DebugWatch : UserControl
    {
        internal Label lblScriptName = new Label();
        internal Label lblStackTrace = new Label();
        internal TabPage tabContents = new TabPage("Contents");
        internal TabPage tabNodeLists = new TabPage("Node Lists");
        internal TabPage tabSingleNodes = new TabPage("Single Nodes");
        internal TabPage tabVariables = new TabPage("Variables");
        internal TabPage tabFunctions = new TabPage("Functions");
        internal TabPage tabLoops = new TabPage("Loops");
        internal TabPage tabContextStack = new TabPage("Context Stack");

        public DebugWatch()
        {
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            tabs.TabPages.AddRange(new TabPage[] { tabContents, tabNodeLists, tabSingleNodes, tabVariables, tabFunctions, tabLoops, tabContextStack });
            lblStackTrace.Dock = DockStyle.Top;
            lblScriptName.Dock = DockStyle.Top;
            // Docked controls are laid out in reverse order of adding, so the tab control, added
            // first, fills the space the labels leave, and the script name, added last, sits above
            // the stack trace.
            Controls.Add(tabs);
            Controls.Add(lblStackTrace);
            Controls.Add(lblScriptName);
        }
    }
}
