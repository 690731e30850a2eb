/*
 * Writes tabular data to a file that it creates or overwrites. SaveCSV writes a DataTable as
 * comma-separated lines: a header of column names, then one line per row, in the system default
 * encoding. ExportToCSV writes only the visible columns and cells of a DataGridView as quoted,
 * tab-separated fields in UTF-16. The two static methods share no state, and each closes its
 * writer after the last row.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FaceServerManager
{
    class CSVManager
    {
        /// <summary>
        /// 将DataTable内容保存为CSV文件
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="fileName">CSV 绝对路径</param>
        public static void SaveCSV(DataTable dt, string fileName)
        {
            FileStream fs = new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
            string data = "";
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Only a first column named exactly "ID" gets the lowercase header "id". Later
                // columns, or "Id" in the first column, keep their names unchanged.
                if (i==0 && dt.Columns[i].ColumnName=="ID")
                {
                    data += "id";
                }
                else
                {
                    data += dt.Columns[i].ColumnName;
                }
                if (i < dt.Columns.Count - 1)
                {
                    data += ",";
                }
            }
            sw.WriteLine(data);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                data = "";
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Values are trimmed, so leading and trailing spaces are lost. A DBNull value
                    // becomes an empty field through ToString.
                    string str = dt.Rows[i][j] == null ? string.Empty : dt.Rows[i][j].ToString().Trim();
                   
                    // Values that contain a comma, a quote or a line break get quoted and have their
                    // inner quotes doubled.
                    if (str.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) != -1)
                    {
                        // For example, a"b,c is written as "a""b,c".
                        str = "\"" + str.Replace("\"", "\"\"") + "\"";
                    }
                    data += str;
                    if (j < dt.Columns.Count - 1)
                    {
                        data += ",";
                    }
                }
                sw.WriteLine(data);
            }
            sw.Close(); fs.Close();
        }
        /// <summary>
        /// 将Dgv内容保存为CSV文件
        /// </summary>
        /// <param name="dgv">dgv</param>
        /// <param name="fileName">CSV 绝对路径</param>
        public static void ExportToCSV(DataGridView dgv, String fileName)
        {
            string line = "";

            // Passing false overwrites any existing file. Encoding.Unicode writes UTF-16 with a
            // byte order mark.
            StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.Unicode);

            //首先将列头的名字写入CSV文件    

            foreach (DataGridViewColumn column in dgv.Columns)
            {
                if (column.Visible)
                {
                    line = line + "\"" + column.HeaderText.Trim().Replace("\"", "\"\"") + "\"\t";
                }
            }
           
            // This drops the trailing tab. If no column is visible, the string stays empty.
            line = line.Substring(0, Math.Max(0, line.Length - 1));
            sw.WriteLine(line);
            sw.Flush();            

            foreach (DataGridViewRow row in dgv.Rows)
            {
                line = "";
                foreach (DataGridViewCell cell in row.Cells)//遍历这个datagridview中的单元格    
                {
                    if (cell.Visible)
                    {
                        if (cell.Value == null)
                        {
                            // A null cell still writes its tab, so later fields stay in their
                            // columns.
                            line = line + "\t";
                        }
                        else
                        {
                            long temp = 0;
                            // A value that parses as a 64-bit integer and is at least 12
                            // characters long, sign included, gets a tab inside its opening quote.
                            // For example, 123456789012 is written as a quote, a tab, the digits,
                            // a quote and a tab. An 11-digit value is written quoted as usual.
                            if (Int64.TryParse(cell.Value.ToString(), out temp) && cell.Value.ToString().Length>=12)
                            {
                                line = line + "\"\t" + cell.Value.ToString().Trim().Replace("\"", "\"\"") + "\"\t";
                            }
                            else
                            {
                                line = line + "\"" + cell.Value.ToString().Trim().Replace("\"", "\"\"") + "\"\t";
                            }
                        }
                    }
                }
                // Unlike the header, each data line keeps its trailing tab.
                sw.WriteLine(line);
                sw.Flush();
            }
            sw.Close();
        }
    }
}
