/*
 * Holds a device reply split into its serial number, device time and body, plus an encryptKey
 * string. Properties use lowercase names matching their fields, and all values are strings stored
 * without checks.
 */
using System;

namespace FaceServerManager
{
    class JalraroBackDataModel
    {
        /// <summary>
        /// 序列号
        /// </summary>
        private String _sn;

        public String sn
        {
            get { return _sn; }
            set { _sn = value; }
        }
        /// <summary>
        /// 设备时间
        /// </summary>
        private String _time;

        public String time
        {
            get { return _time; }
            set { _time = value; }
        }


        /// <summary>
        /// 设备返回的主体
        /// </summary>
        private String _body;

        public String body
        {
            get { return _body; }
            set { _body = value; }
        }


        /// <summary>
        /// 解密后的数据中的encryptKey值，该字段在向设备发起请求时使用
        /// </summary>
        private String _encryptKey;

        public String encryptKey
        {
            get { return _encryptKey; }
            set { _encryptKey = value; }
        }
    }
}
