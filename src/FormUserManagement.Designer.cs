namespace FaceServerManager
{
    partial class FormUserManagement
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUserManagement));
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cbxCheckAll = new System.Windows.Forms.CheckBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnExcelImport = new System.Windows.Forms.Button();
            this.cbxUserGroup = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnAddUser = new System.Windows.Forms.Button();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.dgvUser = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAlterInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiBanPower = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReleasePower = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReDo = new System.Windows.Forms.ToolStripMenuItem();
            this.btnBatchDel = new System.Windows.Forms.Button();
            this.btnBatchReDo = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtRow4Page = new System.Windows.Forms.TextBox();
            this.labCurrentPageDis = new System.Windows.Forms.Label();
            this.labCurrentPage = new System.Windows.Forms.Label();
            this.labPageCount = new System.Windows.Forms.Label();
            this.labRecordCount = new System.Windows.Forms.Label();
            this.labRecordCountDis = new System.Windows.Forms.Label();
            this.btnTopPage = new System.Windows.Forms.Button();
            this.labPageCountDis = new System.Windows.Forms.Label();
            this.btnPreviousPage = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Label();
            this.btnNextPage = new System.Windows.Forms.Button();
            this.btnLastPage = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUser)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.btnBatchDel);
            this.splitContainer2.Panel2.Controls.Add(this.btnBatchReDo);
            this.splitContainer2.Panel2.Controls.Add(this.label5);
            this.splitContainer2.Panel2.Controls.Add(this.label2);
            this.splitContainer2.Panel2.Controls.Add(this.label1);
            this.splitContainer2.Panel2.Controls.Add(this.txtRow4Page);
            this.splitContainer2.Panel2.Controls.Add(this.labCurrentPageDis);
            this.splitContainer2.Panel2.Controls.Add(this.labCurrentPage);
            this.splitContainer2.Panel2.Controls.Add(this.labPageCount);
            this.splitContainer2.Panel2.Controls.Add(this.labRecordCount);
            this.splitContainer2.Panel2.Controls.Add(this.labRecordCountDis);
            this.splitContainer2.Panel2.Controls.Add(this.btnTopPage);
            this.splitContainer2.Panel2.Controls.Add(this.labPageCountDis);
            this.splitContainer2.Panel2.Controls.Add(this.btnPreviousPage);
            this.splitContainer2.Panel2.Controls.Add(this.label24);
            this.splitContainer2.Panel2.Controls.Add(this.btnNextPage);
            this.splitContainer2.Panel2.Controls.Add(this.btnLastPage);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.cbxCheckAll);
            this.splitContainer1.Panel1.Controls.Add(this.btnSend);
            this.splitContainer1.Panel1.Controls.Add(this.btnExcelImport);
            this.splitContainer1.Panel1.Controls.Add(this.cbxUserGroup);
            this.splitContainer1.Panel1.Controls.Add(this.label6);
            this.splitContainer1.Panel1.Controls.Add(this.btnAddUser);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserID);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserName);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.btnSearch);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvUser);
            // 
            // cbxCheckAll
            // 
            resources.ApplyResources(this.cbxCheckAll, "cbxCheckAll");
            this.cbxCheckAll.Name = "cbxCheckAll";
            this.cbxCheckAll.UseVisualStyleBackColor = true;
            this.cbxCheckAll.CheckedChanged += new System.EventHandler(this.cbxCheckAll_CheckedChanged);
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnExcelImport
            // 
            resources.ApplyResources(this.btnExcelImport, "btnExcelImport");
            this.btnExcelImport.Name = "btnExcelImport";
            this.btnExcelImport.UseVisualStyleBackColor = true;
            this.btnExcelImport.Click += new System.EventHandler(this.btnExcelImport_Click);
            // 
            // cbxUserGroup
            // 
            this.cbxUserGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxUserGroup.FormattingEnabled = true;
            resources.ApplyResources(this.cbxUserGroup, "cbxUserGroup");
            this.cbxUserGroup.Name = "cbxUserGroup";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // btnAddUser
            // 
            resources.ApplyResources(this.btnAddUser, "btnAddUser");
            this.btnAddUser.Name = "btnAddUser";
            this.btnAddUser.UseVisualStyleBackColor = true;
            this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
            // 
            // txtUserID
            // 
            resources.ApplyResources(this.txtUserID, "txtUserID");
            this.txtUserID.Name = "txtUserID";
            this.txtUserID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUserID_KeyPress);
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // dgvUser
            // 
            this.dgvUser.AllowUserToAddRows = false;
            this.dgvUser.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvUser.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.dgvUser, "dgvUser");
            this.dgvUser.Name = "dgvUser";
            this.dgvUser.RowTemplate.Height = 23;
            this.dgvUser.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvUser_CellContentClick);
            this.dgvUser.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvUser_CellDoubleClick);
            this.dgvUser.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvUser_CellFormatting);
            this.dgvUser.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvUser_CellMouseUp);
            this.dgvUser.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvUser_KeyUp);
            this.dgvUser.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dgvUser_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAlterInfo,
            this.tsmiDelInfo,
            this.tsmiBanPower,
            this.tsmiReleasePower,
            this.tsmiReDo});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // tsmiAlterInfo
            // 
            this.tsmiAlterInfo.Name = "tsmiAlterInfo";
            resources.ApplyResources(this.tsmiAlterInfo, "tsmiAlterInfo");
            this.tsmiAlterInfo.Click += new System.EventHandler(this.tsmiAlterInfo_Click);
            // 
            // tsmiDelInfo
            // 
            this.tsmiDelInfo.Name = "tsmiDelInfo";
            resources.ApplyResources(this.tsmiDelInfo, "tsmiDelInfo");
            this.tsmiDelInfo.Click += new System.EventHandler(this.tsmiDelInfo_Click);
            // 
            // tsmiBanPower
            // 
            this.tsmiBanPower.Name = "tsmiBanPower";
            resources.ApplyResources(this.tsmiBanPower, "tsmiBanPower");
            this.tsmiBanPower.Click += new System.EventHandler(this.tsmiBanPower_Click);
            // 
            // tsmiReleasePower
            // 
            this.tsmiReleasePower.Name = "tsmiReleasePower";
            resources.ApplyResources(this.tsmiReleasePower, "tsmiReleasePower");
            this.tsmiReleasePower.Click += new System.EventHandler(this.tsmiReleasePower_Click);
            // 
            // tsmiReDo
            // 
            this.tsmiReDo.Name = "tsmiReDo";
            resources.ApplyResources(this.tsmiReDo, "tsmiReDo");
            this.tsmiReDo.Click += new System.EventHandler(this.tsmiReDo_Click);
            // 
            // btnBatchDel
            // 
            resources.ApplyResources(this.btnBatchDel, "btnBatchDel");
            this.btnBatchDel.Name = "btnBatchDel";
            this.btnBatchDel.UseVisualStyleBackColor = true;
            this.btnBatchDel.Click += new System.EventHandler(this.btnBatchDel_Click);
            // 
            // btnBatchReDo
            // 
            resources.ApplyResources(this.btnBatchReDo, "btnBatchReDo");
            this.btnBatchReDo.Name = "btnBatchReDo";
            this.btnBatchReDo.UseVisualStyleBackColor = true;
            this.btnBatchReDo.Click += new System.EventHandler(this.btnBatchReDo_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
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
            // txtRow4Page
            // 
            resources.ApplyResources(this.txtRow4Page, "txtRow4Page");
            this.txtRow4Page.Name = "txtRow4Page";
            this.txtRow4Page.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRow4Page_KeyPress);
            // 
            // labCurrentPageDis
            // 
            resources.ApplyResources(this.labCurrentPageDis, "labCurrentPageDis");
            this.labCurrentPageDis.Name = "labCurrentPageDis";
            // 
            // labCurrentPage
            // 
            resources.ApplyResources(this.labCurrentPage, "labCurrentPage");
            this.labCurrentPage.Name = "labCurrentPage";
            // 
            // labPageCount
            // 
            resources.ApplyResources(this.labPageCount, "labPageCount");
            this.labPageCount.Name = "labPageCount";
            // 
            // labRecordCount
            // 
            resources.ApplyResources(this.labRecordCount, "labRecordCount");
            this.labRecordCount.Name = "labRecordCount";
            // 
            // labRecordCountDis
            // 
            resources.ApplyResources(this.labRecordCountDis, "labRecordCountDis");
            this.labRecordCountDis.Name = "labRecordCountDis";
            // 
            // btnTopPage
            // 
            resources.ApplyResources(this.btnTopPage, "btnTopPage");
            this.btnTopPage.Name = "btnTopPage";
            this.btnTopPage.UseVisualStyleBackColor = true;
            this.btnTopPage.Click += new System.EventHandler(this.btnTopPage_Click);
            // 
            // labPageCountDis
            // 
            resources.ApplyResources(this.labPageCountDis, "labPageCountDis");
            this.labPageCountDis.Name = "labPageCountDis";
            // 
            // btnPreviousPage
            // 
            resources.ApplyResources(this.btnPreviousPage, "btnPreviousPage");
            this.btnPreviousPage.Name = "btnPreviousPage";
            this.btnPreviousPage.UseVisualStyleBackColor = true;
            this.btnPreviousPage.Click += new System.EventHandler(this.btnPreviousPage_Click);
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // btnNextPage
            // 
            resources.ApplyResources(this.btnNextPage, "btnNextPage");
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.UseVisualStyleBackColor = true;
            this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
            // 
            // btnLastPage
            // 
            resources.ApplyResources(this.btnLastPage, "btnLastPage");
            this.btnLastPage.Name = "btnLastPage";
            this.btnLastPage.UseVisualStyleBackColor = true;
            this.btnLastPage.Click += new System.EventHandler(this.btnLastPage_Click);
            // 
            // FormUserManagement
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "FormUserManagement";
            this.Load += new System.EventHandler(this.UserManagement_Load);
            this.panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvUser)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.DataGridView dgvUser;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnAddUser;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiAlterInfo;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelInfo;
        private System.Windows.Forms.ToolStripMenuItem tsmiBanPower;
        private System.Windows.Forms.ToolStripMenuItem tsmiReDo;
        private System.Windows.Forms.ComboBox cbxUserGroup;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnExcelImport;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.ToolStripMenuItem tsmiReleasePower;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Label labCurrentPageDis;
        private System.Windows.Forms.Label labCurrentPage;
        private System.Windows.Forms.Label labPageCount;
        private System.Windows.Forms.Label labRecordCount;
        private System.Windows.Forms.Label labRecordCountDis;
        private System.Windows.Forms.Button btnTopPage;
        private System.Windows.Forms.Label labPageCountDis;
        private System.Windows.Forms.Button btnPreviousPage;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Button btnNextPage;
        private System.Windows.Forms.Button btnLastPage;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtRow4Page;
        private System.Windows.Forms.Button btnBatchReDo;
        private System.Windows.Forms.CheckBox cbxCheckAll;
        private System.Windows.Forms.Button btnBatchDel;
    }
}
