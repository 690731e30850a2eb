/*
 * Holds only the connection-string setup for user/device operations: it points the shared
 * AccessHelper and SqlHelper at the data path when constructed.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    class UserInDeviceOper
    {
        // 0用于选择access表  其他用于选择sql表
        static int UseingDB = 0;
        /// <summary>
        /// This uses the same insert-after-"Source=" rule as the other Oper classes, and it
        /// overwrites the static strings they share.
        /// </summary>
        public void GetSqlConnectionString()
        {
            string strconn = System.Configuration.ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            SqlHelper.connString = strconn.Insert(strconn.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = strconn.Insert(strconn.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
        }
        public UserInDeviceOper()
        {
            GetSqlConnectionString();
        }
    }
}
