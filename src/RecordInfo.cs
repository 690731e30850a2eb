using System;

namespace FaceServerManager
{
    /// <summary>
    /// One access record from a terminal, written to RecordLog. RecordTime is text in
    /// "yyyy-MM-dd HH:mm:ss" form.
    /// </summary>
    class RecordInfo
    {
        /// <summary>
        /// 记录号
        /// </summary>
        private long recordid;

        public long RecordID
        {
            get { return recordid; }
            set { recordid = value; }
        }

        /// <summary>
        /// 设备序号
        /// </summary>
        private int devid;

        public int DevID
        {
            get { return devid; }
            set { devid = value; }
        }

        /// <summary>
        /// 人员编号
        /// </summary>
        private int userid;

        public int UserID
        {
            get { return userid; }
            set { userid = value; }
        }

        /// <summary>
        /// 记录索引
        /// </summary>
        private long recordindex;

        public long RecordIndex
        {
            get { return recordindex; }
            set { recordindex = value; }
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        private String recordtime;

        public String RecordTime
        {
            get { return recordtime; }
            set { recordtime = value; }
        }

        /// <summary>
        /// 图片大小
        /// </summary>
        private long picsize;

        public long PicSize
        {
            get { return picsize; }
            set { picsize = value; }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        private String picpath;

        public String PicPath
        {
            get { return picpath; }
            set { picpath = value; }
        }

        /// <summary>
        /// 体温
        /// </summary>
        private float temperature;

        public float Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }

        /// <summary>
        /// 体温异常状态
        /// </summary>
        private int temperature_state;

        public int Temperature_state
        {
            get { return temperature_state; }
            set { temperature_state = value; }
        }
    }
}
