/*
 * Covers a control with a semi-transparent gray layer, optionally centering a loading animation,
 * and hides it again, from any thread. ShowOpaqueLayer creates the layer on its first call, adds
 * it to the parent and remembers that parent. Later calls and HideOpaqueLayer reuse the same layer
 * and marshal to the parent's UI thread when needed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 半透明遮罩层（查询时盖住界面并显示加载动画），可从工作线程调用
    /// </summary>
    public class OpaqueCommand
    {
        /// <summary>
        /// Created on the first show and reused afterwards, so alpha and image from later calls
        /// have no effect.
        /// </summary>
        private OpaqueLayer opaqueLayer = null;
        private Control parentControl = null;

        /// <summary>
        /// 显示遮罩层
        /// </summary>
        /// <param name="parent">要覆盖的控件</param>
        /// <param name="alpha">透明度 0-255</param>
        /// <param name="isShowLoadingImage">是否显示加载动画</param>
        /// <param name="gifPath">加载动画文件</param>
        public void ShowOpaqueLayer(Control parent, int alpha, bool isShowLoadingImage, string gifPath)
        {
            if (parent.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the call, so the layer exists when
                // this returns.
                parent.Invoke(new Action(() => ShowOpaqueLayer(parent, alpha, isShowLoadingImage, gifPath)));
                return;
            }
            if (opaqueLayer == null)
            {
                opaqueLayer = new OpaqueLayer(alpha, isShowLoadingImage, gifPath);
                parent.Controls.Add(opaqueLayer);
                parentControl = parent;
            }
            opaqueLayer.Dock = DockStyle.Fill;
            // BringToFront keeps the layer above controls added to the parent after it was
            // created.
            opaqueLayer.BringToFront();
            opaqueLayer.Enabled = true;
            opaqueLayer.Visible = true;
        }

        /// <summary>
        /// 隐藏遮罩层
        /// </summary>
        public void HideOpaqueLayer()
        {
            // Hiding before any show does nothing.
            if (opaqueLayer == null)
            {
                return;
            }
            if (parentControl.InvokeRequired)
            {
                parentControl.Invoke(new Action(HideOpaqueLayer));
                return;
            }
            opaqueLayer.Visible = false;
            opaqueLayer.Enabled = false;
        }

        /// <summary>
        /// 半透明控件，中间显示加载动画
        /// </summary>
        private class OpaqueLayer : Control
        {
            private int alpha;

            public OpaqueLayer(int alpha, bool isShowLoadingImage, string gifPath)
            {
                this.alpha = alpha;
                // Opaque stops the default background erase, so OnPaint alone fills the area.
                SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.Opaque, true);
                BackColor = Color.Transparent;
                if (isShowLoadingImage && File.Exists(gifPath))
                {
                    PictureBox pictureBox = new PictureBox();
                    pictureBox.BackColor = Color.White;
                    // 通过文件流读取（GDI+ 按文件名打开时不做路径映射）；动画需要流保持打开
                    pictureBox.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(gifPath)));
                    pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
                    pictureBox.Anchor = AnchorStyles.None;
                    Controls.Add(pictureBox);
                }
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    // Lets windows beneath paint first so the gray wash blends over them.
                    cp.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT
                    return cp;
                }
            }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                foreach (Control c in Controls)
                {
                    // Centers each child: in a 400x300 layer, a 100x100 image lands at (150, 100).
                    c.Location = new Point((Width - c.Width) / 2, (Height - c.Height) / 2);
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // Alpha 0 leaves the gray invisible, and 255 fully covers the parent.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, Color.Gray)))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                base.OnPaint(e);
            }
        }
    }
}
