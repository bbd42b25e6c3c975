/*
 * Class-level attribute carrying an HTML tag name, as AbbreviatedForm does with TagName "ABBR";
 * the name is set through named-argument syntax, since the constructor takes no arguments.
 */
using System;

namespace System.Html {
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class HtmlTagAttributesMapperAttribute : Attribute
    {

        private string m_TagName;
        public string TagName
        {
            get
            {
                return m_TagName;
            }
            set
            {
                m_TagName = value;
            }
        }

        // The default constructor
        public HtmlTagAttributesMapperAttribute()
        {
        }
    }

}
