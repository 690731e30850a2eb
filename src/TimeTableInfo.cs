using System;

namespace FaceServerManager
{
    /// <summary>
    /// The morning and afternoon work periods of the attendance report, kept as time-of-day text.
    /// </summary>
    class TimeTableInfo
    {
        /// <summary>
        /// 上午开始时间
        /// </summary>
        private String amstarttime;

        public String AMStartTime
        {
            get { return amstarttime; }
            set { amstarttime = value; }
        }

        /// <summary>
        /// 上午结束时间
        /// </summary>
        private String amendtime;

        public String AMEndTime
        {
            get { return amendtime; }
            set { amendtime = value; }
        }

        /// <summary>
        /// 下午开始时间
        /// </summary>
        private String pmstarttime;

        public String PMStartTime
        {
            get { return pmstarttime; }
            set { pmstarttime = value; }
        }

        /// <summary>
        /// 下午结束时间
        /// </summary>
        private String pmendtime;

        public String PMEndTime
        {
            get { return pmendtime; }
            set { pmendtime = value; }
        }
    }
}
