/*
 * Drives the record screen and the photo delivery state screen through their own click handlers,
 * the way a user would, against a database that TestApp.FreshDb resets at the start of every test.
 * The helpers at the top seed data through the manager classes and open screens from Form1's menu.
 * They also wait for the form's search thread and read grids or exported spreadsheets and CSV
 * files back as text. Dialogs are answered through TestApp.OnDialog callbacks and message boxes
 * through TestApp.BoxAnswer. The texts of the boxes are collected in TestApp.Boxes for assertions.
 * Tests that change process-wide settings, such as the default culture or
 * GlobalHelper.RecordRemark, put them back in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace FaceServerManager.Tests
{
    /// <summary>
    /// The record screen (FormShowRecord, opened from Form1's menu) and the photo delivery
    /// screen: search, export, attendance report, work periods, export columns, USB import,
    /// enrolment from a record, remarks, delivery states.
    /// </summary>
    public class RecordTests
    {
        /// <summary>
        /// Yesterday at midnight. Every seeded time is an hour offset from it, so all records fall
        /// between Day and Day plus one, the range the USB import test queries.
        /// </summary>
        static readonly DateTime Day = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Adds a device with this serial number and blank settings, then reloads the global device
        /// list so that screens and lookups see it. Returns the database ID found there by serial
        /// number; Single throws if the serial is absent or appears twice.
        /// </summary>
        static int Device(string sn)
        {
            var dev = new DeviceInfo { SN = sn, DevName = "", State = "", EncryptKey = "", VerifyType = "local", OfflineAction = "1", AdministratorPsw = "", VoiceConfig = "", LightingConfig = "" };
            string msg;
            new DeviceManager().AddDevice(dev, out msg);
            GlobalHelper.UpdateGolbalDevlist();
            return GlobalHelper.DeviceList.Single(d => d.SN == sn).ID;
        }

        /// <summary>
        /// Creates a group and returns its ID, read from the first row that the group search by
        /// this name returns.
        /// </summary>
        static int Group(string name)
        {
            string msg;
            var manager = new UserGroupManager();
            manager.AddUserGroup(new UserGroupInfo { GroupName = name }, out msg);
            return Convert.ToInt32(manager.SelectUserGroup(name, 0).Rows[0]["ID"]);
        }

        /// <summary>
        /// Fails the test with the manager's message if the insert is refused. The employee number
        /// is E followed by the ID, e.g. E2 for Bob.
        /// </summary>
        static void User(int id, string name, int group)
        {
            string msg;
            Assert.True(new UserManager().AddUser(new UserInfo { UserID = id, UserName = name, IsBan = "0", GroupID = group, IdentityID = "", Sex = 0, EmployeeNumber = "E" + id }, out msg), msg);
        }

        /// <summary>
        /// Writes the record straight to the database, with its time as yyyy-MM-dd HH:mm:ss text.
        /// As the tests below show, user 0 is a visitor, a temperature of -1 is shown as --, and
        /// state 1 is shown as abnormal.
        /// </summary>
        static void Record(int dev, long id, int user, DateTime time, float temperature, int state = 0)
        {
            string msg;
            Assert.True(new RecordManager().AddRecord(new RecordInfo { RecordID = id, DevID = dev, UserID = user, RecordTime = time.ToString("yyyy-MM-dd HH:mm:ss"), Temperature = temperature, Temperature_state = state, PicPath = "" }, out msg), msg);
        }

        /// <summary>
        /// A 40 by 50 JPEG filled with one colour. Tests compare raw bytes, so a red record photo
        /// and a blue USB photo tell apart which file ended up where.
        /// </summary>
        static byte[] Jpeg(Color color)
        {
            using (var bmp = new Bitmap(40, 50))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(color);
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        /// <summary>A record photo where attLog puts it: Record\SN\RecordID.jpg.</summary>
        static byte[] Photo(string sn, long id)
        {
            // The returned bytes are exactly those written, so a test can later compare them with
            // a copied face file.
            string dir = Path.Combine(TestApp.Dir, "Record", sn);
            Directory.CreateDirectory(dir);
            byte[] jpg = Jpeg(Color.Red);
            File.WriteAllBytes(Path.Combine(dir, id + ".jpg"), jpg);
            return jpg;
        }

        /// <summary>Opens a screen from Form1's menu, as a user does.</summary>
        static T Open<T>(string handler) where T : Form
        {
            // The click and the read of the new MDI child happen in the same TestApp.Ui call. The
            // cast throws if the menu opened a different screen, which fails the test at once.
            T form = null;
            TestApp.Ui(() =>
            {
                TestApp.Click(TestApp.Main, handler);
                form = (T)TestApp.Main.CurrentMdiChild;
            });
            return form;
        }

        static FormShowRecord OpenRecords()
        {
            return Open<FormShowRecord>("tsmiLogManager_Click");
        }

        /// <summary>Clicks Search (it runs on a thread of its own) and returns the grid once it is done.</summary>
        static List<Dictionary<string, string>> Search(FormShowRecord form)
        {
            TestApp.Ui(() => TestApp.Click(form, "btnSearch_Click"));
            // Waits up to 20 seconds for the search thread. A search that hangs fails here instead
            // of leaving a half-filled grid to be read.
            Assert.True(TestApp.Get<Thread>(form, "myThread").Join(20000));
            return Grid(form, "dgvUserRecord");
        }

        /// <summary>Each row of a grid as column name -> shown text.</summary>
        static List<Dictionary<string, string>> Grid(Form form, string grid)
        {
            var rows = new List<Dictionary<string, string>>();
            TestApp.Ui(() =>
            {
                foreach (DataGridViewRow row in TestApp.Get<DataGridView>(form, grid).Rows)
                {
                    var cells = new Dictionary<string, string>();
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        // Image cells become empty strings, so photo columns never enter
                        // comparisons. Every other cell gives its formatted text, with units such
                        // as ℃ already appended, which is what the assertions expect.
                        cells[cell.OwningColumn.Name] = cell.OwningColumn is DataGridViewImageColumn ? "" : Convert.ToString(cell.FormattedValue);
                    }
                    rows.Add(cells);
                }
            });
            return rows;
        }

        /// <summary>Selects a row of the record grid, as the right click before the context menu does.</summary>
        static void SelectRow(FormShowRecord form, int index)
        {
            TestApp.Ui(() =>
            {
                var grid = TestApp.Get<DataGridView>(form, "dgvUserRecord");
                // Moving CurrentCell moves the selection, and the context menu handlers act on the
                // selected record.
                grid.CurrentCell = grid.Rows[index].Cells["dgv_UserName"];
            });
        }

        /// <summary>
        /// Mono's file and folder dialogs are forms of their own: in the open dialog, goes to the
        /// folder, types the name and clicks Save (or picks the folder and clicks OK).
        /// </summary>
        static void Choose(Form dialog, string path)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // The dialog form keeps the FileDialog or FolderBrowserDialog that opened it in a
            // private field named owner. The branch below depends on which kind it is.
            object owner = dialog.GetType().GetField("owner", flags).GetValue(dialog);
            if (owner is FileDialog)
            {
                object view = typeof(FileDialog).GetField("mwfFileView", flags).GetValue(owner);
                // Changes the file view's folder before the name is typed, so the relative name in
                // the combo box resolves inside the test directory.
                view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(path) });
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(owner)).Text = Path.GetFileName(path);
                // Calling the button handler with a null sender runs the same checks and closing
                // as a real click.
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", flags).Invoke(owner, new object[] { null, EventArgs.Empty });
            }
            else
            {
                ((FolderBrowserDialog)owner).SelectedPath = path;
                typeof(FolderBrowserDialog).GetMethod("OnClickOKButton", flags).Invoke(owner, new object[] { null, EventArgs.Empty });
            }
            if (dialog.DialogResult == DialogResult.None)
            {
                // Refused (the boxes say why): close it so that the test fails instead of waiting.
                dialog.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>Clicks an export button and saves to file; declines to open the file afterwards.</summary>
        static void Export(FormShowRecord form, string handler, string file)
        {
            // Cancel answers the box that offers to open the saved file. OnDialog answers the save
            // dialog with the target path.
            TestApp.BoxAnswer = DialogResult.Cancel;
            TestApp.OnDialog = f => Choose(f, file);
            TestApp.Ui(() => TestApp.Click(form, handler));
            // If no file appears, the failure message lists every box the screen raised, joined by
            // slashes.
            Assert.True(File.Exists(file), string.Join(" / ", TestApp.Boxes));
        }

        /// <summary>The rows of an exported file (first sheet of xls/xlsx, or csv lines) as cell texts.</summary>
        static List<string[]> Read(string file)
        {
            // Lines are split at every comma with no quote handling, so headers and fields are
            // compared as plain text.
            if (file.EndsWith(".csv"))
            {
                return File.ReadAllLines(file, Encoding.UTF8).Select(l => l.Split(',')).ToList();
            }
            using (var fs = File.OpenRead(file))
            {
                // Only .xlsx is read with XSSF; any other extension is read as an old-style .xls
                // workbook through HSSF.
                IWorkbook book = file.EndsWith(".xlsx") ? (IWorkbook)new XSSFWorkbook(fs) : new HSSFWorkbook(fs);
                ISheet sheet = book.GetSheetAt(0);
                var rows = new List<string[]>();
                // LastRowNum is the index of the last row, so the loop includes it. For a header
                // and three records it is 3, giving four rows.
                for (int i = 0; i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    // LastCellNum is one past the last cell index, so the range covers every cell.
                    // Absent cells read as empty strings, which keeps indexes found in the header
                    // valid for data rows.
                    rows.Add(Enumerable.Range(0, row.LastCellNum).Select(c => row.GetCell(c) == null ? "" : row.GetCell(c).ToString()).ToArray());
                }
                return rows;
            }
        }

        static string TempDir()
        {
            // A new GUID per call keeps folders from separate runs apart; each caller deletes its
            // folder in finally.
            string dir = Path.Combine(Path.GetTempPath(), "fsm-trec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Two users on two devices and a visitor without a temperature.</summary>
        static int[] ThreeRecords()
        {
            int d1 = Device("R-1");
            int d2 = Device("R-2");
            int group = Group("Staff");
            User(1, "Alice", group);
            User(2, "Bob", group);
            // Alice measures 36.5 at 9:00 on device 1, Bob 38.0 flagged abnormal at 10:00 on
            // device 2, and a visitor has no temperature at 11:00 on device 1. Searches list them
            // newest first: visitor, Bob, Alice.
            Record(d1, 101, 1, Day.AddHours(9), 36.5f);
            Record(d2, 102, 2, Day.AddHours(10), 38.0f, 1);
            Record(d1, 103, 0, Day.AddHours(11), -1);
            // Device 1 comes first, so tests can filter on dev[0] and expect the visitor and
            // Alice.
            return new[] { d1, d2 };
        }

        [Fact]
        public void SearchFiltersByNameDeviceAndCelsiusRange()
        {
            TestApp.FreshDb();
            int[] dev = ThreeRecords();
            var form = OpenRecords();

            var all = Search(form);
            // Newest first, the visitor shown under the visitor caption. The -1 temperature
            // becomes -- while the others gain ℃.
            Assert.Equal(new[] { "来访者", "Bob", "Alice" }, all.Select(r => r["dgv_UserName"]));
            Assert.Equal(new[] { "--", "38℃", "36.5℃" }, all.Select(r => r["dgv_Temperature"]));
            // all[1] is Bob, whose state 1 appears as the abnormal temperature text.
            Assert.Equal("温度异常", all[1]["dgv_Temperature_state"]);

            TestApp.Ui(() => TestApp.Get<TextBox>(form, "txtUserName").Text = "Ali");
            // A partial name matches: Ali finds Alice only.
            Assert.Equal("Alice", Search(form).Single()["dgv_UserName"]);

            TestApp.Ui(() =>
            {
                TestApp.Get<TextBox>(form, "txtUserName").Text = "";
                // Filtering on device 1 leaves the two records taken there.
                TestApp.Get<ComboBox>(form, "cbxDevSN").SelectedValue = dev[0];
            });
            Assert.Equal(new[] { "来访者", "Alice" }, Search(form).Select(r => r["dgv_UserName"]));

            // A lower bound above its minimum leaves out records without a temperature.
            TestApp.Ui(() =>
            {
                // Index 0 clears the device filter. A lower bound of 37 drops Alice at 36.5 and
                // the visitor at -1, leaving Bob.
                TestApp.Get<ComboBox>(form, "cbxDevSN").SelectedIndex = 0;
                TestApp.Get<NumericUpDown>(form, "nudTemperatureUp").Value = 37;
            });
            Assert.Equal("Bob", Search(form).Single()["dgv_UserName"]);
            TestApp.Ui(() =>
            {
                TestApp.Get<NumericUpDown>(form, "nudTemperatureUp").Value = 36;
                // Between 36 and 37 only Alice fits: Bob's 38 is above and the visitor's -1 below.
                TestApp.Get<NumericUpDown>(form, "nudTemperatureDown").Value = 37;
            });
            Assert.Equal("Alice", Search(form).Single()["dgv_UserName"]);

            // A fractional bound where the culture writes a decimal comma.
            var culture = Thread.CurrentThread.CurrentCulture;
            // The default culture applies to threads without a culture of their own, so a search
            // thread formats 38.5 as 38,5. The range 36 to 38.5 must still keep Bob and Alice,
            // newest first.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                TestApp.Ui(() => TestApp.Get<NumericUpDown>(form, "nudTemperatureDown").Value = 38.5m);
                Assert.Equal(new[] { "Bob", "Alice" }, Search(form).Select(r => r["dgv_UserName"]));
            }
            finally
            {
                // Restores the test thread's culture as the default so later searches do not run
                // under de-DE.
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }

            // A pasted ID too long for a number: the search still ends and the screen comes back.
            TestApp.Ui(() => TestApp.Get<TextBox>(form, "txtUserID").Text = "99999999999");
            // 99999999999 exceeds Int32.MaxValue (2147483647). The search must still end, and
            // splitContainer1 must be enabled afterwards.
            Search(form);
            bool enabled = false;
            TestApp.Ui(() => enabled = TestApp.Get<SplitContainer>(form, "splitContainer1").Enabled);
            Assert.True(enabled);
        }

        [Fact]
        public void FahrenheitShowsAndFiltersInFahrenheit()
        {
            TestApp.FreshDb();
            ThreeRecords();
            var form = OpenRecords();
            TestApp.Ui(() => TestApp.Get<RadioButton>(form, "rbtFahrenheit").Checked = true);
            decimal low = 0, high = 0;
            TestApp.Ui(() =>
            {
                low = TestApp.Get<NumericUpDown>(form, "nudTemperatureUp").Value;
                high = TestApp.Get<NumericUpDown>(form, "nudTemperatureDown").Value;
            });
            // Switching to Fahrenheit sets the bounds to 93 and 107. Shown values are C times 1.8
            // plus 32: 36.5 gives 97.7 and 38 gives 100.4, while -1 stays --.
            Assert.Equal(93m, low);
            Assert.Equal(107m, high);
            Assert.Equal(new[] { "--", "100.4℉", "97.7℉" }, Search(form).Select(r => r["dgv_Temperature"]));

            // 99℉ is 37.2℃: only Bob's 38℃.
            TestApp.Ui(() => TestApp.Get<NumericUpDown>(form, "nudTemperatureUp").Value = 99);
            Assert.Equal("Bob", Search(form).Single()["dgv_UserName"]);
        }

        [Fact]
        public void AutoSearchShowsNewRecordsUntilSwitchedOff()
        {
            TestApp.FreshDb();
            int[] dev = ThreeRecords();
            var form = OpenRecords();
            // The first click starts the repeating search on myThread; the click in finally stops
            // it. Join(5000) then checks that the thread ends within five seconds.
            TestApp.Ui(() => TestApp.Click(form, "btnAutoSearch_Click"));
            // The thread is read right after the start so that it can still be joined once the
            // stop click has run.
            var thread = TestApp.Get<Thread>(form, "myThread");
            try
            {
                Assert.True(Poll(() => Grid(form, "dgvUserRecord").Count == 3));
                // Inserted behind the screen's back. Only the running auto search can bring the
                // grid from three rows to four.
                Record(dev[1], 104, 2, Day.AddHours(12), 36.8f);
                Assert.True(Poll(() => Grid(form, "dgvUserRecord").Count == 4));
            }
            finally
            {
                TestApp.Ui(() => TestApp.Click(form, "btnAutoSearch_Click"));
            }
            Assert.True(thread.Join(5000));
        }

        static bool Poll(Func<bool> condition)
        {
            // Tries up to 100 times, 100 ms apart, about ten seconds in all, and returns false if
            // the condition never held.
            for (int i = 0; i < 100; i++)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        [Fact]
        public void ExportWritesTheSearchedRecordsToXlsxXlsAndCsv()
        {
            TestApp.FreshDb();
            ThreeRecords();
            var form = OpenRecords();
            Search(form);
            string dir = TempDir();
            try
            {
                foreach (string name in new[] { "records.xlsx", "records.xls" })
                {
                    string file = Path.Combine(dir, name);
                    Export(form, "btnExpot_Click", file);
                    var rows = Read(file);
                    // Four rows: the header and the three searched records.
                    Assert.Equal(4, rows.Count);
                    // Columns are located by header text, so the checks do not depend on column
                    // order.
                    int user = Array.IndexOf(rows[0], "用户名");
                    int temperature = Array.IndexOf(rows[0], "测量温度");
                    Assert.Equal(new[] { "来访者", "Bob", "Alice" }, rows.Skip(1).Select(r => r[user]));
                    Assert.Equal(new[] { "--", "38℃", "36.5℃" }, rows.Skip(1).Select(r => r[temperature]));
                    // The log ID column is left out of spreadsheet exports.
                    Assert.DoesNotContain("日志ID", rows[0]);
                }

                string csv = Path.Combine(dir, "records.csv");
                Export(form, "btnExpot_Click", csv);
                var lines = Read(csv);
                Assert.Equal(4, lines.Count);
                // CSV headers are field names such as UserName and Temperature_state rather than
                // the spreadsheet captions. lines[2] is Bob's row, which carries the abnormal
                // text.
                int userName = Array.IndexOf(lines[0], "UserName");
                Assert.Equal(new[] { "来访者", "Bob", "Alice" }, lines.Skip(1).Select(r => r[userName]));
                Assert.Equal("温度异常", lines[2][Array.IndexOf(lines[0], "Temperature_state")]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ExportFollowsTheChosenColumns()
        {
            TestApp.FreshDb();
            ThreeRecords();
            var form = OpenRecords();
            Search(form);
            TestApp.OnDialog = f =>
            {
                // Unticks the user name column and saves, which must store IsVisible 0 for
                // RecordLog.UserName.
                var list = TestApp.Get<CheckedListBox>(f, "clbColumns");
                list.SetItemChecked(list.Items.IndexOf("用户名"), false);
                TestApp.Click(f, "btnSave_Click");
            };
            TestApp.Ui(() => TestApp.Click(form, "btnChooseCol_Click"));

            var saved = new RecordManager().SelectTableColumns("RecordLog", "UserName");
            // Single also proves that exactly one setting row exists for that column.
            Assert.Equal(0, Convert.ToInt32(saved.Rows.Cast<DataRow>().Single()["IsVisible"]));

            string dir = TempDir();
            try
            {
                string file = Path.Combine(dir, "chosen.xlsx");
                Export(form, "btnExpot_Click", file);
                var rows = Read(file);
                Assert.DoesNotContain("用户名", rows[0]);
                // Only the chosen column disappears; the employee number column stays.
                Assert.Contains("工号", rows[0]);
                // Alice's name appears only in the removed column, so no data row may contain it.
                Assert.DoesNotContain(rows.Skip(1), r => r.Contains("Alice"));

                // Choosing again keeps one setting per column, with the earlier choice ticked off.
                bool? ticked = null;
                TestApp.OnDialog = f =>
                {
                    var list = TestApp.Get<CheckedListBox>(f, "clbColumns");
                    // Reads whether the column is ticked when the chooser reopens, then cancels so
                    // nothing is saved again.
                    ticked = list.GetItemChecked(list.Items.IndexOf("用户名"));
                    TestApp.Click(f, "btnCancel_Click");
                };
                TestApp.Ui(() => TestApp.Click(form, "btnChooseCol_Click"));
                Assert.False(ticked);
                // Opening the chooser again must not add a second setting row for the same column.
                Assert.Single(new RecordManager().SelectTableColumns("RecordLog", "UserName").Rows.Cast<DataRow>());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AttendanceReportKeepsEachDaysFirstAndLastRecord()
        {
            TestApp.FreshDb();
            int dev = Device("R-1");
            User(1, "Alice", Group("Staff"));
            // Alice has records at 9:30, 12:30 and 17:00, and a visitor at 10:00. The report keeps
            // Alice's first and last of the day, labelled sequences 1 and 2. It drops 12:30 and
            // the visitor, giving a header and two rows.
            Record(dev, 101, 1, Day.AddHours(9.5), 36.5f);
            Record(dev, 102, 1, Day.AddHours(12.5), 36.6f);
            Record(dev, 103, 1, Day.AddHours(17), 36.7f);
            Record(dev, 104, 0, Day.AddHours(10), 36.4f);
            var form = OpenRecords();
            Search(form);
            string dir = TempDir();
            try
            {
                string file = Path.Combine(dir, "report.xlsx");
                Export(form, "btnExportOneRecord_Click", file);
                var rows = Read(file);
                int time = Array.IndexOf(rows[0], "记录时间");
                int sequence = Array.IndexOf(rows[0], "次序");
                Assert.Equal(3, rows.Count);
                Assert.Equal(new[] { "第1次", "第2次" }, rows.Skip(1).Select(r => r[sequence]));
                // The time text is parsed with the test thread's culture and must equal the seeded
                // times exactly.
                Assert.Equal(new[] { Day.AddHours(9.5), Day.AddHours(17) }, rows.Skip(1).Select(r => DateTime.Parse(r[time])));
                Assert.Equal("Alice", rows[1][Array.IndexOf(rows[0], "用户名")]);

                string csv = Path.Combine(dir, "report.csv");
                Export(form, "btnExportOneRecord_Click", csv);
                var lines = Read(csv);
                Assert.Equal(new[] { "第1次", "第2次" }, lines.Skip(1).Select(r => r[Array.IndexOf(lines[0], "次序")]));
                // No Transit.xlsx may be left beside the requested file after the CSV report.
                Assert.False(File.Exists(Path.Combine(dir, "Transit.xlsx")));

                // In Fahrenheit, a record without a temperature and none near it shows "--".
                User(2, "Bob", 0);
                // Bob is in group 0 and has one record, at 8:00, with -1. His report row must show
                // -- rather than -1 converted to 30.2.
                Record(dev, 105, 2, Day.AddHours(8), -1);
                TestApp.Ui(() => TestApp.Get<RadioButton>(form, "rbtFahrenheit").Checked = true);
                Search(form);
                string fahrenheit = Path.Combine(dir, "report-f.xlsx");
                Export(form, "btnExportOneRecord_Click", fahrenheit);
                rows = Read(fahrenheit);
                int temperature = Array.IndexOf(rows[0], "测量温度");
                Assert.Equal("--", rows.Single(r => r[Array.IndexOf(rows[0], "用户名")] == "Bob")[temperature]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SaveWorkTimeStoresThePeriodsAndTheScreenReloadsThem()
        {
            TestApp.FreshDb();
            var form = OpenRecords();
            // Sets all four pickers, with only the morning start and afternoon end varying, then
            // clicks save. Saving twice checks that the second save replaces the first instead of
            // adding a row.
            Action<int, int> set = (am, pm) => TestApp.Ui(() =>
            {
                TestApp.Get<DateTimePicker>(form, "dptAttmorStart").Value = Day.AddHours(am);
                TestApp.Get<DateTimePicker>(form, "dptAttmorEnd").Value = Day.AddHours(12);
                TestApp.Get<DateTimePicker>(form, "dptAttaftStart").Value = Day.AddHours(13);
                TestApp.Get<DateTimePicker>(form, "dptAttaftEnd").Value = Day.AddHours(pm);
                TestApp.Click(form, "btnSaveWorkTime_Click");
            });
            set(8, 17);
            set(9, 18);

            // One row holding the second save's 9:00 and 18:00. Each save raised the success box,
            // whose text is compared literally.
            var table = new RecordManager().SelectTimeTable();
            Assert.Equal(1, table.Rows.Count);
            Assert.Equal(TimeSpan.FromHours(9), Convert.ToDateTime(table.Rows[0]["AMStartTime"]).TimeOfDay);
            Assert.Equal(TimeSpan.FromHours(18), Convert.ToDateTime(table.Rows[0]["PMEndTime"]).TimeOfDay);
            Assert.Equal(new[] { "保存成功。", "保存成功。" }, TestApp.Boxes);

            // A newly opened screen loads the saved periods. Only the time of day is compared,
            // because the pickers also carry a date.
            form = OpenRecords();
            TestApp.Ui(() =>
            {
                Assert.Equal(TimeSpan.FromHours(9), TestApp.Get<DateTimePicker>(form, "dptAttmorStart").Value.TimeOfDay);
                Assert.Equal(TimeSpan.FromHours(12), TestApp.Get<DateTimePicker>(form, "dptAttmorEnd").Value.TimeOfDay);
                Assert.Equal(TimeSpan.FromHours(13), TestApp.Get<DateTimePicker>(form, "dptAttaftStart").Value.TimeOfDay);
                Assert.Equal(TimeSpan.FromHours(18), TestApp.Get<DateTimePicker>(form, "dptAttaftEnd").Value.TimeOfDay);
            });
        }

        /// <summary>
        /// A terminal's USB export: export\&lt;SN&gt;\&lt;name&gt;.dat, an SQLite file with the table
        /// tableWork_attendance, and the photos beside it.
        /// </summary>
        static void UsbExport(string root, string sn, params object[][] rows)
        {
            // The layout is export\SN\attendance.dat, with the photos placed in the same folder by
            // the caller.
            string dir = Path.Combine(root, "export", sn);
            Directory.CreateDirectory(dir);
            using (var conn = new SQLiteConnection("Data Source=" + Path.Combine(dir, "attendance.dat")))
            {
                conn.Open();
                // The whole table is created from scratch in a new file. Each row then gets its
                // own parameterised insert command.
                var cmd = new SQLiteCommand("create table tableWork_attendance (_id integer primary key, spin text, stime text, stemp real, picpath text, abnormal_temperature integer)", conn);
                cmd.ExecuteNonQuery();
                foreach (object[] row in rows)
                {
                    cmd = new SQLiteCommand("insert into tableWork_attendance values (@id, @pin, @time, @temp, @pic, @abnormal)", conn);
                    cmd.Parameters.AddWithValue("@id", row[0]);
                    cmd.Parameters.AddWithValue("@pin", row[1]);
                    // Times are stored as yyyyMMddHHmmss text; 9:00 yesterday becomes that date
                    // followed by 090000.
                    cmd.Parameters.AddWithValue("@time", ((DateTime)row[2]).ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@temp", row[3]);
                    // The photo name is the row id plus .jpg, e.g. 3.jpg for row 3.
                    cmd.Parameters.AddWithValue("@pic", row[0] + ".jpg");
                    // Each row array holds id, pin, time, temperature and abnormal flag, in that
                    // order.
                    cmd.Parameters.AddWithValue("@abnormal", row[4]);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void ImportUsbRecordsAddsRecordsAfterTheLatestWithTheirPhotos()
        {
            TestApp.FreshDb();
            int dev = Device("U-1");
            User(1, "Alice", Group("Staff"));
            // The latest record already stored for U-1 is at 8:00.
            Record(dev, 1, 1, Day.AddHours(8), 36.5f);
            string usb = TempDir();
            string unknown = TempDir();
            try
            {
                // Row 2 at 7:00 is older than that record and must be skipped. Row 3 at 9:00
                // belongs to Alice. Row 4 at 10:00 has an empty pin and the abnormal flag. Only
                // row 3 gets a photo.
                UsbExport(usb, "U-1",
                    new object[] { 2, "1", Day.AddHours(7), 36.1, 0 },
                    new object[] { 3, "1", Day.AddHours(9), 36.7, 0 },
                    new object[] { 4, "", Day.AddHours(10), 37.9, 1 });
                byte[] photo = Jpeg(Color.Blue);
                File.WriteAllBytes(Path.Combine(usb, "export", "U-1", "3.jpg"), photo);
                var form = OpenRecords();
                TestApp.OnDialog = f => Choose(f, usb);
                TestApp.Ui(() => TestApp.Click(form, "btnImport_Click"));

                var records = new RecordManager().SelectRecordTable(Day.ToString("yyyy-MM-dd"), Day.AddDays(1).ToString("yyyy-MM-dd")).Rows.Cast<DataRow>().ToList();
                // Newest first: 4, 3 and the existing 1, with 2 not imported. The empty pin
                // becomes user 0.
                Assert.Equal(new[] { 4, 3, 1 }, records.Select(r => Convert.ToInt32(r["RecordID"])));
                Assert.Equal(new[] { 0, 1, 1 }, records.Select(r => r.Field<int>("UserID")));
                Assert.Equal(Day.AddHours(9), records[1].Field<DateTime>("RecordTime"));
                // The temperature and abnormal state come over unchanged: 37.9 and 1.
                Assert.Equal("37.9", Convert.ToString(records[0]["Temperature"]));
                Assert.Equal("1", Convert.ToString(records[0]["Temperature_state"]));
                // The photo beside the .dat is copied byte for byte to Record\U-1\3.jpg under the
                // application folder.
                Assert.Equal(photo, File.ReadAllBytes(Path.Combine(TestApp.Dir, "Record", "U-1", "3.jpg")));
                Assert.Equal("导入完成", TestApp.Boxes.Last());

                // A terminal that is not in the device list is named and nothing is imported.
                UsbExport(unknown, "NOSUCH", new object[] { 5, "1", Day.AddHours(11), 36.2, 0 });
                TestApp.OnDialog = f => Choose(f, unknown);
                TestApp.Ui(() => TestApp.Click(form, "btnImport_Click"));
                Assert.Contains("NOSUCH", TestApp.Boxes.Last());
                // Still three records for the day after the refused folder.
                Assert.Equal(3, new RecordManager().SelectRecordTable(Day.ToString("yyyy-MM-dd"), Day.AddDays(1).ToString("yyyy-MM-dd")).Rows.Count);
            }
            finally
            {
                Directory.Delete(usb, true);
                Directory.Delete(unknown, true);
            }
        }

        [Fact]
        public void EnrolFromARecordMakesItsPhotoANewUsersFace()
        {
            TestApp.FreshDb();
            int dev = Device("R-1");
            Group("Staff");
            // A visitor record whose red photo lies at Record\R-1\101.jpg.
            Record(dev, 101, 0, Day.AddHours(9), 36.5f);
            byte[] photo = Photo("R-1", 101);
            // A fresh install: no user saved yet, so no face folder.
            Assert.False(Directory.Exists(Path.Combine(TestApp.Dir, "facedata")));
            var form = OpenRecords();
            Search(form);
            SelectRow(form, 0);
            TestApp.OnDialog = f =>
            {
                // The enrolment dialog gets a name and is saved.
                TestApp.Get<TextBox>(f, "tbxUserName").Text = "Walk-in";
                TestApp.Click(f, "btnSave_Click");
            };
            TestApp.Ui(() => TestApp.Click(form, "tsmiAddUser_Click"));

            var user = new UserManager().SelectUserTable("Walk-in").Rows.Cast<DataRow>().Single();
            int id = Convert.ToInt32(user["UserID"]);
            // The new user's face file, named after its generated ID, holds the record photo's
            // bytes. The device also has exactly one command queued for that user.
            Assert.Equal(photo, File.ReadAllBytes(Path.Combine(TestApp.Dir, "facedata", id + ".jpg")));
            Assert.Single(new CommandListManager().SelectComTable(dev, "", "", id).Rows.Cast<DataRow>());
        }

        [Fact]
        public void RemarksAreSavedAndShownInTheGrid()
        {
            TestApp.FreshDb();
            // The global remark switch is turned on for this test and put back in finally.
            int remark = GlobalHelper.RecordRemark;
            GlobalHelper.RecordRemark = 1;
            try
            {
                ThreeRecords();
                var form = OpenRecords();
                Search(form);
                // Row 1 is Bob in the newest-first order visitor, Bob, Alice.
                SelectRow(form, 1);
                TestApp.OnDialog = f =>
                {
                    TestApp.Get<TextBox>(f, "txtRemark1").Text = "late bus";
                    TestApp.Get<TextBox>(f, "txtRemark3").Text = "checked";
                    TestApp.Click(f, "btnSave_Click");
                };
                TestApp.Ui(() => TestApp.Click(form, "tsmiAddRemark_Click"));
                // Saving reruns the search on myThread, so the grid is read only after it ends.
                Assert.True(TestApp.Get<Thread>(form, "myThread").Join(20000));

                var bob = Grid(form, "dgvUserRecord").Single(r => r["dgv_UserName"] == "Bob");
                Assert.Equal("late bus", bob["dgv_Remark1"]);
                Assert.Equal("", bob["dgv_Remark2"]);
                Assert.Equal("checked", bob["dgv_Remark3"]);
                // Remarks land on Bob's record only, and the untouched second remark stays empty.
                Assert.DoesNotContain(Grid(form, "dgvUserRecord"), r => r["dgv_UserName"] != "Bob" && r["dgv_Remark1"] != "");

                // The dialog opens with the saved remarks.
                SelectRow(form, 1);
                string shown = null;
                TestApp.OnDialog = f =>
                {
                    shown = TestApp.Get<TextBox>(f, "txtRemark1").Text;
                    TestApp.Click(f, "btnCancel_Click");
                };
                TestApp.Ui(() => TestApp.Click(form, "tsmiAddRemark_Click"));
                Assert.Equal("late bus", shown);
            }
            finally
            {
                GlobalHelper.RecordRemark = remark;
            }
        }

        [Fact]
        public void PictureSendStateListsEachUsersStateOnEachDevice()
        {
            TestApp.FreshDb();
            int d1 = Device("P-1");
            int d2 = Device("P-2");
            int group = Group("Staff");
            User(1, "Alice", group);
            User(2, "Bob", group);
            var users = new UserManager();
            string msg;
            // P-1/Alice is sent. P-2/Alice is added as 0, then updated to -1 with a message.
            // P-2/Bob is 0. The update replaces the state, so three rows result.
            users.AddSendState(new SendState4FaceInfo { DevID = d1, UserID = 1, IsSend = "1" }, out msg);
            users.AddSendState(new SendState4FaceInfo { DevID = d2, UserID = 1, IsSend = "0" }, out msg);
            users.UpdateSendState(new SendState4FaceInfo { DevID = d2, UserID = 1, IsSend = "-1", SendCom = "no face found" }, out msg);
            users.AddSendState(new SendState4FaceInfo { DevID = d2, UserID = 2, IsSend = "0" }, out msg);

            var form = Open<FormPictureSendState>("tsmiPicSendState_Click");
            var rows = Grid(form, "dgvPicState");
            Assert.Equal(3, rows.Count);
            // The single failed row is Alice's on P-2, carrying the message from the update.
            var failed = rows.Single(r => r["dgv_IsSend"] == "-1");
            Assert.Equal(new[] { "P-2", "1", "Alice", "no face found" }, new[] { failed["dgv_SN"], failed["dgv_UserID"], failed["dgv_UserName"], failed["dgv_SendCom"] });

            TestApp.Ui(() =>
            {
                // P-2 holds Alice and Bob; sorting makes the check independent of grid order.
                TestApp.Get<ComboBox>(form, "cbxDevSN").SelectedValue = d2;
                TestApp.Click(form, "btnSearch_Click");
            });
            Assert.Equal(new[] { "Alice", "Bob" }, Grid(form, "dgvPicState").Select(r => r["dgv_UserName"]).OrderBy(n => n));

            TestApp.Ui(() =>
            {
                // Adding state 0 to the P-2 filter leaves Bob.
                TestApp.Get<ComboBox>(form, "cbxSendState").SelectedValue = "0";
                TestApp.Click(form, "btnSearch_Click");
            });
            Assert.Equal("Bob", Grid(form, "dgvPicState").Single()["dgv_UserName"]);

            TestApp.Ui(() =>
            {
                // Index 0 clears both combos, and Ali matches Alice on both devices.
                TestApp.Get<ComboBox>(form, "cbxDevSN").SelectedIndex = 0;
                TestApp.Get<ComboBox>(form, "cbxSendState").SelectedIndex = 0;
                TestApp.Get<TextBox>(form, "txtUserName").Text = "Ali";
                TestApp.Click(form, "btnSearch_Click");
            });
            Assert.Equal(new[] { "P-1", "P-2" }, Grid(form, "dgvPicState").Select(r => r["dgv_SN"]).OrderBy(n => n));

            // A user ID that is not a number matches no one.
            TestApp.Ui(() =>
            {
                // A non-numeric ID gives an empty grid rather than an error.
                TestApp.Get<TextBox>(form, "txtUserID").Text = "abc";
                TestApp.Click(form, "btnSearch_Click");
            });
            Assert.Empty(Grid(form, "dgvPicState"));

            // Two pages; the auto-refresh updates the screen on the UI thread.
            for (int i = 3; i <= 101; i++)
            {
                User(i, "U" + i, group);
                users.AddSendState(new SendState4FaceInfo { DevID = d1, UserID = i, IsSend = "0" }, out msg);
            }
            // The loop added users 3 to 101, 99 more states on P-1, so there are 102 rows. The
            // last page holds two, which makes a page 100 rows.
            Thread ui = null, shown = null;
            TestApp.Ui(() =>
            {
                // The UI thread is noted and the label cleared, so the first refresh that writes
                // the count fires TextChanged and records its thread.
                ui = Thread.CurrentThread;
                TestApp.Get<TextBox>(form, "txtUserID").Text = "";
                TestApp.Get<TextBox>(form, "txtUserName").Text = "";
                var count = TestApp.Get<Label>(form, "labRecordCount");
                count.Text = "";
                count.TextChanged += (s, e) => shown = Thread.CurrentThread;
                TestApp.Click(form, "btnAutoSearch_Click");
            });
            // Waits up to 20 seconds, in 20 ms steps, for the auto search to write the count. The
            // next click stops it.
            for (var end = DateTime.Now.AddSeconds(20); shown == null && DateTime.Now < end; Thread.Sleep(20))
            {
            }
            TestApp.Ui(() => TestApp.Click(form, "btnAutoSearch_Click"));
            Assert.Same(ui, shown);
            // The count covers both pages, not just the 100 rows shown.
            Assert.Equal("102", TestApp.Get<Label>(form, "labRecordCount").Text);

            // A row clicked far down the first page, then the last page of two rows: it is shown
            // from its first row (an offset past its rows makes the grid throw on .NET).
            int first = -1;
            TestApp.Ui(() =>
            {
                var grid = TestApp.Get<DataGridView>(form, "dgvPicState");
                // Scrolls to row 80, selects row 90 and runs the cell click, then jumps to the
                // last page. That page must start at its first row.
                grid.FirstDisplayedScrollingRowIndex = 80;
                grid.CurrentCell = grid.Rows[90].Cells[1];
                TestApp.Call(form, "dgvPicState_CellClick", grid, new DataGridViewCellEventArgs(1, 90));
                TestApp.Click(form, "btnLastPage_Click");
                first = grid.FirstDisplayedScrollingRowIndex;
            });
            Assert.Equal(0, first);
            // The last page shows the remaining two of the 102 rows.
            Assert.Equal(2, Grid(form, "dgvPicState").Count);
        }
    }
}
