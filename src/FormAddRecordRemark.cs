/*
 * Edits the remarks of one log row in a modal dialog. strID and the three strRemark fields must be
 * set before the form loads, because Load copies the remarks into the text boxes. Save writes the
 * typed text back through RecordOper.UpdateRecordRemark and closes with OK only when that call
 * does not return 0.
 */
namespace FaceServerManager
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the three remarks of one RecordLog row.
    /// </summary>
    public class FormAddRecordRemark : Form
    {
        /// <summary>
        /// RecordLog.ID of the row
        /// </summary>
        public string strID = "";
        /// <summary>
        /// Load reads these fields into the boxes and Save overwrites them with the typed text, so
        /// after OK they hold the values that were written.
        /// </summary>
        public string strRemark1 = "";
        public string strRemark2 = "";
        public string strRemark3 = "";

        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox txtRemark1;
        private TextBox txtRemark2;
        private TextBox txtRemark3;
        private Button btnSave;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public FormAddRecordRemark()
        {
            this.InitializeComponent();
        }

        private void FormAddRecordRemark_Load(object sender, EventArgs e)
        {
            txtRemark1.Text = strRemark1;
            txtRemark2.Text = strRemark2;
            txtRemark3.Text = strRemark3;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The fields take the typed text before the update runs, so they hold it even when the
            // save then fails.
            strRemark1 = txtRemark1.Text;
            strRemark2 = txtRemark2.Text;
            strRemark3 = txtRemark3.Text;
            RecordOper recordOper = new RecordOper();
            // A return of 0 counts as failure: the message shows and DialogResult stays unset, so
            // the dialog stays open for another try or Cancel.
            if (recordOper.UpdateRecordRemark(strID, strRemark1, strRemark2, strRemark3) == 0)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("保存备注失败", "Failed to save the remarks"));
                return;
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRemark1 = new System.Windows.Forms.TextBox();
            this.txtRemark2 = new System.Windows.Forms.TextBox();
            this.txtRemark3 = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(15, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 20);
            this.label1.Text = GlobalHelper.ChangeMessage("备注1", "Remark 1");
            // 
            // txtRemark1
            // 
            this.txtRemark1.Location = new System.Drawing.Point(110, 20);
            this.txtRemark1.Name = "txtRemark1";
            this.txtRemark1.Size = new System.Drawing.Size(260, 23);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(15, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 20);
            this.label2.Text = GlobalHelper.ChangeMessage("备注2", "Remark 2");
            // 
            // txtRemark2
            // 
            this.txtRemark2.Location = new System.Drawing.Point(110, 60);
            this.txtRemark2.Name = "txtRemark2";
            this.txtRemark2.Size = new System.Drawing.Size(260, 23);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(15, 103);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 20);
            this.label3.Text = GlobalHelper.ChangeMessage("备注3", "Remark 3");
            // 
            // txtRemark3
            // 
            this.txtRemark3.Location = new System.Drawing.Point(110, 100);
            this.txtRemark3.Name = "txtRemark3";
            this.txtRemark3.Size = new System.Drawing.Size(260, 23);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(110, 145);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 30);
            this.btnSave.Text = GlobalHelper.ChangeMessage("保存", "Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(270, 145);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormAddRecordRemark
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(390, 195);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtRemark1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtRemark2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtRemark3);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddRecordRemark";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("备注", "Remarks");
            this.Load += new System.EventHandler(this.FormAddRecordRemark_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
