/*
 * Lets the user pick or type the server IP and stores it in the program's config file. Load lists
 * the IPv4 addresses of interfaces that are up and preselects the saved SetLocalIP value, or else
 * the first address. Save accepts only an IPv4 address that parses, then adds or updates the
 * SetLocalIP key and saves the file. It then clears the cached appSettings so that a later
 * ConfigurationManager read sees the new value.
 */
namespace FaceServerManager
{
    using System;
    using System.Configuration;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Sets the IP the HTTP service listens on: saved as appSettings SetLocalIP in the program's
    /// config file, which Form1 reads again after OK.
    /// </summary>
    public class FormSetIP : Form
    {
        private Label label1;
        private ComboBox cmbIP;
        private Button btnSave;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public FormSetIP()
        {
            this.InitializeComponent();
        }

        private void FormSetIP_Load(object sender, EventArgs e)
        {
            // The machine's IPv4 addresses to pick from; any other address can be typed.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are not up, such as an unplugged adapter, are skipped, so their
                // addresses are not offered.
                if (ni.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation ua in ni.GetIPProperties().UnicastAddresses)
                {
                    // Only IPv4 is kept, loopback included when its interface is up; the Contains
                    // check stops an address shared by two interfaces from appearing twice.
                    if (ua.Address.AddressFamily == AddressFamily.InterNetwork && !cmbIP.Items.Contains(ua.Address.ToString()))
                    {
                        cmbIP.Items.Add(ua.Address.ToString());
                    }
                }
            }

            string setIP = ConfigurationManager.AppSettings["SetLocalIP"];
            if (!string.IsNullOrEmpty(setIP))
            {
                cmbIP.Text = setIP;
            }
            else if (cmbIP.Items.Count > 0)
            {
                cmbIP.SelectedIndex = 0;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            IPAddress ip;
            // Form1 builds the prefix "http://" + ip + ":30000/", so only an IPv4 address fits.
            if (!IPAddress.TryParse(cmbIP.Text.Trim(), out ip) || ip.AddressFamily != AddressFamily.InterNetwork)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("IP地址格式不正确", "The IP address is not valid"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.AppSettings.Settings["SetLocalIP"] == null)
            {
                config.AppSettings.Settings.Add("SetLocalIP", ip.ToString());
            }
            else
            {
                config.AppSettings.Settings["SetLocalIP"].Value = ip.ToString();
            }
            // Modified mode writes only the changed settings back to the config file next to the
            // executable.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing: drop its cached configuration so the next read
            // loads the saved file.
            if (Type.GetType("Mono.Runtime") != null)
            {
                object configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                FieldInfo cfg = configSystem.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic);
                if (cfg != null)
                {
                    cfg.SetValue(configSystem, null);
                }
            }

            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #region Windows Form Designer generated code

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
            this.cmbIP = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 24);
            this.label1.Name = "label1";
            this.label1.Text = GlobalHelper.ChangeMessage("服务器IP", "Server IP");
            // 
            // cmbIP
            // 
            this.cmbIP.FormattingEnabled = true;
            this.cmbIP.Location = new System.Drawing.Point(110, 20);
            this.cmbIP.Name = "cmbIP";
            this.cmbIP.Size = new System.Drawing.Size(190, 20);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(110, 62);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 28);
            this.btnSave.Text = GlobalHelper.ChangeMessage("保存", "Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(210, 62);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 28);
            this.btnCancel.Text = GlobalHelper.ChangeMessage("取消", "Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormSetIP
            // 
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 108);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbIP);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetIP";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = GlobalHelper.ChangeMessage("设置服务器IP", "Set server IP");
            this.Load += new System.EventHandler(this.FormSetIP_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
