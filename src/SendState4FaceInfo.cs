using System;

namespace FaceServerManager
{
    /// <summary>
    /// Delivery state of one user's face on one terminal (SendState4Face table). Flags are text;
    /// an empty flag is left unchanged by UserOper.UpdateStateinfo.
    /// </summary>
    public class SendState4FaceInfo
    {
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
        /// 是否已下发
        /// </summary>
        private String issend;

        public String IsSend
        {
            get { return issend; }
            set { issend = value; }
        }

        /// <summary>
        /// 下发说明
        /// </summary>
        private String sendcom;

        public String SendCom
        {
            get { return sendcom; }
            set { sendcom = value; }
        }

        /// <summary>
        /// 是否已禁用
        /// </summary>
        private String isban;

        public String IsBan
        {
            get { return isban; }
            set { isban = value; }
        }

        /// <summary>
        /// 禁用说明
        /// </summary>
        private String bancom;

        public String BanCom
        {
            get { return bancom; }
            set { bancom = value; }
        }

        /// <summary>
        /// 是否已删除
        /// </summary>
        private String isdelete;

        public String IsDelete
        {
            get { return isdelete; }
            set { isdelete = value; }
        }

        /// <summary>
        /// 删除说明
        /// </summary>
        private String deletecom;

        public String DeleteCom
        {
            get { return deletecom; }
            set { deletecom = value; }
        }
    }
}
