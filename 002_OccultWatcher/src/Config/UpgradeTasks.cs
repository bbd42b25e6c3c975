using System;
using System.IO;
using System.Windows.Forms;
using OccultWatcher.Config.Translations;
using OccultWatcher.Feeds;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using Shared;

namespace OccultWatcher.Config {
    /// <summary>
    /// Each upgrade step records completion by setting its own bit in OWConfig.Instance.Flags, so a
    /// step runs once per stored configuration and is skipped afterwards.
    /// </summary>
    static class UpgradeTasks
    {
        //the variable name refers to which upgrade was performed - bit number 4
        static int FLAG_25_TO_30_UPGRADE = 16;

        //the variable name refers to which upgrade was performed - bit number 5
        static int FLAG_30_TO_31_UPGRADE = 32;

        //unused - bit number 6
        static int FLAG_UNUSED = 64;

        //the variable name refers to which upgrade was performed - bit number 7
        static int FLAG_31_TO_32_UPGRADE = 128;

        //the variable name refers to which upgrade was performed - bit number 8
        static int FLAG_32_TO_36_UPGRADE = 256;


        public static void RunUpgradeTasks(frmMain mainForm)
        {
            // Steps are checked oldest first so a very old configuration is brought forward in
            // sequence; each step loads the config itself before changing it.
            if ( (OWConfig.Instance.Flags & FLAG_25_TO_30_UPGRADE ) == 0) {
                Trace.WriteLine("Running upgrade tasks from ver 2.5 to ver 3.0");
                Upgrade25_to_30();
            }
            if ( (OWConfig.Instance.Flags & FLAG_30_TO_31_UPGRADE) == 0) {
                Trace.WriteLine("Running upgrade tasks from ver 3.0 to ver 3.1");
                Upgrade30_to_31();
            }
            if ( (OWConfig.Instance.Flags & FLAG_31_TO_32_UPGRADE ) == 0)
            {
                Trace.WriteLine("Running upgrade tasks from ver 3.1 to ver 3.2");
                Upgrade31_to_32(mainForm);
            }
            if ((OWConfig.Instance.Flags & FLAG_32_TO_36_UPGRADE) == 0)
            {
                Trace.WriteLine("Running upgrade tasks from ver 3.2 to ver 3.6");
                Upgrade32_to_36();
            }
        }

        /**
         * Upgrade from ver 3.1 to ver 3.2
         * 
         * 1) Removes the predictions checker downloaded cached data
         */
        static void Upgrade31_to_32(frmMain mainForm)
        {
            // The config is reloaded here because earlier steps in the same run may already have
            // saved changes.
            OWConfig.Instance.Load();
            mainForm.Cursor = Cursors.WaitCursor;
            try  {
                // Feed 20 is the feed added by the 3.0 to 3.1 step; its ScriptName names the
                // folder under DATABASE_PATH that holds its downloaded data.
                FeedEntry ye2 = FeedManager.Instance.GetFeedById(20);

                if(ye2 != null)  {
                    string scriptPath = Path.GetFullPath(OWConfig.DATABASE_PATH + Path.DirectorySeparatorChar + ye2.ScriptName);
                    if(Directory.Exists(scriptPath))     {

                        //remove all subfolders
                        foreach(string innerFolder in Directory.GetDirectories(scriptPath)) {
                            // A failed delete is retried once after 200 ms; if the second try also
                            // fails, the item is left behind and the upgrade still completes and
                            // sets its flag.
                            try  {
                                Directory.Delete(innerFolder, true);    //recursively remove each subfolder
                            } catch(IOException) {
                                Thread.Sleep(200);
                                try  {
                                    Directory.Delete(innerFolder, true);    //recursively remove each subfolder
                                } catch(IOException)                        {
                                    //do nothing - continuing execution anyway
                                }
                            }
                        }

                        //remove all files
                        foreach(string file in Directory.GetFiles(scriptPath))
                        {
                            try  {
                                File.Delete(file);
                            } catch(IOException) {
                                Thread.Sleep(200);
                                try  {
                                    File.Delete(file);
                                } catch (IOException) {
                                    //do nothing - continuing execution anyway
                                }
                            }
                        }
                    }
                }
            } finally  {
                // Restoring the cursor in finally keeps the wait cursor from sticking if an
                // exception escapes the cleanup.
                mainForm.Cursor = Cursors.Default;
            }

            // Only IOException is caught above, so any other exception leaves this flag unset and
            // the step runs again next start.
            OWConfig.Instance.AddFeedIndex(9);  //add the link to the feed
            OWConfig.Instance.Flags |= FLAG_31_TO_32_UPGRADE;
            OWConfig.Instance.Save();
        } // of Upgrade31_to_32



        /**
         * Upgrade from ver 3.0 to ver 3.1
         * 
         * 1) Adds the new feed to the list of enabled feeds
         */
        static void Upgrade30_to_31()
        {
            OWConfig.Instance.Load();
            OWConfig.Instance.AddFeedIndex(20);      //new feed index
            OWConfig.Instance.Flags |= FLAG_30_TO_31_UPGRADE;
            // This step saves through SaveFlag rather than Save, unlike the 2.5 to 3.0 and 3.1 to
            // 3.2 steps.
            OWConfig.Instance.SaveFlag();
        }


        /**
         * Upgrade from ver 2.5 to ver 3.0 
         * 
         * 1) Convert site names if any site name equals translation for {Home}
         * 2) Remove the reg keys used in old version
         */
        static void Upgrade25_to_30()
        {
            OWConfig.Instance.Load();                           //initialize
            // Saving right after loading rewrites the settings in XML form before any site names
            // are changed.
            OWConfig.Instance.Save();                           //and save it in xml file so CFG file is converted into XML


            try  {
                //convert site names if any site name equals translation for {Home}
                foreach(SiteEntry ste in OWConfig.Instance.SavedSites) {
                    // Only the first site whose name matches the localized Home text, ignoring
                    // case, is renamed, because the loop stops after one match.
                    if(LanguageManagerFactory.LanguageManager.GetString("OptionsForm.txtHome").Equals(ste.Name, StringComparison.InvariantCultureIgnoreCase)) {
                        //change it to current user name
                        ste.Name = Environment.UserName;
                        OWConfig.Instance.Save();
                        break;
                    }
                }
            } catch(Exception ex) {
                // A failure while renaming sites is only traced so that the registry cleanup below
                // still runs.
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }

            //remove old reg keys
            try  {
                // The key is opened only to test that it exists; DeleteSubKeyTree then removes it
                // along with all its subkeys.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\OccultWatcher");
                if(rk != null)  {
                    Registry.LocalMachine.DeleteSubKeyTree(@"Software\OccultWatcher");
                }
            } catch (Exception ex)  {
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }

            //delete the autorun key if exists
            try {
                RegistryKey rkrun = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                if(rkrun != null) {
                    // Passing false means a missing value raises no error.
                    rkrun.DeleteValue("OccultWatcher", false);
                }
            } catch (Exception ex) {
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }


            // The flag is set even if the registry cleanup failed, since those errors are only
            // traced.
            OWConfig.Instance.Flags |= FLAG_25_TO_30_UPGRADE;
            OWConfig.Instance.Save();
        }


        /**
         * Upgrade from ver 3.2 to ver 3.6 (skipped 3.3-3.5)
         * 
         * 1) Changes values in settings needed by GMaps
         */
        static void Upgrade32_to_36()
        {
            OWConfig.Instance.Load();                           //initialize
            // These map settings are overwritten unconditionally, replacing any values the user
            // had chosen.
            OWConfig.Instance.GMCursorsType = 0;    //ellipse cursor type
            OWConfig.Instance.GoogleMapsAPIVersion = "3.13";
            OWConfig.Instance.CustomGoogleMapUrl = "https://maps.googleapis.com/";

            OWConfig.Instance.Flags |= FLAG_32_TO_36_UPGRADE;
            OWConfig.Instance.SaveFlag();
        }


        /// <summary>
        /// This reads the same bit that Upgrade31_to_32 sets, so it returns false once that upgrade
        /// has run.
        /// </summary>
        public static bool NeedToShow31_to_32SiteNameOptions() {
            return (OWConfig.Instance.Flags & FLAG_31_TO_32_UPGRADE) == 0;
        }

        public static void Mark31_to_32SiteNameOptionsDisplayed() {
            OWConfig.Instance.Flags |= FLAG_31_TO_32_UPGRADE;
            OWConfig.Instance.SaveFlag();
        }

    }
}
