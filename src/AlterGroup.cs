/*
 * Shows a modal dialog for one user group's name and saves it through UserGroupManager. In edit
 * mode, Load copies the caller's GroupName into the text box. Save rejects an empty or duplicate
 * name, builds a UserGroupInfo with the group's ID and the trimmed name, and adds or updates it.
 * On success GroupName holds the saved name and the dialog closes with OK; on failure the message
 * is shown and the form stays open.
 */
namespace FaceServerManager
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Adds a user group ("add") or renames one (any other FormModel, with GroupID and GroupName).
    /// </summary>
    public class AlterGroup : Form
    {
        public string FormModel = "add"; //add/alter
        /// <summary>
        /// ID of the group being altered
        /// </summary>
        public int GroupID = 0;
        /// <summary>
        /// Name of the group being altered
        /// </summary>
        public string GroupName = "";

        private UserGroupManager userGroupManager = new UserGroupManager();

        private Label label1;
        private TextBox txtGroupName;
        private Button btnSave;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public AlterGroup()
        {
            this.InitializeComponent();
        }

        private bool IsAdd
        {
            // Both sides are lowercased, so "Add" or "ADD" also select add mode.
            get { return FormModel.ToLower() == "ADD".ToLower(); }
        }

        private void AlterGroup_Load(object sender, EventArgs e)
        {
            if (!IsAdd)
            {
                txtGroupName.Text = GroupName;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string name = txtGroupName.Text.Trim();
            if (name == "")
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("组名为空", "Group name is empty"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // On add no group has ID 0, so any group with the name refuses it.
            int ownID = IsAdd ? 0 : GroupID;
            // The same ID is passed here and stored in the record, so the check and the save agree
            // on which group is the form's own.
            if (userGroupManager.IsEquals(name, ownID))
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("组名已存在", "Group name already exists"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            UserGroupInfo groupInfo = new UserGroupInfo();
            // On add the record is built with ID 0.
            groupInfo.ID = ownID;
            groupInfo.GroupName = name;
            string errMsg = "";
            bool saved = IsAdd
                ? userGroupManager.AddUserGroup(groupInfo, out errMsg)
                : userGroupManager.UpdateUserGroup(groupInfo, out errMsg);
            if (!saved)
            {
                MessageBox.Show(errMsg);
                return;
            }
            // Written back only after a successful save, so the caller can read the new name after
            // OK.
            GroupName = name;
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

        /// <summary>
        /// Lays out the name box with Save and Cancel below it; Enter and Escape reach them through
        /// AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(15, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 20);
            this.label1.Text = GlobalHelper.ChangeMessage("组名", "Group name");
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new System.Drawing.Point(110, 25);
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new System.Drawing.Size(230, 23);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(110, 70);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 30);
            this.btnSave.Text = GlobalHelper.ChangeMessage("保存", "Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(240, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AlterGroup
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtGroupName);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlterGroup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("组别", "Group");
            this.Load += new System.EventHandler(this.AlterGroup_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
