/*
 * Holds the user-scoped interface language, read and saved through one shared synchronized
 * instance.
 */
using System.Configuration;

namespace FaceServerManager.Properties
{
    /// <summary>
    /// 用户设置（App.config 的 userSettings 节），保存界面语言供下次启动使用
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so access from several threads is serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 默认语言 zh-CN / en-US / ja-JP
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("zh-CN")]
        public string DefaultLanguage
        {
            // Returns "zh-CN" until another value is saved.
            get { return (string)this["DefaultLanguage"]; }
            set { this["DefaultLanguage"] = value; }
        }
    }
}
