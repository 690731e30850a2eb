/*
 * Runs the main MDI window of the face server and, in online mode, an HTTP endpoint on port 30000
 * that face devices call to register, fetch queued commands, report command results, upload access
 * records, verify people and sync time. The constructor sets the UI culture, makes sure the Access
 * database file exists and its schema is current, loads the shared device list, picks a local IP
 * and starts the listener on its own thread. Each request is then handled on a new thread by
 * CommandOperater, which looks the device up by SN in GlobalHelper.DeviceList and checks an MD5
 * signature built by GetSign. The menu handlers swap the single MDI child window, and a two-minute
 * timer marks devices offline when they stop calling in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaceServerManager
{
    /// <summary>
    /// 服务器主体界面,主要是界面UI加载,公共参数的设置,http接口请求的接收与发送处理。
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Order matters here: the optional file-dialog step, then the culture, then the database,
        /// then the device list, and only then the listener, because the request handlers read
        /// GlobalHelper.DeviceList as soon as the listener accepts a call.
        /// </summary>
        public Form1()
        {

            // Only the exact value "1" turns on the step below; a missing key or any other value
            // skips it.
            var OpenFileDialogError = ConfigurationManager.AppSettings["OpenFileDialogError"];

            if (OpenFileDialogError == "1")
            {
                try
                {
                    // The caption set here must match the string passed to FindWindow below,
                    // because the window is found again by its title alone.
                    openFileDialog = new OpenFileDialog();
                    openFileDialog.InitialDirectory = Application.StartupPath; //初始化路径
                    openFileDialog.Filter = "All|*.*";
                    openFileDialog.Title = "Open defult";

                    // The dialog is shown on its own STA background thread so that ShowDialog
                    // blocks that thread and not the constructor; being a background thread it
                    // does not keep the process alive.
                    invokeThread = new Thread(new ThreadStart(ShowOpenFileDialog));
                    invokeThread.SetApartmentState(ApartmentState.STA);
                    invokeThread.IsBackground = true;
                    invokeThread.Start();
                    // The fixed 700 ms wait gives the dialog time to appear; if it has not
                    // appeared yet, FindWindow returns IntPtr.Zero and the dialog is left open.
                    Thread.Sleep(700);

                    IntPtr ptFrom = FindWindow(null, "Open defult");
                    if (ptFrom != IntPtr.Zero)
                    {
                        // 0x0010 is the Win32 WM_CLOSE message; PostMessage queues it without
                        // waiting, so the dialog thread closes the window and its ShowDialog call
                        // returns.
                        PostMessage(ptFrom, 0x0010, IntPtr.Zero, IntPtr.Zero);
                    }
                    
                }
                catch (Exception E)
                {
                    
                }
            }

            // This try covers InitializeComponent, the database steps and the listener start; any
            // failure in them ends up in the single catch below, which only shows a message box,
            // so the form still opens.
            try
            {
                InitializeComponent();

                // The saved DefaultLanguage setting picks the UI culture; a value other than
                // zh-CN, en-US or ja-JP leaves the thread cultures unchanged.
                string setLanguage = FaceServerManager.Properties.Settings.Default.DefaultLanguage;
                //切换显示语言
                if (setLanguage == "zh-CN")
                {
                    tsmiLanguage.Text = "中英文切换";

                    // CurrentUICulture drives which resources the forms load, while
                    // DefaultThreadCurrentCulture also sets the culture of threads started later,
                    // such as the request threads.
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
                    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("zh-CN");
                }
                else if (setLanguage == "en-US")
                {
                    tsmiLanguage.Text = "Change Language";
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
                }
                else if (setLanguage == "ja-JP")
                {
                    tsmiLanguage.Text = "Change Language";
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("ja-JP");
                    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("ja-JP");
                }
                //加载语言
                MultiLanguage.LoadLanguage(this, typeof(FaceServerManager.Form1));

                // The raw setting value is passed on even when it matched none of the three cases
                // above.
                LanguageHelper.LoadLanguage(setLanguage);
                //初始化数据库
                if (!File.Exists(GlobalHelper.Path_Data))
                {
                    // The empty template database is copied only when no data file exists yet, so
                    // an existing database is never replaced; UpdateDataBase must run after this
                    // because it opens that file.
                    File.Copy(Application.StartupPath + "\\Initialdb\\FaceData.accdb", GlobalHelper.Path_Data);
                }
                // Loads the devices into the shared GlobalHelper.DeviceList that every request
                // handler and timer1_Tick loop over.
                UpdateDataBase();
                //获取一下设备信息
                GlobalHelper.UpdateGolbalDevlist();

                //进行服务启动
                //获取本地IP
                if (GlobalHelper.IsOnLineModel)
                {
                    // A non-empty SetLocalIP in the app settings is used as the listening address
                    // without asking.
                    var setIP = ConfigurationManager.AppSettings["SetLocalIP"];
                    // A missing key gives null, which is not equal to "", so it takes this branch
                    // as well.
                    if (setIP != "")
                    {
                        localIP = setIP;
                    }
                    else
                    {
                        // With no configured IP the user is asked; on OK the value is read back
                        // from the app settings.
                        FormSetIP frm = new FormSetIP();
                        DialogResult dialogResult = frm.ShowDialog();
                        // Any result other than OK (for example the dialog being cancelled) falls
                        // through to picking an address from the network adapters.
                        if (dialogResult == DialogResult.OK)
                        {
                            //获取IP
                            setIP = ConfigurationManager.AppSettings["SetLocalIP"];
                            localIP = setIP;
                        }
                        else
                        {
                            //默认IP段可以使用；
                            string localHostName = Dns.GetHostName();

                            System.Net.IPAddress[] addressList = Dns.GetHostAddresses(localHostName);
                            // Queries the WMI class Win32_NetworkAdapterConfiguration, which gives
                            // one object per network adapter with its addresses, subnets and
                            // gateways as string arrays.
                            System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");//获取网卡设备的WMI类信息
                            System.Management.ManagementObjectCollection moc = mc.GetInstances(); //枚举所有描述指定WMI类(Win32_NetworkAdapterConfiguration)的实例，返回ManagementObjectCollection

                            foreach (System.Management.ManagementBaseObject mo in moc)
                            {
                                // Only the first adapter with IP enabled is used; the break below
                                // stops the loop after it whatever the outcome.
                                if ((bool)mo["IpEnabled"]) //获取单网卡绑定的所有IP
                                {
                                    string subnet = ((string[])mo["IPsubnet"])[0]; //获取子网

                                    // Without a default gateway no address can be matched, and the
                                    // fallback below takes the adapter's first address.
                                    if (mo["defaultipgateway"] != null)
                                    {
                                        string gateway = ((string[])mo["defaultipgateway"])[0]; //默认网关IP
                                        for (int i = 0; i < ((string[])mo["IPAddress"]).Length; i++)
                                        {
                                            string ip = ((string[])mo["IPAddress"])[i];
                                            // An address with a dot is treated as IPv4; IPv6
                                            // entries have colons and so no dot here.
                                            if (ip.IndexOf(".") > 0) //不为IPv6地址，则设置IP地址
                                            {
                                                // Compares everything before the last dot, i.e. the
                                                // first three octets: address a.b.c.25 with gateway
                                                // a.b.c.1 gives "a.b.c" on both sides, so it is
                                                // chosen. If several addresses match, the last one
                                                // wins.
                                                if (ip.Remove(ip.LastIndexOf(".")) == gateway.Remove(gateway.LastIndexOf(".")))
                                                {
                                                    localIP = ip;
                                                }
                                            }
                                        }
                                    }
                                    // When no address shares the gateway's prefix, the first entry
                                    // of IPAddress is used, which may be IPv6.
                                    if (localIP == "")
                                    {
                                        localIP = ((string[])mo["IPAddress"])[0];
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // With no address found, no listener is started and the window title later
                    // shows an empty host.
                    if (localIP != "")
                    {
                        //启动http服务
                        httpPostRequest.Prefixes.Add(@"http://" + localIP + ":30000/");
                        // The prefix binds to that one address only; a device calling another
                        // address of this host is not served.
                        httpPostRequest.Start();

                        // The listener loop runs on a foreground thread; it ends with the process
                        // when Form1_FormClosed calls Environment.Exit.
                        var listenThread = new Thread(httpPostRequestHandle);
                        listenThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                //捕获错误主要防止端口启动失败
                int code = 0;
                // HttpListener failures come as HttpListenerException, which derives from
                // Win32Exception; the inner exception is checked as well in case the error was
                // wrapped.
                var sysex = ex as System.ComponentModel.Win32Exception;
                if (sysex == null)
                {
                    sysex = ex.InnerException as System.ComponentModel.Win32Exception;
                }

                if (sysex != null)
                {
                    code = sysex.ErrorCode;
                }

                // For error code 1214 the message names the IP and suggests changing it or the
                // network, and localIP is cleared so the title shows no host; every other failure
                // just shows its message.
                if (code == 1214)
                {
                    MessageBox.Show(localIP + ":" + ex.Message + GlobalHelper.ChangeMessage("修改IP或者切换其他网络", "Modify IP or switch other networks"));
                    localIP = "";
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }

            }

        }

        /// <summary>
        /// Thread used only for the optional startup file dialog in the constructor.
        /// </summary>
        private Thread invokeThread;

        /// <summary>
        /// Replaced in the constructor when the dialog step is turned on; otherwise this instance
        /// is never shown.
        /// </summary>
        OpenFileDialog openFileDialog = new OpenFileDialog();

        //寻找是否存在已经打开的文件对话框
        [System.Runtime.InteropServices.DllImport("user32.dll")]//因为要使用dll里的API，所以，先导入命名空间System.Runtime.InteropServices；
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);//声明API　

        //关闭弹框
        [System.Runtime.InteropServices.DllImport("user32.dll")]//因为要使用dll里的API，所以，先导入命名空间System.Runtime.InteropServices；
        private static extern IntPtr PostMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);//声明API　

        /// <summary>
        /// Exceptions are swallowed so a failure on the dialog thread cannot end the process.
        /// </summary>
        private void ShowOpenFileDialog()
        {
            try
            {
                openFileDialog.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// The one MDI child that is open; each menu handler closes it before opening a new one, so
        /// at most one child is shown at a time.
        /// </summary>
        public Form CurrentMdiChild;//当前活动窗体

        /// <summary>
        /// Empty string means no listening address was found; it is also appended to the window
        /// title.
        /// </summary>
        private string localIP = "";//服务器IP地址

        /// <summary>
        /// Controls the request loop; nothing in the shown code sets it to false.
        /// </summary>
        private bool ContinueListen = true;

        /// <summary>
        /// Static, so the single listener is shared by all Form1 instances; its prefix is added
        /// once in the constructor.
        /// </summary>
        private static HttpListener httpPostRequest = new HttpListener();

        #region http接口主要处理
        //http监听请求进行循环
        private void httpPostRequestHandle()
        {
            // Accepts requests one at a time and hands each to its own thread, so a slow request
            // does not block the next accept.
            while (ContinueListen)
            {
                // GetContext blocks until a request arrives; if the listener is stopped it throws,
                // and that exception is not caught in this loop.
                var requestContext = httpPostRequest.GetContext();
                // The context is passed as the thread parameter so each thread works on its own
                // request.
                Thread processrequestThread = new Thread(new ParameterizedThreadStart((requestcontext) =>
                {
                    HttpListenerContext RequestContext = (HttpListenerContext)requestcontext;
                    byte[] bytes = new byte[0];
                    try
                    {
                        bytes = CommandOperater(RequestContext);
                        // Every handled request answers HTTP 200; success or failure is carried in
                        // the _code field of the JSON body (0 ok, 1 server error, 2 not registered
                        // or bad sign).
                        RequestContext.Response.StatusCode = 200;
                        RequestContext.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                        RequestContext.Response.ContentType = "application/json";
                        requestContext.Response.ContentEncoding = Encoding.UTF8;

                        // Content length is set before writing; an empty byte array gives an empty
                        // 200 response.
                        RequestContext.Response.ContentLength64 = bytes.Length;

                        Stream output = RequestContext.Response.OutputStream;

                        output.Write(bytes, 0, bytes.Length);

                        // Closing the output stream sends the response to the device.
                        output.Close();

                    }
                    catch (Exception ex)
                    {
                        // If writing fails, the connection is dropped instead of sending a partial
                        // response.
                        RequestContext.Response.Abort();
                    }
                }));
                // Runs CommandOperater on the new thread, so several requests, and the UI thread's
                // timer, can touch the same device objects at the same time.
                processrequestThread.Start(requestContext);//请求时异步进行处理
            }
        }

        //处理要求命令
        private byte[] CommandOperater(HttpListenerContext RequestContext)
        {
            // The action name is the last path segment of the URL: "/x/getCmd" gives Segments
            // ["/", "x/", "getCmd"] and index 2 is "getCmd"; "/getCmd" gives ["/", "getCmd"] and
            // index 1. All name comparisons below use ToLower, so case does not matter.
            string actname = "";//请求的参数

            //判断请求的地址类型，adms/icloud
            if (RequestContext.Request.Url.Segments.Length > 2)
            {
                //adms
                actname = RequestContext.Request.Url.Segments[2];//接口名称
            }
            else
            {
                //icloud
                actname = RequestContext.Request.Url.Segments[1];
            }

            // The raw query string is kept only for the interface log entries written by
            // attNotice.
            string querystr = RequestContext.Request.Url.Query;//参数
            //处理接口数据
            byte[] bytes = new byte[0];

            //接收的参数
            System.Collections.Specialized.NameValueCollection unencodedQueries = RequestContext.Request.QueryString;//Http get 请求的参数 
            // Holds sn, time, body and the device key for GetSign; each signed action fills it
            // before computing the expected sign.
            JalraroBackDataModel jalraroBackData = new JalraroBackDataModel();

            try
            {
                // A request without sn makes ToString throw; the catch below then answers _code 1.
                string sn = unencodedQueries["sn"].ToString();

                Console.WriteLine(sn + "  " + actname.ToLower() + ":" + DateTime.Now + ":" + DateTime.Now.Second);

                var isChecked = false;

                // Any call from a known SN marks the device as started and online and stamps
                // LastConnTime, whatever the action and even if its signature later fails;
                // timer1_Tick reads this time to mark devices offline.
                foreach (var devInfo in GlobalHelper.DeviceList)
                {
                    if (devInfo.SN == sn)
                    {
                        //更新设备的访问时间，状态都为在线
                        try
                        {
                            string errMes = "";
                            DeviceManager devmanager = new DeviceManager();
                            // ChangeMessage picks the Chinese or English text, so the stored state
                            // follows the current UI language.
                            devInfo.State = GlobalHelper.ChangeMessage("启动", "Start Up");
                            devInfo.IsOnline = GlobalHelper.ChangeMessage("在线", "On Line");
                            devInfo.LastConnTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            devmanager.UpdateDeviceState(devInfo, out errMes);
                        }
                        catch (Exception ex)
                        {
                            var errmes = ex.Message;
                        }
                    }
                }

                // The six listed actions check registration in their own branches; every other
                // action, including attNotice and unknown names, gets the generic check here.
                if (actname.ToLower() != "registerDevice".ToLower()
                && actname.ToLower() != "getCmd".ToLower()
                && actname.ToLower() != "updateCmdResult".ToLower()
                && actname.ToLower() != "syncTime".ToLower()
                && actname.ToLower() != "attLog".ToLower()
                && actname.ToLower() != "verify".ToLower())
                {
                    //判断设备是否注册
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            isChecked = true;
                        }
                    }

                    // This sets the "not registered" reply, but later branches may still run and
                    // overwrite bytes.
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }
                }

                // attNotice only writes an interface log entry when test mode is on, marking
                // whether the sign matched; it never sets bytes, so a known device gets an empty
                // 200 response.
                if (actname.ToLower() == "attNotice".ToLower())
                {
                    //出入通知接口
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            // TestModel 0 turns logging off; any other value turns it on.
                            if (GlobalHelper.TestModel != 0)
                            {
                                Stream streamIn = RequestContext.Request.InputStream;
                                StreamReader readerIn = new StreamReader(streamIn, Encoding.UTF8);
                                string body = readerIn.ReadToEnd();

                                jalraroBackData.sn = sn;
                                jalraroBackData.time = unencodedQueries["time"].ToString();
                                jalraroBackData.body = body;
                                jalraroBackData.encryptKey = devInfo.EncryptKey;

                                //是否生成请求日志
                                InterfaceAcceptTabelInfo TableInfo = new InterfaceAcceptTabelInfo();
                                TableInfo.InterfaceName = actname.ToLower();
                                TableInfo.VisitTime = System.DateTime.Now.ToString();
                                TableInfo.DevSN = sn;

                                string errmes = "";
                                // The body used here is the raw one; the other signed actions
                                // replace newlines with "_" before signing.
                                var retorignSgin = GetSign(jalraroBackData);
                                var receiveSgin = unencodedQueries["sign"].ToString();
                                if (receiveSgin == retorignSgin)
                                {
                                    TableInfo.ErrorMsg = "true: " + querystr;
                                }
                                else
                                {
                                    TableInfo.ErrorMsg = "EncryptKey Error:" + querystr;
                                }
                                InterfaceAcceptManager InterfaceTableManager = new InterfaceAcceptManager();
                                InterfaceTableManager.AddInterfaceVisitRecord(TableInfo, out errmes);
                            }
                        }
                    }
                }

                // verify answers result 0 when the pin names an existing user that SelectUserNoBan
                // returns, and result 1 otherwise; both answers carry _code 0.
                if (actname.ToLower() == "verify".ToLower())
                {
                    //人员验证
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            Stream streamIn = RequestContext.Request.InputStream;
                            StreamReader readerIn = new StreamReader(streamIn, Encoding.UTF8);
                            string body = readerIn.ReadToEnd();
                            // Newlines are replaced before signing, so the device's sign must be
                            // computed over the body with each "\n" turned into "_"; the replaced
                            // body is also what gets parsed below.
                            body = body.Replace("\n", "_");

                            isChecked = true;

                            jalraroBackData.sn = sn;
                            jalraroBackData.time = unencodedQueries["time"].ToString();
                            jalraroBackData.body = body;
                            jalraroBackData.encryptKey = devInfo.EncryptKey;

                            // The comparison is exact and case-sensitive; GetMD5 returns uppercase
                            // hex, so a lowercase sign from the device does not match.
                            var retorignSgin = GetSign(jalraroBackData);
                            var receiveSgin = unencodedQueries["sign"].ToString();
                            if (receiveSgin == retorignSgin)
                            {
                                // The body must be a JSON object with pin and time fields; a
                                // missing pin throws and the catch below answers _code 1.
                                JObject verifyJobject = (JObject)JsonConvert.DeserializeObject(body);
                                var pin = verifyJobject["pin"].ToString();
                                var verifyTime = verifyJobject["time"].ToString();
                                string senddata = "";

                                int userid = 0;
                                // A pin that is not an integer leaves userid at 0, which the check
                                // below treats as unknown, so it gets result 1.
                                int.TryParse(pin, out userid);
                                UserManager usermanager = new UserManager();
                                var userTable = usermanager.SelectUserNoBan(userid);
                                if (userid > 0 && userTable.Rows.Count > 0)
                                {
                                    //人员存在且未禁用
                                    senddata = JsonConvert.SerializeObject(new
                                    {
                                        _code = 0,
                                        _data = new
                                        {
                                            result = 0
                                        },
                                        _msg = "ok"
                                    });
                                }
                                else
                                {
                                    senddata = JsonConvert.SerializeObject(new
                                    {
                                        _code = 0,
                                        _data = new
                                        {
                                            result = 1
                                        },
                                        _msg = "ok"
                                    });
                                }
                                bytes = Encoding.UTF8.GetBytes(senddata);
                            }
                            else
                            {
                                bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                                {
                                    _code = 2,
                                    _data = JsonConvert.Null,
                                    _msg = "签名值 sign 错误"
                                }));
                            }

                            // Stops at the first device with this SN, so later duplicates are
                            // ignored.
                            break;
                        }
                    }
                    // isChecked was already set for any known SN by the generic check only for
                    // other actions; here it is set only inside the matching branch, so an unknown
                    // SN reaches this reply.
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }
                }

                // Registration returns the device's stored settings; the device must already exist
                // in the device list, as nothing here adds it.
                if (actname.ToLower() == "registerDevice".ToLower())
                {
                    //注册设备
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            isChecked = true;

                            // Convert.ToInt16 throws for values outside -32768..32767 or for
                            // non-numeric text, which turns the whole reply into _code 1.
                            int transinterval = Convert.ToInt16(devInfo.TransInterval.ToString());//传输间隔
                            int uploadAttPic = Convert.ToInt16(devInfo.UploadAttPic);// 上传出入照片状态
                            string encryptKey = devInfo.EncryptKey; //加密key字段，根据通讯协议提供
                            string verifyType = devInfo.VerifyType;//比对策略
                            string offlineAction = devInfo.OfflineAction;//断网动作
                            int attendanceTime = Convert.ToInt16(devInfo.AttendanceTime); // 考勤时间
                            string lightingConfig = devInfo.LightingConfig;
                            string administratorPsw = devInfo.AdministratorPsw;

                            // The anonymous type's member names become the JSON field names the
                            // device reads, so renaming a local variable here changes the
                            // protocol.
                            var result = new { transinterval, uploadAttPic, encryptKey, verifyType, offlineAction, attendanceTime, lightingConfig, administratorPsw };
                            string senddata = JsonConvert.SerializeObject(new
                            {
                                _code = 0,
                                _data = result,
                                _msg = "ok"
                            });
                            bytes = Encoding.UTF8.GetBytes(senddata);
                            break;
                        }
                    }
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }

                }

                // getCmd returns up to GlobalHelper.Numberoforders waiting commands for the device
                // in the order SelectComTable returns them; their state is not changed here, only
                // by updateCmdResult.
                if (actname.ToLower() == "getCmd".ToLower())
                {
                    //查询设备的命令集
                    CommandListManager manager = new CommandListManager();
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            isChecked = true;

                            //查找设备对应的命令任务
                            string senddata = "";
                            // dicComState and dicComType map Chinese labels to the codes stored in
                            // the database; a label missing from the dictionary throws
                            // KeyNotFoundException.
                            var result = manager.SelectComTable(devInfo.ID, GlobalHelper.dicComState["等待"], "", 0);
                            int comcount = result.Rows.Count;
                            // Caps the batch: with 12 waiting rows and Numberoforders 10, the loop
                            // sends rows 0 to 9 and the rest wait for the next poll.
                            if (comcount > GlobalHelper.Numberoforders)
                            {
                                comcount = GlobalHelper.Numberoforders;
                            }

                            var comList = new List<JToken>();
                            for (int i = 0; i < comcount; i++)
                            {
                                string comdata = ""; //命令数据内容

                                comdata = result.Rows[i]["CommandContent"].ToString();
                                // For photo push commands the stored JSON gets a TMP field holding
                                // the photo file as JPEG Base64; the file is read at send time,
                                // not when the command was queued.
                                if (result.Rows[i]["ComType"].ToString() == GlobalHelper.dicComType["下发"])
                                {
                                    //下发照片的
                                    var filepath = result.Rows[i]["photopath"].ToString();
                                    JObject photoJobject = (JObject)JsonConvert.DeserializeObject(comdata);
                                    // ImgToBase64String returns null when the file cannot be read,
                                    // which JSON.NET writes as TMP: null.
                                    photoJobject["TMP"] = ImgToBase64String(filepath);
                                    comdata = JsonConvert.SerializeObject(photoJobject);
                                }

                                // Each CommandContent must be a JSON object; an array or invalid
                                // JSON throws and the whole reply becomes _code 1.
                                comList.Add((JObject)JsonConvert.DeserializeObject(comdata));
                            }

                            // Replies { cmd: [...] } even with no waiting commands, as an empty
                            // array.
                            senddata = JsonConvert.SerializeObject(new
                            {
                                _code = 0,
                                _data = new
                                {
                                    cmd = new JArray(comList)
                                },
                                _msg = "ok"
                            });
                            bytes = Encoding.UTF8.GetBytes(senddata);

                            break;
                        }
                    }
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }

                }

                // The body is a JSON array with one object per executed command; each must carry C
                // (command ID) and cmdResult, and msg when cmdResult is "-1".
                if (actname.ToLower() == "updateCmdResult".ToLower())
                {
                    //返回命令结果
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            Stream streamIn = RequestContext.Request.InputStream;
                            StreamReader readerIn = new StreamReader(streamIn, Encoding.UTF8);
                            string body = readerIn.ReadToEnd();
                            // The newline replacement applies to both signing and parsing here,
                            // since body itself is reassigned.
                            body = body.Replace("\n", "_");

                            isChecked = true;

                            jalraroBackData.sn = sn;
                            jalraroBackData.time = unencodedQueries["time"].ToString();
                            jalraroBackData.body = body;
                            jalraroBackData.encryptKey = devInfo.EncryptKey;

                            var retorignSgin = GetSign(jalraroBackData);
                            var receiveSgin = unencodedQueries["sign"].ToString();
                            if (receiveSgin == retorignSgin)
                            {
                                CommandListManager manager = new CommandListManager();
                                JArray jarr = JArray.Parse(body);
                                // Converting to a DataTable takes the columns from the objects; a
                                // field missing from the data makes the dr[...] lookup below
                                // throw.
                                DataTable tb = JsonConvert.DeserializeObject<DataTable>(jarr.ToString());
                                //更新执行结果
                                foreach (DataRow dr in tb.Rows)
                                {
                                    // C holds the command ID as sent back by the device.
                                    var id = dr["C"].ToString();
                                    var result = dr["cmdResult"].ToString();
                                    string cs = "1";
                                    string msg = "";

                                    // Any cmdResult other than "-1" is stored as state "1",
                                    // including values other than "0"; msg is read only for
                                    // failures.
                                    if (result == "-1")
                                    {
                                        msg = dr["msg"].ToString();
                                        cs = "-1";
                                    }
                                    else if (result == "0")
                                    {
                                        cs = "1";
                                    }
                                    string errmes = "";
                                    manager.UpdateCommand(id, cs, msg, out errmes);
                                    // The command row is read back after the update so its new
                                    // State is copied to the send-state record; an ID with no row
                                    // makes Rows[0] throw, the reply becomes _code 1, and rows
                                    // already updated stay updated.
                                    var comInfoTable = manager.SelectComTableByComID(Convert.ToInt64(id));
                                    var userid = int.Parse(comInfoTable.Rows[0]["UserID"].ToString());
                                    var comtype = comInfoTable.Rows[0]["ComType"].ToString();
                                    // Only push, ban and delete commands touch the per-user send
                                    // state; other command types just get their own state updated.
                                    var arr = new string[] { GlobalHelper.dicComType["下发"], GlobalHelper.dicComType["禁用"], GlobalHelper.dicComType["删除"] };
                                    if (arr.Contains(comtype))
                                    {
                                        //根据命令类型更新状态
                                        SendState4FaceInfo SendStateInfo = new SendState4FaceInfo();

                                        UserManager emmanager = new UserManager();

                                        SendStateInfo.UserID = userid;
                                        SendStateInfo.DevID = devInfo.ID;
                                        // Push commands record the state in IsSend and SendCom;
                                        // ban commands use IsBan and BanCom; delete commands pass
                                        // only UserID and DevID to UpdateSendState.
                                        if (comtype == GlobalHelper.dicComType["下发"].ToString())
                                        {
                                            SendStateInfo.IsSend = comInfoTable.Rows[0]["State"].ToString();
                                            SendStateInfo.SendCom = msg;

                                        }
                                        if (comtype == GlobalHelper.dicComType["禁用"].ToString())
                                        {
                                            SendStateInfo.IsBan = comInfoTable.Rows[0]["State"].ToString();
                                            SendStateInfo.BanCom = msg;

                                        }

                                        // The errmes output is not checked, so a failed state
                                        // update does not change the ok reply.
                                        emmanager.UpdateSendState(SendStateInfo, out errmes);
                                    }


                                }

                                // The ok reply is sent only after all rows are processed.
                                string senddata = JsonConvert.SerializeObject(new
                                {
                                    _code = 0,
                                    _data = JsonConvert.Null,
                                    _msg = "ok"
                                });
                                bytes = Encoding.UTF8.GetBytes(senddata);
                            }
                            else
                            {
                                bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                                {
                                    _code = 2,
                                    _data = JsonConvert.Null,
                                    _msg = "签名值 sign 错误"
                                }));
                            }

                            break;
                        }
                    }
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }


                }

                // attLog stores uploaded access records and their photos; the reply is ok only
                // when every row is saved, otherwise the throw below turns it into _code 1.
                if (actname.ToLower() == "attLog".ToLower())
                {
                    //上传出入记录
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            // In test mode each attLog call is logged before the sign check, with
                            // an empty ErrorMsg.
                            if (GlobalHelper.TestModel != 0)
                            {
                                //是否生成请求日志
                                InterfaceAcceptTabelInfo TableInfo = new InterfaceAcceptTabelInfo();
                                TableInfo.InterfaceName = actname.ToLower();
                                TableInfo.VisitTime = System.DateTime.Now.ToString();
                                TableInfo.DevSN = sn;
                                TableInfo.ErrorMsg = "";

                                string errmes = "";
                                InterfaceAcceptManager InterfaceTableManager = new InterfaceAcceptManager();
                                InterfaceTableManager.AddInterfaceVisitRecord(TableInfo, out errmes);
                            }
                            isChecked = true;

                            jalraroBackData.sn = sn;
                            jalraroBackData.time = unencodedQueries["time"].ToString();
                            Stream streamIn = RequestContext.Request.InputStream;
                            StreamReader readerIn = new StreamReader(streamIn, Encoding.UTF8);
                            // The sign uses the body with newlines replaced, while JArray.Parse
                            // below reads the original body.
                            string body = readerIn.ReadToEnd();
                            //换行符转换成“_”
                            jalraroBackData.body = body.Replace("\n", "_");
                            jalraroBackData.encryptKey = devInfo.EncryptKey;

                            var retorignSgin = GetSign(jalraroBackData);
                            var receiveSgin = unencodedQueries["sign"].ToString();

                            long NoCountRecordID = 0;

                            string senddata = "";
                            // On a sign mismatch nothing is stored and _code 2 is returned.
                            if (receiveSgin == retorignSgin)
                            {
                                DeviceManager devmanager = new DeviceManager();
                                RecordManager recordmanger = new RecordManager();

                                // The body must be a JSON array of record objects with at least
                                // record_id, pin, time and temperature; optional columns are
                                // tested with Columns.Contains below.
                                JArray jarr = JArray.Parse(body);
                                DataTable tb = JsonConvert.DeserializeObject<DataTable>(jarr.ToString());
                                //保存出入记录
                                foreach (DataRow dr in tb.Rows)
                                {
                                    RecordInfo recordInfo = new RecordInfo();

                                    recordInfo.DevID = devInfo.ID;
                                    recordInfo.RecordIndex = NoCountRecordID + 1;
                                    recordInfo.RecordID = Convert.ToInt64(dr["record_id"].ToString());

                                    int userid = 0;
                                    int.TryParse(dr["pin"].ToString(), out userid);
                                    recordInfo.UserID = userid;

                                    // The device time is 14 digits YYYYMMDDhhmmss; each Insert
                                    // shifts the later text, so index 4 gives "YYYY-", 7 gives
                                    // "YYYY-MM-", 10 adds the space after DD, and 13 and 16 add
                                    // the colons, giving "YYYY-MM-DD hh:mm:ss". A shorter string
                                    // makes Insert throw.
                                    var rtime = dr["time"].ToString();
                                    recordInfo.RecordTime =
                                        rtime.Insert(4, "-").Insert(7, "-").Insert(10, " ").Insert(13, ":")
                                            .Insert(16, ":");

                                    float tmp = 0;
                                    float.TryParse(dr["temperature"].ToString(), out tmp);
                                    recordInfo.Temperature = tmp;
                                    // image_size and the optional fields below are read only when
                                    // the uploaded objects carry that column.
                                    if (tb.Columns.Contains("image_size"))
                                    {
                                        recordInfo.PicSize = Convert.ToInt64(dr["image_size"].ToString());
                                    }
                                    if (tb.Columns.Contains("Image_data"))
                                    {
                                        var imageBase64str = dr["Image_data"].ToString();
                                        // Photos go under Record\<SN>\ in the program folder; the
                                        // folder is created on the first photo from a device.
                                        if (!Directory.Exists(Application.StartupPath + "\\Record\\" + devInfo.SN))
                                        {
                                            Directory.CreateDirectory(Application.StartupPath + "\\Record\\" + devInfo.SN);
                                        }

                                        //照片的名称
                                        recordInfo.PicPath = Application.StartupPath + "\\Record\\" + devInfo.SN + "\\" + recordInfo.RecordID + ".jpg";

                                        // The file is named after RecordID and written with
                                        // FileMode.Create, so a repeated record ID overwrites the
                                        // earlier photo; invalid Base64 throws and fails the whole
                                        // request.
                                        Base64StringToImage(recordInfo.PicPath, imageBase64str);

                                    }

                                    // unupload_num is the device's count of records still waiting
                                    // to upload; each row overwrites the stored value, so the last
                                    // row's number remains.
                                    if (tb.Columns.Contains("unupload_num"))
                                    {
                                        //未上传出入记录条数
                                        int unuploadecount = 0;
                                        int.TryParse(dr["unupload_num"].ToString(), out unuploadecount);

                                        string errmes = "";
                                        devmanager.UpdateUnuploadedRecords(unuploadecount, devInfo.ID, out errmes);
                                    }

                                    // A non-numeric abnormal_temperature leaves the state at 0.
                                    if (tb.Columns.Contains("abnormal_temperature"))
                                    {
                                        //异常温度状态
                                        int temstate = 0;
                                        int.TryParse(dr["abnormal_temperature"].ToString(), out temstate);
                                        recordInfo.Temperature_state = temstate;
                                    }

                                    string errmes2 = "";
                                    // Rows are saved one by one, so rows before a failing one stay
                                    // in the database when the reply becomes _code 1.
                                    if (!recordmanger.AddRecord(recordInfo, out errmes2))
                                    {
                                        //记录存储错误：不回复 ok，设备保留这些记录
                                        throw new Exception(errmes2);
                                    }

                                    // The ok reply is built inside the row loop, so an empty array
                                    // leaves senddata empty and the device gets an empty body.
                                    senddata = JsonConvert.SerializeObject(new
                                    {
                                        _code = 0,
                                        _data = JsonConvert.Null,
                                        _msg = "ok"
                                    });
                                }

                                // Runs once after the loop; bytes holds the ok reply only if at
                                // least one row was saved.
                                bytes = Encoding.UTF8.GetBytes(senddata);
                            }
                            else
                            {
                                bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                                {
                                    _code = 2,
                                    _data = JsonConvert.Null,
                                    _msg = "签名值 sign 错误"
                                }));
                            }

                            break;
                        }
                    }
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }
                }

                // syncTime returns the server's local time as yyyyMMddHHmmss, unless the device's
                // AutoUpdateTime is 0.
                if (actname.ToLower() == "syncTime".ToLower())
                {
                    //同步时间
                    foreach (var devInfo in GlobalHelper.DeviceList)
                    {
                        if (devInfo.SN == sn)
                        {
                            isChecked = true;

                            // With AutoUpdateTime 0 the loop ends without setting bytes, so the
                            // device gets an empty body and keeps its own clock.
                            if (devInfo.AutoUpdateTime == 0)
                            {
                                //终端主动同步时间
                                break;
                            }
                            
                            // There is no break after this, so every device entry with this SN is
                            // visited; each one rebuilds the same reply.
                            string senddata = JsonConvert.SerializeObject(new
                            {
                                _code = 0,
                                _data = new
                                {
                                    dt= DateTime.Now.ToString("yyyyMMddHHmmss"),
                                },
                                _msg = "ok"
                            });
                            bytes = Encoding.UTF8.GetBytes(senddata);
                        }
                    }
                    // isChecked is true only if a matching SN was found above.
                    if (!isChecked)
                    {
                        bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            _code = 2,
                            _data = JsonConvert.Null,
                            _msg = "设备没有注册，请先走注册接口"
                        }));
                    }

                }
            }
            catch (Exception ex)
            {
                // In test mode the failing action, SN and exception text are stored in the
                // interface log table; sn is read without ToString here, so a missing sn is logged
                // as null rather than throwing again.
                if (GlobalHelper.TestModel != 0)
                {
                    //是否生成请求日志
                    InterfaceAcceptTabelInfo TableInfo = new InterfaceAcceptTabelInfo();
                    TableInfo.InterfaceName = actname.ToLower();
                    TableInfo.VisitTime = System.DateTime.Now.ToString();
                    TableInfo.DevSN = unencodedQueries["sn"];
                    TableInfo.ErrorMsg = ex.Message + ex.Message + ex.StackTrace;

                    string errmes = "";
                    InterfaceAcceptManager InterfaceTableManager = new InterfaceAcceptManager();
                    InterfaceTableManager.AddInterfaceVisitRecord(TableInfo, out errmes);
                }

                // The reply for any exception above is _code 1 with the message and stack trace,
                // replacing anything the branches had set.
                bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                {
                    _code = 1,
                    _data = JsonConvert.Null,
                    _msg = "服务器发生错误：" + Environment.NewLine + ex.Message + ex.StackTrace
                }));
            }

            // Empty when no branch produced a reply, for example an unknown action from a
            // registered device.
            return bytes;
        }

        //获取用户信息
        public static string ClientInformation(HttpListenerContext context)
        {
            // Builds a readable line about how the client authenticated; HttpListener only sets
            // User when an authentication scheme is enabled.
            IPrincipal user = context.User;
            if (user == null)
            {
                return "Client authentication is not enabled for this Web server.";
            }

            IIdentity identity = user.Identity;
            if (identity == null)
            {
                return "Client authentication is not enabled for this Web server.";
            }

            string s;

            // Reports the identity name and authentication type when authenticated, and only the
            // name otherwise.
            if (identity.IsAuthenticated)
            {
                s = string.Format("{0} was authenticated using {1}", identity.Name, identity.AuthenticationType);
            }
            else
            {
                s = string.Format("{0} was not authenticated", identity.Name);
            }

            return s;
        }

        #endregion

        #region 加密处理
        /// <summary>
        /// 获取签名：以（asn + time + body + encryptKey）的值拼接成原串，取其MD5
        /// </summary>
        /// <param name="jalraroBack">请求参数</param>
        /// <returns>签名参数</returns>
        private string GetSign(JalraroBackDataModel jalraroBack)
        {
            // The sign is the uppercase MD5 of the four values sorted ordinally and joined; the
            // key names only label the entries and do not appear in the source string.
            String retSrc = String.Empty;
            string backSign = string.Empty;

            // A null argument leaves retSrc empty and the method returns string.Empty.
            if (jalraroBack != null)
            {
                // sn + time + body(keywords + cmdResult + data + msg) 按字母进行升序拼接，最后拼接上 encryptKey，得到源文；
                Dictionary<string, string> dicValues = new Dictionary<string, string>();
                // Dictionary.Add throws on a duplicate key, so each of the four names may appear
                // once.
                dicValues.Add("asn", jalraroBack.sn);
                dicValues.Add("time", jalraroBack.time);
                dicValues.Add("body", jalraroBack.body);
                dicValues.Add("encryptKey", jalraroBack.encryptKey);

                retSrc = GetParamSrc(dicValues);
            }

            // An empty source string skips hashing and the sign is string.Empty.
            if (!string.IsNullOrEmpty(retSrc))
            {
                //获取签名原串并进行MD5摘要
                backSign = GetMD5(retSrc);
            }
            return backSign;
        }

        /// <summary>
        /// 排序组织成串
        /// </summary>
        /// <param name="paramsMap">需要排序的键值对集合</param>
        /// <returns>排序后的串</returns>
        private string GetParamSrc(Dictionary<string, string> paramsMap)
        {
            //按照值的字符序排序，并以值作为新集合的键
            List<KeyValuePair<string, string>> vDic = paramsMap.OrderBy(x => x.Value, new ComparerString()).Select(x => new KeyValuePair<string, string>(x.Value, x.Key)).ToList();

            // Values are sorted with ComparerString, so digits come before uppercase letters,
            // which come before lowercase ones. Example: sn "SN9", time "170", body "[x]", key "k"
            // sort as "170", "SN9", "[x]", "k" and join to "170SN9[x]k".
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in vDic)
            {
                string key = pair.Key;
                // After the swap above the key is the original value, so null or empty values
                // contribute nothing to the string.
                if (String.IsNullOrEmpty(key))
                {
                    continue;
                }
                sb.Append(key);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取 MD5 摘要值 方法一
        /// </summary>
        /// <param name="myString">需要摘要的内容</param>
        /// <returns>MD5的摘要值</returns>
        public static string GetMD5(string myString)
        {
            // Returns null for null, empty or whitespace input instead of a hash.
            string ret = null;
            if (!string.IsNullOrWhiteSpace(myString))
            {
                // The string is hashed as UTF-8 bytes, so the device must sign the same UTF-8
                // text.
                var md5 = new MD5CryptoServiceProvider();
                byte[] data = Encoding.UTF8.GetBytes(myString);
                byte[] result = md5.ComputeHash(data);
                for (int i = 0; i < result.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits, giving 32 characters for the
                    // 16-byte MD5 digest.
                    ret += result[i].ToString("x2");
                }
                // Upper-cased, so the device's sign must be uppercase hex to compare equal.
                ret = ret.ToUpper();
            }
            return ret;
        }

        /// <summary>
        /// 素材图片传base64
        /// </summary>
        /// <param name="Imagefilename"></param>
        /// <returns></returns>
        public string ImgToBase64String(string Imagefilename)
        {
            // Reads the file into memory first, so the Bitmap does not keep the file locked.
            try
            {
                Bitmap bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(Imagefilename)));

                MemoryStream ms = new MemoryStream();
                // The image is always re-encoded as JPEG, whatever format the file had on disk.
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                bmp.Dispose();
                return Convert.ToBase64String(arr);
            }
            catch (Exception)
            {

                // Any failure, such as a missing file or an unreadable image, returns null instead
                // of throwing.
                return null;
            }

        }

        /// <summary>
        /// Base64字符串转图片
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="strbase64">字符串</param>
        public void Base64StringToImage(string path, string strbase64)
        {
            try
            {
                // Throws FormatException for invalid Base64; the rethrow below lets attLog answer
                // with an error instead of ok.
                byte[] arr = Convert.FromBase64String(strbase64);

                // FileMode.Create replaces an existing file of the same name.
                FileStream fs = new FileStream(path, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(arr, 0, arr.Length);
                bw.Close();
                fs.Close();
                fs.Dispose();
            }
            catch (Exception)
            {
                //在请求线程中：不弹框，交给接口返回错误
                throw;
            }
        }

        #endregion

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ends the whole process, including the foreground listener thread and any request
            // threads still running.
            Environment.Exit(0);//退出程序
        }

        //子窗体被选中时
        private void child_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 打开设备管理界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiDeviceManager_Click(object sender, EventArgs e)
        {
            // Closing the previous child first keeps the one-child rule that every menu handler
            // below follows.
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }

            // The child forms receive the main menu strip, so they can work with the parent's
            // menu.
            var frmDeviceManagement = new FormDeviceManagement(menuStrip1);

            CurrentMdiChild = frmDeviceManagement;
            // MdiParent must be set before Show so the form opens inside this window.
            frmDeviceManagement.MdiParent = this;
            frmDeviceManagement.WindowState = FormWindowState.Maximized;
            frmDeviceManagement.FormBorderStyle = FormBorderStyle.FixedDialog;
            frmDeviceManagement.Activated += new EventHandler(child_Activated);
            frmDeviceManagement.Show();
        }

        /// <summary>
        /// 打开人员管理界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiMemberManager_Click(object sender, EventArgs e)
        {
            //判断组别是否已经建立
            UserGroupManager usergroupMenager = new UserGroupManager();

            // Members need a group, so with no group rows the user is sent to the group manager
            // instead.
            var result = usergroupMenager.SelectUserGroup("", 0);
            if (result.Rows.Count <= 0)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("尚未添加组别，请添加后再新增人员", "No group has been added, please add before adding new personnel"));

                // Calls the group menu handler directly; it ignores its sender and event
                // arguments, so nulls are fine.
                stmiUserGroupManager_Click(null, null);
            }
            else
            {
                if (CurrentMdiChild != null)
                {
                    CurrentMdiChild.Close();
                }
                var frmUserManagement = new FormUserManagement(menuStrip1);

                CurrentMdiChild = frmUserManagement;
                frmUserManagement.MdiParent = this;
                frmUserManagement.WindowState = FormWindowState.Maximized;
                frmUserManagement.Activated += new EventHandler(child_Activated);
                frmUserManagement.Show();

            }

        }

        //打开出入记录界面
        private void tsmiLogManager_Click(object sender, EventArgs e)
        {
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }
            var frmShowRecord = new FormShowRecord(menuStrip1);

            CurrentMdiChild = frmShowRecord;
            frmShowRecord.MdiParent = this;
            frmShowRecord.WindowState = FormWindowState.Maximized;
            frmShowRecord.Activated += new EventHandler(child_Activated);
            frmShowRecord.Show();
        }

        //打开人员头像下发状态界面
        private void tsmiPicSendState_Click(object sender, EventArgs e)
        {
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }
            var frmPictureSendState = new FormPictureSendState(menuStrip1);

            CurrentMdiChild = frmPictureSendState;
            frmPictureSendState.MdiParent = this;
            frmPictureSendState.WindowState = FormWindowState.Maximized;
            frmPictureSendState.Activated += new EventHandler(child_Activated);
            frmPictureSendState.Show();
        }

        //组别管理界面打开
        private void stmiUserGroupManager_Click(object sender, EventArgs e)
        {
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }
            var frmUserGroup = new FormUserGroup(menuStrip1);

            CurrentMdiChild = frmUserGroup;
            frmUserGroup.MdiParent = this;
            frmUserGroup.WindowState = FormWindowState.Maximized;
            frmUserGroup.Activated += new EventHandler(child_Activated);
            frmUserGroup.Show();
        }

        //升级SDK界面打开
        private void tsmiUpdateSDK_Click(object sender, EventArgs e)
        {
            // Shown modally and not as an MDI child, so CurrentMdiChild stays as it was.
            FormUploadSDK frmSDK = new FormUploadSDK();
            frmSDK.ShowDialog();
        }

        //升级数据表
        private void UpdateDataBase()
        {
            //检查升级数据表
            DataBaseManager dbmanager = new DataBaseManager();
            // Each step passes {null, null, table, column} to CheckTableExists; a true result
            // leads to creating that table or column, so true stands for "not there yet" and every
            // step runs at most once per database.
            var datas = new object[] { null, null, "UserInfo", "IdentityID" };
            if (dbmanager.CheckTableExists(datas))
            {

                //重新生产不存在的表
                var sql = "ALTER TABLE UserInfo add COLUMN IdentityID varchar(20);";

                // The column is added before its index is created, since the index needs the
                // column.
                dbmanager.UpdateBasebySql(sql);

                sql = " Create Index IdentityID ON UserInfo ([IdentityID])";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "UserInfo", "Sex" };
            if (dbmanager.CheckTableExists(datas))
            {

                //重新生产不存在的表
                var sql = "ALTER TABLE UserInfo add COLUMN Sex int ;";

                dbmanager.UpdateBasebySql(sql);
                
                // Existing rows get Sex -1 so they do not keep a null value.
                var sql2 = "update UserInfo set Sex=-1 where Sex is null";
                
                dbmanager.UpdateBasebySql(sql2);
            }

            datas = new object[] { null, null, "UserInfo", "EmployeeNumber" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE UserInfo add COLUMN EmployeeNumber varchar(30);";

                dbmanager.UpdateBasebySql(sql);

                sql = " Create Index EmployeeNumber ON UserInfo ([EmployeeNumber])";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "Device", "DevName" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE Device add COLUMN DevName varchar(30);";

                dbmanager.UpdateBasebySql(sql);

                sql = " Create Index DevName ON Device ([DevName])";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "Device", "UnuploadedRecords" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE Device add COLUMN UnuploadedRecords int;";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "InterfaceAcceptTabel", null };
            if (dbmanager.CheckTableExists(datas))
            {
                // Uses Access SQL: COUNTER(1, 1) is an auto-number starting at 1 and stepping by
                // 1.
                var sql = "Create TABLE InterfaceAcceptTabel (ID COUNTER(1, 1) CONSTRAINT PK_TVIPLevel26 PRIMARY KEY, InterfaceName varchar(60),DevSN varchar(255),VisitTime Time,ErrorMsg longtext)";

                dbmanager.UpdateBasebySql(sql);

                sql = " Create Index InterfaceName ON InterfaceAcceptTabel ([InterfaceName])";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "TimeTable", null };
            if (dbmanager.CheckTableExists(datas))
            {
                var sql = "Create TABLE TimeTable (ID COUNTER(1, 1) CONSTRAINT PK_TVIPLevel26 PRIMARY KEY, AMStartTime Time,AMEndTime Time,PMStartTime Time,PMEndTime Time)";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "TableColumnsStatus", null };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "Create TABLE TableColumnsStatus (ID COUNTER(1, 1) CONSTRAINT PK_TVIPLevel26 PRIMARY KEY,TableName varchar(50), ColumnsName varchar(50),FieldName varchar(50),IsVisible int)";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "RecordLog", "Temperature_state" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE RecordLog add COLUMN Temperature_state varchar(20);";

                dbmanager.UpdateBasebySql(sql);
            }

            datas = new object[] { null, null, "Device", "AutoUpdateTime" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE Device add COLUMN AutoUpdateTime varchar(5);";

                dbmanager.UpdateBasebySql(sql);
                
                var sql2 = "update Device set AutoUpdateTime='1' where AutoUpdateTime is null";
                
                dbmanager.UpdateBasebySql(sql2);
            }

            datas = new object[] { null, null, "CommandList", "PhotoPath" };
            // CheckColumnsLeng gives the column's size as text; empty text skips the step, and
            // "255", the limit of an Access text field, converts the column to Memo.
            var leng = dbmanager.CheckColumnsLeng(datas);
            if(leng!="")
            { 
	        if(leng=="255")
                {
                    //字段长度不足时改为备注类型
                    var sql = "ALTER TABLE CommandList alter COLUMN PhotoPath Memo;";

                    dbmanager.UpdateBasebySql(sql);
                }
            }

            datas = new object[] { null, null, "RecordLog", "PicPath" };
            var leng2 = dbmanager.CheckColumnsLeng(datas);
            if(leng2!="")
            {
 
                if(leng2=="255")
                {
                //字段长度不足时改为备注类型
                    var sql = "ALTER TABLE RecordLog alter COLUMN PicPath Memo;";
                    dbmanager.UpdateBasebySql(sql);
                }
             }

            datas = new object[] { null, null, "CommandList", "CommandContent" };
            var leng3 = dbmanager.CheckColumnsLeng(datas);
            if (leng3 != "")
            {
                if (leng3 == "255")
                {
                    //字段长度不足时改为备注类型
                    var sql = "ALTER TABLE CommandList alter COLUMN CommandContent Memo;";

                    dbmanager.UpdateBasebySql(sql);
                }
            }

            datas = new object[] { null, null, "RecordLog", "Remark1" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE RecordLog add COLUMN Remark1 Memo;";

                dbmanager.UpdateBasebySql(sql);
            }
            datas = new object[] { null, null, "RecordLog", "Remark2" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE RecordLog add COLUMN Remark2 Memo;";

                dbmanager.UpdateBasebySql(sql);
            }
            datas = new object[] { null, null, "RecordLog", "Remark3" };
            if (dbmanager.CheckTableExists(datas))
            {
                //重新生产不存在的表
                var sql = "ALTER TABLE RecordLog add COLUMN Remark3 Memo;";

                dbmanager.UpdateBasebySql(sql);
            }
        }

        /// <summary>
        /// 加载窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Setting TopMost on and off again brings the window to the front without leaving it
            // always on top.
            TopMost = true;
            TopMost = false;

            if (!GlobalHelper.IsOnLineModel)
            {
                tsmiPicSendState.Visible = false;
            }
            else
            {
                this.Text = this.Text + " http://" + localIP + ":30000/";
            }

            // Starts the offline check; the designer sets its interval to 120000 ms, i.e. every
            // two minutes.
            timer1.Start();

            // The interface log menu appears only in test mode, matching the logging in
            // CommandOperater.
            if (GlobalHelper.TestModel != 0)
            {
                tsmiFormInterfaceTableManager.Visible = true;
            }

            menuStrip1.CanOverflow = true;
        }

        //简体中文
        private void tsmiLangueCH_Click(object sender, EventArgs e)
        {
            // Each language handler closes the open child, saves the culture name to the Language
            // file in the program folder, switches the thread cultures and reapplies this form's
            // resources.
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }
            //记录语言状态
            File.WriteAllText(Application.StartupPath + "\\Language", "zh-CN", Encoding.UTF8);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("zh-CN");

            // Sets the default language used by MultiLanguage before the resources are reapplied.
            MultiLanguage.SetDefaultLanguage("zh-CN");
            ApplyResource();


            // Passes an empty string here, unlike the constructor, which passes the saved setting.
            LanguageHelper.LoadLanguage("");

            // ApplyResource resets the caption from resources, so the server address has to be
            // appended again.
            if (GlobalHelper.IsOnLineModel)
            {
                this.Text = this.Text + " http://" + localIP + ":30000/";
            }

        }

        //English
        private void tsmiLangueEN_Click(object sender, EventArgs e)
        {
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }
            //记录语言状态
            File.WriteAllText(Application.StartupPath + "\\Language", "en-US", Encoding.UTF8);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-US");
            MultiLanguage.SetDefaultLanguage("en-US");

            ApplyResource();

            LanguageHelper.LoadLanguage("");

            if (GlobalHelper.IsOnLineModel)
            {
                this.Text = this.Text + " http://" + localIP + ":30000/";
            }

        }

        //日本語
        private void tsmiLanguageJp_Click(object sender, EventArgs e)
        {
            if (CurrentMdiChild != null)
            {
                CurrentMdiChild.Close();
            }
            //记录语言状态
            File.WriteAllText(Application.StartupPath + "\\Language", "ja-JP", Encoding.UTF8);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("ja-JP");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("ja-JP");
            MultiLanguage.SetDefaultLanguage("ja-JP");

            ApplyResource();

            LanguageHelper.LoadLanguage("");

            if (GlobalHelper.IsOnLineModel)
            {
                this.Text = this.Text + " http://" + localIP + ":30000/";
            }

        }

        // 界面资源显示
        public void ApplyResource()
        {
            // Reapplies the resource strings of the current UI culture to the top-level controls,
            // each main-menu item and one level of drop-down items, then to the form itself.
            try
            {
                System.ComponentModel.ComponentResourceManager resources =
                    new System.ComponentModel.ComponentResourceManager(typeof(FaceServerManager.Form1));
                foreach (Control control in this.Controls)
                {
                    resources.ApplyResources(control, control.Name);
                }

                // The foreach casts each item to ToolStripMenuItem, so every entry in the menu and
                // its drop-downs must be a menu item.
                foreach (ToolStripMenuItem control in menuStrip1.Items)
                {
                    resources.ApplyResources(control, control.Name);
                    foreach (ToolStripMenuItem control2 in control.DropDownItems)
                    {
                        resources.ApplyResources(control2, control2.Name);
                    }
                }


                // "$this" is the resource key of the form itself, which restores its caption and
                // other form properties.
                resources.ApplyResources(this, "$this");
            }
            catch (Exception ex)
            {
                // On failure the open child is closed and the same pass runs again, this time
                // outside any try, so a second failure goes to the caller.
                if (CurrentMdiChild != null)
                {
                    CurrentMdiChild.Close();
                }
                System.ComponentModel.ComponentResourceManager resources =
                    new System.ComponentModel.ComponentResourceManager(typeof(FaceServerManager.Form1));
                foreach (Control control in this.Controls)
                {
                    resources.ApplyResources(control, control.Name);
                }

                foreach (ToolStripMenuItem control in menuStrip1.Items)
                {
                    resources.ApplyResources(control, control.Name);
                    foreach (ToolStripMenuItem control2 in control.DropDownItems)
                    {
                        resources.ApplyResources(control2, control2.Name);
                    }
                }


                resources.ApplyResources(this, "$this");
            }
        }

        //刷新设备在线状态
        //每隔2分钟检查一次，超过5分钟未连接的设备设为离线
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Only marks devices offline; CommandOperater marks them online again on their next
            // call.
            foreach (var devInfo in GlobalHelper.DeviceList)
            {
                // Devices that have never called in keep their state.
                if (devInfo.LastConnTime != "")
                {
                    DateTime d1 = DateTime.Parse(devInfo.LastConnTime);
                    DateTime d2 = DateTime.Now;

                    // TotalMinutes is truncated: 5 min 59 s gives 5 and the device stays online, 6
                    // min gives 6 and it is marked offline; with the two-minute tick the change
                    // shows up within about two minutes of passing the limit.
                    int minutes = (int)(d2 - d1).TotalMinutes;
                    //超过5分钟设置离线
                    if (minutes > 5)
                    {
                        // The state is written to the database for each stale device on every
                        // tick, even if it was already offline.
                        string errmes = "";
                        DeviceManager devmanager = new DeviceManager();
                        devInfo.IsOnline = GlobalHelper.ChangeMessage("离线", "Off Line");
                        devmanager.UpdateDeviceState(devInfo, out errmes);
                    }
                }
            }
        }

        private void tsmiSetServerIP_Click(object sender, EventArgs e)
        {
            FormSetIP frm = new FormSetIP();
            DialogResult dialogResult = frm.ShowDialog();
            // The listener prefix is only added in the constructor, so a new IP takes effect after
            // the program restarts.
            if (dialogResult == DialogResult.OK)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("修改IP后需要重启软件", "You need to restart the software after modifying IP."));
            }
        }

        private void tsmiFormInterfaceTableManager_Click(object sender, EventArgs e)
        {
            // Opens the interface request log modally; its menu item is only visible in test mode.
            FormInterfaceTableManager frm = new FormInterfaceTableManager();
            frm.ShowDialog();
        }

        private void Form1_Shown(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Plain ordinal comparison, used by GetParamSrc so the sort order does not depend on the
        /// current culture.
        /// </summary>
        public class ComparerString : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                // Compares character codes one by one: "Z" sorts before "a", and "10" before "9".
                return string.CompareOrdinal(x, y);
            }
        }
    }
}
