/*
 * Shows a modal dialog that fills its controls from a DeviceInfo, lets the user edit every
 * terminal setting and saves the result through DeviceManager. On load, add mode first writes
 * defaults into devinfo; then every control is filled from devinfo, and the choice lists are built
 * by BindCombo. On Save the SN is checked for emptiness and duplicates, the controls are copied
 * back into the same devinfo, and the record is added or updated. The device's folder is then made
 * and the global device list is reloaded before the dialog closes with OK. The caller sets
 * FormModel and, for an edit, devinfo before showing the form.
 */
namespace FaceServerManager
{
    using System;
    using System.Data;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Adds or edits a device in online mode: every setting registerDevice hands to the terminal.
    /// </summary>
    public class AlterConfig : Form
    {
        private Label lblSN;
        private TextBox txtSN;
        private Label lblDevName;
        private TextBox txtDevName;
        private Label lblAdministratorPsw;
        private TextBox txtAdministratorPsw;
        private Label lblTransInterval;
        private NumericUpDown nudTransInterval;
        private Label lblUploadAttPic;
        private ComboBox cmbUploadAttPic;
        private Label lblVerifyType;
        private ComboBox cmbVerifyType;
        private Label lblOfflineAction;
        private ComboBox cmbOfflineAction;
        private Label lblVoiceConfig;
        private ComboBox cmbVoiceConfig;
        private Label lblLightingConfig;
        private ComboBox cmbLightingConfig;
        private Label lblAttendanceTime;
        private NumericUpDown nudAttendanceTime;
        private Label lblEncryptKey;
        private TextBox txtEncryptKey;
        private CheckBox chkAutoUpdateTime;
        private Button btnSave;
        private Button btnCancel;

        /// <summary>
        /// Compared with "add" without regard to letter case; any other value, such as "alter",
        /// makes Load and Save treat devinfo as an existing record.
        /// </summary>
        public string FormModel = "add"; //add/alter
        /// <summary>
        /// On edit the caller fills this before the form loads. Save writes the edited values, and
        /// on add the new ID, into this same object, so the caller can read them after an OK
        /// result.
        /// </summary>
        public DeviceInfo devinfo = new DeviceInfo();
        private DeviceManager deviceManager = new DeviceManager();

        private System.ComponentModel.IContainer components = null;

        public AlterConfig()
        {
            this.InitializeComponent();
        }

        private void AlterConfig_Load(object sender, EventArgs e)
        {
            if (FormModel.ToLower() == "add")
            {
                // Defaults for a new device; the key signs the terminal's requests and is handed
                // to it by registerDevice.
                devinfo.TransInterval = 5;
                devinfo.UploadAttPic = 1;
                devinfo.VerifyType = "local";
                devinfo.OfflineAction = "1";
                devinfo.VoiceConfig = "approach";
                devinfo.LightingConfig = "automatic";
                devinfo.AttendanceTime = 5;
                devinfo.AutoUpdateTime = 1;
                devinfo.AdministratorPsw = "";
                // A GUID in "N" format is 32 hex digits without dashes; the first 16 become the
                // key.
                devinfo.EncryptKey = Guid.NewGuid().ToString("N").Substring(0, 16);
            }

            txtSN.Text = devinfo.SN ?? "";
            txtDevName.Text = devinfo.DevName ?? "";
            txtAdministratorPsw.Text = devinfo.AdministratorPsw ?? "";
            txtEncryptKey.Text = devinfo.EncryptKey ?? "";
            // Assigning a NumericUpDown a Value outside Minimum..Maximum throws, so the stored
            // value is clamped first: a TransInterval of 0 shows as 1, and 40000 shows as 32767.
            nudTransInterval.Value = Math.Max(nudTransInterval.Minimum, Math.Min(nudTransInterval.Maximum, devinfo.TransInterval));
            nudAttendanceTime.Value = Math.Max(nudAttendanceTime.Minimum, Math.Min(nudAttendanceTime.Maximum, devinfo.AttendanceTime));
            // Any nonzero stored value shows as checked; Save writes back only 0 or 1.
            chkAutoUpdateTime.Checked = devinfo.AutoUpdateTime != 0;

            // UploadAttPic is an int, so its text form is what gets matched against the "0" and
            // "1" values.
            BindCombo(cmbUploadAttPic, devinfo.UploadAttPic.ToString(),
                "0", GlobalHelper.ChangeMessage("不上传", "No"),
                "1", GlobalHelper.ChangeMessage("上传", "Yes"));
            BindCombo(cmbVerifyType, devinfo.VerifyType,
                "local", GlobalHelper.ChangeMessage("终端本地验证", "Local verification"),
                "server", GlobalHelper.ChangeMessage("服务器验证", "Server verification"));
            BindCombo(cmbOfflineAction, devinfo.OfflineAction,
                "1", GlobalHelper.ChangeMessage("切换本地验证", "Switch to local verification"),
                "0", GlobalHelper.ChangeMessage("不切换", "Do not switch"));
            BindCombo(cmbVoiceConfig, devinfo.VoiceConfig,
                "close", GlobalHelper.ChangeMessage("关闭语音", "Close"),
                "approach", GlobalHelper.ChangeMessage("欢迎光临", "Approach"),
                "appearance", GlobalHelper.ChangeMessage("一路顺风", "Appearance"));
            BindCombo(cmbLightingConfig, devinfo.LightingConfig,
                "automatic", GlobalHelper.ChangeMessage("自动", "Automatic"),
                "open", GlobalHelper.ChangeMessage("常亮", "Open"),
                "close", GlobalHelper.ChangeMessage("关闭", "Close"));
        }

        /// <summary>
        /// Binds value/text pairs and selects the current value; a stored value not in the list
        /// is added as it is, so an edit keeps it.
        /// </summary>
        private void BindCombo(ComboBox cmb, string current, params string[] pairs)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("value", typeof(string));
            dt.Columns.Add("key", typeof(string));
            // Arguments are read as value, text pairs; an odd trailing element has no partner and
            // is skipped.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                dt.Rows.Add(pairs[i], pairs[i + 1]);
            }
            // Single quotes are doubled because the value is spliced into a DataTable filter
            // expression. For example, a stored VoiceConfig of "beep" finds no row, so it is added
            // with "beep" as both the value and the shown text.
            if (!string.IsNullOrEmpty(current) && dt.Select("value = '" + current.Replace("'", "''") + "'").Length == 0)
            {
                dt.Rows.Add(current, current);
            }
            cmb.DisplayMember = "key";
            cmb.ValueMember = "value";
            cmb.DataSource = dt;
            // With an empty current value no selection is made here, so the combo keeps whatever
            // the binding selected.
            if (!string.IsNullOrEmpty(current))
            {
                cmb.SelectedValue = current;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The SN is trimmed before every check and is stored, and used as the folder name, in
            // this trimmed form.
            string sn = txtSN.Text.Trim();
            if (sn == "")
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("设备编号为空", "Device SN is empty"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            bool isAdd = FormModel.ToLower() == "add";
            // On add the ID is 0, so any device with this SN counts.
            if (deviceManager.IsEquals(sn, isAdd ? 0 : devinfo.ID))
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("设备编号已存在", "Device SN already exists"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            devinfo.SN = sn;
            devinfo.DevName = txtDevName.Text.Trim();
            devinfo.State = devinfo.State ?? "";
            // Unlike the other text fields, the password is taken as typed, without trimming.
            devinfo.AdministratorPsw = txtAdministratorPsw.Text;
            devinfo.EncryptKey = txtEncryptKey.Text.Trim();
            devinfo.TransInterval = (int)nudTransInterval.Value;
            devinfo.AttendanceTime = (int)nudAttendanceTime.Value;
            // The lists hold only strings, so the chosen value is parsed back into the int field.
            devinfo.UploadAttPic = int.Parse(cmbUploadAttPic.SelectedValue.ToString());
            devinfo.VerifyType = cmbVerifyType.SelectedValue.ToString();
            devinfo.OfflineAction = cmbOfflineAction.SelectedValue.ToString();
            devinfo.VoiceConfig = cmbVoiceConfig.SelectedValue.ToString();
            devinfo.LightingConfig = cmbLightingConfig.SelectedValue.ToString();
            devinfo.AutoUpdateTime = chkAutoUpdateTime.Checked ? 1 : 0;

            string errMsg = "";
            if (isAdd)
            {
                int newID = deviceManager.AddDevice(devinfo, out errMsg);
                // AddDevice reports failure by returning 0 along with a message; the dialog stays
                // open so the user can correct the input and retry.
                if (newID == 0)
                {
                    MessageBox.Show(errMsg);
                    return;
                }
                devinfo.ID = newID;
            }
            else
            {
                // A false result leaves devinfo changed in memory but keeps the dialog open with
                // the message shown.
                if (!deviceManager.UpdateDeviceConfig(devinfo, out errMsg))
                {
                    MessageBox.Show(errMsg);
                    return;
                }
            }

            // The device's staging folder update_face\<SN>\
            string path = Application.StartupPath + "\\update_face\\" + sn;
            // The folder is made only after the record is saved, so a failed save leaves no folder
            // behind; an existing folder is reused.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The shared device list is reloaded before closing so that it includes the new or
            // changed device; setting DialogResult then closes the modal dialog.
            GlobalHelper.UpdateGolbalDevlist();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Also reached through Escape, since this button is the form's CancelButton.
            this.DialogResult = DialogResult.Cancel;
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places one label and its input per row.
        /// </summary>
        private void AddRow(Label label, Control input, string text, int row)
        {
            // Rows are 32 pixels apart starting from y = 18, so row 3 sits at y = 114. Labels are
            // right-aligned in a 200-pixel column, and every input starts at x = 220.
            label.AutoSize = false;
            label.Location = new System.Drawing.Point(12, 18 + row * 32);
            label.Size = new System.Drawing.Size(200, 20);
            label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label.Text = text;
            input.Location = new System.Drawing.Point(220, 18 + row * 32);
            input.Size = new System.Drawing.Size(230, 21);
            this.Controls.Add(label);
            this.Controls.Add(input);
        }

        /// <summary>
        /// Builds eleven labelled rows through AddRow, then puts the checkbox on row 11 (y = 370)
        /// and both buttons 8 pixels below row 12 (y = 410). The client height of 454 adds the
        /// 28-pixel buttons and a 16-pixel margin. The polling interval is limited to 1..32767 and
        /// the attendance wait to 0..32767, the ranges Load clamps to.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSN = new System.Windows.Forms.Label();
            this.txtSN = new System.Windows.Forms.TextBox();
            this.lblDevName = new System.Windows.Forms.Label();
            this.txtDevName = new System.Windows.Forms.TextBox();
            this.lblAdministratorPsw = new System.Windows.Forms.Label();
            this.txtAdministratorPsw = new System.Windows.Forms.TextBox();
            this.lblTransInterval = new System.Windows.Forms.Label();
            this.nudTransInterval = new System.Windows.Forms.NumericUpDown();
            this.lblUploadAttPic = new System.Windows.Forms.Label();
            this.cmbUploadAttPic = new System.Windows.Forms.ComboBox();
            this.lblVerifyType = new System.Windows.Forms.Label();
            this.cmbVerifyType = new System.Windows.Forms.ComboBox();
            this.lblOfflineAction = new System.Windows.Forms.Label();
            this.cmbOfflineAction = new System.Windows.Forms.ComboBox();
            this.lblVoiceConfig = new System.Windows.Forms.Label();
            this.cmbVoiceConfig = new System.Windows.Forms.ComboBox();
            this.lblLightingConfig = new System.Windows.Forms.Label();
            this.cmbLightingConfig = new System.Windows.Forms.ComboBox();
            this.lblAttendanceTime = new System.Windows.Forms.Label();
            this.nudAttendanceTime = new System.Windows.Forms.NumericUpDown();
            this.lblEncryptKey = new System.Windows.Forms.Label();
            this.txtEncryptKey = new System.Windows.Forms.TextBox();
            this.chkAutoUpdateTime = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAttendanceTime)).BeginInit();
            this.SuspendLayout();

            this.txtSN.Name = "txtSN";
            this.txtDevName.Name = "txtDevName";
            this.txtAdministratorPsw.Name = "txtAdministratorPsw";
            this.nudTransInterval.Name = "nudTransInterval";
            this.nudTransInterval.Minimum = 1;
            this.nudTransInterval.Maximum = 32767; // registerDevice reads it with Convert.ToInt16
            this.cmbUploadAttPic.Name = "cmbUploadAttPic";
            this.cmbUploadAttPic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVerifyType.Name = "cmbVerifyType";
            this.cmbVerifyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOfflineAction.Name = "cmbOfflineAction";
            this.cmbOfflineAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVoiceConfig.Name = "cmbVoiceConfig";
            this.cmbVoiceConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLightingConfig.Name = "cmbLightingConfig";
            this.cmbLightingConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nudAttendanceTime.Name = "nudAttendanceTime";
            this.nudAttendanceTime.Minimum = 0;
            this.nudAttendanceTime.Maximum = 32767;
            this.txtEncryptKey.Name = "txtEncryptKey";

            AddRow(this.lblSN, this.txtSN, GlobalHelper.ChangeMessage("设备编号", "Device SN"), 0);
            AddRow(this.lblDevName, this.txtDevName, GlobalHelper.ChangeMessage("设备名称", "Device Name"), 1);
            AddRow(this.lblAdministratorPsw, this.txtAdministratorPsw, GlobalHelper.ChangeMessage("管理员密码", "Admin password"), 2);
            AddRow(this.lblTransInterval, this.nudTransInterval, GlobalHelper.ChangeMessage("轮询间隔时间(秒)", "Polling interval (s)"), 3);
            AddRow(this.lblUploadAttPic, this.cmbUploadAttPic, GlobalHelper.ChangeMessage("是否上传考勤照片", "Upload attendance photo"), 4);
            AddRow(this.lblVerifyType, this.cmbVerifyType, GlobalHelper.ChangeMessage("验证方式", "Verification mode"), 5);
            AddRow(this.lblOfflineAction, this.cmbOfflineAction, GlobalHelper.ChangeMessage("断网切换本地验证", "When disconnected"), 6);
            AddRow(this.lblVoiceConfig, this.cmbVoiceConfig, GlobalHelper.ChangeMessage("语音设置", "Voice settings"), 7);
            AddRow(this.lblLightingConfig, this.cmbLightingConfig, GlobalHelper.ChangeMessage("灯光设置", "Lighting settings"), 8);
            AddRow(this.lblAttendanceTime, this.nudAttendanceTime, GlobalHelper.ChangeMessage("上传考勤等待最长时间", "Max time to upload attendance"), 9);
            AddRow(this.lblEncryptKey, this.txtEncryptKey, GlobalHelper.ChangeMessage("通讯密钥", "Encryption key"), 10);
            // 
            // chkAutoUpdateTime
            // 
            this.chkAutoUpdateTime.AutoSize = true;
            this.chkAutoUpdateTime.Location = new System.Drawing.Point(220, 18 + 11 * 32);
            this.chkAutoUpdateTime.Name = "chkAutoUpdateTime";
            this.chkAutoUpdateTime.Text = GlobalHelper.ChangeMessage("自动更新终端时间", "Update terminal time automatically");
            this.chkAutoUpdateTime.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(260, 18 + 12 * 32 + 8);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 28);
            this.btnSave.Text = GlobalHelper.ChangeMessage("保存", "Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(360, 18 + 12 * 32 + 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 28);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AlterConfig
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(474, 18 + 12 * 32 + 8 + 28 + 16);
            this.Controls.Add(this.chkAutoUpdateTime);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlterConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("设备参数", "Device settings");
            this.Load += new System.EventHandler(this.AlterConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudTransInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAttendanceTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
