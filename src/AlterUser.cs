/*
 * Adds or edits one face-recognition user in a dialog; the caller sets FormModel and, for editing,
 * userInfo before showing it. The face photo passes through temp.jpg in the facedata folder, which
 * is filled from a picked file, from a camera frame or, when editing, from a copy of the stored
 * <ID>.jpg, and Save copies it to <ID>.jpg. Save then writes the user through UserManager. For
 * each device row with a serial number it also records a send state, queues an UPDATE_FACE command
 * in online mode, and mirrors the photo plus a caret-separated line into that device's folder
 * under update_face. The camera is started by the open-camera button and stopped by taking a shot
 * or by closing the form.
 */
namespace FaceServerManager
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using AForge.Controls;
    using AForge.Video;
    using AForge.Video.DirectShow;
    using Newtonsoft.Json;
    using System.Threading;

    /// <summary>
    /// Modal dialog whose result is DialogResult.OK only after Save has stored the user and written
    /// every device's files. It is DialogResult.Cancel when the user cancels.
    /// </summary>
    public class AlterUser : Form
    {
        /// <summary>
        /// Filled once in Load; the order of cmbCamera's items matches it, so a combo index can be
        /// used directly as an index into this collection.
        /// </summary>
        private FilterInfoCollection videoDevices;
        /// <summary>
        /// Created from the selected camera's moniker whenever the combo selection changes, and
        /// handed to visFaceVideo when the camera is opened; stays null when no camera exists.
        /// </summary>
        private VideoCaptureDevice videoDevice;
        private VideoCapabilities[] videoCapabilities;
        private VideoCapabilities[] snapshotCapabilities;

        private Panel panel1;
        private Panel palUserBaseMessage;
        private DateTimePicker dtpEndTime;
        private Label label1;
        private TextBox tbxPhoneNum;
        private Button btnSearchUserID;
        private ComboBox cmbUserType;
        private Label label2;
        private TextBox tbxUserName;
        private Label label4;
        private Label label19;
        private TextBox tbxSUID;
        private Label label26;
        private GroupBox groupBox2;
        private PictureBox pictureBox1;
        private Label label14;
        private Label label13;
        private TextBox textBox7;
        private Button btnTakeShot;
        private Button btnOpenCamera;
        private ComboBox cmbCamera;
        private Button btnGetPhoto;
        private PictureBox picFacePhoto;
        private Label label10;
        public string FormModel = "add"; //记录涉嫌编辑状态（add/update）
        public string subPath = Application.StartupPath + "\\facedata"; //当前工作空间路径+人脸子目录
        /// <summary>
        /// Root of the per-device folders: Save creates UPath\&lt;SN&gt;\ for each device, holding
        /// copies of the photos and a configure.txt with one line per user.
        /// </summary>
        public string UPath = Application.StartupPath + "\\update_face";
        //全局变量用于记录图片路径是否有效
        public bool hasPicture = false;

        private VideoSourcePlayer visFaceVideo;
        private Button btnCancel;
        private Button btnSave;
        private ComboBox cbxUserGroup;
        private Label label3;
        private TextBox txtIdentityID;
        private Label label5;
        private ComboBox cbxSex;
        private Label label6;
        private TextBox txtEmployeeNumber;
        private Label label7;
        /// <summary>
        /// Shared by Load (next ID), Save (add/update user) and the send-state bookkeeping.
        /// </summary>
        private UserManager userManager = new UserManager();

        /// <summary>
        /// In update mode the caller fills this before showing the form; Save writes the edited
        /// fields back into the same object, so the caller sees the new values after OK.
        /// </summary>
        public UserInfo userInfo = new UserInfo();

        private System.ComponentModel.IContainer components = null;

        public AlterUser()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs before the form is shown; it prepares the folder, camera list and combos, then
        /// fills the fields according to FormModel.
        /// </summary>
        private void AlterUser_Load(object sender, EventArgs e)
        {
            #region 建 立人脸存储目录
            // The folder must exist before any photo is written to temp.jpg or <ID>.jpg.
            if (!System.IO.Directory.Exists(this.subPath))
            {
                System.IO.Directory.CreateDirectory(this.subPath);
                FileAttributes attr = File.GetAttributes(this.subPath);
            }
            #endregion

            #region 设置摄像头参数
            videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            if (videoDevices.Count != 0)
            {
                // add all devices to combo
                foreach (FilterInfo device in videoDevices)
                {
                    cmbCamera.Items.Add(device.Name);
                }
            }
            else
            {
                cmbCamera.Items.Add("No Camera");
            }

            // Selecting index 0 raises cmbCamera_SelectedIndexChanged, so the first camera's
            // device object is ready before the open-camera button is pressed.
            cmbCamera.SelectedIndex = 0;
            #endregion

            #region 绑定下拉框
            UserGroupManager ugm = new UserGroupManager();
            // DisplayMember and ValueMember are set before DataSource so the bound rows show
            // GroupName and yield ID as SelectedValue; Save later casts that value to int.
            DataTable dtUserGroup = ugm.SelectUserGroup("", 0);
            this.cbxUserGroup.DisplayMember = "GroupName";
            this.cbxUserGroup.ValueMember = "ID";
            this.cbxUserGroup.DataSource = dtUserGroup;
            // A small two-column table supplies the gender choices: value "0" or "1" is what Save
            // parses into userInfo.Sex, and key is the shown text.
            DataTable dtFillDt = new DataTable();
            dtFillDt.Columns.Add("value", typeof(System.String));
            dtFillDt.Columns.Add("key", typeof(System.String));
            dtFillDt.Rows.Add(new object[] { "0", GlobalHelper.ChangeMessage("男","Man")});
            dtFillDt.Rows.Add(new object[] { "1", GlobalHelper.ChangeMessage("女", "Woman") });
            this.cbxSex.DisplayMember = "key";
            this.cbxSex.ValueMember = "value";
            this.cbxSex.DataSource = dtFillDt;
            #endregion

            // Any FormModel other than "add" (case-insensitive) is treated as editing an existing
            // user.
            if (this.FormModel.ToLower() == "add".ToLower())
            {
                btnSearchUserID.Visible = false;
                //从数据库中取得 最新的序列号
                int nextID = userManager.GetMaxUserID();
                tbxSUID.Text = nextID.ToString();
                // Requires at least one group row; with an empty table, setting index 0 throws.
                cbxUserGroup.SelectedIndex = 0;
                // hasPicture is set by the caller when a temp.jpg was already prepared for this
                // new user.
                if (hasPicture) showPictBox(picFacePhoto, subPath + "\\" + "temp.jpg");
            }
            else
            {
                tbxSUID.Text = userInfo.ID.ToString();
                tbxUserName.Text = userInfo.UserName;
                txtIdentityID.Text = userInfo.IdentityID;
                //显示画面
                string filepath = subPath + "\\" + userInfo.ID.ToString() + ".jpg";
                // Editing requires <ID>.jpg to exist, or File.Copy throws here. Copying it to
                // temp.jpg lets Save, which always copies temp.jpg back to <ID>.jpg, keep the
                // current photo when no new one is chosen.
                File.Copy(filepath, subPath + "\\" + "temp.jpg", true);
                textBox7.Text = filepath;
                showPictBox(picFacePhoto, filepath);
                cbxUserGroup.SelectedValue = userInfo.GroupID;
                // SelectedValue matches the string values "0"/"1" of the gender table, so Sex is
                // converted to a string first.
                this.cbxSex.SelectedValue = userInfo.Sex.ToString();
                this.txtEmployeeNumber.Text = userInfo.EmployeeNumber;
            }
        }

        /// <summary>
        /// Builds the capture device for the chosen camera without starting it. When the list only
        /// holds the "No Camera" placeholder, videoDevices is empty and videoDevice stays null.
        /// </summary>
        private void cmbCamera_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (videoDevices.Count != 0)
            {
                // create video source
                videoDevice = new VideoCaptureDevice(videoDevices[cmbCamera.SelectedIndex].MonikerString);


            }
        }

        /// <summary>
        /// Validates in order name, ID, group, gender, photo, stopping at the first failure with a
        /// message. It then publishes the photo, stores the user and distributes it to every
        /// device.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (tbxUserName.Text == "")
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("用户姓名为空", "User name is empty"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (tbxSUID.Text == "")
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("用户ID为空", "User ID is empty"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (cbxUserGroup.SelectedIndex == -1)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("请选择对应组别", "Please select the group"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (cbxSex.SelectedValue == null)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("请选择性别", "Please select gender"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            string UserID = tbxSUID.Text;
            // The picture box is the only check for a photo; the copy below assumes temp.jpg
            // exists, and File.Copy throws if it does not.
            if (picFacePhoto.Image == null)
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("请先录入人脸信息或者选择一张照片", "Please input photo or select a photo first"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            #region 把人脸图形文件复制到固定目录
            // Overwrites any earlier photo for this ID; every device entry below refers to this
            // file.
            File.Copy(subPath + "\\temp.jpg", subPath + "\\" + UserID + ".jpg", true);
            #endregion

            userInfo.UserID = int.Parse(UserID);
            userInfo.UserName = tbxUserName.Text;
            userInfo.IsBan = "0";
            // Unboxing requires the group table's ID column to hold int values; another numeric
            // type would throw InvalidCastException.
            userInfo.GroupID = (int)cbxUserGroup.SelectedValue;
            userInfo.IdentityID = txtIdentityID.Text;
            userInfo.Sex = int.Parse(this.cbxSex.SelectedValue.ToString());
            userInfo.EmployeeNumber = this.txtEmployeeNumber.Text;

            // The shown group name, not its ID, goes into the device command and the configure
            // line.
            String groupName = cbxUserGroup.Text;//组名
            string errMsg = "";

            if (FormModel.ToLower() == "ADD".ToLower())
            {
                //添加人员
                if (!userManager.AddUser(userInfo, out errMsg))
                {
                    MessageBox.Show(errMsg);
                    return;
                }

                //设备信息
                DeviceManager devm = new DeviceManager();
                // Each device row with a non-empty SN gets a send-state record, an optional online
                // command and the local-mode files; rows with an empty SN are skipped entirely.
                DataTable dtDevInfo = devm.SelectDevTable("", "");
                foreach (DataRow dr in dtDevInfo.Rows)
                {
                    if (dr["SN"].ToString() != "")
                    {
                        //增加发送日志
                        string SN = dr["SN"].ToString();
                        SendState4FaceInfo sendstate = new SendState4FaceInfo();
                        sendstate.DevID = int.Parse(dr["ID"].ToString());
                        sendstate.UserID = userInfo.UserID;
                        sendstate.IsSend = "0";
                        // A result of 0 is treated as failure and reported with the device's SN,
                        // but the loop still continues with the command and files for that device.
                        long result = userManager.AddSendState(sendstate, out errMsg);
                        if (result == 0)
                        {
                            MessageBox.Show(SN + errMsg);
                        }
                        CommandListManager clm = new CommandListManager();
                        if (GlobalHelper.IsOnLineModel)//只有在线模式才加任务
                        {
                            //增加发送任务
                            CommandListInfo command = new CommandListInfo();
                            // The number from GetMaxComID becomes both the command's ComID and the
                            // CommandID inside its JSON, so the two stay equal.
                            long commandID = clm.GetMaxComID();
                            command.ComID = commandID;
                            command.DevID = int.Parse(dr["ID"].ToString());
                            command.UserID = userInfo.UserID;
                            command.ComType = GlobalHelper.dicComType["下发"].ToString();
                            command.State = GlobalHelper.dicComState["等待"].ToString();
                            command.PhotoPath = subPath + "\\" + UserID + ".jpg";
                            FileInfo fi = new FileInfo(command.PhotoPath);
                            // The size is read from the published <ID>.jpg, so it matches the file
                            // the command's PhotoPath points to.
                            long filesize = fi.Length;
                            // Example content for user 7, sex 1, group "Staff":
                            // {"CMD":"UPDATE_FACE","CommandID":<ComID>,"ObjectID":7,"IDNum":...,"Sex":1,...,"groupName":"Staff",...,"filesize":<bytes>,"Expand":""}.
                            command.CommandContent = JsonConvert.SerializeObject(new { CMD = "UPDATE_FACE", CommandID = commandID, ObjectID = userInfo.UserID, IDNum = userInfo.IdentityID, Sex = userInfo.Sex, CompanyName = GlobalHelper.CompanyName, groupName = groupName, Name = userInfo.UserName, filesize = filesize, Expand = "" });
                            clm.AddCommand(command, out errMsg);
                        }

                        //发送本地模式文件信息
                        //点击新增按钮  判断是否有文件夹，如果没有就创建
                        //路径 
                        string filePath = subPath + "\\" + UserID + ".jpg";
                        // One folder per device serial number; the trailing backslash lets file
                        // names be appended directly.
                        string path = this.UPath + "\\" + SN + "\\";
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        FileStream fs = null;
                        //文件名称
                        if (!File.Exists(path + "configure.txt"))
                        {
                            // The created stream is closed at once so the file is not held open
                            // when delete_txt and OpenWrite use it below.
                            FileStream f = File.Create(path + "configure.txt");
                            f.Close();
                        }
                        File.Copy(filePath,path + UserID +".jpg",true);
                        //增加是否存在判断
                        System.Text.Encoding code = System.Text.Encoding.UTF8;
                        // Called with the user's ID plus a caret, the same prefix every line
                        // written below starts with, before the new line is appended.
                        GlobalHelper.delete_txt(path + "configure.txt", UserID + "^", code);
                        // Line format is ID^Name^IdentityID^Sex^GroupName; for ID 7, sex 1 and
                        // group "Staff" it reads "7^<name>^<identity>^1^Staff" followed by a
                        // newline.
                        string scriptstr = UserID + "^" + userInfo.UserName + "^" + userInfo.IdentityID + "^" + userInfo.Sex+"^"+groupName;
                        byte[] lineBytes = code.GetBytes(scriptstr + Environment.NewLine);
                        try
                        {
                          fs = File.OpenWrite(path + "configure.txt");
                          // OpenWrite does not truncate and starts at offset 0; moving to the end
                          // turns the write into an append instead of overwriting the file's first
                          // bytes.
                          fs.Position = fs.Length;
                          //写入该字节数组
                          fs.Write(lineBytes, 0, lineBytes.Length);
                        }
                        catch (Exception ex)
                        {
                          // A write failure is reported but does not stop the loop or the final
                          // success message.
                          MessageBox.Show(string.Format(GlobalHelper.ChangeMessage("写入configure文件失败{0}", "Failed to write configure file{0}"), ex.ToString()));
                        }
                        finally
                        {
                        if (fs != null) fs.Close();
                        }
                    }
                }
            }
            else
            {
                //修改
                //更新用户信息
                if (!userManager.UpdateUser(userInfo, out errMsg))
                {
                    MessageBox.Show(errMsg);
                    return;
                }

                #region 设备信息
                //设备信息
                DeviceManager devm = new DeviceManager();
                DataTable dtDevInfo = devm.SelectDevTable("", "");
                foreach (DataRow dr in dtDevInfo.Rows)
                {
                    if (dr["SN"].ToString() != "")
                    {
                        //增加发送日志
                        string SN = dr["SN"].ToString();
                        SendState4FaceInfo sendstate = new SendState4FaceInfo();
                        sendstate.DevID = int.Parse(dr["ID"].ToString());
                        sendstate.UserID = userInfo.UserID;
                        sendstate.IsSend = "0";

                        //在日志表中检查是否已经存在记录，如果存在则更新，否则新增         
                        DataTable curRec = userManager.SelectPicSendState(sendstate.DevID, "", userInfo.UserID, "");
                        if (curRec.Rows.Count <= 0)
                        {
                            if (userManager.AddSendState(sendstate, out errMsg) == 0)
                            {
                                MessageBox.Show(SN + errMsg);
                            }
                        }
                        else
                        {
                            if (!userManager.UpdateSendState(sendstate, out errMsg))
                            {
                                MessageBox.Show(SN + errMsg);
                            }
                        }

                        CommandListManager clm = new CommandListManager();
                        if (GlobalHelper.IsOnLineModel)//只有在线模式才加任务
                        {
                            //增加发送任务
                            CommandListInfo command = new CommandListInfo();
                            long commandID = clm.GetMaxComID();
                            command.ComID = commandID;
                            command.DevID = int.Parse(dr["ID"].ToString());
                            command.UserID = userInfo.UserID;
                            command.ComType = GlobalHelper.dicComType["下发"].ToString();
                            command.State = GlobalHelper.dicComState["等待"].ToString();
                            command.PhotoPath = subPath + "\\" + UserID + ".jpg";
                            FileInfo fi = new FileInfo(command.PhotoPath);
                            long filesize = fi.Length;
                            command.CommandContent = JsonConvert.SerializeObject(new { CMD = "UPDATE_FACE", CommandID = commandID, ObjectID = userInfo.UserID, IDNum = userInfo.IdentityID, Sex = userInfo.Sex, CompanyName = GlobalHelper.CompanyName, groupName = groupName, Name = userInfo.UserName, filesize = filesize, Expand = "" });
                            clm.AddCommand(command, out errMsg);
                        }

                        //发送本地模式文件信息
                        //判断是否有文件夹，如果没有就创建
                        //路径 
                        string filePath = subPath + "\\" + UserID + ".jpg";
                        string path = this.UPath + "\\" + SN + "\\";
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        FileStream fs = null;
                        //文件名称
                        if (!File.Exists(path + "configure.txt"))
                        {
                            FileStream f = File.Create(path + "configure.txt");
                            f.Close();
                        }
                        // The device folder's photo is replaced with the new <ID>.jpg on every
                        // edit, even when the photo did not change.
                        File.Copy(filePath, path + UserID + ".jpg", true);
                        //增加是否存在判断
                        System.Text.Encoding code = System.Text.Encoding.UTF8;
                        GlobalHelper.delete_txt(path + "configure.txt", UserID + "^", code);
                        string scriptstr = UserID + "^" + userInfo.UserName + "^" + userInfo.IdentityID + "^" + userInfo.Sex + "^" + groupName;
                        byte[] lineBytes = code.GetBytes(scriptstr + Environment.NewLine);
                        try
                        {
                            fs = File.OpenWrite(path + "configure.txt");
                            fs.Position = fs.Length;
                            //写入该字节数组
                            fs.Write(lineBytes, 0, lineBytes.Length);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(string.Format(GlobalHelper.ChangeMessage("写入configure文件失败{0}", "Failed to write configure file{0}"), ex.ToString()));
                        }
                        finally
                        {
                        if (fs != null) fs.Close();
                        }
                    }
                }
                #endregion


            }

            #region 结尾部分，退出编辑界面
            MessageBox.Show(GlobalHelper.ChangeMessage("提交成功", "Submit successfully"));
            // Setting DialogResult closes a form shown with ShowDialog and returns OK to the
            // caller, which can then read userInfo.
            this.DialogResult = DialogResult.OK;
            #endregion
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Wired to a button that Load hides in add mode; it does nothing when clicked.
        /// </summary>
        private void btnSearchUserID_Click(object sender, EventArgs e)
        {

        }

        #region 展示到picturebox上
        /// <summary>
        /// 展示到picturebox(不占用文件）
        /// </summary>
        /// <param name="pictureBox"></param>
        /// <param name="filename"></param>
        private void showPictBox(PictureBox pictureBox, string filename)
        {
            // A missing file leaves the picture box showing whatever it showed before.
            if (File.Exists(filename))
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    Image temp = Image.FromStream(stream);
                    // Image.FromStream needs its stream open for the image's whole lifetime.
                    // Copying into a new Bitmap before the using block closes the stream leaves
                    // the file unlocked, so temp.jpg and <ID>.jpg can be overwritten later.
                    Image newImage = new Bitmap(temp);
                    pictureBox.Image = newImage;
                    temp.Dispose();
                }
            }
        }
        #endregion

        private void btnGetPhoto_Click(object sender, EventArgs e)
        {
            // OpenFileDialog needs a single-threaded apartment, so the picker runs on its own STA
            // thread and this handler returns at once.
            Thread thread = new Thread(PickPhoto);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private void PickPhoto()
        {
            // The picked photo always lands in temp.jpg, the same file a camera shot writes and
            // Save publishes.
            string photoName = "temp";
            //选择照片路径和工作路径
            OpenFileDialog myFileDialog = new OpenFileDialog();
            myFileDialog.Title = GlobalHelper.ChangeMessage("请选择识别的图像", "Please select the photo");
            myFileDialog.Multiselect = false;
            myFileDialog.RestoreDirectory = true;
            myFileDialog.Filter = "jpg files (*.jpg)|*.jpg|jpeg files (*.jpeg)|*.jpeg|png files(*.png)|*.png|bmp files(*.bmp)|*.bmp";
            try
            {
                if (DialogResult.OK == myFileDialog.ShowDialog())
                {
                    //下面可以编写打开文件的代码
                    string realPath = myFileDialog.FileName;
                    // The form's controls are set on the UI thread, not on this dialog thread.
                    this.Invoke(new Action(() => textBox7.Text = realPath));
                    // Runs on the dialog thread with temp.jpg as target; only the display step
                    // below is marshalled back to the UI thread.
                    GlobalHelper.changePicSize(realPath, subPath + "\\" + photoName.Trim() + ".jpg", 640);
                    this.Invoke(new Action(() => showPictBox(picFacePhoto, subPath + "\\" + photoName.Trim() + ".jpg")));
                }
            }
            catch (Exception e)
            {
                // The error is shown and not rethrown: unhandled on this worker thread it would end
                // the program.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        // A camera opened without a shot is stopped when the form closes.
        private void AlterUser_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.VideoDisConnect();
        }

        //断开视频源
        private void VideoDisConnect()
        {
            // A null VideoSource means the camera was never opened or has already been stopped, so
            // repeated calls do nothing.
            if (visFaceVideo.VideoSource != null)
            {
                visFaceVideo.SignalToStop();
                // WaitForStop blocks until the capture thread ends, so no frame arrives after the
                // source is cleared below.
                visFaceVideo.WaitForStop();
                visFaceVideo.VideoSource = null;
            }
        }


        private void btnTakeShot_Click(object sender, EventArgs e)
        {
            // A null frame (for example before the first frame arrives) writes nothing, and the
            // picture box then shows whatever temp.jpg already held.
            Bitmap bm = visFaceVideo.GetCurrentVideoFrame();
            String tempFile = subPath + "\\" + "temp.jpg";
            if (bm != null)
            {
                
                using (FileStream fs = File.Create(tempFile)) bm.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            // Capture stops after each shot; a new shot needs the camera reopened.
            this.VideoDisConnect();
            showPictBox(this.picFacePhoto, tempFile);

            // When an ID is known the resized shot is also written to <ID>.jpg, though Save still
            // copies temp.jpg over it.
            if(tbxSUID.Text.Trim() != "")
            GlobalHelper.changePicSize(tempFile, subPath + "\\" + tbxSUID.Text.Trim()+".jpg", 640);
        }



        //开始
        private void btnOpenCamera_Click(object sender, EventArgs e)
        {
            #region 原先的代码
            //"启动"按钮事件
            pictureBox1.Visible = true;
            // The overlay becomes a child of the video player and is centred horizontally 10
            // pixels from the top; with a player 400 wide and an overlay 100 wide, X = (400 - 100)
            // / 2 = 150.
            pictureBox1.Parent = visFaceVideo;
            pictureBox1.Location = new Point((visFaceVideo.Size.Width - pictureBox1.Size.Width) / 2, 10);
            if (cmbCamera.Text == "No Camera" || cmbCamera.Text == "" )
            {
                MessageBox.Show(GlobalHelper.ChangeMessage("没有找到摄像头", "No cameras found"), "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            //根据第二个选中启动相应的视频
            if (videoDevice != null)
            {
                try
                {
                    // Uses the first resolution the device reports; an empty capability list
                    // throws here and is reported by the catch below.
                    videoDevice.VideoResolution = videoDevice.VideoCapabilities[0];

                    visFaceVideo.VideoSource = this.videoDevice;
                    //显示视频
                    visFaceVideo.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(GlobalHelper.ChangeMessage("打开摄像头出错", "Error opening camera"), "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            #endregion
        }

        private void picFacePhoto_DoubleClick(object sender, EventArgs e)
        {
            //放大显示图片,自建新窗口显示
            if (picFacePhoto.Image == null)
            {
                return;
            }
            else
            {
                // Add mode always enlarges temp.jpg; edit mode prefers <ID>.jpg, falling back to
                // temp.jpg only when the ID box is empty.
                if (FormModel.ToLower() == "add")
                {
                    string filepath = subPath + "\\" + "temp.jpg";
                    if (File.Exists(filepath))
                    {
                        
                        using (FileStream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                        {
                            Image temp = Image.FromStream(stream);
                            // As in showPictBox, the Bitmap copy frees the file before
                            // FormShowFace is shown modally.
                            Image newImage = new Bitmap(temp);
                            temp.Dispose();

                            FormShowFace F1 = new FormShowFace();
                            F1.userFace = newImage;
                            F1.ShowDialog();
                        }
                    }
                }
                else
                {
                    string filepath = subPath + "\\" + "temp.jpg";
                    if (tbxSUID.Text.Trim() != "")
                    {
                        filepath = subPath + "\\" + tbxSUID.Text.Trim()+ ".jpg";

                    }
                    if(System.IO.File.Exists(filepath))
                    {
                        using (FileStream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                        {
                            Image temp = Image.FromStream(stream);
                            Image newImage = new Bitmap(temp);
                            temp.Dispose();

                            FormShowFace F1 = new FormShowFace();
                            F1.userFace = newImage;
                            F1.ShowDialog();
                        }
                    }
                }

            }

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here; the camera is stopped earlier, in the
            // FormClosing handler.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlterUser));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.palUserBaseMessage = new System.Windows.Forms.Panel();
            this.dtpEndTime = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.txtEmployeeNumber = new System.Windows.Forms.TextBox();
            this.txtIdentityID = new System.Windows.Forms.TextBox();
            this.tbxPhoneNum = new System.Windows.Forms.TextBox();
            this.btnSearchUserID = new System.Windows.Forms.Button();
            this.cbxSex = new System.Windows.Forms.ComboBox();
            this.cbxUserGroup = new System.Windows.Forms.ComboBox();
            this.cmbUserType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbxUserName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbxSUID = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBox7 = new System.Windows.Forms.TextBox();
            this.btnTakeShot = new System.Windows.Forms.Button();
            this.btnOpenCamera = new System.Windows.Forms.Button();
            this.cmbCamera = new System.Windows.Forms.ComboBox();
            this.btnGetPhoto = new System.Windows.Forms.Button();
            this.picFacePhoto = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.visFaceVideo = new AForge.Controls.VideoSourcePlayer();
            this.panel1.SuspendLayout();
            this.palUserBaseMessage.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFacePhoto)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.palUserBaseMessage);
            this.panel1.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // palUserBaseMessage
            // 
            this.palUserBaseMessage.BackColor = System.Drawing.Color.Transparent;
            this.palUserBaseMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.palUserBaseMessage.Controls.Add(this.dtpEndTime);
            this.palUserBaseMessage.Controls.Add(this.label1);
            this.palUserBaseMessage.Controls.Add(this.txtEmployeeNumber);
            this.palUserBaseMessage.Controls.Add(this.txtIdentityID);
            this.palUserBaseMessage.Controls.Add(this.tbxPhoneNum);
            this.palUserBaseMessage.Controls.Add(this.btnSearchUserID);
            this.palUserBaseMessage.Controls.Add(this.cbxSex);
            this.palUserBaseMessage.Controls.Add(this.cbxUserGroup);
            this.palUserBaseMessage.Controls.Add(this.cmbUserType);
            this.palUserBaseMessage.Controls.Add(this.label2);
            this.palUserBaseMessage.Controls.Add(this.label6);
            this.palUserBaseMessage.Controls.Add(this.tbxUserName);
            this.palUserBaseMessage.Controls.Add(this.label3);
            this.palUserBaseMessage.Controls.Add(this.label4);
            this.palUserBaseMessage.Controls.Add(this.label19);
            this.palUserBaseMessage.Controls.Add(this.label7);
            this.palUserBaseMessage.Controls.Add(this.label5);
            this.palUserBaseMessage.Controls.Add(this.tbxSUID);
            this.palUserBaseMessage.Controls.Add(this.label26);
            resources.ApplyResources(this.palUserBaseMessage, "palUserBaseMessage");
            this.palUserBaseMessage.Name = "palUserBaseMessage";
            // 
            // dtpEndTime
            // 
            resources.ApplyResources(this.dtpEndTime, "dtpEndTime");
            this.dtpEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEndTime.Name = "dtpEndTime";
            this.dtpEndTime.ShowUpDown = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // txtEmployeeNumber
            // 
            resources.ApplyResources(this.txtEmployeeNumber, "txtEmployeeNumber");
            this.txtEmployeeNumber.Name = "txtEmployeeNumber";
            // 
            // txtIdentityID
            // 
            resources.ApplyResources(this.txtIdentityID, "txtIdentityID");
            this.txtIdentityID.Name = "txtIdentityID";
            // 
            // tbxPhoneNum
            // 
            resources.ApplyResources(this.tbxPhoneNum, "tbxPhoneNum");
            this.tbxPhoneNum.Name = "tbxPhoneNum";
            // 
            // btnSearchUserID
            // 
            resources.ApplyResources(this.btnSearchUserID, "btnSearchUserID");
            this.btnSearchUserID.Name = "btnSearchUserID";
            this.btnSearchUserID.UseVisualStyleBackColor = true;
            this.btnSearchUserID.Click += new System.EventHandler(this.btnSearchUserID_Click);
            // 
            // cbxSex
            // 
            this.cbxSex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSex.FormattingEnabled = true;
            resources.ApplyResources(this.cbxSex, "cbxSex");
            this.cbxSex.Name = "cbxSex";
            // 
            // cbxUserGroup
            // 
            this.cbxUserGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxUserGroup.FormattingEnabled = true;
            resources.ApplyResources(this.cbxUserGroup, "cbxUserGroup");
            this.cbxUserGroup.Name = "cbxUserGroup";
            // 
            // cmbUserType
            // 
            this.cmbUserType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUserType.FormattingEnabled = true;
            resources.ApplyResources(this.cmbUserType, "cmbUserType");
            this.cmbUserType.Name = "cmbUserType";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // tbxUserName
            // 
            resources.ApplyResources(this.tbxUserName, "tbxUserName");
            this.tbxUserName.Name = "tbxUserName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.Name = "label19";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Name = "label7";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // 
            // tbxSUID
            // 
            resources.ApplyResources(this.tbxSUID, "tbxSUID");
            this.tbxSUID.Name = "tbxSUID";
            this.tbxSUID.ReadOnly = true;
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.Name = "label26";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.textBox7);
            this.groupBox2.Controls.Add(this.btnTakeShot);
            this.groupBox2.Controls.Add(this.btnOpenCamera);
            this.groupBox2.Controls.Add(this.cmbCamera);
            this.groupBox2.Controls.Add(this.btnGetPhoto);
            this.groupBox2.Controls.Add(this.picFacePhoto);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.visFaceVideo);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Name = "label13";
            // 
            // textBox7
            // 
            resources.ApplyResources(this.textBox7, "textBox7");
            this.textBox7.Name = "textBox7";
            this.textBox7.ReadOnly = true;
            // 
            // btnTakeShot
            // 
            resources.ApplyResources(this.btnTakeShot, "btnTakeShot");
            this.btnTakeShot.Name = "btnTakeShot";
            this.btnTakeShot.UseVisualStyleBackColor = true;
            this.btnTakeShot.Click += new System.EventHandler(this.btnTakeShot_Click);
            // 
            // btnOpenCamera
            // 
            resources.ApplyResources(this.btnOpenCamera, "btnOpenCamera");
            this.btnOpenCamera.Name = "btnOpenCamera";
            this.btnOpenCamera.UseVisualStyleBackColor = true;
            this.btnOpenCamera.Click += new System.EventHandler(this.btnOpenCamera_Click);
            // 
            // cmbCamera
            // 
            this.cmbCamera.FormattingEnabled = true;
            resources.ApplyResources(this.cmbCamera, "cmbCamera");
            this.cmbCamera.Name = "cmbCamera";
            this.cmbCamera.SelectedIndexChanged += new System.EventHandler(this.cmbCamera_SelectedIndexChanged);
            // 
            // btnGetPhoto
            // 
            resources.ApplyResources(this.btnGetPhoto, "btnGetPhoto");
            this.btnGetPhoto.Name = "btnGetPhoto";
            this.btnGetPhoto.UseVisualStyleBackColor = true;
            this.btnGetPhoto.Click += new System.EventHandler(this.btnGetPhoto_Click);
            // 
            // picFacePhoto
            // 
            resources.ApplyResources(this.picFacePhoto, "picFacePhoto");
            this.picFacePhoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picFacePhoto.Name = "picFacePhoto";
            this.picFacePhoto.TabStop = false;
            this.picFacePhoto.DoubleClick += new System.EventHandler(this.picFacePhoto_DoubleClick);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            // 
            // visFaceVideo
            // 
            resources.ApplyResources(this.visFaceVideo, "visFaceVideo");
            this.visFaceVideo.Name = "visFaceVideo";
            this.visFaceVideo.VideoSource = null;
            // 
            // AlterUser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "AlterUser";
            this.Load += new System.EventHandler(this.AlterUser_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AlterUser_FormClosing);
            this.panel1.ResumeLayout(false);
            this.palUserBaseMessage.ResumeLayout(false);
            this.palUserBaseMessage.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFacePhoto)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
