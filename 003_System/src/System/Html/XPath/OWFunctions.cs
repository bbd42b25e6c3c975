/*
 * Implements XPath extension functions for string, regular-expression and date handling. FUNCTIONS
 * lists each function with its prefix, name, two argument counts, result type and argument types.
 * An OWFunctions instance is built around one entry, and Invoke picks the private method by
 * comparing that entry's name with the name constants. Each method reads its arguments from the
 * object array by position and casts them to the types the entry declares. Date functions exchange
 * values as invariant-culture strings, so one function's output can be parsed by another; the
 * to-date functions go through ParseDateTime, which falls back to a reflection-driven parser for
 * hours of 24 or more.
 */
using System;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.XPath;

namespace System.Html.XPath
{
    /// <summary>
    /// An XSLT extension for performing string functions.
    /// </summary>
    internal class OWFunctions : XsltContextFunctionBase
    {
        /// <summary>
        /// These names appear both in FUNCTIONS and in the Invoke dispatch. Invoke compares only
        /// the function name and never the prefix, so every name must stay unique across the str,
        /// reg-ex and date prefixes.
        /// </summary>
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
        private const string FUNCTION_BASE64_ENCODE = "base64-encode";
        private const string FUNCTION_LEFT = "left";
        private const string FUNCTION_RIGHT = "right";
        private const string REG_EXP_PREFIX = "reg-ex";
        private const string FUNCTION_IS_MATCH = "is-match";
        private const string FUNCTION_MATCH = "match";

        /// <summary>
        /// The date prefix groups the functions that read or produce DateTime values as
        /// invariant-culture strings.
        /// </summary>
        private const string DATETIME_PREFIX = "date";
        private const string FUNCTION_NOW = "now";
        private const string FUNCTION_ADD_DAYS = "addDays";
        private const string FUNCTION_TO_DAYS_SINCE_1900 = "daysSince1900";
        private const string FUNCTION_FORMAT = "formatString";

        /// <summary>
        /// Adding a function takes an entry here and a matching branch in Invoke. The pair of
        /// numbers in each entry matches the argument counts the methods read; for example, trim is
        /// listed with 1 and 2, and FunctionTrim handles both lengths. Number arguments reach the
        /// methods as double, which is why Left, Right and DateTimeAddDays unbox args[1] as double.
        /// </summary>
        internal static XsltFunctionEntry[] FUNCTIONS = 
        {
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_LIKE, 2, 2, XPathResultType.Boolean, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_UNIQUE_ID, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_REPLACE, 3, 3, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TRIM, 1, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TO_DATE_TIME, 1, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TO_DATE, 1, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_TO_TIME, 1, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_UPPER, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_HTML_DECODE, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_HTML_ENCODE, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_URL_DECODE, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_URL_ENCODE, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_BASE64_ENCODE, 1, 1, XPathResultType.String, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_LEFT, 2, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.Number}),
            new XsltFunctionEntry(STRING_PREFIX, FUNCTION_RIGHT, 2, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.Number}),
            new XsltFunctionEntry(REG_EXP_PREFIX, FUNCTION_IS_MATCH, 2, 2, XPathResultType.Boolean, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(REG_EXP_PREFIX, FUNCTION_MATCH, 2, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String}),
            new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_NOW, 0, 0, XPathResultType.String, new XPathResultType[]{}),
            new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_ADD_DAYS, 2, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.Number}),
            new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_TO_DAYS_SINCE_1900, 1, 1, XPathResultType.Number, new XPathResultType[]{XPathResultType.String}),
            new XsltFunctionEntry(DATETIME_PREFIX, FUNCTION_FORMAT, 2, 2, XPathResultType.String, new XPathResultType[]{XPathResultType.String, XPathResultType.String})
        };

        /// <summary>
        /// These are resolved by name once, when the class is initialized, and are used only by
        /// ParseDateTimeMoreThan24HoursEnabled.
        /// </summary>
        private static Type s_TypeDateTimeParse = Type.GetType("System.DateTimeParse");
        private static Type s_Type__DTString = Type.GetType("System.__DTString");
        private static Type s_TypeParsingInfo = Type.GetType("System.ParsingInfo");
        private static Type s_TypeDateTimeResult = Type.GetType("System.DateTimeResult");

        /// <summary>
        /// The entry is passed to the base class, and Invoke reads it back through m_FunctionDef to
        /// choose which method runs.
        /// </summary>
        internal OWFunctions(XsltFunctionEntry functionDef)
            : base(functionDef)
        {

        }

        /// <summary>
        /// The called function of all functions.
        /// </summary>
        /// <param name="xsltContext"></param>
        /// <param name="args"></param>
        /// <param name="docContext"></param>
        /// <returns></returns>
        public override object Invoke(System.Xml.Xsl.XsltContext xsltContext, object[] args, System.Xml.XPath.XPathNavigator docContext)
        {
            // string.Equals here is ordinal and case-sensitive, so "Upper" would not reach
            // ToUpper. The branches are tested in order, and the first name that matches returns.
            if (m_FunctionDef.FunctionName.Equals(FUNCTION_LIKE))
            {
                return FunctionLike(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_IS_MATCH))
            {
                return FunctionIsMatch(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_UNIQUE_ID))
            {
                return FunctionUniqueId(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_TRIM))
            {
                return FunctionTrim(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_MATCH))
            {
                return FunctionMatch(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_REPLACE))
            {
                return FunctionReplace(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_DATE_TIME))
            {
                return ToInvariantDateTime(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_DATE))
            {
                return ToInvariantDate(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_TIME))
            {
                return ToInvariantTime(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_UPPER))
            {
                return ToUpper(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_HTML_DECODE))
            {
                return HtmlDecode(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_HTML_ENCODE))
            {
                return HtmlEncode(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_URL_DECODE))
            {
                return UrlDecode(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_URL_ENCODE))
            {
                return UrlEncode(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_BASE64_ENCODE))
            {
                return Base64Encode(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_LEFT))
            {
                return Left(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_RIGHT))
            {
                return Right(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_NOW))
            {
                return DateTimeNow(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_ADD_DAYS))
            {
                return DateTimeAddDays(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_TO_DAYS_SINCE_1900))
            {
                return DateTimeDaysSince1900(args);
            }
            else if (m_FunctionDef.FunctionName.Equals(FUNCTION_FORMAT))
            {
                return DateTimeFormatString(args);
            }

            // A name with no branch here yields null even when it has an entry in FUNCTIONS.
            return null;
        }

        /// <summary>
        /// Make-up of "like" like database.
        /// %, _ are accepted.
        /// ex.
        /// FunctionLike({example.com}, {ex%am_le.%})
        /// FunctionLike({example.com}, {%H:mm:ss})  
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool FunctionLike(object[] args)
        {
            string targetValue = (string)args[0];
            string replacedPatternValue = (string)args[1];

            // An empty or null target matches only an empty or null pattern, so like('', '') is
            // true and like('', '%') is false.
            if (string.IsNullOrEmpty(targetValue))
            {
                return string.IsNullOrEmpty(replacedPatternValue);
            }

            // The pattern becomes an anchored regex: it is escaped first so the '.' produced for
            // '_' stays a wildcard, '_' matches one character and '%' any run; other regex
            // characters in the pattern match literally.
            Regex regex = new Regex(string.Format(System.Globalization.CultureInfo.InvariantCulture, "^{0}$",
                Regex.Escape(replacedPatternValue).Replace("_", ".").Replace("%", ".*")));

            return regex.IsMatch(targetValue);
        }

        /// <summary>
        /// Returns TRUE if target value match the pattern.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool FunctionIsMatch(object[] args)
        {
            string targetValue = (string)args[0];
            string patternValue = (string)args[1];

            // The same empty rule as like applies: is-match('', '') is true and is-match('', 'x')
            // is false.
            if (string.IsNullOrEmpty(targetValue))
            {
                return string.IsNullOrEmpty(patternValue);
            }

            // The pattern is used as given and is not anchored, so any substring match counts;
            // is-match('abc', 'b') is true.
            Regex regex = new Regex(patternValue);

            return regex.IsMatch(targetValue);
        }

        /// <summary>
        /// Return the first matched values of target value.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string FunctionMatch(object[] args)
        {
            // There is no empty-target shortcut here as in is-match, so a null target reaches
            // Regex.Match, which throws ArgumentNullException.
            string targetValue = (string)args[0];
            string patternValue = (string)args[1];

            Regex regex = new Regex(patternValue);
            // Only the first match is kept; for example, match('a12b34', '\d+') gives '12'.
            System.Text.RegularExpressions.Match matchedResult = regex.Match(targetValue);

            if (matchedResult.Success == true)
            {
                return matchedResult.Value;
            }
            else
            {
                // A failed match and a successful empty match both give an empty string, so
                // callers cannot tell them apart from the result alone.
                return string.Empty;
            }
        }

        /// <summary>
        /// Return a unique string derived from the SHA-1 hash of the given string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string FunctionUniqueId(object[] args)
        {
            string value = (string)args[0];

            using (SHA1Managed myAlgorithm = new SHA1Managed())
            {
                // A SHA-1 hash is 20 bytes, so Base64 turns it into 28 characters ending in one
                // '=' pad; equal input strings always give the same id.
                byte[] targetBytes = myAlgorithm.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value));
                // Only '/' is replaced, so '+' and the trailing '=' remain in the id.
                return Convert.ToBase64String(targetBytes).Replace('/', '-');
            }
        }

        /// <summary>
        /// Return all upper case value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ToUpper(object[] args)
        {
            string value = (string)args[0];
            // Invariant casing keeps the result independent of the thread culture, so the same
            // input uppercases the same way on every machine.
            return value.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Return space trimmed value.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string FunctionTrim(object[] args)
        {
            string valueToTrim = (string)args[0];

            // A null value gives an empty string instead of failing on the Trim call.
            if (valueToTrim == null)
            {
                return string.Empty;
            }
            if (args.Length == 1)
            {
                return valueToTrim.Trim();
            }
            else
            {
                // Every character of the second argument is stripped from both ends, so
                // trim('--a-b--', '-') gives 'a-b'. An empty second argument yields an empty char
                // array, and Trim then strips whitespace as in the one-argument form.
                return valueToTrim.Trim(((string)args[1]).ToCharArray());
            }
        }

        /// <summary>
        /// Replace all oldString to newString per Occurence.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string FunctionReplace(object[] args)
        {
            string org = (string)args[0];
            string before = (string)args[1];
            string after = (string)args[2];

            // String.Replace is ordinal and replaces every occurrence. An empty 'before' string
            // makes it throw ArgumentException.
            return org.Replace(before, after);
        }

        /// <summary>
        /// Return invariant datetime in string from given localized datetime and format.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string ToInvariantDateTime(object[] args)
        {
            string dateToParse = (string)args[0];

            if (args.Length == 2)
            {
                string format = (string)args[1];
                // The invariant ToString gives the general pattern, month/day/year followed by
                // 24-hour time with seconds, which the date functions below can parse again.
                return ParseDateTime(dateToParse, format).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Return invariant date in string from given localized datetime and format.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string ToInvariantDate(object[] args)
        {
            string dateToParse = (string)args[0];
            string result;
            DateTime parsedDate;

            if (args.Length == 2)
            {
                string format = (string)args[1];
                parsedDate = ParseDateTime(dateToParse, format);

                // ToShortDateString has no culture parameter and uses the thread culture, so the
                // culture is switched to invariant for the call. The saved culture is restored in
                // finally, so an exception cannot leave the thread on the invariant culture.
                CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                try
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    // The invariant short date pattern is MM/dd/yyyy.
                    result = parsedDate.ToShortDateString();
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                }
                return result;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Return invariant time in string from given localized datetime and format.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string ToInvariantTime(object[] args)
        {
            string dateToParse = (string)args[0];
            string result;
            DateTime parsedDate;

            if (args.Length == 2)
            {
                string format = (string)args[1];
                parsedDate = ParseDateTime(dateToParse, format);

                // The culture is swapped for the same reason as in ToInvariantDate; the invariant
                // short time pattern is HH:mm, so seconds are dropped.
                CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                try
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    result = parsedDate.ToShortTimeString();
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                }
                return result;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// DateTime.Parse which accepts hours more than 24 hours
        /// Only 'H' is accepted for 24 over hours format string
        /// </summary>
        /// <param name="dateToParse"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        private DateTime ParseDateTime(string dateToParse, string format)
        {
            try
            {
                // The exact parse runs first, and the fallback is used only when it throws
                // FormatException.
                return DateTime.ParseExact(dateToParse, format, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                // The check is case-sensitive, so a format that uses only 'h' rethrows. For
                // example, '25:30' with 'HH:mm' fails ParseExact because 25 is out of range, then
                // goes to the fallback.
                if (format.IndexOf("H") > -1)
                {
                    return ParseDateTimeMoreThan24HoursEnabled(dateToParse, format);
                }
                // Rethrowing with a bare throw keeps the original FormatException and its stack
                // trace.
                throw;
            }
        }
        /// <summary>
        /// Runs the framework's format-driven parser one format part at a time through
        /// Shared.Reflector, then assembles the DateTime itself so that hours of 24 or more can
        /// carry over into the next day.
        /// </summary>
        private DateTime ParseDateTimeMoreThan24HoursEnabled(string dateToParse, string format)
        {
            System.Globalization.DateTimeFormatInfo DTFormatInfo = System.Globalization.DateTimeFormatInfo.GetInstance(CultureInfo.InvariantCulture);

            object DateTimeResult = Shared.Reflector.Activate(s_TypeDateTimeResult);
            Shared.Reflector TypeDateTimeResult = new Shared.Reflector(DateTimeResult, s_TypeDateTimeResult);
            //Required for Parsing
            TypeDateTimeResult.InvokeMethod("Init");
            TypeDateTimeResult.SetReflectedValue("calendar", DTFormatInfo.Calendar);
            // Hour, Minute and Second start at -1 to mark them as unset; Second is later read back
            // and treated as 0 when it is still -1.
            TypeDateTimeResult.SetReflectedValue("Hour", -1);
            TypeDateTimeResult.SetReflectedValue("Minute", -1);
            TypeDateTimeResult.SetReflectedValue("Second", -1);

            object ParsingInfo = Shared.Reflector.Activate(s_TypeParsingInfo);
            Shared.Reflector TypeParsingInfo = new Shared.Reflector(ParsingInfo, s_TypeParsingInfo);
            //Required for Parsing
            TypeParsingInfo.InvokeMethod("Init");
            TypeParsingInfo.SetReflectedValue("calendar", DTFormatInfo.Calendar);
            // Both the format and the value are wrapped as __DTString with the invariant
            // DateTimeFormatInfo, so parsing follows the invariant culture just as ParseExact
            // does.
            TypeParsingInfo.SetReflectedValue("fAllowInnerWhite", true);

            object formatString = Shared.Reflector.Activate(s_Type__DTString, format, DTFormatInfo, false);
            Shared.Reflector TypeFormatString = new Shared.Reflector(formatString, s_Type__DTString);
            Shared.Reflector TypeDateTimeParse = new Shared.Reflector(s_TypeDateTimeParse);

            object valueString = Shared.Reflector.Activate(s_Type__DTString, dateToParse, DTFormatInfo, false);
            Shared.Reflector TypeValueString = new Shared.Reflector(valueString, s_Type__DTString);

            // GetNext advances the format to its next part, and the loop ends when the format has
            // no parts left.
            bool hasMorePartsInFormat = (bool)TypeFormatString.InvokeMethod("GetNext");
            //"ref __DTString valueString, ref __DTString formatString, ref ParsingInfo parseInfo, DateTimeFormatInfo dtfi, ref DateTimeResult result"
            object[] parameters = new object[] { valueString, formatString, ParsingInfo, DTFormatInfo, DateTimeResult };
            // The signature needs by-ref types for four parameters; otherwise the by-ref method
            // overload would not be found.
            Type[] types = new Type[] { s_Type__DTString.MakeByRefType(), s_Type__DTString.MakeByRefType(), s_TypeParsingInfo.MakeByRefType(), typeof(DateTimeFormatInfo), s_TypeDateTimeResult.MakeByRefType() };
            while (hasMorePartsInFormat) 
            {
                TypeValueString.InvokeMethod("SkipWhiteSpaces");
                // A failed part throws FormatException, so a value that does not follow the format
                // never produces a partial result.
                bool isSuccess = (bool)TypeDateTimeParse.InvokeMethod("ParseByFormat", parameters, types);
                if (isSuccess == false)
                {
                    throw new FormatException("Bad date time format.");
                }
                // By-ref results are written back into the parameters array, so the wrappers are
                // rebuilt from those entries before the next GetNext call uses the advanced
                // positions.
                TypeValueString = new Shared.Reflector(parameters[0], s_Type__DTString);
                TypeFormatString = new Shared.Reflector(parameters[1], s_Type__DTString);
                hasMorePartsInFormat = (bool)TypeFormatString.InvokeMethod("GetNext");
            }

            // The result and parsing info are read from the array for the same reason: they hold
            // the state left by the last ParseByFormat call.
            TypeDateTimeResult = new Shared.Reflector(parameters[4], s_TypeDateTimeResult);
            TypeParsingInfo = new Shared.Reflector(parameters[2], s_TypeParsingInfo);

            int Year = (int)TypeDateTimeResult.GetReflectedValue("Year");
            System.Globalization.Calendar calendar = (System.Globalization.Calendar)TypeParsingInfo.GetReflectedValue("calendar");
            if (Year < 100)
            {
                // Two-digit years are widened by the calendar's ToFourDigitYear.
                Year = calendar.ToFourDigitYear(Year);
                TypeDateTimeResult.SetReflectedValue("Year", Year);
            }
            // In 12-hour mode, a missing AM/PM mark counts as AM, and an hour above 12 is
            // rejected.
            bool isUseHour12 = (bool)TypeParsingInfo.GetReflectedValue("fUseHour12");
            if (isUseHour12)
            {
                int timeMark = (int)TypeParsingInfo.GetReflectedValue("timeMark");
                int hour = (int)TypeDateTimeResult.GetReflectedValue("Hour");
                if (timeMark == -1)
                {
                    timeMark = 0;
                }
                if (hour > 12)
                {
                    throw new FormatException("Bad time format.");
                }
                if (timeMark == 0)
                {
                    // In AM, 12 becomes hour 0; in PM, 12 is added, so 11 PM becomes hour 23.
                    if (hour == 12)
                    {
                        TypeDateTimeResult.SetReflectedValue("Hour", 0);
                    }
                }
                else
                {
                    hour += 12;
                    TypeDateTimeResult.SetReflectedValue("Hour", hour);
                }
            }

            Shared.Reflector reflectedCalendar = new Shared.Reflector(calendar);
            int year = (int)TypeDateTimeResult.GetReflectedValue("Year");
            int month = (int)TypeDateTimeResult.GetReflectedValue("Month");
            int day = (int)TypeDateTimeResult.GetReflectedValue("Day");
            int hour2 = (int)TypeDateTimeResult.GetReflectedValue("Hour");
            int minute = (int)TypeDateTimeResult.GetReflectedValue("Minute");
            int second = (int)TypeDateTimeResult.GetReflectedValue("Second");
            int millisecond = 1;
            // A format without seconds leaves Second at -1, which is changed to 0 here.
            if (second == -1)
            {
                second = 0;
            }
            bool isOn25th = false;
            // Only one day is carried. For example, hour 25 with minute 30 becomes 01:30, and one
            // day is added after the DateTime is built.
            if (hour2 >= 24)
            {
                hour2 -= 24;
                isOn25th = true;
            }
            DateTime possibleDateToBe = default(DateTime);
            // The modifier marks the ninth parameter (index 8) as by-ref, so the DateTime produced
            // by TryToDateTime lands in paraValues[8].
            System.Reflection.ParameterModifier[] paraModifiers = new System.Reflection.ParameterModifier[1];
            paraModifiers[0] = new System.Reflection.ParameterModifier(9);
            paraModifiers[0][8] = true;
            object[] paraValues = new object[] { year, month, day, hour2, minute, second, 0, millisecond, possibleDateToBe };
            bool isSuccessToDateTime = (bool)reflectedCalendar.InvokeMethod("TryToDateTime", paraValues, 
                new Type[] { typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(DateTime).MakeByRefType() }, 
                paraModifiers);

            // A combination the calendar rejects is reported as FormatException, the same
            // exception type ParseExact throws.
            if (isSuccessToDateTime == false)
            {
                throw new FormatException("Bad time format.");
            }
            possibleDateToBe = (DateTime)paraValues[8];
            if (isOn25th)
            {
                possibleDateToBe = possibleDateToBe.AddDays(1);
            }

            return possibleDateToBe;

        }

        /// <summary>
        /// Return current datetime in string.
        /// </summary>
        /// <returns></returns>
        private string DateTimeNow(object[] args)
        {
            // The local time is converted to UTC before formatting, so the string does not depend
            // on the server's time zone; the args array is ignored.
            DateTime now = System.DateTime.Now;
            return now.ToUniversalTime().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Return datetime in string which has days added from given datetime.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string DateTimeAddDays(object[] args)
        {
            string dateToAdd = (string)args[0];
            // Fractional days are kept, so 1.5 adds 36 hours. The result is an invariant string,
            // so it can be passed to the other date functions.
            double days = (double)args[1];
            DateTime date = System.DateTime.Parse(dateToAdd, CultureInfo.InvariantCulture);

            return date.AddDays(days).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Return string represented Date Time in total days.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private const long DT_1900_TICKS = 599266080000000000;
        /// <summary>
        /// Subtracts DT_1900_TICKS from the parsed date's ticks and returns the difference as
        /// TotalDays, which includes the time of day as a fraction; for example, noon adds 0.5.
        /// Dates earlier than the constant give a negative result.
        /// </summary>
        private double DateTimeDaysSince1900(object[] args)
        {
            string dateToAdd = (string)args[0];
            DateTime date = System.DateTime.Parse(dateToAdd, CultureInfo.InvariantCulture);
            TimeSpan dateToAdd1Day = new TimeSpan(date.Ticks - DT_1900_TICKS);
            return dateToAdd1Day.TotalDays;
        }

        /// <summary>
        /// Return string represented Date Time string.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private string DateTimeFormatString(object[] args)
        {
            string dateToFormed = (string)args[0];
            string formatToApply = (string)args[1];
            DateTime date = System.DateTime.Parse(dateToFormed, CultureInfo.InvariantCulture);

            // ToString with only a format string uses the thread culture, unlike the
            // invariant-culture parse just before it.
            return date.ToString(formatToApply);
        }

        private string HtmlEncode(object[] args)
        {
            string checkString = (string)args[0];
            return HttpUtility.HtmlEncode(checkString);
        }

        private string HtmlDecode(object[] args)
        {
            string checkString = (string)args[0];
            return HttpUtility.HtmlDecode(checkString);
        }

        private string UrlEncode(object[] args)
        {
            string checkString = (string)args[0];
            // HttpUtility.UrlEncode writes a space as '+', which is changed to '%20', so 'a b'
            // becomes 'a%20b'. A literal '+' in the input is already encoded as '%2b' and is left
            // alone.
            return HttpUtility.UrlEncode(checkString).Replace("+", "%20");
        }

        private string Base64Encode(object[] args)
        {
            string checkString = (string)args[0];
            // ASCII encoding turns every non-ASCII character into '?' before Base64, so only ASCII
            // text round-trips; for example, 'abc' gives 'YWJj'.
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(checkString));
        }

        private string UrlDecode(object[] args)
        {
            string checkString = (string)args[0];
            return HttpUtility.UrlDecode(checkString);
        }

        private string Left(object[] args)
        {
            string checkString = (string)args[0];
            // The Number argument arrives as a boxed double; it is unboxed and then truncated, so
            // 3.7 becomes 3. A count larger than the string length makes Substring throw
            // ArgumentOutOfRangeException.
            int counter = (int)(double)args[1];

            // This returns counter characters, so left("abcde", 3) gives "abc"; a count of 0
            // gives an empty string.
            return checkString.Substring(0, counter);
        }

        private string Right(object[] args)
        {
            string checkString = (string)args[0];
            // As in Left, the count is truncated. A count larger than the length gives a negative
            // start index, and Substring throws ArgumentOutOfRangeException.
            int counter = (int)(double)args[1];

            // This keeps the last counter characters, so right("abcde", 2) gives "de".
            return checkString.Substring(checkString.Length - counter);
        }
    }
}
