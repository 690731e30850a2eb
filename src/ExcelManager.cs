/*
 * Converts Excel workbooks, read and written through NPOI, to and from in-memory DataTables and
 * WinForms DataGridViews. Reading takes only the first sheet of an .xls or .xlsx file. Its first
 * row becomes the column names, each later row with any non-empty cell becomes a table row, and a
 * loading screen tracks the row index. Three exporters choose the HSSF or XSSF workbook from the
 * file extension, build a header row and one sheet row per source row, serialize the workbook into
 * memory, and only then truncate and overwrite the target file. DataTableToExcel always writes the
 * older binary format and asks before replacing an existing file, while grid exports pass typed
 * values through SetCell.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using FaceServerManager.Helper;

namespace FaceServerManager
{
    /// <summary>
    /// Every member is static and the class keeps no fields. The only shared state is
    /// LoadingHelper.loadBarmaxnum, which ExcelToTable and DGVToExcel4AttRecord set before showing
    /// the loading screen.
    /// </summary>
    class ExcelManager
    {
        /// <summary>
        /// Excel转DataTable
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static DataTable ExcelToTable(string file)
        {
            // The helper is created before the try block so that the finally block can close its
            // form on every exit: a normal return, the null return for an unknown extension, or an
            // exception.
            LoadingHelper loadingHelper = new LoadingHelper();
            DataTable dt = new DataTable();
            try
            {
                IWorkbook workbook;
                // The extension is lowercased, so ".XLSX" is matched as well. Any other extension
                // gives workbook = null and a null result, and no cell is read.
                string fileExt = Path.GetExtension(file).ToLower();
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    //XSSFWorkbook 适用XLSX格式，HSSFWorkbook 适用XLS格式
                    if (fileExt == ".xlsx")
                    {
                        workbook = new XSSFWorkbook(fs);
                    }
                    else if (fileExt == ".xls")
                    {
                        workbook = new HSSFWorkbook(fs);
                    }
                    else
                    {
                        workbook = null;
                    }
                    if (workbook == null)
                    {
                        return null;
                    }
                    ISheet sheet = workbook.GetSheetAt(0);
                    // LastRowNum is the zero-based index of the last row, and it is also the
                    // largest index passed to UpdateLoadingScreen below, so the bar ends full.
                    LoadingHelper.loadBarmaxnum = sheet.LastRowNum;
                    loadingHelper.ShowLoadingScreen();
                    loadingHelper.UpdateLoadingScreen(0);

                    //表头  
                    IRow header = sheet.GetRow(sheet.FirstRowNum);
                    List<int> columns = new List<int>();
                    // LastCellNum is one past the last cell index, so i visits every header
                    // position, gaps included. A blank header becomes "Columns" plus its index,
                    // and a repeated name gets its index appended. For example, headers "Name",
                    // "Name" and blank at 0, 1 and 2 give columns Name, Name1 and Columns2.
                    for (int i = 0; i < header.LastCellNum; i++)
                    {
                        object obj = GetCellValue(header.GetCell(i));
                        if (obj == null || obj.ToString() == string.Empty)
                        {
                            dt.Columns.Add(new DataColumn("Columns" + i.ToString()));
                        }
                        else
                        {
                            if (dt.Columns.Contains(obj.ToString()))
                                dt.Columns.Add(new DataColumn(obj.ToString() + i.ToString()));
                            else
                                dt.Columns.Add(new DataColumn(obj.ToString()));
                        }
                        // columns ends up holding every index from 0 up to LastCellNum - 1, so
                        // DataTable column j always lines up with sheet cell j in the data loop.
                        columns.Add(i);
                    }
                    //数据  
                    for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                    {
                        DataRow dr = dt.NewRow();
                        bool hasValue = false;
                        Console.WriteLine(i.ToString());
                        foreach (int j in columns)
                        {
                            // A sheet row that was never written comes back as null. The whole row
                            // is then dropped, because hasValue is forced to false before the loop
                            // breaks.
                            if (sheet.GetRow(i) == null)
                            {
                                hasValue = false;
                                break;
                            }
                            dr[j] = GetCellValue(sheet.GetRow(i).GetCell(j));
                            // A row is kept as soon as one cell gives non-empty text. Rows made
                            // only of blank or missing cells are dropped, so DataTable row numbers
                            // can drift from the sheet's row numbers.
                            if (dr[j] != null && dr[j].ToString() != string.Empty)
                            {
                                hasValue = true;
                            }
                        }
                        if (hasValue)
                        {
                            dt.Rows.Add(dr);
                        }

                        // Progress uses the sheet row index, so it counts skipped rows too.
                        loadingHelper.UpdateLoadingScreen(i);
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                loadingHelper.CloseForm();
            }

        }

        /// <summary>
        /// Turns a cell into a plain object according to its stored type. Missing and blank cells
        /// give null, and numeric cells give a double, including dates, because there is no date
        /// check. Error cells give the error code. A formula cell, or any type not listed, gives
        /// its formula text with "=" in front rather than its cached result: a cell holding
        /// SUM(A1:A2) returns "=SUM(A1:A2)".
        /// </summary>
        private static object GetCellValue(ICell cell)
        {
            if (cell == null)
                return null;
            switch (cell.CellType)
            {
                case CellType.Blank: //BLANK:  
                    return null;
                case CellType.Boolean: //BOOLEAN:  
                    return cell.BooleanCellValue;
                case CellType.Numeric: //NUMERIC:  
                    return cell.NumericCellValue;
                case CellType.String: //STRING:  
                    return cell.StringCellValue;
                case CellType.Error: //ERROR:  
                    return cell.ErrorCellValue;
                case CellType.Formula: //FORMULA:  
                default:
                    return "=" + cell.CellFormula;
            }
        }

        /// <summary>
        /// 导出Excel--Dt
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="file"></param>
        public static void TableToExcel(DataTable dt, string file)
        {
            // Writes every cell as text, whatever the column type, under a header row of column
            // names. An existing file is emptied only when the workbook is written, so an
            // unsupported extension leaves it as it was.
            using (FileStream fs = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write))
            {
                IWorkbook workbook;
                string fileExt = Path.GetExtension(file).ToLower();
                if (fileExt == ".xlsx") { workbook = new XSSFWorkbook(); } else if (fileExt == ".xls") { workbook = new HSSFWorkbook(); } else { workbook = null; }
                if (workbook == null) { return; }
                // The sheet takes the table's name, or "sheet0" when TableName is null or empty.
                ISheet sheet = string.IsNullOrEmpty(dt.TableName) ? workbook.CreateSheet("sheet0") : workbook.CreateSheet(dt.TableName);

                //表头  
                IRow row = sheet.CreateRow(0);
                // The header occupies row 0, so data row i is written to sheet row i + 1.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    ICell cell = row.CreateCell(i);
                    cell.SetCellValue(dt.Columns[i].ColumnName);
                }

                //数据  
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IRow row1 = sheet.CreateRow(i + 1);
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        ICell cell = row1.CreateCell(j);
                        // DBNull turns into empty text through ToString.
                        cell.SetCellValue(dt.Rows[i][j].ToString());
                    }
                }

                //转为字节数组  
                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                // OpenOrCreate does not shorten an existing file, so its length is set to zero
                // before writing. Without that step, a new workbook shorter than the old file
                // would leave stale trailing bytes after it.
                var buf = stream.ToArray();
                //保存为Excel文件  
                fs.SetLength(0);
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
            }
        }

        /// <summary>
        /// 导出Excel--DGV
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="file"></param>
        public static void DGVToExcel(DataGridView dgv, string file)
        {

            // The file is opened with OpenOrCreate and is truncated only just before the buffered
            // workbook is written. An unsupported extension returns with the file left as it was.
            using (FileStream fs = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write))
            {
                IWorkbook workbook;
                string fileExt = Path.GetExtension(file).ToLower();
                if (fileExt == ".xlsx") { workbook = new XSSFWorkbook(); } else if (fileExt == ".xls") { workbook = new HSSFWorkbook(); } else { workbook = null; }
                if (workbook == null) { return; }
                ISheet sheet = string.IsNullOrEmpty(dgv.Name) ? workbook.CreateSheet("sheet0") : workbook.CreateSheet(dgv.Name);
                // cellindex counts the header cells written, which are the visible columns that
                // have a ValueType. The width pass below uses it as its column count.
                int cellindex = 0;
                //表头  
                IRow row = sheet.CreateRow(0);
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    if (dgv.Columns[i].Visible)
                    {
                        // A visible column without a ValueType gets no header. The data loop skips
                        // the same columns, so header and data positions stay in step. For
                        // example, visible columns A (string), B (no type) and C (int) land in
                        // sheet columns 0 and 1 as A and C.
                        if (dgv.Columns[i].ValueType == null) continue;
                        ICell cell = row.CreateCell(cellindex);
                        cell.SetCellValue(dgv.Columns[i].HeaderText);
                        cellindex++;
                    }

                }

                //数据  
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    IRow row1 = sheet.CreateRow(i + 1);
                    int j = 0;
                    int colIndex = 0;
                    while (j < dgv.Columns.Count)
                    {
                        // colIndex advances only when a cell is actually written, so skipped grid
                        // columns leave no gaps in the sheet.
                        if (dgv.Rows[i].Cells[j].Visible)
                        {
                            ICell cell = row1.CreateCell(colIndex);
                            string type = "System.String";
                            if (dgv.Columns[j].ValueType != null)
                            {
                                // The FullName of the column's ValueType chooses the SetCell
                                // branch. For example, "System.Int32" writes a numeric cell, while
                                // an unlisted type writes empty text.
                                type = dgv.Columns[j].ValueType.FullName;
                            }
                            else { j++; continue; }
                            // An empty cell, such as one on the blank new-row line, gives empty text.
                            SetCell(workbook, cell, type, Convert.ToString(dgv.Rows[i].Cells[j].Value));
                            colIndex++;
                        }
                        j++;
                    }
                }

                //自动调整宽度
                for (int i = 0; i < cellindex; i++)
                {
                    // NPOI column widths are in 1/256 of a character, so dividing by 256 gives
                    // characters. Each written column grows to the longest UTF-8 byte length plus
                    // one, measured over the data rows only. The header is not measured, because j
                    // starts at 1. For example, "张三" is 6 UTF-8 bytes, which gives a width of 7
                    // characters, or 1792 units.
                    int columnWidth = sheet.GetColumnWidth(i) / 256;
                    for (int j = 1; j <= sheet.LastRowNum; j++)
                    {
                        IRow row2 = sheet.GetRow(j);
                        ICell cell = row2.GetCell(i);
                        int length = Encoding.UTF8.GetBytes((cell).ToString()).Length;
                        //如果获取的列的宽度比每行值长度要小
                        if (columnWidth < length + 1)
                        {
                            columnWidth = length + 1;
                        }
                    }
                    sheet.SetColumnWidth(i, columnWidth * 256);
                }


                //转为字节数组  
                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                var buf = stream.ToArray();
                //保存为Excel文件  
                fs.SetLength(0);
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
                fs.Close();
            }
        }

        /// <summary>
        /// Unpacks a thread parameter that must be a List&lt;object&gt; of at least five entries in
        /// this order: the grid, the file path, the current page, the page size and the form name.
        /// The last four are read through ToString. Any other shape throws an InvalidCastException
        /// or an ArgumentOutOfRangeException.
        /// </summary>
        public static void DGVToExcelByTheard(object para)
        {
            List<object> objsPara = (List<object>)para;
            DataGridView dgv = (DataGridView)objsPara[0];
            string file = objsPara[1].ToString();
            string currentPage = objsPara[2].ToString();
            string currentPageSize = objsPara[3].ToString();
            string form = objsPara[4].ToString();
        }

        /// <summary>
        /// 导出Excel--DGV 用于考勤记录统计
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="file"></param>
        public static void DGVToExcel4AttRecord(DataGridView dgv, string file, string picDirectory, string picColumnName, string snColumnName, DateTime morstarttime, DateTime morendtime, DateTime aftstarttime, DateTime aftendtime, bool printPic, bool AttendanceModel = false)
        {
            LoadingHelper loadingHelper = new LoadingHelper();
            // The bar maximum is the grid's row count. The loop's last update passes Count - 1.
            LoadingHelper.loadBarmaxnum = dgv.Rows.Count;
            loadingHelper.ShowLoadingScreen();
            loadingHelper.UpdateLoadingScreen(0);

            try
            {
                // An existing file is emptied only when the workbook is written. An unsupported
                // extension therefore leaves it as it was and returns without error.
                using (FileStream fs = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    IWorkbook workbook;
                    string fileExt = Path.GetExtension(file).ToLower();
                    if (fileExt == ".xlsx") { workbook = new XSSFWorkbook(); } else if (fileExt == ".xls") { workbook = new HSSFWorkbook(); } else { workbook = null; }
                    if (workbook == null) { return; }
                    ISheet sheet = string.IsNullOrEmpty(dgv.Name) ? workbook.CreateSheet("sheet0") : workbook.CreateSheet(dgv.Name);
                    // This style is given to the status and hours cells of every row classified as
                    // anything other than normal, so those rows stand out. The new font copies the
                    // height of the style's current font, so only its colour index differs.
                    ICellStyle cellStyle = workbook.CreateCellStyle();
                    IFont font = workbook.CreateFont();
                    IFont font1 = cellStyle.GetFont(workbook);
                    font.FontHeightInPoints = font1.FontHeightInPoints;
                    font.Color = 10;
                    cellStyle.SetFont(font);
                    //表头  
                    IRow row = sheet.CreateRow(0);
                    int cellindex = 0;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        if (dgv.Columns[i].Visible)
                        {
                            // When pictures are not printed, the photo column gets no header, and
                            // the cells to its right move one place left.
                            if (!printPic && dgv.Columns[i].Name == "dgv_PicPath") continue;

                            ICell cell = row.CreateCell(cellindex);
                            cell.SetCellValue(dgv.Columns[i].HeaderText);
                            cellindex++;
                        }
                    }

                    // The two attendance headers are appended after the visible columns. They only
                    // line up with the data when the grid has dgv_RecordTime, because otherwise
                    // the data rows get no such cells.
                    if (AttendanceModel)
                    {
                        ICell cell1 = row.CreateCell(cellindex);
                        cell1.SetCellValue(GlobalHelper.ChangeMessage("状态", "State"));
                        cellindex++;
                        ICell cell2 = row.CreateCell(cellindex);
                        cell2.SetCellValue(GlobalHelper.ChangeMessage("缺勤(小时)", "Absence time(Hours)"));
                    }
                    //数据  
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        IRow row1 = sheet.CreateRow(i + 1);
                        int j = 0;
                        int colIndex = 0;
                        // Both values are reset for each row and captured during the same
                        // left-to-right scan that writes the cells. The columns they come from
                        // must therefore sit before the image column in grid order, or the image
                        // path is built from empty strings.
                        string picPathvalue = "";
                        string snValue = "";

                        while (j < dgv.Columns.Count)
                        {
                            if (dgv.Columns[j].DataPropertyName == picColumnName)
                            {
                                picPathvalue = dgv.Rows[i].Cells[j].Value.ToString();
                            }
                            if (dgv.Columns[j].DataPropertyName == snColumnName)
                            {
                                snValue = dgv.Rows[i].Cells["dgv_SN"].Value.ToString();
                            }
                            if (dgv.Rows[i].Cells[j].Visible)
                            {
                                string type = "System.String";
                                if (dgv.Columns[j].ValueType != null)
                                {
                                    type = dgv.Columns[j].ValueType.FullName;
                                }
                                // This mirrors the header skip. colIndex is not advanced, so the
                                // following columns shift left just as they do in the header.
                                if (!printPic && dgv.Columns[j].Name == "dgv_PicPath") { j++; continue; }

                                ICell cell = row1.CreateCell(colIndex);
                                // A photo cell is recognised by its column's type. The image
                                // itself is reloaded from disk rather than taken from the grid.
                                if (dgv.Columns[j] is DataGridViewImageColumn)
                                {
                                    // The path is the startup folder, then Record, then the SN,
                                    // then the picture value with .jpg added. For example, SN "A1"
                                    // and value "123" give ...\Record\A1\123.jpg. When no file
                                    // exists there, the cell stays empty, but the column still
                                    // gets the photo width.
                                    String imagepath = Application.StartupPath + "\\Record\\" + snValue + "\\" + picPathvalue + ".jpg";
                                    if (File.Exists(imagepath))
                                    {
                                        // NPOI row height is in twips (1/20 point), so 2000 makes
                                        // the row 100 points tall to fit the picture.
                                        row1.Height = 2000;
                                        byte[] bytes = System.IO.File.ReadAllBytes(imagepath); //把需要插入Excel文档的图片准备好：
                                        // The picture bytes are added to the workbook once for
                                        // every row that has a photo.
                                        int pictureIdx = workbook.AddPicture(bytes, PictureType.JPEG);
                                        if (fileExt == ".xlsx")
                                        {
                                            var patriarch = (XSSFDrawing)sheet.CreateDrawingPatriarch();
                                            // The anchor covers exactly this one cell, from
                                            // (colIndex, i+1) to (colIndex+1, i+2). It is inset 70
                                            // and 10 units from the cell's top-left corner.
                                            var anchor = new XSSFClientAnchor(70, 10, 0, 0, colIndex, i + 1, colIndex + 1, i + 2); var pict = (XSSFPicture)patriarch.CreatePicture(anchor, pictureIdx); //插入图片：
                                        }
                                        else if (fileExt == ".xls")
                                        {
                                            var patriarch = (HSSFPatriarch)sheet.CreateDrawingPatriarch();
                                            var anchor = new HSSFClientAnchor(70, 10, 0, 0, colIndex, i + 1, colIndex + 1, i + 2);
                                            var pict = (HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                                        }
                                    }

                                    // 3072 / 256 gives a photo column 12 characters wide before
                                    // the width step below.
                                    sheet.SetColumnWidth(colIndex, 3072);
                                }
                                else
                                {
                                    // FormattedValue gives the text as the grid shows it. SetCell
                                    // then parses that text by the column's type, so for a numeric
                                    // column, text that does not parse is written as 0.
                                    SetCell(workbook, cell, type, dgv.Rows[i].Cells[j].FormattedValue.ToString());
                                }
                                // The width is widened row by row to the cell's UTF-8 byte length
                                // plus one and capped at 50 characters. For example, text of 60
                                // bytes asks for 61 and gets 50, or 12800 units. An empty photo
                                // cell measures 0, so the photo column keeps its 12 characters.
                                int columnWidth = sheet.GetColumnWidth(colIndex) / 256;
                                IRow row2 = sheet.GetRow(i + 1);
                                ICell cell2 = row2.GetCell(colIndex);
                                int length = Encoding.UTF8.GetBytes((cell2).ToString()).Length;
                                //如果获取的列的宽度比每行值长度要小
                                if (columnWidth < length + 1)
                                {
                                    columnWidth = length + 1;
                                }

                                if (columnWidth > 50)
                                {
                                    columnWidth = 50;
                                }
                                sheet.SetColumnWidth(colIndex, columnWidth * 256);
                                colIndex++;
                            }
                            j++;
                        }
                        //加入考勤状态
                        if (AttendanceModel && dgv.Columns.Contains("dgv_RecordTime"))
                        {
                            // The record time is cut down to its hour and minute, and that text is
                            // parsed again. A time-only string parses onto the current date, so
                            // the four window times must also carry the current date for the
                            // comparisons to hold.
                            DateTime recordtime = Convert.ToDateTime(Convert.ToDateTime(dgv.Rows[i].Cells["dgv_RecordTime"].Value).ToShortTimeString());
                            ICell cell = row1.CreateCell(colIndex);
                            ICell cell2 = row1.CreateCell(colIndex + 1);

                            string type = "System.String";
                            string type2 = "System.Double";
                            int columnWidth = 0;
                            TimeSpan ts;
                            // The bounds are strict, so a record exactly at a window's start or
                            // end falls through to the status-only branch at the bottom.
                            if (morstarttime < recordtime && recordtime < morendtime)
                            {
                                if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "start")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("迟到", "Late"));

                                    //加入缺勤统计
                                    ts = recordtime - morstarttime;
                                }
                                else if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "end")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("早退", "Leave early"));

                                    //加入缺勤统计
                                    ts = morendtime - recordtime + (aftendtime - aftstarttime);
                                }
                                else
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("缺下午考勤", "Absence of PM attendance record"));

                                    //加入缺勤统计
                                    ts = recordtime - morstarttime;
                                }
                            }
                            else if (aftstarttime < recordtime && recordtime < aftendtime)
                            {
                                if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "start")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("迟到", "Late"));

                                    //加入缺勤统计
                                    ts = recordtime - aftstarttime + (morendtime - morstarttime);

                                }
                                else if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "end")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("早退", "Leave early"));

                                    //加入缺勤统计
                                    ts = aftendtime - recordtime;
                                }
                                else
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("缺上午考勤", "Absence of AM attendance record"));

                                    //加入缺勤统计
                                    ts = aftendtime - recordtime;
                                }
                            }
                            else
                            {

                                // Outside both windows, the status text alone decides the label.
                                // "Absence", "Absence1" and "Absence2" record 0 hours, and
                                // "norecord" records both windows in full (8.00 hours with the
                                // example windows).
                                if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "Absence")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("考勤异常", "Abnormal attendance"));

                                    //加入缺勤统计
                                    ts = new TimeSpan(0, 0, 0);

                                }
                                else if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "Absence1")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("缺上午考勤", "Absence of AM attendance record"));

                                    //加入缺勤统计
                                    ts = new TimeSpan(0, 0, 0);
                                }
                                else if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "Absence2")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("缺下午考勤", "Absence of PM attendance record"));

                                    //加入缺勤统计
                                    ts = new TimeSpan(0, 0, 0);
                                }
                                else if (dgv.Rows[i].Cells["dgv_Attstatus"].Value.ToString() == "norecord")
                                {
                                    cell.CellStyle = cellStyle;
                                    cell2.CellStyle = cellStyle;
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("缺勤", "Absence"));

                                    //加入缺勤统计
                                    ts = aftendtime - aftstarttime + (morendtime - morstarttime);
                                }
                                else
                                {

                                    // Any other status counts as normal. Its cells keep the
                                    // default style and record zero hours.
                                    SetCell(workbook, cell, type, GlobalHelper.ChangeMessage("正常", "Normal"));

                                    //加入缺勤统计
                                    ts = new TimeSpan(0, 0, 0);
                                }
                            }
                            // After this increment, colIndex - 1 is the status column and colIndex
                            // is the hours column.
                            colIndex++;
                            // The status column's width is checked for each row against the length
                            // of that row's label plus one.
                            columnWidth = sheet.GetColumnWidth(colIndex - 1) / 256;
                            int length = Encoding.UTF8.GetBytes((cell).ToString()).Length;
                            //如果获取的列的宽度比每行值长度要小
                            if (columnWidth < length + 1)
                            {
                                columnWidth = length + 1;
                            }
                            sheet.SetColumnWidth(colIndex - 1, columnWidth * 256);

                            // The hours are formatted to two decimals and then parsed back as a
                            // double. The cell therefore holds a number rounded to 0.01; for
                            // example, 0.5 hours becomes "0.50" and is stored as 0.5.
                            SetCell(workbook, cell2, type2, ts.TotalHours.ToString("f2"));
                            columnWidth = sheet.GetColumnWidth(colIndex) / 256;

                            length = Encoding.UTF8.GetBytes((cell2).ToString()).Length;
                            //如果获取的列的宽度比每行值长度要小
                            if (columnWidth < length + 1)
                            {
                                columnWidth = length + 1;
                            }
                            sheet.SetColumnWidth(colIndex, columnWidth * 256);
                        }
                        // Progress advances once per grid row.
                        loadingHelper.UpdateLoadingScreen(i);
                    }


                    //转为字节数组  
                    MemoryStream stream = new MemoryStream();
                    workbook.Write(stream);
                    var buf = stream.ToArray();
                    //保存为Excel文件  
                    fs.SetLength(0);
                    fs.Write(buf, 0, buf.Length);
                    fs.Flush();
                    fs.Close();
                }
            }

            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The early return for an unsupported extension is inside the try block, so the
                // loading form is closed on that path as well.
                loadingHelper.CloseForm();
            }

        }
        /// <summary>
        /// 把值写入到Excel文件中
        /// </summary>
        /// <param name="cell">Excel文件中某格</param>
        /// <param name="type">将要写入的值的类型</param>
        /// <param name="drValue">将要写入的值</param>
        public static ICell SetCell(IWorkbook wk, ICell cell, string type, string drValue)
        {
            // Chooses how to write the text by the CLR type name. Text that fails to parse becomes
            // false or 0: type "System.Int32" with "42" stores 42, and with "abc" stores 0.
            // DBNull, and any type not listed, store empty text. The same cell is returned so that
            // calls can be chained.
            ICell setValueCell = cell;
            switch (type)
            {
                case "System.String":
                    setValueCell.SetCellValue(drValue);
                    break;
                case "System.DateTime":
                    DateTime dateV;
                    DateTime.TryParse(drValue, out dateV);
                    // DateTime values are stored exactly as the text given, not as Excel date
                    // serials, so they show as they did in the grid.
                    setValueCell.SetCellValue(drValue);
                    break;
                case "System.Boolean":
                    bool boolV = false;
                    bool.TryParse(drValue, out boolV);
                    setValueCell.SetCellValue(boolV);
                    break;
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.Byte":
                    // Every integer width is parsed as a long and stored as an Excel number, which
                    // Excel keeps as a double.
                    long intV = 0;
                    long.TryParse(drValue, out intV);
                    setValueCell.SetCellValue(intV);
                    break;
                case "System.Single":
                case "System.Decimal":
                case "System.Double":
                    double doubV = 0;
                    double.TryParse(drValue, out doubV);
                    // Single and Decimal also pass through a double, so a Decimal with more
                    // precision than a double can hold is rounded.
                    setValueCell.SetCellValue(doubV);
                    break;
                case "System.DBNull":
                    setValueCell.SetCellValue("");
                    break;
                default:
                    setValueCell.SetCellValue("");
                    break;
            }

            return setValueCell;
        }

        /// <summary>
        /// Excel另存导出
        /// </summary>
        /// <param name="dt">需要导出的Datatble</param>
        /// <param name="filepath">文件路径</param>
        public static bool DataTableToExcel(DataTable dt, string filepath)
        {
            // Always builds the older binary workbook, whatever the path's extension. A null or
            // empty table returns false without touching the file. The first two columns are
            // written as text, and every later column must hold integer text or DBNull.
            bool flag = false;
            IWorkbook workbook = null;
            FileStream fs = null;
            IRow row = null;
            ISheet sheet = null;
            ICell cell = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    workbook = new HSSFWorkbook();//创建excel文件对象。由于HSSF用于生成Excel早期版本（我司一律用的2003版），如果你想用于生成Excel2007及以上版本的话用XSSF对象。
                    sheet = workbook.CreateSheet("Sheet0");
                    int rowCount = dt.Rows.Count;
                    int colCount = dt.Columns.Count;
                    row = sheet.CreateRow(0);
                    //获取列名（表头）
                    for (int i = 0; i < colCount; i++)
                    {
                        cell = row.CreateCell(i);
                        cell.SetCellValue(dt.Columns[i].ColumnName);
                    }
                    for (int r = 0; r < rowCount; r++)
                    {
                        row = sheet.CreateRow(r + 1);
                        for (int q = 0; q < colCount; q++)
                        {
                            cell = row.CreateCell(q);
                            // Columns 0 and 1 stay text. Later columns are converted to int, so a
                            // value such as "3.5" throws, and the catch block reports it and
                            // returns false.
                            if (q < 2)
                            {
                                cell.SetCellValue(dt.Rows[r][q].ToString());
                            }
                            else
                            {
                                //转换成数字
                                if (dt.Rows[r][q] is DBNull)
                                {
                                    cell.SetCellValue(dt.Rows[r][q].ToString());
                                }
                                else
                                {
                                    int value = Convert.ToInt32(dt.Rows[r][q].ToString());
                                    cell.SetCellValue(value);
                                }
                            }

                        }
                    }
                    // File.OpenWrite does not truncate an existing file, so the old file is
                    // deleted first once the user confirms. Choosing Cancel returns false and
                    // leaves the file untouched.
                    if (File.Exists(filepath))
                    {
                        if (MessageBox.Show(GlobalHelper.ChangeMessage("该文件已存在！确定覆盖吗？", "This file already exists! Are you sure to overwrite"), "WARNING", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {

                            //删除原文件
                            File.Delete(filepath);

                        }
                        else
                        {
                            return false;
                        }

                    }
                    using (fs = File.OpenWrite(filepath))
                    {
                        //向打开的这个xls文件中写入数据
                        workbook.Write(fs);
                        // flag becomes true only after the workbook has been written completely.
                        flag = true;
                    }
                }

                return flag;
            }
            catch (Exception ex)
            {
                // Any failure, whether in conversion, deletion or writing, is shown to the user as
                // a message and reported as false instead of being thrown.
                MessageBox.Show(ex.Message);
                if (fs != null)
                {
                    fs.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="cell">单元格</param>
        /// <param name="obj">赋的值</param>
        public static void SetCellValue(ICell cell, object obj)
        {
            // Picks the overload by exact runtime type, so subclasses and unlisted types such as
            // long or decimal fall through to their ToString text. For example, (long)5 is written
            // as the text "5". obj must not be null, since GetType is called on it first.
            if (obj.GetType() == typeof(int))
            {
                cell.SetCellValue((int)obj);
            }
            else if (obj.GetType() == typeof(double))
            {
                cell.SetCellValue((double)obj);
            }
            else if (obj.GetType() == typeof(IRichTextString))
            {
                cell.SetCellValue((IRichTextString)obj);
            }
            else if (obj.GetType() == typeof(string))
            {
                cell.SetCellValue(obj.ToString());
            }
            else if (obj.GetType() == typeof(DateTime))
            {
                // A DateTime is stored as an Excel date serial number, which shows as a plain
                // number unless the cell has a date format style.
                cell.SetCellValue((DateTime)obj);
            }
            else if (obj.GetType() == typeof(Boolean))
            {
                cell.SetCellValue((Boolean)obj);
            }
            else
            {
                cell.SetCellValue(obj.ToString());
            }
        }

    }
}
