/*
 * Plain data: two times of day, a minute count and ten switches, each publicly settable; every
 * switch starts false.
 */
namespace wangka.Models
{
    /// <summary>
    /// The Tasker's rules and times, saved under "taskerSetting"; the defaults are the designer's.
    /// </summary>
    public class TaskerSetting
    {
        /// <summary>
        /// The defaults give a span from 8:30 to 18:30, and nothing here checks that the start
        /// comes before the end.
        /// </summary>
        public TimeSpan _startTime { get; set; } = new TimeSpan(8, 30, 0);
        public TimeSpan _endTime { get; set; } = new TimeSpan(18, 30, 0);
        /// <summary>
        /// 15 by default, with no bound.
        /// </summary>
        public int idealMinute { get; set; } = 15;
        public bool innerBreakOnElapsed { get; set; }
        public bool innerBreakOffDuty { get; set; }
        public bool innerBreakOffDutyAndElapsed { get; set; }
        public bool outerBreakOnElapsed { get; set; }
        public bool outerBreakOffDuty { get; set; }
        public bool outerBreakOffDutyAndElapsed { get; set; }
        public bool innerConnectKeepConnect { get; set; }
        public bool innerConnectOnDuty { get; set; }
        public bool outerConnectKeepConnect { get; set; }
        public bool outerConnectOnDuty { get; set; }
    }
}
