using System;
using System.Configuration;

namespace FaceServerManager
{
    /// <summary>
    /// Builds the connection strings for both database helpers from the "connString" entry in the
    /// configuration file.
    /// </summary>
    class DataBaseManager
    {
        public void GetSqlConnectionString()
        {
            //从配置文件中获取数据库连接字符串
            String sqlConnecStr = ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            // GlobalHelper.Path_Data is inserted right after the last "Source=" (7 characters
            // long), so the empty Data Source of App.config becomes the data file's full path.
            // If "Source=" is missing, LastIndexOf returns -1 and the insert lands at index 6.
            SqlHelper.connString = sqlConnecStr.Insert(sqlConnecStr.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = sqlConnecStr.Insert(sqlConnecStr.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            
        }

        public DataBaseManager()
        {
            GetSqlConnectionString();
        }

        /// <summary>
        /// check whether a column (or, with no column given, a table) is missing: true when it
        /// does not exist
        /// </summary>
        /// <param name="TableColumns">DataTable and Ext columns info</param>
        /// <returns>true  or false</returns>
        public bool CheckTableExists(object[] TableColumns)
        {
            // The connection strings are rebuilt before every check, so a changed Path_Data takes
            // effect.
            GetSqlConnectionString();
            return AccessHelper.CheckTableExists(TableColumns);
        }
        private static int UseingDB = 0;
        
        /// <summary>
        /// Update the Database
        /// </summary>
        /// <returns>Number of affected rows</returns>
        public int UpdateBasebySql(string command)
        {
            // This uses whatever connection string was last set. The constructor always sets it
            // first.
            return AccessHelper.ExecuteNonQuery(command);
 
        }

        public string CheckColumnsLeng(object[] TableColumns)
        {
            GetSqlConnectionString();
            return AccessHelper.CheckColumnsLeng(TableColumns);
        }
    }
}
