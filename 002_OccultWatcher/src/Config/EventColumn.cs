/*
 * Builds the columns of the event list and fills each list view cell with display text and a typed
 * Tag value. Each EventColumn holds a column type constant and a translated title. SetValue
 * formats a cell from an EventEntry, either inline or through the static GetCommonValue helper,
 * which handles several columns without needing an instance. User-renamed column titles live in
 * one dictionary on the nested RenamedColumnsControlHost singleton. Every EventColumn reads and
 * writes that shared dictionary, and the singleton persists it through PositionMemento. On first
 * use, the host seeds short default names for four columns and records that it did so in OWConfig
 * flags.
 */
using System;
using System.Net.Mime;
using Shared.Generics;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using OccultWatcher.Config.Translations;
using AlriLin.Core.Events;
using OccultWatcher.Feeds;
using OccultWatcher.WebQueries;

namespace OccultWatcher.Config
{
    /// <summary>
    /// One instance per list view column: the column type picks both the translated title and the
    /// formatting branch used when cells are filled.
    /// </summary>
    class EventColumn : IListViewMementoHelperColumnIndex
    {
        public static int COL_LAST_COL_INDEX = 26;

        /// <summary>
        /// Column type identifiers, matched in the constructor, SetValue and GetCommonValue.
        /// ColumnIndex hands these same values to IListViewMementoHelperColumnIndex, so renumbering
        /// one changes what that interface reports for the column.
        /// </summary>
        public const int COL_ASTEROID_NAME      =  1;
        public const int COL_FEED_NAME          =  2;
        public const int COL_EVENT_DATE         =  3;
        public const int COL_STAR_MAGNITUDE     =  4;
        public const int COL_EVENT_RANK         =  5;
        public const int COL_PROBABILITY        =  6;
        public const int COL_TRAVEL_DISTANCE    =  7;
        public const int COL_SHADOW_WIDTH       =  8;
        public const int COL_SUBMITTED_STATIONS =  9;
        public const int COL_LAST_UPDATED       = 10;
        public const int COL_MAX_DURATION       = 11;
        public const int COL_MAG_DROP_V         = 12;
        public const int COL_MAG_DROP_R         = 13;
        public const int COL_STAR_ALTITUDE      = 14;
        public const int COL_SUN_ALTITUDE       = 15;
        public const int COL_MY_SUBMITTED_STATIONS = 16;
        public const int COL_CHORD_OFFSET       = 17;
        public const int COL_SEPARATION_FP      = 18;
        public const int COL_MOON_ALTITUDE      = 19;
        public const int COL_DUPLICATED         = 20;
        public const int COL_UPDATE_SHIFT       = 21;
        public const int COL_STAR_MAGNITUDE_R   = 22;
        public const int COL_SUN_DISTANCE       = 23;
        public const int COL_COMBINED_MAGNITUDE = 24;
        public const int COL_ASTEROID_MAGNITUDE = 25;
        public const int COL_REMAINING_TIME     = 26;
        public const int COL_EVENT_TIME         = 27;

        /// <summary>
        /// One of the COL_ constants; it selects the branch in SetValue and is the key into the
        /// shared custom-name dictionary.
        /// </summary>
        internal readonly int ColumnType;
        /// <summary>
        /// Fixed at construction from the language manager; it doesn't change if the language is
        /// switched later.
        /// </summary>
        internal readonly String TranslatedTitle;

        /// <summary>
        /// A Control subclass used to hold state through PositionMemento, which loads and saves
        /// state per control. It carries the user's column renames, keyed by column type, for all
        /// EventColumn instances at once.
        /// </summary>
        internal class RenamedColumnsControlHost : Control
        {
            /// <summary>
            /// Maps a column type to the user's name for it; absence of a key means the translated
            /// title is used.
            /// </summary>
            internal Dictionary<int, String> CustomizedNames = new Dictionary<int, string>();

            /// <summary>
            /// Created on first access to the nested class, so the constructor's loading and
            /// possible config save happen at that moment and only once per process.
            /// </summary>
            public static RenamedColumnsControlHost Instance = new RenamedColumnsControlHost();

            public RenamedColumnsControlHost()
            {
                // Load runs before the default check so that, when defaults are applied, they
                // overwrite whatever was loaded for those four keys while other renames stay
                // intact.
                PositionMemento.LoadControlPosition(this);
                // The bit with value 8 in OWConfig.Flags marks that the defaults were already
                // applied. If the bit is clear, or the memento cache was reset, the four short
                // names are written again and the bit is set.
                if ((OWConfig.Instance.Flags & 8) == 0 || PositionMemento.CacheReset)
                {
                    String newName;
                    // Each of the four blocks uses update-or-add so a key that was already loaded
                    // is replaced rather than causing Add to throw on a duplicate key.
                    if (CustomizedNames.TryGetValue(COL_COMBINED_MAGNITUDE, out newName))
                    {
                        CustomizedNames[COL_COMBINED_MAGNITUDE] = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.StarMagn-Short");
                    } else
                    {
                        CustomizedNames.Add(COL_COMBINED_MAGNITUDE, LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.StarMagn-Short") );
                    }
                    if (CustomizedNames.TryGetValue(COL_EVENT_RANK, out newName))
                    {
                        CustomizedNames[COL_EVENT_RANK] = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.EventRank-Short");
                    }
                    else
                    {
                        CustomizedNames.Add(COL_EVENT_RANK, LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.EventRank-Short"));
                    }
                    if (CustomizedNames.TryGetValue(COL_TRAVEL_DISTANCE, out newName))
                    {
                        CustomizedNames[COL_TRAVEL_DISTANCE] = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.TravelDistance-Short");
                    }
                    else
                    {
                        CustomizedNames.Add(COL_TRAVEL_DISTANCE, LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.TravelDistance-Short"));
                    }
                    // The feed name column gets its short name from a grid header key of the event
                    // info form rather than from the column chooser keys.
                    if (CustomizedNames.TryGetValue(COL_FEED_NAME, out newName))
                    {
                        CustomizedNames[COL_FEED_NAME] = LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.PredictionUpdatesGrid.0");
                    }
                    else
                    {
                        CustomizedNames.Add(COL_FEED_NAME, LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.PredictionUpdatesGrid.0"));
                    }
                    // The flag is set and the config saved before the names are saved, so the
                    // defaults are not reapplied on the next start unless CacheReset is true.
                    OWConfig.Instance.Flags |= 8;
                    OWConfig.Instance.Save();
                    PositionMemento.SaveControlPosition(this);
                }
            }

            /// <summary>
            /// Called after every change through CustomizedValue, so each rename is persisted at
            /// once rather than in a batch.
            /// </summary>
            public void SaveCustomizations()
            {
                PositionMemento.SaveControlPosition(this);
            }
        }

        /// <summary>
        /// Picks the title's translation key from the column type. Most keys follow the column
        /// number, but the travel distance, chord offset and event time columns use other keys.
        /// </summary>
        public EventColumn(int columnType)
        {
            ColumnType = columnType;
            switch (columnType)
            {
                case COL_ASTEROID_NAME:       TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.1"); break;
                case COL_FEED_NAME:           TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.2"); break;
                case COL_EVENT_DATE:          TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.3"); break;
                case COL_EVENT_TIME:          TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.txtEvTUT"); break;
                case COL_REMAINING_TIME:      TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.26"); break;
                case COL_STAR_MAGNITUDE:      TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.4"); break;
                case COL_COMBINED_MAGNITUDE:  TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.24"); break;
                case COL_ASTEROID_MAGNITUDE:  TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.25"); break;
                case COL_EVENT_RANK:          TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.5"); break;
                case COL_PROBABILITY:         TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.6"); break;
                case COL_TRAVEL_DISTANCE:     TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.7a"); break;
                case COL_CHORD_OFFSET:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("ChordOffset"); break;
                case COL_SEPARATION_FP:       TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.18"); break;
                case COL_SHADOW_WIDTH:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.8"); break;
                case COL_SUBMITTED_STATIONS:  TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.9"); break;
                case COL_MY_SUBMITTED_STATIONS: TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.16"); break;
                case COL_LAST_UPDATED:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.10"); break;
                case COL_MAX_DURATION:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.11"); break;
                case COL_MAG_DROP_V:          TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.12"); break;
                case COL_MAG_DROP_R:          TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.13"); break;
                case COL_STAR_ALTITUDE:       TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.14"); break;
                case COL_SUN_ALTITUDE:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.15"); break;
                case COL_MOON_ALTITUDE:       TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.19"); break;
                case COL_DUPLICATED:          TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.20"); break;
                case COL_UPDATE_SHIFT:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.21"); break;
                case COL_STAR_MAGNITUDE_R:    TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.22"); break;
                case COL_SUN_DISTANCE:        TranslatedTitle = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.23"); break;

                // An unknown column type still yields an object, with "N/A" as its title.
                default: TranslatedTitle = "N/A"; break;
            }
        }

        /// <summary>
        /// Formats the columns that have no per-instance state: travel distance, chord offset, R
        /// star magnitude, combined magnitude, asteroid magnitude, last updated, duplicated,
        /// probability and R magnitude drop. It returns the text and sets tag to a typed value. The
        /// checks are independent ifs on distinct constants, so at most one runs. Any other column
        /// type returns "N/A" with a null tag.
        /// </summary>
        public static String GetCommonValue(int columnType, AlriLin.Core.Events.EventEntry eventEntry, out object tag)
        {
            // PathDistances is read up front for every column type, so eventEntry must not be null
            // even for columns that don't use it.
            var pathDistances = eventEntry.PathDistances;
            String displayValue = "N/A";
            tag = null;
            
            if (columnType == COL_TRAVEL_DISTANCE)
            {
                // Non-asteroidal events get a dash padded to 11 characters, and the tag is that
                // same string.
                if (!eventEntry.IsAsteroidalEvent)
                {
                    displayValue = Utils.FillWithStartSpacesToLength(11, "-     ");
                    tag = displayValue;
                } else
                {
                    // The units text follows the imperial setting, and the same setting controls
                    // the km-to-miles factor applied below, so the number and its unit stay
                    // consistent.
                    String unitsText = OWConfig.Instance.UseImperialSystem ? LanguageManagerFactory.LanguageManager.GetString("miles") : LanguageManagerFactory.LanguageManager.GetString("km");
                    String onEarthDirection = String.Empty;
                    bool hitEarth = true;

                    double chordDistance;
                    // With Occelmnts present, CenterDistance is only a fallback. It is replaced by
                    // the travel distance when EarthSemiDuration is positive, and by the
                    // fundamental-plane distance when it is not.
                    if (eventEntry.Occelmnts != null)
                    {
                        chordDistance = (int)System.Math.Abs(pathDistances.CenterDistance);
                        hitEarth = eventEntry.Occelmnts.EarthSemiDuration > 0;
                        if (hitEarth)
                        {
                            double azimuth;
                            // GetTravelDistance also returns an azimuth. The azimuth is turned
                            // into a direction suffix only when the distance is a number.
                            chordDistance = pathDistances.ClosestEntry.GetTravelDistance(out azimuth);
                            // A NaN travel distance is replaced by the fundamental-plane distance
                            // only when the star is above the horizon; otherwise it stays NaN and
                            // is shown below as the below-horizon text.
                            if (Double.IsNaN(chordDistance))
                            {
                                if (pathDistances.ClosestEntry.StarAltitude > 0)
                                {
                                    chordDistance = System.Math.Abs(pathDistances.ClosestEntry.CentralFPDistance);
                                }
                            } else
                            {
                                onEarthDirection = " " + OWConfig.Instance.GetStarDirection(azimuth);
                            }
                        } else
                        {
                            chordDistance = System.Math.Abs(pathDistances.ClosestEntry.CentralFPDistance);
                        }
                    }
                    else
                    {
                        // Without Occelmnts, the on-Earth distance of the closest entry is used
                        // directly and no direction is added.
                        chordDistance = System.Math.Abs(pathDistances.ClosestEntry.OnEarthDistance);
                    }

                    if (OWConfig.Instance.UseImperialSystem)
                    {
                        // Converts kilometres to miles, so for example 100 km becomes about 62
                        // miles before truncation.
                        chordDistance = chordDistance * 0.62136994949495;
                    }
                    // Only an exact zero is changed. It becomes 1 and is shown as "<1 km", and the
                    // "<" marker relies on the value being exactly 1.
                    if (chordDistance == 0)
                    {
                        chordDistance = 1; // < 1
                    }
                    if (Double.IsNaN(chordDistance))
                    {
                        displayValue = Utils.FillWithStartSpacesToLength(11, LanguageManagerFactory.LanguageManager.GetString("Occultations.txtBelowHorizon"));
                    } else
                    {
                        // The text is the distance truncated to an integer with its unit, padded
                        // to 11 characters. It is followed by the direction when the path hits
                        // Earth, or by the translated "fp" marker when it doesn't, e.g. "  250 km"
                        // plus a direction.
                        displayValue = Utils.FillWithStartSpacesToLength(11, String.Format("{0}{1} {2}", chordDistance == 1 ? "<" : "", (int)chordDistance, unitsText)) + (hitEarth ? onEarthDirection : LanguageManagerFactory.LanguageManager.GetString("fp"));
                    }
                    // The tag keeps the untruncated double (or NaN), not the padded string.
                    tag = chordDistance;
                }
            }

            // SetValue builds the chord offset inline with the same rules, so both places need to
            // change together.
            if (columnType == COL_CHORD_OFFSET)
            {
                if (eventEntry.Occelmnts != null)
                {
                    // Uses ClosestEntryByTime, not ClosestEntry. Below-horizon rows get
                    // Double.MinValue as tag, which is smaller than every real offset when the
                    // tags are compared as numbers.
                    if (pathDistances.ClosestEntryByTime.StarAltitude < 0)
                    {
                        displayValue = Utils.FillWithStartSpacesToLength(11, LanguageManagerFactory.LanguageManager.GetString("Occultations.txtBelowHorizon"));
                        tag = Double.MinValue;
                    }
                    else
                    {
                        // Rounded to the nearest integer and stored as a double, e.g. -12.6
                        // becomes -13, padded to 7 characters.
                        double intVal = (int)System.Math.Round(pathDistances.ClosestEntryByTime.CentralFPDistance);
                        displayValue = Utils.FillWithStartSpacesToLength(7, String.Format("{0}", intVal));
                        tag = intVal;
                    }
                } else
                {
                    if (!eventEntry.IsAsteroidalEvent)
                    {
                        displayValue = Utils.FillWithStartSpacesToLength(11, "-     ");
                        tag = displayValue;
                    } else
                    {
                        displayValue = Utils.FillWithStartSpacesToLength(11, "N/A");
                        // Asteroidal events without Occelmnts get Double.MaxValue, which places
                        // them after every real offset when tags are compared numerically.
                        tag = Double.MaxValue;
                    }
                }
            }

            if (columnType == COL_STAR_MAGNITUDE_R)
            {
                if (eventEntry.Occelmnts != null && !Double.IsNaN(eventEntry.Occelmnts.StarMr))
                {
                    // The "#0.0" format gives one decimal with at least one integer digit, e.g.
                    // 11.27 is shown as "11.3".
                    displayValue = Utils.FillWithStartSpacesToLength(5, eventEntry.Occelmnts.StarMr.ToString("#0.0"));
                } else
                {
                    displayValue = Utils.FillWithStartSpacesToLength(5, "-" );
                }
                tag = displayValue;
            }

            if (columnType == COL_COMBINED_MAGNITUDE)
            {
                // Combined magnitude has no NaN or missing-data check, unlike the R and asteroid
                // magnitude branches.
                displayValue = Utils.FillWithStartSpacesToLength(5, eventEntry.CombinedMagnitude.ToString("#0.0"));
                tag = eventEntry.CombinedMagnitude;
            }

            if (columnType == COL_ASTEROID_MAGNITUDE)
            {
                if (eventEntry.Occelmnts != null && !Double.IsNaN(eventEntry.Occelmnts.AsteroidMagnitude))
                {
                    var mv = eventEntry.Occelmnts.AsteroidMagnitude;
                    displayValue = Utils.FillWithStartSpacesToLength(5, mv.ToString("#0.0"));
                    tag = mv;
                } else
                {
                    // A missing asteroid magnitude gives an empty cell and an empty-string tag
                    // rather than a dash.
                    displayValue = string.Empty;
                    tag = string.Empty;
                }
            }

            if (columnType == COL_LAST_UPDATED)
            {
                // LastUpdated is parsed with the invariant culture, so its format doesn't depend
                // on the user's locale. A string that doesn't parse makes DateTime.Parse throw.
                var dt = DateTime.Parse(eventEntry.LastUpdated, System.Globalization.CultureInfo.InvariantCulture);
                String sAsteriks = String.Empty;
                // Version 2 gets one asterisk, 3 gets two, and anything above 3 gets three.
                // Versions 1 and below get no suffix.
                if (eventEntry.Version == 2)
                {
                    sAsteriks = " *";
                }
                if (eventEntry.Version == 3)
                {
                    sAsteriks = " **";
                }
                if (eventEntry.Version > 3)
                {
                    sAsteriks = " ***";
                }
                // The "new" label is added only to entries with no asterisk suffix whose local
                // update time is within the last five days. For example, a version 1 entry updated
                // three days ago is labelled new, but a version 2 entry is not.
                if (dt.ToLocalTime().AddDays(5).CompareTo(DateTime.Now) > 0 && sAsteriks == String.Empty)
                {
                    sAsteriks = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("MainForm.statusNew");
                }

                displayValue = dt.ToLocalTime().ToString("dd MMM, HH:mm") + sAsteriks;
                // The tag keeps the full local DateTime, while the text drops seconds and the
                // year.
                tag = dt.ToLocalTime();
            }

            if (columnType == COL_DUPLICATED)
            {
                // "Yes" means at least one other feed lists this event.
                displayValue = eventEntry.OtherFeedsListingThisEvent.Count > 0 ? LanguageManagerFactory.LanguageManager.GetString("yes") : LanguageManagerFactory.LanguageManager.GetString("no");
                tag = displayValue;
            }

            if (columnType == COL_PROBABILITY) // PROBABILITY
            {
                // Non-asteroidal events are shown as certain, with 100.0 as a numeric tag.
                if (!eventEntry.IsAsteroidalEvent)
                {
                    displayValue = " 100%";
                    tag = 100.0;
                } else
                {
                    double prob;
                    // The third argument is half the difference between the sigma width and the
                    // path width. For example, a path 100 wide with a 1-sigma width of 140 passes
                    // 20.
                    prob = 100.0 * Math.NormalPDF.SingleObserverProbability(System.Math.Abs(pathDistances.ClosestEntry.CentralFPDistance), pathDistances.ClosestEntry.FPPathWidth, (pathDistances.ClosestEntry.FPSigmaWidth - pathDistances.ClosestEntry.FPPathWidth) / 2);
                    // For events not in the new style, the first result is discarded and
                    // recomputed from the on-Earth distance and the OldOrFP widths.
                    if (!pathDistances.ClosestEntry.IsNewStyleEvent)
                    {
                        prob = 100.0 * Math.NormalPDF.SingleObserverProbability(System.Math.Abs(pathDistances.ClosestEntry.OnEarthDistance), pathDistances.ClosestEntry.PathWidthOldOrFP, (pathDistances.ClosestEntry.Sigma1WidthOldOrFP - pathDistances.ClosestEntry.PathWidthOldOrFP) / 2);
                    }
                    // A NaN probability shows as "-", but the tag stays NaN.
                    if (Double.IsNaN(prob))
                    {
                        displayValue = "-";
                    } else
                    {
                        displayValue = prob.ToString("0.0") + "%";
                    }
                    // Padded to 5 characters, so a value like "100.0%" is already longer than the
                    // padding width.
                    displayValue = Utils.FillWithStartSpacesToLength(5, displayValue);
                    tag = prob;
                }
            }

            if (columnType == COL_MAG_DROP_R)
            {
                if (eventEntry.Occelmnts != null && !Double.IsNaN(eventEntry.Occelmnts.MagnitudeDropR))
                {
                    displayValue = eventEntry.Occelmnts.MagnitudeDropR.ToString("0.0");
                } else
                {
                    displayValue = "-";
                }
                // The magnitude drop text and its tag are the same padded string, so this column's
                // tag is text, not a number.
                displayValue = Utils.FillWithStartSpacesToLength(4, displayValue);
                tag = displayValue;
            }

            return displayValue;
        }

        /// <summary>
        /// Fills one cell: it sets subItem.Text and subItem.Tag from the entry according to
        /// ColumnType. Several columns are delegated to GetCommonValue, and unknown types leave
        /// empty text and a null tag.
        /// </summary>
        public void SetValue(ListViewItem.ListViewSubItem subItem, AlriLin.Core.Events.EventEntry eventEntry, LimitType limitType, SafeDictionary<String, Planning.AllEventsInfo> allServerEventsInfo)
        {
            // Unless old-style grouping by feed is on, every column shows the most reliable
            // prediction in place of the entry that was passed in.
            if (!OWConfig.Instance.UseOldStyleGroupByFeedMode)
            {
                eventEntry = eventEntry.MostReliablePrediction;
            }
            var pathDistances   = eventEntry.PathDistances;

            String displayValue = String.Empty;
            Object tag          = null;
            // This check comes after the entry has been swapped and PathDistances read, so a null
            // subItem still needs a valid entry.
            if (subItem == null)
            {
                return;
            }

            switch (ColumnType) {
                case COL_ASTEROID_NAME:
                    {
                        if (eventEntry.Handler != null)
                        {
                            displayValue = eventEntry.Handler.DisplayName;
                        } else
                        {
                            displayValue = eventEntry.AsteroidName;
                        }
                        // Pads the name so a closing parenthesis found at index 1 to 6 lands at
                        // index 7. For example, ')' at index 2 gets 5 leading spaces. Names with
                        // no ')' get 9 spaces, and a ')' at index 0 or at 7 and beyond gets none.
                        var asteroidCatalogueNoIdx = displayValue.IndexOf(')');
                        if (asteroidCatalogueNoIdx > 0 && asteroidCatalogueNoIdx < 7)
                        {
                            Utils.AddStartingSpaces(7 - asteroidCatalogueNoIdx, ref displayValue);
                        } else
                        {
                            if (asteroidCatalogueNoIdx == -1)
                            {
                                Utils.AddStartingSpaces(9, ref displayValue);
                            }
                        }
                        // The tag uses the bare asteroid name rather than the padded display text.
                        var asteroidName = eventEntry.AsteroidNameOnly.Trim();
                        if (asteroidName.Length > 0 && "0123456789".IndexOf(asteroidName[0]) > -1)
                        {
                            asteroidName = "" + (char)255 + asteroidName; // aby regularne nazwy sortowaly sie przed numerowanymi, patrz kod takze w EventBrief
                        }
                        tag = new ComparableString(asteroidName);
                        // Double asteroids get " **" appended, or " **?" when only suspected. This
                        // affects only the text, not the tag.
                        var doubleAsteroid = DoubleAsteroidEntry.IsDoubleAsteroid(eventEntry);
                        if (doubleAsteroid != null)
                        {
                            displayValue += (doubleAsteroid.Suspected ? " **?" : " **");
                        }
                    }
                    break;

                case COL_EVENT_DATE:
                    {
                        var dt    = pathDistances.ClosestEntryByTime.UT;
                        // Converts to local time unless universal time is configured, in which
                        // case " UT" is appended to the text.
                        var dtLoc = OWConfig.Instance.UseUniversalTime ? dt : dt.ToLocalTime();
                        var dtRnded = dtLoc;
                        // zaokraglamy do najblizszej sekudny
                        if (dtLoc.Millisecond >= 500)
                        {
                            // For example, 12:34:29.600 becomes 12:34:30. The date format shows
                            // minutes only, but the tag keeps the rounded seconds.
                            dtRnded = dtRnded.AddSeconds(1);
                        }
                        displayValue = dtRnded.ToString("ddd dd MMM, HH:mm")+(OWConfig.Instance.UseUniversalTime ? " UT" : "");
                        tag = dtRnded;
                    }
                    break;

                case COL_EVENT_TIME:
                    {
                        // Unlike the date column, this value is never converted to local time and
                        // the seconds are shown.
                        var dt = pathDistances.ClosestEntryByTime.UT;
                        var dtRnded = dt;
                        // zaokraglamy do najblizszej sekudny
                        if (dt.Millisecond >= 500)
                        {
                            dtRnded = dtRnded.AddSeconds(1);
                        }
                        displayValue = dtRnded.ToString("dd MMM, HH:mm:ss");
                        tag = dtRnded;
                    }
                    break;

                case COL_REMAINING_TIME:
                    {
                        var dt = pathDistances.ClosestEntryByTime.UT;
                        // Ticks until the event measured against the current UTC time; past events
                        // give a negative span.
                        var ts = new TimeSpan(dt.Ticks - DateTime.Now.ToUniversalTime().Ticks);
                        if (ts.TotalMinutes > 0)
                        {
                            // The "0" format rounds, so 89.6 minutes shows as "90 min". Spans of
                            // 90 minutes and more switch to hours, and 48 hours and more switch to
                            // days. For example, 3000 minutes is 50 hours, shown as "2" with the
                            // days label.
                            if (ts.TotalMinutes < 90) // < 1.5h
                            {
                                displayValue = Utils.FillWithEndSpacesToLength(9, Utils.FillWithStartSpacesToLength(2, ts.TotalMinutes.ToString("0")) + " " + LanguageManagerFactory.LanguageManager.GetString("min"));
                            } else
                            {
                                if (ts.TotalHours < 48) // < 2days
                                {
                                    displayValue = Utils.FillWithEndSpacesToLength(9, Utils.FillWithStartSpacesToLength(2, ts.TotalHours.ToString("0")) + " " + LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxMinHrDays.1"));
                                } else
                                {
                                    displayValue = Utils.FillWithEndSpacesToLength(9, Utils.FillWithStartSpacesToLength(2, ts.TotalDays.ToString("0")) + " " + LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Reminder.cbxMinHrDays.2"));
                                }
                            }
                            // Both branches store the signed total minutes, so past events still
                            // carry a numeric tag while their text is empty.
                            tag = ts.TotalMinutes;
                        } else
                        {
                            displayValue = String.Empty;
                            tag = ts.TotalMinutes;
                        }
                    }
                    break;

                case COL_STAR_MAGNITUDE:
                    // Star magnitude is formatted inline from the entry, unlike the R and combined
                    // magnitudes, which go through GetCommonValue.
                    displayValue = Utils.FillWithStartSpacesToLength(5, eventEntry.StarMagnitude.ToString("#0.0"));
                    tag = eventEntry.StarMagnitude;
                    break;

                case COL_COMBINED_MAGNITUDE:   
                    displayValue = GetCommonValue(COL_COMBINED_MAGNITUDE, eventEntry, out tag);
                    break;

                case COL_ASTEROID_MAGNITUDE:
                    displayValue = GetCommonValue(COL_ASTEROID_MAGNITUDE, eventEntry, out tag);
                    break;

                case COL_STAR_MAGNITUDE_R:
                    displayValue = GetCommonValue(COL_STAR_MAGNITUDE_R, eventEntry, out tag);
                    break;

                case COL_EVENT_RANK:
                    // Rank is right-aligned in 3 characters, and the tag keeps the rank value
                    // itself.
                    displayValue = Utils.FillWithStartSpacesToLength(3, eventEntry.EventRank.ToString());
                    tag = eventEntry.EventRank;
                    break;

                case COL_TRAVEL_DISTANCE:
                    {
                        displayValue = GetCommonValue(COL_TRAVEL_DISTANCE, eventEntry, out tag);
                    }
                    break;

                case COL_CHORD_OFFSET:
                    {
                        // Same rules as the chord offset branch of GetCommonValue.
                        if (eventEntry.Occelmnts != null)
                        {
                            if (pathDistances.ClosestEntryByTime.StarAltitude < 0)
                            {
                                displayValue = Utils.FillWithStartSpacesToLength(11, LanguageManagerFactory.LanguageManager.GetString("Occultations.txtBelowHorizon"));
                                tag = Double.MinValue;
                            } else
                            {
                                double intVal = (int)System.Math.Round(pathDistances.ClosestEntryByTime.CentralFPDistance);
                                displayValue = Utils.FillWithStartSpacesToLength(7, String.Format("{0}", intVal));
                                tag = intVal;
                            }
                        } else
                        {
                            if (!eventEntry.IsAsteroidalEvent)
                            {
                                displayValue = Utils.FillWithStartSpacesToLength(11, "-     ");
                                tag = displayValue;
                            }
                            else
                            {
                                displayValue = Utils.FillWithStartSpacesToLength(11, "N/A");
                                tag = Double.MaxValue;
                            }
                        }
                    }
                    break;

                case COL_SEPARATION_FP:
                    {
                        // The NaN check reads ClosestEntry, while the value is taken from
                        // ClosestEntryByTime. It is rounded to three decimals and followed by a
                        // double-quote sign, e.g. 0.01234 becomes 0.012".
                        if (pathDistances.ClosestEntry != null && !Double.IsNaN(pathDistances.ClosestEntry.CentralFPSeparation))
                        {
                            var dblVal = System.Math.Round(pathDistances.ClosestEntryByTime.CentralFPSeparation, 3);
                            displayValue = Utils.FillWithStartSpacesToLength(8, dblVal.ToString("0.000") + "\"");
                            tag = dblVal;
                        } else
                        {
                            displayValue = Utils.FillWithStartSpacesToLength(8, "-");
                            tag = Double.MinValue;
                        }
                    }
                    break;

                case COL_LAST_UPDATED:
                    displayValue = GetCommonValue(COL_LAST_UPDATED, eventEntry, out tag);
                    break;

                case COL_DUPLICATED:
                    displayValue = GetCommonValue(COL_DUPLICATED, eventEntry, out tag);
                    break;

                case COL_SUN_DISTANCE:
                    if (eventEntry.Occelmnts != null)
                    {
                        var dist =  eventEntry.Occelmnts.SunDistance;
                        // The "0°" custom format rounds to a whole number and appends the degree
                        // sign. The tag is the padded text, not the number.
                        displayValue = dist.ToString("0°");
                    } else
                    {
                        displayValue = "-";
                    }
                    displayValue = Utils.FillWithStartSpacesToLength(4, displayValue);
                    tag = displayValue;
                    break;

                case COL_UPDATE_SHIFT:
                    if (!eventEntry.IsAsteroidalEvent)
                    {
                        displayValue = String.Empty;
                        tag = String.Empty;
                    } else
                    {
                        // Version 1 entries show no shift; later versions are passed to
                        // ShiftCalculator.
                        if (eventEntry.Version == 1)
                        {
                            displayValue = String.Empty;
                        } else
                        {
                            var shift = OccultWatcher.Math.ShiftCalculator.ComputeShift(eventEntry);
                            if (shift.HasShifted)
                            {
                                if (shift.IsValid)
                                {
                                    var val = shift.Value;
                                    // The shift is converted to miles with the same factor used
                                    // for distances, before the thresholds below are checked.
                                    if (OWConfig.Instance.UseImperialSystem)
                                    {
                                        val = val * 0.62136994949495;
                                    }
                                    string dirStr = String.Empty;
                                    // On-Earth shifts take a compass direction from the bearing.
                                    // Fundamental-plane shifts get a left or right label from the
                                    // sign of Direction.
                                    if (shift.IsOnEarth)
                                    {
                                        dirStr = OWConfig.Instance.GetStarDirection(shift.Bearing);
                                    }
                                    else
                                    {
                                        dirStr = shift.Direction < 0 ? LanguageManagerFactory.LanguageManager.GetString("left") : LanguageManagerFactory.LanguageManager.GetString("right");
                                    }
                                    // Shifts under 0.1 are hidden and shifts under 1 show as "<1"
                                    // without a direction. For example, 3.25 km on Earth gives
                                    // "3.3 km" plus the direction padded to 2 characters.
                                    if (val < 0.1)
                                    {
                                        displayValue = String.Empty;
                                    }
                                    else
                                    {
                                        displayValue = String.Format("{0} {1}{2} {3}", val < 1 ? "<1" : val.ToString("0.0"), OWConfig.Instance.UseImperialSystem ? LanguageManagerFactory.LanguageManager.GetString("miles") : LanguageManagerFactory.LanguageManager.GetString("km"), shift.IsOnEarth ? "" : " " + LanguageManagerFactory.LanguageManager.GetString("fp"), Utils.FillWithEndSpacesToLength(2, val < 1 ? "" : dirStr));
                                    }
                                    // Padding runs on both the empty and the filled result, so a
                                    // hidden shift becomes 12 spaces rather than an empty string.
                                    displayValue = Utils.FillWithStartSpacesToLength(12, displayValue);
                                } else
                                {
                                    displayValue = "N/A";
                                }
                            } else
                            {
                                displayValue = String.Empty;
                            }
                        }
                    }
                    tag = displayValue;
                    break;

                case COL_FEED_NAME:
                    {
                        // When the entry names an original feed, that feed's short name is used
                        // only if it is found and its ID is below 100. Otherwise the entry's own
                        // script name is used.
                        if (eventEntry.DataEntry.DocumentElement.Attributes["OriginalFeed"] != null)
                        {
                            var orgFeed = FeedManager.Instance.GetFeedByScriptName(eventEntry.DataEntry.DocumentElement.Attributes["OriginalFeed"].Value);
                            if (orgFeed == null || orgFeed.ID >= 100)
                            {
                                displayValue = FeedManager.Instance.GetFeedShortNameByScriptName(eventEntry.ScriptName);
                            } else
                            {
                                displayValue = FeedManager.Instance.GetFeedShortNameByScriptName(orgFeed.ScriptName);
                            }
                        } else
                        {
                            displayValue = FeedManager.Instance.GetFeedShortNameByScriptName(eventEntry.ScriptName);
                        }
                        tag = displayValue;
                    }
                    break;

                case COL_PROBABILITY:
                    {
                        displayValue = GetCommonValue(COL_PROBABILITY, eventEntry, out tag);
                    }

                    break;

                case COL_SHADOW_WIDTH:

                    if (!eventEntry.IsAsteroidalEvent)
                    {
                        displayValue = Utils.FillWithStartSpacesToLength(7, "-");
                        tag = displayValue;
                    } else
                    {
                        // Shadow width truncates to an integer before the imperial conversion, so
                        // miles are derived from whole kilometres.
                        String unitsText = OWConfig.Instance.UseImperialSystem ? LanguageManagerFactory.LanguageManager.GetString("miles") : LanguageManagerFactory.LanguageManager.GetString("km");
                        double width = (int)System.Math.Abs(pathDistances.ClosestEntry.PathWidth);
                        if (OWConfig.Instance.UseImperialSystem)
                        {
                            width = width * 0.62136994949495;
                        }
                        // As with distance, only an exact zero becomes 1 and is shown with a "<"
                        // prefix.
                        if (width == 0)
                        {
                            width = 1; // < 1
                        }
                        // The padding width is COL_LAST_UPDATED, which is 10, in imperial mode and
                        // 7 otherwise.
                        displayValue = Utils.FillWithStartSpacesToLength(OWConfig.Instance.UseImperialSystem ? COL_LAST_UPDATED : 7, String.Format("{0}{1} {2}", width == 1 ? "<" : "", (int)width, unitsText));
                        tag = width;
                    }
                    break;
                
                case COL_SUBMITTED_STATIONS:
                {
                    if (!eventEntry.IsAsteroidalEvent)
                    {
                        displayValue = "-";
                        tag = displayValue;
                    }
                    else
                    {
                        // The key of the New type is used to look up server totals. When the
                        // server info is missing, the cell shows "-"; when the key yields null, it
                        // shows "0".
                        String key = Planning.Service.GetEventKey(eventEntry, Planning.Service.EventKeyType.New);
                        displayValue = "-";
                        tag = displayValue;
                        if (allServerEventsInfo != null)
                        {
                            var total = allServerEventsInfo[key];
                            if (total != null)
                            {
                                displayValue = total.AllStations.ToString();
                            } else
                            {
                                displayValue = "0";
                            }
                            tag = displayValue;
                        }
                    }
                }
                break;

                case COL_MY_SUBMITTED_STATIONS:
                    {
                        if (!eventEntry.IsAsteroidalEvent)
                        {
                            displayValue = "-";
                            tag = displayValue;
                        }
                        else
                        {
                            // Same lookup as the submitted stations column, but shows MyStations
                            // instead of AllStations.
                            String key = Planning.Service.GetEventKey(eventEntry, Planning.Service.EventKeyType.New);
                            displayValue = "-";
                            tag = displayValue;
                            if (allServerEventsInfo != null)
                            {
                                var total = allServerEventsInfo[key];
                                if (total != null)
                                {
                                    displayValue = total.MyStations.ToString();
                                } else
                                {
                                    displayValue = "0";
                                }
                                tag = displayValue;
                            }
                        }
                    }
                    break;

                case COL_MAX_DURATION:
                    // Duration and V magnitude drop are formatted inline with the same "#0.0"
                    // pattern and a 5-character width.
                    displayValue = Utils.FillWithStartSpacesToLength(5, eventEntry.MaxDuration.ToString("#0.0"));
                    tag = eventEntry.MaxDuration;
                    break;

                case COL_MAG_DROP_V:
                    displayValue = Utils.FillWithStartSpacesToLength(5, eventEntry.MagnitudeDrop.ToString("#0.0"));
                    tag = eventEntry.MagnitudeDrop;
                    break;

                case COL_MAG_DROP_R:
                    displayValue = GetCommonValue(COL_MAG_DROP_R, eventEntry, out tag);
                    break;

                case COL_STAR_ALTITUDE:
                    // The altitude comes from ClosestEntryByTime, but the azimuth and the tag come
                    // from ClosestEntry. The text is the whole-degree altitude followed by a
                    // direction, e.g. " 35° " plus the direction text.
                    displayValue = Utils.FillWithStartSpacesToLength(3, pathDistances.ClosestEntryByTime.StarAltitudeDisplay.ToString("#0")) + "° " + OWConfig.Instance.GetStarDirection(pathDistances.ClosestEntry.StarAzimuthDisplay);
                    tag = pathDistances.ClosestEntry.StarAltitudeDisplay;
                    break;

                case COL_SUN_ALTITUDE:
                    // Built the same way as star altitude, but from the sun fields; the tag is the
                    // numeric altitude from ClosestEntry.
                    displayValue = Utils.FillWithStartSpacesToLength(3, pathDistances.ClosestEntryByTime.SunAltitude.ToString("#0")) + "° " + OWConfig.Instance.GetStarDirection(pathDistances.ClosestEntry.SunAzimuth);
                    tag = pathDistances.ClosestEntry.SunAltitude;
                    break;

                case COL_MOON_ALTITUDE:
                    // Moon altitude has no direction, and all its values come from ClosestEntry.
                    displayValue = Utils.FillWithStartSpacesToLength(3, pathDistances.ClosestEntry.MoonAltitude.ToString("#0")) + "°";
                    tag = pathDistances.ClosestEntry.MoonAltitude;
                    break;
                
                default:
                    break;
            }
            // Text and Tag are set together for every handled column. The default branch leaves
            // empty text and a null tag.
            subItem.Text = displayValue;
            subItem.Tag = tag;
        }

        public override string ToString()
        {
            // An empty rename, or one equal to the translated title, shows just the title.
            // Otherwise both are shown, e.g. "Mag (Star magnitude)".
            if (String.IsNullOrEmpty(CustomizedValue) || CustomizedValue.Equals(TranslatedTitle, StringComparison.InvariantCulture))
            {
                return TranslatedTitle;
            } else
            {
                return String.Format("{0} ({1})", CustomizedValue, TranslatedTitle);
            }
        }

        public String DisplayName
        {
            get {
                // Any non-null custom name wins here, including an empty string, whereas ToString
                // treats an empty name as absent.
                if (CustomizedValue != null)
                {
                    return CustomizedValue;
                }
                return TranslatedTitle;
            }
        }

        /// <summary>
        /// Reads and writes the shared dictionary on RenamedColumnsControlHost. Every instance with
        /// the same ColumnType therefore sees the same name.
        /// </summary>
        public String CustomizedValue
        {
            set
            {
                String outValue;
                if (RenamedColumnsControlHost.Instance.CustomizedNames.TryGetValue(ColumnType, out outValue))
                {
                    // Setting a value persists it at once through SaveCustomizations. Storing null
                    // keeps the key with a null value, which the getter then returns as null.
                    RenamedColumnsControlHost.Instance.CustomizedNames[ColumnType] = value;
                } else
                {
                    RenamedColumnsControlHost.Instance.CustomizedNames.Add(ColumnType, value);
                }
                RenamedColumnsControlHost.Instance.SaveCustomizations();

            }
            get
            {
                String outValue;
                if (RenamedColumnsControlHost.Instance.CustomizedNames.TryGetValue(ColumnType, out outValue))
                {
                    return outValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Reports the column type as the index, so the COL_ constants act as this interface's
        /// column identifiers.
        /// </summary>
        int IListViewMementoHelperColumnIndex.ColumnIndex
        {
            get
            {
                return ColumnType;
            }
        }
    }
}
