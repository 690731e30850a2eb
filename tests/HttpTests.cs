/*
 * Calls the terminal interfaces through TestApp.Http with a real signature and checks both the
 * JSON answer and the rows the server wrote. AddDevice stores a device and reloads
 * GlobalHelper.DeviceList, Sign builds the MD5 signature, and Call combines them into one signed
 * request whose reply is parsed as JSON. Each test begins with a fresh database and seeds devices,
 * users or commands through the managers. Tests that change global settings (Numberoforders,
 * TestModel) restore them in finally blocks.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaceServerManager.Tests
{
    /// <summary>
    /// The terminal interface (registerDevice, getCmd, updateCmdResult, attLog, verify, syncTime,
    /// attNotice) called over HTTP as a terminal calls it, and the offline marking of devices.
    /// </summary>
    public class HttpTests
    {
        /// <summary>
        /// The exact _msg texts the server returns for a bad signature and for an unknown serial
        /// number.
        /// </summary>
        const string SignError = "签名值 sign 错误";
        const string NotRegistered = "设备没有注册，请先走注册接口";

        /// <summary>A device saved as the device dialog saves it, then loaded into the list.</summary>
        static DeviceInfo AddDevice(string sn, string key, int autoUpdateTime = 1)
        {
            // The field values differ from one another so that the registerDevice answer can be
            // matched field by field (5, 1, 3, "P1").
            var dev = new DeviceInfo
            {
                SN = sn, DevName = sn, State = "", EncryptKey = key, TransInterval = 5, UploadAttPic = 1,
                VerifyType = "0", OfflineAction = "1", AttendanceTime = 3, AdministratorPsw = "P1",
                VoiceConfig = "", LightingConfig = "L1", AutoUpdateTime = autoUpdateTime
            };
            string msg;
            // AddDevice returns non-zero on success; the test fails here otherwise.
            Assert.NotEqual(0, new DeviceManager().AddDevice(dev, out msg));
            GlobalHelper.UpdateGolbalDevlist();
            // The device is read back from the reloaded list so it carries its database ID.
            return GlobalHelper.DeviceList.Single(d => d.SN == sn);
        }

        /// <summary>The sign a terminal sends: sn, time, body ("\n" as "_") and key, ordinal order, MD5.</summary>
        static string Sign(string sn, string time, string body, string key)
        {
            // Empty values are dropped before sorting, so a call without a body signs only sn,
            // time and key. With sn "T-REG", time "20240102030405" and key "K38", ordinal order
            // puts digits before capitals, giving "20240102030405K38T-REG".
            var values = new[] { sn, time, body.Replace("\n", "_"), key }
                .Where(v => !string.IsNullOrEmpty(v)).OrderBy(v => v, StringComparer.Ordinal);
            using (var md5 = MD5.Create())
            {
                // The hash is written as upper-case hex, two characters per byte, 32 in all.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(string.Concat(values))).Select(b => b.ToString("X2")));
            }
        }

        /// <summary>One signed terminal call; null for an empty answer.</summary>
        static JObject Call(string act, string sn, string key, string body = null)
        {
            // The same local time string goes into both the query and the signature.
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The serial number is escaped in the URL but signed unescaped; a null body is signed
            // as empty and then dropped by Sign.
            string text = TestApp.Http(act + "?sn=" + Uri.EscapeDataString(sn) + "&time=" + time + "&sign=" + Sign(sn, time, body ?? "", key), body);
            // An empty answer, such as syncTime gives a device that keeps its own time, comes back
            // as null.
            return text == "" ? null : JObject.Parse(text);
        }

        static byte[] Jpeg(int width, int height)
        {
            // A blank bitmap encoded as JPEG; the tests use its size or its bytes, not its
            // content.
            using (var bmp = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        static string Json(object o)
        {
            return JsonConvert.SerializeObject(o);
        }

        static DataRow DeviceRow(string sn)
        {
            // Rows[0] throws if the serial number is not in the table.
            return new DeviceManager().SelectDevTable(sn).Rows[0];
        }

        [Fact]
        public void RegisterDeviceAnswersTheDeviceSettingsAndMarksItOnline()
        {
            TestApp.FreshDb();
            AddDevice("T-REG", "K38");

            var answer = Call("registerDevice", "T-REG", "K38");

            Assert.Equal(0, (int)answer["_code"]);
            var data = answer["_data"];
            Assert.Equal(5, (int)data["transinterval"]);
            Assert.Equal(1, (int)data["uploadAttPic"]);
            Assert.Equal("K38", (string)data["encryptKey"]);
            Assert.Equal("1", (string)data["offlineAction"]);
            Assert.Equal(3, (int)data["attendanceTime"]);
            Assert.Equal("P1", (string)data["administratorPsw"]);
            var row = DeviceRow("T-REG");
            // ChangeMessage picks the text for the current language, so the check holds in either
            // language.
            Assert.Equal(GlobalHelper.ChangeMessage("在线", "On Line"), row["IsOnline"]);
            // LastConnTime is stored as a string and must be within a minute of now.
            Assert.True((DateTime.Now - DateTime.Parse((string)row["LastConnTime"])).TotalMinutes < 1);
            // The adms form of the address (/<prefix>/<interface>) reaches the same interface.
            Assert.Equal("K38", (string)JObject.Parse(TestApp.Http("iclock/registerDevice?sn=T-REG"))["_data"]["encryptKey"]);
        }

        [Fact]
        public void TimerMarksDevicesSilentForOverFiveMinutesOffline()
        {
            TestApp.FreshDb();
            AddDevice("T-SILENT", "K7");
            AddDevice("T-RECENT", "K7");
            AddDevice("T-NEVER", "K7");
            Call("registerDevice", "T-SILENT", "K7");
            Call("registerDevice", "T-RECENT", "K7");
            // Only the in-memory list is changed, six minutes back, which puts it past the
            // five-minute limit the timer checks.
            GlobalHelper.DeviceList.Single(d => d.SN == "T-SILENT").LastConnTime =
                DateTime.Now.AddMinutes(-6).ToString("yyyy-MM-dd HH:mm:ss");

            // Runs the tick handler directly instead of waiting for the timer.
            TestApp.Ui(() => TestApp.Click(TestApp.Main, "timer1_Tick"));

            Assert.Equal(GlobalHelper.ChangeMessage("离线", "Off Line"), DeviceRow("T-SILENT")["IsOnline"]);
            Assert.Equal(GlobalHelper.ChangeMessage("在线", "On Line"), DeviceRow("T-RECENT")["IsOnline"]);
            // A device that never registered keeps the empty state it was saved with.
            Assert.Equal("", DeviceRow("T-NEVER")["IsOnline"].ToString());
        }

        [Fact]
        public void GetCmdSendsANewUsersPhotoAndUpdateCmdResultMarksItSent()
        {
            TestApp.FreshDb();
            string msg;
            new UserGroupManager().AddUserGroup(new UserGroupInfo { GroupName = "Staff" }, out msg);
            var dev = AddDevice("T-CMD", "K39");
            // The user is added on the user screen with a camera shot, as a user does it.
            TestApp.OnDialog = f =>
            {
                TestApp.Get<TextBox>(f, "tbxUserName").Text = "Ann";
                TestApp.Click(f, "btnOpenCamera_Click");
                TestApp.Click(f, "btnTakeShot_Click");
                // Posted, so the message box that saving shows is answered outside this call.
                f.BeginInvoke((MethodInvoker)(() => TestApp.Click(f, "btnSave_Click")));
            };
            TestApp.Ui(() =>
            {
                TestApp.Click(TestApp.Main, "tsmiMemberManager_Click");
                TestApp.Click(TestApp.Main.CurrentMdiChild, "btnAddUser_Click");
            });
            // The new user's ID is read from the database, as the screen assigned it.
            int userId = new UserManager().SelectUserTable("Ann").Rows[0].Field<int>("UserID");

            // Single requires exactly one queued command for the new user.
            var cmd = Call("getCmd", "T-CMD", "K39")["_data"]["cmd"].Single();

            Assert.Equal("UPDATE_FACE", (string)cmd["CMD"]);
            Assert.Equal(userId, (int)cmd["ObjectID"]);
            // Only the image dimensions are compared: the photo saved under facedata against the
            // one decoded from TMP.
            using (var photo = Image.FromStream(new MemoryStream(File.ReadAllBytes(Path.Combine(TestApp.Dir, "facedata", userId + ".jpg")))))
            using (var sent = Image.FromStream(new MemoryStream(Convert.FromBase64String((string)cmd["TMP"]))))
            {
                Assert.Equal(photo.Size, sent.Size);
            }

            long comId = (long)cmd["CommandID"];
            // The result body names the command by C; cmdResult 0 reports success.
            var answer = Call("updateCmdResult", "T-CMD", "K39", Json(new[] { new { C = comId, cmdResult = 0, msg = "" } }));

            Assert.Equal(0, (int)answer["_code"]);
            // A successful result sets the command's State to "1" and the user's send state for
            // this device to sent.
            Assert.Equal("1", new CommandListManager().SelectComTableByComID(comId).Rows[0]["State"]);
            Assert.Equal("1", new UserManager().SelectPicSendState(dev.ID).Rows[0]["IsSend"]);
            // Once a command is marked sent, getCmd hands it out no more.
            Assert.Empty(Call("getCmd", "T-CMD", "K39")["_data"]["cmd"]);
        }

        [Fact]
        public void GetCmdHandsOutAtMostNumberofordersAndAFailedCommandIsNotResent()
        {
            TestApp.FreshDb();
            var dev = AddDevice("T-LIMIT", "K39");
            // The file is named after user 7, whose face command below points at it through
            // PhotoPath.
            string photoPath = Path.Combine(TestApp.Dir, "facedata", "7.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(photoPath));
            File.WriteAllBytes(photoPath, Jpeg(40, 30));
            string msg;
            var users = new UserManager();
            users.AddUser(new UserInfo { UserID = 7, UserName = "Ann", IsBan = "0", IdentityID = "", EmployeeNumber = "" }, out msg);
            users.AddSendState(new SendState4FaceInfo { DevID = dev.ID, UserID = 7, IsSend = "0" }, out msg);
            var commands = new CommandListManager();
            // One face command (ComID 1) and two time commands (2 and 3) are queued for the same
            // device.
            commands.AddCommand(new CommandListInfo { ComID = 1, DevID = dev.ID, UserID = 7, ComType = "1", State = "0", PhotoPath = photoPath,
                CommandContent = Json(new { CMD = "UPDATE_FACE", CommandID = 1, ObjectID = 7 }) }, out msg);
            for (int id = 2; id <= 3; id++)
            {
                commands.AddCommand(new CommandListInfo { ComID = id, DevID = dev.ID, ComType = "4", State = "0",
                    CommandContent = Json(new { command = "SYNC_SERVER_TIME", comID = id }) }, out msg);
            }
            // The global limit is saved so the finally block can restore it.
            int limit = GlobalHelper.Numberoforders;
            try
            {
                // With a limit of 2, the first getCmd returns commands 1 and 2 and holds back 3.
                GlobalHelper.Numberoforders = 2;

                var first = Call("getCmd", "T-LIMIT", "K39")["_data"]["cmd"];

                Assert.Equal(2, first.Count());
                // The face command carries the photo in TMP.
                Assert.NotEmpty((string)first[0]["TMP"]);
                // The time command is passed on exactly as its stored JSON.
                Assert.Equal(Json(new { command = "SYNC_SERVER_TIME", comID = 2 }), first[1].ToString(Formatting.None));

                // cmdResult -1 reports failure; its msg is stored on both the command and the
                // user's send state.
                Call("updateCmdResult", "T-LIMIT", "K39", Json(new[] { new { C = 1, cmdResult = -1, msg = "no face" } }));

                var failed = commands.SelectComTableByComID(1).Rows[0];
                Assert.Equal("-1", failed["State"]);
                Assert.Equal("no face", failed["ErrMsg"]);
                var state = users.SelectPicSendState(dev.ID).Rows[0];
                Assert.Equal("-1", state["IsSend"]);
                Assert.Equal("no face", state["SendCom"]);
                var next = Call("getCmd", "T-LIMIT", "K39")["_data"]["cmd"];
                // The failed command 1 is left out, while 2, never acknowledged, comes again
                // together with 3.
                Assert.Equal(new[] { 2, 3 }, next.Select(c => (int)c["comID"]));
            }
            finally
            {
                GlobalHelper.Numberoforders = limit;
            }
        }

        [Fact]
        public void AttLogSavesTheRecordAndItsPhoto()
        {
            TestApp.FreshDb();
            var dev = AddDevice("T-LOG", "K40");
            byte[] photo = Jpeg(8, 8);
            // unupload_num is stored on the device as UnuploadedRecords; Image_data is the base64
            // photo, with image_size as its length.
            string body = Json(new[] { new { record_id = 1001, pin = "5", time = "20240102030405", temperature = 36.5,
                abnormal_temperature = 1, unupload_num = 3, image_size = photo.Length, Image_data = Convert.ToBase64String(photo) } });

            var answer = Call("attLog", "T-LOG", "K40", body);

            Assert.Equal(0, (int)answer["_code"]);
            // The wide date range takes in the record whatever its time.
            var record = new RecordManager().SelectRecordTable("2000-01-01 00:00:00", "2100-01-01 00:00:00", DevID: dev.ID).Rows.Cast<DataRow>().Single();
            Assert.Equal(1001L, Convert.ToInt64(record["RecordID"]));
            Assert.Equal(5, Convert.ToInt32(record["UserID"]));
            // The terminal's time string is read as yyyyMMddHHmmss.
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), record.Field<DateTime>("RecordTime"));
            Assert.Equal(36.5, Convert.ToDouble(record["Temperature"]), 3);
            Assert.Equal("1", record["Temperature_state"].ToString());
            // The photo is stored under Record, in a folder named after the serial number, as
            // <record_id>.jpg.
            Assert.Equal(photo, File.ReadAllBytes(Path.Combine(TestApp.Dir, "Record", "T-LOG", "1001.jpg")));
            Assert.Equal(3, Convert.ToInt32(DeviceRow("T-LOG")["UnuploadedRecords"]));

            // A record that cannot be stored is not acknowledged, so the terminal keeps it.
            new DataBaseManager().UpdateBasebySql("create trigger NoRecord before insert on RecordLog begin select raise(abort, 'full'); end");
            body = Json(new[] { new { record_id = 1002, pin = "5", time = "20240102030406", temperature = 36.5 } });
            Assert.NotEqual(0, (int)Call("attLog", "T-LOG", "K40", body)["_code"]);
        }

        [Fact]
        public void VerifyAcceptsOnlyAKnownUserWhoIsNotBanned()
        {
            TestApp.FreshDb();
            AddDevice("T-VER", "K41");
            string msg;
            var users = new UserManager();
            users.AddUser(new UserInfo { UserID = 1, UserName = "Ann", IsBan = "0", IdentityID = "", EmployeeNumber = "" }, out msg);
            users.AddUser(new UserInfo { UserID = 2, UserName = "Bob", IsBan = "1", IdentityID = "", EmployeeNumber = "" }, out msg);
            Func<string, JObject> verify = pin =>
                Call("verify", "T-VER", "K41", Json(new { pin = pin, time = DateTime.Now.ToString("yyyyMMddHHmmss") }));

            // Result 0 for a known user who is not banned; 1 for a banned user or an unknown pin.
            Assert.Equal(0, (int)verify("1")["_data"]["result"]);
            Assert.Equal(1, (int)verify("2")["_data"]["result"]);
            Assert.Equal(1, (int)verify("99999999")["_data"]["result"]);
        }

        [Fact]
        public void SyncTimeAnswersTheServerTimeUnlessTheDeviceKeepsItsOwn()
        {
            TestApp.FreshDb();
            AddDevice("T-SYNC", "K42");
            AddDevice("T-OWN", "K42", autoUpdateTime: 0);

            var answer = Call("syncTime", "T-SYNC", "K42");

            Assert.Equal(0, (int)answer["_code"]);
            // dt comes back in the same yyyyMMddHHmmss format that terminals send.
            var dt = DateTime.ParseExact((string)answer["_data"]["dt"], "yyyyMMddHHmmss", null);
            Assert.True(Math.Abs((DateTime.Now - dt).TotalMinutes) < 1);
            // A device with AutoUpdateTime 0 gets an empty answer, which Call turns into null.
            Assert.Null(Call("syncTime", "T-OWN", "K42"));
        }

        [Fact]
        public void AttNoticeIsLoggedWithItsSignCheckOnlyInTestModel()
        {
            TestApp.FreshDb();
            AddDevice("T-NOTE", "K43");
            string body = Json(new { pin = "1", time = DateTime.Now.ToString("yyyyMMddHHmmss") });
            var log = new InterfaceAcceptManager();

            // With TestModel at 0 the call must not be logged.
            Call("attNotice", "T-NOTE", "K43", body);
            Assert.Equal(0, log.SelectInterfaceVisitRecord("T-NOTE").Rows.Count);
            try
            {
                GlobalHelper.TestModel = 1;
                Call("attNotice", "T-NOTE", "K43", body);
                // Signed with the wrong key; in test model this call is logged too, with its own
                // error prefix.
                Call("attNotice", "T-NOTE", "WRONG", body);
            }
            finally
            {
                GlobalHelper.TestModel = 0;
            }

            var rows = log.SelectInterfaceVisitRecord("T-NOTE").Rows.Cast<DataRow>().ToList();
            Assert.Equal(2, rows.Count);
            Assert.All(rows, r => Assert.Equal("attnotice", r["InterfaceName"]));
            // The two rows differ by the prefix of ErrorMsg: one for the valid sign and one for
            // the wrong key.
            Assert.Single(rows, r => r["ErrorMsg"].ToString().StartsWith("true: ?sn=T-NOTE"));
            Assert.Single(rows, r => r["ErrorMsg"].ToString().StartsWith("EncryptKey Error:?sn=T-NOTE"));
        }

        [Fact]
        public void AWrongSignIsRefusedAndChangesNothing()
        {
            TestApp.FreshDb();
            var dev = AddDevice("T-SIGN", "RIGHT");
            string msg;
            new CommandListManager().AddCommand(new CommandListInfo { ComID = 1, DevID = dev.ID, ComType = "4", State = "0",
                CommandContent = Json(new { command = "SYNC_SERVER_TIME", comID = 1 }) }, out msg);
            string record = Json(new[] { new { record_id = 1, pin = "1", time = "20240102030405", temperature = 36.5 } });

            // Each of the three calls is signed with the wrong key and must get SignError back.
            Assert.Equal(SignError, (string)Call("verify", "T-SIGN", "WRONG", Json(new { pin = "1", time = "20240102030405" }))["_msg"]);
            Assert.Equal(SignError, (string)Call("attLog", "T-SIGN", "WRONG", record)["_msg"]);
            Assert.Equal(SignError, (string)Call("updateCmdResult", "T-SIGN", "WRONG", Json(new[] { new { C = 1, cmdResult = 0, msg = "" } }))["_msg"]);

            // Nothing was stored: no record, and command 1 is still at State "0".
            Assert.Equal(0, new RecordManager().SelectRecordTable("2000-01-01 00:00:00", "2100-01-01 00:00:00").Rows.Count);
            Assert.Equal("0", new CommandListManager().SelectComTableByComID(1).Rows[0]["State"]);
        }

        [Fact]
        public void AnUnregisteredDeviceIsToldToRegister()
        {
            TestApp.FreshDb();
            AddDevice("T-KNOWN", "K");

            // Every interface checks registration first, before the sign or the body.
            foreach (string act in new[] { "registerDevice", "getCmd", "updateCmdResult", "attLog", "verify", "syncTime", "attNotice" })
            {
                var answer = Call(act, "T-UNKNOWN", "K");
                // Code 2 is the answer for a serial number the server does not know.
                Assert.Equal(2, (int)answer["_code"]);
                Assert.Equal(NotRegistered, (string)answer["_msg"]);
            }
        }
    }
}
