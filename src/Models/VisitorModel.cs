/*
 * Holds visitor statistics: an id, the number online, a timestamp, and counts for all time, today,
 * yesterday, this and last week, and this and last month.
 */
using System;
using System.Web;

namespace MireTec.Models
{
    public class VisitorModel
    {
        public int Id { get; set; }
        public int Online { get; set; }
        public DateTime Time { get; set; }
        public int Total { get; set; }
        public int Today { get; set; }
        public int Yesterday { get; set; }
        public int Thisweek { get; set; }
        public int Lastweek { get; set; }
        public int Thismonth { get; set; }
        public int Lastmonth { get; set; }
    }
}
