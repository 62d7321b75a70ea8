using System;
using System.Globalization;

namespace PELRORIO {
    public class ourConverter {

        private static string[] months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>
        /// Reads the dates GetFileList builds, "yyyy-MM-dd" or "yyyy-MM-dd HH:mm".
        /// </summary>
        public static DateTime StringToDateTime(string str) {
            return DateTime.ParseExact(str, new string[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>
        /// "Jan" gives 1 and "Dec" gives 12.
        /// </summary>
        public static int MonthStringToInt(string month) {
            return Array.IndexOf(months, month) + 1;
        }
    }
}
