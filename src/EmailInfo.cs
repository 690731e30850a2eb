/*
 * Carries the settings needed to reach a mail server (address, port, user name, password) together
 * with one message's recipient, subject and body, each as a private field behind a pass-through
 * property. The class has no access modifier, so it is internal and visible only inside this
 * assembly.
 */
using System;

namespace FaceServerManager
{
    /// <summary>
    /// Mail server settings and the message to send.
    /// </summary>
    class EmailInfo
    {
        private Int32 id;

        public Int32 ID
        {
            get { return id; }
            set { id = value; }
        }


        /// <summary>
        /// 邮件服务器
        /// </summary>
        private string mailserver;

        public string MailServer
        {
            get { return mailserver; }
            set { mailserver = value; }
        }

        /// <summary>
        /// 端口
        /// </summary>
        private string mailport;

        /// <summary>
        /// The port is a string, so any conversion to a number and any range check fall to whoever
        /// uses the value.
        /// </summary>
        public string MailPort
        {
            get { return mailport; }
            set { mailport = value; }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        private string username;

        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// 密码
        /// </summary>
        private string password;

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// 收件人邮箱
        /// </summary>
        private string tomailaddress;

        /// <summary>
        /// One string holds the recipient address; nothing here splits or checks it.
        /// </summary>
        public string ToMailAddress
        {
            get { return tomailaddress; }
            set { tomailaddress = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        private string mailsubject;

        public string MailSubject
        {
            get { return mailsubject; }
            set { mailsubject = value; }
        }

        /// <summary>
        /// 正文
        /// </summary>
        private string mailbody;

        public string MailBody
        {
            get { return mailbody; }
            set { mailbody = value; }
        }
    }
}
