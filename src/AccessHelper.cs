/*
 * Runs SQL against an OLE DB data source through static methods that each open their own
 * connection from the shared connString, execute a text command or a stored procedure with an
 * optional parameter array, and return a row count, a DataTable, a DataSet, a single value or an
 * open data reader. Most entry points are thin overloads that pass null parameters and
 * CommandType.Text, or StoredProcedure for the Proc variants, down to one full overload per result
 * kind. connString is public and static, so the value another class assigned last decides which
 * database every later call reaches. All methods except the reader ones close their connection
 * before returning; a reader keeps its connection open until the caller closes it. Two schema
 * helpers look up a column through the OleDb Columns schema rowset.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    class AccessHelper
    {
        /// <summary>
        /// Set from the "connString" configuration entry when the class is first used; if that
        /// entry is missing, the indexer returns null and this initializer throws, which leaves the
        /// whole class unusable. Each method reads the field at call time, so a later assignment
        /// redirects all following calls.
        /// </summary>
        public static String connString = ConfigurationManager.ConnectionStrings["connString"].ToString();

        public static int ExecuteNonQuery(String sqlText)
        {
            return ExecuteNonQuery(sqlText, null);
        }

        public static int ExecuteNonQuery(String sqlText, OleDbParameter[] paras)
        {
            return ExecuteNonQuery(sqlText, paras, CommandType.Text);
        }
        /// <summary>
        /// Returns the affected row count. An exception during execution reaches the caller after
        /// the connection is closed, so a failure is not taken for a statement that matched no rows.
        /// </summary>
        public static int ExecuteNonQuery(String sqlText, OleDbParameter[] pas, CommandType cmdtype = CommandType.Text)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                using (OleDbCommand cmd = conn.CreateCommand())
                {
                    int count = 0;
                    // Open sits outside the try, so a failure to connect propagates at once; the
                    // using blocks still dispose the command and the connection.
                    conn.Open();
                    try
                    {

                        cmd.CommandText = sqlText;
                        // The parameter objects themselves join this command's collection, and an
                        // OleDbParameter already held by another command's collection is rejected,
                        // so each call needs a fresh array.
                        if (pas != null)
                            cmd.Parameters.AddRange(pas);
                        cmd.CommandType = cmdtype;
                        count = cmd.ExecuteNonQuery();

                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        conn.Close();
                    }
                    return count;
                }
            }
        }

        public static DataTable GetTable(string strSQL)
        {
            return GetTable(strSQL, null);
        }

        public static DataTable GetTable(string strSQL, OleDbParameter[] pas)
        {
            return GetTable(strSQL, pas, CommandType.Text);
        }

        public static DataTable GetTableByProc(string ProcName)
        {
            return GetTable(ProcName, null, CommandType.StoredProcedure);
        }

        /// <summary>
        /// Fill opens the connection itself when it is closed and closes it again afterwards, so no
        /// Open call is needed here; the using block then disposes it. The returned table is never
        /// null: a query that matches nothing yields zero rows.
        /// </summary>
        public static DataTable GetTable(string strSQL, OleDbParameter[] pas, CommandType cmdtype)
        {
            DataTable dt = new DataTable();
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbDataAdapter da = new OleDbDataAdapter(strSQL, conn);
                da.SelectCommand.CommandType = cmdtype;
                if (pas != null)
                {
                    da.SelectCommand.Parameters.AddRange(pas);
                }
                da.Fill(dt);
            }
            return dt;
        }
        public static DataSet GetDataSet(string strSQL)
        {
            return GetDataSet(strSQL, null);
        }

        public static DataSet GetDataSet(string strSQL, OleDbParameter[] pas)
        {
            return GetDataSet(strSQL, pas, CommandType.Text);
        }


        /// <summary>
        /// Same flow as GetTable, but Fill adds one DataTable per result set, named Table, Table1
        /// and so on, so a batch or procedure returning several sets keeps them apart.
        /// </summary>
        public static DataSet GetDataSet(string strSQL, OleDbParameter[] pas, CommandType cmdtype)
        {
            DataSet ds = new DataSet();
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbDataAdapter da = new OleDbDataAdapter(strSQL, conn);
                da.SelectCommand.CommandType = cmdtype;
                if (pas != null)
                {
                    da.SelectCommand.Parameters.AddRange(pas);
                }
                da.Fill(ds);
            }
            return ds;
        }




        public static object ExcuteScalarSQL(string strSQL)
        {
            return ExcuteScalarSQL(strSQL, null);
        }

        public static object ExcuteScalarSQL(string strSQL, OleDbParameter[] paras)
        {
            return ExcuteScalarSQL(strSQL, paras, CommandType.Text);
        }

        public static object ExcuteScalarProc(string strSQL, OleDbParameter[] paras)
        {
            return ExcuteScalarSQL(strSQL, paras, CommandType.StoredProcedure);
        }


        /// <summary>
        /// ExecuteScalar gives the first column of the first row, null when no row comes back, and
        /// DBNull.Value when that cell is empty; for example SELECT Max(ComID) on an empty table
        /// returns one row holding DBNull.Value. The initial value of result never reaches the
        /// caller, because either ExecuteScalar's value replaces it or an exception leaves the
        /// method.
        /// </summary>
        public static object ExcuteScalarSQL(string strSQL, OleDbParameter[] paras, CommandType cmdType)
        {
            object result = "";
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                cmd.CommandType = cmdType;
                if (paras != null)
                {
                    cmd.Parameters.AddRange(paras);
                }
                conn.Open();
                result = cmd.ExecuteScalar();
                conn.Close();
            }
            return result;
        }



        public static object GetObjectByProc(string ProcName)
        {
            return GetObjectByProc(ProcName, null);
        }

        public static object GetObjectByProc(string ProcName, OleDbParameter[] paras)
        {
            return GetObject(ProcName, paras, CommandType.StoredProcedure);
        }

        public static object GetObject(string strSQL)
        {
            return GetObject(strSQL, null);
        }

        public static object GetObject(string strSQL, OleDbParameter[] paras)
        {
            return GetObject(strSQL, paras, CommandType.Text);
        }

        /// <summary>
        /// Uses OleDb with the shared connString. No result gives null, as with ExcuteScalarSQL.
        /// </summary>
        public static object GetObject(string strSQL, OleDbParameter[] paras, CommandType cmdtype)
        {
            Object result = null;
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                cmd.CommandType = cmdtype;
                if (paras != null)
                {
                    cmd.Parameters.AddRange(paras);
                }
                conn.Open();
                result = cmd.ExecuteScalar();
                conn.Close();
            }
            return result;
        }

        public static OleDbDataReader GetReaderByProc(String procName)
        {
            return GetReaderByProc(procName, null);
        }

        public static OleDbDataReader GetReaderByProc(String procName, OleDbParameter[] paras)
        {
            return GetReader(procName, paras, CommandType.StoredProcedure);
        }

        public static OleDbDataReader GetReader(string strSQL)
        {
            return GetReader(strSQL, null);
        }
        public static OleDbDataReader GetReader(string strSQL, OleDbParameter[] paras)
        {
            return GetReader(strSQL, paras, CommandType.Text);
        }


        /// <summary>
        /// The connection is not in a using block because it must outlive this method:
        /// CommandBehavior.CloseConnection ties it to the returned reader, so the caller has to
        /// close or dispose the reader to release the connection.
        /// </summary>
        public static OleDbDataReader GetReader(string strSQL, OleDbParameter[] paras, CommandType cmdtype)
        {
            OleDbDataReader result = null;
            OleDbConnection conn = new OleDbConnection(connString);
            OleDbCommand cmd = new OleDbCommand(strSQL, conn);
            cmd.CommandType = cmdtype;
            if (paras != null)
            {
                cmd.Parameters.AddRange(paras);
            }
            conn.Open();
            try
            {
                result = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                // If ExecuteReader fails, no reader owns the connection, so it is closed here
                // before the exception goes on; a failure in Open above leaves nothing open.
                conn.Close();
                throw;
            }
            return result;
        }



        #region 判断是否存在某表 和某字段
        /// <summary>
        /// 判断是否存在某表的某个字段
        /// </summary>
        /// <param name="TableColumns">表和列  </param>
        /// <returns>字段存在返回false，不存在返回true</returns>
        public static bool CheckTableExists(object[] TableColumns)
        {
            // TableColumns is the restriction array for OleDbSchemaGuid.Columns, in catalog,
            // schema, table, column order, with null leaving a position open; for example { null,
            // null, "Device", "SN" } asks for that one column. Any matching row gives false, so a
            // missing table or column gives true.
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                try
                {
                    conn.Open();
                    // 获得表架构 
                    DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, TableColumns);
                    //如果有指定字段，则返回false
                    if (dt.Rows.Count != 0)
                    {
                        return false;
                    }
                }
                catch (OleDbException ex)
                {
                    // Only the message is carried over; callers receive a plain Exception, so
                    // handlers that catch OleDbException do not see it.
                    throw new Exception(ex.Message);
                }
            }
            return true;
        }


        /// <summary>
        /// 获取某表某个字段的最大长度
        /// </summary>
        /// <param name="TableColumns">表和列  </param>
        /// <returns>字段的最大长度；字段不存在时返回空字符串</returns>
        public static string CheckColumnsLeng(object[] TableColumns)
        {
            // Takes the same restriction array as CheckTableExists. When several columns match,
            // only the first schema row is read, and its value at ordinal 13 is returned through
            // ToString.
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                try
                {
                    conn.Open();
                    // 获得表架构 
                    DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, TableColumns);
                    if (dt.Rows.Count != 0)
                    {
                        //该字段的最大长度 
                        return dt.Rows[0][13].ToString();
                    }
                }
                catch (OleDbException ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            return "";
        }
        #endregion
    }




}
