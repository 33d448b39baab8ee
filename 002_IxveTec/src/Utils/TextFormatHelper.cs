/*
 * String helpers: path normalization used for cache keys, byte counts as text with a unit from
 * BYTES_UNITS, diary dates, and JavaScript call arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace IxveTec.Utils
{
    public static class TextFormatHelper
    {
        public enum DateFormat
        {
            diary
        }

        private static readonly string[] BYTES_UNITS = { "Б", "КБ", "МБ", "ГБ", "ТБ" };

        /// <summary>
        /// Приводит путь к одному виду: прямые слэши, без сегментов "." и "..".
        /// </summary>
        public static string NormalizePathString(string path)
        {
            if (path == null) return null;

            var parts = new List<string>();
            foreach (var part in path.Replace('\\', '/').Split('/'))
            {
                if (part == ".") continue;
                // ".." drops the previous segment unless there is none or it is itself "..", so
                // leading ".." segments stay. Example: "a/b/../c" gives "a/c", and "../x" stays
                // "../x". Empty segments are kept, so a leading slash survives.
                if (part == ".." && parts.Count > 0 && parts[parts.Count - 1] != "..")
                {
                    parts.RemoveAt(parts.Count - 1);
                    continue;
                }
                parts.Add(part);
            }
            return string.Join("/", parts);
        }

        public static string FormatBytesLength(this long length)
        {
            double value = length;
            int unit = 0;
            // Divides by 1024 until the value is below 1024 or the last unit is reached. Example:
            // 1536 gives 1.5 with the second unit, and 500 stays 500 with the first. The text has
            // up to two decimals in the current culture.
            while (value >= 1024 && unit < BYTES_UNITS.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return $"{value:0.##} {BYTES_UNITS[unit]}";
        }

        public static string FormatDateString(DateTime date, DateFormat format)
        {
            switch (format)
            {
                case DateFormat.diary:
                // Every format, including values outside the enum, uses the day.month.year
                // hour:minute pattern.
                default:
                    return date.ToString("dd.MM.yyyy HH:mm");
            }
        }

        /// <summary>
        /// Параметры вызова функции JavaScript: каждый записан литералом JSON, через запятую.
        /// </summary>
        public static string FormatJsFunctionParams(object[] args)
        {
            // Example: { "a", 1, null } gives "a",1,null. A null array gives an empty string.
            return string.Join(",", (args ?? new object[0]).Select(x => JsonConvert.SerializeObject(x)));
        }
    }
}
