/*
 * Displays one image in a window: assigning userFace stores a Bitmap copy, shows it docked and
 * zoomed on black, and Dispose releases that copy with the form's components.
 */
namespace FaceServerManager
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows one photo large.
    /// </summary>
    public class FormShowFace : Form
    {
        private PictureBox picFace;
        private Image face;

        private System.ComponentModel.IContainer components = null;

        public FormShowFace()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The photo to show. Callers close the stream the image came from, so a copy is kept.
        /// </summary>
        public Image userFace
        {
            get { return face; }
            set
            {
                // The form owns this copy, so the caller may dispose its own image or stream
                // afterwards; the copy is freed in Dispose.
                face = new Bitmap(value);
                picFace.Image = face;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                // Only the image currently held in face is released here.
                if (face != null) face.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.picFace = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picFace)).BeginInit();
            this.SuspendLayout();
            // 
            // picFace
            // 
            this.picFace.BackColor = System.Drawing.Color.Black;
            this.picFace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picFace.Name = "picFace";
            this.picFace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picFace.TabStop = false;
            // 
            // FormShowFace
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(600, 700);
            this.Controls.Add(this.picFace);
            this.MinimizeBox = false;
            this.Name = "FormShowFace";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = GlobalHelper.ChangeMessage("查看照片", "View photo");
            ((System.ComponentModel.ISupportInitialize)(this.picFace)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
