using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FaceServerManager.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Clicks a language in Form1's menu and opens the record screen after it, in one go on
        /// the UI thread (the thread's UI culture set by the click lasts only as long as the
        /// call). Returns the Devices menu text, a designer text and a code text of the record
        /// screen.
        /// </summary>
        static string[] Switch(string handler)
        {
            string[] texts = null;
            TestApp.Ui(() =>
            {
                TestApp.Click(TestApp.Main, handler);
                TestApp.Click(TestApp.Main, "tsmiLogManager_Click");
                var form = TestApp.Main.CurrentMdiChild;
                texts = new[]
                {
                    TestApp.Get<ToolStripMenuItem>(TestApp.Main, "tsmiDeviceManager").Text,
                    TestApp.Get<Button>(form, "btnSearch").Text,
                    TestApp.Get<DataGridView>(form, "dgvUserRecord").Columns["dgv_UserName"].HeaderText
                };
            });
            return texts;
        }

        /// <summary>The saved language, read back from the settings file as at a restart.</summary>
        static string Saved()
        {
            Properties.Settings.Default.Reload();
            return Properties.Settings.Default.DefaultLanguage;
        }

        [Fact]
        public void SwitchingLanguageChangesMenusMessagesAndTheSavedChoice()
        {
            TestApp.FreshDb();
            // The saved choice goes to the Language file beside the program and to the user's
            // user.config; both are put back as they were.
            string languageFile = Path.Combine(TestApp.Dir, "Language");
            string settingsDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Func<Dictionary<string, byte[]>> saved = () => new[] { languageFile }
                .Concat(Directory.Exists(settingsDir) ? Directory.GetFiles(settingsDir, "user.config", SearchOption.AllDirectories) : new string[0])
                .Where(File.Exists)
                .ToDictionary(f => f, File.ReadAllBytes);
            var before = saved();
            try
            {
                Assert.Equal(new[] { "Devices", "Search", "User Name" }, Switch("tsmiLangueEN_Click"));
                Assert.Equal("en", GlobalHelper.ChangeMessage("中", "en"));
                Assert.Equal("en-US", Saved());

                // Japanese has its own screen texts; messages fall back to English.
                Assert.Equal(new[] { "デバイス管理", "検索", "User Name" }, Switch("tsmiLanguageJp_Click"));
                Assert.Equal("en", GlobalHelper.ChangeMessage("中", "en"));
                Assert.Equal("ja-JP", Saved());

                Assert.Equal(new[] { "设备管理", "查询", "用户名" }, Switch("tsmiLangueCH_Click"));
                Assert.Equal("中", GlobalHelper.ChangeMessage("中", "en"));
                Assert.Equal("zh-CN", Saved());
            }
            finally
            {
                TestApp.Ui(() => TestApp.Click(TestApp.Main, "tsmiLangueCH_Click"));
                foreach (string file in saved().Keys.Where(f => !before.ContainsKey(f)))
                {
                    File.Delete(file);
                }
                foreach (var file in before.Where(f => !File.Exists(f.Key) || !File.ReadAllBytes(f.Key).SequenceEqual(f.Value)))
                {
                    File.WriteAllBytes(file.Key, file.Value);
                }
            }
        }
    }
}
