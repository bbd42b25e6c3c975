/*
 * Declares an empty Planning.Config class whose private constructor blocks creating it from
 * outside.
 */
using System.Xml.Schema;

using OccultWatcher.Planning;

using Shared;


namespace OccultWatcher
{
    namespace Planning
    {
        public class Config
        {
            private Config()
            {
            }
        }
    }
}
