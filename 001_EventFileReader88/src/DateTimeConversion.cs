using System;

namespace Event_File_Reader_8_8
{
    static class DateTimeConversion
    {
        private const int FatStartYear = 1980;

        /// <summary>
        /// Converts the time retrieved into an hours, minutes, seconds, and milliseconds format.
        /// </summary>
        /// <param name="timestamp">Time parsed by each event, in ms and by a factor of 16. This is divided by 16 before it is converted to an hours, minutes, seconds value. </param>
        /// <param name="includeMs">Takes into account if we want the time represented in ms or not.</param>
        /// <returns>A string containing time in the format Hours:Minutes:Seconds:Milliseconds, except when ms are not included.</returns>
        internal static string ConvertTime(uint timestamp, bool includeMs)
        {
            // The timestamp counts sixteenths of a millisecond. Example: 58,000,000 / 16 =
            // 3,625,000 ms = 3625 s, which gives "01:00:25", or "01:00:25:000" with milliseconds.
            uint timetimestampdiv16 = timestamp / 16;
            string time;
            uint temptime1 = timetimestampdiv16 / 1000;
            uint temptime2 = temptime1 / 60;
            uint temptime3 = temptime2 / 60;
            uint temptime4 = timetimestampdiv16 % 1000;
            uint seconds = temptime1 % 60;
            uint minutes = temptime2 % 60;
            // Hours are not wrapped at 24, so a long run shows "25" or more. The padding only sets
            // a two-digit minimum.
            uint hours = temptime3;
            string milliseconds = Convert.ToString(temptime4);
            milliseconds = milliseconds.PadLeft(3, '0');
            string seconds1 = Convert.ToString(seconds);
            seconds1 = seconds1.PadLeft(2, '0');
            string minutes1 = Convert.ToString(minutes);
            minutes1 = minutes1.PadLeft(2, '0');
            string hours1 = Convert.ToString(hours);
            hours1 = hours1.PadLeft(2, '0');
            time = hours1 + ":" + minutes1 + ":" + seconds1;
            if (!(includeMs == false)) time += ":" + milliseconds;

            return time;
        }
        /// <summary>
        /// Converts the date retrieved into a string format.
        /// </summary>
        /// <param name="fatDate">An integer representing date using the FAT format.</param>
        /// <returns>A string containing date in the format Day/Month/Year.</returns>
        internal static string ConvertDate(uint fatDate)
        {
            // FAT date bits: 15-9 are years since 1980, 8-5 the month, 4-0 the day. Example: 21103
            // = (41 << 9) | (3 << 5) | 15, which gives "15/03/2021".
            string year = Convert.ToString((fatDate >> 9) + FatStartYear);
            // Shifting left by 23 drops everything above bit 8, and shifting right by 28 then
            // leaves the four month bits.
            string month = Convert.ToString((fatDate << 23) >> 28);
            string day = Convert.ToString((fatDate << 27) >> 27);
            day = day.PadLeft(2, '0');
            month = month.PadLeft(2, '0');
            return day + "/" + month + "/" + year;
        }
    }
}
