/*
 * Sets GlobalHelper.Language, which ChangeMessage reads on every call, choosing between the
 * argument, a saved Language file and the default setting.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 设置提示信息（GlobalHelper.ChangeMessage）使用的语言
    /// </summary>
    public class LanguageHelper
    {
        /// <summary>
        /// 加载语言；为空时取保存的选择（程序目录下的 Language 文件，没有则取设置）
        /// </summary>
        /// <param name="lang">zh-CN / en-US / ja-JP</param>
        public static void LoadLanguage(string lang)
        {
            if (lang == "")
            {
                string file = Application.StartupPath + "\\Language";
                if (File.Exists(file))
                {
                    // Trim drops a trailing newline or spaces so the content can equal "zh-CN"
                    // exactly.
                    lang = File.ReadAllText(file, Encoding.UTF8).Trim();
                }
                else
                {
                    lang = Properties.Settings.Default.DefaultLanguage;
                }
            }
            // Text already built by open forms keeps its language; only text produced after this
            // call follows the new value.
            GlobalHelper.Language = lang;
        }
    }
}
