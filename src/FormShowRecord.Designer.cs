namespace FaceServerManager
{
    partial class FormShowRecord
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">是否释放托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormShowRecord));
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.nudTemperatureDown = new System.Windows.Forms.NumericUpDown();
            this.nudTemperatureUp = new System.Windows.Forms.NumericUpDown();
            this.gpbTemp = new System.Windows.Forms.GroupBox();
            this.rbtFahrenheit = new System.Windows.Forms.RadioButton();
            this.rbtCelsius = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.btnAutoSearch = new System.Windows.Forms.Button();
            this.cbxExportPic = new System.Windows.Forms.CheckBox();
            this.btnSaveWorkTime = new System.Windows.Forms.Button();
            this.cbxAttendanceModel = new System.Windows.Forms.CheckBox();
            this.cbxUserGroup = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnExportOneRecord = new System.Windows.Forms.Button();
            this.btnExpot = new System.Windows.Forms.Button();
            this.cbxDevSN = new System.Windows.Forms.ComboBox();
            this.dptAttaftStart = new System.Windows.Forms.DateTimePicker();
            this.dptAttmorStart = new System.Windows.Forms.DateTimePicker();
            this.dptAttaftEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.dtpStartTime = new System.Windows.Forms.DateTimePicker();
            this.dptAttmorEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpEndDate = new System.Windows.Forms.DateTimePicker();
            this.dtpEndTime = new System.Windows.Forms.DateTimePicker();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.labtemp = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnChooseCol = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.dgvtemp = new System.Windows.Forms.DataGridView();
            this.dgvUserRecord = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.tsmiAddUser = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddRemark = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperatureDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperatureUp)).BeginInit();
            this.gpbTemp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvtemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUserRecord)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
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
            this.splitContainer1.Panel1.Controls.Add(this.nudTemperatureDown);
            this.splitContainer1.Panel1.Controls.Add(this.nudTemperatureUp);
            this.splitContainer1.Panel1.Controls.Add(this.gpbTemp);
            this.splitContainer1.Panel1.Controls.Add(this.button1);
            this.splitContainer1.Panel1.Controls.Add(this.btnAutoSearch);
            this.splitContainer1.Panel1.Controls.Add(this.cbxExportPic);
            this.splitContainer1.Panel1.Controls.Add(this.btnSaveWorkTime);
            this.splitContainer1.Panel1.Controls.Add(this.cbxAttendanceModel);
            this.splitContainer1.Panel1.Controls.Add(this.cbxUserGroup);
            this.splitContainer1.Panel1.Controls.Add(this.label6);
            this.splitContainer1.Panel1.Controls.Add(this.btnImport);
            this.splitContainer1.Panel1.Controls.Add(this.btnExportOneRecord);
            this.splitContainer1.Panel1.Controls.Add(this.btnExpot);
            this.splitContainer1.Panel1.Controls.Add(this.cbxDevSN);
            this.splitContainer1.Panel1.Controls.Add(this.dptAttaftStart);
            this.splitContainer1.Panel1.Controls.Add(this.dptAttmorStart);
            this.splitContainer1.Panel1.Controls.Add(this.dptAttaftEnd);
            this.splitContainer1.Panel1.Controls.Add(this.dtpStartDate);
            this.splitContainer1.Panel1.Controls.Add(this.dtpStartTime);
            this.splitContainer1.Panel1.Controls.Add(this.dptAttmorEnd);
            this.splitContainer1.Panel1.Controls.Add(this.dtpEndDate);
            this.splitContainer1.Panel1.Controls.Add(this.dtpEndTime);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserID);
            this.splitContainer1.Panel1.Controls.Add(this.txtUserName);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.labtemp);
            this.splitContainer1.Panel1.Controls.Add(this.label5);
            this.splitContainer1.Panel1.Controls.Add(this.label9);
            this.splitContainer1.Panel1.Controls.Add(this.label10);
            this.splitContainer1.Panel1.Controls.Add(this.label8);
            this.splitContainer1.Panel1.Controls.Add(this.label7);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.label11);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.btnChooseCol);
            this.splitContainer1.Panel1.Controls.Add(this.btnSearch);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvtemp);
            this.splitContainer1.Panel2.Controls.Add(this.dgvUserRecord);
            // 
            // nudTemperatureDown
            // 
            this.nudTemperatureDown.DecimalPlaces = 1;
            this.nudTemperatureDown.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.nudTemperatureDown, "nudTemperatureDown");
            this.nudTemperatureDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudTemperatureDown.Name = "nudTemperatureDown";
            this.nudTemperatureDown.Value = new decimal(new int[] { 42, 0, 0, 0 });
            // 
            // nudTemperatureUp
            // 
            this.nudTemperatureUp.DecimalPlaces = 1;
            this.nudTemperatureUp.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.nudTemperatureUp, "nudTemperatureUp");
            this.nudTemperatureUp.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudTemperatureUp.Name = "nudTemperatureUp";
            this.nudTemperatureUp.Value = new decimal(new int[] { 34, 0, 0, 0 });
            // 
            // gpbTemp
            // 
            this.gpbTemp.Controls.Add(this.rbtFahrenheit);
            this.gpbTemp.Controls.Add(this.rbtCelsius);
            resources.ApplyResources(this.gpbTemp, "gpbTemp");
            this.gpbTemp.Name = "gpbTemp";
            this.gpbTemp.TabStop = false;
            // 
            // rbtFahrenheit
            // 
            resources.ApplyResources(this.rbtFahrenheit, "rbtFahrenheit");
            this.rbtFahrenheit.Name = "rbtFahrenheit";
            this.rbtFahrenheit.UseVisualStyleBackColor = true;
            this.rbtFahrenheit.CheckedChanged += new System.EventHandler(this.rbtFahrenheit_CheckedChanged);
            // 
            // rbtCelsius
            // 
            resources.ApplyResources(this.rbtCelsius, "rbtCelsius");
            this.rbtCelsius.Checked = true;
            this.rbtCelsius.Name = "rbtCelsius";
            this.rbtCelsius.TabStop = true;
            this.rbtCelsius.UseVisualStyleBackColor = true;
            this.rbtCelsius.CheckedChanged += new System.EventHandler(this.rbtCelsius_CheckedChanged);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnAutoSearch
            // 
            resources.ApplyResources(this.btnAutoSearch, "btnAutoSearch");
            this.btnAutoSearch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAutoSearch.Name = "btnAutoSearch";
            this.btnAutoSearch.UseVisualStyleBackColor = true;
            this.btnAutoSearch.Click += new System.EventHandler(this.btnAutoSearch_Click);
            // 
            // cbxExportPic
            // 
            resources.ApplyResources(this.cbxExportPic, "cbxExportPic");
            this.cbxExportPic.Name = "cbxExportPic";
            this.cbxExportPic.UseVisualStyleBackColor = true;
            // 
            // btnSaveWorkTime
            // 
            resources.ApplyResources(this.btnSaveWorkTime, "btnSaveWorkTime");
            this.btnSaveWorkTime.Name = "btnSaveWorkTime";
            this.btnSaveWorkTime.UseVisualStyleBackColor = true;
            this.btnSaveWorkTime.Click += new System.EventHandler(this.btnSaveWorkTime_Click);
            // 
            // cbxAttendanceModel
            // 
            resources.ApplyResources(this.cbxAttendanceModel, "cbxAttendanceModel");
            this.cbxAttendanceModel.Name = "cbxAttendanceModel";
            this.cbxAttendanceModel.UseVisualStyleBackColor = true;
            this.cbxAttendanceModel.CheckedChanged += new System.EventHandler(this.cbxAttendanceModel_CheckedChanged);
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
            // btnImport
            // 
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExportOneRecord
            // 
            resources.ApplyResources(this.btnExportOneRecord, "btnExportOneRecord");
            this.btnExportOneRecord.Name = "btnExportOneRecord";
            this.btnExportOneRecord.UseVisualStyleBackColor = true;
            this.btnExportOneRecord.Click += new System.EventHandler(this.btnExportOneRecord_Click);
            // 
            // btnExpot
            // 
            resources.ApplyResources(this.btnExpot, "btnExpot");
            this.btnExpot.Name = "btnExpot";
            this.btnExpot.UseVisualStyleBackColor = true;
            this.btnExpot.Click += new System.EventHandler(this.btnExpot_Click);
            // 
            // cbxDevSN
            // 
            this.cbxDevSN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDevSN.FormattingEnabled = true;
            resources.ApplyResources(this.cbxDevSN, "cbxDevSN");
            this.cbxDevSN.Name = "cbxDevSN";
            // 
            // dptAttaftStart
            // 
            resources.ApplyResources(this.dptAttaftStart, "dptAttaftStart");
            this.dptAttaftStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dptAttaftStart.Name = "dptAttaftStart";
            this.dptAttaftStart.ShowUpDown = true;
            this.dptAttaftStart.Value = new System.DateTime(2020, 4, 2, 14, 0, 0, 0);
            // 
            // dptAttmorStart
            // 
            resources.ApplyResources(this.dptAttmorStart, "dptAttmorStart");
            this.dptAttmorStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dptAttmorStart.Name = "dptAttmorStart";
            this.dptAttmorStart.ShowUpDown = true;
            this.dptAttmorStart.Value = new System.DateTime(2020, 4, 2, 8, 0, 0, 0);
            // 
            // dptAttaftEnd
            // 
            resources.ApplyResources(this.dptAttaftEnd, "dptAttaftEnd");
            this.dptAttaftEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dptAttaftEnd.Name = "dptAttaftEnd";
            this.dptAttaftEnd.ShowUpDown = true;
            this.dptAttaftEnd.Value = new System.DateTime(2020, 4, 1, 17, 0, 0, 0);
            // 
            // dtpStartDate
            // 
            resources.ApplyResources(this.dtpStartDate, "dtpStartDate");
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartDate.Name = "dtpStartDate";
            // 
            // dtpStartTime
            // 
            resources.ApplyResources(this.dtpStartTime, "dtpStartTime");
            this.dtpStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTime.Name = "dtpStartTime";
            this.dtpStartTime.ShowUpDown = true;
            this.dtpStartTime.Value = new System.DateTime(2020, 4, 21, 0, 0, 0, 0);
            // 
            // dptAttmorEnd
            // 
            resources.ApplyResources(this.dptAttmorEnd, "dptAttmorEnd");
            this.dptAttmorEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dptAttmorEnd.Name = "dptAttmorEnd";
            this.dptAttmorEnd.ShowUpDown = true;
            this.dptAttmorEnd.Value = new System.DateTime(2020, 4, 1, 12, 0, 0, 0);
            // 
            // dtpEndDate
            // 
            resources.ApplyResources(this.dtpEndDate, "dtpEndDate");
            this.dtpEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEndDate.Name = "dtpEndDate";
            // 
            // dtpEndTime
            // 
            resources.ApplyResources(this.dtpEndTime, "dtpEndTime");
            this.dtpEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEndTime.Name = "dtpEndTime";
            this.dtpEndTime.ShowUpDown = true;
            this.dtpEndTime.Value = new System.DateTime(2020, 4, 21, 23, 59, 0, 0);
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
            // labtemp
            // 
            resources.ApplyResources(this.labtemp, "labtemp");
            this.labtemp.Name = "labtemp";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnChooseCol
            // 
            resources.ApplyResources(this.btnChooseCol, "btnChooseCol");
            this.btnChooseCol.Name = "btnChooseCol";
            this.btnChooseCol.UseVisualStyleBackColor = true;
            this.btnChooseCol.Click += new System.EventHandler(this.btnChooseCol_Click);
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // dgvtemp
            // 
            this.dgvtemp.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvtemp, "dgvtemp");
            this.dgvtemp.Name = "dgvtemp";
            this.dgvtemp.RowTemplate.Height = 23;
            // 
            // dgvUserRecord
            // 
            this.dgvUserRecord.AllowUserToAddRows = false;
            this.dgvUserRecord.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvUserRecord.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.dgvUserRecord, "dgvUserRecord");
            this.dgvUserRecord.Name = "dgvUserRecord";
            this.dgvUserRecord.RowTemplate.Height = 23;
            this.dgvUserRecord.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvUserRecord_CellDoubleClick);
            this.dgvUserRecord.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvUserRecord_CellFormatting);
            this.dgvUserRecord.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvUserRecord_CellMouseUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddUser,
            this.tsmiAddRemark});
            this.contextMenuStrip1.Name = "contextMenuStrip2";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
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
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tsmiAddUser
            // 
            this.tsmiAddUser.Name = "tsmiAddUser";
            resources.ApplyResources(this.tsmiAddUser, "tsmiAddUser");
            this.tsmiAddUser.Click += new System.EventHandler(this.tsmiAddUser_Click);
            // 
            // tsmiAddRemark
            // 
            this.tsmiAddRemark.Name = "tsmiAddRemark";
            resources.ApplyResources(this.tsmiAddRemark, "tsmiAddRemark");
            this.tsmiAddRemark.Click += new System.EventHandler(this.tsmiAddRemark_Click);
            // 
            // FormShowRecord
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "FormShowRecord";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormShowRecord_FormClosing);
            this.Load += new System.EventHandler(this.FormShowRecord_Load);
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
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperatureDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTemperatureUp)).EndInit();
            this.gpbTemp.ResumeLayout(false);
            this.gpbTemp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvtemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUserRecord)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.DataGridView dgvUserRecord;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dtpStartTime;
        private System.Windows.Forms.DateTimePicker dtpEndTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbxDevSN;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnExpot;
        private System.Windows.Forms.ComboBox cbxUserGroup;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnImport;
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
        private System.Windows.Forms.DataGridView dgvtemp;
        private System.Windows.Forms.Button btnExportOneRecord;
        private System.Windows.Forms.CheckBox cbxAttendanceModel;
        private System.Windows.Forms.DateTimePicker dptAttmorStart;
        private System.Windows.Forms.DateTimePicker dptAttmorEnd;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dptAttaftStart;
        private System.Windows.Forms.DateTimePicker dptAttaftEnd;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.DateTimePicker dtpStartDate;
        private System.Windows.Forms.DateTimePicker dtpEndDate;
        private System.Windows.Forms.Button btnSaveWorkTime;
        private System.Windows.Forms.CheckBox cbxExportPic;
        private System.Windows.Forms.Button btnChooseCol;
        private System.Windows.Forms.Button btnAutoSearch;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox gpbTemp;
        private System.Windows.Forms.RadioButton rbtCelsius;
        private System.Windows.Forms.RadioButton rbtFahrenheit;
        private System.Windows.Forms.NumericUpDown nudTemperatureDown;
        private System.Windows.Forms.NumericUpDown nudTemperatureUp;
        private System.Windows.Forms.Label labtemp;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddUser;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddRemark;
    }
}
