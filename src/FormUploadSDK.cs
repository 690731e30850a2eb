/*
 * Lets the user pick one file and queues it as an UPDATE_SDK command for each device in
 * GlobalHelper.DeviceList. The Browse button fills the read-only path box. The Upgrade button
 * checks the file and the device list, reads and base64-encodes the file once, and adds one
 * waiting command per device through CommandListManager. The dialog then returns OK; Cancel or
 * Escape returns Cancel.
 */
namespace FaceServerManager
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Newtonsoft.Json;

    /// <summary>
    /// Queues an upgrade package for every device in GlobalHelper.DeviceList. The package goes in
    /// the command JSON as base64; a terminal fetches it with getCmd.
    /// </summary>
    public class FormUploadSDK : Form
    {
        private Label label1;
        private TextBox txtFilePath;
        private Button btnChooseFile;
        private Button btnUpload;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public FormUploadSDK()
        {
            this.InitializeComponent();
        }

        private void btnChooseFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = GlobalHelper.ChangeMessage("请选择升级包", "Please select the upgrade package");
            // Any file type is accepted; the package content is not inspected.
            openFileDialog.Filter = "All|*.*";
            openFileDialog.Multiselect = false;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtFilePath.Text = openFileDialog.FileName;
            }
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            string filePath = txtFilePath.Text;
            // The box is read-only, so its text only comes from the dialog; File.Exists still
            // stops here if the file was moved or deleted after it was picked.
            if (filePath == "" || !File.Exists(filePath))
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("请先选择升级包", "Please select the upgrade package first"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // With no devices nothing would be queued, so the user is told instead of seeing the
            // completion message.
            if (GlobalHelper.DeviceList.Count == 0)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("没有设备", "No device"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The whole package is held in memory, and its base64 text is about four thirds of its
            // size: a 3,000,000-byte file gives a 4,000,000-character fileData, repeated in every
            // device's command content.
            byte[] fileBytes = File.ReadAllBytes(filePath);
            string fileName = Path.GetFileName(filePath);
            // fileSize is the raw byte count, not the length of the base64 text.
            long fileSize = fileBytes.Length;
            string fileData = Convert.ToBase64String(fileBytes);

            CommandListManager commandListManager = new CommandListManager();
            foreach (DeviceInfo devInfo in GlobalHelper.DeviceList)
            {
                string msg = "";
                CommandListInfo commandListInfo = new CommandListInfo();
                // The ID is taken inside the loop, once per device, because the same value goes
                // both on the row and into the JSON as comID.
                long comID = commandListManager.GetMaxComID();
                commandListInfo.ComID = comID;
                commandListInfo.DevID = devInfo.ID;
                // Type "4" (修改参数) and state "0" (等待) come from GlobalHelper's dictionaries and are
                // stored as strings.
                commandListInfo.ComType = GlobalHelper.dicComType["修改参数"].ToString();
                commandListInfo.State = GlobalHelper.dicComState["等待"].ToString();
                commandListInfo.CommandContent = JsonConvert.SerializeObject(new
                {
                    command = "UPDATE_SDK",
                    comID = comID,
                    fileName = fileName,
                    fileSize = fileSize,
                    fileData = fileData
                });
                commandListManager.AddCommand(commandListInfo, out msg);
            }

            MessageBox.Show(GlobalHelper.ChangeMessage("操作完成，等待设备下载升级包。", "Operation Completed, wait for the devices to download the upgrade package."));
            // Setting DialogResult closes a form shown with ShowDialog and hands this result to
            // the caller.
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtFilePath = new System.Windows.Forms.TextBox();
            this.btnChooseFile = new System.Windows.Forms.Button();
            this.btnUpload = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 24);
            this.label1.Name = "label1";
            this.label1.Text = GlobalHelper.ChangeMessage("升级包", "Package");
            // 
            // txtFilePath
            // 
            this.txtFilePath.Location = new System.Drawing.Point(100, 20);
            this.txtFilePath.Name = "txtFilePath";
            this.txtFilePath.ReadOnly = true;
            this.txtFilePath.Size = new System.Drawing.Size(300, 21);
            // 
            // btnChooseFile
            // 
            this.btnChooseFile.Location = new System.Drawing.Point(410, 17);
            this.btnChooseFile.Name = "btnChooseFile";
            this.btnChooseFile.Size = new System.Drawing.Size(90, 28);
            this.btnChooseFile.Text = GlobalHelper.ChangeMessage("选择文件", "Browse");
            this.btnChooseFile.UseVisualStyleBackColor = true;
            this.btnChooseFile.Click += new System.EventHandler(this.btnChooseFile_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Location = new System.Drawing.Point(310, 64);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(90, 28);
            this.btnUpload.Text = GlobalHelper.ChangeMessage("升级", "Upgrade");
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(410, 64);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 28);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormUploadSDK
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(524, 110);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFilePath);
            this.Controls.Add(this.btnChooseFile);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUploadSDK";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("升级SDK", "Upgrade SDK");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
