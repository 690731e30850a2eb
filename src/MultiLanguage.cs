/*
 * Re-applies a form's designer resources under the current thread's UI culture and saves a chosen
 * language to user settings. LoadLanguage builds one resource manager for the form type and passes
 * it to ApplyItems, which recurses into drop-down items.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 界面多语言：按当前 UI 语言重新加载窗体资源，保存默认语言
    /// </summary>
    public class MultiLanguage
    {
        /// <summary>
        /// 按当前线程的 UI 语言重新应用窗体的资源（控件、菜单项、窗体本身）
        /// </summary>
        /// <param name="form">窗体</param>
        /// <param name="formType">窗体类型（资源所属）</param>
        public static void LoadLanguage(Form form, Type formType)
        {
            // The form type's resources supply every key, so formType must be the designer type of
            // the form.
            ComponentResourceManager resources = new ComponentResourceManager(formType);
            foreach (Control control in form.Controls)
            {
                if (!string.IsNullOrEmpty(control.Name))
                {
                    // Unnamed controls have no resource keys and are skipped.
                    resources.ApplyResources(control, control.Name);
                }
                ToolStrip toolStrip = control as ToolStrip;
                if (toolStrip != null)
                {
                    ApplyItems(resources, toolStrip.Items);
                }
            }
            // The "$this" key holds the form's own text and layout values.
            resources.ApplyResources(form, "$this");
        }

        private static void ApplyItems(ComponentResourceManager resources, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    resources.ApplyResources(item, item.Name);
                }
                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                {
                    // Recursion reaches submenus at any depth.
                    ApplyItems(resources, dropDown.DropDownItems);
                }
            }
        }

        /// <summary>
        /// 保存默认语言，下次启动时使用
        /// </summary>
        /// <param name="lang">zh-CN / en-US / ja-JP</param>
        public static void SetDefaultLanguage(string lang)
        {
            Properties.Settings.Default.DefaultLanguage = lang;
            // Save persists the value so it outlives this run.
            Properties.Settings.Default.Save();
        }
    }
}
