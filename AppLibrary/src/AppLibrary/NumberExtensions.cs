using System;

namespace AppLibrary
{
    public static class NumberExtensions
    {
        /// <summary>
        /// value must not be null. A comma becomes a dot, so "1,5" reads as 1.5. The dot is read as a
        /// decimal point first, so "1,234" becomes "1.234" and reads as 1.234.
        /// </summary>
        public static double GetDouble(this string value, double defaultValue)
        {
            var result = value.Replace(",", ".");
            //Try parsing in invariant culture
            if (!double.TryParse(result, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var resultValue) &&
                //Then try in US english
                !double.TryParse(result, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out resultValue) &&
                //Then in the current culture
                !double.TryParse(result, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out resultValue))
            {
                resultValue = defaultValue;
            }

            return resultValue;
        }

        public static double ToRadians(this int degrees)
        {
            // For example, 90 gives PI/2, about 1.5708.
            return degrees * Math.PI / (double)180;
        }

        /// <summary>
        /// o must not be null, since GetType would throw. Char and Boolean count as non-numeric.
        /// </summary>
        public static bool IsNumericType(this object o)
        {
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                default:
                    return false;
            }
        }
    }
}
