using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace OccultWatcher.WebQueries
{
    /// <summary>
    /// An asteroid known (or suspected) to have satellites, from the list DoubleAsteroids.txt in
    /// the program folder. One asteroid a line, ';'-separated: number (-1 when unnumbered), name,
    /// Y when only suspected, and the distance in km of its furthest satellite (-1 when not
    /// known). Lines starting with '#' are comments.
    /// </summary>
    class DoubleAsteroidEntry
    {
        public static string DOUBLE_ASTEROIDS_FILE_NAME = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DoubleAsteroids.txt");

        public readonly long Number;
        public readonly string Name;
        public readonly bool Suspected;
        public readonly int FurthestSatelliteDistance;

        private DoubleAsteroidEntry(long number, string name, bool suspected, int furthestSatelliteDistance)
        {
            Number = number;
            Name = name;
            Suspected = suspected;
            FurthestSatelliteDistance = furthestSatelliteDistance;
        }

        private static List<DoubleAsteroidEntry> s_Entries;

        private static List<DoubleAsteroidEntry> Entries
        {
            get
            {
                if (s_Entries == null)
                {
                    var entries = new List<DoubleAsteroidEntry>();
                    try
                    {
                        if (File.Exists(DOUBLE_ASTEROIDS_FILE_NAME))
                        {
                            foreach (var line in File.ReadAllLines(DOUBLE_ASTEROIDS_FILE_NAME))
                            {
                                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                                var fields = line.Split(';');
                                var entry = new DoubleAsteroidEntry(
                                    long.Parse(fields[0].Trim(), CultureInfo.InvariantCulture), fields[1].Trim(),
                                    fields[2].Trim() == "Y", int.Parse(fields[3].Trim(), CultureInfo.InvariantCulture));
                                if (entries.Exists(e => ((IComparer<DoubleAsteroidEntry>)DoubleAsteroidEntryComparer.Instance).Compare(e, entry) == 0))
                                    throw new DuplicatedDoubleAsteroidEntryException(line);
                                entries.Add(entry);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // A bad line ends the reading; the entries before it are kept.
                        System.Diagnostics.Trace.WriteLine(exc.ToString());
                    }
                    entries.Sort(DoubleAsteroidEntryComparer.Instance);
                    s_Entries = entries;
                }
                return s_Entries;
            }
        }

        /// <summary>
        /// The entry of a numbered asteroid, or of an unnumbered one by name; null if it is not
        /// in the list.
        /// </summary>
        internal static DoubleAsteroidEntry IsDoubleAsteroid(long asteroidNumber, string asteroidName)
        {
            if (asteroidNumber > 0)
                return Entries.Find(e => e.Number == asteroidNumber);
            return Entries.Find(e => e.Number == -1 && string.Equals(e.Name, asteroidName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The entry of the event's asteroid; null if it is not in the list.
        /// </summary>
        internal static DoubleAsteroidEntry IsDoubleAsteroid(AlriLin.Core.Events.EventEntry evt)
        {
            return IsDoubleAsteroid(evt.AsteroidNumber, evt.AsteroidNameOnly);
        }

        /// <summary>
        /// True when the asteroid has (or may have) satellites; distance gets the furthest
        /// satellite's distance in km, -1 when it is not known.
        /// </summary>
        public static bool FurtherestSateliteDistance(long asteroidNumber, out int distance)
        {
            var entry = asteroidNumber > 0 ? Entries.Find(e => e.Number == asteroidNumber) : null;
            distance = entry == null ? 0 : entry.FurthestSatelliteDistance;
            return entry != null;
        }
    }
}
