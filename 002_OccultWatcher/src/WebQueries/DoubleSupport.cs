/*
 * Holds an exception type for duplicated double-asteroid entries and a comparer that orders
 * entries.
 */
using System;
using System.Collections.Generic;

namespace OccultWatcher.WebQueries
{
    class DuplicatedDoubleAsteroidEntryException : System.Exception
    {
        public DuplicatedDoubleAsteroidEntryException(string message)
            : base(message)
        { }
    }

    class DoubleAsteroidEntryComparer : IComparer<DoubleAsteroidEntry>
    {
        internal static DoubleAsteroidEntryComparer Instance = new DoubleAsteroidEntryComparer();

        int IComparer<DoubleAsteroidEntry>.Compare(DoubleAsteroidEntry x, DoubleAsteroidEntry y)
        {
            // A Number of -1 means unnumbered. Numbered entries come first in Number order, and
            // unnumbered ones follow in Name order: 5, 12, "Alpha", "Beta".
            if (x.Number != -1 && y.Number != -1)
                return x.Number.CompareTo(y.Number);
            else if (x.Number == -1 && y.Number == -1)
                return x.Name.CompareTo(y.Name);
            else
                return (x.Number == -1) ? 1 : -1;
        }
    }
}
