/*
 * Shows the columns of one table as a checked list and saves which ones are ticked. Load fetches
 * the rows for TableName through RecordManager.SelectTableColumns and adds one item per row. Save
 * walks the same rows by index and writes each one back through RecordOper.UpdateTableColumns.
 * TableName must be set before the form loads.
 */
namespace FaceServerManager
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Lists the TableColumnsStatus rows of one table and saves which columns are exported.
    /// </summary>
    public class FormChooseColumnsTable : Form
    {
        /// <summary>
        /// TableColumnsStatus.TableName whose columns are listed
        /// </summary>
        public string TableName = "";

        private RecordManager recordManager = new RecordManager();
        // The rows behind the list, in the list's order.
        private DataTable dtColumns;

        private CheckedListBox clbColumns;
        private Panel panel1;
        private Button btnSave;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public FormChooseColumnsTable()
        {
            this.InitializeComponent();
        }

        private void FormChooseColumnsTable_Load(object sender, EventArgs e)
        {
            dtColumns = recordManager.SelectTableColumns(TableName, "");
            foreach (DataRow dr in dtColumns.Rows)
            {
                // An item is ticked when IsVisible converts to any non-zero value, so 2 ticks it
                // as 1 does; Convert.ToInt32 throws on a DBNull IsVisible.
                clbColumns.Items.Add(dr["ColumnsName"].ToString(), Convert.ToInt32(dr["IsVisible"]) != 0);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            RecordOper recordOper = new RecordOper();
            for (int i = 0; i < dtColumns.Rows.Count; i++)
            {
                DataRow dr = dtColumns.Rows[i];
                TableColumnsInfo info = new TableColumnsInfo();
                info.ID = Convert.ToInt32(dr["ID"]);
                info.TableName = dr["TableName"].ToString();
                info.ColumnsName = dr["ColumnsName"].ToString();
                info.FieldName = dr["FieldName"].ToString();
                // Every row is written back, ticked or not, with ID, TableName, ColumnsName and
                // FieldName copied from the row; only IsVisible comes from the list, as 1 or 0.
                info.IsVisible = clbColumns.GetItemChecked(i) ? 1 : 0;
                // The update's return value is not checked, and OK is set after the loop whatever
                // each call returned.
                recordOper.UpdateTableColumns(info);
            }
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
            this.clbColumns = new System.Windows.Forms.CheckedListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // clbColumns
            // 
            this.clbColumns.CheckOnClick = true;
            this.clbColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbColumns.IntegralHeight = false;
            this.clbColumns.Name = "clbColumns";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 50);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(40, 10);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 30);
            this.btnSave.Text = GlobalHelper.ChangeMessage("保存", "Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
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
            // FormChooseColumnsTable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 400);
            this.Controls.Add(this.clbColumns);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormChooseColumnsTable";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("选择导出列", "Choose export columns");
            this.Load += new System.EventHandler(this.FormChooseColumnsTable_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
