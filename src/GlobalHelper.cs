/*
 * Holds program-wide static state and helpers for the forms. This covers the UI language and
 * ChangeMessage for bilingual text, the database path, settings read once from appSettings, the
 * command type and state codes, and the device list. UpdateGolbalDevlist rebuilds the device list
 * from the database. The file helpers remove lines from a text file, shrink an image to a maximum
 * width as JPEG, load images without keeping the file open, and copy a directory tree.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FaceServerManager
{
    /// <summary>
    /// 全局参数与公共方法：语言、数据文件路径、配置项、设备列表、命令类型/状态、文件与图片处理
    /// </summary>
    public static class GlobalHelper
    {
        /// <summary>
        /// 当前界面语言（由 LanguageHelper.LoadLanguage 设置）。存在静态字段里，UI 线程和 http 线程得到同样的结果
        /// </summary>
        internal static string Language = Properties.Settings.Default.DefaultLanguage;

        /// <summary>
        /// 按当前语言返回提示文字：zh-CN 返回中文，其他语言返回英文
        /// </summary>
        public static string ChangeMessage(string zh, string en)
        {
            // Any value other than exactly "zh-CN", including "en-US", "ja-JP" or null, gets the
            // English text.
            return Language == "zh-CN" ? zh : en;
        }

        /// <summary>
        /// 数据文件完整路径（程序目录下 FaceData.accdb）
        /// </summary>
        public static string Path_Data = Path.Combine(Application.StartupPath, "FaceData.accdb");

        /// <summary>
        /// 终端 U 盘导出的记录文件路径
        /// </summary>
        public static string DeviceRecordPath = "";

        /// <summary>
        /// 在线模式（1：在线下发命令，0：离线生成 update_face 文件）
        /// </summary>
        public static bool IsOnLineModel = ConfigurationManager.AppSettings["IsOnLineModel"] != "0";

        /// <summary>
        /// 测试模式（非 0 时记录接口请求日志）
        /// </summary>
        public static int TestModel = ReadInt("TestModel", 0);

        /// <summary>
        /// getCmd 每次最多返回的命令数
        /// </summary>
        public static int Numberoforders = Math.Max(ReadInt("Numberoforders", 10), 1);

        /// <summary>
        /// 考勤报表（1：显示）
        /// </summary>
        public static int GrReport = ReadInt("GrReport", 0);

        /// <summary>
        /// 记录备注（1：显示备注列）
        /// </summary>
        public static int RecordRemark = ReadInt("RecordRemark", 0);

        /// <summary>
        /// 公司名称，随人员信息下发
        /// </summary>
        public static string CompanyName = ConfigurationManager.AppSettings["CompanyName"] ?? "";

        /// <summary>
        /// 考勤模式（出入记录界面勾选）
        /// </summary>
        public static bool AttendanceModel = false;

        /// <summary>
        /// 命令类型
        /// </summary>
        public static Dictionary<string, string> dicComType = new Dictionary<string, string>
        {
            { "下发", "1" },
            { "禁用", "2" },
            { "删除", "3" },
            { "修改参数", "4" }
        };

        /// <summary>
        /// 命令状态
        /// </summary>
        public static Dictionary<string, string> dicComState = new Dictionary<string, string>
        {
            { "等待", "0" }
        };

        /// <summary>
        /// 设备列表（http 线程遍历，更新时整体替换为新列表）
        /// </summary>
        public static List<DeviceInfo> DeviceList = new List<DeviceInfo>();

        /// <summary>
        /// A missing key or non-numeric text yields defaultValue; for example "abc" for
        /// Numberoforders gives 10, which the field then keeps at least 1.
        /// </summary>
        private static int ReadInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 从数据库重新加载设备列表
        /// </summary>
        public static void UpdateGolbalDevlist()
        {
            // The new list is filled completely before it is assigned, so a reader sees either the
            // old list or the whole new one, never a half-filled list.
            DeviceManager devManager = new DeviceManager();
            DataTable dt = devManager.SelectDevTable("", "");
            List<DeviceInfo> list = new List<DeviceInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                DeviceInfo devInfo = new DeviceInfo();
                // Absent columns and values that are not integers become 0 or "" through ToInt and
                // ToStr instead of throwing.
                devInfo.ID = ToInt(dr, "ID");
                devInfo.DevName = ToStr(dr, "DevName");
                devInfo.SN = ToStr(dr, "SN");
                devInfo.State = ToStr(dr, "State");
                devInfo.FirstConnTime = ToStr(dr, "FirstConnTime");
                devInfo.LastConnTime = ToStr(dr, "LastConnTime");
                devInfo.IsOnline = ToStr(dr, "IsOnline");
                devInfo.CommandCount = ToInt(dr, "CommandCount");
                devInfo.TransInterval = ToInt(dr, "TransInterval");
                devInfo.UploadAttPic = ToInt(dr, "UploadAttPic");
                devInfo.EncryptKey = ToStr(dr, "EncryptKey");
                devInfo.VerifyType = ToStr(dr, "VerifyType");
                devInfo.OfflineAction = ToStr(dr, "OfflineAction");
                devInfo.AdministratorPsw = ToStr(dr, "AdministratorPsw");
                devInfo.VoiceConfig = ToStr(dr, "VoiceConfig");
                devInfo.LightingConfig = ToStr(dr, "LightingConfig");
                devInfo.AttendanceTime = ToInt(dr, "AttendanceTime");
                devInfo.AutoUpdateTime = ToInt(dr, "AutoUpdateTime");
                list.Add(devInfo);
            }
            DeviceList = list;
        }

        private static string ToStr(DataRow dr, string column)
        {
            // A column missing from the table gives ""; a DBNull value also converts to "".
            return dr.Table.Columns.Contains(column) ? Convert.ToString(dr[column]) : "";
        }

        private static int ToInt(DataRow dr, string column)
        {
            int value;
            // The TryParse result can be ignored because a failed parse leaves value at 0, so ""
            // or "12.5" both give 0.
            int.TryParse(ToStr(dr, column), out value);
            return value;
        }

        /// <summary>
        /// 删除文本文件中以 str 开头的行（configure.txt 中某人员的信息），文件不存在时不处理
        /// </summary>
        public static void delete_txt(string file, string str, Encoding encoding)
        {
            // A missing file is left alone rather than created.
            if (!File.Exists(file))
            {
                return;
            }
            string[] lines = File.ReadAllLines(file, encoding);
            StringBuilder sb = new StringBuilder();
            foreach (string line in lines)
            {
                // Empty lines are dropped along with every line starting with str; with str
                // "1001," the line "1001,A" is removed and "2001,B" kept, while an empty str
                // matches every line and empties the file.
                if (line != "" && !line.StartsWith(str))
                {
                    // Every kept line is followed by Environment.NewLine, so the rewritten file
                    // ends with a line break.
                    sb.Append(line + Environment.NewLine);
                }
            }
            // 用 GetBytes 写入，不加 BOM，否则首行前缀匹配不到
            File.WriteAllBytes(file, encoding.GetBytes(sb.ToString()));
        }

        /// <summary>
        /// 按宽度等比缩小图片并保存为 jpg（宽度不超过 width），不锁定源文件
        /// </summary>
        public static void changePicSize(string src, string dest, int width)
        {
            // ReadImage returns an in-memory copy, so src is already closed before dest is written
            // and the two may be the same path.
            using (Image img = ReadImage(src))
            {
                int w = img.Width;
                int h = img.Height;
                // Only wider images are scaled, keeping the aspect ratio: 1200x900 with width 600
                // becomes 600x450; a narrower image keeps its size but is still re-encoded as
                // JPEG.
                if (w > width)
                {
                    // The double arithmetic avoids integer truncation before rounding: 1000x333
                    // with width 600 gives 199.8, rounded to 200.
                    h = (int)Math.Round((double)h * width / w);
                    w = width;
                }
                using (Bitmap bmp = new Bitmap(w, h))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // The white fill shows through any transparent areas, since JPEG has no
                        // alpha channel.
                        g.Clear(Color.White);
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.DrawImage(img, 0, 0, w, h);
                    }
                    string dir = Path.GetDirectoryName(dest);
                    // GetDirectoryName gives "" for a bare file name, in which case the file goes
                    // to the current directory and nothing is created.
                    if (dir != "" && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // FileMode.Create overwrites an existing dest.
                    using (FileStream fs = new FileStream(dest, FileMode.Create, FileAccess.Write))
                    {
                        bmp.Save(fs, ImageFormat.Jpeg);
                    }
                }
            }
        }

        /// <summary>
        /// 读取表格中显示的图片，不锁定文件；没有图片时返回 null
        /// </summary>
        public static Image GetImage(string path)
        {
            // A missing file gives null, which the grid shows as no picture, instead of an
            // exception.
            if (!File.Exists(path))
            {
                return null;
            }
            // Any load failure, such as a partly written or non-image file, also gives null.
            try
            {
                return ReadImage(path);
            }
            catch (Exception)
            {
                // 照片可能正在写入
                return null;
            }
        }

        // 通过文件流读入内存后复制一份，关闭文件
        private static Image ReadImage(string path)
        {
            // FileShare.ReadWrite allows opening a file another process still has open for
            // writing; the Bitmap copy is needed because an image from Image.FromStream depends on
            // its stream, which the using blocks close.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (Image img = Image.FromStream(fs))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>
        /// 复制整个目录（update_face）到新目录
        /// </summary>
        public static void CopyOldLabFilesToNewLab(string sourcePath, string savePath)
        {
            // The target tree is created as needed, and files already there with the same name are
            // overwritten.
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            DirectoryInfo dirInfo = new DirectoryInfo(sourcePath);
            foreach (FileInfo file in dirInfo.GetFiles())
            {
                file.CopyTo(Path.Combine(savePath, file.Name), true);
            }
            // Each subdirectory is copied recursively under the same name, so the nested layout of
            // sourcePath is reproduced.
            foreach (DirectoryInfo sub in dirInfo.GetDirectories())
            {
                CopyOldLabFilesToNewLab(sub.FullName, Path.Combine(savePath, sub.Name));
            }
        }
    }
}
