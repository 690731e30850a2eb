/*
 * Shows a small modal dialog that edits only a device's SN and name and saves the whole DeviceInfo
 * through DeviceManager. Load writes the defaults into devinfo in add mode and fills the two text
 * boxes. Save checks the SN, copies both fields back, replaces null settings with empty strings,
 * and adds or updates the record. It then makes the device folder and reloads the global device
 * list before closing with OK. The caller sets FormModel and, for an edit, devinfo before showing
 * the form.
 */
namespace FaceServerManager
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Adds or edits a device in offline mode: only SN and name are edited; the other settings
    /// are kept on edit and defaulted on add. The SN names the device's update_face folder.
    /// </summary>
    public class AlterConfigSingleversion : Form
    {
        private Label lblSN;
        private TextBox txtSN;
        private Label lblDevName;
        private TextBox txtDevName;
        private Button btnSave;
        private Button btnCancel;

        /// <summary>
        /// Any value other than "add", in any letter case, means edit.
        /// </summary>
        public string FormModel = "add"; //add/alter
        /// <summary>
        /// On edit, the caller's object is written back as it came in, including the settings this
        /// form doesn't show, apart from the SN, the name and any null strings.
        /// </summary>
        public DeviceInfo devinfo = new DeviceInfo();
        private DeviceManager deviceManager = new DeviceManager();

        private System.ComponentModel.IContainer components = null;

        public AlterConfigSingleversion()
        {
            this.InitializeComponent();
        }

        private void AlterConfigSingleversion_Load(object sender, EventArgs e)
        {
            if (FormModel.ToLower() == "add")
            {
                // The same defaults as the online dialog, so the device also works if the
                // program is switched to online mode.
                devinfo.TransInterval = 5;
                devinfo.UploadAttPic = 1;
                devinfo.VerifyType = "local";
                devinfo.OfflineAction = "1";
                devinfo.VoiceConfig = "approach";
                devinfo.LightingConfig = "automatic";
                devinfo.AttendanceTime = 5;
                devinfo.AutoUpdateTime = 1;
                devinfo.AdministratorPsw = "";
                // Thirty-two hex digits from the GUID, cut to the first 16.
                devinfo.EncryptKey = Guid.NewGuid().ToString("N").Substring(0, 16);
            }
            txtSN.Text = devinfo.SN ?? "";
            txtDevName.Text = devinfo.DevName ?? "";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string sn = txtSN.Text.Trim();
            if (sn == "")
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("设备编号为空", "Device SN is empty"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            bool isAdd = FormModel.ToLower() == "add";
            // On add, 0 is passed as the device's own ID, the same rule as in the online dialog.
            if (deviceManager.IsEquals(sn, isAdd ? 0 : devinfo.ID))
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("设备编号已存在", "Device SN already exists"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            devinfo.SN = sn;
            devinfo.DevName = txtDevName.Text.Trim();
            // No field goes to the database as null.
            devinfo.State = devinfo.State ?? "";
            devinfo.AdministratorPsw = devinfo.AdministratorPsw ?? "";
            devinfo.EncryptKey = devinfo.EncryptKey ?? "";
            devinfo.VerifyType = devinfo.VerifyType ?? "";
            devinfo.OfflineAction = devinfo.OfflineAction ?? "";
            devinfo.VoiceConfig = devinfo.VoiceConfig ?? "";
            devinfo.LightingConfig = devinfo.LightingConfig ?? "";

            string errMsg = "";
            if (isAdd)
            {
                int newID = deviceManager.AddDevice(devinfo, out errMsg);
                // A returned ID of 0 means the add failed; the form stays open with the message
                // shown.
                if (newID == 0)
                {
                    MessageBox.Show(errMsg);
                    return;
                }
                // Storing the new ID lets the caller read it after an OK result.
                devinfo.ID = newID;
            }
            else
            {
                if (!deviceManager.UpdateDeviceConfig(devinfo, out errMsg))
                {
                    MessageBox.Show(errMsg);
                    return;
                }
            }

            // The device's staging folder update_face\<SN>\
            string path = Application.StartupPath + "\\update_face\\" + sn;
            // Created only after a successful save; an existing folder is kept.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Reloads the shared device list, then closes the dialog with OK.
            GlobalHelper.UpdateGolbalDevlist();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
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
        /// Lays out two label and text rows 34 pixels apart, with Save and Cancel below them. Enter
        /// triggers Save and Escape triggers Cancel through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSN = new System.Windows.Forms.Label();
            this.txtSN = new System.Windows.Forms.TextBox();
            this.lblDevName = new System.Windows.Forms.Label();
            this.txtDevName = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSN
            // 
            this.lblSN.Location = new System.Drawing.Point(12, 22);
            this.lblSN.Name = "lblSN";
            this.lblSN.Size = new System.Drawing.Size(110, 20);
            this.lblSN.Text = GlobalHelper.ChangeMessage("设备编号", "Device SN");
            this.lblSN.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtSN
            // 
            this.txtSN.Location = new System.Drawing.Point(130, 22);
            this.txtSN.Name = "txtSN";
            this.txtSN.Size = new System.Drawing.Size(220, 21);
            // 
            // lblDevName
            // 
            this.lblDevName.Location = new System.Drawing.Point(12, 56);
            this.lblDevName.Name = "lblDevName";
            this.lblDevName.Size = new System.Drawing.Size(110, 20);
            this.lblDevName.Text = GlobalHelper.ChangeMessage("设备名称", "Device Name");
            this.lblDevName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDevName
            // 
            this.txtDevName.Location = new System.Drawing.Point(130, 56);
            this.txtDevName.Name = "txtDevName";
            this.txtDevName.Size = new System.Drawing.Size(220, 21);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(160, 98);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 28);
            this.btnSave.Text = GlobalHelper.ChangeMessage("保存", "Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(260, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 28);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AlterConfigSingleversion
            // 
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(374, 142);
            this.Controls.Add(this.lblSN);
            this.Controls.Add(this.txtSN);
            this.Controls.Add(this.lblDevName);
            this.Controls.Add(this.txtDevName);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlterConfigSingleversion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("设备信息", "Device");
            this.Load += new System.EventHandler(this.AlterConfigSingleversion_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
