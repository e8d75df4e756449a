using System;
using System.Collections.Generic;
using System.Linq;

namespace AppLibrary
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for an empty string. Only ASCII 0–9 count as digits, so a sign or a decimal point
        /// returns false. A null string throws.
        /// </summary>
        public static bool IsDigitsOnly(this string str)
        {
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Parses any valid String into its Integer value. If parse failes: '0' is returned.
        /// </summary>
        /// <param name="parsableString">The value to parse.</param>
        /// <returns>The String parsed into an Integer.</returns>
        public static int ToInt(this string parsableString)
        {
            int result;
            int.TryParse(parsableString, out result);
            return result;
        }

        /// <summary>
        /// Parses any valid String into its Boolean value. If parse fails: 'false' is returned. 
        /// </summary>
        /// <param name="parsableString">The value to parse.</param>
        /// <returns>The String parsed into a Boolean.</returns>
        public static bool ToBool(this string parsableString)
        {
            bool result;
            bool.TryParse(parsableString, out result);
            return result;
        }

        /// <summary>
        /// Parses a String into its DateTime value. If parse fails: '0001-01-01 00:00:00' is returned. 
        /// </summary>
        /// <param name="parsableString">The value to parse.</param>
        /// <returns>The String parsed into a DateTime.</returns>
        public static DateTime ToDatetime(this string parsableString)
        {
            DateTime result;
            DateTime.TryParse(parsableString, out result);
            return result;
        }

        /// <summary>
        /// Parses a String into its Nullable DateTime value. If parse fails: 'null' is returned. 
        /// </summary>
        /// <param name="parsableString">The value to parse.</param>
        /// <returns>The String parsed into a nullable DateTime.</returns>
        public static DateTime? ToNullableDatetime(this string parsableString)
        {
            DateTime result;
            if (DateTime.TryParse(parsableString, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Splits a String into an array of substrings based on the specific delimiter.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="delimiter"></param>
        /// <param name="options"></param>
        /// <returns>An array whose elements contain the substrings in this instance that are delimited by the delimiter parameter.</returns>
        public static string[] Split(this String str, char delimiter, StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries)
        {
            return str.Split(new[] { delimiter }, options);
        }

        /// <summary>
        /// Splits a String into an array of substrings based on the specific delimiter.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="delimiter"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static string[] Split(this String str, string delimiter, StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries)
        {
            return str.Split(new[] { delimiter }, options);
        }

        /// <summary>
        /// Splits with StringSplitOptions.None, so "1,,2" throws on the empty part. Only null,
        /// empty or blank input gives an empty sequence. The result is lazy, so the error appears
        /// when it is enumerated, not when this is called.
        /// </summary>
        public static IEnumerable<int> ToIntEnumerable(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return new int[0];
            }
            // The call resolves to the string-delimiter Split overload above, with its default
            // overridden.
            return value.Split(",", StringSplitOptions.None).Select(int.Parse);
        }
    }
}
