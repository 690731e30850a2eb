namespace FaceServerManager
{
    partial class FormPictureSendState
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPictureSendState));
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnAutoSearch = new System.Windows.Forms.Button();
            this.cbxSendState = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxDevSN = new System.Windows.Forms.ComboBox();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.dgvPicState = new System.Windows.Forms.DataGridView();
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
            ((System.ComponentModel.ISupportInitialize)(this.dgvPicState)).BeginInit();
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
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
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
            this.splitContainer1.Panel1.Controls.Add(this.btnAutoSearch);
            this.splitContainer1.Panel1.Controls.Add(this.cbxSendState);
            this.splitContainer1.Panel1.Controls.Add(this.label6);
            this.splitContainer1.Panel1.Controls.Add(this.cbxDevSN);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserID);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserName);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.label5);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.btnSearch);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvPicState);
            // 
            // btnAutoSearch
            // 
            resources.ApplyResources(this.btnAutoSearch, "btnAutoSearch");
            this.btnAutoSearch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAutoSearch.Name = "btnAutoSearch";
            this.btnAutoSearch.UseVisualStyleBackColor = true;
            this.btnAutoSearch.Click += new System.EventHandler(this.btnAutoSearch_Click);
            // 
            // cbxSendState
            // 
            this.cbxSendState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSendState.FormattingEnabled = true;
            resources.ApplyResources(this.cbxSendState, "cbxSendState");
            this.cbxSendState.Name = "cbxSendState";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // cbxDevSN
            // 
            this.cbxDevSN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDevSN.FormattingEnabled = true;
            resources.ApplyResources(this.cbxDevSN, "cbxDevSN");
            this.cbxDevSN.Name = "cbxDevSN";
            // 
            // txtUserID
            // 
            resources.ApplyResources(this.txtUserID, "txtUserID");
            this.txtUserID.Name = "txtUserID";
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
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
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
            // dgvPicState
            // 
            this.dgvPicState.AllowUserToAddRows = false;
            this.dgvPicState.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvPicState, "dgvPicState");
            this.dgvPicState.Name = "dgvPicState";
            this.dgvPicState.RowTemplate.Height = 23;
            this.dgvPicState.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPicState_CellClick);
            this.dgvPicState.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPicState_CellDoubleClick);
            this.dgvPicState.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgvPicState_Scroll);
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
            // FormPictureSendState
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "FormPictureSendState";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPictureSendState_FormClosing);
            this.Load += new System.EventHandler(this.FormPictureSendState_Load);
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
            ((System.ComponentModel.ISupportInitialize)(this.dgvPicState)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ComboBox cbxDevSN;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.DataGridView dgvPicState;
        private System.Windows.Forms.ComboBox cbxSendState;
        private System.Windows.Forms.Label label6;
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
        private System.Windows.Forms.Button btnAutoSearch;
    }
}
