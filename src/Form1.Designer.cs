namespace FaceServerManager
{
    partial class Form1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmiDeviceManager = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiUserGroupManager = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMemberManager = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPicSendState = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLogManager = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUpdateSDK = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetServerIP = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFormInterfaceTableManager = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLangueCH = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLangueEN = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLanguageJp = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDeviceManager,
            this.stmiUserGroupManager,
            this.tsmiMemberManager,
            this.tsmiPicSendState,
            this.tsmiLogManager,
            this.tsmiUpdateSDK,
            this.tsmiSetServerIP,
            this.tsmiFormInterfaceTableManager,
            this.tsmiLanguage});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // tsmiDeviceManager
            // 
            this.tsmiDeviceManager.Name = "tsmiDeviceManager";
            this.tsmiDeviceManager.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiDeviceManager, "tsmiDeviceManager");
            this.tsmiDeviceManager.Click += new System.EventHandler(this.tsmiDeviceManager_Click);
            // 
            // stmiUserGroupManager
            // 
            this.stmiUserGroupManager.Name = "stmiUserGroupManager";
            this.stmiUserGroupManager.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.stmiUserGroupManager, "stmiUserGroupManager");
            this.stmiUserGroupManager.Click += new System.EventHandler(this.stmiUserGroupManager_Click);
            // 
            // tsmiMemberManager
            // 
            this.tsmiMemberManager.Name = "tsmiMemberManager";
            this.tsmiMemberManager.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiMemberManager, "tsmiMemberManager");
            this.tsmiMemberManager.Click += new System.EventHandler(this.tsmiMemberManager_Click);
            // 
            // tsmiPicSendState
            // 
            this.tsmiPicSendState.Name = "tsmiPicSendState";
            this.tsmiPicSendState.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiPicSendState, "tsmiPicSendState");
            this.tsmiPicSendState.Click += new System.EventHandler(this.tsmiPicSendState_Click);
            // 
            // tsmiLogManager
            // 
            this.tsmiLogManager.Name = "tsmiLogManager";
            this.tsmiLogManager.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiLogManager, "tsmiLogManager");
            this.tsmiLogManager.Click += new System.EventHandler(this.tsmiLogManager_Click);
            // 
            // tsmiUpdateSDK
            // 
            this.tsmiUpdateSDK.Name = "tsmiUpdateSDK";
            this.tsmiUpdateSDK.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiUpdateSDK, "tsmiUpdateSDK");
            this.tsmiUpdateSDK.Click += new System.EventHandler(this.tsmiUpdateSDK_Click);
            // 
            // tsmiSetServerIP
            // 
            this.tsmiSetServerIP.Name = "tsmiSetServerIP";
            this.tsmiSetServerIP.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiSetServerIP, "tsmiSetServerIP");
            this.tsmiSetServerIP.Click += new System.EventHandler(this.tsmiSetServerIP_Click);
            // 
            // tsmiFormInterfaceTableManager
            // 
            this.tsmiFormInterfaceTableManager.Name = "tsmiFormInterfaceTableManager";
            this.tsmiFormInterfaceTableManager.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiFormInterfaceTableManager, "tsmiFormInterfaceTableManager");
            this.tsmiFormInterfaceTableManager.Click += new System.EventHandler(this.tsmiFormInterfaceTableManager_Click);
            // 
            // tsmiLanguage
            // 
            this.tsmiLanguage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiLangueCH,
            this.tsmiLangueEN,
            this.tsmiLanguageJp});
            this.tsmiLanguage.Name = "tsmiLanguage";
            this.tsmiLanguage.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            resources.ApplyResources(this.tsmiLanguage, "tsmiLanguage");
            // 
            // tsmiLangueCH
            // 
            this.tsmiLangueCH.Name = "tsmiLangueCH";
            resources.ApplyResources(this.tsmiLangueCH, "tsmiLangueCH");
            this.tsmiLangueCH.Click += new System.EventHandler(this.tsmiLangueCH_Click);
            // 
            // tsmiLangueEN
            // 
            this.tsmiLangueEN.Name = "tsmiLangueEN";
            resources.ApplyResources(this.tsmiLangueEN, "tsmiLangueEN");
            this.tsmiLangueEN.Click += new System.EventHandler(this.tsmiLangueEN_Click);
            // 
            // tsmiLanguageJp
            // 
            this.tsmiLanguageJp.Name = "tsmiLanguageJp";
            resources.ApplyResources(this.tsmiLanguageJp, "tsmiLanguageJp");
            this.tsmiLanguageJp.Click += new System.EventHandler(this.tsmiLanguageJp_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 120000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeviceManager;
        private System.Windows.Forms.ToolStripMenuItem tsmiMemberManager;
        private System.Windows.Forms.ToolStripMenuItem tsmiLogManager;
        private System.Windows.Forms.ToolStripMenuItem tsmiPicSendState;
        private System.Windows.Forms.ToolStripMenuItem stmiUserGroupManager;
        private System.Windows.Forms.ToolStripMenuItem tsmiLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiLangueCH;
        private System.Windows.Forms.ToolStripMenuItem tsmiLangueEN;
        private System.Windows.Forms.ToolStripMenuItem tsmiUpdateSDK;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetServerIP;
        private System.Windows.Forms.ToolStripMenuItem tsmiFormInterfaceTableManager;
        private System.Windows.Forms.ToolStripMenuItem tsmiLanguageJp;
    }
}
