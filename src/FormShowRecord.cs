/*
 * Queries check-in records with temperatures, shows them 100 rows per page, and exports, imports
 * and annotates them. A search runs SearchUserRecord, either on a worker thread or on the UI
 * thread every two seconds in auto mode. It passes the filter controls to
 * RecordManager.SelectRecordTable and hands the result to fenye, which stores it in
 * recorddtSource; RecordLoadPage then binds one page of it to dgvUserRecord. Both exports read the
 * whole of recorddtSource, not just the visible page, and rebuild it into dgvtemp, whose columns
 * are clones of dgvUserRecord's. FormShowRecord_Load must run InitializeGridView before any
 * search, because the columns and filter lists are built there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 记录查询界面类
    /// </summary>
    public partial class FormShowRecord : Form
    {
        /// <summary>
        /// 定义委托
        /// </summary>
        /// <param name="value">值</param>
        public delegate void ChangeProgress(int value);

        /// <summary>
        /// 进度委托
        /// </summary>
        public ChangeProgress changeProgerss;

        /// <summary>
        /// 记录管理控制类
        /// </summary>
        private RecordManager recordManager = new RecordManager();

        /// <summary>
        /// 进度条
        /// </summary>
        private ProgressBar bar = new ProgressBar();

        /// <summary>
        /// 用于遮罩打开
        /// </summary>
        private OpaqueCommand cmd = new OpaqueCommand();

        /// <summary>
        /// 数据集
        /// </summary>
        private DataTable recorddtSource = new DataTable();

        /// <summary>
        /// 记录数
        /// </summary>
        private int recordCount = 0;

        /// <summary>
        /// 页数
        /// </summary>
        private int pageCount = 0;

        /// <summary>
        /// 每页显示的条数
        /// </summary>
        private int pageSize = 100;

        /// <summary>
        /// 当前页码
        /// </summary>
        private int currentPage = 0;

        /// <summary>
        /// 自动查询开启标记
        /// </summary>
        private bool autorsearch = false;

        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="id">人员ID</param>
        private delegate void myDelegate(int id);

        /// <summary>
        /// 无参委托
        /// </summary>
        private delegate void InvokeHandler();

        /// <summary>
        /// 线程
        /// </summary>
        private Thread myThread;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormShowRecord()
        {
            // The parameterless constructor leaves the cross-thread control check on, unlike the
            // MenuStrip overload below.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="m">菜单控件</param>
        public FormShowRecord(MenuStrip m)
        {
            // Designer setup must come first, so that the controls exist before anything else
            // touches them.
            InitializeComponent();
            // Turns off the runtime check that throws when a control is touched from a thread
            // other than its creator. SearchUserRecord, started by btnSearch_Click on a worker
            // thread, reads text boxes, pickers and combo boxes directly and depends on this being
            // off.
            Control.CheckForIllegalCrossThreadCalls = false;

            this.menuStrip1 = m;
        }

        public MenuStrip menuStrip1;

        /// <summary>
        /// 设置控件可用状态
        /// </summary>
        /// <param name="ctl">控件</param>
        /// <param name="enabled">是否可用</param>
        private delegate void EnableCtlCallback(Control ctl, bool enabled = false);

        /// <summary>
        /// Sets Enabled from any thread. If the caller is not on the control's UI thread, the
        /// method routes itself back through Invoke with the same arguments and waits for the UI
        /// thread to finish. A single call therefore works from both the search worker and the UI
        /// thread.
        /// </summary>
        private void EnableCtl(Control ctl, bool enabled = false)
        {
            if (ctl.InvokeRequired)
            {
                EnableCtlCallback d = new EnableCtlCallback(EnableCtl);
                ctl.Invoke(d, new object[] { ctl, enabled });
            }
            else
            {
                ctl.Enabled = enabled;
            }
        }

        /// <summary>
        /// 查询记录
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // myThread may hold either a running manual search or the auto-search loop. Either one
            // is aborted here, so only one search thread is alive at a time, and the auto-search
            // button is reset because its loop is stopped.
            if (myThread != null && myThread.IsAlive)
            {
                autorsearch = false;
                btnAutoSearch.Text = GlobalHelper.ChangeMessage("开启自动查询", "Automatic query \u00A0ON");
                btnAutoSearch.ForeColor = SystemColors.ControlText;
                myThread.Abort();
            }

            // The query runs on a background thread so the form stays responsive. IsBackground
            // lets the process exit even if a search is still running.
            myThread = new Thread(new ThreadStart(SearchUserRecordWithLoding));
            myThread.IsBackground = true;
            myThread.Start();
        }

        /// <summary>
        /// 初始化下拉框和表格列
        /// </summary>
        private void InitializeGridView()
        {
            //获取设备列表
            DeviceManager deviceManager = new DeviceManager();
            // Each device row becomes one entry in the device filter list.
            DataTable dtSource = deviceManager.SelectDevTable("", "");

            // A blank entry with ID 0 is inserted at index 0, so that SelectedIndex 0 below means
            // no device is chosen and SearchUserRecord passes devID 0.
            DataRow row = dtSource.NewRow();
            row["ID"] = "0";
            row["SN"] = "";
            dtSource.Rows.InsertAt(row, 0);

            string devname;
            // When a device has a name, the shown text becomes SN--DevName, for example
            // "A1--Gate". A DBNull name converts to an empty string, so the blank row and unnamed
            // devices keep their SN only.
            foreach (DataRow dr in dtSource.Rows)
            {
                devname = Convert.ToString(dr["DevName"]);
                if (devname != "")
                {
                    dr["SN"] = dr["SN"].ToString() + "--" + dr["DevName"].ToString();
                }
            }

            cbxDevSN.DataSource = dtSource;
            cbxDevSN.DisplayMember = "SN";
            cbxDevSN.ValueMember = "ID";
            // Starts with the blank entry selected, so the first search does not filter by device.
            cbxDevSN.SelectedIndex = 0;

            // The default search window runs from one month before today to one month after,
            // covering whole days: 0:00:00 on the first date to 23:59:59 on the last. The time
            // pickers keep only their time of day, because SearchUserRecord combines the date
            // picker's Date with the time picker's TimeOfDay.
            this.dtpStartDate.Value = DateTime.Now.AddMonths(-1);
            this.dtpStartTime.Value = Convert.ToDateTime("0:00:00");
            this.dtpEndDate.Value = DateTime.Now.AddMonths(1);
            this.dtpEndTime.Value = Convert.ToDateTime("23:59:59");

            UserGroupManager userGroupManager = new UserGroupManager();

            DataTable dt = userGroupManager.SelectUserGroup("", 0);
            cbxUserGroup.DisplayMember = "GroupName";
            cbxUserGroup.ValueMember = "ID";
            // The same blank-first pattern as for devices: group ID 0 stands for all groups.
            DataRow newRow = dt.NewRow();
            newRow["ID"] = "0";
            newRow["GroupName"] = "";
            dt.Rows.InsertAt(newRow, 0);
            cbxUserGroup.DataSource = dt;

            // With auto-generation off, only the columns added below appear, and each binds to the
            // DataTable column named by its DataPropertyName.
            dgvUserRecord.AutoGenerateColumns = false;
            dgvUserRecord.ReadOnly = true;
            // Rows are 80 pixels high so that the zoomed photo in the picture column is readable.
            dgvUserRecord.RowTemplate.Height = 80;
            dgvUserRecord.DefaultCellStyle.WrapMode = DataGridViewTriState.True;

            DataGridViewTextBoxColumn ID = new DataGridViewTextBoxColumn();
            ID.Name = "dgv_ID";
            ID.HeaderText = "ID";
            ID.DataPropertyName = "ID";
            dgvUserRecord.Columns.Add(ID);

            // Hidden but still needed, because the photo path Record\SN\RecordID.jpg is built from
            // this cell in CellFormatting, in the double-click handler and in the context-menu
            // handlers.
            DataGridViewTextBoxColumn RecordID = new DataGridViewTextBoxColumn();
            RecordID.Name = "dgv_RecordID";
            RecordID.HeaderText = GlobalHelper.ChangeMessage("日志ID", "Record ID");
            RecordID.DataPropertyName = "RecordID";
            RecordID.Visible = false;
            dgvUserRecord.Columns.Add(RecordID);

            DataGridViewTextBoxColumn DevName = new DataGridViewTextBoxColumn();
            DevName.Name = "dgv_DevName";
            DevName.HeaderText = GlobalHelper.ChangeMessage("设备名称", "Device Name");
            DevName.DataPropertyName = "DevName";
            DevName.Width = 100;
            dgvUserRecord.Columns.Add(DevName);

            DataGridViewTextBoxColumn SN = new DataGridViewTextBoxColumn();
            SN.Name = "dgv_SN";
            SN.HeaderText = GlobalHelper.ChangeMessage("设备编号", "Device SN");
            SN.DataPropertyName = "SN";
            SN.Width = 150;
            dgvUserRecord.Columns.Add(SN);

            DataGridViewTextBoxColumn UserName = new DataGridViewTextBoxColumn();
            UserName.Name = "dgv_UserName";
            UserName.HeaderText = GlobalHelper.ChangeMessage("用户名", "User Name");
            UserName.DataPropertyName = "UserName";

            dgvUserRecord.Columns.Add(UserName);

            DataGridViewTextBoxColumn UserID = new DataGridViewTextBoxColumn();
            UserID.Name = "dgv_UserID";
            UserID.HeaderText = GlobalHelper.ChangeMessage("人员编号", "User ID");
            UserID.DataPropertyName = "UserID";
            UserID.Visible = false;

            dgvUserRecord.Columns.Add(UserID);

            DataGridViewTextBoxColumn EmployeeNumber = new DataGridViewTextBoxColumn();
            EmployeeNumber.Name = "dgv_EmployeeNumber";
            EmployeeNumber.HeaderText = GlobalHelper.ChangeMessage("工号", "Employee Number");
            EmployeeNumber.DataPropertyName = "EmployeeNumber";
            dgvUserRecord.Columns.Add(EmployeeNumber);

            DataGridViewTextBoxColumn GroupName = new DataGridViewTextBoxColumn();
            GroupName.Name = "dgv_GroupName";
            GroupName.HeaderText = GlobalHelper.ChangeMessage("组别名称", "Group Name");
            GroupName.DataPropertyName = "GroupName";
            dgvUserRecord.Columns.Add(GroupName);

            DataGridViewTextBoxColumn IdentityID = new DataGridViewTextBoxColumn();
            IdentityID.Name = "dgv_IdentityID";
            IdentityID.HeaderText = GlobalHelper.ChangeMessage("身份证号码", "Identity");
            IdentityID.DataPropertyName = "IdentityID";
            dgvUserRecord.Columns.Add(IdentityID);

            DataGridViewTextBoxColumn Sex = new DataGridViewTextBoxColumn();
            Sex.Name = "dgv_Sex";
            Sex.HeaderText = GlobalHelper.ChangeMessage("性别", "Gender");
            Sex.DataPropertyName = "Sex";
            dgvUserRecord.Columns.Add(Sex);

            DataGridViewTextBoxColumn RecordTime = new DataGridViewTextBoxColumn();
            RecordTime.Name = "dgv_RecordTime";
            RecordTime.HeaderText = GlobalHelper.ChangeMessage("记录时间", "Recording time");
            RecordTime.DataPropertyName = "RecordTime";
            RecordTime.DefaultCellStyle.Format = "yyyy-MM-dd  HH:mm:ss";
            RecordTime.Width = 135;
            dgvUserRecord.Columns.Add(RecordTime);

            DataGridViewTextBoxColumn Temperature = new DataGridViewTextBoxColumn();
            Temperature.Name = "dgv_Temperature";
            Temperature.HeaderText = GlobalHelper.ChangeMessage("测量温度", "Measuring temperature");
            Temperature.DataPropertyName = "Temperature";

            dgvUserRecord.Columns.Add(Temperature);

            // The image column binds to PicPath, but the picture actually shown is loaded in
            // dgvUserRecord_CellFormatting. The resource image is the column's default when no
            // file is found.
            DataGridViewImageColumn PicPath = new DataGridViewImageColumn();
            PicPath.Name = "dgv_PicPath";
            PicPath.HeaderText = GlobalHelper.ChangeMessage("照片", "Photo");
            PicPath.DataPropertyName = "PicPath";
            PicPath.Image = Properties.Resources._00274_32x32x8BPP_;
            PicPath.Width = 50;
            PicPath.ImageLayout = DataGridViewImageCellLayout.Zoom;
            dgvUserRecord.Columns.Add(PicPath);

            DataGridViewTextBoxColumn Temperature_state = new DataGridViewTextBoxColumn();
            Temperature_state.Name = "dgv_Temperature_state";
            Temperature_state.HeaderText = GlobalHelper.ChangeMessage("测温状态", "Temperature status");
            Temperature_state.DataPropertyName = "Temperature_state";
            dgvUserRecord.Columns.Add(Temperature_state);

            // Remark columns and the right-click menu exist only when the RecordRemark setting is
            // 1. Otherwise the menu is disposed, so tsmiAddUser and tsmiAddRemark cannot be
            // reached, and tsmiAddRemark's lookups of the dgv_Remark cells never run without those
            // columns.
            if (GlobalHelper.RecordRemark == 1)
            {
                DataGridViewTextBoxColumn Remark1 = new DataGridViewTextBoxColumn();
                Remark1.Name = "dgv_Remark1";
                Remark1.HeaderText = GlobalHelper.ChangeMessage("备注", "Note") + "1";
                Remark1.DataPropertyName = "Remark1";
                dgvUserRecord.Columns.Add(Remark1);

                DataGridViewTextBoxColumn Remark2 = new DataGridViewTextBoxColumn();
                Remark2.Name = "dgv_Remark2";
                Remark2.HeaderText = GlobalHelper.ChangeMessage("备注", "Note") + "2";
                Remark2.DataPropertyName = "Remark2";
                dgvUserRecord.Columns.Add(Remark2);

                DataGridViewTextBoxColumn Remark3 = new DataGridViewTextBoxColumn();
                Remark3.Name = "dgv_Remark3";
                Remark3.HeaderText = GlobalHelper.ChangeMessage("备注", "Note") + "3";
                Remark3.DataPropertyName = "Remark3";
                dgvUserRecord.Columns.Add(Remark3);

                dgvUserRecord.ContextMenuStrip = contextMenuStrip1;
            }
            else
            {
                dgvUserRecord.ContextMenuStrip.Dispose();
            }

            // dgvtemp is the grid the Excel exports read. It is filled from a rebuilt table, not
            // edited by the user.
            dgvtemp.AutoGenerateColumns = false;
            dgvtemp.AllowUserToAddRows = false;

            // Each export column is a clone of a record column, so the same Names (dgv_PicPath,
            // dgv_Sequence and so on) address both grids. Only the header text "ID" is changed, to
            // "id".
            foreach (DataGridViewColumn dc in dgvUserRecord.Columns)
            {
                DataGridViewColumn dgvc = (DataGridViewColumn)dc.Clone();
                if (dgvc.HeaderText == "ID")
                {
                    dgvc.HeaderText = "id";
                }
                dgvtemp.Columns.Add(dgvc);
            }

            // Sequence and Attstatus exist only in the export grid. They are filled by the
            // first/last-punch export, and Attstatus stays hidden.
            DataGridViewTextBoxColumn Sequence = new DataGridViewTextBoxColumn();
            Sequence.Name = "dgv_Sequence";
            Sequence.HeaderText = GlobalHelper.ChangeMessage("次序", "Sequence");
            Sequence.DataPropertyName = "Sequence";
            dgvtemp.Columns.Add(Sequence);

            DataGridViewTextBoxColumn Attstatus = new DataGridViewTextBoxColumn();
            Attstatus.Name = "dgv_Attstatus";
            Attstatus.HeaderText = GlobalHelper.ChangeMessage("考勤状态", "Attendance status");
            Attstatus.DataPropertyName = "Attstatus";
            Attstatus.Visible = false;
            dgvtemp.Columns.Add(Attstatus);
        }

        /// <summary>
        /// 载入界面：创建Record文件夹，初始化表格，读取工作时段
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void FormShowRecord_Load(object sender, EventArgs e)
        {
            // Photos are stored under Record\<SN>\<RecordID>.jpg beneath the program folder. The
            // root is created here so that the import and photo lookups can rely on it.
            string strPath = Application.StartupPath + "\\Record";
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            InitializeGridView();
            // Only the first saved work-period row is used. Each stored time string is parsed onto
            // today's date, and the pickers show only the time part. If nothing is saved, the
            // designer defaults remain.
            DataTable dt = recordManager.SelectTimeTable();
            if (dt.Rows.Count > 0)
            {
                string Sh_s_time = dt.Rows[0]["AMStartTime"].ToString();
                string Sh_x_time = dt.Rows[0]["AMEndTime"].ToString();
                string Xw_s_time = dt.Rows[0]["PMStartTime"].ToString();
                string Xw_x_time = dt.Rows[0]["PMEndTime"].ToString();

                this.dptAttmorStart.Value = Convert.ToDateTime(Sh_s_time);
                this.dptAttmorEnd.Value = Convert.ToDateTime(Sh_x_time);
                this.dptAttaftStart.Value = Convert.ToDateTime(Xw_s_time);
                this.dptAttaftEnd.Value = Convert.ToDateTime(Xw_x_time);
            }

            // These minimums match the Celsius mode that the form starts in.
            // rbtCelsius_CheckedChanged and rbtFahrenheit_CheckedChanged move them later.
            this.nudTemperatureUp.Minimum = 34;
            this.nudTemperatureDown.Minimum = 34;
        }

        /// <summary>
        /// UI更新查询结果
        /// </summary>
        private void SearchUserRecordWithLoding()
        {
            // Runs on the worker thread. Disabling the filter panel and covering it with the
            // loading overlay keeps the user from starting another action mid-query.
            EnableCtl(this.splitContainer1, false);
            cmd.ShowOpaqueLayer(this.splitContainer1.Parent, 170, true, Application.StartupPath + "\\Mask\\lo\\loading.gif");

            // If SearchUserRecord returns early because the range is invalid, control still comes
            // back here, so the overlay is hidden and the panel re-enabled.
            SearchUserRecord();

            cmd.HideOpaqueLayer();
            EnableCtl(this.splitContainer1, true);
        }

        /// <summary>
        /// Builds the query from the filter controls and replaces the result set. It is called from
        /// the worker thread by btnSearch_Click and on the UI thread by the auto-search loop.
        /// </summary>
        private void SearchUserRecord()
        {
            string strUserName = txtUserName.Text;
            int userId = 0;
            // An empty or non-numeric user ID leaves userId at 0, which is passed through as the
            // ID filter.
            int.TryParse(txtUserID.Text, out userId);

            // Each bound is the date part of one picker plus the time of day of another, joined as
            // "yyyy-MM-dd" and "HH:mm:ss", for example "…-05 08:00:00".
            string strStartDateTime = dtpStartDate.Value.Date.ToString("yyyy-MM-dd") + " " + dtpStartTime.Value.TimeOfDay.ToString();
            string strEndDateTime = dtpEndDate.Value.Date.ToString("yyyy-MM-dd") + " " + dtpEndTime.Value.TimeOfDay.ToString();

            // A reversed range stops the search, and the grid keeps its previous result.
            if (Convert.ToDateTime(strStartDateTime) > Convert.ToDateTime(strEndDateTime))
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("开始时间必须小于结束时间", "Start time must be less than end time"));
                return;
            }

            // -1 and 1000 are the defaults passed when a bound is not narrowed. nudTemperatureUp
            // holds the lower value (34 by default) and nudTemperatureDown the higher (42).
            decimal TemperatureUp = -1;
            decimal TemperatureDown = 1000;
            if (this.rbtCelsius.Checked)
            {
                // When the lower box is still at its minimum, it is treated as "no lower bound"
                // and -1 is sent.
                if (nudTemperatureUp.Value != nudTemperatureUp.Minimum)
                {
                    TemperatureUp = nudTemperatureUp.Value;
                }
                TemperatureDown = nudTemperatureDown.Value;
            }
            else
            {
                // Fahrenheit entries are converted to Celsius before querying, so stored values
                // are compared in Celsius. For example, 107 °F gives (107 − 32) × 5 / 9 = 41.67
                // °C, and 98.6 °F gives 37.
                if (nudTemperatureUp.Value != nudTemperatureUp.Minimum)
                {
                    TemperatureUp = (nudTemperatureUp.Value - 32) * 5 / 9;
                }
                TemperatureDown = (nudTemperatureDown.Value - 32) * 5 / 9;
            }

            int devID = Convert.ToInt32(cbxDevSN.SelectedValue);
            int group = Convert.ToInt32(cbxUserGroup.SelectedValue);
            DataTable dtSource = recordManager.SelectRecordTable(strStartDateTime, strEndDateTime, strUserName, devID, userId, group, TemperatureUp, TemperatureDown);

            // Flag 0 keeps the current page, clamped to the new page count. This means an
            // auto-search refresh does not jump back to page 1.
            fenye(dtSource, 0);
        }

        /// <summary>
        /// 双击图片字段，放大图片
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void dgvUserRecord_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report index -1 and are ignored.
            int colindex = e.ColumnIndex;
            int rwoindex = e.RowIndex;
            if (rwoindex == -1 || colindex == -1)
                return;

            if (colindex == dgvUserRecord.Columns["dgv_PicPath"].Index && rwoindex != -1)
            {
                // The photo is found by convention, not by the PicPath value:
                // Record\<SN>\<RecordID>.jpg under the program folder, the same path the import
                // writes to.
                string RecordID = dgvUserRecord.Rows[rwoindex].Cells["dgv_RecordID"].Value.ToString();
                string str_sn = dgvUserRecord.Rows[rwoindex].Cells["dgv_SN"].Value.ToString();
                string picpath = Application.StartupPath + "\\Record\\" + str_sn + "\\" + RecordID + ".jpg";

                if (File.Exists(picpath))
                {
                    FormShowFace frm = new FormShowFace();
                    // The file is read through a stream that is closed when the using block ends,
                    // so the JPEG on disk is not held open while the dialog shows.
                    using (FileStream fs = new FileStream(picpath, FileMode.Open, FileAccess.Read))
                    {
                        frm.userFace = Image.FromStream(fs);
                    }

                    frm.ShowDialog();
                }
                else
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("不存在考勤照片", "Attendance photo does not exist"));
                }
            }
        }

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnExpot_Click(object sender, EventArgs e)
        {
            // Exports every row of the last search, not just the visible page, after converting
            // temperatures and status codes to display text.
            try
            {
                // Column visibility chosen in FormChooseColumnsTable is applied to the export grid
                // by matching each stored ColumnsName against the column header text. Columns with
                // no stored entry keep their current visibility.
                DataTable dtTempColumns = recordManager.SelectTableColumns("RecordLog", "");
                if (dtTempColumns.Rows.Count > 0)
                {
                    List<TableColumnsInfo> tempColumnsIfnfos = ChangeTable.ToDataList<TableColumnsInfo>(dtTempColumns);

                    foreach (DataGridViewColumn col in dgvtemp.Columns)
                    {
                        TableColumnsInfo tableinfo = tempColumnsIfnfos.Find(s => s.ColumnsName == col.HeaderText);
                        if (tableinfo != null)
                        {
                            col.Visible = tableinfo.IsVisible != 0;
                        }
                    }
                }

                string path = System.IO.Directory.GetCurrentDirectory() + "\\Export";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // Sequence belongs only to the first/last-punch export, so it is hidden here in
                // case that export showed it earlier.
                dgvtemp.Columns["dgv_Sequence"].Visible = false;

                // Clone copies the schema only. Each source row is copied and edited, so
                // recorddtSource and the on-screen page keep their raw values.
                DataTable dtNewSource = recorddtSource.Clone();
                foreach (DataRow r in recorddtSource.Rows)
                {
                    DataRow newr = dtNewSource.NewRow();
                    newr.ItemArray = r.ItemArray;

                    // "--" marks a record with no reading and is exported unchanged. Otherwise,
                    // for example, 37 becomes "37℃", or "98.6℉" in Fahrenheit mode.
                    if (newr["Temperature"].ToString() != "--")
                    {
                        if (!rbtCelsius.Checked)
                        {
                            //华氏
                            newr["Temperature"] = (Convert.ToDecimal(newr["Temperature"].ToString()) * 9 / 5 + 32).ToString("f1");
                            newr["Temperature"] = newr["Temperature"] + "℉";
                        }
                        else
                        {
                            //摄氏
                            newr["Temperature"] = newr["Temperature"] + "℃";
                        }
                    }

                    // A status of "1" becomes the abnormal text; any other value, including empty,
                    // becomes the normal text.
                    if (Convert.ToString(newr["Temperature_state"]) == "1")
                    {
                        newr["Temperature_state"] = GlobalHelper.ChangeMessage("温度异常", "Abnormal temperature");
                    }
                    else
                    {
                        newr["Temperature_state"] = GlobalHelper.ChangeMessage("温度正常", "Normal temperature");
                    }

                    // Adds a new row built from the edited values; newr itself stays detached.
                    dtNewSource.Rows.Add(newr.ItemArray);
                }
                dgvtemp.DataSource = dtNewSource;

                // Mirrors the user's column sort on screen into the export grid. This works
                // because both grids share column Names.
                if (dgvUserRecord.SortedColumn != null)
                {
                    string sortedColumnName = dgvUserRecord.SortedColumn.Name;
                    if (dgvUserRecord.SortedColumn.HeaderCell.SortGlyphDirection.ToString() == ListSortDirection.Descending.ToString())
                    {
                        dgvtemp.Sort(dgvtemp.Columns[sortedColumnName], ListSortDirection.Descending);
                    }
                    else
                    {
                        dgvtemp.Sort(dgvtemp.Columns[sortedColumnName], ListSortDirection.Ascending);
                    }
                }

                // No rows means no search has produced data yet.
                if (dgvtemp.Rows.Count > 0)
                {
                    //新版本EXCEL计算行数超过65536行出错
                    if (dgvtemp.Rows.Count > 65536)
                    {
                        MessageBox.Show(GlobalHelper.ChangeMessage("导出EXCEL不能多于65536条记录", "Export EXCEL cannot be more than 65,536 records"));
                        return;
                    }

                    string str_filename = "temprecord";
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "xlsx File(*.xlsx)|*.xlsx|xls File(*.xls)|*.xls|All(*.*)|*.*|csv File(*.csv)|*.csv";
                    saveFileDialog.FilterIndex = 0;
                    saveFileDialog.FileName = str_filename;
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string flname = saveFileDialog.FileName;
                        string picdir = Application.StartupPath + "\\Record\\";
                        // ToShortTimeString followed by parsing keeps only the time of day (on
                        // today's date). The period bounds can therefore be compared with punch
                        // times regardless of the date.
                        DateTime mstart = Convert.ToDateTime(dptAttmorStart.Value.ToShortTimeString());
                        DateTime mend = Convert.ToDateTime(dptAttmorEnd.Value.ToShortTimeString());
                        DateTime astart = Convert.ToDateTime(dptAttaftStart.Value.ToShortTimeString());
                        DateTime aend = Convert.ToDateTime(dptAttaftEnd.Value.ToShortTimeString());
                        bool pic = cbxExportPic.Checked;

                        // A .csv name writes dtNewSource directly through CSVManager; any other
                        // extension goes through the Excel writer, which reads the grid.
                        string extName = Path.GetExtension(flname).ToLower();
                        if (extName == ".csv")
                        {
                            dgvtemp.Columns["dgv_PicPath"].Visible = false;

                            CSVManager.SaveCSV(dtNewSource, flname);
                        }
                        else
                        {
                            // The Excel writer gets the photo root, the names of the columns that
                            // locate each photo (RecordID, SN), the four period bounds and whether
                            // photos are embedded.
                            ExcelManager.DGVToExcel4AttRecord(dgvtemp, flname, picdir, "RecordID", "SN", mstart, mend, astart, aend, pic);
                        }

                        if (MessageBox.Show(GlobalHelper.ChangeMessage("文件保存成功，是否查看文件？", "Saved successfully.Do you want to open the file"), "Message", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            // Opens the saved file with whatever program the system associates
                            // with its extension.
                            Process.Start(flname);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("请先查询记录", "Please check the record first"));
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 求日期集合
        /// </summary>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>求得集合</returns>
        public List<string> CalTime(DateTime beginTime, DateTime endTime)
        {
            // Returns one short-date string for each day from beginTime to endTime, inclusive. For
            // example, a start on day 1 and an end on day 3 give three entries; an end before the
            // start gives an empty list.
            List<string> TimePast = new List<string>();
            for (DateTime date = beginTime; date <= endTime; date = date.AddDays(1))
            {
                TimePast.Add(date.ToShortDateString());
            }
            return TimePast;
        }

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnExportOneRecord_Click(object sender, EventArgs e)
        {
            // Exports at most two rows per user and day, the first and last punch. Each is marked
            // with Attstatus "start" or "end", then checked against the morning and afternoon
            // periods, and rows judged outside them are marked or dropped.
            try
            {
                // The period bounds are reduced to time of day, as in btnExpot_Click, so that
                // punch times from any date can be compared against them.
                DateTime mstart = Convert.ToDateTime(dptAttmorStart.Value.ToShortTimeString());
                DateTime mend = Convert.ToDateTime(dptAttmorEnd.Value.ToShortTimeString());
                DateTime astart = Convert.ToDateTime(dptAttaftStart.Value.ToShortTimeString());
                DateTime aend = Convert.ToDateTime(dptAttaftEnd.Value.ToShortTimeString());

                DataTable dtTempColumns = recordManager.SelectTableColumns("RecordLog", "");
                if (dtTempColumns.Rows.Count > 0)
                {
                    List<TableColumnsInfo> tempColumnsIfnfos = ChangeTable.ToDataList<TableColumnsInfo>(dtTempColumns);

                    foreach (DataGridViewColumn col in dgvtemp.Columns)
                    {
                        TableColumnsInfo tableinfo = tempColumnsIfnfos.Find(s => s.ColumnsName == col.HeaderText);
                        if (tableinfo != null)
                        {
                            col.Visible = tableinfo.IsVisible != 0;
                        }
                    }
                }

                // Rows with UserID 0 or below are not counted as people and are excluded from both
                // groupings.
                recorddtSource.TableName = "recorddtSource";

                // The grouping key is user plus calendar day. The minimum RecordTime in each group
                // is that day's first punch.
                var firstPerDay = from p in recorddtSource.AsEnumerable()
                        where p.Field<int>("UserID") > 0
                        group p by new { UserID = p.Field<int>("UserID"), Date = p.Field<DateTime>("RecordTime").Date.ToString("yyyy-MM-dd") } into m
                        select new
                        {
                            UserID = m.Key.UserID,
                            date = m.Key.Date,
                            RecordTime = m.Min(n => n.Field<DateTime>("RecordTime"))
                        };

                DataTable dtF = ChangeTable.ToDataTable(firstPerDay.ToList());

                // Same grouping as above; the maximum RecordTime is the day's last punch.
                var lastPerDay = from p in recorddtSource.AsEnumerable()
                         where p.Field<int>("UserID") > 0
                         group p by new { UserID = p.Field<int>("UserID"), Date = p.Field<DateTime>("RecordTime").Date.ToString("yyyy-MM-dd") } into m
                         select new
                         {
                             UserID = m.Key.UserID,
                             date = m.Key.Date,
                             RecordTime = m.Max(n => n.Field<DateTime>("RecordTime"))
                         };

                DataTable dtL = ChangeTable.ToDataTable(lastPerDay.ToList());

                // Here Sequence is shown ("1st"/"2nd") and Attstatus is kept hidden.
                dgvtemp.Columns["dgv_Sequence"].Visible = true;

                // Sequence and Attstatus are added as untyped string columns alongside the cloned
                // record schema.
                DataTable dttemp = recorddtSource.Clone();
                dttemp.Columns.Add("Sequence");
                dttemp.Columns.Add("Attstatus");

                // The key (UserID, RecordTime) lets the last-punch loop detect, through
                // Rows.Contains, a day with only one punch, where the first and last punch are the
                // same record and must not appear twice.
                DataColumn[] keyColumn = new DataColumn[2] { dttemp.Columns["UserID"], dttemp.Columns["RecordTime"] };
                dttemp.PrimaryKey = keyColumn;

                //第一次
                for (int i = 0; i < dtF.Rows.Count; i++)
                {
                    string UserID = dtF.Rows[i]["UserID"].ToString();
                    DateTime RecordTime = Convert.ToDateTime(dtF.Rows[i]["RecordTime"].ToString());

                    DataRow newr = dttemp.NewRow();
                    // The grouped row carries only user and time, so the full record is fetched
                    // back from recorddtSource. A match always exists because the time came from
                    // that table.
                    newr.ItemArray = recorddtSource.Select(string.Format("UserID ={0}  and RecordTime='{1}'", UserID, RecordTime))[0].ItemArray;

                    // A punch with no reading borrows the first reading found from the same user
                    // strictly within 15 minutes either side. For example, a punch at 08:05 with
                    // "--" takes 36.5 from a punch at 08:12.
                    if (newr["Temperature"].ToString() == "--")
                    {
                        DataRow[] nearbyRows = recorddtSource.Select(String.Format("UserID ={0}  and  (#{1}# <RecordTime and RecordTime<#{2}#) and Temperature<>'--'", UserID, RecordTime.AddMinutes(-15), RecordTime.AddMinutes(15)));

                        if (nearbyRows.Count() > 0)
                        {
                            newr["Temperature"] = nearbyRows[0]["Temperature"];
                        }
                    }

                    if (newr["Temperature"].ToString() != "--")
                    {
                        if (!rbtCelsius.Checked)
                        {
                            //华氏
                            newr["Temperature"] = (Convert.ToDecimal(newr["Temperature"].ToString()) * 9 / 5 + 32).ToString("f1");
                            newr["Temperature"] = newr["Temperature"] + "℉";
                        }
                        else
                        {
                            //摄氏
                            newr["Temperature"] = newr["Temperature"] + "℃";
                        }
                    }

                    if (Convert.ToString(newr["Temperature_state"]) == "1")
                    {
                        newr["Temperature_state"] = GlobalHelper.ChangeMessage("温度异常", "Abnormal temperature");
                    }
                    else
                    {
                        newr["Temperature_state"] = GlobalHelper.ChangeMessage("温度正常", "Normal temperature");
                    }

                    // The status and sequence are set on the row that was just added, which is the
                    // last row of the table.
                    dttemp.Rows.Add(newr.ItemArray);
                    dttemp.Rows[dttemp.Rows.Count - 1]["Attstatus"] = "start";
                    dttemp.Rows[dttemp.Rows.Count - 1]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                }

                //最后一次
                for (int i = 0; i < dtL.Rows.Count; i++)
                {
                    string UserID = dtL.Rows[i]["UserID"].ToString();
                    DateTime RecordTime = Convert.ToDateTime(dtL.Rows[i]["RecordTime"].ToString());

                    DataRow newr = dttemp.NewRow();
                    // Looks up the full source record of the day's last punch, as in the first
                    // loop.
                    newr.ItemArray = recorddtSource.Select(string.Format("UserID ={0} and RecordTime='{1}'", UserID, RecordTime))[0].ItemArray;

                    object[] obj = new object[] { newr["UserID"], newr["RecordTime"] };
                    // Skipped when this exact record is already there as the first punch. With one
                    // punch in a day, the day gets a single "start" row.
                    if (!dttemp.Rows.Contains(obj))
                    {
                        if (newr["Temperature"].ToString() == "--")
                        {
                            DataRow[] nearbyRows = recorddtSource.Select(String.Format("UserID ={0}  and  ('{1}' <RecordTime and RecordTime<'{2}') and Temperature<>'--'", UserID, RecordTime.AddMinutes(-15), RecordTime.AddMinutes(15)));

                            if (nearbyRows.Count() > 0)
                            {
                                newr["Temperature"] = nearbyRows[0]["Temperature"];
                            }
                        }

                        if (newr["Temperature"].ToString() != "--")
                        {
                            if (!rbtCelsius.Checked)
                            {
                                //华氏
                                newr["Temperature"] = (Convert.ToDecimal(newr["Temperature"].ToString()) * 9 / 5 + 32).ToString("f1");
                                newr["Temperature"] = newr["Temperature"] + "℉";
                            }
                            else
                            {
                                //摄氏
                                newr["Temperature"] = newr["Temperature"] + "℃";
                            }
                        }

                        if (Convert.ToString(newr["Temperature_state"]) == "1")
                        {
                            newr["Temperature_state"] = GlobalHelper.ChangeMessage("温度异常", "Abnormal temperature");
                        }
                        else
                        {
                            newr["Temperature_state"] = GlobalHelper.ChangeMessage("温度正常", "Normal temperature");
                        }

                        dttemp.Rows.Add(newr.ItemArray);
                        dttemp.Rows[dttemp.Rows.Count - 1]["Attstatus"] = "end";
                        dttemp.Rows[dttemp.Rows.Count - 1]["Sequence"] = GlobalHelper.ChangeMessage("第2次", "Second");
                    }
                }

                // Rows to remove are collected and removed after the loop, because removing from
                // dttemp.Rows while enumerating it throws.
                ArrayList Absencelist = new ArrayList();

                //按当天的打卡记录判断考勤状态
                foreach (DataRow dr in dttemp.Rows)
                {
                    // Each user-day is examined once for each of its rows; the start row does the
                    // decisive work.
                    string UserID = dr["UserID"].ToString();

                    string dtstart = Convert.ToDateTime(dr["RecordTime"].ToString()).Date.ToString("yyyy-MM-dd");
                    string dtend = Convert.ToDateTime(dr["RecordTime"].ToString()).Date.AddDays(1).ToString("yyyy-MM-dd");

                    // Finds this user's rows strictly between midnight of the punch's day and
                    // midnight of the next day.
                    DataRow[] rows = dttemp.Select(String.Format("UserID ={0} and '{1}'<RecordTime  and RecordTime<'{2}' ", UserID, dtstart, dtend));

                    // With fewer than two rows, the user punched once that day, so the day is
                    // marked absent and the row is kept.
                    if (rows.Count() < 2)
                    {
                        dr["Attstatus"] = "Absence";
                    }
                    else
                    {
                        int FirstRow = 0;
                        int LastRow = 0;
                        string Attstatus = dr["Attstatus"].ToString();
                        // Only the "start" row evaluates the pair: rows[0] is taken as the first
                        // punch and rows[1] as the last. Each comparison uses time of day against
                        // the saved periods.
                        if (Attstatus == "start")
                        {
                            FirstRow = 0;
                            LastRow = 1;
                            DateTime FirstRowRecordTime = Convert.ToDateTime(Convert.ToDateTime(rows[FirstRow]["RecordTime"].ToString()).ToShortTimeString());
                            DateTime LastRowRecordTime = Convert.ToDateTime(Convert.ToDateTime(rows[LastRow]["RecordTime"].ToString()).ToShortTimeString());

                            //考勤时段超出设定范围
                            if (LastRowRecordTime <= mstart)
                            {
                                if (!Absencelist.Contains(rows[LastRow]))
                                {
                                    Absencelist.Add(rows[LastRow]);
                                }
                                rows[FirstRow]["Attstatus"] = "Absence";
                                rows[LastRow]["Attstatus"] = "Absence";
                                rows[FirstRow]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                                rows[LastRow]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                            }
                            else if (FirstRowRecordTime >= aend)
                            {
                                if (!Absencelist.Contains(rows[FirstRow]))
                                {
                                    Absencelist.Add(rows[FirstRow]);
                                }
                                rows[FirstRow]["Attstatus"] = "Absence";
                                rows[LastRow]["Attstatus"] = "Absence";
                                rows[FirstRow]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                                rows[LastRow]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                            }
                            else if (FirstRowRecordTime >= mend && LastRowRecordTime <= astart)
                            {
                                if (!Absencelist.Contains(rows[FirstRow]))
                                {
                                    Absencelist.Add(rows[FirstRow]);
                                }
                                rows[FirstRow]["Attstatus"] = "Absence";
                                rows[LastRow]["Attstatus"] = "Absence";
                                rows[FirstRow]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                                rows[LastRow]["Sequence"] = GlobalHelper.ChangeMessage("第1次", "First");
                            }
                            //考勤时段交叉
                            else if (FirstRowRecordTime >= mend && FirstRowRecordTime <= astart)
                            {
                                rows[FirstRow]["Attstatus"] = "Absence1";
                            }
                            else if (LastRowRecordTime >= mend && LastRowRecordTime <= astart)
                            {
                                rows[LastRow]["Attstatus"] = "Absence2";
                            }
                        }
                    }
                }

                // Deferred removal of the rows collected above, after enumeration has finished.
                foreach (DataRow r in Absencelist)
                {
                    dttemp.Rows.Remove(r);
                }

                // The export column bound to ID is renamed to lower case in the data, as its
                // header was in InitializeGridView.
                if (dttemp.Columns.IndexOf("ID") >= 0)
                {
                    dttemp.Columns["ID"].ColumnName = "id";
                }

                // When the GrReport setting is 1, every listed user gets a "norecord" row for each
                // day in the date range on which they have no row left in dttemp.
                if (GlobalHelper.GrReport == 1)
                {
                    DateTime startdt = dtpStartDate.Value.Date;
                    DateTime enddt = dtpEndDate.Value.Date;
                    List<string> date = CalTime(startdt, enddt);

                    UserManager um = new UserManager();
                    // Supplies the people to check, with name, group, identity, employee number
                    // and sex.
                    DataTable dt = um.SelectUserNoBan(0);
                    DataTable dtnoRecord = dttemp.Clone();

                    for (int i = 0; i < date.Count; i++)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            int UserID = Convert.ToInt32(dt.Rows[j]["UserID"].ToString());
                            string dtstart = Convert.ToDateTime(date[i]).Date.ToString("yyyy-MM-dd");
                            string dtend = Convert.ToDateTime(date[i]).Date.AddDays(1).ToString("yyyy-MM-dd");

                            // The same strict same-day window as above. Any remaining punch that
                            // day means the user needs no filler row.
                            if (dttemp.Select(string.Format(" UserID={0} and  '{1}'<RecordTime  and RecordTime<'{2}'", UserID, dtstart, dtend)).Count() > 0)
                            {
                                continue;
                            }

                            DataRow newr = dtnoRecord.NewRow();
                            newr["UserID"] = UserID;
                            newr["UserName"] = dt.Rows[j]["UserName"];
                            newr["GroupName"] = dt.Rows[j]["GroupName"];
                            newr["IdentityID"] = dt.Rows[j]["IdentityID"];
                            newr["EmployeeNumber"] = dt.Rows[j]["EmployeeNumber"];

                            // Sex "0" is shown as man; any other value as woman.
                            if (dt.Rows[j]["sex"].ToString() == "0")
                                newr["Sex"] = GlobalHelper.ChangeMessage("男", "Man");
                            else
                                newr["Sex"] = GlobalHelper.ChangeMessage("女", "Woman");
                            // The filler row's time is the day's short-date string, which is
                            // midnight of that day, so it sorts before that day's punches.
                            newr["RecordTime"] = date[i];
                            newr["Attstatus"] = "norecord";

                            dtnoRecord.Rows.Add(newr.ItemArray);
                        }
                    }

                    // dtnoRecord is a clone of dttemp, so the schema matches. Its keys are new
                    // user-day pairs, so Merge adds rows rather than overwriting them.
                    dttemp.Merge(dtnoRecord);
                }

                // Sorting the default view orders what the bound export grid reads: by name, then
                // user, then time.
                dttemp.DefaultView.Sort = "UserName Asc,UserID Asc,RecordTime Asc";

                if (dttemp.Rows.Count > 0)
                {
                    //新版本EXCEL计算行数超过65536行出错
                    if (dttemp.Rows.Count > 65536)
                    {
                        MessageBox.Show(GlobalHelper.ChangeMessage("有效考勤记录过多，导出EXCEL不能多于65536条记录", "There are too many effective attendance records,export EXCEL cannot be more than 65,536 records"));
                        return;
                    }

                    string str_filename = "temprecord";
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "xlsx File(*.xlsx)|*.xlsx|xls File(*.xls)|*.xls|All(*.*)|*.*|csv File(*.csv)|*.csv";
                    saveFileDialog.FilterIndex = 0;
                    saveFileDialog.FileName = str_filename;
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string flname = saveFileDialog.FileName;
                        string picdir = Application.StartupPath + "\\Record\\";

                        // The Excel writer reads the grid, so dttemp is bound to dgvtemp before
                        // writing. The final true argument is passed only by this export.
                        dgvtemp.DataSource = dttemp;
                        bool pic = cbxExportPic.Checked;

                        string extName = Path.GetExtension(flname).ToLower();
                        // For CSV, photos are turned off and the sheet is first written to
                        // Transit.xlsx beside the target. It is then read back into a table and
                        // saved as CSV, so the CSV content is what the Excel writer produced; the
                        // temporary file is deleted afterwards.
                        if (extName == ".csv")
                        {
                            dgvtemp.Columns["dgv_PicPath"].Visible = false;
                            pic = false;
                            string path = Path.GetDirectoryName(flname);
                            string transitFile = path + "\\Transit.xlsx";
                            ExcelManager.DGVToExcel4AttRecord(dgvtemp, transitFile, picdir, "RecordID", "SN", mstart, mend, astart, aend, pic, true);

                            DataTable dtT = ExcelManager.ExcelToTable(transitFile);
                            CSVManager.SaveCSV(dtT, flname);

                            File.Delete(transitFile);
                        }
                        else
                        {
                            ExcelManager.DGVToExcel4AttRecord(dgvtemp, flname, picdir, "RecordID", "SN", mstart, mend, astart, aend, pic, true);
                        }

                        if (MessageBox.Show(GlobalHelper.ChangeMessage("文件保存成功，是否查看文件？", "Saved successfully.Do you want to open the file"), "Message", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            Process.Start(flname);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("请先查询记录", "Please check the record first"));
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 导入U盘考勤记录
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnImport_Click(object sender, EventArgs e)
        {
            // Expects the chosen folder to contain an export folder whose subfolders hold .dat
            // record databases. The name of each .dat file's parent folder is taken as the device
            // SN.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = GlobalHelper.ChangeMessage("选择文件存放目录，选择u盘对应盘符即可，例如E：//", "Select the file storage directory and the corresponding drive letter of U disk, for example, E://");
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.SelectedPath;
                string[] dirs;
                if (Directory.Exists(path + "\\\\export"))
                {
                    dirs = Directory.GetDirectories(path + "\\\\export");
                }
                else
                {
                    // Without an export folder, nothing is imported and the "not found" message is
                    // shown.
                    dirs = new string[0];
                }

                int count = 0;
                for (int i = 0; i < dirs.Count(); i++)
                {
                    //获取dat文件
                    string[] strFileName = Directory.GetFiles(dirs[i], "*.dat", SearchOption.AllDirectories);
                    // count counts the subfolders that hold at least one .dat file. It decides
                    // which of the two closing messages appears.
                    if (strFileName.Count() <= 0)
                    {
                        continue;
                    }

                    count++;

                    for (int p = 0; p < strFileName.Count(); p++)
                    {
                        // A three-letter pattern like "*.dat" can also match longer extensions on
                        // Windows, such as ".data". The EndsWith check, which is case-sensitive,
                        // keeps only names ending in exactly ".dat".
                        if (!strFileName[p].EndsWith(".dat"))
                        {
                            continue;
                        }

                        // GetUSBRecord reads the file named by this global path, so the path must
                        // be set before the call.
                        GlobalHelper.DeviceRecordPath = strFileName[p];
                        DataTable dt = recordManager.GetUSBRecord();

                        DirectoryInfo di = Directory.GetParent(strFileName[p]); //上一层文件夹，即设备序列号
                        string sn = di.Name;
                        DeviceManager devmanager = new DeviceManager();
                        DataTable dtdev = devmanager.SelectDevTable(sn, "");
                        // A device SN unknown to the database stops the whole import, including
                        // any folders and files not yet processed.
                        if (dtdev.Rows.Count <= 0)
                        {
                            MessageBox.Show(String.Format(GlobalHelper.ChangeMessage("需要新增对应设备{0}", "Need to add new Device SN.{0}"), sn));
                            return;
                        }

                        //创建目录
                        if (!Directory.Exists(Application.StartupPath + "\\Record\\" + sn))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "\\Record\\" + sn);
                        }

                        string devid = dtdev.Rows[0]["id"].ToString();

                        //已存在的截止时间
                        string maxtimestr = recordManager.GetMaxTime(devid);
                        // When the device has no records yet, the cutoff is twenty years ago, so
                        // in practice every record in the file is imported.
                        DateTime maxtime = DateTime.Now.AddYears(-20);
                        if (maxtimestr != "")
                        {
                            maxtime = Convert.ToDateTime(maxtimestr);
                        }

                        // loadBarmaxnum is static and is set to this file's row count before the
                        // screen opens, so the bar's range matches the loop below.
                        LoadingHelper _loadingScrenn = new LoadingHelper();
                        try
                        {
                            LoadingHelper.loadBarmaxnum = dt.Rows.Count;
                            _loadingScrenn.ShowLoadingScreen();
                            _loadingScrenn.UpdateLoadingScreen(0);
                            for (int k = 0; k < dt.Rows.Count; k++)
                            {
                                string temptime = dt.Rows[k]["stime"].ToString();

                                // stime is a 14-digit timestamp. The inserts at 4, 7, 10, 13 and
                                // 16 turn it into yyyy-MM-dd HH:mm:ss; each offset already counts
                                // the characters inserted before it.
                                temptime = temptime.Insert(4, "-").Insert(7, "-").Insert(10, " ").Insert(13, ":").Insert(16, ":");

                                //只导入晚于已存在截止时间的记录
                                if (Convert.ToDateTime(temptime) > maxtime)
                                {
                                    RecordInfo rc = new RecordInfo();
                                    rc.DevID = Convert.ToInt32(devid);
                                    rc.RecordIndex = 0;
                                    rc.RecordID = Convert.ToInt64(dt.Rows[k]["_id"]);
                                    string userid = dt.Rows[k]["spin"].ToString();
                                    int userid1 = 0;
                                    // A non-numeric user code becomes UserID 0.
                                    int.TryParse(userid, out userid1);
                                    rc.UserID = userid1;
                                    rc.RecordTime = temptime;
                                    rc.Temperature = float.Parse(dt.Rows[k]["stemp"].ToString());
                                    // The photo destination follows the Record\<SN>\<RecordID>.jpg
                                    // convention that the grid handlers use to find photos.
                                    rc.PicPath = Application.StartupPath + "\\Record\\" + sn + "\\" + rc.RecordID + ".jpg";

                                    // Older files without this column leave Temperature_state at
                                    // its default.
                                    if (dt.Columns.Contains("abnormal_temperature"))
                                    {
                                        rc.Temperature_state = Convert.ToInt16(dt.Rows[k]["abnormal_temperature"]);
                                    }

                                    // The record's picpath is relative to the .dat file's folder.
                                    // A missing photo is skipped silently, and an existing copy is
                                    // overwritten.
                                    string flname = di.ToString() + "\\" + dt.Rows[k]["picpath"].ToString();
                                    if (File.Exists(flname))
                                        File.Copy(flname, rc.PicPath, true);

                                    string strMsg = "";

                                    // A failed insert stops the import; finally still closes the
                                    // loading screen.
                                    if (!recordManager.AddRecord(rc, out strMsg))
                                    {
                                        MessageBox.Show(strMsg);
                                        return;
                                    }
                                }
                                _loadingScrenn.UpdateLoadingScreen(k);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception ends only this file's loop. The finally block closes
                            // the loading screen, and the next file is tried.
                            MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                        finally
                        {
                            _loadingScrenn.CloseForm();
                        }
                    }
                }

                if (count == 0)
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("未找到数据库文件", "Database file not found"));
                }
                else
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("导入完成", "Import complete"));
                }
            }
        }

        /// <summary>
        /// 更新表格显示记录
        /// </summary>
        /// <param name="ctl">表格控件</param>
        /// <param name="dtTemp">数据集</param>
        private delegate void SettableCtlCallback(DataGridView ctl, DataTable dtTemp);

        /// <summary>
        /// Binds a table to a grid from any thread, marshalling to the grid's UI thread the same
        /// way EnableCtl does.
        /// </summary>
        private void SettableCtl(DataGridView ctl, DataTable dtTemp)
        {
            if (ctl.InvokeRequired)
            {
                SettableCtlCallback d = new SettableCtlCallback(SettableCtl);
                ctl.Invoke(d, new object[] { ctl, dtTemp });
            }
            else
            {
                ctl.DataSource = dtTemp;
            }
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        private void RecordLoadPage()
        {
            // currentPage is first raised to at least 1 and then lowered to at most pageCount.
            // With no rows, pageCount is 0, so currentPage ends at 0.
            if (currentPage < 1)
                currentPage = 1;
            if (currentPage > pageCount)
                currentPage = pageCount;

            if (recorddtSource == null)
                return;

            // An empty result still binds the empty table, so old rows disappear, and all three
            // labels show 0.
            if (recorddtSource.Rows.Count == 0)
            {
                SettableCtl(this.dgvUserRecord, recorddtSource);
                this.labCurrentPage.Text = currentPage.ToString();
                this.labPageCount.Text = pageCount.ToString();
                this.labRecordCount.Text = recordCount.ToString();
                return;
            }

            int startIndex, endIndex;
            DataTable dtNew = recorddtSource.Clone();
            // Page n covers rows pageSize × (n − 1) up to pageSize × n, except the last page,
            // which ends at recordCount. For example, 250 rows give page 3 the rows 200 to 249.
            startIndex = pageSize * (currentPage - 1);
            if (currentPage == 1)
                startIndex = 0;
            endIndex = pageSize * currentPage;
            if (currentPage == pageCount)
                endIndex = recordCount;

            for (int i = startIndex; i < endIndex; i++)
            {
                // ImportRow copies each row into the page table, so the grid never binds
                // recorddtSource itself.
                dtNew.ImportRow(recorddtSource.Rows[i]);
            }

            SettableCtl(this.dgvUserRecord, dtNew);

            this.labCurrentPage.Text = currentPage.ToString();
            this.labPageCount.Text = pageCount.ToString();
            this.labRecordCount.Text = recordCount.ToString();
        }

        /// <summary>
        /// 分页显示
        /// </summary>
        /// <param name="dtTemp">数据集</param>
        /// <param name="iflag">状态</param>
        private void fenye(DataTable dtTemp, int iflag = 1)
        {
            // Replaces the full result that paging and both exports read.
            this.recorddtSource = dtTemp;

            this.recordCount = recorddtSource.Rows.Count;
            // Rounds up, so 250 rows at 100 per page give 2 plus a remainder of 50, which makes 3
            // pages.
            this.pageCount = recordCount / pageSize;
            if (recordCount % pageSize > 0)
            {
                this.pageCount++;
            }

            // Flag 1 restarts at page 1. Any other flag keeps the page but clamps it, so on page 3
            // of a new 150-row result the view moves to page 2.
            if (iflag == 1)
            {
                this.currentPage = 1;
            }
            if (iflag != 1 && this.currentPage > this.pageCount)
            {
                this.currentPage = this.pageCount;
            }

            RecordLoadPage();
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnNextPage_Click(object sender, EventArgs e)
        {
            // Going past either end is corrected by the clamping in RecordLoadPage.
            currentPage++;
            RecordLoadPage();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnPreviousPage_Click(object sender, EventArgs e)
        {
            currentPage--;
            RecordLoadPage();
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnLastPage_Click(object sender, EventArgs e)
        {
            currentPage = pageCount;
            RecordLoadPage();
        }

        /// <summary>
        /// 第一页
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnTopPage_Click(object sender, EventArgs e)
        {
            currentPage = 1;
            RecordLoadPage();
        }

        private void cbxAttendanceModel_CheckedChanged(object sender, EventArgs e)
        {
            // The choice is stored only in the global flag.
            if (cbxAttendanceModel.Checked)
            {
                GlobalHelper.AttendanceModel = true;
            }
            else
            {
                GlobalHelper.AttendanceModel = false;
            }
        }

        /// <summary>
        /// 保存工作时段
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void btnSaveWorkTime_Click(object sender, EventArgs e)
        {
            // TimeOfDay strings such as "08:00:00" are what FormShowRecord_Load later parses back
            // into the pickers.
            string s_time = dptAttmorStart.Value.TimeOfDay.ToString();
            string x_time = dptAttmorEnd.Value.TimeOfDay.ToString();
            string w_time = dptAttaftStart.Value.TimeOfDay.ToString();
            string y_time = dptAttaftEnd.Value.TimeOfDay.ToString();

            TimeTableInfo timetableinfo = new TimeTableInfo();
            timetableinfo.AMStartTime = s_time;
            timetableinfo.AMEndTime = x_time;
            timetableinfo.PMStartTime = w_time;
            timetableinfo.PMEndTime = y_time;
            string errmsg = "";
            // A single time-table row is kept: it is updated when one exists and added otherwise.
            // An empty errmsg is treated as success.
            DataTable dt = recordManager.SelectTimeTable();
            if (dt.Rows.Count > 0)
            {
                recordManager.UpdateTimeTable(timetableinfo, out errmsg);
            }
            else
            {
                recordManager.AddTimeTable(timetableinfo, out errmsg);
            }
            if (errmsg == "")
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("保存成功。", "Save success."));
            }
            else
            {
                MessageBox.Show(errmsg);
            }
        }

        /// <summary>
        /// 选择表格列
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void btnChooseCol_Click(object sender, EventArgs e)
        {
            // Registers every visible record column that has no stored entry yet, keyed by
            // DataPropertyName, with its header text as the name and visible set to 1. The chooser
            // therefore lists them, and the exports can match them by header text. Hidden columns
            // are never registered.
            foreach (DataGridViewColumn col in dgvUserRecord.Columns)
            {
                if (!col.Visible)
                {
                    continue;
                }

                DataTable dtTempColumns = recordManager.SelectTableColumns("RecordLog", col.DataPropertyName);
                if (dtTempColumns.Rows.Count <= 0)
                {
                    TableColumnsInfo tempColumnsIfnfo = new TableColumnsInfo();
                    tempColumnsIfnfo.TableName = "RecordLog";
                    tempColumnsIfnfo.ColumnsName = col.HeaderText;
                    tempColumnsIfnfo.FieldName = col.DataPropertyName;
                    tempColumnsIfnfo.IsVisible = 1;
                    string errmsg1 = "";
                    recordManager.AddTableColumns(tempColumnsIfnfo, out errmsg1);
                }
            }

            FormChooseColumnsTable f = new FormChooseColumnsTable();
            f.TableName = "RecordLog";
            f.ShowDialog();
        }

        /// <summary>
        /// 人员编号只能输入数字
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void txtUserID_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through only the digits and backspace (\b); any other typed key is swallowed.
            string str = "0123456789\b";
            if (str.IndexOf(char.ToUpper(e.KeyChar)) < 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 图片字段单元格格式化显示，读入本地图片
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void dgvUserRecord_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Loads the photo from Record\<SN>\<RecordID>.jpg each time the cell is formatted. If
            // the file is missing, the column's default image is shown.
            if (dgvUserRecord.Columns[e.ColumnIndex].Name.Equals("dgv_PicPath"))
            {
                string RecordID = dgvUserRecord.Rows[e.RowIndex].Cells["dgv_RecordID"].Value.ToString();
                string str_sn = dgvUserRecord.Rows[e.RowIndex].Cells["dgv_SN"].Value.ToString();
                string picpath = Application.StartupPath + "\\Record\\" + str_sn + "\\" + RecordID + ".jpg";

                if (File.Exists(picpath))
                {
                    e.Value = GlobalHelper.GetImage(picpath);
                }
            }
            if (dgvUserRecord.Columns[e.ColumnIndex].Name.Equals("dgv_Temperature"))
            {
                // Stored values are in Celsius; "--" means no reading and is shown unchanged. In
                // Fahrenheit mode, 37 is shown as "98.6℉".
                if (e.Value.ToString() != "--")
                {
                    if (!rbtCelsius.Checked)
                    {
                        //华氏
                        e.Value = (Convert.ToDecimal(e.Value.ToString()) * 9 / 5 + 32).ToString("f1");
                        e.Value = e.Value + "℉";
                    }
                    else
                    {
                        //摄氏
                        e.Value = e.Value + "℃";
                    }
                }
            }
            if (dgvUserRecord.Columns[e.ColumnIndex].Name.Equals("dgv_Temperature_state"))
            {
                // The same mapping the exports use: "1" is abnormal, anything else is normal.
                if (Convert.ToString(e.Value) == "1")
                {
                    e.Value = GlobalHelper.ChangeMessage("温度异常", "Abnormal temperature");
                }
                else
                {
                    e.Value = GlobalHelper.ChangeMessage("温度正常", "Normal temperature");
                }
            }
        }

        /// <summary>
        /// 导出表格单元格格式化
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void dgvtemp_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }

        /// <summary>
        /// 自动查询更新结果
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void btnAutoSearch_Click(object sender, EventArgs e)
        {
            // Toggles a loop that refreshes the current query every two seconds. myThread is
            // shared with btnSearch_Click, which aborts this loop when a manual search starts.
            Button btn = btnAutoSearch;
            if (!autorsearch)
            {
                autorsearch = true;
                myThread = new Thread(new ThreadStart(startFillDv));
                myThread.IsBackground = true;
                myThread.Start();
                btn.Text = GlobalHelper.ChangeMessage("关闭自动查询", "Automatic query \u00A0OFF");
                btn.ForeColor = Color.Red;
            }
            else
            {
                autorsearch = false;
                if (myThread.IsAlive)
                {
                    myThread.Abort();
                }
                btn.Text = GlobalHelper.ChangeMessage("开启自动查询", "Automatic query \u00A0ON");
                btn.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// UI更新查询结果
        /// </summary>
        private void startFillDv()
        {
            // Runs until aborted. Invoke blocks until SearchUserRecord finishes on the UI thread,
            // so the period is two seconds plus the search time.
            while (true)
            {
                var t = new object();
                lock (t)
                {
                    // The search runs on the UI thread, so the record table and page fields are
                    // not replaced while paging or an export reads them.
                    this.Invoke(new InvokeHandler(SearchUserRecord));
                }

                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void FormShowRecord_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops whichever search or auto-search thread is still running when the window
            // closes.
            if (myThread != null && myThread.IsAlive)
            {
                myThread.Abort();
            }
        }

        /// <summary>
        /// 邮箱发送
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void button1_Click(object sender, EventArgs e)
        {
            string smtpserver = "smtp.exmail.qq.com";
            string toAddress = "user@mail.example";
            string fromAddress = "staff@company.example";
            string subject = "Test sending e_mail";
            string body = "Hello User, This is my first testing e_mail";
            string userName = "staff@company.example";
            string pwd = "<password>";
            string port = "587";

            string flname = "C:\\Users\\Administrator\\Documents\\新建文件夹\\temprecord.xls";

            EmailInfo emailInfo = new EmailInfo();
            emailInfo.MailServer = smtpserver;
            emailInfo.MailPort = port;
            emailInfo.UserName = userName;
            emailInfo.Password = pwd;
            emailInfo.ToMailAddress = toAddress;
            emailInfo.MailSubject = subject;
            emailInfo.MailBody = body;

            EmailManager emailManager = new EmailManager(smtpserver, toAddress, fromAddress, subject, body, userName, pwd, port, true, true);
            emailManager.AddAttachments(flname);
            emailManager.Send();
        }

        /// <summary>
        /// 切换为摄氏温度
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void rbtCelsius_CheckedChanged(object sender, EventArgs e)
        {
            // Minimum is lowered before Value is set; a Value below the current minimum would be
            // rejected. The handler does not test Checked, so it runs on both check and uncheck.
            this.nudTemperatureUp.Minimum = 34;
            this.nudTemperatureDown.Minimum = 34;
            nudTemperatureUp.Value = 34;
            nudTemperatureDown.Value = 42;
        }

        private void rbtFahrenheit_CheckedChanged(object sender, EventArgs e)
        {
            // Raising Minimum first pulls a lower Value up to it, and then both boxes are set.
            // 93–107 °F is about 33.9–41.7 °C, close to the Celsius defaults of 34–42.
            this.nudTemperatureUp.Minimum = 93;
            this.nudTemperatureDown.Minimum = 93;
            nudTemperatureUp.Value = 93;
            nudTemperatureDown.Value = 107;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Please select the photo";
            dialog.Multiselect = false;
            dialog.RestoreDirectory = true;
            dialog.Filter = "jpg files (*.jpg)|*.jpg|jpeg files (*.jpeg)|*.jpeg|png files(*.png)|*.png|bmp files(*.bmp)|*.bmp";
            try
            {
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    string filePath = dialog.FileName;
                    MessageBox.Show(filePath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }

        private void dgvUserRecord_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right-click on a data cell outside column 0 selects that row and makes it current,
            // because both menu handlers read CurrentRow. Other right-clicks close the menu.
            if (e.Button == MouseButtons.Right)
            {
                if (e.RowIndex >= 0)
                {
                    if (e.ColumnIndex > 0)
                    {
                        this.dgvUserRecord.ClearSelection();
                        this.dgvUserRecord.Rows[e.RowIndex].Selected = true;
                        this.dgvUserRecord.CurrentCell = dgvUserRecord.Rows[e.RowIndex].Cells[e.ColumnIndex];

                        // Auto-search is stopped so that the grid is not rebound while the menu is
                        // in use, which would make CurrentRow point at a different record.
                        if (myThread != null && myThread.IsAlive)
                        {
                            autorsearch = false;
                            btnAutoSearch.Text = GlobalHelper.ChangeMessage("开启自动查询", "Automatic query \u00A0ON");
                            myThread.Abort();
                        }
                    }
                    else
                    {
                        this.contextMenuStrip1.Close();
                    }
                }
                else
                {
                    this.contextMenuStrip1.Close();
                }
            }
        }

        private void tsmiAddUser_Click(object sender, EventArgs e)
        {
            UserGroupManager userGroupManager = new UserGroupManager();

            DataTable dt = userGroupManager.SelectUserGroup("", 0);

            // AlterUser is opened only when at least one user group exists.
            if (!(dt.Rows.Count > 0))
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("尚未添加组别，请添加后再新增人员", "No group has been added, please add before adding new personnel"));
                return;
            }

            if (this.dgvUserRecord.CurrentRow == null)
                return;
            int rowIndex = this.dgvUserRecord.CurrentRow.Index;
            string recordID = dgvUserRecord.Rows[rowIndex].Cells["dgv_RecordID"].Value.ToString();
            string str_sn = dgvUserRecord.Rows[rowIndex].Cells["dgv_SN"].Value.ToString();
            string picpath = Application.StartupPath + "\\Record\\" + str_sn + "\\" + recordID + ".jpg";

            AlterUser altUser = new AlterUser();
            altUser.FormModel = "add";

            // The record's photo is handed to AlterUser as facedata\temp.jpg, overwriting any
            // earlier copy. CreateDirectory does nothing if the folder already exists.
            if (File.Exists(picpath))
            {
                string recordFaceFolder = Application.StartupPath + "\\facedata";
                Directory.CreateDirectory(recordFaceFolder);
                File.Copy(picpath, recordFaceFolder + "\\" + "temp.jpg", true);
                altUser.hasPicture = true;
            }
            altUser.ShowDialog();
        }

        private void tsmiAddRemark_Click(object sender, EventArgs e)
        {
            if (this.dgvUserRecord.CurrentRow == null)
                return;
            int rowIndex = this.dgvUserRecord.CurrentRow.Index;
            string id = dgvUserRecord.Rows[rowIndex].Cells["dgv_ID"].Value.ToString();
            // Empty remark cells come back as null and are passed on as empty strings.
            string remark1 = (dgvUserRecord.Rows[rowIndex].Cells["dgv_Remark1"].Value ?? "").ToString();
            string remark2 = (dgvUserRecord.Rows[rowIndex].Cells["dgv_Remark2"].Value ?? "").ToString();
            string remark3 = (dgvUserRecord.Rows[rowIndex].Cells["dgv_Remark3"].Value ?? "").ToString();

            FormAddRecordRemark frm = new FormAddRecordRemark();
            frm.strID = id;
            frm.strRemark1 = remark1;
            frm.strRemark2 = remark2;
            frm.strRemark3 = remark3;
            frm.ShowDialog();

            // After a saved remark, the search is re-run through btnSearch_Click so that the grid
            // shows the new text. This also restarts the search thread.
            if (frm.DialogResult == DialogResult.OK)
            {
                btnSearch_Click(null, null);
            }
        }
    }
}
