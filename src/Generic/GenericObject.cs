using System;

namespace Dorvitec.Generic
{
    /// <summary>
    /// The client's network state and value conversions for data read from tables.
    /// </summary>
    public class GenericObject
    {
        private static bool _IsOffline = false;
        /// <summary>
        /// True while the network is lost; the host sets it.
        /// </summary>
        public static bool IsOffline
        {
            get
            {
                return _IsOffline;
            }
            set
            {
                _IsOffline = value;
            }
        }

        /// <summary>
        /// The value as text, "" for null or DBNull.
        /// </summary>
        public static String ConvertToString(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            return value.ToString();
        }

        /// <summary>
        /// True for "1", "true" in any case, or a true bool.
        /// </summary>
        public static bool ConvertToBoolean(object value)
        {
            String text = ConvertToString(value);
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The value as a number, 0 for null, empty or not a number.
        /// </summary>
        public static int ConvertToInt(object value)
        {
            int result;
            int.TryParse(ConvertToString(value), out result);
            return result;
        }
    }
}
