/*
 * Shows the users returned by UserManager in a paged grid and runs the per-user actions: add,
 * edit, delete, ban, unban, re-send to face devices, import from an Excel folder and copy staged
 * data to a USB folder. SearchUser fetches the full result and adds a boolean "select" column, and
 * fenye stores it in recorddtSource. RecordLoadPage then binds a copied slice of that table to
 * dgvUser. Ticks made through the checkbox, Shift ranges and select-all are written back into
 * recorddtSource, and the batch handlers read them from there. Each device action goes through
 * GlobalHelper.DeviceList: in online mode it queues a JSON command via CommandListManager, and it
 * also edits the device's staging folder update_face\<SN>, which holds photo copies and
 * configure.txt lines of the form UserID^UserName^IdentityID^Sex^GroupName. UserManagement_Load
 * must build the grid columns before the first search.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SQLite;
using System.Data;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaceServerManager.Properties;
using AForge.Video.DirectShow;

namespace FaceServerManager
{
    public partial class FormUserManagement : Form
    {
        /// <summary>
        /// Shared by every handler here for user rows, ban flags and per-device send-state rows.
        /// </summary>
        public UserManager userManager = new UserManager();

        /// <summary>
        /// Master photo folder, one &lt;UserID&gt;.jpg per user. The grid thumbnails, the
        /// double-click viewer, command file sizes and every staging copy read photos from here.
        /// </summary>
        public string subPath = System.Windows.Forms.Application.StartupPath + "\\facedata";
        /// <summary>
        /// Staging root. Each device gets a subfolder named by its SN that holds photo copies and
        /// configure.txt. send copies this whole tree to the chosen USB folder.
        /// </summary>
        public string UPath = System.Windows.Forms.Application.StartupPath + "\\update_face";
        /// <summary>
        /// Set by btnSend_Click from the folder dialog just before send reads it.
        /// </summary>
        private string usbPath = "";
        /// <summary>
        /// Reset at the start of each Excel import. It is incremented only when a row has no
        /// matching photo, and any non-zero value selects the warning text in the final import
        /// message.
        /// </summary>
        private int doublenameAndnopic = 0;

        /// <summary>
        /// Holds the menu strip passed to the second constructor.
        /// </summary>
        public MenuStrip menuStrip1;//菜单栏

        public FormUserManagement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the form and keeps the host's menu strip.
        /// </summary>
        public FormUserManagement(MenuStrip m)
        {
            InitializeComponent();
            Control.CheckForIllegalCrossThreadCalls = false;
            menuStrip1 = m;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Reruns the query with whatever is in the name, ID and group boxes at click time.
            SearchUser();
        }
        /// <summary>
        /// 查询人员
        /// </summary>
        private void SearchUser()
        {
            // If the box was ticked, this fires cbxCheckAll_CheckedChanged, which re-pages the old
            // data with every row unticked. The fresh query below then replaces that data, so a
            // new search starts with no ticks.
            cbxCheckAll.Checked = false;
            string userName = txtUserName.Text;
            // An empty box becomes 0, the same value the blank first entry of the group combo
            // carries. The key filter lets only digits and backspace be typed into this box.
            int userid = int.Parse(txtUserID.Text == "" ? "0" : txtUserID.Text);
            // SelectedValue comes from the ID column bound in UserManagement_Load, so the inserted
            // blank row yields 0.
            int pgroupid = Convert.ToInt32(cbxUserGroup.SelectedValue);
            DataTable dt = userManager.SelectUserTable(userName,userid,pgroupid);
            //添加是否选中的列
            DataColumn select = new DataColumn("select", typeof(bool));
            // The string "False" is converted to the boolean column type. Rows already in the
            // table take this default, so every row of a new result starts unticked.
            select.DefaultValue = "False";
            dt.Columns.Add(select);

            // Passes 0 rather than the default 1, so a refresh after an edit or delete keeps the
            // current page. The page is clamped if the result shrank: for example, on page 3 with
            // the count falling to 2 pages, page 2 is shown.
            fenye(dt, 0);
        }
        /// <summary>
        /// 加载人员列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserManagement_Load(object sender, EventArgs e)
        {
            //设置查询条件
            var ugmanager = new UserGroupManager();
            // The group list feeds the filter combo. With no groups, the operator is sent to
            // AlterGroup in ADD mode first.
            var dtGroup = ugmanager.SelectUserGroup("",0);
            if (dtGroup.Rows.Count <= 0)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("尚未添加组别，请添加后再新增人员","No group has been added, please add before adding new personnel"));
                var f = new AlterGroup();
                f.FormModel = "ADD";
                if (f.ShowDialog() == DialogResult.OK)
                {
                    dtGroup = ugmanager.SelectUserGroup("", 0);
                }
                else
                {
                    // Cancelling the group dialog returns before the combo, the grid columns and
                    // the first search are set up, so the grid stays empty.
                    return;
                }
            }

            // The combo shows GroupName and yields ID as its SelectedValue, which SearchUser
            // reads.
            this.cbxUserGroup.DisplayMember = "GroupName";
            this.cbxUserGroup.ValueMember = "ID";
            // A blank row with ID 0 is placed first, so the default selection filters by no group
            // value.
            DataRow drAdd = dtGroup.NewRow();
            drAdd["ID"] = "0";
            drAdd["GroupName"] = "";
            dtGroup.Rows.InsertAt(drAdd, 0);
            this.cbxUserGroup.DataSource = dtGroup;

            // Only the columns added below are shown. They bind to the result table through
            // DataPropertyName.
            dgvUser.AutoGenerateColumns = false;
            // The tall rows give room for the zoomed photo thumbnails.
            dgvUser.RowTemplate.Height = 70;
            dgvUser.DefaultCellStyle.WrapMode = DataGridViewTriState.True;

            //添加复选框列
            DataGridViewCheckBoxColumn checkboxcolumn = new DataGridViewCheckBoxColumn();
            // This is the first column, so its index is 0, which dgvUser_CellMouseUp relies on
            // when it closes the context menu. It is the only column left editable.
            checkboxcolumn.Name = "dgv_Select";
            checkboxcolumn.HeaderText = GlobalHelper.ChangeMessage("选择", "Select");
            checkboxcolumn.DataPropertyName = "Select";//this is the key part, attach to your table field
            checkboxcolumn.Width = 60;
            checkboxcolumn.Frozen = true;
            checkboxcolumn.ReadOnly = false;
            this.dgvUser.Columns.Add(checkboxcolumn);

            DataGridViewTextBoxColumn columnID = new DataGridViewTextBoxColumn();
            columnID.Name = "dgv_ID";
            columnID.HeaderText = "ID";
            columnID.DataPropertyName = "ID";
            // Hidden, but it stays in the row for code that reads cells by name.
            columnID.Visible = false;
            dgvUser.Columns.Add(columnID);

            DataGridViewTextBoxColumn columnuserid = new DataGridViewTextBoxColumn();
            columnuserid.Name = "dgv_UserID";
            columnuserid.HeaderText = GlobalHelper.ChangeMessage("人员编号", "User ID");
            // The menu and batch handlers read this cell by name to find the user's photo and
            // database rows.
            columnuserid.DataPropertyName = "UserID";
            columnuserid.ReadOnly = true;
            dgvUser.Columns.Add(columnuserid);

            DataGridViewTextBoxColumn columnemployeenumber = new DataGridViewTextBoxColumn();
            columnemployeenumber.Name = "dgv_EmployeeNumber";
            columnemployeenumber.HeaderText = GlobalHelper.ChangeMessage("工号", "Employee Number");
            columnemployeenumber.DataPropertyName = "EmployeeNumber";
            columnemployeenumber.ReadOnly = true;
            dgvUser.Columns.Add(columnemployeenumber);

            DataGridViewTextBoxColumn columnUserName = new DataGridViewTextBoxColumn();
            columnUserName.Name = "dgv_UserName";
            columnUserName.HeaderText = GlobalHelper.ChangeMessage("用户名", "User Name");
            columnUserName.DataPropertyName = "UserName";
            columnUserName.ReadOnly = true;
            dgvUser.Columns.Add(columnUserName);

            DataGridViewTextBoxColumn columnIdentityID = new DataGridViewTextBoxColumn();
            columnIdentityID.Name = "dgv_IdentityID";
            columnIdentityID.HeaderText = GlobalHelper.ChangeMessage("身份证号码", "Identity");
            columnIdentityID.DataPropertyName = "IdentityID";
            columnIdentityID.ReadOnly = true;
            dgvUser.Columns.Add(columnIdentityID);

            DataGridViewTextBoxColumn columnGroupID = new DataGridViewTextBoxColumn();
            columnGroupID.Name = "dgv_GroupID";
            columnGroupID.HeaderText = GlobalHelper.ChangeMessage("组别ID", "Group ID");
            columnGroupID.DataPropertyName = "GroupID";
            // Edit reads this cell and turns an empty value into group 0.
            columnGroupID.Width = 80;
            columnGroupID.ReadOnly = true;
            dgvUser.Columns.Add(columnGroupID);

            DataGridViewTextBoxColumn columnGroupName = new DataGridViewTextBoxColumn();
            columnGroupName.Name = "dgv_GroupName";
            columnGroupName.HeaderText = GlobalHelper.ChangeMessage("组别名称", "Group Name");
            columnGroupName.DataPropertyName = "GroupName";
            columnGroupName.ReadOnly = true;
            dgvUser.Columns.Add(columnGroupName);

            DataGridViewTextBoxColumn columnSex = new DataGridViewTextBoxColumn();
            columnSex.Name = "dgv_Sex";
            columnSex.HeaderText = GlobalHelper.ChangeMessage("性别", "Gender");
            columnSex.DataPropertyName = "Sex";
            // Hidden raw value that edit, unban and re-send parse with int.TryParse. dgv_Sex2
            // shows the same field as text.
            columnSex.Visible = false;
            columnSex.ReadOnly = true;
            dgvUser.Columns.Add(columnSex);

            DataGridViewComboBoxColumn columnSex2 = new DataGridViewComboBoxColumn();
            columnSex2.Name = "dgv_Sex2";            
            columnSex2.HeaderText = GlobalHelper.ChangeMessage("性别", "Gender");
            // Binds the same Sex field as the hidden column and maps 0, 1 and -1 to the texts in
            // dtSex. The -1 entry gives an empty cell for an unknown gender.
            columnSex2.DataPropertyName = "Sex";
            columnSex2.DisplayMember = "SexDesc";
            columnSex2.ValueMember = "Sex";
            DataTable dtSex = new DataTable();
            dtSex.Columns.Add("Sex",typeof(int));
            dtSex.Columns.Add("SexDesc", typeof(string));
            dtSex.Rows.Add(0, GlobalHelper.ChangeMessage("男", "Man"));
            dtSex.Rows.Add(1, GlobalHelper.ChangeMessage("女", "Woman"));
            dtSex.Rows.Add(-1, GlobalHelper.ChangeMessage("", ""));
            columnSex2.DataSource = dtSex;
            // Shows the mapped text without a drop-down button, since the column is read-only.
            columnSex2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            columnSex2.ReadOnly = true;
            dgvUser.Columns.Add(columnSex2);

            DataGridViewImageColumn image = new DataGridViewImageColumn();
            image.Name = "dgv_Photo";
            image.HeaderText = GlobalHelper.ChangeMessage("照片","Photo");
            image.DataPropertyName = "Photo";
            // This image appears when the bound value is empty. dgvUser_CellFormatting swaps in
            // the user's photo from subPath when that file exists.
            image.Image = FaceServerManager.Properties.Resources._00274_32x32x8BPP_;
            image.Width = 50;
            image.ImageLayout = DataGridViewImageCellLayout.Zoom;
            image.ReadOnly = true;
            dgvUser.Columns.Add(image);

            DataGridViewTextBoxColumn columnIsBan = new DataGridViewTextBoxColumn();
            columnIsBan.Name = "dgv_IsBan";
            columnIsBan.HeaderText = GlobalHelper.ChangeMessage("禁用状态","Forbidden state");
            columnIsBan.DataPropertyName = "IsBan";
            columnIsBan.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Hidden, but tsmiAlterInfo reads it and dgvUser_CellFormatting turns it into Y or N.
            columnIsBan.Visible = false;
            columnIsBan.ReadOnly = true;
            dgvUser.Columns.Add(columnIsBan);

         
            // Runs only after all columns exist, so the first bind finds every DataPropertyName in
            // place.
            SearchUser();
        }

        private void txtUserID_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts digits and backspace only. char.ToUpper does not change these characters.
            if ("0123456789\b".IndexOf(char.ToUpper(e.KeyChar)) < 0)
            {
                e.Handled = true;
            }
        }

        private void btnAddUser_Click(object sender, EventArgs e)
        {
            AlterUser f = new AlterUser();
            f.FormModel = "ADD";
            // The grid is reloaded only when the add dialog reports OK.
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SearchUser();
            }
        }

        #region 单击、双击事件
        /// <summary>
        /// 人员双击显示图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvUser_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            int icol = e.ColumnIndex;
            int irow = e.RowIndex;
            // Header cells report index -1, so double-clicks there do nothing.
            if (irow == -1 || icol == -1) return;
            string cellname = dgvUser.Columns[e.ColumnIndex].Name;

            // Only the photo column opens the viewer. Other columns ignore double-clicks.
            if (icol == dgvUser.Columns["dgv_Photo"].Index && irow != -1)
            {
                PictureBox pic = new PictureBox();
                string userid = dgvUser.Rows[irow].Cells["dgv_UserID"].Value.ToString();
                string dir = subPath + "\\" + userid + ".jpg";
                // A user with no photo file gets no dialog at all.
                if (File.Exists(dir))
                {
                    var f = new FormShowFace();
                    // The file is read through a stream that is closed once the image is built,
                    // and the image is then handed to FormShowFace.
                    using (FileStream fs = new FileStream(dir, FileMode.Open, FileAccess.Read))
                    {
                        f.userFace = Image.FromStream(fs);
                    }
                    f.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 右键单击相应要操作的行
        /// 设置显示图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvUser_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only right clicks are handled. They decide whether the context menu stays open and
            // which row it acts on.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (e.RowIndex < 0)
                {
                    // A right click on a column header has no row to act on, so the menu is
                    // closed.
                    contextMenuStrip1.Close();
                    return;
                }
                // Outside the checkbox column (index 0), the clicked row becomes the selected row
                // and the current row. The menu handlers read dgvUser.CurrentRow, so this makes
                // them act on the clicked row.
                if (e.ColumnIndex > 0)
                {
                    dgvUser.ClearSelection();
                    dgvUser.Rows[e.RowIndex].Selected = true;
                    dgvUser.CurrentCell = dgvUser.Rows[e.RowIndex].Cells[e.ColumnIndex];
                }
                else
                {
                    // A right click on the checkbox column closes the menu instead.
                    contextMenuStrip1.Close();
                }
            }
        }
        #endregion

        #region 菜单相关事件
        /// <summary>
        /// 编辑人员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiAlterInfo_Click(object sender, EventArgs e)
        {
            // The editor is filled from the current row's cells, not from the database.
            if (dgvUser.CurrentRow == null) return;
            int index = dgvUser.CurrentRow.Index;
            var f = new AlterUser();
            f.FormModel = "alter";
            var ui = new UserInfo();
            // The ID is taken from the user ID column, not the hidden ID column.
            ui.ID = Convert.ToInt32(dgvUser.Rows[index].Cells["dgv_Userid"].Value.ToString());
            ui.UserName= dgvUser.Rows[index].Cells["dgv_UserName"].Value.ToString();
            ui.IsBan = dgvUser.Rows[index].Cells["dgv_IsBan"].Value.ToString();
            // Convert.ToString turns a null or DBNull cell into "", which then becomes group 0.
            string groupid = Convert.ToString(dgvUser.Rows[index].Cells["dgv_GroupID"].Value);
            ui.GroupID = Convert.ToInt32(groupid == "" ? "0" : groupid);
            ui.IdentityID= dgvUser.Rows[index].Cells["dgv_IdentityID"].Value.ToString();
            int sex = -1;
            // An empty or non-numeric value becomes -1, the blank entry in the gender list.
            if (!int.TryParse(dgvUser.Rows[index].Cells["dgv_Sex"].Value.ToString(), out sex)) sex = -1;
            ui.Sex = sex;
            ui.EmployeeNumber = dgvUser.Rows[index].Cells["dgv_EmployeeNumber"].Value.ToString();
            f.userInfo = ui;
            // The grid is reloaded only when the editor reports OK.
            if (f.ShowDialog() == DialogResult.OK) {
                SearchUser();
            }
        }

        /// <summary>
        /// 删除人员数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiDelInfo_Click(object sender, EventArgs e)
        {
            if (dgvUser.CurrentRow == null) return;
            int index = dgvUser.CurrentRow.Index;
            // Everything below runs only after the operator confirms. The grid is refreshed in
            // either case.
            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定删除该人员信息","Are you sure to delete the personnel information"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
            {
                int userid = Convert.ToInt32(dgvUser.Rows[index].Cells["dgv_UserID"].Value.ToString());
                string errstr = "";
                CommandListManager comManager = new CommandListManager();
                // Runs before the device loop, so the user's earlier queued commands are cleared
                // before the delete commands below are added.
                comManager.DeleteCommandByUserID(userid, out errstr);

                //下发删除指令
                foreach (DeviceInfo di in GlobalHelper.DeviceList)
                {
                    // Online mode is checked per device. In offline mode only the staging folders
                    // change.
                    if (GlobalHelper.IsOnLineModel)
                    {
                        CommandListInfo cordatalm = new CommandListInfo();
                        // A fresh command ID is fetched for each device, and it goes both into the
                        // record and into the JSON body as comid.
                        long comIDlm = comManager.GetMaxComID();
                        cordatalm.ComID = comIDlm;
                        cordatalm.DevID = di.ID;
                        cordatalm.UserID = userid;
                        cordatalm.ComType = GlobalHelper.dicComType["删除"].ToString();
                        cordatalm.State = GlobalHelper.dicComState["等待"].ToString();
                        var datalm = new
                        {
                            type = "DELETE_USER",
                            comid = comIDlm,
                            uid = userid
                        };

                        cordatalm.CommandContent = JsonConvert.SerializeObject(datalm);
                        comManager.AddCommand(cordatalm, out errstr);
                    }

                    //删除对应的人脸记录

                    string subav_path = Application.StartupPath + "\\update_face\\" + di.SN + "\\";
                    // A device without a staging folder has nothing staged to remove.
                    if (!Directory.Exists(subav_path))
                    {
                        continue;
                    }

                    // The staged photo and the configure.txt line are removed only when
                    // configure.txt exists. File.Delete does not throw if the photo is already
                    // gone.
                    if (File.Exists(subav_path + "configure.txt"))
                    {
                        File.Delete(subav_path + userid + ".jpg");
                        // The key ends with the caret separator used in the configure.txt lines,
                        // so it targets this user's line.
                        GlobalHelper.delete_txt(subav_path + "configure.txt", userid + "^", Encoding.UTF8);
                    }
                }
                // The database rows are removed only after every device has been handled. The call
                // passes device 0 to DeleteSendState.
                userManager.DeleteUser(userid, out errstr);
                userManager.DeleteSendState(0, userid, out errstr);

                // 删除刷卡记录
                var rm = new RecordManager();
                rm.DeleteRecordByUID(userid, out errstr);

                // Removes the master photo last, after the staged copies are gone.
                File.Delete(System.Windows.Forms.Application.StartupPath + "\\facedata\\" + userid + ".jpg");

                MessageBox.Show(GlobalHelper.ChangeMessage("数据删除成功","Data Deleted Successfully"));
            }
            SearchUser();
        }

        /// <summary>
        /// 禁止人脸机权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiBanPower_Click(object sender, EventArgs e)
        {
            // As with delete, the grid is refreshed whether or not the operator confirms.
            if (dgvUser.CurrentRow == null) return;
            int index = dgvUser.CurrentRow.Index;
            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定禁用该人员权限","Are you sure to disable this person's permission"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
            {
                int userid = Convert.ToInt32(dgvUser.Rows[index].Cells["dgv_UserID"].Value.ToString());
                string errstr = "";
                CommandListManager comManager = new CommandListManager();
                foreach (DeviceInfo di in GlobalHelper.DeviceList)
                {
                    if (GlobalHelper.IsOnLineModel)
                    {
                        var psi = new SendState4FaceInfo();
                        psi.DevID = di.ID;
                        psi.UserID = userid;
                        psi.IsBan = "1";
                        // A missing send-state row is added first. UpdateSendState then runs in
                        // both cases to set IsBan to "1".
                        if(userManager.SelectPicSendState(di.ID, "", userid, "").Rows.Count <= 0)
                        {
                            userManager.AddSendState(psi, out errstr);
                        }
                        userManager.UpdateSendState(psi, out errstr);
                        CommandListInfo cordata = new CommandListInfo();
                        long comID = comManager.GetMaxComID();
                        cordata.ComID = comID;
                        cordata.DevID = di.ID;
                        cordata.UserID = userid;
                        cordata.ComType = GlobalHelper.dicComType["禁用"].ToString();
                        cordata.State = GlobalHelper.dicComState["等待"].ToString();
                        // Builds the DISABLED_USER body, which carries the ID as a one-element
                        // uids array rather than a single uid.
                        var data = new
                        {
                            type = "DISABLED_USER",
                            comid = comID,
                            uids = new JArray() { userid }
                        };

                        cordata.CommandContent = JsonConvert.SerializeObject(data);
                        comManager.AddCommand(cordata, out errstr);
                    }

                    // Removing the staged photo and line keeps the user out of the next USB copy
                    // made by send.
                    string subav_path = Application.StartupPath + "\\update_face\\" + di.SN + "\\";
                    if (!Directory.Exists(subav_path))
                    {
                        continue;
                    }

                    if (!File.Exists(subav_path + "configure.txt"))
                    {
                        continue;
                    }
                    File.Delete(subav_path + userid + ".jpg");
                    GlobalHelper.delete_txt(subav_path + "configure.txt", userid + "^", Encoding.UTF8);
                }
                // The user's own ban flag is set once, after all devices.
                userManager.BanUser(userid, "1", out errstr);
                
                
            }
            SearchUser();
        }

        /// <summary>
        /// 解禁人脸机权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiReleasePower_Click(object sender, EventArgs e)
        {
            if (dgvUser.CurrentRow == null) return;
            int index = dgvUser.CurrentRow.Index;
            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定解禁该人员权限","Are you sure to enable this person's permission"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
            {
                int userid = Convert.ToInt32(dgvUser.Rows[index].Cells["dgv_UserID"].Value.ToString());
                string userName = dgvUser.Rows[index].Cells["dgv_UserName"].Value.ToString();
                string errstr = "";

                // The row values are read again for each device. Unlike ban, the send-state row is
                // updated here even in offline mode.
                foreach (DeviceInfo di in GlobalHelper.DeviceList)
                {
                    var neweduser = new UserInfo();
                    neweduser.UserID = Convert.ToInt32(dgvUser.Rows[index].Cells["dgv_UserID"].Value.ToString());
                    neweduser.UserName = dgvUser.Rows[index].Cells["dgv_UserName"].Value.ToString();
                    neweduser.IdentityID = dgvUser.Rows[index].Cells["dgv_IdentityID"].Value.ToString();
                    int sex = -1;
                    if (!int.TryParse(dgvUser.Rows[index].Cells["dgv_Sex"].Value.ToString(), out sex)) sex = -1;
                    neweduser.Sex = sex;
                    string GroupName = dgvUser.Rows[index].Cells["dgv_GroupName"].Value.ToString();
                    var psi = new SendState4FaceInfo();
                    psi.DevID = di.ID;
                    psi.UserID = neweduser.UserID;
                    psi.IsBan = "0";
                    // A missing send-state row is added first, and the update then sets IsBan to
                    // "0".
                    if (userManager.SelectPicSendState(di.ID, "", psi.UserID, "").Rows.Count <= 0)
                    {
                        userManager.AddSendState(psi, out errstr);
                    }
                    // On a failed update, the device SN and error are shown and the handler
                    // returns. Later devices and the final grid refresh are then skipped.
                    if (!userManager.UpdateSendState(psi, out errstr))
                    {
                        MessageBox.Show(di.SN + errstr);
                        return;
                    }

                    //电脑在线时下发
                    CommandListManager comManager = new CommandListManager();
                    if (GlobalHelper.IsOnLineModel)
                    {
                        CommandListInfo cordata = new CommandListInfo();
                        long comID = comManager.GetMaxComID();
                        cordata.ComID = comID;
                        cordata.DevID = di.ID;
                        cordata.UserID = userid;
                        // The command type key is the same one ban uses. The JSON type UNBAN_USER
                        // is what differs.
                        cordata.ComType = GlobalHelper.dicComType["禁用"].ToString();
                        cordata.State = GlobalHelper.dicComState["等待"].ToString();
                        var data = new
                        {
                            type = "UNBAN_USER",
                            comid = comID,
                            uids = new JArray() { userid }
                        };

                        cordata.CommandContent = JsonConvert.SerializeObject(data);
                        comManager.AddCommand(cordata, out errstr);
                    }
                    // Clears the ban flag inside the loop. The same call runs again after the
                    // loop.
                    userManager.BanUser(neweduser.UserID, "0", out errstr);
                    string FileName = subPath + "\\" + userid + ".jpg";
                    string UPath_NewLab = UPath + "\\" + di.SN + "\\";
                    // The staging folder and an empty configure.txt are created before the photo
                    // check, so they exist even for a user without a photo.
                    if (!Directory.Exists(UPath_NewLab))
                    {
                        Directory.CreateDirectory(UPath_NewLab);
                    }
                    FileStream fs = null;
                    if (!File.Exists(UPath_NewLab + "configure.txt"))
                    {
                        FileStream fs1 = File.Create(UPath_NewLab + "configure.txt");
                        fs1.Close();
                    }

                    // A user without a photo gets no photo or line staged, as in a resend.
                    if (!File.Exists(FileName))
                    {
                        continue;
                    }
                    // Overwrites any earlier staged copy of the photo.
                    File.Copy(FileName, UPath_NewLab + userid + ".jpg", true);
                    Encoding encoding = Encoding.UTF8;


                    // Removes the user's old line before the new one is appended, so an unban
                    // replaces the line rather than adding a second one.
                    GlobalHelper.delete_txt(UPath_NewLab + "configure.txt", userid + "^", encoding);
                    // Builds the configure.txt line. For example, user 12 with gender 1 in group A
                    // gives "12^<name>^<identity>^1^A".
                    string str = userid + "^" + userName + "^" + neweduser.IdentityID + "^" + neweduser.Sex + "^" + GroupName;
                    byte[] buffer = encoding.GetBytes(str + Environment.NewLine);

                    try
                    {
                        //txt路径
                        string txtpath = UPath_NewLab + "configure.txt";
                        // File.OpenWrite does not truncate the file. Without moving to Length, the
                        // bytes would overwrite the start of the file instead of being appended.
                        fs = File.OpenWrite(txtpath);
                        fs.Position = fs.Length;
                        fs.Write(buffer, 0, buffer.Length);
                    }
                    catch (Exception ex)
                    {
                        // A write failure is shown, and the loop goes on with the next device.
                        MessageBox.Show(string.Format(GlobalHelper.ChangeMessage("写入configure文件失败{0}","Failed to write configure file{0}"), ex.ToString()));
                    }
                    finally
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    
                }
                userManager.BanUser(userid, "0", out errstr);
            }
            SearchUser();
        }

        /// <summary>
        /// 人员重新下发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiReDo_Click(object sender, EventArgs e)
        {
            // The row values are read once and reused for every device.
            if (dgvUser.CurrentRow == null) return;
            int index = dgvUser.CurrentRow.Index;

            UserInfo neweduser = new UserInfo();
            neweduser.UserID = Convert.ToInt32(dgvUser.Rows[index].Cells["dgv_UserID"].Value.ToString());
            neweduser.UserName = dgvUser.Rows[index].Cells["dgv_UserName"].Value.ToString();
            neweduser.IdentityID = dgvUser.Rows[index].Cells["dgv_IdentityID"].Value.ToString();
            int sex = -1;
            if (!int.TryParse(dgvUser.Rows[index].Cells["dgv_Sex"].Value.ToString(), out sex)) sex = -1;
            neweduser.Sex = sex;
            string GroupName = dgvUser.Rows[index].Cells["dgv_GroupName"].Value.ToString();

            foreach (DeviceInfo di in GlobalHelper.DeviceList)
            {
                var errstr="";
                // Devices with an empty SN are skipped entirely: no send state, no command and no
                // staging.
                if (di.SN != "")
                {
                    var devsn = di.SN;
                    // Counts the send-state rows this query returns for the device and shows the
                    // limit message when there are more than 10000.
                    var drp = userManager.SelectPicSendState(di.ID, "", 0, "1");
                    if (drp.Rows.Count > 10000)
                    {
                        MessageBox.Show(devsn + GlobalHelper.ChangeMessage("设备最多可下载人脸10,000个，下发终止。","The device can download up to 10000 faces, and the distribution is terminated"));
                    }

                    var psi = new SendState4FaceInfo();
                    psi.DevID = di.ID;
                    psi.UserID = neweduser.UserID;
                    // Both flags are reset to "0", so a re-send also lifts a ban for this device.
                    psi.IsSend = "0";
                    psi.IsBan = "0";
                    // A new row is added when none exists. An existing row is updated instead, and
                    // on failure that device is skipped with a message.
                    if (userManager.SelectPicSendState(di.ID, "", psi.UserID, "").Rows.Count <= 0)
                    {
                        userManager.AddSendState(psi, out errstr);
                    }
                    else if (!userManager.UpdateSendState(psi, out errstr))
                    {
                        MessageBox.Show(devsn + errstr);
                        continue;
                    }

                    //电脑在线时下发
                    CommandListManager comManager = new CommandListManager();
                    // A command is queued only in online mode and only when the master photo
                    // exists, because the JSON carries the photo's size.
                    if (GlobalHelper.IsOnLineModel && File.Exists(subPath + "\\" + neweduser.UserID + ".jpg"))
                    {
                        CommandListInfo cordata = new CommandListInfo();
                        long comID = comManager.GetMaxComID();
                        cordata.ComID = comID;
                        cordata.DevID = di.ID;
                        cordata.UserID = neweduser.UserID;
                        cordata.ComType = GlobalHelper.dicComType["下发"].ToString();
                        cordata.State = GlobalHelper.dicComState["等待"].ToString();
                        cordata.PhotoPath = subPath + "\\" + neweduser.UserID + ".jpg";
                        // filesize is the byte length of the master photo. md5 is sent as an empty
                        // string.
                        var fi = new FileInfo(cordata.PhotoPath);
                        var fileLen = fi.Length;
                        var data = new
                        {
                            type = "UPDATE_FACE",
                            comid = comID,
                            uid = neweduser.UserID,
                            identityID = neweduser.IdentityID,
                            sex = neweduser.Sex,
                            organization = GlobalHelper.CompanyName,
                            groupName = GroupName,
                            userName = neweduser.UserName,
                            filesize = fileLen,
                            md5 = ""
                        };

                        cordata.CommandContent = JsonConvert.SerializeObject(data);
                        comManager.AddCommand(cordata, out errstr);
                    }
                    // The user's ban flag is cleared for every device handled.
                    userManager.BanUser(neweduser.UserID, "0", out errstr);
                    string FileName = subPath + "\\" + neweduser.UserID + ".jpg";
                    string UPath_NewLab = UPath + "\\" + devsn + "\\";
                    if (!Directory.Exists(UPath_NewLab))
                    {
                        Directory.CreateDirectory(UPath_NewLab);
                    }
                    FileStream fs = null;
                    if (!File.Exists(UPath_NewLab + "configure.txt"))
                    {
                        FileStream fs1 = File.Create(UPath_NewLab + "configure.txt");
                        fs1.Close();
                    }
                    // The staging folder and an empty configure.txt exist even when the user has
                    // no photo. In that case no line or image is staged, and no command is queued.
                    if (File.Exists(FileName))
                    {
                        File.Copy(FileName, UPath_NewLab + neweduser.UserID + ".jpg", true);

                        Encoding encoding = Encoding.UTF8;


                        // Removes the old line before the new one is appended, as in unban.
                        GlobalHelper.delete_txt(UPath_NewLab + "configure.txt", neweduser.UserID + "^", encoding);

                        string str = neweduser.UserID + "^" + neweduser.UserName + "^" + neweduser.IdentityID + "^" + neweduser.Sex + "^" + GroupName;
                        byte[] buffer = encoding.GetBytes(str + Environment.NewLine);

                        try
                        {
                            //txt路径
                            string txtpath = UPath_NewLab + "configure.txt";
                            // Appends the line, as in unban. A failure is shown and the loop
                            // continues.
                            fs = File.OpenWrite(txtpath);
                            fs.Position = fs.Length;
                            fs.Write(buffer, 0, buffer.Length);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(string.Format(GlobalHelper.ChangeMessage("写入configure文件失败{0}","Failed to write configure file{0}"), ex.ToString()));
                        }
                        finally
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }
                        }
                    }
                }
            }
            //重新加载界面
            SearchUser();
            // Shown once after all devices, whatever happened per device.
            MessageBox.Show(GlobalHelper.ChangeMessage("操作完成。","Operation Completed."));
        }
        #endregion
        
        /// <summary>
        /// excel上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcelImport_Click(object sender, EventArgs e)
        {
            // The import writes per-device staging data, so it needs at least one device.
            if (GlobalHelper.DeviceList.Count <= 0)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("请先新增设备","Please add device first"));
                return;
            }
            // The failure log lives in ImportLog under the application folder.
            var LogFolder = System.Windows.Forms.Application.StartupPath + "\\ImportLog";
            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }
            // Created before the try so that both catch blocks can close the loading screen.
            LoadingHelper LH = new LoadingHelper();
            try
            {
                bool iferror = false;
                FolderBrowserDialog fbd = new FolderBrowserDialog();//选择选择存放文件夹路径
                fbd.Description = GlobalHelper.ChangeMessage("选择文件存放目录，包含表格及图片", "Select the file storage directory，include excel and pictures");

                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string foldPath = fbd.SelectedPath;
                    DirectoryInfo dirinfo = new DirectoryInfo(foldPath);
                    string udfName = dirinfo.Name;
                    // The chosen folder is accepted if it is named UserInfo. A folder that holds a
                    // UserInfo subfolder, such as export with export\UserInfo, is switched to that
                    // subfolder. Anything else is rejected.
                    if (udfName == "UserInfo")
                    {

                    }
                    else if(udfName != "UserInfo" && Directory.Exists(foldPath+"\\UserInfo"))
                    {
                        foldPath += "\\UserInfo";
                    }
                    else
                    {
                        MessageBox.Show(GlobalHelper.ChangeMessage("选择UserInfo的文件夹", "Select a folder name Userinfo"));
                        return;
                    }
                    if (Directory.Exists(foldPath))
                    {
                        // "*.xls*" picks up both .xls and .xlsx workbooks.
                        string[] files = Directory.GetFiles(foldPath, "*.xls*");
                        if (files.Count() <= 0)
                        {
                            MessageBox.Show(GlobalHelper.ChangeMessage("未找到excel文件","Excel file not found"));
                            return;
                        }

                        

                        // One log file per day. It is created if missing, otherwise emptied, so it
                        // only lists failures from this run.
                        string LogFileName = LogFolder + "\\" + DateTime.Now.Date.ToString("yyyyMMdd") + "imputfail.txt";


                        //开启日志Doc
                        if (!File.Exists(LogFileName))
                        {
                            FileStream fs = File.Create(LogFileName);
                            fs.Close();
                        }
                        else
                        {
                            System.IO.File.WriteAllText(LogFileName, string.Empty);
                        }
                        // Reset so the final message reflects only this import.
                        doublenameAndnopic = 0;

                        for (int j = 0; j < files.Count(); j++)
                        {
                            string excelname=Path.GetFileNameWithoutExtension(files[j]);
                            // Skips Office lock files, whose names contain "~$".
                            if (Path.GetFileNameWithoutExtension(files[j]).IndexOf("~$")>-1)
                            {
                                continue;
                            }

                            // Columns are read by position: 0 user ID, 1 name, 2 group ID, 3
                            // employee number, 4 gender, 5 identity number.
                            DataTable dtExcel = ExcelManager.ExcelToTable(files[j]);

                            // The progress bar restarts with this file's row count.
                            LoadingHelper.loadBarmaxnum = dtExcel.Rows.Count;

                            LH.ShowLoadingScreen();
                            LH.UpdateLoadingScreen(0);
                            for (int i = 0; i < dtExcel.Rows.Count; i++)
                            {
                                UserInfo newUser = new UserInfo();
                                int userID = 0;
                                int.TryParse(dtExcel.Rows[i][0].ToString(), out userID);
                                // A missing or non-numeric ID stops the whole import. The row is
                                // reported as i+2, so the first data row (i=0) appears as R2. Rows
                                // imported before it stay, and the final message and refresh are
                                // skipped.
                                if (userID == 0)
                                {
                                    LH.CloseForm();
                                    MessageBox.Show(excelname + ":R" + (i + 2) +":" + dtExcel.Columns[0].ColumnName+ " " + GlobalHelper.ChangeMessage("必须输入数字", "You must enter a number"));
                                    return;
                                }
                                newUser.UserID = userID;
                                newUser.UserName = dtExcel.Rows[i][1].ToString();
                                newUser.IsBan = "0";
                                int groupid = 0;
                                int.TryParse(dtExcel.Rows[i][2].ToString(), out groupid);
                                // A group ID of 0 or a non-numeric group ID stops the import in
                                // the same way.
                                if (groupid == 0)
                                {
                                    LH.CloseForm();
                                    MessageBox.Show(excelname + ":R" + (i + 2) + ":" + dtExcel.Columns[2].ColumnName + " " + GlobalHelper.ChangeMessage("必须输入数字", "You must enter a number"));
                                    return;
                                }
                                newUser.GroupID = groupid;
                                newUser.EmployeeNumber = dtExcel.Rows[i][3].ToString();

                                string sex = dtExcel.Rows[i][4].ToString();
                                // English words match in any case, Chinese words only exactly.
                                // Anything else becomes -1.
                                if (sex=="男" || sex.ToLower()=="man")
                                {
                                    newUser.Sex = 0;
                                }
                                else if (sex == "女" || sex.ToLower() == "woman")
                                {
                                    newUser.Sex = 1;
                                }
                                else
                                {
                                    newUser.Sex = -1;
                                }
                                newUser.IdentityID = dtExcel.Rows[i][5].ToString();

                                string opermodel = "add";

                                // An ID that already exists switches the row to modify mode, so
                                // the sheet updates that user instead of adding a duplicate.
                                DataTable dtsel = userManager.SelectUserTable("", newUser.UserID,0);
                                if (dtsel.Rows.Count > 0)
                                {
                                    opermodel = "modify";
                                }
                                // Each row needs <UserID>.jpg in the import folder. Rows without
                                // one are counted, logged and skipped.
                                if (File.Exists(foldPath + "\\" + newUser.UserID + ".jpg"))
                                {
                                    //修改大小
                                    GlobalHelper.changePicSize(foldPath + "\\" + newUser.UserID + ".jpg",Application.StartupPath + "\\facedata\\" + newUser.UserID + ".jpg",640);

                                    bool isOK = AddUserByExcel(newUser,opermodel);
                                    if (!isOK)
                                    {
                                        iferror = true;
                                        string logger = excelname + ":ID " + newUser.UserID + " import failed";
                                        Encoding encoding = Encoding.UTF8;
                                        byte[] buffer = encoding.GetBytes(logger + Environment.NewLine);
                                        FileStream fs = null;
                                        try
                                        {
                                            //写入日志
                                            fs = File.OpenWrite(LogFileName);
                                            fs.Position = fs.Length;
                                            fs.Write(buffer, 0, buffer.Length);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        finally
                                        {
                                            if (fs != null)
                                            {
                                                fs.Close();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Counts the missing photo toward the warning message and logs
                                    // the row like any other failure.
                                    doublenameAndnopic++;
                                    iferror = true;
                                    string logger = excelname + ":ID " + newUser.UserID + " import failed";
                                    Encoding encoding = Encoding.UTF8;
                                    byte[] buffer = encoding.GetBytes(logger + Environment.NewLine);
                                    FileStream fs = null;
                                    try
                                    {
                                        //写入日志
                                        fs = File.OpenWrite(LogFileName);
                                        fs.Position = fs.Length;
                                        fs.Write(buffer, 0, buffer.Length);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        if (fs != null)
                                        {
                                            fs.Close();
                                        }
                                    }
                                }
                                LH.UpdateLoadingScreen(i);
                            }
                            LH.CloseForm();
                        }

                        // A non-zero count shows the warning text instead of the plain completion
                        // text.
                        if (doublenameAndnopic > 0)
                        {
                            MessageBox.Show(GlobalHelper.ChangeMessage("导入完成，有部分人员信息名字重复，或者没有对应ID照片，请确认", "Import complete,Some personnel have duplicate information names or no corresponding ID photos, please confirm"));
                        }
                        else
                        {
                            MessageBox.Show(GlobalHelper.ChangeMessage("导入完成", "Import complete"));
                        }
                        // The log is opened only when at least one row failed.
                        if (iferror)
                        {
                            Process.Start(LogFileName);
                        }
                    }
                    // Refreshes once all files are done. It is not reached when a return above
                    // ends the import early.
                    SearchUser();
                }
            }
            catch (IOException ex)
            {
                // I/O errors show only their message. Other errors show the full exception text.
                // Both close the loading screen.
                MessageBox.Show(ex.Message.ToString());
                LH.CloseForm();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                LH.CloseForm();
            }
        }

        /// <summary>
        /// Writes one imported user to the database and stages the user for every device with a
        /// non-empty SN. It queues no device commands, and it returns false on the first database
        /// or configure.txt write failure.
        /// </summary>
        private bool AddUserByExcel(UserInfo userInfo,string OperModel)
        {
            bool result = true;
            string errorstr = "";
            /* 更新本地数据库 */

            UserGroupManager ugm = new UserGroupManager();
            // An unknown group ID leaves the group name empty in the staged line.
            DataTable dtgroup = ugm.SelectUserGroup("",userInfo.GroupID);
            string groupname = "";
            if (dtgroup.Rows.Count > 0)
            {
                groupname = dtgroup.Rows[0]["GroupName"].ToString();
            }


            
            // Add mode creates the user row before any device is touched. If that fails, nothing
            // is staged.
            if (OperModel == "add")
            {

                //新增用户

                if (!userManager.AddUser(userInfo, out errorstr)) return false;

                // The device list comes from DeviceManager, not from GlobalHelper.DeviceList.
                DeviceManager dm = new DeviceManager();
                DataTable deviceList = dm.SelectDevTable("", "");
                foreach (DataRow deviceRow in deviceList.Rows)
                {
                    if (deviceRow["SN"].ToString() != "")
                    {
                        string devsn = deviceRow["SN"].ToString();

                        var psinew = new SendState4FaceInfo();
                        psinew.DevID = int.Parse(deviceRow["ID"].ToString());
                        psinew.UserID = userInfo.UserID;
                        // IsSend is set to "0" in the new send-state row for each device.
                        psinew.IsSend = "0";
                        userManager.AddSendState(psinew, out errorstr);

                        //在指定目录下创建文件夹

                        string oldfilepath = subPath + "\\" + userInfo.UserID + ".jpg";
                        string newfilepath = UPath + "\\" + devsn + "\\";
                        if (!Directory.Exists(newfilepath))
                        {
                            Directory.CreateDirectory(newfilepath);
                        }
                        FileStream fs = null;
                        if (!File.Exists(newfilepath + "configure.txt"))
                        {
                            FileStream fs1 = File.Create(newfilepath + "configure.txt");
                            fs1.Close();
                        }

                        // The source is the facedata copy written just before this call by
                        // changePicSize, so it exists when the call is reached.
                        File.Copy(oldfilepath, newfilepath + userInfo.UserID + ".jpg", true);
                        Encoding encoding = Encoding.UTF8;
                        // Removes the user's old line before the new one is appended.
                        GlobalHelper.delete_txt(newfilepath + "configure.txt", userInfo.UserID + "^", encoding);

                        string str = userInfo.UserID + "^" + userInfo.UserName + "^" + userInfo.IdentityID + "^" + userInfo.Sex + "^" + groupname;
                        byte[] buffer = encoding.GetBytes(str + Environment.NewLine);

                        try
                        {
                            // Appends the line, as in the single-user handlers.
                            fs = File.OpenWrite(newfilepath + "configure.txt");
                            fs.Position = fs.Length;
                            fs.Write(buffer, 0, buffer.Length);
                        }
                        catch (Exception)
                        {
                            // Returning here leaves the user row and earlier devices' staging in
                            // place, while the remaining devices are not staged.
                            return false;
                        }
                        finally
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }
                        }
                    }
                }
            }
            else
            {
                //修改数据库

                if (!userManager.UpdateUser(userInfo, out errorstr))  return false;

                // Modify mode follows the same per-device steps as add mode. The only difference
                // is that an existing send-state row is updated instead of added.
                DeviceManager dm = new DeviceManager();
                DataTable deviceList = dm.SelectDevTable("", "");
                foreach (DataRow deviceRow in deviceList.Rows)
                {
                    if (deviceRow["SN"].ToString() != "")
                    {
                        string devsn = deviceRow["SN"].ToString();
                        var psinew = new SendState4FaceInfo();
                        psinew.DevID = int.Parse(deviceRow["ID"].ToString());
                        psinew.UserID = userInfo.UserID;
                        psinew.IsSend = "0";
                        // A missing send-state row is added. An existing one is reset to IsSend
                        // "0".
                        if(userManager.SelectPicSendState(psinew.DevID, "", userInfo.UserID, "").Rows.Count <= 0)
                        {
                            userManager.AddSendState(psinew,out errorstr);
                        }
                        else
                        {
                            userManager.UpdateSendState(psinew, out errorstr);
                        }
                        //在指定目录下创建文件夹
                        string oldfilepath = subPath + "\\" + userInfo.UserID + ".jpg";
                        string newfilepath = UPath + "\\" + devsn + "\\";
                        if (!Directory.Exists(newfilepath))
                        {
                            Directory.CreateDirectory(newfilepath);
                        }
                        FileStream fs = null;
                        if (!File.Exists(newfilepath + "configure.txt"))
                        {
                            FileStream fs1 = File.Create(newfilepath + "configure.txt");
                            fs1.Close();
                        }

                        File.Copy(oldfilepath, newfilepath + userInfo.UserID + ".jpg", true);
                        Encoding encoding = Encoding.UTF8;
                        GlobalHelper.delete_txt(newfilepath + "configure.txt", userInfo.UserID + "^", encoding);

                        string str = userInfo.UserID + "^" + userInfo.UserName + "^" + userInfo.IdentityID + "^" + userInfo.Sex + "^" + groupname;
                        byte[] buffer = encoding.GetBytes(str + Environment.NewLine);

                        try
                        {
                            fs = File.OpenWrite(newfilepath + "configure.txt");
                            fs.Position = fs.Length;
                            fs.Write(buffer, 0, buffer.Length);
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        finally
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }
                        }
                    }
                }
            }

            // Reached only when every database call and file write above succeeded.
            return result;
        }

        #region U盘操作
        /// <summary>
        /// 人员数据下发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();//选择选择存放文件夹路径
                fbd.Description = GlobalHelper.ChangeMessage("选择文件存放目录，选择u盘对应盘符即可，例如E：//","Select the file storage directory and the corresponding drive letter of U disk, for example, E://");
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Stored in the field because send reads the target from it.
                    usbPath = fbd.SelectedPath;
                    send(null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void send(object obj)
        {
            try
            {
                // The local staging tree is copied into update_face under the folder the operator
                // chose.
                string foldPath= Application.StartupPath + "\\update_face\\";
                string newFoldPath= usbPath+ "\\\\update_face";
                // With no local staging tree, no device has been staged yet, so there is nothing
                // to copy.
                if (!Directory.Exists(foldPath))
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("请先新增设备","Please add device first"));
                    return;
                }
                // An earlier copy on the target is removed first, so the target ends up matching
                // the local tree.
                if (Directory.Exists(newFoldPath))
                {
                    Directory.Delete(newFoldPath, true);
                }
                GlobalHelper.CopyOldLabFilesToNewLab(foldPath, newFoldPath);
                // DefaultDesktopOnly shows this message box on the default desktop.
                MessageBox.Show(GlobalHelper.ChangeMessage("发送数据已完成，请插入终端更新","Sending data has been completed. Please plug in the device to update"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Holds the full query result, including the select column. The page tables bound to the
        /// grid are copies of slices of it.
        /// </summary>
        private DataTable recorddtSource = new DataTable();
        /// <summary>
        /// Row count of recorddtSource, set by fenye.
        /// </summary>
        private int recordCount = 0;
        /// <summary>
        /// Number of pages for the current pageSize, also set by fenye.
        /// </summary>
        private int pageCount = 0;
        //单页面显示100行
        private int pageSize = 100;
        //当前展示的页数
        private int currentPage = 0;
        //按住shift批量选择的起始行
        private int startrow = -1;

        #region 分页

        //利用委托实现跨线程操作控件，对界面配置信息进行加载
        private delegate void SettableCtlCallback(DataGridView ctl, DataTable dtTemp);

        /// <summary>
        /// 跨线程
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="dtTemp"></param>
        private void SettableCtl(DataGridView ctl, DataTable dtTemp)
        {
            // When called from another thread, the call is re-run on the grid's thread through
            // Invoke. Otherwise the page table is bound directly.
            if (ctl.InvokeRequired) //判断调用控件InvokeRequired属性，看看是否需要委托处理
            {
                SettableCtlCallback dl = SettableCtl; //如果需要调用控件加载显示出来的话，采用委托的方式
                ctl.Invoke(dl, new object[] { ctl, dtTemp });
            }
            else
            {
                ctl.DataSource = dtTemp;
            }
        }

        

        /// <summary>
        /// Binds the page named by currentPage and updates the three page labels. It is the shared
        /// end step for fenye and the navigation buttons.
        /// </summary>
        private void RecordLoadPage()
        {
            // Clamps to the valid range. With an empty result pageCount is 0, so the second test
            // sets currentPage to 0 and the label shows page 0.
            if (currentPage < 1) currentPage = 1;
            if (currentPage > pageCount) currentPage = pageCount;
            if (recorddtSource == null)
            {
                return;
            }
            else if (recorddtSource.Rows.Count == 0)
            {
                // An empty result is bound as-is, which clears the grid.
                SettableCtl(dgvUser, recorddtSource);
            }
            else
            {
                int startRow, endRow;//开始行和结束行
                // Clone copies only the schema. The page rows are imported into it below.
                DataTable dt = recorddtSource.Clone();


                //计算当前页开始行和结束行
                startRow = pageSize * (currentPage - 1);//开始行码数
                // Repeats the start row the formula already gives for page 1.
                if (currentPage == 1) startRow = 0;
                // For example, with 250 rows and pageSize 100, page 2 covers rows 100 to 199. The
                // last page (3) starts at 200 and ends at recordCount, 250.
                endRow = pageSize * currentPage;//结束行行数
                if (currentPage == pageCount) endRow = recordCount;


                for (int i = startRow; i < endRow; i++)
                {
                    // ImportRow copies each row, so ticks made in the grid do not reach
                    // recorddtSource by themselves. dgvUser_CellContentClick and dgvUser_KeyUp
                    // write them back.
                    dt.ImportRow(recorddtSource.Rows[i]);
                }
                SettableCtl(dgvUser, dt);
            }
            // The labels show the clamped values.
            labCurrentPage.Text = currentPage.ToString();
            labPageCount.Text = pageCount.ToString();
            labRecordCount.Text = recordCount.ToString();
        }
        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="dtTemp"></param>
        /// <param name="iflag">加载人脸信息下的分页操作，主要是为了判断操作后，保留在当前页还是直接跳到第一页</param>
        private void fenye(DataTable dtTemp, int iflag = 1)
        {

            // int.TryParse sets iSize to 0 on an empty or non-numeric box, so the fallback keeps
            // the previous pageSize. For example, "50" gives 50, while "" or "0" keeps the
            // previous pageSize, initially 100.
            int iSize = 100;
            int.TryParse(txtRow4Page.Text, out iSize);
            pageSize = (iSize == 0 ? pageSize : iSize);
            
            // Replaces the stored source, so the select values in dtTemp become the selection
            // state.
            recorddtSource = dtTemp;//表格数据源
            recordCount = recorddtSource.Rows.Count;//表格数据记录条数
            // Rounds up: 250 rows at 100 per page gives 2 with remainder 50, so 3 pages.
            pageCount = recordCount / pageSize;
            if (recordCount % pageSize > 0)
            {
                pageCount = pageCount + 1;//总页数
            }
            // The default iflag of 1 resets to page 1, which cbxCheckAll_CheckedChanged relies on.
            // Any other value keeps the current page, clamped to the new count.
            if (iflag == 1)
            {
                currentPage = 1;
            }
            if(iflag != 1)
            {
                //不是加载数据库时 索引和数据库可能不匹配
                if (currentPage > pageCount) currentPage = pageCount;
            }
            //当前页
            RecordLoadPage();
        }
        #endregion

        #region 分页按钮
        private void btnNextPage_Click(object sender, EventArgs e)
        {
            // There is no bound check here. RecordLoadPage clamps, so Next on the last page shows
            // the same page again.
            currentPage++;
            RecordLoadPage();
        }

        private void btnPreviousPage_Click(object sender, EventArgs e)
        {
            // Going below page 1 is clamped back to 1 by RecordLoadPage.
            currentPage--;
            RecordLoadPage();
        }

        private void btnLastPage_Click(object sender, EventArgs e)
        {
            // pageCount is 0 for an empty result, and RecordLoadPage then shows page 0.
            currentPage = pageCount;
            RecordLoadPage();
        }

        private void btnTopPage_Click(object sender, EventArgs e)
        {
            currentPage = 1;
            RecordLoadPage();
        }
        private void txtRow4Page_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same digit-only filter as the user ID box. A new page size only takes effect on the
            // next fenye call, such as a search.
            if ("0123456789\b".IndexOf(char.ToUpper(e.KeyChar)) < 0)
            {
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Runs for every cell each time it is painted, so photos are re-read from disk as rows
        /// scroll into view.
        /// </summary>
        private void dgvUser_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (dgvUser.Columns[e.ColumnIndex].Name.Equals("dgv_Photo"))
            {
                // The photo is looked up by the row's user ID. A missing file leaves the column's
                // default image.
                string userid = dgvUser.Rows[e.RowIndex].Cells["dgv_UserID"].Value.ToString();
                string dir = subPath + "\\" + userid + ".jpg";
                if (File.Exists(dir))
                {
                    e.Value = GlobalHelper.GetImage(dir);
                }
            }
            if (dgvUser.Columns[e.ColumnIndex].Name.Equals("dgv_IsBan"))
            {
                // "1" shows as Y. Any other value, empty included, shows as N.
                if (Convert.ToString(e.Value) == "1")
                {
                    e.Value = "Y";
                }
                else
                {
                    e.Value = "N";
                }
            }
        }

        /// <summary>
        /// Copies a click on a row's checkbox into recorddtSource. Without this, the tick would
        /// live only in the page copy and would be lost on paging or ignored by the batch buttons.
        /// </summary>
        private void dgvUser_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int icol = e.ColumnIndex;
            int irow = e.RowIndex;
            string cellname = dgvUser.Columns[e.ColumnIndex].Name;
            if (icol == dgvUser.Columns["dgv_Select"].Index && irow != -1)
            {
                DataGridViewCheckBoxCell ch1 = (DataGridViewCheckBoxCell)dgvUser.Rows[irow].Cells[icol];
                // EditedFormattedValue holds the checkbox state after this click, before the edit
                // is committed. Its "True" or "False" is stored into the boolean column.
                string value = ch1.EditedFormattedValue.ToString();
                string userid = dgvUser.Rows[irow].Cells["dgv_UserID"].Value.ToString();
                // Every source row with this user ID gets the value, not just the first match.
                for (int i = 0; i < recorddtSource.Rows.Count; i++)
                {
                    if (recorddtSource.Rows[i]["UserID"].ToString() == userid)
                    {
                        recorddtSource.Rows[i]["select"] = value;
                    }
                }
            }
        }

        private void btnBatchReDo_Click(object sender, EventArgs e)
        {
            // The select column holds booleans, so the literal 'true' is read as one and matches
            // the rows ticked by the checkbox and the select-all code.
            var rows = recorddtSource.Select("select ='true'");
            // Without any ticked rows the handler does nothing, and no dialog appears.
            var rowcount = rows.Count();
            if (rowcount <= 0)
            {
                return;
            }
            TreeViewEnhanced ctv = new TreeViewEnhanced();
            // The operator first confirms, then picks devices in FormDevicesChoose. Cancelling
            // either dialog ends the handler.
            var dr = MessageBox.Show(GlobalHelper.ChangeMessage("是否操作选中记录", "") + "\n", "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                ctv = new TreeViewEnhanced();
                using (FormDevicesChoose frm = new FormDevicesChoose())
                {
                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The chosen tree is kept after the dialog closes, and its checked nodes
                        // decide which devices receive the re-send.
                        ctv = frm.treeView1;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                return;
            }
            


            LoadingHelper LH = new LoadingHelper();
            // Progress here counts ticked users, one step per user across all devices.
            LoadingHelper.loadBarmaxnum = rowcount;
            LH.ShowLoadingScreen();
            LH.UpdateLoadingScreen(0);
            int i = 0;
            //每一行就是主表中的一条人员记录
            foreach (DataRow drpower in recorddtSource.Rows)
            {
                // This check is exact: a ticked row's boolean reads "True" as bool.ToString gives it.
                if (drpower["select"] == null || drpower["select"].ToString() != "True")
                {
                    continue;
                }
                // Each ticked row is re-sent the same way as tsmiReDo, but only to the devices
                // checked in the tree.
                UserInfo neweduser = new UserInfo();
                neweduser.UserID = Convert.ToInt32(drpower["UserID"].ToString());
                neweduser.UserName = drpower["UserName"].ToString();
                neweduser.IdentityID = drpower["IdentityID"].ToString();
                int sex = -1;
                if (!int.TryParse(drpower["Sex"].ToString(), out sex)) sex = -1;
                neweduser.Sex = sex;
                string GroupName = drpower["GroupName"].ToString();

                foreach (DeviceInfo di in GlobalHelper.DeviceList)
                {
                    var errstr = "";
                    if (di.SN != "")
                    {
                        var devsn = di.SN;

                        // Finds the node whose key is the device SN, searching all levels, and
                        // uses the first match. Unchecked devices are skipped.
                        if(!ctv.Nodes.Find(devsn, true)[0].Checked)
                        {
                            continue;
                        }

                        var psi = new SendState4FaceInfo();
                        psi.DevID = di.ID;
                        psi.UserID = neweduser.UserID;
                        psi.IsSend = "0";
                        psi.IsBan = "0";
                        // A missing send-state row is added. An existing one is reset, and on
                        // failure that device is skipped.
                        if (userManager.SelectPicSendState(psi.DevID, "", psi.UserID, "").Rows.Count <= 0)
                        {
                            userManager.AddSendState(psi, out errstr);
                        }
                        else if (!userManager.UpdateSendState(psi, out errstr))
                        {
                            MessageBox.Show(devsn + errstr);
                            continue;
                        }

                        //电脑在线时下发
                        CommandListManager comManager = new CommandListManager();
                        // As in the single re-send, a command is queued only online and only when
                        // the master photo exists.
                        if (GlobalHelper.IsOnLineModel && File.Exists(subPath + "\\" + neweduser.UserID + ".jpg"))
                        {
                            CommandListInfo cordata = new CommandListInfo();
                            long comID = comManager.GetMaxComID();
                            cordata.ComID = comID;
                            cordata.DevID = di.ID;
                            cordata.UserID = neweduser.UserID;
                            cordata.ComType = GlobalHelper.dicComType["下发"].ToString();
                            cordata.State = GlobalHelper.dicComState["等待"].ToString();
                            cordata.PhotoPath = subPath + "\\" + neweduser.UserID + ".jpg";
                            var fi = new FileInfo(cordata.PhotoPath);
                            var fileLen = fi.Length;
                            var data = new
                            {
                                type = "UPDATE_FACE",
                                comid = comID,
                                uid = neweduser.UserID,
                                identityID = neweduser.IdentityID,
                                sex = neweduser.Sex,
                                organization = GlobalHelper.CompanyName,
                                groupName = GroupName,
                                userName = neweduser.UserName,
                                filesize = fileLen,
                                md5 = ""
                            };

                            cordata.CommandContent = JsonConvert.SerializeObject(data);
                            comManager.AddCommand(cordata, out errstr);
                        }
                        // Clears the ban flag for each device handled.
                        userManager.BanUser(neweduser.UserID, "0", out errstr);
                        string FileName = subPath + "\\" + neweduser.UserID + ".jpg";
                        string UPath_NewLab = UPath + "\\" + devsn + "\\";
                        if (!Directory.Exists(UPath_NewLab))
                        {
                            Directory.CreateDirectory(UPath_NewLab);
                        }
                        FileStream fs = null;
                        if (!File.Exists(UPath_NewLab + "configure.txt"))
                        {
                            FileStream fs1 = File.Create(UPath_NewLab + "configure.txt");
                            fs1.Close();
                        }
                        if (File.Exists(FileName))
                        {
                            File.Copy(FileName, UPath_NewLab + neweduser.UserID + ".jpg", true);

                            Encoding encoding = Encoding.UTF8;


                            // Removes the old line before the new one is appended, as in the
                            // single re-send.
                            GlobalHelper.delete_txt(UPath_NewLab + "configure.txt", neweduser.UserID + "^", encoding);

                            string str = neweduser.UserID + "^" + neweduser.UserName + "^" + neweduser.IdentityID + "^" + neweduser.Sex + "^" + GroupName;
                            byte[] buffer = encoding.GetBytes(str + Environment.NewLine);

                            try
                            {
                                //txt路径
                                string txtpath = UPath_NewLab + "configure.txt";
                                fs = File.OpenWrite(txtpath);
                                fs.Position = fs.Length;
                                fs.Write(buffer, 0, buffer.Length);
                            }
                            catch (Exception ex)
                            {
                                // A configure.txt write failure ends the whole batch here, and the
                                // grid refresh and completion message are skipped.
                                MessageBox.Show(string.Format(GlobalHelper.ChangeMessage("写入configure文件失败{0}", "Failed to write configure file{0}"), ex.ToString()));
                                LH.CloseForm();
                                return;
                            }
                            finally
                            {
                                if (fs != null)
                                {
                                    fs.Close();
                                }
                            }
                        }
                    }
                }
                // Counts a user after all of its devices are done.
                i++;
                LH.UpdateLoadingScreen(i);
            }
            LH.CloseForm();
            //重新加载界面
            SearchUser();
            MessageBox.Show(GlobalHelper.ChangeMessage("操作完成。", "Operation Completed."));
        }

        #region 批量选择
        //批量选择
        private void dgvUser_MouseClick(object sender, MouseEventArgs e)
        {
            // Records the anchor row for Shift selection. An empty grid has no current row, so the
            // handler returns.
            if (dgvUser.Rows.Count == 0)
            {
                return;
            }
            // A plain left click sets the anchor. A Shift click leaves it in place so
            // dgvUser_KeyUp can use it.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && Control.ModifierKeys != Keys.Shift)
            {
                if (dgvUser.Focused)
                {
                    startrow = dgvUser.CurrentRow.Index;
                }
            }
        }

        /// <summary>
        /// 按住shift键，选择dataGriview中的数据行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvUser_KeyUp(object sender, KeyEventArgs e)
        {
            // With no anchor yet, releasing Shift does nothing.
            if (startrow == -1) return;
            // Acts when Shift itself is released, ticking every row between the anchor and the
            // current row.
            if (dgvUser.SelectedCells.Count > 0 && e.KeyData == Keys.ShiftKey)
            {
                // Both indexes are rows of the current page. For example, anchor 3 and current 7
                // tick rows 3 to 7, and so do anchor 7 and current 3.
                int intcur = dgvUser.CurrentRow.Index;
                if (startrow <= intcur)
                {
                    for (int i = startrow; i <= intcur; i++)
                    {
                        // Ticks the grid cell and then the matching source rows by user ID, so the
                        // range survives paging and the batch buttons see it.
                        dgvUser.Rows[i].Cells["dgv_select"].Value = "True";
                        string userid = dgvUser.Rows[i].Cells["dgv_UserID"].Value.ToString();
                        for (int j = 0; j < recorddtSource.Rows.Count; j++)
                        {
                            if (recorddtSource.Rows[j]["UserID"].ToString() == userid)
                            {
                                recorddtSource.Rows[j]["select"] = "True";
                            }
                        }
                    }
                }
                else
                {
                    for (int i = intcur; i <= startrow; i++)
                    {
                        dgvUser.Rows[i].Cells["dgv_select"].Value = "True";
                        string userid = dgvUser.Rows[i].Cells["dgv_UserID"].Value.ToString();
                        for (int j = 0; j < recorddtSource.Rows.Count; j++)
                        {
                            if (recorddtSource.Rows[j]["UserID"].ToString() == userid)
                            {
                                recorddtSource.Rows[j]["select"] = "True";
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole source with every row set to the box's state, then re-pages it.
            bool setChecked = cbxCheckAll.Checked;
            if (recorddtSource == null) return;
            if (recorddtSource.Rows.Count == 0)
            {
                return;
            }
            // The new table replaces recorddtSource in fenye. Its default iflag of 1 sends the
            // grid back to page 1.
            DataTable dt = recorddtSource.Clone();
            for (int i = 0; i < recorddtSource.Rows.Count; i++)
            {
                dt.ImportRow(recorddtSource.Rows[i]);
                // bool.ToString gives "True" or "False", which the boolean column stores as true
                // or false.
                dt.Rows[i]["select"] = setChecked.ToString();
            }
            fenye(dt);
        }

        private void btnBatchDel_Click(object sender, EventArgs e)
        {
            // Like the batch re-send, this does nothing unless at least one row is ticked.
            var rows = recorddtSource.Select("select ='true'");
            var rowcount = rows.Count();
            if (rowcount <= 0)
            {
                return;
            }
            // The operator confirms once for all ticked users.
            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定删除该人员信息", "Are you sure to delete the personnel information"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            LoadingHelper LH = new LoadingHelper();
            // Progress here counts devices, not users. The staged deletes for all selected users
            // run inside each device step.
            LoadingHelper.loadBarmaxnum = GlobalHelper.DeviceList.Count;
            LH.ShowLoadingScreen();
            LH.UpdateLoadingScreen(0);
            int i = 0;
            //先找出选择的记录
            ArrayList listuid = new ArrayList();
            // Collects the ticked user IDs first, so that later changes to the source cannot
            // affect the list being deleted.
            foreach (DataRow drpower in recorddtSource.Rows)
            {
                if (drpower["select"] != null && drpower["select"].ToString()=="True")
                {
                    int userid = Convert.ToInt32(drpower["UserID"].ToString());
                    listuid.Add(userid);
                }
            }

            CommandListManager comManager;
            string errstr;
            foreach (DeviceInfo di in GlobalHelper.DeviceList)
            {
                errstr = "";
                comManager = new CommandListManager();
                string myArrayStringList = string.Join(",", (int[])listuid.ToArray(typeof(int)));
                // In online mode each device gets one command for all collected IDs.
                if (GlobalHelper.IsOnLineModel)
                {
                    CommandListInfo cordatalm = new CommandListInfo();
                    long comIDlm = comManager.GetMaxComID();
                    cordatalm.ComID = comIDlm;
                    cordatalm.DevID = di.ID;
                    // UserID is 0 rather than one of the selected IDs, so the per-user
                    // DeleteCommandByUserID calls that follow are matched to other user IDs.
                    cordatalm.UserID = 0;
                    cordatalm.ComType = GlobalHelper.dicComType["删除"].ToString();
                    cordatalm.State = GlobalHelper.dicComState["等待"].ToString();
                    var datalm = new
                    {
                        type = "BATCH_DELETE_USER",
                        comid = comIDlm,
                        uids = new JArray(){ listuid }
                    };

                    cordatalm.CommandContent = JsonConvert.SerializeObject(datalm);
                    comManager.AddCommand(cordatalm, out errstr);
                }
                // For each device, every user's queued commands are cleared, then the staged photo
                // and configure.txt line are removed where a staging folder and configure.txt
                // exist.
                foreach (int userid in listuid)
                {
                    comManager.DeleteCommandByUserID(userid, out errstr);

                    string subav_path = Application.StartupPath + "\\update_face\\" + di.SN + "\\";
                    if (!Directory.Exists(subav_path))
                    {
                        continue;
                    }

                    if (!File.Exists(subav_path + "configure.txt"))
                    {
                        continue;
                    }
                    File.Delete(subav_path + userid + ".jpg");
                    GlobalHelper.delete_txt(subav_path + "configure.txt", userid + "^", Encoding.UTF8);
                }

                i++;
                // One progress step per device, matching loadBarmaxnum set above.
                LH.UpdateLoadingScreen(i);
            }
            // As in the single delete, the database rows, records and master photo are removed
            // after the per-device work, whether or not a device has a staged configure.txt.
            foreach (int userid in listuid)
            {
                // Each user's row, send-state rows, swipe records and master photo are removed in
                // turn.
                userManager.DeleteUser(userid, out errstr);
                userManager.DeleteSendState(0, userid, out errstr);

                // 删除刷卡记录
                var rm = new RecordManager();
                rm.DeleteRecordByUID(userid, out errstr);

                File.Delete(Application.StartupPath + "\\facedata\\" + userid + ".jpg");
            }
            LH.CloseForm();
            // Reloads from the database, then reports completion.
            SearchUser();
            MessageBox.Show(GlobalHelper.ChangeMessage("操作完成。", "Operation Completed."));
        }
    }
}
