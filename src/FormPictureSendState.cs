/*
 * Lists, for each device and user, whether the user's picture was sent to that device, filtered by
 * device, user name, user ID and send state, with the rows split into pages of 100 on the client.
 * Load fills the two filter combos and builds the grid columns, then runs one search.
 * SearchSendState queries UserManager and hands the whole table to fenye on the UI thread; fenye
 * stores it, recomputes the record and page counts, and calls RecordLoadPage, which copies the
 * current page's rows into a new table bound to the grid. The page buttons only move currentPage
 * and call RecordLoadPage again. The auto-query button starts a background thread that repeats the
 * search every 2 seconds until the button, a manual search or closing the form stops it, and
 * CellClick saves a row and scroll offset that each reload restores.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace FaceServerManager
{
    public partial class FormPictureSendState : Form
    {
        /// <summary>
        /// One instance serves every search, including those made from the auto-query thread.
        /// </summary>
        UserManager userManager = new UserManager();
        /// <summary>
        /// Folder where a double-click on the photo column looks for a file named after the user ID
        /// with a .jpg extension.
        /// </summary>
        public string subPath = Application.StartupPath + @"\facedata";
        public MenuStrip menuStrip1;
        /// <summary>
        /// Auto-query thread; stays null until auto-query is first turned on, which is why the
        /// search and closing handlers check for null.
        /// </summary>
        private Thread myThread;
        #region
        /// <summary>
        /// Full result of the last search; every page is sliced from this table, and the store is
        /// not queried again when paging.
        /// </summary>
        DataTable recorddtSource = new DataTable(); //记录数
        int recordCount = 0;//总记录数
        int pageCount = 0;  //总页数
        /// <summary>
        /// With 250 records this gives 250 / 100 = 2 full pages plus a remainder of 50, so 3 pages,
        /// the last holding 50 rows.
        /// </summary>
        int pageSize = 100;   //每页显示记录数
        int currentPage = 0; //当前页码
        /// <summary>
        /// Both indexes are relative to the page shown, not to recorddtSource, and every page
        /// button resets them to 0.
        /// </summary>
        int currRowIndex = 0;   //当前行索引
        int currDisplayedRow = 0; //当前在屏幕显示的行索引
        /// <summary>
        /// Matches SettableCtl so that method can re-post itself through Control.Invoke.
        /// </summary>
        private delegate void SettableCtlCallback(DataGridView ctl, DataTable dtTemp);
        #endregion
        #region 界面初始化
        public FormPictureSendState()
        {
            InitializeComponent();
        }
        public FormPictureSendState(MenuStrip m)
        {
            InitializeComponent();
            // CheckForIllegalCrossThreadCalls is static, so this setting applies to every control
            // in the process, not only to this form.
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;//跨线程调用
            this.menuStrip1 = m;
        }
        private void FormPictureSendState_Load(object sender, EventArgs e)
        {
            dgvPicState.AutoGenerateColumns = false;
            dgvPicState.ReadOnly = true;
            #region 设备编号ComboBox
            DeviceManager devmanager = new DeviceManager();
            // A blank row with ID 0 is put at index 0 and selected below, so a fresh form passes
            // DevID 0 to the search.
            DataTable dtdev = devmanager.SelectDevTable("", "");
            DataRow slectrow;
            slectrow = dtdev.NewRow();
            slectrow["ID"] = "0";
            slectrow["SN"] = "";
            dtdev.Rows.InsertAt(slectrow, 0);



            // A device with SN "A1" and DevName "Gate" is shown as "A1--Gate"; the inserted blank
            // row has no DevName, Convert.ToString turns that into "", and its SN stays empty.
            foreach(DataRow dr in dtdev.Rows)
            {
                string s = System.Convert.ToString(dr["DevName"]);
                if (s != "")
                {
                    dr["SN"] = dr["SN"].ToString()+ "--" + dr["DevName"].ToString();
                }
            }


            cbxDevSN.DataSource = dtdev;
            cbxDevSN.DisplayMember = "SN";
            cbxDevSN.ValueMember = "ID";
            cbxDevSN.SelectedIndex = 0;
            #endregion

            #region 发送状态选择
            // The first entry has an empty Value, and SearchSendState passes that empty string as
            // IsSend; the other entries pass "0", "1" or "-1".
            DataTable dt = new DataTable();
            dt.Columns.Add("Key", typeof(System.String));
            dt.Columns.Add("Value", typeof(System.String));
            DataRow row = dt.NewRow();
            row["Key"] = "";    
            row["Value"] = "";
            dt.Rows.InsertAt(row, 0);

            row = dt.NewRow();
            row["Key"] = GlobalHelper.ChangeMessage("等待下发", "Waiting for the next Send");
            row["Value"] = "0";
            dt.Rows.InsertAt(row, 1);

            row = dt.NewRow();
            row["Key"] = GlobalHelper.ChangeMessage("下发成功", "Send successfully");
            row["Value"] = "1";
            dt.Rows.InsertAt(row, 2);

            row = dt.NewRow();
            row["Key"] = GlobalHelper.ChangeMessage("下发失败", "Send failure");
            row["Value"] = "-1";
            dt.Rows.InsertAt(row, 3);

            cbxSendState.DataSource = dt;
            cbxSendState.DisplayMember = "Key";
            cbxSendState.ValueMember = "Value";
            cbxSendState.SelectedIndex = 0;
            #endregion

            // AutoGenerateColumns is off, so each DataPropertyName must equal a column name
            // returned by SelectPicSendState. The double-click handler also looks up the columns
            // by the names "dgv_Photo" and "dgv_UserID".
            DataGridViewTextBoxColumn dgv_ID = new DataGridViewTextBoxColumn();
            dgv_ID.Name = "dgv_ID";
            dgv_ID.HeaderText = "ID";
            dgv_ID.DataPropertyName = "ID";
            dgv_ID.Visible = false;
            this.dgvPicState.Columns.Add(dgv_ID);

            DataGridViewTextBoxColumn dgv_DevName = new DataGridViewTextBoxColumn();
            dgv_DevName.Name = "dgv_DevName";
            dgv_DevName.HeaderText = GlobalHelper.ChangeMessage("设备名称", "Device Name");
            dgv_DevName.DataPropertyName = "DevName";
            dgv_DevName.Width = 100;
            this.dgvPicState.Columns.Add(dgv_DevName);

            DataGridViewTextBoxColumn dgv_SN = new DataGridViewTextBoxColumn();
            dgv_SN.Name = "dgv_SN";
            dgv_SN.HeaderText = GlobalHelper.ChangeMessage("设备编号", "Device SN");
            dgv_SN.DataPropertyName = "SN";
            dgv_SN.Width = 150;
            this.dgvPicState.Columns.Add(dgv_SN);

            DataGridViewTextBoxColumn dgv_UserID = new DataGridViewTextBoxColumn();
            dgv_UserID.Name = "dgv_UserID";
            dgv_UserID.HeaderText = GlobalHelper.ChangeMessage("人员编号", "User ID");
            dgv_UserID.DataPropertyName = "UserID";
            this.dgvPicState.Columns.Add(dgv_UserID);

            DataGridViewTextBoxColumn dgv_UserName = new DataGridViewTextBoxColumn();
            dgv_UserName.Name = "dgv_UserName";
            dgv_UserName.HeaderText = GlobalHelper.ChangeMessage("用户名", "User Name");
            dgv_UserName.DataPropertyName = "UserName";
            this.dgvPicState.Columns.Add(dgv_UserName);
       
            DataGridViewImageColumn dgv_Photo = new DataGridViewImageColumn();
            dgv_Photo.Name = "dgv_Photo";
            dgv_Photo.HeaderText = GlobalHelper.ChangeMessage("照片", "Photo");
            dgv_Photo.DataPropertyName = "Photo";
            // DataGridViewImageColumn shows this image in cells whose value is not set.
            dgv_Photo.Image = Properties.Resources._00274_32x32x8BPP_;
            dgv_Photo.Width = 50;
            this.dgvPicState.Columns.Add(dgv_Photo);


            DataGridViewTextBoxColumn dgv_IsSend = new DataGridViewTextBoxColumn();
            dgv_IsSend.Name = "dgv_IsSend";
            dgv_IsSend.HeaderText = GlobalHelper.ChangeMessage("发送状态", "Send state");
            dgv_IsSend.DataPropertyName = "IsSend";
            this.dgvPicState.Columns.Add(dgv_IsSend);

            DataGridViewTextBoxColumn dgv_SendCom = new DataGridViewTextBoxColumn();
            dgv_SendCom.Name = "dgv_SendCom";
            dgv_SendCom.HeaderText = GlobalHelper.ChangeMessage("发送结果消息", "Sending result");
            dgv_SendCom.DataPropertyName = "SendCom";
            this.dgvPicState.Columns.Add(dgv_SendCom);

            DataGridViewTextBoxColumn dgv_IsBan = new DataGridViewTextBoxColumn();
            dgv_IsBan.Name = "dgv_IsBan";
            dgv_IsBan.HeaderText = GlobalHelper.ChangeMessage("禁用状态", "Forbidden state");
            dgv_IsBan.DataPropertyName = "IsBan";
            dgv_IsBan.Visible = false;
            this.dgvPicState.Columns.Add(dgv_IsBan);

            DataGridViewTextBoxColumn dgv_BanCom = new DataGridViewTextBoxColumn();
            dgv_BanCom.Name = "dgv_BanCom";
            dgv_BanCom.HeaderText = GlobalHelper.ChangeMessage("禁用结果消息", "");
            dgv_BanCom.DataPropertyName = "BanCom";
            dgv_BanCom.Visible = false;
            this.dgvPicState.Columns.Add(dgv_BanCom);

            DataGridViewTextBoxColumn dgv_InDev = new DataGridViewTextBoxColumn();
            dgv_InDev.Name = "dgv_InDev";
            dgv_InDev.HeaderText = GlobalHelper.ChangeMessage("是否在设备", "On Device");
            dgv_InDev.DataPropertyName = "InDev";
            dgv_InDev.Visible = false;
            this.dgvPicState.Columns.Add(dgv_InDev);

            // The first load always runs on the UI thread with auto-query off.
            SearchSendState();
        }
        #endregion
        #region 任务查询
        /// <summary>
        /// Any running auto-refresh is stopped and its button reset before the manual search,
        /// so the two do not both load the grid.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (myThread != null && myThread.IsAlive)
            {
                autorsearch = false;
                btnAutoSearch.Text = GlobalHelper.ChangeMessage("开启自动查询", "Turn on automatic query");
                btnAutoSearch.ForeColor = SystemColors.ControlText;
                myThread.Abort();
            }
            SearchSendState();
        }
        private void SearchSendState()
        {
            string username = this.txtUserName.Text;
            // An empty box means user ID 0. Text that is not an integer matches no user (ID -1).
            int userid;
            // An empty box becomes 0, "12" becomes 12, and "abc" fails TryParse and becomes -1.
            if (!int.TryParse(this.txtUserID.Text == "" ? "0" : this.txtUserID.Text, out userid))
            {
                userid = -1;
            }
            // The value comes from the combo's ID column, so the blank first entry gives 0.
            int DevID = System.Convert.ToInt32(this.cbxDevSN.SelectedValue);
            string IsSend = this.cbxSendState.SelectedValue.ToString();

            // Re-reads everything from the store on every call, including each auto-refresh tick,
            // and passes 0 so the current page is kept. The page state and the grid are only
            // changed on the UI thread, to which the auto-refresh thread hands them with Invoke.
            DataTable DtTemp = userManager.SelectPicSendState(DevID, username, userid, IsSend);

            // Invoke blocks the caller until fenye and the page load finish, so an auto-query tick
            // cannot start its next query before the grid is updated.
            this.Invoke(new Action(() => fenye(DtTemp, 0)));
        }

        private void dgvPicState_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int ColIndex = e.ColumnIndex;
            int RowIndex = e.RowIndex;

            // Header cells report index -1 and have no user to show.
            if (RowIndex == -1 || ColIndex == -1)
            {
                return;
            }

            if (ColIndex == this.dgvPicState.Columns["dgv_Photo"].Index && RowIndex != -1)
            {
                // If no file exists for this user ID, the double-click does nothing.
                string UserID = this.dgvPicState.Rows[RowIndex].Cells["dgv_UserID"].Value.ToString();
                string userImagePath = subPath + @"\" + UserID + ".jpg";
                if (File.Exists(userImagePath))
                {
                    // The stream stays open until the dialog closes, because an Image created by
                    // Image.FromStream needs its stream for as long as the image is used.
                    using (FileStream fileStream = new FileStream(userImagePath, FileMode.Open, FileAccess.Read))
                    {
                        using (Image userFace = Image.FromStream(fileStream))
                        using (FormShowFace fs = new FormShowFace())
                        {
                            fs.userFace = userFace;
                            fs.ShowDialog();
                        }
                    }
                }
            }
        }
        #endregion

        #region 表格信息
        /// <summary>
        /// Invoke hands the binding to the thread that owns the grid and waits until it is done.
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
        /// currentPage is brought into range before slicing. With no records, pageCount is 0, so
        /// the first check raises the page to 1 and the second lowers it to 0, and the empty-table
        /// branch below then binds the empty result.
        /// </summary>
        private void RecordLoadPage()
        {
            //页数范围在1~总页数
            if (currentPage < 1)
                currentPage = 1;
            if (currentPage > pageCount)
                currentPage = pageCount;
            if (recorddtSource == null)
            {
                return;
            }

            if (recorddtSource.Rows.Count == 0)
            {
                this.SettableCtl(this.dgvPicState, recorddtSource);
                return;
            }

            DataTable dtTemp = recorddtSource.Clone(); //复制表结构
            int start;  //起始记录
            int end;  //结束记录

            // On page 2 of 250 records the slice is rows 100 to 199. On page 3, the last page, end
            // becomes recordCount, so the slice is rows 200 to 249.
            start = pageSize * (currentPage - 1);
            if (currentPage == 1)
                start = 0;

            end = pageSize * (currentPage);
            //如果是最后一页，则结束为总记录数
            if (currentPage == pageCount)
                end = recordCount;

            for (int i = start; i < end; i++)
            {
                // ImportRow copies the row into dtTemp, so binding a page leaves recorddtSource
                // unchanged.
                dtTemp.ImportRow(recorddtSource.Rows[i]);   //将指定记录赋值到dtTemp结构中
            }

            //更新页面表格
            this.SettableCtl(this.dgvPicState, dtTemp);

            //定位光标
            if (dgvPicState.Rows.Count > currRowIndex)
            {
                // Restores the position saved by CellClick. Cells[1] is the device name column,
                // because column 0, the ID, is hidden and cannot be made the current cell.
                dgvPicState.FirstDisplayedScrollingRowIndex = currDisplayedRow;
                dgvPicState.CurrentCell = dgvPicState.Rows[currRowIndex].Cells[1];//此属性可以定位光标行
            }

            //更新页面信息
            labCurrentPage.Text = currentPage.ToString();
            // These labels are only reached when the result has rows.
            labPageCount.Text = pageCount.ToString();
            labRecordCount.Text = recordCount.ToString();

        }

        /// <summary>
        /// With iflag 1, the default, the view starts over at page 1. Any other value keeps the
        /// current page and lowers it to the new page count when a refresh returns fewer rows; for
        /// example, page 3 becomes page 2 when the count drops to 150.
        /// </summary>
        private void fenye(DataTable dtTemp, int iflag = 1)
        {
            recorddtSource = dtTemp;
            recordCount = recorddtSource.Rows.Count;

            //计算总页数
            pageCount = (recordCount / pageSize);
            if ((recordCount % pageSize) > 0)
            {
                pageCount++;
            }

            if (iflag == 1)
            {
                currentPage = 1;
            }
            if (iflag != 1 && currentPage > pageCount)
            {
                currentPage = pageCount;
            }
            RecordLoadPage();
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            // RecordLoadPage does the range check, so Next on the last page, or Previous on the
            // first, reloads the same page.
            currRowIndex = 0;
            currDisplayedRow = 0;
            currentPage = currentPage + 1;
            RecordLoadPage();
        }

        private void btnPreviousPage_Click(object sender, EventArgs e)
        {
            currRowIndex = 0;
            currDisplayedRow = 0;
            currentPage = currentPage - 1;
            RecordLoadPage();
        }

        private void btnLastPage_Click(object sender, EventArgs e)
        {
            currRowIndex = 0;
            currDisplayedRow = 0;
            currentPage = pageCount;
            RecordLoadPage();
        }

        private void btnTopPage_Click(object sender, EventArgs e)
        {
            currRowIndex = 0;
            currDisplayedRow = 0;
            currentPage = 1;
            RecordLoadPage();
        }

        /// <summary>
        /// autorsearch records which state the button is in; the thread is created anew each time
        /// auto-query is turned on.
        /// </summary>
        private void btnAutoSearch_Click(object sender, EventArgs e)
        {
            Button btn = btnAutoSearch;
            if (!autorsearch)
            {
                autorsearch = true;
                myThread = new Thread(startFillDv);
                // A background thread does not keep the process alive after the last foreground
                // thread ends.
                myThread.IsBackground = true;
                myThread.Start();
                btn.Text = GlobalHelper.ChangeMessage("关闭自动查询", "Turn off automatic query");
                btn.ForeColor = Color.Red;
            }
            else
            {
                autorsearch = false;
                if (myThread.IsAlive)
                {
                    myThread.Abort();
                }
                btn.Text = GlobalHelper.ChangeMessage("开启自动查询", "Turn on automatic query");
                btn.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Each pass runs a full search, which also reads the filter controls from this thread, and
        /// then waits 2000 ms; the loop only ends when the thread is aborted.
        /// </summary>
        private void startFillDv()
        {
            while (true)
            {
                object obj = new object();
                lock (obj)
                {
                    SearchSendState();
                }
                Thread.Sleep(2000);
            }
        }
        /// <summary>
        /// Set to true only by the auto-query button and set back to false when it or a manual
        /// search stops the thread.
        /// </summary>
        bool autorsearch = false;
       
        private delegate void myDelegate(int id);

        /// <summary>
        /// Stops the auto-query thread so it cannot invoke onto the form after the form closes.
        /// </summary>
        private void FormPictureSendState_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (myThread != null && myThread.IsAlive)
            {
                myThread.Abort();
            }
        }
        #endregion

        /// <summary>
        /// Records the clicked row and a scroll offset to reuse in RecordLoadPage. The offset
        /// depends on how many screens of rows lie above the clicked row. A click on a row header
        /// (column -1) resets the saved row and offset to 0.
        /// </summary>
        private void dgvPicState_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex >= 0)
                {
                    this.currRowIndex = this.dgvPicState.CurrentRow.Index;   //定位到选择行
                    // Example with 20 rows on screen: row 10 gives offset 0, row 20 gives 20, and
                    // row 25 gives 21. Row 45, with row 20 shown first, gives 45 - 20 = 25, which
                    // is at least 20, so the offset is 21. Otherwise the row shown first is kept.
                    if (currRowIndex < this.dgvPicState.DisplayedRowCount(false))   //显示一屏，当前行小于最大显示行数
                    {
                        this.currDisplayedRow = 0;
                    }
                    else if (currRowIndex == this.dgvPicState.DisplayedRowCount(false))
                    {
                        this.currDisplayedRow = this.dgvPicState.DisplayedRowCount(false);
                    }
                    else if (currRowIndex > this.dgvPicState.DisplayedRowCount(false) && (currRowIndex < (this.dgvPicState.DisplayedRowCount(false) * 2))) //当前行为第二屏，隐藏部分第一行
                    {
                        this.currDisplayedRow = dgvPicState.DisplayedRowCount(false) + 1;
                    }
                    else if ((currRowIndex - dgvPicState.FirstDisplayedScrollingRowIndex) >= dgvPicState.DisplayedRowCount(false))     //大于2屏，首行为前一屏的当前行
                    {
                        this.currDisplayedRow = dgvPicState.FirstDisplayedScrollingRowIndex + 1;
                    }
                    else
                    {
                        // FirstDisplayedScrollingRowIndex is -1 when no row is shown, and the
                        // saved offset is left unchanged in that case.
                        if (this.dgvPicState.FirstDisplayedScrollingRowIndex >= 0)
                        {
                            this.currDisplayedRow = this.dgvPicState.FirstDisplayedScrollingRowIndex;
                        }
                    }

                }
                else
                {
                    this.currRowIndex = 0;
                    this.currDisplayedRow = 0;
                }
            }
        }

        private void dgvPicState_Scroll(object sender, ScrollEventArgs e)
        {
        }
    }
}
