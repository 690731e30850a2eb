/*
 * Writes, lists and deletes rows of InterfaceAcceptTabel, each holding an interface name, a device
 * SN, a visit time and an error message. Listing and deletion both select rows whose DevSN
 * contains the given text, and the listing returns the newest visits first. Each method first
 * rebuilds the shared AccessHelper and SqlHelper connection strings, then uses the AccessHelper
 * branch while the static UseingDB flag is 0.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    class InterfaceAcceptOper
    {

        /// <summary>
        /// Static, private and never assigned here, so every method takes the AccessHelper branch.
        /// </summary>
        static int UseingDB = 0;

        public void GetSqlConnectionString()
        {
            string access = ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            SqlHelper.connString = access.Insert(access.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = access.Insert(access.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
        }

        public InterfaceAcceptOper()
        {
            GetSqlConnectionString();
        }

        /// <summary>
        /// 接口访问查询
        /// </summary>
        /// <returns></returns>
        public DataTable SelectInterfaceVisitRecord(string DevSN = "")
        {
            GetSqlConnectionString();
            // order by visittime desc puts the latest visit first; an empty DevSN lists every row
            // whose DevSN is not null.
            string sql = "select * from InterfaceAcceptTabel where DevSN like @DevSN order by visittime desc";
            if (UseingDB == 0)
            {
                OleDbParameter[] paras = { new OleDbParameter("@DevSN", "%" + DevSN + "%") };
                return AccessHelper.GetTable(sql, paras);

            }
            else
            {
                SqlParameter[] paras = { new SqlParameter("@DevSN", "%" + DevSN + "%") };
                return SqlHelper.GetTable(sql, paras);
            }
        }


        /// <summary>
        /// 清除接口访问记录
        /// </summary>
        /// <returns></returns>
        public int DelInterfaceVisitRecord(string DevSN = "")
        {
            GetSqlConnectionString();
            // The LIKE pattern makes deletion a substring match: "A1" also removes rows for "A10"
            // or "BA1", and the default empty argument clears every row whose DevSN is not null.
            // Returns the number of rows removed.
            string sql = "Delete from InterfaceAcceptTabel where DevSN like @DevSN ";
            if (UseingDB == 0)
            {
                OleDbParameter[] paras = { new OleDbParameter("@DevSN", "%" + DevSN + "%") };
                return AccessHelper.ExecuteNonQuery(sql, paras);

            }
            else
            {
                SqlParameter[] paras = { new SqlParameter("@DevSN", "%" + DevSN + "%") };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }


        /// <summary>
        /// 添加接口访问记录
        /// </summary>
        /// <returns></returns>
        public int AddInterfaceVisitRecord(InterfaceAcceptTabelInfo interfaceAcceptTabelInfo)
        {
            GetSqlConnectionString();
            string sql = @"insert into InterfaceAcceptTabel (InterfaceName,DevSN,VisitTime,ErrorMsg) values (@InterfaceName,@DevSN,@VisitTime,@ErrorMsg)";
            if (UseingDB == 0)
            {


                // Parameters follow the column list order, which OleDb needs because it binds by
                // position.
                OleDbParameter[] paras ={
                    new OleDbParameter("@InterfaceName",interfaceAcceptTabelInfo.InterfaceName),
                    new OleDbParameter("@DevSN",interfaceAcceptTabelInfo.DevSN),
                    new OleDbParameter("@VisitTime",interfaceAcceptTabelInfo.VisitTime),
                    new OleDbParameter("@ErrorMsg",string.IsNullOrEmpty(interfaceAcceptTabelInfo.ErrorMsg)?DBNull.Value.ToString():interfaceAcceptTabelInfo.ErrorMsg)
                };

                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                    new SqlParameter("@InterfaceName",interfaceAcceptTabelInfo.InterfaceName),
                    new SqlParameter("@DevSN",interfaceAcceptTabelInfo.DevSN),
                    new SqlParameter("@VisitTime",interfaceAcceptTabelInfo.VisitTime),
                    new SqlParameter("@ErrorMsg",string.IsNullOrEmpty(interfaceAcceptTabelInfo.ErrorMsg)?DBNull.Value.ToString():interfaceAcceptTabelInfo.ErrorMsg)
                };


                return SqlHelper.ExecuteNonQuery(sql, paras);

            }
        }
    }
}
