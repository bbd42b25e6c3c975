/*
 * Loads the embedded MEADE_SAO_STARS.txt resource once, on first use of the type, and collects the
 * leading number of each line into the static MeadeSAONumbers list.
 */
using System.Collections.Generic;

using Shared;

namespace OccultWatcher.Workers
{
	internal class SAOStars
	{
        public static List<int> MeadeSAONumbers = new List<int>();
        static SAOStars()
        {
            string str = AssemblyHelper.GetEmbededResource("OccultWatcher.Schemas", "MEADE_SAO_STARS.txt");
            foreach (string line in str.Split('\r'))
            {
                string[] parts = line.Split(new char[] { ' ' }, 2);
                if (parts.Length == 2)
                {
                    // Lines without a space are skipped, Trim removes the newline left by
                    // splitting on '\r', and ids of zero or below are dropped.
                    int id = int.Parse(parts[0].Trim());
                    if (id > 0)
                        MeadeSAONumbers.Add(id);
                }
            }
        }

		public SAOStars()
		{
		}

	}
}
