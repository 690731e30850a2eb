using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FaceServerManager.Tests
{
    /// <summary>
    /// One running program for all tests: Form1 on its own UI thread, as Program.Main starts it,
    /// with a fresh copy of the initial database for each test. A timer on the UI thread answers
    /// message boxes and hands every other modal dialog to the test's OnDialog.
    /// </summary>
    static class TestApp
    {
        static Form1 main;
        static readonly object gate = new object();

        /// <summary>Texts of the message boxes shown since the last FreshDb.</summary>
        public static List<string> Boxes = new List<string>();

        /// <summary>The answer given to the next message boxes (the handlers test for OK).</summary>
        public static DialogResult BoxAnswer = DialogResult.OK;

        /// <summary>Called once for each modal dialog (not a message box) that opens.</summary>
        public static Action<Form> OnDialog;

        static readonly HashSet<Form> seen = new HashSet<Form>();

        public static Form1 Main
        {
            get
            {
                lock (gate)
                {
                    if (main == null)
                    {
                        Start();
                    }
                }
                return main;
            }
        }

        public static string Dir { get { return Application.StartupPath; } }

        static void Start()
        {
            NewDataFile();
            var ready = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += Tick;
                timer.Start();
                main = new Form1();
                main.Shown += (s, e) => ready.Set();
                Application.Run(main);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne(60000);
        }

        static void NewDataFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fsm-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            GlobalHelper.Path_Data = Path.Combine(dir, "FaceData.accdb");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Initialdb", "FaceData.accdb"), GlobalHelper.Path_Data);
        }

        /// <summary>
        /// A new, upgraded database, as at a first start, no device loaded, and none of the
        /// folders the program writes beside itself.
        /// </summary>
        public static void FreshDb()
        {
            var m = Main;
            Ui(() =>
            {
                foreach (Form f in m.MdiChildren)
                {
                    f.Close();
                }
                foreach (string folder in new[] { "update_face", "facedata", "Record", "ImportLog" })
                {
                    if (Directory.Exists(Path.Combine(Dir, folder)))
                    {
                        Directory.Delete(Path.Combine(Dir, folder), true);
                    }
                }
                NewDataFile();
                Call(m, "UpdateDataBase");
                GlobalHelper.UpdateGolbalDevlist();
                GlobalHelper.IsOnLineModel = true;
                GlobalHelper.TestModel = 0;
                Boxes.Clear();
                BoxAnswer = DialogResult.OK;
                OnDialog = null;
            });
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Ui(Action action)
        {
            Exception error = null;
            Main.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
            if (error != null)
            {
                throw new Exception("UI: " + error.Message, error);
            }
        }

        static void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.GetType().Name.Contains("MessageBox"))
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Boxes.Add(text != null ? (string)text.GetValue(f) : f.Text);
                    f.DialogResult = BoxAnswer;
                }
                else if (f.Modal && !seen.Contains(f) && OnDialog != null)
                {
                    seen.Add(f);
                    // Posted, so that this timer keeps answering the boxes the dialog opens.
                    var handler = OnDialog;
                    f.BeginInvoke((MethodInvoker)(() => handler(f)));
                }
            }
        }

        /// <summary>Calls a (private) method of the program, as its event wiring does.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>Clicks a handler that takes (sender, EventArgs).</summary>
        public static void Click(object target, string handler)
        {
            Call(target, handler, null, EventArgs.Empty);
        }

        /// <summary>A (private) field of a form, e.g. a control.</summary>
        public static T Get<T>(object target, string name)
        {
            var field = target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return (T)field.GetValue(target);
        }

        public static string Http(string path, string body = null)
        {
            using (var web = new WebClient())
            {
                web.Encoding = System.Text.Encoding.UTF8;
                string url = "http://127.0.0.1:30000/" + path;
                return body == null ? web.DownloadString(url) : web.UploadString(url, body);
            }
        }
    }
}
