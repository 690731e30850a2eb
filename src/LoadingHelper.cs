/*
 * Shows a small topmost progress window on its own STA thread with its own message loop.
 * ShowLoadingScreen starts that thread and blocks until the form's Shown event fires, so both
 * fields are set before it returns. UpdateLoadingScreen and CloseForm pass work to that thread
 * through BeginInvoke and Invoke, and do nothing when no window is open. The static loadBarmaxnum
 * is shared by every instance and read both when the window opens and on every update.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 进度窗口。窗口在自己的线程和消息循环里运行，界面线程忙于处理时它仍能刷新
    /// </summary>
    public class LoadingHelper
    {
        /// <summary>
        /// 进度条最大值（显示前设置）
        /// </summary>
        public static int loadBarmaxnum = 0;

        private Form loadingForm;
        private ProgressBar progressBar;
        private Thread loadingThread;

        /// <summary>
        /// 显示进度窗口（已显示时不重复打开）
        /// </summary>
        public void ShowLoadingScreen()
        {
            // A second call while the window is open returns at once, leaving the existing window.
            if (loadingForm != null)
            {
                return;
            }
            // Waiting for Shown ensures the form's handle exists before any later Invoke or
            // BeginInvoke reaches it.
            ManualResetEvent shown = new ManualResetEvent(false);
            // A negative maximum is clamped to 0.
            int max = Math.Max(loadBarmaxnum, 0);
            loadingThread = new Thread(() =>
            {
                Form form = new Form();
                form.Text = GlobalHelper.ChangeMessage("请稍候", "Please wait");
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.ControlBox = false;
                form.ShowInTaskbar = false;
                form.TopMost = true;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(360, 70);

                Label label = new Label();
                label.Text = GlobalHelper.ChangeMessage("正在处理，请稍候...", "Processing, please wait...");
                label.SetBounds(15, 10, 330, 20);
                form.Controls.Add(label);

                ProgressBar bar = new ProgressBar();
                bar.SetBounds(15, 35, 330, 22);
                bar.Maximum = max;
                form.Controls.Add(bar);

                // These fields are set on the loading thread; the caller reads them only after
                // shown is signalled.
                progressBar = bar;
                loadingForm = form;
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            loadingThread.IsBackground = true;
            // WinForms needs an STA thread for its message loop; as a background thread it does
            // not keep the process alive.
            loadingThread.SetApartmentState(ApartmentState.STA);
            loadingThread.Start();
            shown.WaitOne();
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        /// <param name="value">当前进度</param>
        public void UpdateLoadingScreen(int value)
        {
            Form form = loadingForm;
            ProgressBar bar = progressBar;
            if (form == null)
            {
                return;
            }
            // BeginInvoke does not wait, so the busy caller is not blocked; with Maximum 50, a
            // value of 70 shows 50 and -3 shows 0.
            form.BeginInvoke(new Action(() =>
            {
                // Maximum is read again so a change to loadBarmaxnum after showing still applies.
                bar.Maximum = Math.Max(loadBarmaxnum, 0);
                bar.Value = Math.Min(Math.Max(value, 0), bar.Maximum);
            }));
        }

        /// <summary>
        /// 关闭进度窗口（未显示时不做处理）
        /// </summary>
        public void CloseForm()
        {
            Form form = loadingForm;
            if (form == null)
            {
                return;
            }
            // Clearing the fields first makes later updates no-ops and lets ShowLoadingScreen open
            // a new window.
            loadingForm = null;
            progressBar = null;
            // Invoke waits until Close runs on the form's thread, which ends Application.Run; Join
            // then waits for that thread to finish.
            form.Invoke(new Action(form.Close));
            loadingThread.Join();
        }
    }
}
