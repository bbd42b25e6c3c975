/*
 * Supplies the extension functions that XPath queries can call under the str, reg-ex and date
 * prefixes. The static constructor fills FUNCTIONS with one entry per function, and each instance
 * is built around one entry. Invoke picks the private method to run by comparing that entry's
 * function name. Every method reads its arguments from args as strings in declared order and
 * returns a bool, string or int. Dates are parsed and formatted with the invariant culture so that
 * results do not depend on the thread's culture.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace System.Html.XPath
{
    internal class StringFunctions : XsltContextFunctionBase
    {
        private const string STRING_PREFIX = "str";
        private const string FUNCTION_LIKE = "like";
        private const string FUNCTION_UNIQUE_ID = "unique-id";
        private const string FUNCTION_TRIM = "trim";
        private const string FUNCTION_REPLACE = "replace";
        private const string FUNCTION_TO_DATE_TIME = "toDateTime";
        private const string FUNCTION_TO_DATE = "toDate";
        private const string FUNCTION_TO_TIME = "toTime";
        private const string FUNCTION_UPPER = "upper";
        private const string FUNCTION_HTML_DECODE = "html-decode";
        private const string FUNCTION_HTML_ENCODE = "html-encode";
        private const string FUNCTION_URL_DECODE = "url-decode";
        private const string FUNCTION_URL_ENCODE = "url-encode";

        private const string REG_EXP_PREFIX = "reg-ex";
        private const string FUNCTION_IS_MATCH = "is-match";
        private const string FUNCTION_MATCH = "match";

        private const string DATETIME_PREFIX = "date";
        private const string FUNCTION_NOW = "now";
        private const string FUNCTION_ADD_DAYS = "addDays";
        private const string FUNCTION_TO_DAYS_SINCE_1900 = "daysSince1900";

        /// <summary>
        /// Each entry gives a prefix, a name, the lowest and highest argument counts, the result
        /// type and the argument types. For example, trim accepts one or two strings, and
        /// FunctionTrim tells the two cases apart by args.Length.
        /// </summary>
        internal static XsltFunctionEntry[] FUNCTIONS;

        /// <summary>
        /// Holds the ticks of midnight on 1 January 1900, the zero point that DateTimeDaysSince1900
        /// counts from.
        /// </summary>
        private static long DT_1900_TICKS;

        private static Type s_TypeDateTimeParse;
        private static Type s_Type__DTString;
        private static Type s_TypeParsingInfo;
        private static Type s_TypeDateTimeResult;

        static StringFunctions()
        {
            FUNCTIONS = new XsltFunctionEntry[]
            {
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_LIKE, 2, 2, XPathResultType.Boolean,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_UNIQUE_ID, 1, 1, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_REPLACE, 3, 3, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TRIM, 1, 2, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TO_DATE_TIME, 1, 2, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TO_DATE, 1, 2, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TO_TIME, 1, 2, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_UPPER, 1, 1, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_HTML_DECODE, 1, 1, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_HTML_ENCODE, 1, 1, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_URL_DECODE, 1, 1, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String }),
                new XsltFunctionEntry(STRING_PREFIX, FUNCTION_URL_ENCODE, 1, 1, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String }),
                new XsltFunctionEntry(REG_EXP_PREFIX, FUNCTION_IS_MATCH, 2, 2, XPathResultType.Boolean,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(REG_EXP_PREFIX, FUNCTION_MATCH, 2, 2, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_NOW, 0, 0, XPathResultType.String,
                    new XPathResultType[0]),
                new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_ADD_DAYS, 2, 2, XPathResultType.String,
                    new XPathResultType[] { XPathResultType.String, XPathResultType.String }),
                new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_TO_DAYS_SINCE_1900, 1, 1, XPathResultType.Number,
                    new XPathResultType[] { XPathResultType.String })
            };

            DT_1900_TICKS = new DateTime(1900, 1, 1).Ticks;

            s_TypeDateTimeParse = Type.GetType("System.DateTimeParse");
            s_Type__DTString = Type.GetType("System.__DTString");
            s_TypeParsingInfo = Type.GetType("System.ParsingInfo");
            s_TypeDateTimeResult = Type.GetType("System.DateTimeResult");
        }

        internal StringFunctions(XsltFunctionEntry functionDef)
            : base(functionDef)
        {
        }

        /// <summary>
        /// Dispatch looks only at FunctionName and never at the prefix, so each name must stay
        /// unique across all three prefixes. A name not listed here returns null.
        /// </summary>
        public override object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
        {
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_LIKE))
                return FunctionLike(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_IS_MATCH))
                return FunctionIsMatch(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_UNIQUE_ID))
                return FunctionUniqueId(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_TRIM))
                return FunctionTrim(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_MATCH))
                return FunctionMatch(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_REPLACE))
                return FunctionReplace(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_DATE_TIME))
                return ToInvariantDateTime(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_DATE))
                return ToInvariantDate(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_TIME))
                return ToInvariantTime(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_UPPER))
                return ToUpper(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_HTML_DECODE))
                return HtmlDecode(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_HTML_ENCODE))
                return HtmlEncode(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_URL_DECODE))
                return UrlDecode(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_URL_ENCODE))
                return UrlEncode(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_NOW))
                return DateTimeNow(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_ADD_DAYS))
                return DateTimeAddDays(args);
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_DAYS_SINCE_1900))
                return DateTimeDaysSince1900(args);

            return null;
        }

        /// <summary>
        /// Matches value against a SQL LIKE style pattern, where _ stands for exactly one character
        /// and % for any run of characters. An empty or null value matches only an empty or null
        /// pattern.
        /// </summary>
        private bool FunctionLike(object[] args)
        {
            string value = (string)args[0];
            string pattern = (string)args[1];

            if (string.IsNullOrEmpty(value))
                return string.IsNullOrEmpty(pattern);

            // The dot is escaped first; if it were escaped later, it would also escape the dots
            // that _ and % turn into. Example: a_c% becomes ^a.c.*$, which matches abc and abcdef
            // but not ac.
            string regexPattern = pattern.Replace(".", "\\.").Replace("_", ".").Replace("%", ".*");
            Regex regex = new Regex(string.Format(CultureInfo.InvariantCulture, "^{0}$", regexPattern));
            return regex.IsMatch(value);
        }

        /// <summary>
        /// Unlike FunctionLike, the pattern here is a full .NET regular expression and is not
        /// anchored, so it matches anywhere in value. The empty-value rule is the same as in
        /// FunctionLike.
        /// </summary>
        private bool FunctionIsMatch(object[] args)
        {
            string value = (string)args[0];
            string pattern = (string)args[1];

            if (string.IsNullOrEmpty(value))
                return string.IsNullOrEmpty(pattern);

            Regex regex = new Regex(pattern);
            return regex.IsMatch(value);
        }

        /// <summary>
        /// Returns the text of the first match, or an empty string when nothing matches. For
        /// example, \d+ against ab12cd34 gives 12.
        /// </summary>
        private string FunctionMatch(object[] args)
        {
            string value = (string)args[0];
            string pattern = (string)args[1];

            Regex regex = new Regex(pattern);
            Match match = regex.Match(value);
            if (match.Success)
                return match.Value;

            return string.Empty;
        }

        /// <summary>
        /// Derives a repeatable id from the text, so the same input always yields the same id.
        /// SHA-1 gives 20 bytes, which Base64 turns into 28 characters ending in one '='. Only '/'
        /// is replaced, so '+' and '=' stay in the id.
        /// </summary>
        private string FunctionUniqueId(object[] args)
        {
            string value = (string)args[0];

            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));
                return Convert.ToBase64String(hash).Replace('/', '-');
            }
        }

        /// <summary>
        /// Uppercases with invariant casing rules, so the result does not change with the thread's
        /// culture.
        /// </summary>
        private string ToUpper(object[] args)
        {
            string value = (string)args[0];
            return value.ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null value gives an empty string. With one argument, whitespace is trimmed. With two,
        /// every character of the second string is stripped from both ends, so trimming "--x-" with
        /// "-" gives "x".
        /// </summary>
        private string FunctionTrim(object[] args)
        {
            string value = (string)args[0];
            if (value == null)
                return string.Empty;

            if (args.Length == 1)
                return value.Trim();

            return value.Trim(((string)args[1]).ToCharArray());
        }

        /// <summary>
        /// Replaces every occurrence of oldValue with plain, case-sensitive matching; no pattern
        /// syntax applies.
        /// </summary>
        private string FunctionReplace(object[] args)
        {
            string value = (string)args[0];
            string oldValue = (string)args[1];
            string newValue = (string)args[2];

            return value.Replace(oldValue, newValue);
        }

        /// <summary>
        /// Parses the first argument with the exact format given in the second, then writes the
        /// result in the invariant general format MM/dd/yyyy HH:mm:ss.
        /// </summary>
        private string ToInvariantDateTime(object[] args)
        {
            string dateToParse = (string)args[0];
            if (args.Length == 2)
            {
                string format = (string)args[1];
                return ParseDateTime(dateToParse, format).ToString(CultureInfo.InvariantCulture);
            }

            throw new NotSupportedException();
        }

        private string ToInvariantDate(object[] args)
        {
            string dateToParse = (string)args[0];
            if (args.Length == 2)
            {
                string format = (string)args[1];
                DateTime date = ParseDateTime(dateToParse, format);

                // ToShortDateString formats with the thread's current culture, so the culture is
                // switched to invariant for the call, which gives MM/dd/yyyy. The finally block
                // restores the caller's culture even if formatting throws.
                CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                try
                {
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    return date.ToShortDateString();
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                }
            }

            throw new NotSupportedException();
        }

        private string ToInvariantTime(object[] args)
        {
            string dateToParse = (string)args[0];
            if (args.Length == 2)
            {
                string format = (string)args[1];
                DateTime date = ParseDateTime(dateToParse, format);

                // This uses the same culture swap as ToInvariantDate, so the invariant short time
                // pattern HH:mm is used and the caller's culture is restored afterwards.
                CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                try
                {
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    return date.ToShortTimeString();
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                }
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Tries an exact parse with the invariant culture. If that fails and the format contains
        /// the 24-hour H specifier, the input is handed to ParseDateTimeMoreThan24HoursEnabled;
        /// otherwise the FormatException is rethrown to the caller.
        /// </summary>
        private DateTime ParseDateTime(string dateToParse, string format)
        {
            try
            {
                return DateTime.ParseExact(dateToParse, format, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                if (format.IndexOf("H") > -1)
                    return ParseDateTimeMoreThan24HoursEnabled(dateToParse, format);

                throw;
            }
        }

        /// <summary>
        /// Takes the current local time converted to UTC and writes it in the invariant general
        /// format; the text carries no zone marker.
        /// </summary>
        private string DateTimeNow(object[] args)
        {
            return DateTime.Now.ToUniversalTime().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The date string is parsed with the invariant culture, and the day count must be a whole
        /// integer, so 1.5 fails to parse. Negative counts move the date backwards. The result uses
        /// the same format that DateTimeNow and ToInvariantDateTime produce, so their outputs can
        /// be passed back in.
        /// </summary>
        private string DateTimeAddDays(object[] args)
        {
            string dateValue = (string)args[0];
            string daysValue = (string)args[1];

            DateTime date = DateTime.Parse(dateValue, CultureInfo.InvariantCulture);
            int days = int.Parse(daysValue);

            return date.AddDays(days).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Counts whole days from the 1900 base, truncated toward zero by the cast. A time 1.5 days
        /// after the base gives 1, and one 0.5 days before it gives 0 rather than -1.
        /// </summary>
        private int DateTimeDaysSince1900(object[] args)
        {
            string dateValue = (string)args[0];
            DateTime date = DateTime.Parse(dateValue, CultureInfo.InvariantCulture);

            TimeSpan span = new TimeSpan(date.Ticks - DT_1900_TICKS);
            return (int)span.TotalDays;
        }

        private DateTime ParseDateTimeMoreThan24HoursEnabled(string dateToParse, string format)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applies HTML entity encoding through HttpUtility; for example, &lt; becomes &amp;lt; and
        /// &amp; becomes &amp;amp;.
        /// </summary>
        private string HtmlEncode(object[] args)
        {
            string value = (string)args[0];
            return HttpUtility.HtmlEncode(value);
        }

        private string HtmlDecode(object[] args)
        {
            string value = (string)args[0];
            return HttpUtility.HtmlDecode(value);
        }

        /// <summary>
        /// HttpUtility.UrlEncode writes spaces as '+' and encodes a literal '+' as %2b, so the
        /// Replace turns only spaces into %20. For example, a b+c becomes a%20b%2bc.
        /// </summary>
        private string UrlEncode(object[] args)
        {
            string value = (string)args[0];
            return HttpUtility.UrlEncode(value).Replace("+", "%20");
        }

        /// <summary>
        /// Decodes %xx escapes and also turns '+' into a space, so it reverses UrlEncode's output
        /// as well as form-style encoding.
        /// </summary>
        private string UrlDecode(object[] args)
        {
            string value = (string)args[0];
            return HttpUtility.UrlDecode(value);
        }
    }
}
