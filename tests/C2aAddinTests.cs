/*
 * Drives the C2A add-in through frmMain's menus and checks what reached c2aw.exe by reading the
 * c2aw.log file in the test directory. StartAndSelect opens the window with the first event
 * selected. Configure sets the executable path through the add-in's configuration dialog, and
 * MapItem finds the map command in the events list's context menu. WithConfigDialog polls the open
 * forms on a UI timer, so dialogs shown modally by the call are answered while the call is still
 * blocked. WaitForLine polls the log for up to about 30 s.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using OccultWatcher;
using OccultWatcher.C2a;
using OccultWatcher.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The C2A add-in as the main window loads it, with the stand-in c2aw (stubs/C2a) as C2A; its map
    /// command runs from the events menu for the event selected in the list (the sample store of
    /// MainWindowTests: (1234) Testasteroid occulting TYC 1234-00567-1 at 10h +20°, the home site
    /// at 25.778 N 36.4233 E).
    /// </summary>
    [Collection("OWConfig")]
    public class C2aAddinTests : MainWindowState
    {
        /// <summary>
        /// Base directory of the test run, where c2aw.exe and its log are expected.
        /// </summary>
        static readonly string s_Dir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// WaitForLine looks here for lines starting with "args ", "tcp " or "pid ".
        /// </summary>
        static readonly string s_Log = Path.Combine(s_Dir, "c2aw.log");

        /// <summary>
        /// Pumps messages for up to 5000 ms until the occultations control holds an add-in entry
        /// for the selected event, so the map command has an event to act on.
        /// </summary>
        static frmMain StartAndSelect()
        {
            frmMain main = MainWindowTests.Start();
            main.m_Occultations.lvEvents.Items[0].Selected = true;
            MainWindowTests.Pump(() => main.m_Occultations.m_CurrentEventAddinEntry != null, 5000);
            return main;
        }

        // Runs a call during which the add-in's configuration dialog opens; answer closes it.
        static void WithConfigDialog(Action call, Action<Form> answer)
        {
            // Forms already answered; without it, a dialog still open at the next tick would be
            // answered again.
            HashSet<Form> seen = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread, including inside a modal dialog's own
            // message loop, which is what lets it answer dialogs that call() is blocked on.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The open forms are copied with ToArray because answering a form can close it
                    // and change Application.OpenForms during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (f.Visible && f.GetType().Name == "frmC2aConfig" && seen.Add(f))
                            answer(f);
                };
                // The timer starts before call(), since a modal dialog shown by call() keeps it
                // from returning until the dialog is closed.
                timer.Start();
                call();
            }
        }

        // Sets the C2A path through the window's Add-ins menu.
        static void Configure(frmMain main, string path)
        {
            // The Add-ins menu is taken as the last item of the main menu strip; its first entry
            // opens the C2A configuration dialog.
            ToolStripMenuItem addins = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Last();
            WithConfigDialog(() => addins.DropDownItems[0].PerformClick(), f =>
            {
                // Find searches nested containers by control name, so these names must match the
                // dialog's controls.
                f.Controls.Find("txtC2awPath", true)[0].Text = path;
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            });
        }

        static ToolStripItem MapItem(frmMain main)
        {
            // Single fails the test if the context menu has no item with this text, or more than
            // one.
            return main.m_Occultations.lvEvents.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Create C2A Occultation Map");
        }

        /// <summary>
        /// Tries 300 times at 100 ms intervals, about 30 s, re-reading the whole log each time and
        /// returning the first line with the prefix.
        /// </summary>
        static string WaitForLine(string prefix)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
            {
                string line = File.Exists(s_Log) ? File.ReadAllLines(s_Log).FirstOrDefault(l => l.StartsWith(prefix)) : null;
                if (line != null)
                    return line;
            }
            throw new TimeoutException("c2aw logged no '" + prefix + "'");
        }

        [Fact]
        public void MapCommandStartsC2aThenReachesTheRunningOneOverTcp()
        {
            // A c2aw left running would receive the first click's command, so no c2aw may be
            // running at the start.
            Assert.Empty(Process.GetProcessesByName("c2aw"));
            // An old log could satisfy WaitForLine before this run writes anything.
            File.Delete(s_Log);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // With the invariant culture the "/" in "dd/MM/yyyy" stays a slash, and numbers such
            // as lat=25.778 keep a dot, so the expected text is the same on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (frmMain main = StartAndSelect())
                {
                    Configure(main, Path.Combine(s_Dir, "c2aw.exe"));
                    // The sample event is ten days from today at about 19:59:4x–19:59:5x UT at the
                    // home site, which is what the pattern below allows.
                    string date = DateTime.UtcNow.Date.AddDays(10).ToString("dd/MM/yyyy");

                    // First click: with no c2aw running, the event is passed to a new c2aw.exe on
                    // its command line, logged after "args ".
                    MapItem(main).PerformClick();
                    string started = WaitForLine("args ");
                    Assert.StartsWith("args /ow versionC2aMin=2043;ra=10;de=20;", started);
                    Assert.Matches(";eventTime=" + date + @" 19:59:[45]\d;starName=TYC 1234-00567-1;astName=\(1234\) Testasteroid;astNum=1234;lat=25.778;lon=36.4233;", started);
                    // The command line reaches c2aw split at spaces; the log joins the parts with one.
                    Assert.Contains(";eventInfo=(1234) Testasteroid occults TYC 1234-00567-1 mag(combined): 4.8 alt: ", started);

                    // Second click: the c2aw from the first click is still running, and the same
                    // text goes to it over TCP, logged after "tcp ".
                    MapItem(main).PerformClick();
                    string sent = WaitForLine("tcp ");
                    // Strips the 5-character "args " and 4-character "tcp " prefixes and collapses
                    // runs of spaces, because the args line has single spaces; the two texts must
                    // then match.
                    Assert.Equal(started.Substring(5), Regex.Replace(sent.Substring(4), " +", " "));
                    main.Close();
                }
            }
            finally
            {
                // Restores the culture even when an assertion failed.
                Thread.CurrentThread.CurrentCulture = culture;
                // Kills the c2aw this test started, found by the id logged after "pid ", so that
                // the next run's check for no running c2aw passes.
                if (File.Exists(s_Log))
                    Process.GetProcessById(int.Parse(WaitForLine("pid ").Substring(4))).Kill();
            }
        }

        [Fact]
        public void MissingC2aPathShowsTheAddinsErrorAndSendsNothing()
        {
            using (frmMain main = StartAndSelect())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                // An empty path makes the map command fail its executable path check.
                Configure(main, "");
                // Deleted after Configure, so any log that now appears would mean c2aw was
                // started.
                File.Delete(s_Log);

                int configs = 0;
                // Counts the configuration dialogs the map command opens; each one is closed
                // without OK.
                WithConfigDialog(() => MapItem(main).PerformClick(), f => { configs++; f.Close(); });
                // The condition is never true, so this only runs the message loop for 1000 ms to
                // let the messages appear.
                MainWindowTests.Pump(() => false, 1000);

                Assert.Contains("C2A executable path is invalid. Please configure it using the Add-in menu.", answerer.Texts[0]);
                // After the message the add-in opens the C2A web page; where no browser can be
                // started that fails before the configuration dialog (closed here as Cancel) is
                // reached, and the window reports the add-in's failure.
                if (configs == 0)
                    Assert.Contains("Error running addin.", answerer.Texts[1]);
                // Two messages (path error and add-in failure) when no configuration dialog
                // opened, one when it did.
                Assert.Equal(2 - configs, answerer.Texts.Count);
                Assert.False(File.Exists(s_Log));
                main.Close();
            }
        }

        /// <summary>Cancel after OK was refused for a bad field size leaves the add-in's settings as they were.</summary>
        [Fact]
        public void CancelAfterARefusedFieldSizeKeepsTheSettings()
        {
            using (frmMain main = MainWindowTests.Start())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                ToolStripMenuItem addins = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Last();
                // fieldX keeps the X size as first shown; reopened gets the X size shown the
                // second time.
                string fieldX = null, reopened = null;
                WithConfigDialog(() => addins.DropDownItems[0].PerformClick(), f =>
                {
                    fieldX = f.Controls.Find("txtFieldSizeX", true)[0].Text;
                    // X is edited and Y made non-numeric, so OK is refused with a message and the
                    // dialog stays open for Cancel.
                    f.Controls.Find("txtFieldSizeX", true)[0].Text = fieldX + "5";
                    f.Controls.Find("txtFieldSizeY", true)[0].Text = "x";
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                    ((Button)f.Controls.Find("btnCancel", true)[0]).PerformClick();
                });
                // Single also checks that exactly one message was shown.
                Assert.Contains("Field size specification is incorrect.", answerer.Texts.Single());

                WithConfigDialog(() => addins.DropDownItems[0].PerformClick(), f =>
                {
                    reopened = f.Controls.Find("txtFieldSizeX", true)[0].Text;
                    ((Button)f.Controls.Find("btnCancel", true)[0]).PerformClick();
                });
                // The edited X was not kept: the refused OK stored nothing and Cancel dropped the
                // edit.
                Assert.Equal(fieldX, reopened);
                main.Close();
            }
        }

        [Fact]
        public void LanguageChosenInTheOptionsReachesTheAddin()
        {
            using (frmMain main = MainWindowTests.Start())
            {
                // The test starts from a language other than French.
                Assert.False(Language.isLanguageFrench());
                using (frmOptions options = new frmOptions())
                {
                    options.Show(main);
                    options.cbLanguage.SelectedItem = options.cbLanguage.Items.Cast<ILanguageManager>().Single(l => l.Language == 4);
                    options.btnOK.PerformClick();
                }
                // frmOptions posts the change as the main window; EventReceiversManager hands it
                // to the add-in's language action.
                MainWindowTests.Pump(Language.isLanguageFrench, 10000);
                // The lookup now returns the French text instead of the English default passed in,
                // so the add-in's resources switched as well.
                Assert.Equal("Type de la carte :", Language.GetResource("C2A.LabelMapType", "Map Type:"));
                main.Close();
            }
        }
    }
}
