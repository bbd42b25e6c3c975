/*
 * Orders strings case-insensitively by converting them once to upper case and comparing the
 * characters one by one by code value. When one string is a prefix of the other, the shorter one
 * sorts first.
 */
using System;

namespace OccultWatcher.Config
{
    internal class ComparableString : IComparable
    {
        char[] m_Chars;

        public ComparableString( string value )
        {
            m_Chars = value.ToUpperInvariant().ToCharArray();
        }

        #region IComparable Members

        public int CompareTo( object obj )
        {
            ComparableString otherObj = obj as ComparableString;
            // Any argument that is null or not a ComparableString sorts before this instance,
            // because the method returns 1.
            if ( otherObj == null )
                return 1;

            int lengthToCompare = System.Math.Min( m_Chars.Length, otherObj.m_Chars.Length );
            for ( int i = 0; i < lengthToCompare; i++ )
            {
                int comparisonResult = m_Chars[i].CompareTo( otherObj.m_Chars[i] );
                if ( comparisonResult != 0 )
                    return comparisonResult;
            }

            // All shared characters are equal, so length decides: "abc" against "ABCD" matches on
            // three characters, then 3 against 4 gives -1.
            return m_Chars.Length.CompareTo( otherObj.m_Chars.Length );
        }

        #endregion
    }
}
