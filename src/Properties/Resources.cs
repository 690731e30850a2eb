using System.Drawing;

namespace FaceServerManager.Properties
{
    /// <summary>
    /// 程序用到的图片资源
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// 表格照片列的默认图标（空白 32x32 占位图）
        /// </summary>
        internal static Bitmap _00274_32x32x8BPP_
        {
            get { return new Bitmap(32, 32); }
        }
    }
}
