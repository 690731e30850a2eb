/*
 * Fills a checkbox tree with one top-level node per device in GlobalHelper.DeviceList that has an
 * SN, and closes with OK or Cancel. treeView1 is public so that the caller can read the ticked
 * nodes once the dialog has closed.
 */
namespace FaceServerManager
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Lets the user tick the devices a batch resend goes to. Each node's key is the device SN.
    /// </summary>
    public class FormDevicesChoose : Form
    {
        public TreeViewEnhanced treeView1;
        private Panel panel1;
        private Button btnOK;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public FormDevicesChoose()
        {
            this.InitializeComponent();
        }

        private void FormDevicesChoose_Load(object sender, EventArgs e)
        {
            foreach (DeviceInfo di in GlobalHelper.DeviceList)
            {
                // Devices without an SN never get a resend, so they get no node.
                if (di.SN == "")
                {
                    continue;
                }
                // Example: DevName "Gate" with SN "A1" shows "Gate / A1", while an empty or null
                // DevName shows just "A1".
                string text = string.IsNullOrEmpty(di.DevName) ? di.SN : di.DevName + " / " + di.SN;
                // Nodes.Add(key, text) stores the SN as the node's Name, so two devices sharing an
                // SN give two nodes with the same key.
                treeView1.Nodes.Add(di.SN, text);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.treeView1 = new TreeViewEnhanced();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Name = "treeView1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 50);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(40, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 30);
            this.btnOK.Text = GlobalHelper.ChangeMessage("确定", "OK");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(160, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormDevicesChoose
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 400);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDevicesChoose";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("选择设备", "Choose devices");
            this.Load += new System.EventHandler(this.FormDevicesChoose_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
