/*
 * Holds one device's settings and status as a plain record: identity (ID, name, serial number),
 * connection state and times, resend count, transfer interval, picture upload flag, encryption
 * key, recognition type, offline action, administrator password, voice and lighting settings,
 * attendance interval and update interval. Every property passes straight to its private field, so
 * values are stored exactly as assigned, with no range, format or null checks. The int ID is the
 * same width as the DevID used in CommandListInfo and in UserOper's send-state methods.
 */
using System;

namespace FaceServerManager
{
    public  class DeviceInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 设备名
        /// </summary>
        private String devname;

        public String DevName
        {
            get { return devname; }
            set { devname = value; }
        }


        /// <summary>
        /// 序列号
        /// </summary>
        private String sn;

        /// <summary>
        /// Kept exactly as given, with no trimming or format check, so comparisons against it match
        /// only the same text.
        /// </summary>
        public String SN
        {
            get { return sn; }
            set { sn = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private String state;

        public String State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// first connect time
        /// </summary>
        private String firstconntime;

        /// <summary>
        /// Both connection times are strings, not DateTime, so this class does no parsing and an
        /// unparseable or empty value is accepted.
        /// </summary>
        public String FirstConnTime
        {
            get { return firstconntime; }
            set { firstconntime = value; }
        }

        /// <summary>
        /// lastconntime
        /// </summary>
        private String lastconntime;

        public String LastConnTime
        {
            get { return lastconntime; }
            set { lastconntime = value; }
        }

        /// <summary>
        /// isOnline
        /// </summary>
        private String isonline;

        /// <summary>
        /// Online status is text rather than bool; any value, including null, can be stored.
        /// </summary>
        public String IsOnline
        {
            get { return isonline; }
            set { isonline = value; }
        }

        /// <summary>
        /// 重复发送的次数
        /// </summary>
        private int commandcount;

        /// <summary>
        /// Int counters and settings start at 0 on a new object until set; nothing here keeps them
        /// non-negative.
        /// </summary>
        public int CommandCount
        {
            get { return commandcount; }
            set { commandcount = value; }
        }

        /// <summary>
        /// 与设备通信间隔/S
        /// </summary>
        private int transinterval;

        public int TransInterval
        {
            get { return transinterval; }
            set { transinterval = value; }
        }

        /// <summary>
        /// 考勤成功时是否上传图片文件
        /// </summary>
        private int uploadattpic;

        /// <summary>
        /// An int flag rather than bool, so values other than 0 and 1 are not rejected here.
        /// </summary>
        public int UploadAttPic
        {
            get { return uploadattpic; }
            set { uploadattpic = value; }
        }

        /// <summary>
        /// EncryptKey
        /// </summary>
        private String encryptkey;

        /// <summary>
        /// JalraroBackDataModel carries an encryptKey taken from decrypted device data for use in
        /// later requests; this field holds the per-device value.
        /// </summary>
        public String EncryptKey
        {
            get { return encryptkey; }
            set { encryptkey = value; }
        }


        /// <summary>
        /// 识别类型VerifyType
        /// </summary>
        private String verifytype;

        public String VerifyType
        {
            get { return verifytype; }
            set { verifytype = value; }
        }

        /// <summary>
        /// 设备离线后的操作OfflineAction
        /// </summary>
        private String offlineaction;

        public String OfflineAction
        {
            get { return offlineaction; }
            set { offlineaction = value; }
        }


        /// <summary>
        /// AdministratorPsw
        /// </summary>
        private String administratorpsw;

        /// <summary>
        /// Held as a plain string in memory; this class neither hashes nor masks it.
        /// </summary>
        public String AdministratorPsw
        {
            get { return administratorpsw; }
            set { administratorpsw = value; }
        }

        /// <summary>
        /// 语音设置VoiceConfig
        /// </summary>
        private String voiceconfig;

        public String VoiceConfig
        {
            get { return voiceconfig; }
            set { voiceconfig = value; }
        }

        /// <summary>
        /// LightingConfig
        /// </summary>
        private String lightingconfig;

        public String LightingConfig
        {
            get { return lightingconfig; }
            set { lightingconfig = value; }
        }



        /// <summary>
        /// 考勤间隔
        /// </summary>
        private int attendancetime;

        public int AttendanceTime
        {
            get { return attendancetime; }
            set { attendancetime = value; }
        }

        /// <summary>
        /// 自动更新的间隔
        /// </summary>
        private int autoupdatetime;

        /// <summary>
        /// Like AttendanceTime, an int with no unit or range set in this class.
        /// </summary>
        public int AutoUpdateTime
        {
            get { return autoupdatetime; }
            set { autoupdatetime = value; }
        }

    }
}
