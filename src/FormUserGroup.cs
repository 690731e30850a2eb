/*
 * Shows all user groups in a read-only grid and lets the user add, rename or delete one. The
 * grid's two columns are built in code on Load and bound by property name to the table from
 * UserGroupManager.SelectUserGroup. SearchGroup reloads the whole table after an AlterGroup dialog
 * returns OK and after every delete attempt. The menu strip passed to the constructor is stored in
 * a public field.
 */
namespace FaceServerManager
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Lists the user groups; adds and renames them through AlterGroup and deletes them.
    /// </summary>
    public class FormUserGroup : Form
    {
        public MenuStrip menuStrip1;
        private UserGroupManager userGroupManager = new UserGroupManager();

        private Panel panel1;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDelete;
        private DataGridView dgvGroup;

        private System.ComponentModel.IContainer components = null;

        public FormUserGroup(MenuStrip m)
        {
            this.InitializeComponent();
            this.menuStrip1 = m;
        }

        private void FormUserGroup_Load(object sender, EventArgs e)
        {
            // With auto-generation off, only the two columns added below are shown, even if the
            // returned table has more.
            dgvGroup.AutoGenerateColumns = false;

            DataGridViewTextBoxColumn dgv_ID = new DataGridViewTextBoxColumn();
            dgv_ID.Name = "dgv_ID";
            dgv_ID.HeaderText = GlobalHelper.ChangeMessage("组别ID", "Group ID");
            // DataPropertyName must match the column name in the returned table; the cell names
            // dgv_ID and dgv_GroupName are what the edit and delete handlers read.
            dgv_ID.DataPropertyName = "ID";
            dgv_ID.Width = 100;
            dgvGroup.Columns.Add(dgv_ID);

            DataGridViewTextBoxColumn dgv_GroupName = new DataGridViewTextBoxColumn();
            dgv_GroupName.Name = "dgv_GroupName";
            dgv_GroupName.HeaderText = GlobalHelper.ChangeMessage("组名", "Group name");
            dgv_GroupName.DataPropertyName = "GroupName";
            dgv_GroupName.Width = 250;
            dgvGroup.Columns.Add(dgv_GroupName);

            SearchGroup();
        }

        private void SearchGroup()
        {
            // Assigning a new DataSource rebinds the grid to the full result each time.
            dgvGroup.DataSource = userGroupManager.SelectUserGroup("", 0);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            AlterGroup f = new AlterGroup();
            // In "add" mode no ID or name is passed; the grid reloads only when the dialog returns
            // OK.
            f.FormModel = "add";
            if (f.ShowDialog() == DialogResult.OK)
            {
                SearchGroup();
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no rows, so Edit then does nothing.
            if (dgvGroup.CurrentRow == null)
            {
                return;
            }
            AlterGroup f = new AlterGroup();
            f.FormModel = "alter";
            // The selected row's ID and name go to the dialog in "alter" mode; Convert.ToInt32 and
            // ToString expect both cells to hold values.
            f.GroupID = Convert.ToInt32(dgvGroup.CurrentRow.Cells["dgv_ID"].Value);
            f.GroupName = dgvGroup.CurrentRow.Cells["dgv_GroupName"].Value.ToString();
            if (f.ShowDialog() == DialogResult.OK)
            {
                SearchGroup();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvGroup.CurrentRow == null)
            {
                return;
            }
            // Any answer other than OK ends without deleting.
            if (MessageBox.Show(GlobalHelper.ChangeMessage("是否确定删除该组别", "Are you sure you want to delete the group"), "Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
            {
                return;
            }
            string errMsg = "";
            // DeleteGroup reports failure through errMsg, which is shown; the grid is reloaded
            // either way to match the database.
            if (!userGroupManager.DeleteGroup(Convert.ToInt32(dgvGroup.CurrentRow.Cells["dgv_ID"].Value), out errMsg))
            {
                MessageBox.Show(errMsg);
            }
            SearchGroup();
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.dgvGroup = new System.Windows.Forms.DataGridView();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroup)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAdd);
            this.panel1.Controls.Add(this.btnEdit);
            this.panel1.Controls.Add(this.btnDelete);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(600, 50);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(12, 10);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(100, 30);
            this.btnAdd.Text = GlobalHelper.ChangeMessage("新增", "Add");
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(122, 10);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(100, 30);
            this.btnEdit.Text = GlobalHelper.ChangeMessage("修改", "Edit");
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(232, 10);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(100, 30);
            this.btnDelete.Text = GlobalHelper.ChangeMessage("删除", "Delete");
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // dgvGroup
            // 
            this.dgvGroup.AllowUserToAddRows = false;
            this.dgvGroup.AllowUserToDeleteRows = false;
            this.dgvGroup.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvGroup.MultiSelect = false;
            this.dgvGroup.Name = "dgvGroup";
            this.dgvGroup.ReadOnly = true;
            this.dgvGroup.RowHeadersVisible = false;
            this.dgvGroup.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // FormUserGroup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.dgvGroup);
            this.Controls.Add(this.panel1);
            this.Name = "FormUserGroup";
            this.Text = GlobalHelper.ChangeMessage("组别管理", "Group management");
            this.Load += new System.EventHandler(this.FormUserGroup_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroup)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
