/*
 * Returns the bounds of the current local Monday-to-Sunday week: Monday 00:00 and Sunday 23:59.
 */
using System;


namespace IxveTec.Utils
{
    public class DateTimeHelper
    {
        public static DateTime GetBeginingOfWeek()
        {
            // Sunday maps to 7, so Wednesday (3) gives -2 days back to Monday and 4 days on to
            // Sunday.
            var dayOfWeek = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek;
            var daysToMonday = (-dayOfWeek) + 1;
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddDays(daysToMonday);
        }
        public static DateTime GetEndOfWeek()
        {
            var dayOfWeek = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek;
            var daysToSunday = 7 - dayOfWeek;
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 0).AddDays(daysToSunday);
        }
    }
}
