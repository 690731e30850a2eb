using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaceServerManager.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The program's start (Form1's constructor) once more, without a second HTTP server:
        /// the running program already serves port 30000.
        /// </summary>
        static void Start()
        {
            try
            {
                GlobalHelper.IsOnLineModel = false;
                TestApp.Ui(() => new Form1().Dispose());
            }
            finally
            {
                GlobalHelper.IsOnLineModel = true;
            }
        }

        [Fact]
        public void StartUpgradesTheDataFileAndLoadsTheDevices()
        {
            TestApp.FreshDb();
            // The initial database as a first start copies it (the copy reads Initialdb beside
            // the program, which under the test host is not the test's folder).
            string dir = Path.Combine(Path.GetTempPath(), "fsm-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            GlobalHelper.Path_Data = Path.Combine(dir, "FaceData.accdb");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Initialdb", "FaceData.accdb"), GlobalHelper.Path_Data);

            Start();

            // The data file got the columns and tables added at start.
            string msg;
            Assert.True(new UserManager().AddUser(new UserInfo { UserID = 1, UserName = "Ann", IsBan = "0", IdentityID = "ID-1", Sex = 1, EmployeeNumber = "E-1" }, out msg));
            Assert.Equal("ID-1", new UserManager().SelectUserTable("Ann").Rows[0]["IdentityID"]);
            Assert.True(new InterfaceAcceptManager().AddInterfaceVisitRecord(new InterfaceAcceptTabelInfo { InterfaceName = "x", DevSN = "S", VisitTime = DateTime.Now.ToString(), ErrorMsg = "" }, out msg));

            // A device saved before the next start is in the list the HTTP server checks.
            new DeviceManager().AddDevice(new DeviceInfo { SN = "T-START", State = "", EncryptKey = "K1", AutoUpdateTime = 1 }, out msg);
            Start();

            Assert.Equal("T-START", GlobalHelper.DeviceList.Single().SN);
            Assert.Equal("ID-1", new UserManager().SelectUserTable("Ann").Rows[0]["IdentityID"]);
            var answer = JObject.Parse(TestApp.Http("registerDevice?sn=T-START"));
            Assert.Equal("K1", (string)answer["_data"]["encryptKey"]);
            Assert.Empty(TestApp.Boxes);
        }

        /// <summary>
        /// The program started as the README starts it, in a folder of its own with no data file:
        /// the first start copies Initialdb, upgrades it and answers the terminals. It listens on
        /// another loopback address, set in its own config, as the test run holds 127.0.0.1.
        /// </summary>
        [Fact]
        public void FirstStartCopiesAndUpgradesTheDataFileAndServesTheTerminals()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fsm-tests", Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string target = dir + file.Substring(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/').Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            string config = Path.Combine(dir, "FaceServerManager.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("\"127.0.0.1\"", "\"127.0.0.2\""));

            var program = Process.Start(new ProcessStartInfo("mono", "FaceServerManager.exe") { WorkingDirectory = dir, UseShellExecute = false });
            try
            {
                string answer = null;
                for (int i = 0; i < 120 && answer == null; i++)
                {
                    try
                    {
                        answer = new WebClient().DownloadString("http://127.0.0.2:30000/registerDevice?sn=NOSUCH");
                    }
                    catch (WebException)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
                Assert.Equal(2, (int)JObject.Parse(answer)["_code"]);
                using (var db = new SQLiteConnection("Data Source=" + Path.Combine(dir, "FaceData.accdb")))
                {
                    db.Open();
                    var cmd = new SQLiteCommand("select count(*) from sqlite_master where name in ('InterfaceAcceptTabel', 'TimeTable', 'TableColumnsStatus')", db);
                    Assert.Equal(3L, cmd.ExecuteScalar());
                }
            }
            finally
            {
                program.Kill();
                program.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
