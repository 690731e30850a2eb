/*
 * Holds one command record addressed to a device: its own and command sequence numbers, the target
 * device and user, the command type, its state and error text, the command content, and the
 * device's picture folder. Each property only reads or writes its private field, with no checks or
 * conversion.
 */
using System;

namespace FaceServerManager
{
    public  class CommandListInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        private Int64 id;

        public Int64 ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 命令序号
        /// </summary>
        private Int64 comid;

        /// <summary>
        /// Int64 like ID, whereas DevID and UserID are int, the same width as DeviceInfo.ID and the
        /// user IDs that UserOper reads and writes.
        /// </summary>
        public Int64 ComID
        {
            get { return comid; }
            set { comid = value; }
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
        /// 用户序号
        /// </summary>
        private int userid;

        public int UserID
        {
            get { return userid; }
            set { userid = value; }
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        private String comtype;

        public String ComType
        {
            get { return comtype; }
            set { comtype = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private String state;

        /// <summary>
        /// State and ComType are free text here; this class enforces no set of allowed values, and
        /// null is kept as given.
        /// </summary>
        public String State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        private String errmsg;

        public String ErrMsg
        {
            get { return errmsg; }
            set { errmsg = value; }
        }

        /// <summary>
        /// 命令内容
        /// </summary>
        private String commandcontent;

        public String CommandContent
        {
            get { return commandcontent; }
            set { commandcontent = value; }
        }

        /// <summary>
        /// 设备的图片目录
        /// </summary>
        private String photopath;

        public String PhotoPath
        {
            get { return photopath; }
            set { photopath = value; }
        }

    }
}
