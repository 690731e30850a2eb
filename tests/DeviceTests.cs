using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaceServerManager.Tests
{
    /// <summary>
    /// Tests for adding, editing, searching, deleting and clearing devices, in both online and
    /// offline mode. The helpers below open the screen, save devices and read the results back.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>Opens the device screen from the menu, as a user does.</summary>
        static FormDeviceManagement OpenDevices()
        {
            // The handler is named rather than the menu item, and the screen is then taken as the
            // active MDI child, so it must be the form that click brought to the front.
            TestApp.Click(TestApp.Main, "tsmiDeviceManager_Click");
            return (FormDeviceManagement)TestApp.Main.CurrentMdiChild;
        }

        static FormDeviceManagement Screen()
        {
            FormDeviceManagement screen = null;
            // The lambda returns nothing, so the form is passed out through the captured local.
            TestApp.Ui(() => screen = OpenDevices());
            return screen;
        }

        /// <summary>Clicks add (or edit) on the screen, types SN (and a name) and saves.</summary>
        static DialogTests.Reply SaveDevice(FormDeviceManagement screen, string handler, string sn, string name = null)
        {
            // The answer is registered before the click that opens the dialog, because the dialog
            // is shown inside that click. A save the dialog refuses is seen as DialogResult.None
            // in Result.
            var reply = DialogTests.Answer(f =>
            {
                TestApp.Get<TextBox>(f, "txtSN").Text = sn;
                // With no name given, the name box keeps whatever the dialog put in it.
                if (name != null)
                {
                    TestApp.Get<TextBox>(f, "txtDevName").Text = name;
                }
                TestApp.Click(f, "btnSave_Click");
            });
            TestApp.Ui(() => TestApp.Click(screen, handler));
            reply.Done();
            return reply;
        }

        static void AddDevices(FormDeviceManagement screen, params string[] sns)
        {
            foreach (string sn in sns)
            {
                // Every setup add must end with OK, so a refused SN fails the test here rather
                // than in a later check.
                Assert.Equal(DialogResult.OK, SaveDevice(screen, "btnAddDev_Click", sn).Result);
            }
        }

        /// <summary>Makes the device's row current, as the right click before the menu does.</summary>
        static void Select(FormDeviceManagement screen, string sn)
        {
            TestApp.Ui(() =>
            {
                var grid = TestApp.Get<DataGridView>(screen, "dgvDevice");
                // Single fails if the SN is missing from the grid or appears on more than one row.
                // Setting CurrentCell stands in for the right click that picks the row before the
                // context menu.
                var row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["dgv_SN"].Value.ToString() == sn);
                grid.CurrentCell = row.Cells["dgv_SN"];
            });
        }

        static string[] GridSNs(FormDeviceManagement screen)
        {
            string[] sns = null;
            // SNs come back in grid order, and callers compare them as ordered arrays.
            TestApp.Ui(() => sns = TestApp.Get<DataGridView>(screen, "dgvDevice").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["dgv_SN"].Value.ToString()).ToArray());
            return sns;
        }

        static int DevID(string sn)
        {
            // The device's ID comes from the in-memory list, not from the database, and exactly
            // one entry must have the SN.
            return GlobalHelper.DeviceList.Single(d => d.SN == sn).ID;
        }

        static DataRow Device(string sn)
        {
            // The exact-SN filter keeps only this device's row, even if SelectDevTable(sn) returns
            // other rows as well.
            return new DeviceManager().SelectDevTable(sn).Rows.Cast<DataRow>().Single(r => r["SN"].ToString() == sn);
        }

        static DataRow[] Rows(string sql)
        {
            new DeviceManager(); // sets the connection string
            // Reads any table with raw SQL, for the tables no manager used here exposes.
            return AccessHelper.GetTable(sql).Rows.Cast<DataRow>().ToArray();
        }

        static DataRow[] Commands(string sn)
        {
            return new CommandListManager().SelectComTable(DevID(sn)).Rows.Cast<DataRow>().ToArray();
        }

        static void Queue(string sn, string comType, string command)
        {
            string msg;
            var cm = new CommandListManager();
            // The same max ComID is used for the row and for the "comID" inside the JSON, which is
            // the pairing AssertOnlyCommand expects. State "0" matches the state it expects of
            // queued commands.
            long comID = cm.GetMaxComID();
            cm.AddCommand(new CommandListInfo { ComID = comID, DevID = DevID(sn), ComType = comType, State = "0", CommandContent = "{\"command\":\"" + command + "\",\"comID\":" + comID + "}" }, out msg);
        }

        static string Staging(string sn)
        {
            return Path.Combine(TestApp.Dir, "update_face", sn);
        }

        /// <summary>Checks the single command left for the device and its JSON.</summary>
        static void AssertOnlyCommand(string sn, string comType, string command)
        {
            // Single means every other command queued for the device must have been removed.
            var row = Commands(sn).Single();
            var json = JObject.Parse(row["CommandContent"].ToString());
            Assert.Equal(command, (string)json["command"]);
            // The comID in the JSON must equal the row's own ComID.
            Assert.Equal(Convert.ToInt64(row["ComID"]), (long)json["comID"]);
            Assert.Equal(comType, row["ComType"].ToString());
            Assert.Equal("0", row["State"].ToString());
        }

        [Fact]
        public void AddDeviceSavesItAndCreatesItsStagingFolder()
        {
            TestApp.FreshDb();
            // This test answers the dialog through OnDialog directly instead of through
            // DialogTests.Answer.
            TestApp.OnDialog = f =>
            {
                TestApp.Get<TextBox>(f, "txtSN").Text = "T-ADD-1";
                TestApp.Get<TextBox>(f, "txtDevName").Text = "Gate";
                TestApp.Click(f, "btnSave_Click");
            };
            TestApp.Ui(() => TestApp.Click(OpenDevices(), "btnAddDev_Click"));

            var dev = GlobalHelper.DeviceList.Single();
            Assert.Equal("T-ADD-1", dev.SN);
            Assert.Equal("Gate", dev.DevName);
            Assert.True(Directory.Exists(Path.Combine(TestApp.Dir, "update_face", "T-ADD-1")));
            // A good save shows no message box at all.
            Assert.Empty(TestApp.Boxes);
        }

        [Fact]
        public void AnEmptyOrTakenSNIsRefusedOnAddAndEdit()
        {
            TestApp.FreshDb();
            var screen = Screen();
            AddDevices(screen, "T-1", "T-2");

            // An SN of only spaces counts as empty and is refused.
            Assert.Equal(DialogResult.None, SaveDevice(screen, "btnAddDev_Click", "  ").Result);
            Assert.Equal(DialogResult.None, SaveDevice(screen, "btnAddDev_Click", "T-1").Result);
            Select(screen, "T-2");
            // Editing T-2 to T-1's SN is refused just as an add with it is.
            Assert.Equal(DialogResult.None, SaveDevice(screen, "tsmiAlterConfigure_Click", "T-1").Result);

            // The rows are sorted because the table's order is not relied on, and only the two
            // first devices may be stored.
            Assert.Equal(new[] { "T-1", "T-2" }, new DeviceManager().SelectDevTable().Rows.Cast<DataRow>().Select(r => r["SN"].ToString()).OrderBy(s => s));
        }

        [Fact]
        public void SearchFiltersBySNAndStateAndAutoRefreshShowsNewStates()
        {
            TestApp.FreshDb();
            var screen = Screen();
            AddDevices(screen, "T-A1", "T-B1");
            // Registering T-B1 over HTTP gives it the state that the started filter below matches,
            // while T-A1 keeps its first state.
            TestApp.Http("registerDevice?sn=T-B1");

            // The state text comes from ChangeMessage, with the Chinese and English wording, so it
            // matches the combo in the language in use.
            string started = GlobalHelper.ChangeMessage("启动", "Start Up");
            TestApp.Ui(() =>
            {
                TestApp.Get<ComboBox>(screen, "cmbState").Text = started;
                TestApp.Click(screen, "btnSearch_Click");
            });
            Assert.Equal(new[] { "T-B1" }, GridSNs(screen));
            TestApp.Ui(() =>
            {
                TestApp.Get<ComboBox>(screen, "cmbState").Text = "";
                // "A" matches T-A1 and not T-B1, so the SN search matches part of the SN.
                TestApp.Get<TextBox>(screen, "txtDevSN").Text = "A";
                TestApp.Click(screen, "btnSearch_Click");
            });
            Assert.Equal(new[] { "T-A1" }, GridSNs(screen));
            TestApp.Ui(() => TestApp.Get<TextBox>(screen, "txtDevSN").Text = "");

            // Auto-refresh: T-A1 calls in, and its new online state shows without a search.
            TestApp.Ui(() => TestApp.Click(screen, "btnAutoSearch_Click"));
            // Polls every 100 ms for up to 10 s. SingleOrDefault yields null while the row is not
            // shown, so the loop keeps going.
            try
            {
                TestApp.Http("registerDevice?sn=T-A1");
                string online = GlobalHelper.ChangeMessage("在线", "On Line");
                var watch = Stopwatch.StartNew();
                string shown = null;
                while (shown != online && watch.ElapsedMilliseconds < 10000)
                {
                    Thread.Sleep(100);
                    TestApp.Ui(() => shown = TestApp.Get<DataGridView>(screen, "dgvDevice").Rows.Cast<DataGridViewRow>()
                        .Where(r => r.Cells["dgv_SN"].Value.ToString() == "T-A1").Select(r => r.Cells["dgv_IsOnline"].Value.ToString()).SingleOrDefault());
                }
                Assert.Equal(online, shown);
            }
            finally
            {
                // The second click turns auto-refresh off again in finally, so its thread is
                // stopped even when the check fails.
                TestApp.Ui(() => TestApp.Click(screen, "btnAutoSearch_Click"));
            }
            var poller = TestApp.Get<Thread>(screen, "myThread");
            // The refresh thread must end within 5 s after it is turned off.
            Assert.True(poller.Join(5000));
        }

        [Fact]
        public void EditDeviceSavesTheNewSettingsAndKeepsItsSN()
        {
            TestApp.FreshDb();
            var screen = Screen();
            AddDevices(screen, "T-E1");
            // The key is read before the edit, because editing must leave it unchanged.
            string key = Device("T-E1")["EncryptKey"].ToString();

            Select(screen, "T-E1");
            string shownSN = null;
            var reply = DialogTests.Answer(f =>
            {
                // Reading the SN box inside the dialog shows that the edit dialog opens filled
                // with the selected device.
                shownSN = TestApp.Get<TextBox>(f, "txtSN").Text;
                TestApp.Get<TextBox>(f, "txtDevName").Text = "Lobby";
                TestApp.Get<NumericUpDown>(f, "nudTransInterval").Value = 30;
                // SelectedValue is set to the stored value "server", not to a display text.
                TestApp.Get<ComboBox>(f, "cmbVerifyType").SelectedValue = "server";
                TestApp.Click(f, "btnSave_Click");
            });
            TestApp.Ui(() => TestApp.Click(screen, "tsmiAlterConfigure_Click"));

            Assert.Equal(DialogResult.OK, reply.Done());
            Assert.Equal("T-E1", shownSN);
            var row = Device("T-E1");
            Assert.Equal("Lobby", row["DevName"].ToString());
            Assert.Equal(30, Convert.ToInt32(row["TransInterval"]));
            Assert.Equal("server", row["VerifyType"].ToString());
            Assert.Equal(key, row["EncryptKey"].ToString());
            // The cached DeviceList must also pick up the new interval, not only the database.
            Assert.Equal(30, GlobalHelper.DeviceList.Single().TransInterval);
            string name = null;
            // Row 0 is the only device on the grid.
            TestApp.Ui(() => name = TestApp.Get<DataGridView>(screen, "dgvDevice").Rows[0].Cells["dgv_DevName"].Value.ToString());
            Assert.Equal("Lobby", name);
        }

        [Fact]
        public void DeleteDeviceRemovesOnlyItsRowsAndFolderAfterConfirmation()
        {
            TestApp.FreshDb();
            var screen = Screen();
            AddDevices(screen, "T-D1", "T-D2");
            string msg;
            foreach (string sn in new[] { "T-D1", "T-D2" })
            {
                // Each device gets one row in SendState4Face, CommandList and RecordLog, so the
                // delete can be checked to remove only T-D1's rows.
                new UserManager().AddSendState(new SendState4FaceInfo { DevID = DevID(sn), UserID = 1, IsSend = "1" }, out msg);
                Queue(sn, "1", "UPDATE_FACE");
                new RecordManager().AddRecord(new RecordInfo { RecordID = 1, DevID = DevID(sn), UserID = 1, RecordTime = "2024-01-02 08:00:00", PicPath = "" }, out msg);
            }
            // T-D1's ID is kept now, since DevID cannot find it once the device is deleted.
            int d1 = DevID("T-D1");

            Select(screen, "T-D1");
            // Cancelling the confirmation must leave both devices in place.
            TestApp.BoxAnswer = DialogResult.Cancel;
            TestApp.Ui(() => TestApp.Click(screen, "tsmiDelDevice_Click"));
            Assert.Equal(2, GridSNs(screen).Length);
            TestApp.BoxAnswer = DialogResult.OK;
            TestApp.Ui(() => TestApp.Click(screen, "tsmiDelDevice_Click"));

            Assert.Equal(new[] { "T-D2" }, GridSNs(screen));
            Assert.Equal("T-D2", GlobalHelper.DeviceList.Single().SN);
            Assert.False(Directory.Exists(Staging("T-D1")));
            Assert.True(Directory.Exists(Staging("T-D2")));
            foreach (string table in new[] { "SendState4Face", "CommandList", "RecordLog" })
            {
                // Each of the three tables must hold exactly one row, and it must be T-D2's.
                Assert.Equal(new[] { DevID("T-D2") }, Rows("select DevID from " + table).Select(r => Convert.ToInt32(r["DevID"])));
            }
            Assert.NotEqual(d1, DevID("T-D2"));
        }

        [Fact]
        public void ClearFacesDropsQueuedFaceWorkQueuesClearUserFaceAndEmptiesTheFolder()
        {
            TestApp.FreshDb();
            var screen = Screen();
            AddDevices(screen, "T-C1", "T-C2");
            // T-C1 gets face commands of types 1 and 2 and staged files. T-C2's command must
            // survive the clear.
            Queue("T-C1", "1", "UPDATE_FACE");
            Queue("T-C1", "2", "BAN_FACE");
            Queue("T-C2", "1", "UPDATE_FACE");
            File.WriteAllText(Path.Combine(Staging("T-C1"), "5.jpg"), "x");
            File.WriteAllText(Path.Combine(Staging("T-C1"), "configure.txt"), "5^A^^0^G\r\n");

            Select(screen, "T-C1");
            TestApp.BoxAnswer = DialogResult.OK;
            TestApp.Ui(() => TestApp.Click(screen, "tsmiDelAllFace_Click"));

            // Both of T-C1's face commands are gone, and a single type-3 CLEAR_USER_FACE is left
            // in their place.
            AssertOnlyCommand("T-C1", "3", "CLEAR_USER_FACE");
            Assert.Equal("1", Commands("T-C2").Single()["ComType"].ToString());
            // The folder is kept but emptied, including configure.txt.
            Assert.True(Directory.Exists(Staging("T-C1")));
            Assert.Empty(Directory.GetFiles(Staging("T-C1")));
        }

        [Fact]
        public void ClearAllDataQueuesClearDataAndEmptiesTheFolder()
        {
            TestApp.FreshDb();
            var screen = Screen();
            AddDevices(screen, "T-X1");
            Queue("T-X1", "1", "UPDATE_FACE");
            File.WriteAllText(Path.Combine(Staging("T-X1"), "5.jpg"), "x");
            File.WriteAllText(Path.Combine(Staging("T-X1"), "configure.txt"), "5^A^^0^G\r\n");

            Select(screen, "T-X1");
            TestApp.BoxAnswer = DialogResult.OK;
            TestApp.Ui(() => TestApp.Click(screen, "tsmiClearData_Click"));

            // The UPDATE_FACE queued before is dropped, and only CLEAR_DATA remains.
            AssertOnlyCommand("T-X1", "3", "CLEAR_DATA");
            Assert.Empty(Directory.GetFiles(Staging("T-X1")));
        }

        /// <summary>A group, users 1 (Ann) and 2 (Bob), and a photo in facedata\ for those named.</summary>
        static void AddUsers(params int[] withPhoto)
        {
            string msg;
            new UserGroupManager().AddUserGroup(new UserGroupInfo { GroupName = "Staff" }, out msg);
            // Rows[0] is the group just added, as a fresh database holds no other group.
            int group = Convert.ToInt32(new UserGroupManager().SelectUserGroup().Rows[0]["ID"]);
            new UserManager().AddUser(new UserInfo { UserID = 1, UserName = "Ann", IsBan = "0", GroupID = group, IdentityID = "ID1", Sex = 1, EmployeeNumber = "" }, out msg);
            new UserManager().AddUser(new UserInfo { UserID = 2, UserName = "Bob", IsBan = "0", GroupID = group, IdentityID = "ID2", Sex = 0, EmployeeNumber = "" }, out msg);
            Directory.CreateDirectory(Path.Combine(TestApp.Dir, "facedata"));
            foreach (int id in withPhoto)
            {
                // A photo for user id is id + 2 bytes, each equal to id. User 1 gets 3 bytes and
                // user 2 gets 4, so the fileSize sent can be checked as user + 2.
                File.WriteAllBytes(Path.Combine(TestApp.Dir, "facedata", id + ".jpg"), Enumerable.Repeat((byte)id, id + 2).ToArray());
            }
        }

        static string[] Configure(string sn)
        {
            // Lines are sorted, so checks do not depend on the order they were written in.
            return File.ReadAllLines(Path.Combine(Staging(sn), "configure.txt")).OrderBy(l => l).ToArray();
        }

        static DataRow[] SendStates(string sn)
        {
            // The DevID is put straight into the SQL text.
            return Rows("select * from SendState4Face where DevID = " + DevID(sn));
        }

        [Fact]
        public void ResendAllFacesQueuesAndStagesEveryUserOnce()
        {
            TestApp.FreshDb();
            AddUsers(1, 2);
            var screen = Screen();
            AddDevices(screen, "T-R1");
            string msg;
            // User 1 is already marked as sent with IsSend "1". The resend must still queue user 1
            // and set the state back to "0".
            new UserManager().AddSendState(new SendState4FaceInfo { DevID = DevID("T-R1"), UserID = 1, IsSend = "1" }, out msg);

            Select(screen, "T-R1");
            TestApp.Ui(() => TestApp.Click(screen, "tsmiReDoAll_Click"));

            var commands = Commands("T-R1").OrderBy(r => Convert.ToInt32(r["UserID"])).ToArray();
            // One UPDATE_FACE per user, including user 1, who was already sent.
            Assert.Equal(new[] { 1, 2 }, commands.Select(r => Convert.ToInt32(r["UserID"])));
            foreach (DataRow row in commands)
            {
                var json = JObject.Parse(row["CommandContent"].ToString());
                int user = Convert.ToInt32(row["UserID"]);
                Assert.Equal("UPDATE_FACE", (string)json["command"]);
                Assert.Equal(Convert.ToInt64(row["ComID"]), (long)json["comID"]);
                Assert.Equal(user, (int)json["userID"]);
                Assert.Equal(user + 2, (long)json["fileSize"]);
                Assert.Equal("Staff", (string)json["groupName"]);
                Assert.Equal("1", row["ComType"].ToString());
            }
            // The staged photo must be a byte-for-byte copy of the one in facedata.
            Assert.Equal(File.ReadAllBytes(Path.Combine(TestApp.Dir, "facedata", "2.jpg")), File.ReadAllBytes(Path.Combine(Staging("T-R1"), "2.jpg")));

            // A second resend replaces each user's line and send state instead of adding another.
            TestApp.Ui(() => TestApp.Click(screen, "tsmiReDoAll_Click"));
            // Each line is userID^name^identity^sex^group. Ann is 1^Ann^ID1^1^Staff: user 1, name
            // Ann, ID1, sex 1, group Staff.
            Assert.Equal(new[] { "1^Ann^ID1^1^Staff", "2^Bob^ID2^0^Staff" }, Configure("T-R1"));
            var states = SendStates("T-R1");
            Assert.Equal(new[] { 1, 2 }, states.Select(r => Convert.ToInt32(r["UserID"])).OrderBy(u => u));
            Assert.All(states, r => Assert.Equal("0", r["IsSend"].ToString()));

            // A user without a photo is left out; the others are still sent and the job finishes.
            File.Delete(Path.Combine(TestApp.Dir, "facedata", "1.jpg"));
            // Earlier boxes are cleared, so only the third resend's messages are checked.
            TestApp.Boxes.Clear();
            TestApp.Ui(() => TestApp.Click(screen, "tsmiReDoAll_Click"));
            // Commands add up over the three resends: users 1 and 2 twice, then only user 2,
            // giving 1, 1, 2, 2, 2.
            Assert.Equal(new[] { 1, 1, 2, 2, 2 }, Commands("T-R1").Select(r => Convert.ToInt32(r["UserID"])).OrderBy(u => u));
            Assert.Contains(GlobalHelper.ChangeMessage("操作完成，等待设备下载所有人脸信息。", "Operation Completed,wait for the device to download all face information."), TestApp.Boxes);
        }

        [Fact]
        public void PushServerTimeQueuesSyncServerTime()
        {
            TestApp.FreshDb();
            int grReport = GlobalHelper.GrReport;
            GlobalHelper.GrReport = 1; // the menu item is only kept then
            try
            {
                var screen = Screen();
                AddDevices(screen, "T-S1");
                // The menu item must still be in the context menu, not taken out.
                Assert.Contains(TestApp.Get<ToolStripItem>(screen, "tsmiUpdateDevTime"), TestApp.Get<ContextMenuStrip>(screen, "contextMenuStrip1").Items.Cast<ToolStripItem>());
                Select(screen, "T-S1");
                TestApp.Ui(() => TestApp.Click(screen, "tsmiUpdateDevTime_Click"));

                // Pushing the time queues a single type-4 command.
                AssertOnlyCommand("T-S1", "4", "SYNC_SERVER_TIME");
            }
            finally
            {
                GlobalHelper.GrReport = grReport;
            }
        }

        [Fact]
        public void OfflineAddAndEditUseTheShortDialogAndKeepTheOtherSettings()
        {
            TestApp.FreshDb();
            GlobalHelper.IsOnLineModel = false;
            try
            {
                var screen = Screen();
                var added = SaveDevice(screen, "btnAddDev_Click", "T-O1", "Door");
                // Offline mode uses the AlterConfigSingleversion dialog for adding.
                Assert.IsType<AlterConfigSingleversion>(added.Form);
                Assert.Equal(DialogResult.OK, added.Result);
                Assert.True(Directory.Exists(Staging("T-O1")));
                var before = Device("T-O1");
                // An EncryptKey of 16 characters is still stored for a device added offline.
                Assert.Equal(16, before["EncryptKey"].ToString().Length);

                Select(screen, "T-O1");
                var edited = SaveDevice(screen, "tsmiAlterConfigure_Click", "T-O1", "Back door");
                Assert.IsType<AlterConfigSingleversion>(edited.Form);
                Assert.Equal(DialogResult.OK, edited.Result);

                var after = Device("T-O1");
                Assert.Equal("Back door", after["DevName"].ToString());
                // The short dialog only changes the name. Every other setting must read the same
                // as before the edit.
                foreach (string column in new[] { "EncryptKey", "TransInterval", "UploadAttPic", "VerifyType", "OfflineAction", "AttendanceTime", "AutoUpdateTime" })
                {
                    Assert.Equal(before[column].ToString(), after[column].ToString());
                }
            }
            finally
            {
                GlobalHelper.IsOnLineModel = true;
            }
        }

        [Fact]
        public void OfflineDeviceJobsStageFilesInsteadOfQueuingCommands()
        {
            TestApp.FreshDb();
            GlobalHelper.IsOnLineModel = false;
            int grReport = GlobalHelper.GrReport;
            GlobalHelper.GrReport = 1;
            try
            {
                AddUsers(1); // Bob has no photo and is left out
                var screen = Screen();
                AddDevices(screen, "T-F1");
                Select(screen, "T-F1");

                TestApp.Ui(() => TestApp.Click(screen, "tsmiReDoAll_Click"));
                // Only Ann is written to configure.txt, and her photo is staged.
                Assert.Equal(new[] { "1^Ann^ID1^1^Staff" }, Configure("T-F1"));
                Assert.True(File.Exists(Path.Combine(Staging("T-F1"), "1.jpg")));
                // Both users still get a send state row, although only Ann is staged.
                Assert.Equal(2, SendStates("T-F1").Length);

                // Pushing the time and clearing faces offline queue nothing. The clear empties the
                // staging folder.
                TestApp.Ui(() => TestApp.Click(screen, "tsmiUpdateDevTime_Click"));
                TestApp.BoxAnswer = DialogResult.OK;
                TestApp.Ui(() => TestApp.Click(screen, "tsmiDelAllFace_Click"));
                Assert.Empty(Directory.GetFiles(Staging("T-F1")));

                // In offline mode no command is queued at all for the device.
                Assert.Empty(Commands("T-F1"));
            }
            finally
            {
                GlobalHelper.IsOnLineModel = true;
                GlobalHelper.GrReport = grReport;
            }
        }
    }
}
