/*
 * A static SQLite access helper that opens a fresh connection from the shared connString for each
 * call. RecordOper.GetSqlConnectionString overwrites connString with a path-filled string before
 * it queries through this class. Each method runs raw SQL text with no parameters; every method
 * except ExecuteReader disposes its connection before returning.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SQLite;

namespace FaceServerManager
{
    class SqliteHelper
    {
        /// <summary>
        /// ConnectionStringSettings.ToString returns the connection string itself, so this starts
        /// as the raw "connString" entry until RecordOper replaces it.
        /// </summary>
        public static string connString = System.Configuration.ConfigurationManager.ConnectionStrings["connString"].ToString();
        public SqliteHelper()
        {
        }
        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <returns>SQLiteConnection连接</returns>
       private static SQLiteConnection GetConnection()
        {
            //实例化SQLiteConnection
            SQLiteConnection conn = new SQLiteConnection(connString);
            //打开数据库连接
            conn.Open();
            // The connection is returned already open, and the caller owns it and must dispose it.
            return conn;
        }
        /// <summary>
        /// 执行增、删、改SQL语句
        /// </summary>
       /// <param name="sql">SQL 语句</param>
        public static int ExecuteSql(string sql)
        {
            //using块自动回收数据库连接对象
            using (SQLiteConnection conn = GetConnection())
            {
                //初始化SQLite查询命令对象
                SQLiteCommand cmd = new SQLiteCommand(sql, conn);
                //执行数据库操作，并返回收影响的行数
                return cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// 执行查询 获取查询结果中第一行第一列(单值)
        /// </summary>
        /// <param name="sql">SQL 语句</param>
        public static int ExecuteScalar(string sql)
        {
            //using块自动回收数据库连接对象
            using (SQLiteConnection conn = GetConnection())
            {
                //初始化SQLite查询命令对象
                SQLiteCommand cmd = new SQLiteCommand(sql, conn);
                //执行查询操作并返回查询结果第一行第一列的值
                object result = cmd.ExecuteScalar();
                // A query returning no row or a null value gives 0. The first value must parse as
                // an int.
                return result == null || result == DBNull.Value ? 0 : int.Parse(result.ToString());
            }
        }
        /// <summary>
        /// 执行读SQL语句，多行数据
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static SQLiteDataReader ExecuteReader(string sql)
        {
            // There is no using block here because the reader takes ownership:
            // CommandBehavior.CloseConnection closes the connection when the caller closes the
            // reader.
            SQLiteConnection conn = GetConnection();
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            try
            {
                SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return reader;
            }
            catch (Exception)
            {
                // If ExecuteReader throws, no reader exists to close the connection, so it is
                // closed here before the exception is rethrown.
                conn.Close();
                throw;
            }
        }

        public static DataSet ExecDataSet(string sql)
        {
            using (SQLiteConnection conn = GetConnection())
            {
                SQLiteCommand cmd = new SQLiteCommand(sql, conn);

                SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                DataSet dataSet = new DataSet();
                // Fill adds one DataTable per result set the SQL returns.
                adapter.Fill(dataSet);
                conn.Close();
                return dataSet;
            }
        }
    }
}
