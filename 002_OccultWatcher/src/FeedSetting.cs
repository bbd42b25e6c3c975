/*
 * Holds one named on/off feed option as a name and flag pair; instances can only be created inside
 * this assembly, but both values can be changed afterwards through the public setters.
 */
namespace OccultWatcher
{
    public class FeedSetting
    {
        private string m_Name;
        private bool m_Value;

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public bool Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        // constructor
        internal FeedSetting(string name, bool value)
        {
            m_Name = name;
            m_Value = value;
        }
    }
}
