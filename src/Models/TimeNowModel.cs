/*
 * A plain property bag for the current date: day name and day text, today's DateTime, and integer
 * first and last days of this week and this month.
 */
using System;
using System.Web;

namespace MireTec.Models
{
    public class TimeNowModel
    {
        public string DayOfWeek { get; set; }
        public string Day { get; set; }
        public DateTime Today { get; set; }
        public int FirstDaythisWeek { get; set; }
        public int LastDaythisWeek { get; set; }
        public int FirstDaythisMonth { get; set; }
        public int LastDaythisMonth { get; set; }
    }
}
