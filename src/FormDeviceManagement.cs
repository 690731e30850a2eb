/*
 * Lists devices from DeviceManager.SelectDevTable in a grid, filtered by the serial-number box and
 * the state combo, and acts on the selected row through the grid's context menu. The Load handler
 * builds every grid column by hand, and each menu handler reads cells back by those column names.
 * A row action may change the database through the manager classes, queue JSON device commands
 * (only when GlobalHelper.IsOnLineModel is true), and touch files under update_face\<SN>. An
 * optional background thread repeats the same search every two seconds. All grid rebinding goes
 * through SettableCtl so that thread can refresh the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Web;
using System.Threading;
using System.Security.Cryptography;
using System.IO;

namespace FaceServerManager
{
    public partial class FormDeviceManagement : Form
    {        
        /// <summary>
        /// Set only by the constructor that takes a MenuStrip; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        public MenuStrip menuStrip1;
        /// <summary>
        /// One instance serves both the UI thread and the auto-query thread, since both reach it
        /// through SearchDev, and also serves device deletion.
        /// </summary>
        public DeviceManager deviceManager = new DeviceManager();
        /// <summary>
        /// Matches SettableCtl's signature so the method can pass itself to Control.Invoke.
        /// </summary>
        private delegate void SettableCtlCallback(DataGridView ctl, System.Data.DataTable dtTemp);
        /// <summary>
        /// The auto-query worker. It is null until the first start, and each start replaces the
        /// reference with a new thread.
        /// </summary>
        private Thread myThread;
        private delegate void myDelegate(int id);
        /// <summary>
        /// Tells btnAutoSearch_Click which branch to take. The worker loop never reads it; the
        /// worker is ended only through Abort.
        /// </summary>
        private bool autorsearch = false;
        /// <summary>
        /// Builds the controls only, so menuStrip1 stays null.
        /// </summary>
        public FormDeviceManagement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CheckForIllegalCrossThreadCalls is a static setting, so turning it off here affects
        /// every control in the process, not just this form.
        /// </summary>
        public FormDeviceManagement(MenuStrip m)
        {         
            InitializeComponent();
            Control.CheckForIllegalCrossThreadCalls = false;
            this.menuStrip1 = m;
        }

        /// <summary>
        /// Columns must be added before SearchDev binds the table. With AutoGenerateColumns off,
        /// only these columns are shown, and only table fields named by a column's DataPropertyName
        /// appear.
        /// </summary>
        private void DeviceManagement_Load(object sender, EventArgs e)
        {
            // Table fields that no column's DataPropertyName names are still in the DataTable but
            // get no column in the grid.
            dgvDevice.AutoGenerateColumns = false;
            dgvDevice.ReadOnly = true;

            // Name is the key every handler below uses to read cells, for example Cells["dgv_ID"].
            // DataPropertyName must equal a field name in the table SelectDevTable returns, or the
            // column stays empty.
            DataGridViewTextBoxColumn dgv_ID = new DataGridViewTextBoxColumn();
            dgv_ID.Name = "dgv_ID";
            dgv_ID.HeaderText = GlobalHelper.ChangeMessage("设备ID", "Device ID");
            dgv_ID.DataPropertyName = "ID";
            dgv_ID.Width = 80;
            dgvDevice.Columns.Add(dgv_ID);

            DataGridViewTextBoxColumn dgv_DevName = new DataGridViewTextBoxColumn();
            dgv_DevName.Name = "dgv_DevName";
            dgv_DevName.HeaderText = GlobalHelper.ChangeMessage("设备名称", "Device Name");
            dgv_DevName.DataPropertyName = "DevName";
            dgv_DevName.Width = 100;
            dgvDevice.Columns.Add(dgv_DevName);

            DataGridViewTextBoxColumn dgv_SN = new DataGridViewTextBoxColumn();
            dgv_SN.Name = "dgv_SN";
            dgv_SN.HeaderText = GlobalHelper.ChangeMessage("设备编号", "Device SN");
            dgv_SN.DataPropertyName = "SN";
            dgv_SN.Width = 150;
            dgvDevice.Columns.Add(dgv_SN);

            DataGridViewTextBoxColumn dgv_State = new DataGridViewTextBoxColumn();
            dgv_State.Name = "dgv_State";
            dgv_State.HeaderText = GlobalHelper.ChangeMessage("状态", "State");
            dgv_State.DataPropertyName = "State";
            // A hidden column is still bound and holds its value. tsmiAlterConfigure_Click reads
            // State and other hidden cells when it fills DeviceInfo.
            dgv_State.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_State);

            DataGridViewTextBoxColumn dgv_FirstConnTime = new DataGridViewTextBoxColumn();
            dgv_FirstConnTime.Name = "dgv_FirstConnTime";
            dgv_FirstConnTime.HeaderText = GlobalHelper.ChangeMessage("第一次连接时间", "First connection time");
            dgv_FirstConnTime.DataPropertyName = "FirstConnTime";
            dgv_FirstConnTime.Width = 120;
            dgv_FirstConnTime.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_FirstConnTime);

            DataGridViewTextBoxColumn dgv_LastConnTime = new DataGridViewTextBoxColumn();
            dgv_LastConnTime.Name = "dgv_LastConnTime";
            dgv_LastConnTime.HeaderText = GlobalHelper.ChangeMessage("最后连接时间", "Last connection time");
            dgv_LastConnTime.DataPropertyName = "LastConnTime";
            dgv_LastConnTime.Width = 120;
            dgvDevice.Columns.Add(dgv_LastConnTime);

            DataGridViewTextBoxColumn dgv_CommandCount = new DataGridViewTextBoxColumn();
            dgv_CommandCount.Name = "dgv_CommandCount";
            dgv_CommandCount.HeaderText = GlobalHelper.ChangeMessage("待执行命令数目", "Number of commands to be executed");
            dgv_CommandCount.DataPropertyName = "CommandCount";
            dgv_CommandCount.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_CommandCount);

            DataGridViewTextBoxColumn dgv_IsOnline = new DataGridViewTextBoxColumn();
            dgv_IsOnline.Name = "dgv_IsOnline";
            dgv_IsOnline.HeaderText = GlobalHelper.ChangeMessage("在线状态", "Online state");
            dgv_IsOnline.DataPropertyName = "IsOnline";
            dgvDevice.Columns.Add(dgv_IsOnline);

            DataGridViewTextBoxColumn dgv_AdministratorPsw = new DataGridViewTextBoxColumn();
            dgv_AdministratorPsw.Name = "dgv_AdministratorPsw";
            dgv_AdministratorPsw.HeaderText = GlobalHelper.ChangeMessage("管理员密码", "Admin password");
            dgv_AdministratorPsw.DataPropertyName = "AdministratorPsw";
            dgvDevice.Columns.Add(dgv_AdministratorPsw);

            DataGridViewTextBoxColumn dgv_TransInterval = new DataGridViewTextBoxColumn();
            dgv_TransInterval.Name = "dgv_TransInterval";
            dgv_TransInterval.HeaderText = GlobalHelper.ChangeMessage("轮询间隔时间", "Polling-interval");
            dgv_TransInterval.DataPropertyName = "TransInterval";
            dgvDevice.Columns.Add(dgv_TransInterval);

            DataGridViewTextBoxColumn dgv_UploadAttPic = new DataGridViewTextBoxColumn();
            dgv_UploadAttPic.Name = "dgv_UploadAttPic";
            dgv_UploadAttPic.HeaderText = GlobalHelper.ChangeMessage("是否上传考勤照片", "Upload attendance photo");
            dgv_UploadAttPic.DataPropertyName = "UploadAttPic";
            dgv_UploadAttPic.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_UploadAttPic);

            // Bound to the same UploadAttPic field as the hidden text column, but it shows a
            // description instead of the raw value. A value of "1" matches the second lookup row
            // and shows that row's text.
            DataGridViewComboBoxColumn dgv_UploadAttPic2 = new DataGridViewComboBoxColumn();
            dgv_UploadAttPic2.Name = "dgv_UploadAttPic2";
            dgv_UploadAttPic2.HeaderText = GlobalHelper.ChangeMessage("是否上传考勤照片", "Upload attendance photo");
            dgv_UploadAttPic2.DataPropertyName = "UploadAttPic";
            dgv_UploadAttPic2.DisplayMember = "UploadAttPicDesc";
            dgv_UploadAttPic2.ValueMember = "UploadAttPic";
            // The lookup values are strings, so a bound value only matches a row when its string
            // form equals "0" or "1". A value found in no row raises the grid's DataError event.
            System.Data.DataTable dataTableUploadAttPic = new System.Data.DataTable();
            dataTableUploadAttPic.Columns.Add("UploadAttPic", typeof(string));
            dataTableUploadAttPic.Columns.Add("UploadAttPicDesc", typeof(string));
            dataTableUploadAttPic.Rows.Add("0", GlobalHelper.ChangeMessage("不上传", "No"));
            dataTableUploadAttPic.Rows.Add("1", GlobalHelper.ChangeMessage("上传", "Yes"));
            //绑定数据   
            dgv_UploadAttPic2.DataSource = dataTableUploadAttPic;
            // DisplayStyle.Nothing draws the cell as plain text with no drop-down button. Together
            // with the grid being ReadOnly, the column is display-only.
            dgv_UploadAttPic2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dgvDevice.Columns.Add(dgv_UploadAttPic2);

            DataGridViewTextBoxColumn dgv_VerifyType = new DataGridViewTextBoxColumn();
            dgv_VerifyType.Name = "dgv_VerifyType";
            dgv_VerifyType.HeaderText = GlobalHelper.ChangeMessage("验证方式", "Verification mode");
            dgv_VerifyType.DataPropertyName = "VerifyType";
            dgvDevice.Columns.Add(dgv_VerifyType);

            DataGridViewTextBoxColumn dgv_OfflineAction = new DataGridViewTextBoxColumn();
            dgv_OfflineAction.Name = "dgv_OfflineAction";
            dgv_OfflineAction.HeaderText = GlobalHelper.ChangeMessage("断网切换本地验证", "Disconnect verification settings");
            dgv_OfflineAction.DataPropertyName = "OfflineAction";
            dgvDevice.Columns.Add(dgv_OfflineAction);

            DataGridViewTextBoxColumn dgv_VoiceConfig = new DataGridViewTextBoxColumn();
            dgv_VoiceConfig.Name = "dgv_VoiceConfig";
            dgv_VoiceConfig.HeaderText = GlobalHelper.ChangeMessage("语音设置", "Voice settings");
            dgv_VoiceConfig.DataPropertyName = "VoiceConfig";
            dgv_VoiceConfig.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_VoiceConfig);

            // Maps the three voice codes close, approach and appearance to display text for the
            // VoiceConfig field.
            DataGridViewComboBoxColumn dgv_VoiceConfig2 = new DataGridViewComboBoxColumn();
            dgv_VoiceConfig2.Name = "dgv_VoiceConfig2";
            dgv_VoiceConfig2.HeaderText = GlobalHelper.ChangeMessage("语音设置", "Voice settings");
            dgv_VoiceConfig2.DataPropertyName = "VoiceConfig";
            dgv_VoiceConfig2.DisplayMember = "VoiceConfigDesc";
            dgv_VoiceConfig2.ValueMember = "VoiceConfig";
            System.Data.DataTable dataTableVoiceConfig = new System.Data.DataTable();
            dataTableVoiceConfig.Columns.Add("VoiceConfig", typeof(string));
            dataTableVoiceConfig.Columns.Add("VoiceConfigDesc", typeof(string));
            dataTableVoiceConfig.Rows.Add("close", GlobalHelper.ChangeMessage("关闭语音", "Close"));
            dataTableVoiceConfig.Rows.Add("approach", GlobalHelper.ChangeMessage("欢迎光临", "Approach"));
            dataTableVoiceConfig.Rows.Add("appearance", GlobalHelper.ChangeMessage("一路顺风", "Appearance"));
            //绑定数据   
            dgv_VoiceConfig2.DataSource = dataTableVoiceConfig;
            // This combo is hidden and so is the text column above, so by default the voice
            // setting appears in neither column.
            dgv_VoiceConfig2.Visible = false;
            dgv_VoiceConfig2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dgvDevice.Columns.Add(dgv_VoiceConfig2);

            DataGridViewTextBoxColumn dgv_LightingConfig = new DataGridViewTextBoxColumn();
            dgv_LightingConfig.Name = "dgv_LightingConfig";
            dgv_LightingConfig.HeaderText = GlobalHelper.ChangeMessage("灯光设置", "Lighting settings");
            dgv_LightingConfig.DataPropertyName = "LightingConfig";
            dgv_LightingConfig.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_LightingConfig);

            // Maps the lighting codes automatic, open and close to display text. Like the voice
            // combo, it is hidden below.
            DataGridViewComboBoxColumn dgv_LightingConfig2 = new DataGridViewComboBoxColumn();
            dgv_LightingConfig2.Name = "dgv_LightingConfig2";
            dgv_LightingConfig2.HeaderText = GlobalHelper.ChangeMessage("灯光设置", "Lighting settings");
            dgv_LightingConfig2.DataPropertyName = "LightingConfig";
            dgv_LightingConfig2.DisplayMember = "LightingConfigDesc";
            dgv_LightingConfig2.ValueMember = "LightingConfig";
            System.Data.DataTable dataTableLightingConfig = new System.Data.DataTable();
            dataTableLightingConfig.Columns.Add("LightingConfig", typeof(string));
            dataTableLightingConfig.Columns.Add("LightingConfigDesc", typeof(string));
            dataTableLightingConfig.Rows.Add("automatic", GlobalHelper.ChangeMessage("自动", "Automatic"));
            dataTableLightingConfig.Rows.Add("open", GlobalHelper.ChangeMessage("常亮", "Open"));
            dataTableLightingConfig.Rows.Add("close", GlobalHelper.ChangeMessage("关闭", "Close"));
            //绑定数据   
            dgv_LightingConfig2.DataSource = dataTableLightingConfig;
            dgv_LightingConfig2.Visible = false;
            dgv_LightingConfig2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dgvDevice.Columns.Add(dgv_LightingConfig2);

            // AttendanceTime must hold an integer, because tsmiAlterConfigure_Click converts it
            // with Convert.ToInt32.
            DataGridViewTextBoxColumn dgv_AttendanceTime = new DataGridViewTextBoxColumn();
            dgv_AttendanceTime.Name = "dgv_AttendanceTime";
            dgv_AttendanceTime.HeaderText = GlobalHelper.ChangeMessage("上传考勤等待最长时间", "Max time to uploading attendance");
            dgv_AttendanceTime.DataPropertyName = "AttendanceTime";
            dgvDevice.Columns.Add(dgv_AttendanceTime);

            DataGridViewTextBoxColumn dgv_EncryptKey = new DataGridViewTextBoxColumn();
            dgv_EncryptKey.Name = "dgv_EncryptKey";
            dgv_EncryptKey.HeaderText = GlobalHelper.ChangeMessage("通讯密钥", "Encryption key");
            dgv_EncryptKey.DataPropertyName = "EncryptKey";
            dgv_EncryptKey.Visible = false; //当前版本默认不显示
            dgvDevice.Columns.Add(dgv_EncryptKey);

            DataGridViewTextBoxColumn dgv_UnuploadedRecords = new DataGridViewTextBoxColumn();
            dgv_UnuploadedRecords.Name = "dgv_UnuploadedRecords";
            dgv_UnuploadedRecords.HeaderText = GlobalHelper.ChangeMessage("未上传考勤记录数量", "Number of not upload attendance records");
            dgv_UnuploadedRecords.DataPropertyName = "UnuploadedRecords";
            dgvDevice.Columns.Add(dgv_UnuploadedRecords);

            // Hidden, but it is read back through Convert.ToInt16 when a row is edited, so the
            // cell must hold a small integer.
            DataGridViewTextBoxColumn dgv_AutoUpdateTime = new DataGridViewTextBoxColumn();
            dgv_AutoUpdateTime.Name = "dgv_AutoUpdateTime";
            dgv_AutoUpdateTime.HeaderText = GlobalHelper.ChangeMessage("自动更新终端时间", "Encryption key");
            dgv_AutoUpdateTime.DataPropertyName = "AutoUpdateTime";
            dgv_AutoUpdateTime.Visible = false;
            dgvDevice.Columns.Add(dgv_AutoUpdateTime);

            // In offline mode every column is hidden except two. Contains is case-sensitive, and
            // only "dgv_ID" and "dgv_SN" contain those substrings; dgv_IsOnline does not. So
            // exactly the ID and SN columns stay visible.
            if (!GlobalHelper.IsOnLineModel)
            {
                foreach (DataGridViewColumn dgvCol in dgvDevice.Columns)
                    if (!(dgvCol.Name.Contains("dgv_ID") || dgvCol.Name.Contains("dgv_SN")))
                        dgvCol.Visible = false;
            }
          
            // When GrReport is anything other than 1, the time-sync item is taken out of the menu,
            // and tsmiUpdateDevTime_Click cannot be reached from it.
            if (GlobalHelper.GrReport != 1)
            {
                /*离线版屏蔽考勤报表*/
                contextMenuStrip1.Items.Remove(tsmiUpdateDevTime); 
            }
            // The first fill uses whatever the filter box and combo hold at load time.
            SearchDev();
        }       

        /// <summary>
        /// If the worker is running, this clears the flag, restores the toggle button's caption and
        /// aborts the thread before doing one normal search.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (myThread != null && myThread.IsAlive == true)
            {
                autorsearch = false;
                btnAutoSearch.Text = GlobalHelper.ChangeMessage("开启自动查询", "Automatic query \u00A0ON");
                myThread.Abort();
            }
            SearchDev();
        }

        /// <summary>
        /// On the worker thread InvokeRequired is true, so the method re-enters itself on the UI
        /// thread through Invoke and blocks until the binding finishes. On the UI thread it binds
        /// directly. Replacing DataSource rebinds the whole grid, so the current row and selection
        /// are reset.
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
        /// This is the single refresh path. Load, the search button, the add and edit dialogs,
        /// device deletion and the worker loop all call it. It reads the filter controls at the
        /// moment of the call.
        /// </summary>
        private void SearchDev()
        {
            String devSN = txtDevSN.Text;
            String state = cmbState.Text;

            System.Data.DataTable dtTemp =  deviceManager.SelectDevTable(devSN, state);           
            SettableCtl(this.dgvDevice, dtTemp);
        }
       
        /// <summary>
        /// A right-click on a data cell in any column but the first selects that row and makes the
        /// clicked cell current, so the menu handlers' CurrentRow is the clicked row. A click on
        /// column 0 (the ID column) or on the header row (RowIndex -1) closes the menu instead.
        /// </summary>
        private void dgvDevice_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.RowIndex >= 0)
                {
                    // ColumnIndex is the column's position in the Columns collection. dgv_ID was
                    // added first, so right-clicking an ID cell does not open the menu.
                    if (e.ColumnIndex > 0)
                    {
                        this.dgvDevice.ClearSelection();
                        this.dgvDevice.Rows[e.RowIndex].Selected = true;
                        this.dgvDevice.CurrentCell = this.dgvDevice.Rows[e.RowIndex].Cells[e.ColumnIndex];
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
        /// <summary>
        /// Copies the current row's cells into a DeviceInfo and opens the edit dialog, then
        /// refreshes the grid only if the dialog returns OK.
        /// </summary>
        private void tsmiAlterConfigure_Click(object sender, EventArgs e)
        {
            if (dgvDevice.CurrentRow == null)
            {
                return;
            }
            // Returns early when there is no current row, for example when the grid is empty.
            int rowIndex = dgvDevice.CurrentRow.Index;

            DeviceInfo devInfo = new DeviceInfo();
            // Every cell is converted through Value.ToString(). A null Value throws
            // NullReferenceException, and an empty string makes Convert.ToInt32 or ToInt16 throw
            // FormatException.
            devInfo.ID = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_id"].Value.ToString());
            devInfo.DevName = dgvDevice.Rows[rowIndex].Cells["dgv_DevName"].Value.ToString();
            devInfo.SN = dgvDevice.Rows[rowIndex].Cells["dgv_sn"].Value.ToString();
            devInfo.AdministratorPsw = dgvDevice.Rows[rowIndex].Cells["dgv_AdministratorPsw"].Value.ToString();
            devInfo.TransInterval = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_TransInterval"].Value.ToString());
            devInfo.UploadAttPic = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_UploadAttPic"].Value.ToString());
            devInfo.VerifyType = dgvDevice.Rows[rowIndex].Cells["dgv_VerifyType"].Value.ToString();
            devInfo.OfflineAction = dgvDevice.Rows[rowIndex].Cells["dgv_OfflineAction"].Value.ToString();
            devInfo.VoiceConfig = dgvDevice.Rows[rowIndex].Cells["dgv_VoiceConfig"].Value.ToString();
            devInfo.LightingConfig = dgvDevice.Rows[rowIndex].Cells["dgv_LightingConfig"].Value.ToString();
            devInfo.AttendanceTime = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_AttendanceTime"].Value.ToString());
            devInfo.EncryptKey = dgvDevice.Rows[rowIndex].Cells["dgv_EncryptKey"].Value.ToString();
            devInfo.State = dgvDevice.Rows[rowIndex].Cells["dgv_State"].Value.ToString();
            devInfo.AutoUpdateTime = Convert.ToInt16(dgvDevice.Rows[rowIndex].Cells["dgv_AutoUpdateTime"].Value.ToString());

            // The placeholder Form is replaced in both branches. Online mode opens AlterConfig;
            // otherwise AlterConfigSingleversion opens. Either way FormModel is "alter" and
            // devinfo carries the row.
            Form alertFrom = new Form();
            if (GlobalHelper.IsOnLineModel)
            {
                alertFrom = new AlterConfig { FormModel = "alter", devinfo = devInfo };
            }
            else
            {
                alertFrom = new AlterConfigSingleversion { FormModel = "alter", devinfo = devInfo };
            }
            if (alertFrom.ShowDialog() == DialogResult.OK)
            {
                SearchDev();
            }           
        }

        /// <summary>
        /// Same pair of dialogs as editing, but FormModel is "add" and no DeviceInfo is passed. The
        /// grid refreshes on OK.
        /// </summary>
        private void btnAddDev_Click(object sender, EventArgs e)
        {
            Form alertFrom = new Form();
            if (GlobalHelper.IsOnLineModel)
            {
                alertFrom = new AlterConfig { FormModel = "add" };
            }
            else
            {
                alertFrom = new AlterConfigSingleversion { FormModel = "add" };
            }
            if (alertFrom.ShowDialog() == DialogResult.OK)
            {
                SearchDev();
            }
        }

        /// <summary>
        /// After confirmation, this removes the device's pending face-type commands, queues a
        /// CLEAR_USER_FACE command in online mode, and deletes the local face photos and
        /// configure.txt for the device's SN.
        /// </summary>
        private void tsmiDelAllFace_Click(object sender, EventArgs e)
        {
            if (dgvDevice.CurrentRow == null)
            {
                return;
            }
            int rowIndex = dgvDevice.CurrentRow.Index;

            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定清空人脸", "Are you sure you want to empty the face data"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                int devID = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_ID"].Value.ToString());
                string devSN = dgvDevice.Rows[rowIndex].Cells["dgv_SN"].Value.ToString();
                string msg = "";

                CommandListManager commandListManager = new CommandListManager();
                CommandListManager commandListManager2 = new CommandListManager();
                // This runs before the new command is queued, so what it deletes cannot include
                // the CLEAR_USER_FACE command added below.
                commandListManager2.DeleteCommandByDevIDofFaceType(devID, out msg);

                if (GlobalHelper.IsOnLineModel)
                {
                    CommandListInfo commandListInfo = new CommandListInfo();
                    // The same comID fills both the ComID field and the JSON body, so the stored
                    // row and the message sent to the device carry one ID.
                    long comID = commandListManager.GetMaxComID();
                    commandListInfo.ComID = comID;
                    commandListInfo.DevID = devID;
                    // The type and state codes come from GlobalHelper's lookup dictionaries. A
                    // missing key throws KeyNotFoundException.
                    commandListInfo.ComType = GlobalHelper.dicComType["删除"].ToString();
                    commandListInfo.State = GlobalHelper.dicComState["等待"].ToString();
                    commandListInfo.CommandContent = JsonConvert.SerializeObject(new { command = "CLEAR_USER_FACE", comID = comID });
                    commandListManager.AddCommand(commandListInfo, out msg);
                }
                

                //删除文件夹中文件
                String addDirectoryPath = Application.StartupPath + "\\update_face\\" + devSN;
                // If the folder is missing, nothing is deleted. Otherwise only *.jpg files and
                // configure.txt are removed, and the folder and any other files stay. File.Delete
                // does not throw when configure.txt is already absent.
                if (Directory.Exists(addDirectoryPath))
                {
                    try
                    {
                        string[] files = Directory.GetFiles(addDirectoryPath, "*.jpg");
                        foreach (string filePath in files)
                        {
                            File.Delete(filePath);
                        }
                        File.Delete(addDirectoryPath + "\\configure.txt");
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                MessageBox.Show(GlobalHelper.ChangeMessage("操作完成。", "Operation Completed."));
            }
        }
      
        /// <summary>
        /// Re-sends every user's face to one device, with no confirmation prompt. For each user it
        /// resets the send state to "0", queues an UPDATE_FACE command when online and a photo
        /// exists, and copies the photo and a configure.txt line into update_face\&lt;SN&gt;. A
        /// progress window tracks the count.
        /// </summary>
        private void tsmiReDoAll_Click(object sender, EventArgs e)
        {
            if (dgvDevice.CurrentRow == null)
            {
                return;
            }
            int rowIndex = dgvDevice.CurrentRow.Index;
            // Source photos are looked up as facedata\<UserID>.jpg. For user 42 that is
            // StartupPath\facedata\42.jpg.
            String strDir = Application.StartupPath + "\\facedata";

            int devID = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_ID"].Value.ToString());
            string devSN = dgvDevice.Rows[rowIndex].Cells["dgv_SN"].Value.ToString();

            UserManager userManager = new UserManager();
            System.Data.DataTable dtUserList = userManager.SelectUserTable("", 0, 0);
            LoadingHelper myLoad = new LoadingHelper();
            // The progress maximum is a static field, so it is set before the window is shown.
            LoadingHelper.loadBarmaxnum = dtUserList.Rows.Count;
            myLoad.ShowLoadingScreen();
            myLoad.UpdateLoadingScreen(0);
            int userCount = 0;
            foreach (DataRow dr in dtUserList.Rows)
            {
                string msg = "";
                // int.Parse throws if a UserID cell is not numeric, which aborts the whole loop.
                int userID = int.Parse(dr["UserID"].ToString());
                string userName = dr["UserName"].ToString();
                string identityID = dr["IdentityID"].ToString();
                string groupName = dr["GroupName"].ToString();
                int sex = -1;
                // When Sex does not parse, it is set back to -1 (unknown).
                if (!int.TryParse(dr["Sex"].ToString(), out sex)) sex = -1;

                #region 设置发送状态为未发送
                //设置发送状态为未发送
                SendState4FaceInfo sendstate4FaceInfo = new SendState4FaceInfo();
                sendstate4FaceInfo.DevID = devID;
                sendstate4FaceInfo.UserID = userID;
                sendstate4FaceInfo.IsSend = "0";
                // Acts as an upsert. If a send-state row already exists for this device and user,
                // it is updated; otherwise one is added.
                if (userManager.SelectPicSendState(devID, "", userID, "").Rows.Count > 0)
                {
                    userManager.UpdateSendState(sendstate4FaceInfo, out msg);
                }
                else
                {
                    userManager.AddSendState(sendstate4FaceInfo, out msg);
                }
                #endregion

                CommandListManager commandListManager = new CommandListManager();
                // A user without a photo file gets no command, although their send state was still
                // reset above.
                if (GlobalHelper.IsOnLineModel && File.Exists(strDir + "\\" + userID + ".jpg"))
                {
                    CommandListInfo commandListInfo = new CommandListInfo();
                    long comID = commandListManager.GetMaxComID();
                    commandListInfo.ComID = comID;
                    commandListInfo.DevID = devID;
                    commandListInfo.UserID = userID;
                    commandListInfo.ComType = GlobalHelper.dicComType["下发"].ToString();
                    commandListInfo.State = GlobalHelper.dicComState["等待"].ToString();
                    commandListInfo.PhotoPath = strDir + "\\" + userID + ".jpg";
                    FileInfo fileInfo = new FileInfo(commandListInfo.PhotoPath);
                    // fileSize is the photo's length in bytes, read just before the command is
                    // built.
                    long fileSize = fileInfo.Length;
                    commandListInfo.CommandContent = JsonConvert.SerializeObject(new
                    {
                        command = "UPDATE_FACE",
                        comID = comID,
                        userID = userID,
                        identityID = identityID,
                        sex = sex,
                        company = GlobalHelper.CompanyName,
                        groupName = groupName,
                        name = userName,
                        fileSize = fileSize,
                        fileMD5 = ""
                    });
                    commandListManager.AddCommand(commandListInfo, out msg);
                }
                

                //拷贝文件到考勤机文件目录下并生成configure文件
                String addDirectoryPath = Application.StartupPath + "\\update_face";
                string addFilePath = strDir + "\\" + userID + ".jpg";
                String updateDirectoryPath = addDirectoryPath + "\\" + devSN + "\\";

                // The device folder is only filled for users whose photo exists, as the command
                // above is only queued for them.
                if (File.Exists(addFilePath))
                {
                    if (!Directory.Exists(updateDirectoryPath))
                    {
                        Directory.CreateDirectory(updateDirectoryPath);
                    }
                    FileStream fs = null;
                    // Creates an empty configure.txt if it is missing, so the following delete_txt
                    // call and OpenWrite both have a file. The FileStream is closed at once so it
                    // does not hold the file.
                    if (!File.Exists(updateDirectoryPath + "configure.txt"))
                    {
                        FileStream fs2 = File.Create(updateDirectoryPath + "configure.txt");
                        fs2.Close();
                    }

                    // overwrite is true, so running this again replaces earlier copies instead of
                    // throwing.
                    File.Copy(addFilePath, updateDirectoryPath + userID + ".jpg", true);
                    Encoding encoding = System.Text.Encoding.UTF8;
                    //先删除已有的人员信息
                    GlobalHelper.delete_txt(updateDirectoryPath + "configure.txt", userID + "^", encoding);
                    //写入目录里的文件
                    String strTxt = userID + "^" + userName + "^" + identityID + "^" + sex + "^" + groupName;
                    // Each line has the form userID^name^identityID^sex^groupName, for example
                    // "42^name^id^1^group". delete_txt above is called with the prefix "42^",
                    // which is how that user's line begins.
                    byte[] byfile = encoding.GetBytes(strTxt + Environment.NewLine);
                    try
                    {
                        // File.OpenWrite does not truncate an existing file. Setting Position to
                        // Length makes this write an append.
                        fs = File.OpenWrite(updateDirectoryPath + "configure.txt");
                        fs.Position = fs.Length;
                        fs.Write(byfile, 0, byfile.Length);
                    }
                    catch (Exception ex)
                    {
                        // A write failure stops the whole run. Users handled earlier keep their
                        // queued commands and copied files; later users are not touched.
                        MessageBox.Show(string.Format(GlobalHelper.ChangeMessage("写入configure文件失败{0}", "Failed to write configure file{0}"), ex.ToString()));
                        myLoad.CloseForm();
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

                //用户大于9999后，剩下的用户将下载失败，需要终止循环
                if (userCount >= 9999)
                {
                    // The check runs after the current user is fully handled, and userCount counts
                    // the users finished before it. The 10,000th row (userCount 9999) is therefore
                    // processed, and then the loop stops, before any 10,001st row.
                    myLoad.CloseForm();
                    MessageBox.Show(GlobalHelper.ChangeMessage("设备最多可下载人脸10,000个，下发终止。", "The device can download up to 10000 faces, and the distribution is terminated"));
                    return;
                }              
                // The counter rises only for users that passed the limit check, and it drives the
                // progress bar.
                userCount++;
                myLoad.UpdateLoadingScreen(userCount);
            }
            myLoad.CloseForm();
            MessageBox.Show(GlobalHelper.ChangeMessage("操作完成，等待设备下载所有人脸信息。", "Operation Completed,wait for the device to download all face information."));
        }

        /// <summary>
        /// After confirmation, this deletes the device row, its send states, its commands and its
        /// records, then its whole update_face folder. It then refreshes the grid and
        /// GlobalHelper's device list.
        /// </summary>
        private void tsmiDelDevice_Click(object sender, EventArgs e)
        {
            if (dgvDevice.CurrentRow == null)
            {
                return;
            }
            int rowIndex = dgvDevice.CurrentRow.Index;

            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定删除该设备信息", "Are you sure you want to delete the device information"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                string msg = "";
                int devID = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_ID"].Value.ToString());
                String devSN = dgvDevice.Rows[rowIndex].Cells["dgv_SN"].Value.ToString();
                // ID, SN and path are read before any deletion, because SearchDev later rebinds
                // the grid and the row disappears.
                String addDirectoryPath = Application.StartupPath + "\\update_face\\" + devSN;

                deviceManager.DeleteDevice(devID, out msg);

                UserManager userManager = new UserManager();
                userManager.DeleteSendState(devID, 0, out msg);

                CommandListManager commandListManager = new CommandListManager();
                commandListManager.DeleteCommandByDevID(devID, out msg);

                RecordManager recordManager = new RecordManager();
                recordManager.DeleteRecordByDevID(devID, out msg);

                //删除文件夹
                if (Directory.Exists(addDirectoryPath))
                {
                    // The recursive flag removes the folder together with all its files, not just
                    // the jpg files and configure.txt.
                    Directory.Delete(addDirectoryPath, true);
                }

                MessageBox.Show(GlobalHelper.ChangeMessage("数据删除成功", "Data Deleted Successfully"));
                // The refresh happens after the database deletes, so the removed device is no
                // longer listed.
                SearchDev();

                // 清空本地连接考勤机的IP缓存
                GlobalHelper.UpdateGolbalDevlist();
            }
        }

        /// <summary>
        /// Follows the same steps as tsmiDelAllFace_Click: remove pending face-type commands, queue
        /// a command in online mode, delete the SN folder's jpg files and configure.txt. The only
        /// difference is that the queued command is CLEAR_DATA.
        /// </summary>
        private void tsmiClearData_Click(object sender, EventArgs e)
        {
            if (dgvDevice.CurrentRow == null)
            {
                return;
            }
            int rowIndex = dgvDevice.CurrentRow.Index;

            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定清空所有数据", "Are you sure you want to empty the data"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                int devID = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_ID"].Value.ToString());
                string devSN = dgvDevice.Rows[rowIndex].Cells["dgv_SN"].Value.ToString();
                string msg = "";

                CommandListManager commandListManager = new CommandListManager();
                CommandListManager commandListManager2 = new CommandListManager();
                // This runs before the CLEAR_DATA command is queued, so it cannot remove that
                // command.
                commandListManager2.DeleteCommandByDevIDofFaceType(devID, out msg);

                if(GlobalHelper.IsOnLineModel)
                {
                    CommandListInfo commandListInfo = new CommandListInfo();
                    long comID = commandListManager.GetMaxComID();
                    commandListInfo.ComID = comID;
                    commandListInfo.DevID = devID;
                    commandListInfo.ComType = GlobalHelper.dicComType["删除"].ToString();
                    commandListInfo.State = GlobalHelper.dicComState["等待"].ToString();
                    commandListInfo.CommandContent = JsonConvert.SerializeObject(new { command = "CLEAR_DATA", comID = comID });
                    commandListManager.AddCommand(commandListInfo, out msg);
                }              

                //删除文件夹中文件
                String addDirectoryPath = Application.StartupPath + "\\update_face\\" + devSN;
                if (Directory.Exists(addDirectoryPath))
                {
                    try
                    {
                        string[] files = Directory.GetFiles(addDirectoryPath, "*.jpg");
                        foreach (string filePath in files)
                        {
                            File.Delete(filePath);
                        }
                        File.Delete(addDirectoryPath + "\\configure.txt");
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                MessageBox.Show(GlobalHelper.ChangeMessage("操作完成。", "Operation Completed."));
            }
        }

        /// <summary>
        /// Each start creates a new thread. IsBackground is true, so the thread does not keep the
        /// process alive after the last foreground thread ends.
        /// </summary>
        private void btnAutoSearch_Click(object sender, EventArgs e)
        {
            Button btn = this.btnAutoSearch;
            if (this.autorsearch == false)
            {
                this.autorsearch = true;
                myThread = new Thread(startFillDv);
                myThread.IsBackground = true;
                myThread.Start();

                btn.Text = GlobalHelper.ChangeMessage("关闭自动查询", "Turn off automatic query");
                btn.ForeColor = Color.Red;
            }
            else
            {
                autorsearch = false;
                // myThread is assigned whenever autorsearch becomes true, so this branch always
                // sees a thread.
                if (myThread.IsAlive)
                {
                    myThread.Abort();
                }
                btn.Text = GlobalHelper.ChangeMessage("开启自动查询", "Turn on automatic query");
                btn.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Loops until aborted, calling SearchDev and then sleeping 2000 ms. Each grid update
        /// reaches the UI thread through SettableCtl's Invoke.
        /// </summary>
        private void startFillDv() //自动查询
        {
            while (true)
            {
                // A new object is created on every pass, so this lock never blocks against another
                // caller.
                object obj = new object();
                lock (obj)
                {
                    SearchDev();
                }
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Performs the same abort check as FormDeviceManagement_FormClosing.
        /// </summary>
        private void FormShowRecord_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (myThread != null && myThread.IsAlive == true)
                myThread.Abort();
        }

        /// <summary>
        /// Aborts a running worker so the two-second polling loop ends when the form closes.
        /// </summary>
        private void FormDeviceManagement_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (myThread != null && myThread.IsAlive == true)
                myThread.Abort();
        }

        //下发设备当前时间
        private void tsmiUpdateDevTime_Click(object sender, EventArgs e)
        {
            // Returns early when no row is current.
            if (dgvDevice.CurrentRow == null)
            {
                return;
            }
            int rowIndex = dgvDevice.CurrentRow.Index;
            // ID and SN are read from the current row; only devID goes into the command.
            int devID = Convert.ToInt32(dgvDevice.Rows[rowIndex].Cells["dgv_ID"].Value.ToString());
            string devSN = dgvDevice.Rows[rowIndex].Cells["dgv_SN"].Value.ToString();
            string msg = "";

            CommandListManager commandListManager = new CommandListManager();
            // Only online mode queues the SYNC_SERVER_TIME command. In offline mode the handler
            // just shows the completion message.
            if (GlobalHelper.IsOnLineModel)
            {
                CommandListInfo commandListInfo = new CommandListInfo();
                long comID = commandListManager.GetMaxComID();
                commandListInfo.ComID = comID;
                commandListInfo.DevID = devID;
                commandListInfo.ComType = GlobalHelper.dicComType["修改参数"].ToString();
                commandListInfo.State = GlobalHelper.dicComState["等待"].ToString();
                // The JSON body holds only the command name and the same comID stored in the row.
                commandListInfo.CommandContent = JsonConvert.SerializeObject(new { command = "SYNC_SERVER_TIME", comID = comID });
                commandListManager.AddCommand(commandListInfo, out msg);
            }
           
            MessageBox.Show(GlobalHelper.ChangeMessage("操作完成。", "Operation Completed."));
        }
    }
}
