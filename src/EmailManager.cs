using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Mail;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// Builds one message in the constructor. AddAttachments then adds files and Send delivers it
    /// synchronously. Failures are written to the console and thrown on to the caller.
    /// </summary>
    class EmailManager
    {
        //邮件内容
        private MailMessage mMailMessage;
        //邮件服务器
        private SmtpClient mSmtpClient;

        //邮件SMTP服务邮箱端口，一般是25
        private int mSenderPort;
        //邮件SMTP服务域名
        private string mSenderServerHost;
        //邮件SMTP服务密码
        private string mSenderPassword;
        //邮件SMTP服务地址
        private string mSenderUsername;
        //邮件服务器SSL验证
        private bool mEnableSsl;
        //邮件服务器密码验证
        private bool mEnablePwdAuthentication;

        /// <summary>
        /// Sends a fixed test message through an SMTP server on localhost.
        /// </summary>
        public void SendMailLocalhost()
        {
            //可以同时发送给多个人，甚至可以加抄送
            List<string> mReceivers = new List<string>();
            mReceivers.Add("autotest@mail.example"); //接收人

            List<string> ccReceivers = new List<string>();
            ccReceivers.Add("autotest@mail.example"); //抄送人
            MailMessage message = new MailMessage();
            foreach (String receiver in mReceivers)
            {
                message.To.Add(receiver);
            }
            foreach (String receiver in ccReceivers)//当前抄送人
            {
                message.CC.Add(receiver);
            }
            string mSender = "autotest@mail.example"; //发送人地址
            message.From = new MailAddress(mSender, "AutoEmail", System.Text.Encoding.UTF8);//这个是收件箱显示的发件人地址
            message.Subject = "这是测试邮件"; //邮件主题
            message.SubjectEncoding = System.Text.Encoding.UTF8; // 主题编码格式
            message.Body = "邮件内容"; //邮件内容
            message.BodyEncoding = System.Text.Encoding.UTF8; //邮件编码格式
            message.IsBodyHtml = false; //设置true，表示内容是否以html格式发送
            message.Priority = MailPriority.High; //邮件优先级

            SmtpClient client = new SmtpClient();
            client.Host = "localhost";
            try
            {
                // Send blocks until the server accepts or rejects the message, so a failed
                // send reaches the catch instead of the success box.
                client.Send(message);
                MessageBox.Show("发送成功");
            }
            catch (SmtpException ex)
            {
                MessageBox.Show(ex.Message, "发送邮件出错");
            }
            finally
            {
                client.Dispose();
                message.Dispose();
            }
        }

        /// <summary>
        /// 构造邮件资料
        /// </summary>
        /// <param name="toMail">邮件收件人地址</param>
        /// <param name="emailBody">邮件主体内容</param>
        public EmailManager(
            string server, string toMail, string fromMail, string subject, string emailBody,
            string username, string password, string port, bool sslEnable, bool pwdCheckEnable)
        {
            // Any failure, such as a bad address or a non-numeric port, is thrown on to the caller.
            try
            {
                mMailMessage = new MailMessage();

                mMailMessage.To.Add(toMail); //添加收件人
                mMailMessage.From = new MailAddress(fromMail); //由那个邮箱发送

                mMailMessage.Subject = subject;
                mMailMessage.Body = emailBody;
                mMailMessage.IsBodyHtml = true; //设置为HTML格式

                mMailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                mMailMessage.Priority = MailPriority.Normal; // 优先级

                mSenderServerHost = server;
                mSenderUsername = username;
                mSenderPassword = password;
                // port must be a numeric string. A null string gives 0.
                mSenderPort = Convert.ToInt32(port);
                mEnableSsl = sslEnable;
                mEnablePwdAuthentication = pwdCheckEnable;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="attachmentsPath">附件的路径集合，以分号分隔</param>
        public void AddAttachments(string attachmentsPath)
        {
            try
            {
                // Paths are separated by semicolons. Empty entries, such as one from a trailing
                // ';', are skipped.
                string[] path = attachmentsPath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                Attachment data;
                System.Net.Mime.ContentDisposition disposition;
                // The loop stops at the first path that fails, such as a missing file, and the
                // failure is thrown on to the caller. Attachments added before it stay on the message.
                for (int i = 0; i < path.Length; i++)
                {
                    data = new Attachment(path[i], System.Net.Mime.MediaTypeNames.Application.Octet); //创建附件
                    disposition = data.ContentDisposition;
                    disposition.CreationDate = System.IO.File.GetCreationTime(path[i]); //获取文档创建时间
                    disposition.ModificationDate = System.IO.File.GetLastWriteTime(path[i]); //获取文档修改时间
                    disposition.ReadDate = System.IO.File.GetLastAccessTime(path[i]); //获取文档读取时间
                    mMailMessage.Attachments.Add(data); //添加到附件中
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        public void Send()
        {
            try
            {
                if (mMailMessage != null)
                {
                    mSmtpClient = new SmtpClient();
                    mSmtpClient.Host = mSenderServerHost;  //指定SMTP服务器
                    mSmtpClient.Port = mSenderPort;    //指定SMTP服务器的邮件端口，一般时默认的25
                    // Credentials are always set below, so authentication depends on the two
                    // branches that follow.
                    mSmtpClient.UseDefaultCredentials = false;    //若你的SMTP服务器不要身份认证，则使用false , 默认为 true
                    mSmtpClient.EnableSsl = mEnableSsl;    //SMTP服务器是否启用SSL加密
                    if (mEnablePwdAuthentication)
                    {

                        System.Net.NetworkCredential credential = new System.Net.NetworkCredential(mSenderUsername, mSenderPassword);
                        // With password checking on, the credential is tied to the NTLM scheme for
                        // this host and port. Otherwise a plain credential is used, even when the
                        // username is empty.
                        mSmtpClient.Credentials = credential.GetCredential(mSmtpClient.Host, mSmtpClient.Port, "NTLM");
                    
                    }
                    else
                    {

                        mSmtpClient.Credentials = new System.Net.NetworkCredential(mSenderUsername, mSenderPassword);
                    }

                    mSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;    //通过网络发送到Smtp服务器
                    // This blocks until the server accepts or rejects the message. Errors are
                    // written to the console and thrown on to the caller.
                    mSmtpClient.Send(mMailMessage);        //发送邮件
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
            finally
            {
                // The message and its attachment files are released once the send is over.
                if (mSmtpClient != null) mSmtpClient.Dispose();
                if (mMailMessage != null) mMailMessage.Dispose();
            }
        }
    }
}
