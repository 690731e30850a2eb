using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace FaceServerManager
{
    /// <summary>
    /// AccessHelper's twin over SQL Server (System.Data.SqlClient), used by the Oper classes when
    /// UseingDB is not 0. Every call opens its own connection from connString and closes it.
    /// </summary>
    class SqlHelper
    {
        /// <summary>
        /// Read from the "connString" configuration entry; the Oper classes overwrite it with the
        /// data path inserted.
        /// </summary>
        public static String connString = ConfigurationManager.ConnectionStrings["connString"].ToString();

        public static int ExecuteNonQuery(String sqlText)
        {
            return ExecuteNonQuery(sqlText, null);
        }

        /// <summary>
        /// Returns the affected row count; an error while executing reaches the caller, as in AccessHelper.
        /// </summary>
        public static int ExecuteNonQuery(String sqlText, SqlParameter[] pas)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    int count = 0;
                    conn.Open();
                    try
                    {
                        cmd.CommandText = sqlText;
                        if (pas != null)
                            cmd.Parameters.AddRange(pas);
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

        /// <summary>
        /// An empty result gives an empty table; database errors reach the caller.
        /// </summary>
        public static DataTable GetTable(string strSQL, SqlParameter[] pas)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlDataAdapter da = new SqlDataAdapter(strSQL, conn);
                if (pas != null)
                {
                    da.SelectCommand.Parameters.AddRange(pas);
                }
                da.Fill(dt);
            }
            return dt;
        }

        public static object ExcuteScalarSQL(string strSQL)
        {
            return ExcuteScalarSQL(strSQL, null);
        }

        /// <summary>
        /// First column of the first row: null when there is no row, DBNull.Value for a NULL cell.
        /// </summary>
        public static object ExcuteScalarSQL(string strSQL, SqlParameter[] paras)
        {
            object result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand cmd = new SqlCommand(strSQL, conn);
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
    }
}
