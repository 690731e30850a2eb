/*
 * A TreeView whose nodes show check boxes from construction onward.
 */
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 带复选框的树（选择设备用）
    /// </summary>
    public class TreeViewEnhanced : TreeView
    {
        public TreeViewEnhanced()
        {
            CheckBoxes = true;
        }
    }
}
