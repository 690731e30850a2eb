/*
 * Drives the program's modal dialogs and MDI screens from tests, each starting from a fresh
 * database. A test registers a fill action with Answer, then runs a menu or button handler on the
 * UI thread through TestApp.Ui, so the dialog opens and fill runs inside the dialog's own message
 * loop. The returned Reply holds the form, its DialogResult and any exception from fill, and Done
 * is read after the triggering Ui call. Tests that touch shared state (the exe config file, a temp
 * package, GlobalHelper.TestModel) put it back in finally blocks, so later tests see it unchanged.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaceServerManager.Tests
{
    public class DialogTests
    {
        /// <summary>What happened to the dialog a test answered.</summary>
        internal sealed class Reply
        {
            /// <summary>
            /// Set as soon as the dialog opens; if it stays null, no dialog was shown and Done
            /// fails its assertion.
            /// </summary>
            public Form Form;
            /// <summary>
            /// Captured before any forced cancel, so a save the dialog refused reads as None rather
            /// than Cancel.
            /// </summary>
            public DialogResult Result;
            /// <summary>
            /// Holds whatever fill threw; Done rethrows it wrapped.
            /// </summary>
            public Exception Error;

            /// <summary>The dialog's result after fill; rethrows what fill threw.</summary>
            public DialogResult Done()
            {
                if (Error != null)
                {
                    // The original exception is kept as the inner exception, so its stack trace
                    // survives into the test failure.
                    throw new Exception("Dialog: " + Error.Message, Error);
                }
                Assert.NotNull(Form);
                return Result;
            }
        }

        /// <summary>
        /// Answers the next modal dialog with fill, run from the dialog's own message loop (not
        /// inside the harness's timer tick, which Mono does not re-enter, so message boxes that
        /// fill brings up still get answered). A dialog still open afterwards (its save was
        /// refused) is cancelled, so the test goes on.
        /// </summary>
        internal static Reply Answer(Action<Form> fill)
        {
            var reply = new Reply();
            // OnDialog holds a single handler, so a second Answer made before the dialog opens
            // replaces the first.
            TestApp.OnDialog = f =>
            {
                reply.Form = f;
                // Posting the call means fill runs only once the dialog's modal loop pumps
                // messages, not inside the open notification.
                f.BeginInvoke((MethodInvoker)(() =>
                {
                    try
                    {
                        fill(f);
                    }
                    catch (Exception ex)
                    {
                        reply.Error = ex;
                    }
                    // Read before the cancel below, so a refused save reports None.
                    reply.Result = f.DialogResult;
                    if (f.DialogResult == DialogResult.None)
                    {
                        // Setting a non-None DialogResult closes the modal dialog, which lets the
                        // handler that opened it return.
                        f.DialogResult = DialogResult.Cancel;
                    }
                }));
            };
            return reply;
        }

        /// <summary>Mono keeps the parsed config: drop it, as FormSetIP does, to read the file again.</summary>
        static void ReloadConfig()
        {
            // Drops the cached appSettings section so the next AppSettings read goes back to the
            // file.
            ConfigurationManager.RefreshSection("appSettings");
            if (Type.GetType("Mono.Runtime") != null)
            {
                // On Mono the parsed configuration is also held in private fields, reached by
                // reflection; if the inner field is not found, nothing more is cleared.
                object configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                FieldInfo cfg = configSystem.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic);
                if (cfg != null)
                {
                    cfg.SetValue(configSystem, null);
                }
            }
        }

        /// <summary>
        /// Each serial number also serves as the device name; AddDevice's result and message are
        /// ignored.
        /// </summary>
        static void AddDevices(params string[] sns)
        {
            foreach (string sn in sns)
            {
                string msg;
                new DeviceManager().AddDevice(new DeviceInfo { SN = sn, DevName = sn, State = "", EncryptKey = "k", VerifyType = "local", OfflineAction = "1", AdministratorPsw = "", VoiceConfig = "approach", LightingConfig = "automatic", TransInterval = 5, AttendanceTime = 5 }, out msg);
            }
            // Reloads GlobalHelper.DeviceList so the new devices and their database IDs are
            // visible to the tests.
            GlobalHelper.UpdateGolbalDevlist();
        }

        [Fact]
        public void SetServerIPSavesAValidIPv4IntoTheConfigFile()
        {
            TestApp.FreshDb();
            // The file's bytes are kept (or null if it does not exist) so the finally block can
            // restore the file or delete it.
            string path = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            byte[] original = File.Exists(path) ? File.ReadAllBytes(path) : null;
            try
            {
                string afterBad = null;
                var reply = Answer(f =>
                {
                    var ip = TestApp.Get<ComboBox>(f, "cmbIP");
                    // The first octet is above 255, so the save must be refused.
                    ip.Text = "300.1.2.3";
                    TestApp.Click(f, "btnSave_Click");
                    // A refused save leaves DialogResult at None and the dialog stays open for the
                    // second try.
                    Assert.Equal(DialogResult.None, f.DialogResult);
                    ReloadConfig();
                    afterBad = ConfigurationManager.AppSettings["SetLocalIP"];
                    ip.Text = "127.0.0.2";
                    TestApp.Click(f, "btnSave_Click");
                });
                // Opens the dialog through the main form's menu handler, as a user would.
                TestApp.Ui(() => TestApp.Click(TestApp.Main, "tsmiSetServerIP_Click"));

                Assert.Equal(DialogResult.OK, reply.Done());
                Assert.Equal("127.0.0.1", afterBad);
                Assert.Equal("127.0.0.2", ConfigurationManager.AppSettings["SetLocalIP"]);
                // Checks the file on disk as well; Single throws if the key is missing or appears
                // twice.
                var saved = XDocument.Load(path).Descendants("add").Single(a => (string)a.Attribute("key") == "SetLocalIP");
                Assert.Equal("127.0.0.2", (string)saved.Attribute("value"));
            }
            finally
            {
                if (original != null)
                {
                    File.WriteAllBytes(path, original);
                }
                else
                {
                    File.Delete(path);
                }
                // Reloads after the restore so later tests do not read this test's value from the
                // cache.
                ReloadConfig();
            }
        }

        [Fact]
        public void SdkUpgradeQueuesThePackageOncePerDevice()
        {
            TestApp.FreshDb();
            AddDevices("T-SDK-1", "T-SDK-2");
            // A new Guid in "N" format gives a file name that does not clash between runs.
            string package = Path.Combine(Path.GetTempPath(), "fsm-sdk-" + Guid.NewGuid().ToString("N") + ".zip");
            // The content only has to survive the round trip through base64, which the loop below
            // compares byte for byte.
            File.WriteAllBytes(package, new byte[] { 80, 75, 3, 4, 0, 255 });
            try
            {
                int queuedWithoutFile = -1;
                var reply = Answer(f =>
                {
                    // With no file path chosen, nothing may be queued; the row count is taken
                    // before the path is filled in.
                    TestApp.Click(f, "btnUpload_Click");
                    queuedWithoutFile = new CommandListManager().SelectComTable().Rows.Count;
                    TestApp.Get<TextBox>(f, "txtFilePath").Text = package;
                    TestApp.Click(f, "btnUpload_Click");
                });
                TestApp.Ui(() => TestApp.Click(TestApp.Main, "tsmiUpdateSDK_Click"));

                Assert.Equal(DialogResult.OK, reply.Done());
                Assert.Equal(0, queuedWithoutFile);
                var rows = new CommandListManager().SelectComTable().Rows.Cast<DataRow>().ToList();
                // One command per device: the sorted device IDs must equal the sorted DevIDs of
                // the queued rows.
                Assert.Equal(GlobalHelper.DeviceList.Select(d => d.ID).OrderBy(i => i), rows.Select(r => Convert.ToInt32(r["DevID"])).OrderBy(i => i));
                // Two devices give two rows, each with its own ComID.
                Assert.Equal(2, rows.Select(r => Convert.ToInt32(r["ComID"])).Distinct().Count());
                foreach (DataRow row in rows)
                {
                    // Each row's CommandContent is JSON whose comID must match the row's own ComID
                    // and whose fileData decodes to the package bytes.
                    var json = JObject.Parse(row["CommandContent"].ToString());
                    Assert.Equal("UPDATE_SDK", (string)json["command"]);
                    Assert.Equal(Convert.ToInt32(row["ComID"]), (int)json["comID"]);
                    Assert.Equal(Path.GetFileName(package), (string)json["fileName"]);
                    Assert.Equal(File.ReadAllBytes(package), Convert.FromBase64String((string)json["fileData"]));
                    Assert.Equal("4", row["ComType"].ToString());
                    Assert.Equal("0", row["State"].ToString());
                }
            }
            finally
            {
                File.Delete(package);
            }
        }

        [Fact]
        public void InterfaceLogIsWrittenInTestModelListedNewestFirstFilteredAndCleared()
        {
            TestApp.FreshDb();
            AddDevices("T-LOG-1", "T-LOG-2");
            try
            {
                // TestModel is 0 here, so this call must not be logged.
                TestApp.Http("attNotice?sn=T-LOG-1&time=1&sign=x", "{}");
                Assert.Empty(new InterfaceAcceptManager().SelectInterfaceVisitRecord().Rows);

                string msg;
                // Seeds an older record for the second device so that a newest-first list puts
                // T-LOG-1, logged now, ahead of it.
                new InterfaceAcceptManager().AddInterfaceVisitRecord(new InterfaceAcceptTabelInfo { InterfaceName = "getcmd", DevSN = "T-LOG-2", VisitTime = new DateTime(2000, 1, 1, 8, 0, 0).ToString(), ErrorMsg = "old" }, out msg);
                // With TestModel at 1, interface calls are written to the log.
                GlobalHelper.TestModel = 1;
                TestApp.Http("attNotice?sn=T-LOG-1&time=1&sign=x", "{}");

                string[] listed = null, filtered = null, afterClear = null;
                // Reads the DevSN column in the order the grid shows the rows.
                Func<DataGridView, string[]> sns = g => g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["dgv_DevSN"].Value.ToString()).ToArray();
                var reply = Answer(f =>
                {
                    var grid = TestApp.Get<DataGridView>(f, "dgvInterface");
                    listed = sns(grid);
                    // A partial serial is typed, so the search must match part of the value.
                    TestApp.Get<TextBox>(f, "txtDevSN").Text = "LOG-2";
                    TestApp.Click(f, "btnSearch_Click");
                    filtered = sns(grid);
                    // Answers the confirmation box that clearing shows.
                    TestApp.BoxAnswer = DialogResult.OK;
                    TestApp.Click(f, "btnClear_Click");
                    afterClear = sns(grid);
                    // The dialog is closed here directly, so Done is only checked for an exception
                    // from fill.
                    f.DialogResult = DialogResult.Cancel;
                });
                TestApp.Ui(() => TestApp.Click(TestApp.Main, "tsmiFormInterfaceTableManager_Click"));
                reply.Done();

                Assert.Equal(new[] { "T-LOG-1", "T-LOG-2" }, listed);
                Assert.Equal(new[] { "T-LOG-2" }, filtered);
                Assert.Empty(afterClear);
                // Clearing while the filter is set leaves the T-LOG-1 row in the table, with the
                // interface name stored in lower case.
                var left = new InterfaceAcceptManager().SelectInterfaceVisitRecord().Rows.Cast<DataRow>().Single();
                Assert.Equal("T-LOG-1", left["DevSN"].ToString());
                Assert.Equal("attnotice", left["InterfaceName"].ToString());
            }
            finally
            {
                // Restores the global flag even when an assertion fails.
                GlobalHelper.TestModel = 0;
            }
        }

        /// <summary>
        /// Must run on the UI thread; it relies on the menu handler making the group screen the
        /// current MDI child.
        /// </summary>
        static FormUserGroup OpenGroups()
        {
            TestApp.Click(TestApp.Main, "stmiUserGroupManager_Click");
            return (FormUserGroup)TestApp.Main.CurrentMdiChild;
        }

        /// <summary>Makes the group's row current, as a click on it does.</summary>
        static void SelectGroup(FormUserGroup screen, string name)
        {
            var grid = TestApp.Get<DataGridView>(screen, "dgvGroup");
            // Single throws if the name is missing or appears more than once.
            var row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["dgv_GroupName"].Value.ToString() == name);
            grid.CurrentCell = row.Cells["dgv_GroupName"];
        }

        /// <summary>Clicks add (name given) or edit on the screen and saves the name typed.</summary>
        static DialogResult SaveGroup(FormUserGroup screen, string handler, string name)
        {
            // The same fill serves both add and edit; the handler chosen decides which dialog
            // opens.
            var reply = Answer(f =>
            {
                TestApp.Get<TextBox>(f, "txtGroupName").Text = name;
                TestApp.Click(f, "btnSave_Click");
            });
            TestApp.Ui(() => TestApp.Click(screen, handler));
            // Returns None when the save was refused and the dialog was cancelled by Answer.
            return reply.Done();
        }

        static string[] Groups()
        {
            // Sorted so that assertions do not depend on the table's row order.
            return new UserGroupManager().SelectUserGroup().Rows.Cast<DataRow>().Select(r => r["GroupName"].ToString()).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void UserGroupsAreAddedRenamedAndDeletedFromTheGroupScreen()
        {
            TestApp.FreshDb();
            FormUserGroup screen = null;
            TestApp.Ui(() => screen = OpenGroups());

            Assert.Equal(DialogResult.OK, SaveGroup(screen, "btnAdd_Click", "Staff"));
            Assert.Equal(DialogResult.OK, SaveGroup(screen, "btnAdd_Click", "Guests"));
            // Selecting the row first makes edit open on Guests, which is then renamed to
            // Visitors.
            TestApp.Ui(() => SelectGroup(screen, "Guests"));
            Assert.Equal(DialogResult.OK, SaveGroup(screen, "btnEdit_Click", "Visitors"));
            TestApp.Ui(() => SelectGroup(screen, "Staff"));
            TestApp.BoxAnswer = DialogResult.OK; // an OK/Cancel box: Mono returns the answer as given
            TestApp.Ui(() => TestApp.Click(screen, "btnDelete_Click"));

            // Checks the database, then the grid, so both the stored data and the refreshed screen
            // are verified.
            Assert.Equal(new[] { "Visitors" }, Groups());
            string[] shown = null;
            TestApp.Ui(() => shown = TestApp.Get<DataGridView>(screen, "dgvGroup").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["dgv_GroupName"].Value.ToString()).ToArray());
            Assert.Equal(new[] { "Visitors" }, shown);
        }

        [Fact]
        public void UserGroupNamesThatAreEmptyOrTakenAreRefused()
        {
            TestApp.FreshDb();
            FormUserGroup screen = null;
            TestApp.Ui(() => screen = OpenGroups());
            SaveGroup(screen, "btnAdd_Click", "Staff");
            SaveGroup(screen, "btnAdd_Click", "Guests");

            // A name of only spaces counts as empty.
            Assert.Equal(DialogResult.None, SaveGroup(screen, "btnAdd_Click", "  "));
            Assert.Equal(DialogResult.None, SaveGroup(screen, "btnAdd_Click", "Staff"));
            TestApp.Ui(() => SelectGroup(screen, "Guests"));
            // Renaming Guests to another group's existing name is refused like a duplicate add.
            Assert.Equal(DialogResult.None, SaveGroup(screen, "btnEdit_Click", "Staff"));
            // Its own name is not taken by another group.
            Assert.Equal(DialogResult.OK, SaveGroup(screen, "btnEdit_Click", "Guests"));

            // The refused saves left both groups as they were.
            Assert.Equal(new[] { "Guests", "Staff" }, Groups());
        }
    }
}
