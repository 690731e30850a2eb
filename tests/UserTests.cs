/*
 * Drives the user screen and its AlterUser dialog through their own event handlers, called by
 * reflection on TestApp's UI thread. After each click the tests check the data file, the facedata
 * photo folder, each device's staging folder under update_face and the queued command rows. Every
 * test begins with TestApp.FreshDb, seeds groups, devices and users through the managers, opens
 * the screen from the main menu and clicks handlers through Run. Dialogs that a handler opens are
 * answered by the action set with Dialogs. TestApp's timer posts that action to the UI thread. A
 * failure inside the action is kept in dialogError and rethrown by Run once the handler returns.
 * The manager instances and dialogError are static and shared by all the tests, and the offline
 * test restores GlobalHelper.IsOnLineModel in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FaceServerManager.Tests
{
    /// <summary>
    /// The user screen (FormUserManagement, AlterUser): jobs 16-28 and their offline mode (44).
    /// </summary>
    public class UserTests
    {
        /// <summary>
        /// One instance is used by every test, both to seed rows and to read them back for the
        /// asserts.
        /// </summary>
        static readonly UserManager users = new UserManager();
        static readonly CommandListManager commands = new CommandListManager();
        /// <summary>
        /// Written by the Dialogs wrapper on the UI thread and read and cleared by Run on the test
        /// thread. It is static because the posted dialog callback and the test body have no other
        /// shared place.
        /// </summary>
        static Exception dialogError;

        /// <summary>
        /// Master photos sit here as &lt;UserID&gt;.jpg, the name User writes and the asserts read.
        /// </summary>
        static string FaceData { get { return Path.Combine(TestApp.Dir, "facedata"); } }

        /// <summary>
        /// Path.Combine skips the empty default file name, so Staged("U-D1") is the device's folder
        /// itself and Staged("U-D1", "8.jpg") is a file in it.
        /// </summary>
        static string Staged(string sn, string file = "")
        {
            return Path.Combine(TestApp.Dir, "update_face", sn, file);
        }

        /// <summary>An empty scratch folder outside the program's folder.</summary>
        static string Temp()
        {
            // The folder has a fixed name, so each call wipes whatever an earlier test left there.
            // Each test that needs a scratch folder calls this only once.
            string dir = Path.Combine(Path.GetTempPath(), "fsm-user-tests");
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The new group's ID is read back by name, taking the first matching row, because
        /// AddUserGroup does not return it.
        /// </summary>
        static int Group(string name)
        {
            string err;
            new UserGroupManager().AddUserGroup(new UserGroupInfo { GroupName = name }, out err);
            return Convert.ToInt32(new UserGroupManager().SelectUserGroup(name, 0).Rows[0]["ID"]);
        }

        /// <summary>
        /// The global device list is reloaded before the lookup. Single throws if the SN is missing
        /// from the list or appears in it twice.
        /// </summary>
        static int Device(string sn)
        {
            string err;
            new DeviceManager().AddDevice(new DeviceInfo { SN = sn, DevName = sn }, out err);
            GlobalHelper.UpdateGolbalDevlist();
            return GlobalHelper.DeviceList.Single(d => d.SN == sn).ID;
        }

        /// <summary>A user row and, if asked, its master photo in facedata.</summary>
        static void User(int id, string name, int group, bool photo = true, int sex = 0)
        {
            // IdentityID and EmployeeNumber are given as empty text, so this user's staged line
            // has an empty third field, as in "5^Ann^^0^GA".
            string err;
            users.AddUser(new UserInfo { UserID = id, UserName = name, IsBan = "0", GroupID = group, IdentityID = "", Sex = sex, EmployeeNumber = "" }, out err);
            // With the default photo = true, the user gets a 100x120 JPEG named after its UserID.
            // Tests that need a user without a photo pass false.
            if (photo)
            {
                Jpeg(Path.Combine(FaceData, id + ".jpg"), 100, 120);
            }
        }

        /// <summary>
        /// The folder is created first, so this can write straight into facedata or a staging
        /// folder that does not exist yet. The image is one solid colour; only its size and format
        /// matter to the asserts.
        /// </summary>
        static void Jpeg(string path, int width, int height)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var bmp = new Bitmap(width, height))
            using (var fs = new FileStream(path, FileMode.Create))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.SteelBlue);
                }
                bmp.Save(fs, ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// The image is read from a read-only stream, and both the stream and the image are
        /// disposed before returning, so the file is released afterwards. The out flag tells
        /// whether the stored file really is a JPEG.
        /// </summary>
        static Size ImageSize(string path, out bool jpeg)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var img = Image.FromStream(fs))
            {
                jpeg = img.RawFormat.Equals(ImageFormat.Jpeg);
                return img.Size;
            }
        }

        /// <summary>Opens the user screen from the menu, as a user does.</summary>
        static FormUserManagement Open()
        {
            // The current MDI child is read inside the same UI call that clicked the menu. If the
            // menu opened a different screen, screen stays null and the assert fails.
            FormUserManagement screen = null;
            TestApp.Ui(() =>
            {
                TestApp.Click(TestApp.Main, "tsmiMemberManager_Click");
                screen = TestApp.Main.CurrentMdiChild as FormUserManagement;
            });
            Assert.NotNull(screen);
            return screen;
        }

        static DataGridView Grid(FormUserManagement screen)
        {
            // The grid is a private field of the screen, so it is read by reflection.
            return TestApp.Get<DataGridView>(screen, "dgvUser");
        }

        static List<int> Shown(FormUserManagement screen)
        {
            // Only the rows of the current page are read, in the order the grid shows them.
            var ids = new List<int>();
            TestApp.Ui(() =>
            {
                foreach (DataGridViewRow row in Grid(screen).Rows)
                {
                    ids.Add(Convert.ToInt32(row.Cells["dgv_UserID"].Value));
                }
            });
            return ids;
        }

        /// <summary>Makes the user's row the current one (the row a right click picks).</summary>
        static void Pick(FormUserManagement screen, int userId)
        {
            // This must run on the UI thread; callers wrap it in TestApp.Ui. Single throws if the
            // user is not on the current page.
            var grid = Grid(screen);
            var row = grid.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["dgv_UserID"].Value) == userId);
            grid.CurrentCell = row.Cells["dgv_UserName"];
        }

        /// <summary>
        /// Ticks rows from..to of the current page as the screen's hint says: click one row, then
        /// Shift on another.
        /// </summary>
        static void Range(FormUserManagement screen, int from, int to)
        {
            // The screen's mouse and key handlers are called directly with made-up event
            // arguments. From may be greater than to: Range(screen, 1, 0) ticks rows 0 and 1, as
            // the selection test shows.
            TestApp.Ui(() =>
            {
                var grid = Grid(screen);
                grid.Focus();
                grid.CurrentCell = grid.Rows[from].Cells["dgv_UserName"];
                TestApp.Call(screen, "dgvUser_MouseClick", grid, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                grid.CurrentCell = grid.Rows[to].Cells["dgv_UserName"];
                TestApp.Call(screen, "dgvUser_KeyUp", grid, new KeyEventArgs(Keys.ShiftKey));
            });
        }

        /// <summary>Clicks a row's check box: the grid toggles it, then raises CellContentClick.</summary>
        static void Tick(FormUserManagement screen, int row)
        {
            // The grid's own protected OnCellContentClick is called, not a handler of the screen.
            // This makes the grid raise CellContentClick, so every subscriber runs as it would on
            // a real click.
            TestApp.Ui(() =>
            {
                var grid = Grid(screen);
                grid.CurrentCell = grid.Rows[row].Cells["dgv_Select"];
                TestApp.Call(grid, "OnCellContentClick", new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, row));
            });
        }

        /// <summary>The ticks the grid draws on the current page (the cells' formatted values).</summary>
        static List<bool> Drawn(FormUserManagement screen)
        {
            // The cells' formatted values are read, not their stored values, so the result matches
            // what the page shows.
            var drawn = new List<bool>();
            TestApp.Ui(() =>
            {
                foreach (DataGridViewRow row in Grid(screen).Rows)
                {
                    // Comparing with true.Equals turns a null or a non-bool formatted value into
                    // false, with no cast that could throw.
                    drawn.Add(true.Equals(row.Cells["dgv_Select"].FormattedValue));
                }
            });
            return drawn;
        }

        /// <summary>UserIDs ticked in the screen's full result (what the batch buttons read).</summary>
        static List<int> Ticked(FormUserManagement screen)
        {
            // The "select" column is compared through ToString, so DBNull and False both count as
            // unticked. The IDs are sorted so the asserts can compare fixed lists.
            return TestApp.Get<DataTable>(screen, "recorddtSource").Rows.Cast<DataRow>()
                .Where(r => r["select"].ToString() == "True").Select(r => Convert.ToInt32(r["UserID"])).OrderBy(i => i).ToList();
        }

        static DataTable Commands(int devId)
        {
            // All command rows queued for one device are returned, in whatever order the manager
            // gives them. Tests that expect more than one row sort or filter them.
            return commands.SelectComTable(devId, "", "", 0);
        }

        /// <summary>A workbook with the import's columns and one user's row.</summary>
        static void Workbook(IWorkbook book, string path, params object[] user)
        {
            // Row 0 holds the headers and row 1 the user. Each row is fetched or created for every
            // column, so each row is made only once. Values must come in the same order as names.
            // An int becomes a numeric cell and anything else is cast to string, so at least six
            // values, each an int or a string, are needed.
            var sheet = book.CreateSheet("Sheet1");
            string[] names = { "UserID", "UserName", "GroupID", "EmployeeNumber", "Sex", "IdentityID" };
            for (int c = 0; c < names.Length; c++)
            {
                (sheet.GetRow(0) ?? sheet.CreateRow(0)).CreateCell(c).SetCellValue(names[c]);
                var cell = (sheet.GetRow(1) ?? sheet.CreateRow(1)).CreateCell(c);
                if (user[c] is int n)
                {
                    cell.SetCellValue(n);
                }
                else
                {
                    cell.SetCellValue((string)user[c]);
                }
            }
            using (var fs = File.Create(path))
            {
                book.Write(fs);
            }
        }

        /// <summary>Rows a query finds in the current data file.</summary>
        static int Count(string sql)
        {
            users.SelectUserTable();
            // The SQL is run against the current data file, and only the number of rows is
            // returned. The asserts use it to check tables the managers have no query for.
            return AccessHelper.GetTable(sql).Rows.Count;
        }

        static string[] Lines(string sn)
        {
            // This throws if nothing was staged for the device. Each line is
            // UserID^name^IdentityID^sex^group name. For example, the added user in the add test
            // gives "8^Eve^ID-Eve^1^Staff": UserID 8, the name typed in, "ID-" plus the name, the
            // sex value 1 and the group's name.
            return File.ReadAllLines(Staged(sn, "configure.txt"));
        }

        /// <summary>
        /// Answers dialogs with the action. An error cancels the dialog and fails the test after
        /// the handler returns (see Run).
        /// </summary>
        static void Dialogs(Action<Form> answer)
        {
            // The earlier error is cleared before the new answer is set. The wrapper becomes
            // TestApp.OnDialog, so it also receives dialogs opened from inside a dialog, such as
            // the file chooser AlterUser opens. The answer actions branch on the form's type for
            // that reason.
            dialogError = null;
            TestApp.OnDialog = f =>
            {
                try
                {
                    answer(f);
                }
                catch (Exception ex)
                {
                    dialogError = ex;
                    // Cancelling closes the modal form, so the handler that opened it returns
                    // instead of waiting for a form nobody will answer.
                    f.DialogResult = DialogResult.Cancel;
                }
            };
        }

        /// <summary>Clicks a handler of the screen on the UI thread, then reports a dialog error.</summary>
        static void Run(FormUserManagement screen, string handler)
        {
            // TestApp.Ui already rethrows errors from the handler itself. A failure inside a
            // dialog is caught by the wrapper instead, so without this check it would go unseen.
            TestApp.Ui(() => TestApp.Click(screen, handler));
            var error = dialogError;
            dialogError = null;
            if (error != null)
            {
                // The texts of the message boxes shown since FreshDb are added, because a refused
                // save or import usually explains itself in one of them.
                throw new Exception("dialog: " + error.Message + " / boxes: " + string.Join(" | ", TestApp.Boxes), error);
            }
        }

        /// <summary>Clicks AlterUser's Save; a refused save fails the test instead of leaving the form open.</summary>
        static void Save(Form f)
        {
            // An accepted save leaves DialogResult at OK. Throwing here lets the Dialogs wrapper
            // cancel the form and fail the test, instead of leaving the form open while the
            // handler waits.
            TestApp.Click(f, "btnSave_Click");
            if (f.DialogResult != DialogResult.OK)
            {
                throw new Exception("save refused");
            }
        }

        /// <summary>
        /// Mono shows a file or folder chooser as a modal CommonDialog+DialogForm whose "owner" is
        /// the dialog object. A folder is chosen by setting SelectedPath and accepting; a file by
        /// going to it and clicking Open.
        /// </summary>
        static void Choose(Form f, string path)
        {
            // The private "owner" field holds the dialog component that the chooser form belongs
            // to.
            var owner = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            var folder = owner as FolderBrowserDialog;
            if (folder != null)
            {
                folder.SelectedPath = path;
                // Setting DialogResult to OK closes the folder chooser as if OK had been pressed.
                // The folder dialog then returns SelectedPath.
                f.DialogResult = DialogResult.OK;
                return;
            }
            // The file's folder is opened first: Open refuses a file while the chooser shows a
            // folder that does not exist (such as a remembered Desktop).
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Both private methods are looked up on typeof(FileDialog) because reflection does not
            // return private members that a base class declares when it is asked on the derived
            // type.
            typeof(FileDialog).GetMethod("SetFileAndDirectory", flags).Invoke(owner, new object[] { path });
            typeof(FileDialog).GetMethod("OnClickOpenSaveButton", flags).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Adds a user through AlterUser with a photo picked from a file; returns the UserID the
        /// form offered.
        /// </summary>
        static string AddWithPhotoFile(FormUserManagement screen, string name, string photo)
        {
            string offered = null;
            Dialogs(f =>
            {
                if (f is AlterUser)
                {
                    // The offered UserID is read before anything is typed, so the caller can check
                    // how the form numbers a new user.
                    offered = TestApp.Get<TextBox>(f, "tbxSUID").Text;
                    TestApp.Get<TextBox>(f, "tbxUserName").Text = name;
                    TestApp.Get<TextBox>(f, "txtIdentityID").Text = "ID-" + name;
                    // The sex combo is set by its value, not its index. The add test then expects
                    // Sex "1" in the stored row.
                    TestApp.Get<ComboBox>(f, "cbxSex").SelectedValue = "1";
                    // The chosen path is shown from the UI thread.
                    Thread ui = Thread.CurrentThread, shown = null;
                    // The handler records which thread changed the path box. The assert below
                    // requires it to be the thread that runs this dialog callback.
                    TestApp.Get<TextBox>(f, "textBox7").TextChanged += (s, e) => shown = Thread.CurrentThread;
                    TestApp.Click(f, "btnGetPhoto_Click");
                    // The file is chosen on a thread of its own; wait for its photo.
                    var pic = TestApp.Get<PictureBox>(f, "picFacePhoto");
                    // The loop waits at most 20 seconds in 20 ms steps. DoEvents keeps the message
                    // loop turning, so TestApp's timer can answer the chooser and posted updates
                    // reach the picture box. If no photo arrives, shown stays null and Assert.Same
                    // fails.
                    for (var end = DateTime.Now.AddSeconds(20); pic.Image == null && DateTime.Now < end; Thread.Sleep(20))
                    {
                        Application.DoEvents();
                    }
                    Assert.Same(ui, shown);
                    Save(f);
                }
                else
                {
                    Choose(f, photo);
                }
            });
            // Offered stays null if AlterUser never opened.
            Run(screen, "btnAddUser_Click");
            return offered;
        }

        [Fact]
        public void SearchFiltersByNameIdAndGroupAndPages()
        {
            TestApp.FreshDb();
            // Without a group the menu opens the group screen instead.
            TestApp.Ui(() => TestApp.Click(TestApp.Main, "tsmiMemberManager_Click"));
            Assert.IsNotType<FormUserManagement>(TestApp.Main.CurrentMdiChild);

            // Three users go into GA and two into GB, none with a photo, so the grid's rows come
            // only from the data file.
            int a = Group("GA"), b = Group("GB");
            User(1, "Ann", a, false);
            User(2, "Bob", a, false);
            User(3, "Annie", b, false);
            User(4, "Carl", b, false);
            User(5, "Dan", a, false);
            var screen = Open();
            // The first page lists all five users in UserID order.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Shown(screen));

            // With two rows per page, the 5 records fill 3 pages: 2 + 2 + 1.
            TestApp.Ui(() => TestApp.Get<TextBox>(screen, "txtRow4Page").Text = "2");
            Run(screen, "btnSearch_Click");
            Assert.Equal(new[] { 1, 2 }, Shown(screen));
            Assert.Equal("3", TestApp.Get<Label>(screen, "labPageCount").Text);
            Assert.Equal("5", TestApp.Get<Label>(screen, "labRecordCount").Text);
            Run(screen, "btnNextPage_Click");
            Assert.Equal(new[] { 3, 4 }, Shown(screen));
            Run(screen, "btnLastPage_Click");
            Assert.Equal(new[] { 5 }, Shown(screen));
            // Next on the last page stays on it, still showing user 5.
            Run(screen, "btnNextPage_Click");
            Assert.Equal(new[] { 5 }, Shown(screen));
            Run(screen, "btnPreviousPage_Click");
            Assert.Equal(new[] { 3, 4 }, Shown(screen));
            Run(screen, "btnTopPage_Click");
            Assert.Equal(new[] { 1, 2 }, Shown(screen));

            TestApp.Ui(() =>
            {
                // A page of 100 rows puts every match on one page, so the filters can be checked
                // on their own.
                TestApp.Get<TextBox>(screen, "txtRow4Page").Text = "100";
                TestApp.Get<TextBox>(screen, "txtUserName").Text = "Ann";
            });
            Run(screen, "btnSearch_Click");
            // The name filter matches part of a name: "Ann" finds both user 1 and user 3.
            Assert.Equal(new[] { 1, 3 }, Shown(screen));
            TestApp.Ui(() => TestApp.Get<ComboBox>(screen, "cbxUserGroup").SelectedValue = b);
            Run(screen, "btnSearch_Click");
            Assert.Equal(new[] { 3 }, Shown(screen));
            TestApp.Ui(() =>
            {
                TestApp.Get<TextBox>(screen, "txtUserName").Text = "";
                // Index 0 of the group combo does not limit the list to GA, because user 4, who is
                // in GB, is still found by its ID.
                TestApp.Get<ComboBox>(screen, "cbxUserGroup").SelectedIndex = 0;
                TestApp.Get<TextBox>(screen, "txtUserID").Text = "4";
            });
            Run(screen, "btnSearch_Click");
            Assert.Equal(new[] { 4 }, Shown(screen));
        }

        [Fact]
        public void AddUserWithPhotoFromFileSavesRowPhotoStatesCommandsAndStaging()
        {
            TestApp.FreshDb();
            int g = Group("Staff");
            int d1 = Device("U-D1"), d2 = Device("U-D2");
            // User 7 already exists, so the form's numbering (largest UserID plus one) offers 8.
            User(7, "Old", g);
            var screen = Open();
            string photo = Path.Combine(Temp(), "wide.jpg");
            // An 800x400 photo is wider than the stored limit. Scaled to 640 wide with its ratio
            // kept, it becomes 640x320 (400 × 640 / 800).
            Jpeg(photo, 800, 400);

            string offered = AddWithPhotoFile(screen, "Eve", photo);

            // UserID numbering: the largest UserID plus one.
            Assert.Equal("8", offered);
            var row = users.SelectUserTable("", 8, 0).Rows.Cast<DataRow>().Single();
            Assert.Equal("Eve", row["UserName"]);
            Assert.Equal(g, Convert.ToInt32(row["GroupID"]));
            Assert.Equal("1", row["Sex"].ToString());
            Assert.Equal("0", row["IsBan"].ToString());
            Assert.Contains(8, Shown(screen));

            // The photo lands in facedata as a JPEG at most 640 wide.
            string master = Path.Combine(FaceData, "8.jpg");
            bool jpeg;
            Assert.Equal(new Size(640, 320), ImageSize(master, out jpeg));
            Assert.True(jpeg);

            // One send state, one UPDATE_FACE command and one staged line per device.
            foreach (var dev in new[] { Tuple.Create(d1, "U-D1"), Tuple.Create(d2, "U-D2") })
            {
                Assert.Equal("0", users.SelectPicSendState(dev.Item1, "", 8, "").Rows.Cast<DataRow>().Single()["IsSend"].ToString());
                var com = Commands(dev.Item1).Rows.Cast<DataRow>().Single();
                Assert.Equal(8, Convert.ToInt32(com["UserID"]));
                // ComType "1" is the photo command. The ban and unban tests expect "2", and the
                // delete tests expect "3".
                Assert.Equal("1", com["ComType"].ToString());
                Assert.Equal("0", com["State"].ToString());
                // The command's filesize must equal the stored master's size, so the command
                // describes the resized file, not the chosen 800x400 one.
                Assert.Contains("\"filesize\":" + new FileInfo(master).Length, com["CommandContent"].ToString());
                Assert.True(File.Exists(Staged(dev.Item2, "8.jpg")));
                Assert.Equal(new[] { "8^Eve^ID-Eve^1^Staff" }, Lines(dev.Item2));
            }
        }

        [Fact]
        public void EditUserUpdatesRowKeepsPhotoAndRequeuesIt()
        {
            TestApp.FreshDb();
            int g = Group("GA"), g2 = Group("GB");
            int d = Device("U-D1");
            User(3, "Carl", g, sex: 1);
            // The master photo's bytes are saved before the edit, to prove afterwards that an edit
            // without a new shot leaves the file untouched.
            byte[] before = File.ReadAllBytes(Path.Combine(FaceData, "3.jpg"));
            var screen = Open();

            // The player is captured inside the dialog so it can still be checked after the form
            // has closed.
            AForge.Controls.VideoSourcePlayer camera = null;
            Dialogs(f =>
            {
                // The stored gender must come preselected: it is not picked again.
                TestApp.Get<TextBox>(f, "tbxUserName").Text = "Carla";
                TestApp.Get<ComboBox>(f, "cbxUserGroup").SelectedValue = g2;
                // The camera opened without a shot keeps the photo and stops when the form closes.
                camera = TestApp.Get<AForge.Controls.VideoSourcePlayer>(f, "visFaceVideo");
                TestApp.Click(f, "btnOpenCamera_Click");
                Save(f);
            });
            TestApp.Ui(() => Pick(screen, 3));
            Run(screen, "tsmiAlterInfo_Click");

            var row = users.SelectUserTable("", 3, 0).Rows.Cast<DataRow>().Single();
            Assert.Equal("Carla", row["UserName"]);
            Assert.Equal(g2, Convert.ToInt32(row["GroupID"]));
            Assert.Equal("1", row["Sex"].ToString());
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(FaceData, "3.jpg")));
            // A VideoSource of null shows the camera was stopped when the form closed.
            Assert.Null(camera.VideoSource);
            Assert.Equal("0", users.SelectPicSendState(d, "", 3, "").Rows.Cast<DataRow>().Single()["IsSend"].ToString());
            Assert.Equal(3, Convert.ToInt32(Commands(d).Rows.Cast<DataRow>().Single()["UserID"]));
            // The staged line carries the new name and the new group's name, GB, and keeps the
            // stored sex of 1.
            Assert.Equal(new[] { "3^Carla^^1^GB" }, Lines("U-D1"));
        }

        [Fact]
        public void DeleteUserRemovesRowsPhotosAndStagedLineAndQueuesDelete()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            int d = Device("U-D1");
            User(5, "Ann", g);
            User(6, "Bob", g);
            string err;
            users.AddSendState(new SendState4FaceInfo { DevID = d, UserID = 5, IsSend = "0" }, out err);
            // ComID comes from GetMaxComID, so the seeded photo command gets the number the
            // program would give it next.
            commands.AddCommand(new CommandListInfo { ComID = commands.GetMaxComID(), DevID = d, UserID = 5, ComType = "1", State = "0", CommandContent = "{}" }, out err);
            // Records for both users are added, so the delete can be shown to remove only user 5's
            // records.
            new RecordManager().AddRecord(new RecordInfo { RecordID = 1, DevID = d, UserID = 5, RecordTime = "2024-01-02 03:04:05", PicPath = "" }, out err);
            new RecordManager().AddRecord(new RecordInfo { RecordID = 2, DevID = d, UserID = 6, RecordTime = "2024-01-02 03:04:05", PicPath = "" }, out err);
            Directory.CreateDirectory(Staged("U-D1"));
            File.WriteAllText(Staged("U-D1", "configure.txt"), "5^Ann^^0^GA\r\n6^Bob^^0^GA\r\n");
            File.Copy(Path.Combine(FaceData, "5.jpg"), Staged("U-D1", "5.jpg"));
            var screen = Open();

            // Refusing the question leaves everything.
            TestApp.BoxAnswer = DialogResult.Cancel;
            TestApp.Ui(() => Pick(screen, 5));
            Run(screen, "tsmiDelInfo_Click");
            Assert.Equal(1, users.SelectUserTable("", 5, 0).Rows.Count);

            TestApp.BoxAnswer = DialogResult.OK;
            TestApp.Ui(() => Pick(screen, 5));
            Run(screen, "tsmiDelInfo_Click");

            Assert.Equal(0, users.SelectUserTable("", 5, 0).Rows.Count);
            Assert.Equal(new[] { 6 }, Shown(screen));
            Assert.Equal(0, Count("select * from SendState4Face where UserID=5"));
            Assert.Equal(0, Count("select * from RecordLog where UserID=5"));
            Assert.Equal(1, Count("select * from RecordLog where UserID=6"));
            // Before the delete, one photo command was queued for user 5. Single now finds one
            // row, the delete command, so that photo command no longer remains.
            var com = Commands(d).Rows.Cast<DataRow>().Single();
            Assert.Equal("3", com["ComType"].ToString());
            Assert.Contains("DELETE_USER", com["CommandContent"].ToString());
            Assert.False(File.Exists(Path.Combine(FaceData, "5.jpg")));
            Assert.False(File.Exists(Staged("U-D1", "5.jpg")));
            Assert.Equal(new[] { "6^Bob^^0^GA" }, Lines("U-D1"));
        }

        [Fact]
        public void AddUserWithCameraShotSavesTheShot()
        {
            TestApp.FreshDb();
            Group("GA");
            Device("U-D1");
            var screen = Open();
            // The dialog opens the camera, takes a shot and saves, with no photo file chosen.
            Dialogs(f =>
            {
                TestApp.Get<TextBox>(f, "tbxUserName").Text = "Cam";
                TestApp.Click(f, "btnOpenCamera_Click");
                TestApp.Click(f, "btnTakeShot_Click");
                Save(f);
            });
            Run(screen, "btnAddUser_Click");

            // The data file holds no users yet, so the new user gets UserID 1.
            Assert.Equal("Cam", users.SelectUserTable("", 1, 0).Rows[0]["UserName"]);
            bool jpeg;
            // The shot is stored at 640x480, the size the test expects for the frame taken by the
            // camera.
            Assert.Equal(new Size(640, 480), ImageSize(Path.Combine(FaceData, "1.jpg"), out jpeg));
            Assert.True(File.Exists(Staged("U-D1", "1.jpg")));
        }

        [Fact]
        public void BanUserFlagsItQueuesDisableAndWithdrawsStagedLine()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            int d = Device("U-D1");
            User(5, "Ann", g);
            User(6, "Bob", g);
            Directory.CreateDirectory(Staged("U-D1"));
            // The staged file lists both users, so the ban can be shown to remove only user 5's
            // line.
            File.WriteAllText(Staged("U-D1", "configure.txt"), "5^Ann^^0^GA\r\n6^Bob^^0^GA\r\n");
            File.Copy(Path.Combine(FaceData, "5.jpg"), Staged("U-D1", "5.jpg"));
            var screen = Open();

            TestApp.Ui(() => Pick(screen, 5));
            Run(screen, "tsmiBanPower_Click");

            Assert.Equal("1", users.SelectUserTable("", 5, 0).Rows[0]["IsBan"].ToString());
            // The ban is also copied to the device's send-state row for the user.
            Assert.Equal("1", users.SelectPicSendState(d, "", 5, "").Rows.Cast<DataRow>().Single()["IsBan"].ToString());
            var com = Commands(d).Rows.Cast<DataRow>().Single();
            Assert.Equal("2", com["ComType"].ToString());
            Assert.Contains("DISABLED_USER", com["CommandContent"].ToString());
            Assert.False(File.Exists(Staged("U-D1", "5.jpg")));
            Assert.Equal(new[] { "6^Bob^^0^GA" }, Lines("U-D1"));
        }

        [Fact]
        public void UnbanUserClearsFlagQueuesUnbanAndStagesItAgain()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            int d = Device("U-D1");
            User(5, "Ann", g);
            User(6, "Bob", g, false);
            string err;
            // Both users are banned first. Only user 5 has a photo, so the unban can be checked
            // with and without one.
            users.BanUser(5, "1", out err);
            users.BanUser(6, "1", out err);
            var screen = Open();

            TestApp.Ui(() => Pick(screen, 5));
            Run(screen, "tsmiReleasePower_Click");

            Assert.Equal("0", users.SelectUserTable("", 5, 0).Rows[0]["IsBan"].ToString());
            Assert.Equal("0", users.SelectPicSendState(d, "", 5, "").Rows.Cast<DataRow>().Single()["IsBan"].ToString());
            var com = Commands(d).Rows.Cast<DataRow>().Single();
            Assert.Equal("2", com["ComType"].ToString());
            Assert.Contains("UNBAN_USER", com["CommandContent"].ToString());
            // Unbanning stages the photo and the line again, in the same way an add does.
            Assert.True(File.Exists(Staged("U-D1", "5.jpg")));
            Assert.Equal(new[] { "5^Ann^^0^GA" }, Lines("U-D1"));

            // A user without a photo is unbanned too; only its photo and line are not staged.
            TestApp.Ui(() => Pick(screen, 6));
            Run(screen, "tsmiReleasePower_Click");
            Assert.Equal("0", users.SelectUserTable("", 6, 0).Rows[0]["IsBan"].ToString());
            // Two commands are queued by now, so user 6's row is picked out by its UserID.
            Assert.Contains("UNBAN_USER", Commands(d).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["UserID"]) == 6)["CommandContent"].ToString());
            Assert.Equal(new[] { "5^Ann^^0^GA" }, Lines("U-D1"));
        }

        [Fact]
        public void ResendOneUserMarksItUnsentQueuesPhotoAndKeepsOneStagedLine()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            int d = Device("U-D1");
            User(5, "Ann", g);
            User(6, "Bob", g, false);
            string err;
            users.AddSendState(new SendState4FaceInfo { DevID = d, UserID = 5, IsSend = "0" }, out err);
            // The state is first marked as sent, so the resend has something to flip back to "0".
            users.UpdateSendState(new SendState4FaceInfo { DevID = d, UserID = 5, IsSend = "1" }, out err);
            Directory.CreateDirectory(Staged("U-D1"));
            // An outdated line for user 5 is staged in advance. After the resend, the file holds
            // exactly one line with the current name, not two.
            File.WriteAllText(Staged("U-D1", "configure.txt"), "5^Old^^0^GA\r\n");
            var screen = Open();

            TestApp.Ui(() => Pick(screen, 5));
            Run(screen, "tsmiReDo_Click");

            Assert.Equal("0", users.SelectPicSendState(d, "", 5, "").Rows.Cast<DataRow>().Single()["IsSend"].ToString());
            var com = Commands(d).Rows.Cast<DataRow>().Single();
            Assert.Equal("1", com["ComType"].ToString());
            Assert.Contains("\"filesize\":" + new FileInfo(Path.Combine(FaceData, "5.jpg")).Length, com["CommandContent"].ToString());
            Assert.True(File.Exists(Staged("U-D1", "5.jpg")));
            Assert.Equal(new[] { "5^Ann^^0^GA" }, Lines("U-D1"));

            // A user without a photo: marked unsent, but no photo is queued or staged for it.
            TestApp.Ui(() => Pick(screen, 6));
            Run(screen, "tsmiReDo_Click");
            Assert.Equal("0", users.SelectPicSendState(d, "", 6, "").Rows.Cast<DataRow>().Single()["IsSend"].ToString());
            // The count is still 1: user 6, who has no photo, got no command.
            Assert.Equal(1, Commands(d).Rows.Count);
            Assert.Equal(new[] { "5^Ann^^0^GA" }, Lines("U-D1"));
        }

        [Fact]
        public void SelectUsersByTickShiftRangeAndAllAcrossPages()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            for (int i = 1; i <= 4; i++)
            {
                User(i, "U" + i, g, false);
            }
            var screen = Open();
            // Two rows per page over four users makes two pages.
            TestApp.Ui(() => TestApp.Get<TextBox>(screen, "txtRow4Page").Text = "2");
            Run(screen, "btnSearch_Click");

            // Range(1, 0) ticks rows 1 and 0 of page 1, that is, users 1 and 2.
            Range(screen, 1, 0);
            Assert.Equal(new[] { true, true }, Drawn(screen));
            Run(screen, "btnNextPage_Click");
            // Row 1 of page 2 is user 4.
            Tick(screen, 1);
            // The tick stays drawn when another row is clicked.
            TestApp.Ui(() => Grid(screen).CurrentCell = Grid(screen).Rows[0].Cells["dgv_UserName"]);
            Assert.Equal(new[] { false, true }, Drawn(screen));
            // The ticks come from both pages: 1 and 2 from the first page, and 4 from the second.
            Assert.Equal(new[] { 1, 2, 4 }, Ticked(screen));
            // The ticks live in the full result, so they come back with their page.
            Run(screen, "btnTopPage_Click");
            Assert.Equal(new[] { true, true }, Drawn(screen));

            // Check-all ticks every row of the full result, including the page not shown, and
            // unchecking it clears them all.
            TestApp.Ui(() => TestApp.Get<CheckBox>(screen, "cbxCheckAll").Checked = true);
            Assert.Equal(new[] { 1, 2, 3, 4 }, Ticked(screen));
            Assert.Equal(new[] { true, true }, Drawn(screen));
            TestApp.Ui(() => TestApp.Get<CheckBox>(screen, "cbxCheckAll").Checked = false);
            Assert.Empty(Ticked(screen));
            Assert.Equal(new[] { false, false }, Drawn(screen));
        }

        [Fact]
        public void BatchResendGoesOnlyToTheCheckedDevices()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            int d1 = Device("U-D1"), d2 = Device("U-D2");
            User(1, "Ann", g);
            User(2, "Bob", g);
            User(3, "Cid", g);
            var screen = Open();
            // Rows 1 and 2 of the first page are users 2 and 3. The default page size shows all
            // three users.
            Range(screen, 1, 2);

            Dialogs(f =>
            {
                ((FormDevicesChoose)f).treeView1.Nodes["U-D1"].Checked = true;
                TestApp.Click(f, "btnOK_Click");
            });
            Run(screen, "btnBatchReDo_Click");

            Assert.Equal(new[] { 2, 3 }, Commands(d1).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["UserID"])).OrderBy(i => i));
            Assert.Equal(0, Commands(d2).Rows.Count);
            Assert.Equal(2, users.SelectPicSendState(d1, "", 0, "0").Rows.Count);
            Assert.Equal(0, users.SelectPicSendState(d2).Rows.Count);
            Assert.Equal(new[] { "2^Bob^^0^GA", "3^Cid^^0^GA" }, Lines("U-D1"));
            // The unchecked device gets no command, no send state and no staged file.
            Assert.False(File.Exists(Staged("U-D2", "configure.txt")));
        }

        [Fact]
        public void BatchDeleteRemovesOnlyTheTickedUsers()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            int d = Device("U-D1");
            User(1, "Ann", g);
            User(2, "Bob", g);
            User(3, "Cid", g);
            string err;
            // A photo command is queued for user 1 in advance. After the delete, it must be gone,
            // replaced by the single batch command.
            commands.AddCommand(new CommandListInfo { ComID = commands.GetMaxComID(), DevID = d, UserID = 1, ComType = "1", State = "0", CommandContent = "{}" }, out err);
            Directory.CreateDirectory(Staged("U-D1"));
            File.WriteAllText(Staged("U-D1", "configure.txt"), "1^Ann^^0^GA\r\n2^Bob^^0^GA\r\n3^Cid^^0^GA\r\n");
            foreach (int id in new[] { 1, 2, 3 })
            {
                File.Copy(Path.Combine(FaceData, id + ".jpg"), Staged("U-D1", id + ".jpg"));
            }
            var screen = Open();
            // Rows 0 and 1 tick users 1 and 2. User 3 must keep its photo, its staged file and its
            // line.
            Range(screen, 0, 1);

            Run(screen, "btnBatchDel_Click");

            Assert.Equal(new[] { 3 }, Shown(screen));
            Assert.Equal(1, users.SelectUserTable().Rows.Count);
            var com = Commands(d).Rows.Cast<DataRow>().Single();
            // The batch command is not tied to one user: UserID is 0, and the deleted IDs go into
            // the command's uids list.
            Assert.Equal(0, Convert.ToInt32(com["UserID"]));
            Assert.Equal("3", com["ComType"].ToString());
            var content = JObject.Parse(com["CommandContent"].ToString());
            Assert.Equal("BATCH_DELETE_USER", (string)content["type"]);
            Assert.Equal(new[] { 1, 2 }, content["uids"].Select(t => (int)t));
            Assert.False(File.Exists(Path.Combine(FaceData, "1.jpg")));
            Assert.False(File.Exists(Staged("U-D1", "2.jpg")));
            Assert.True(File.Exists(Staged("U-D1", "3.jpg")));
            Assert.Equal(new[] { "3^Cid^^0^GA" }, Lines("U-D1"));

            // Without a staged configure.txt the ticked user still goes, with its records and photo.
            File.Delete(Staged("U-D1", "configure.txt"));
            new RecordManager().AddRecord(new RecordInfo { RecordID = 1, DevID = d, UserID = 3, RecordTime = "2024-01-02 03:04:05", PicPath = "" }, out err);
            // Only user 3 is left, in row 0, so Range(0, 0) ticks just that user.
            Range(screen, 0, 0);
            Run(screen, "btnBatchDel_Click");
            Assert.Empty(Shown(screen));
            Assert.Equal(0, Count("select * from RecordLog where UserID=3"));
            Assert.False(File.Exists(Path.Combine(FaceData, "3.jpg")));
        }

        [Fact]
        public void ImportFromExcelAddsAndUpdatesUsersWithTheirPhotos()
        {
            TestApp.FreshDb();
            int g = Group("Staff");
            int d = Device("U-D1");
            // User 2 already exists, so the import must update that row while adding user 1.
            User(2, "Old", g);
            // The chosen folder holds a UserInfo folder with the workbook and <UserID>.jpg photos.
            string root = Temp();
            string folder = Path.Combine(root, "UserInfo");
            Directory.CreateDirectory(folder);
            // Both workbook formats are read: Ann comes from an .xls, Bob from an .xlsx.
            Workbook(new HSSFWorkbook(), Path.Combine(folder, "a.xls"), 1, "Ann", g, "E1", "MAN", "ID1");
            // "MAN" in the first workbook is expected to be stored as Sex 0. The other workbook's
            // sex text is expected as 1.
            Workbook(new XSSFWorkbook(), Path.Combine(folder, "b.xlsx"), 2, "Bob", g, "E2", "女", "ID2");
            // The 800x600 photo is scaled to 640x480 (600 × 640 / 800). The 200x200 photo is
            // within the limit.
            Jpeg(Path.Combine(folder, "1.jpg"), 800, 600);
            Jpeg(Path.Combine(folder, "2.jpg"), 200, 200);
            var screen = Open();

            // The folder chooser gets the parent folder, root, not the UserInfo folder itself.
            Dialogs(f => Choose(f, root));
            Run(screen, "btnExcelImport_Click");

            var ann = users.SelectUserTable("", 1, 0).Rows.Cast<DataRow>().Single();
            Assert.Equal("Ann", ann["UserName"]);
            Assert.Equal(g, Convert.ToInt32(ann["GroupID"]));
            Assert.Equal("0", ann["Sex"].ToString());
            Assert.Equal("E1", ann["EmployeeNumber"]);
            Assert.Equal("ID1", ann["IdentityID"]);
            var bob = users.SelectUserTable("", 2, 0).Rows.Cast<DataRow>().Single();
            Assert.Equal("Bob", bob["UserName"]);
            Assert.Equal("1", bob["Sex"].ToString());
            bool jpeg;
            Assert.Equal(new Size(640, 480), ImageSize(Path.Combine(FaceData, "1.jpg"), out jpeg));
            Assert.Equal(2, users.SelectPicSendState(d, "", 0, "0").Rows.Count);
            // The lines are sorted before comparing, because the order in which the two workbooks
            // are read is not asserted.
            Assert.Equal(new[] { "1^Ann^ID1^0^Staff", "2^Bob^ID2^1^Staff" }, Lines("U-D1").OrderBy(l => l));
            Assert.Equal(new[] { 1, 2 }, Shown(screen));
        }

        [Fact]
        public void ExportCopiesTheStagingTreeToTheChosenFolder()
        {
            TestApp.FreshDb();
            Group("GA");
            Device("U-D1");
            Directory.CreateDirectory(Staged("U-D1"));
            File.WriteAllText(Staged("U-D1", "configure.txt"), "1^Ann^^0^GA\r\n");
            Jpeg(Staged("U-D1", "1.jpg"), 50, 50);
            string usb = Temp();
            // A folder that already sits on the target lets the test show the old tree is
            // replaced, not merged.
            Directory.CreateDirectory(Path.Combine(usb, "update_face", "OLD"));
            var screen = Open();

            Dialogs(f => Choose(f, usb));
            Run(screen, "btnSend_Click");

            // The text must match exactly, line ending included, so the file is copied unchanged.
            Assert.Equal("1^Ann^^0^GA\r\n", File.ReadAllText(Path.Combine(usb, "update_face", "U-D1", "configure.txt")));
            Assert.Equal(File.ReadAllBytes(Staged("U-D1", "1.jpg")), File.ReadAllBytes(Path.Combine(usb, "update_face", "U-D1", "1.jpg")));
            // The drive's earlier update_face tree is replaced, not merged.
            Assert.False(Directory.Exists(Path.Combine(usb, "update_face", "OLD")));
        }

        [Fact]
        public void DoubleClickOnAPhotoShowsItInFormShowFace()
        {
            TestApp.FreshDb();
            int g = Group("GA");
            User(1, "Ann", g, false);
            User(2, "Bob", g, false);
            // Only user 1 gets a photo, 300x200, so the form that shows it can be checked by size.
            Jpeg(Path.Combine(FaceData, "1.jpg"), 300, 200);
            var screen = Open();
            var shown = new List<Size>();
            Dialogs(f =>
            {
                shown.Add(((FormShowFace)f).userFace.Size);
                // Closing the form ends its modal loop, so the double-click handler returns.
                f.Close();
            });
            var grid = Grid(screen);
            // The photo column's index is looked up by name, so the test does not depend on where
            // the column sits.
            int photo = grid.Columns["dgv_Photo"].Index;

            // The handler is called directly with a cell in row 0, which is user 1 because the
            // grid lists users in UserID order.
            TestApp.Ui(() => TestApp.Call(screen, "dgvUser_CellDoubleClick", grid, new DataGridViewCellEventArgs(photo, 0)));
            TestApp.Ui(() => TestApp.Call(screen, "dgvUser_CellDoubleClick", grid, new DataGridViewCellEventArgs(photo, 1)));

            // Only user 1 has a photo; user 2's cell opens nothing.
            Assert.Equal(new[] { new Size(300, 200) }, shown);
        }

        [Fact]
        public void OfflineModeStagesOneLinePerUserAndQueuesNoCommands()
        {
            TestApp.FreshDb();
            try
            {
                // This is set after FreshDb, because FreshDb turns online mode back on.
                GlobalHelper.IsOnLineModel = false;
                int g = Group("GA");
                Device("U-OFF");
                User(2, "Bob", g);
                var screen = Open();
                string photo = Path.Combine(Temp(), "face.jpg");
                Jpeg(photo, 200, 200);

                // User 2 is the largest UserID, so the new user is offered 3.
                Assert.Equal("3", AddWithPhotoFile(screen, "Eve", photo));
                TestApp.Ui(() => Pick(screen, 2));
                Run(screen, "tsmiReDo_Click");
                TestApp.Ui(() => Pick(screen, 3));
                Run(screen, "tsmiReDo_Click");
                // After the add and both resends, the file ends with exactly one line per user.
                Assert.Equal(new[] { "2^Bob^^0^GA", "3^Eve^ID-Eve^1^GA" }, Lines("U-OFF"));
                Assert.True(File.Exists(Staged("U-OFF", "3.jpg")));

                TestApp.Ui(() => Pick(screen, 3));
                Run(screen, "tsmiBanPower_Click");
                Assert.Equal(new[] { "2^Bob^^0^GA" }, Lines("U-OFF"));
                Assert.False(File.Exists(Staged("U-OFF", "3.jpg")));

                TestApp.Ui(() => Pick(screen, 3));
                Run(screen, "tsmiReleasePower_Click");
                Assert.Equal(new[] { "2^Bob^^0^GA", "3^Eve^ID-Eve^1^GA" }, Lines("U-OFF"));

                TestApp.Ui(() => Pick(screen, 2));
                Run(screen, "tsmiDelInfo_Click");
                Assert.Equal(new[] { "3^Eve^ID-Eve^1^GA" }, Lines("U-OFF"));
                Assert.False(File.Exists(Staged("U-OFF", "2.jpg")));

                // Add, resend, ban, unban and delete in offline mode queue no command at all.
                Assert.Equal(0, Count("select * from CommandList"));
            }
            finally
            {
                // The flag is static and read by every later test, so it is restored even when an
                // assert fails.
                GlobalHelper.IsOnLineModel = true;
            }
        }
    }
}
