/*
 * Shows a read-only grid of interface visits, filtered by device SN, through
 * InterfaceAcceptManager. Load builds four fixed columns bound by property name and then runs the
 * first search. Search and Clear both read the trimmed SN box. Clear deletes the matching rows
 * after the user confirms and then searches again, so the grid shows what is left.
 */
namespace FaceServerManager
{
    using System;
    using System.Data;
    using System.Windows.Forms;

    /// <summary>
    /// Lists the interface request log (InterfaceAcceptTabel, written in TestModel), newest first,
    /// filtered by device SN, and clears it.
    /// </summary>
    public class FormInterfaceTableManager : Form
    {
        private Label label1;
        private TextBox txtDevSN;
        private Button btnSearch;
        private Button btnClear;
        private DataGridView dgvInterface;
        private InterfaceAcceptManager interfaceAcceptManager = new InterfaceAcceptManager();

        private System.ComponentModel.IContainer components = null;

        public FormInterfaceTableManager()
        {
            this.InitializeComponent();
        }

        private void FormInterfaceTableManager_Load(object sender, EventArgs e)
        {
            // Without this the grid would add a column for every field of the bound table; with it
            // only the four columns below appear, matched to table fields by DataPropertyName.
            dgvInterface.AutoGenerateColumns = false;
            AddColumn("dgv_InterfaceName", "InterfaceName", GlobalHelper.ChangeMessage("接口名称", "Interface"), 120);
            AddColumn("dgv_DevSN", "DevSN", GlobalHelper.ChangeMessage("设备编号", "Device SN"), 150);
            AddColumn("dgv_VisitTime", "VisitTime", GlobalHelper.ChangeMessage("访问时间", "Visit time"), 150);
            AddColumn("dgv_ErrorMsg", "ErrorMsg", GlobalHelper.ChangeMessage("信息", "Message"), 400);
            // The format applies only when the VisitTime cell value is a DateTime; a string value
            // is shown as it is.
            dgvInterface.Columns["dgv_VisitTime"].DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";
            SearchRecord();
        }

        /// <summary>
        /// name is the key for Columns[...], as used for dgv_VisitTime above; property is the
        /// DataTable field the cells show; width is in pixels.
        /// </summary>
        private void AddColumn(string name, string property, string header, int width)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.Name = name;
            col.DataPropertyName = property;
            col.HeaderText = header;
            col.Width = width;
            dgvInterface.Columns.Add(col);
        }

        private void SearchRecord()
        {
            // The query orders by VisitTime descending, so the newest visit is on top.
            DataTable dt = interfaceAcceptManager.SelectInterfaceVisitRecord(txtDevSN.Text.Trim());
            dgvInterface.DataSource = dt;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchRecord();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Clears the rows the SN filter matches; an empty filter clears the whole log.
            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定清除接口访问记录", "Are you sure you want to clear the interface log"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                interfaceAcceptManager.DelInterfaceVisitRecord(txtDevSN.Text.Trim());
                // Searches again with the same filter so the grid no longer lists the cleared
                // rows; the delete's result is not checked.
                SearchRecord();
            }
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
            this.txtDevSN = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.dgvInterface = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInterface)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Text = GlobalHelper.ChangeMessage("设备编号", "Device SN");
            // 
            // txtDevSN
            // 
            this.txtDevSN.Location = new System.Drawing.Point(100, 15);
            this.txtDevSN.Name = "txtDevSN";
            this.txtDevSN.Size = new System.Drawing.Size(180, 21);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(295, 11);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(90, 28);
            this.btnSearch.Text = GlobalHelper.ChangeMessage("查询", "Search");
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(395, 11);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(90, 28);
            this.btnClear.Text = GlobalHelper.ChangeMessage("清除", "Clear");
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // dgvInterface
            // 
            this.dgvInterface.AllowUserToAddRows = false;
            this.dgvInterface.AllowUserToDeleteRows = false;
            this.dgvInterface.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvInterface.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInterface.Location = new System.Drawing.Point(12, 50);
            this.dgvInterface.Name = "dgvInterface";
            this.dgvInterface.ReadOnly = true;
            this.dgvInterface.RowHeadersVisible = false;
            this.dgvInterface.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvInterface.Size = new System.Drawing.Size(860, 400);
            // 
            // FormInterfaceTableManager
            // 
            this.AcceptButton = this.btnSearch;
            this.ClientSize = new System.Drawing.Size(884, 462);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtDevSN);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.dgvInterface);
            this.MinimizeBox = false;
            this.Name = "FormInterfaceTableManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("接口访问记录", "Interface request log");
            this.Load += new System.EventHandler(this.FormInterfaceTableManager_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInterface)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
