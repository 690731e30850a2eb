namespace FaceServerManager
{
    partial class FormDeviceManagement
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDeviceManagement));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnAutoSearch = new System.Windows.Forms.Button();
            this.btnAddDev = new System.Windows.Forms.Button();
            this.cmbState = new System.Windows.Forms.ComboBox();
            this.txtDevSN = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.dgvDevice = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAlterConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelAllFace = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReDoAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiClearData = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tsmiUpdateDevTime = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDevice)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnAutoSearch);
            this.splitContainer1.Panel1.Controls.Add(this.btnAddDev);
            this.splitContainer1.Panel1.Controls.Add(this.cmbState);
            this.splitContainer1.Panel1.Controls.Add(this.txtDevSN);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.btnSearch);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvDevice);
            // 
            // btnAutoSearch
            // 
            resources.ApplyResources(this.btnAutoSearch, "btnAutoSearch");
            this.btnAutoSearch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAutoSearch.Name = "btnAutoSearch";
            this.btnAutoSearch.UseVisualStyleBackColor = true;
            this.btnAutoSearch.Click += new System.EventHandler(this.btnAutoSearch_Click);
            // 
            // btnAddDev
            // 
            resources.ApplyResources(this.btnAddDev, "btnAddDev");
            this.btnAddDev.Name = "btnAddDev";
            this.btnAddDev.UseVisualStyleBackColor = true;
            this.btnAddDev.Click += new System.EventHandler(this.btnAddDev_Click);
            // 
            // cmbState
            // 
            this.cmbState.FormattingEnabled = true;
            this.cmbState.Items.AddRange(new object[] {
            resources.GetString("cmbState.Items"),
            resources.GetString("cmbState.Items1"),
            resources.GetString("cmbState.Items2")});
            resources.ApplyResources(this.cmbState, "cmbState");
            this.cmbState.Name = "cmbState";
            this.cmbState.Sorted = true;
            // 
            // txtDevSN
            // 
            resources.ApplyResources(this.txtDevSN, "txtDevSN");
            this.txtDevSN.Name = "txtDevSN";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // dgvDevice
            // 
            this.dgvDevice.AllowUserToAddRows = false;
            this.dgvDevice.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDevice.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.dgvDevice, "dgvDevice");
            this.dgvDevice.Name = "dgvDevice";
            this.dgvDevice.RowTemplate.Height = 23;
            this.dgvDevice.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvDevice_CellMouseUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAlterConfigure,
            this.tsmiDelAllFace,
            this.tsmiReDoAll,
            this.tsmiDelDevice,
            this.tsmiClearData,
            this.tsmiUpdateDevTime});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // tsmiAlterConfigure
            // 
            this.tsmiAlterConfigure.Name = "tsmiAlterConfigure";
            resources.ApplyResources(this.tsmiAlterConfigure, "tsmiAlterConfigure");
            this.tsmiAlterConfigure.Click += new System.EventHandler(this.tsmiAlterConfigure_Click);
            // 
            // tsmiDelAllFace
            // 
            this.tsmiDelAllFace.Name = "tsmiDelAllFace";
            resources.ApplyResources(this.tsmiDelAllFace, "tsmiDelAllFace");
            this.tsmiDelAllFace.Click += new System.EventHandler(this.tsmiDelAllFace_Click);
            // 
            // tsmiReDoAll
            // 
            this.tsmiReDoAll.Name = "tsmiReDoAll";
            resources.ApplyResources(this.tsmiReDoAll, "tsmiReDoAll");
            this.tsmiReDoAll.Click += new System.EventHandler(this.tsmiReDoAll_Click);
            // 
            // tsmiDelDevice
            // 
            this.tsmiDelDevice.Name = "tsmiDelDevice";
            resources.ApplyResources(this.tsmiDelDevice, "tsmiDelDevice");
            this.tsmiDelDevice.Click += new System.EventHandler(this.tsmiDelDevice_Click);
            // 
            // tsmiClearData
            // 
            this.tsmiClearData.Name = "tsmiClearData";
            resources.ApplyResources(this.tsmiClearData, "tsmiClearData");
            this.tsmiClearData.Click += new System.EventHandler(this.tsmiClearData_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tsmiUpdateDevTime
            // 
            this.tsmiUpdateDevTime.Name = "tsmiUpdateDevTime";
            resources.ApplyResources(this.tsmiUpdateDevTime, "tsmiUpdateDevTime");
            this.tsmiUpdateDevTime.Click += new System.EventHandler(this.tsmiUpdateDevTime_Click);
            // 
            // FormDeviceManagement
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "FormDeviceManagement";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDeviceManagement_FormClosing);
            this.Load += new System.EventHandler(this.DeviceManagement_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDevice)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox txtDevSN;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.DataGridView dgvDevice;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelAllFace;
        private System.Windows.Forms.ToolStripMenuItem tsmiAlterConfigure;
        private System.Windows.Forms.Button btnAddDev;
        private System.Windows.Forms.ToolStripMenuItem tsmiReDoAll;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelDevice;
        private System.Windows.Forms.ComboBox cmbState;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripMenuItem tsmiClearData;
        private System.Windows.Forms.Button btnAutoSearch;
        private System.Windows.Forms.ToolStripMenuItem tsmiUpdateDevTime;
    }
}
