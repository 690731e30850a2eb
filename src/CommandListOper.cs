/*
 * Reads and writes rows of the CommandList table: filtered queries, lookup by ComID, the highest
 * ComID, inserting a command, setting its State and ErrMsg, and deleting commands by device, by
 * user, or by device for ComType '1', '2' and '3'. Every public method first rebuilds the static
 * connection strings of AccessHelper and SqlHelper from configuration and GlobalHelper.Path_Data,
 * then branches on the static UseingDB flag. At 0, the only value this class gives it, calls go to
 * AccessHelper with OleDbParameter arrays; any other value sends the same SQL to SqlHelper with
 * SqlParameter arrays. Because those connection strings are shared statics, each rebuild also
 * applies to other code using the helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    //操作Access数据库"CommandList"表的类,暂未解决Sql server
    //0：Access，1：Sql

    class CommandListOper
    {

        /// <summary>
        /// Static and private, so all instances share it and only this class could change it; no
        /// method here assigns it.
        /// </summary>
        static int UseingDB = 0;

        /// <summary>
        /// Public as well as called from the constructor and from each query method. LastIndexOf
        /// finds the last "Source=" and +7 moves past its seven characters; if the string has no
        /// "Source=", -1 + 7 gives index 6 and the path is inserted there instead.
        /// </summary>
        public void GetSqlConnectionString()
        {
            string access = ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            // Inserts GlobalHelper.Path_Data directly after "Source=" in the configured string.
            // Path_Data is the data file's full path, so the empty "Data Source=" of App.config
            // becomes "Data Source=<program folder>\FaceData.accdb". This is recomputed from
            // configuration on every call, so repeated calls do not stack the path.
            SqlHelper.connString = access.Insert(access.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = access.Insert(access.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
        }

        public CommandListOper()
        {
            GetSqlConnectionString();
        }

        /// <summary>
        /// 获取最大的命令序号
        /// </summary>
        public int GetMaxComID()
        {
            // Rebuilding here picks up the current GlobalHelper.Path_Data even if it changed after
            // this instance was created.
            GetSqlConnectionString();
            string sql = string.Format("SELECT Max(ComID) from CommandList");

            int ComID = 0;

            if (UseingDB == 0)
            {
                object objComID = AccessHelper.ExcuteScalarSQL(sql);
                // MAX over zero rows still returns one row holding DBNull.Value, which is mapped
                // to 0 here; for example ComIDs 4, 9 and 12 give 12, and an empty table gives 0.
                ComID = Convert.ToInt32(objComID == DBNull.Value ? 0 : objComID);
            }
            else
            {
                ComID = Convert.ToInt32(SqlHelper.ExcuteScalarSQL(sql));
            }
            return ComID;
        }

        /// <summary>
        /// 根据条件查询命令列表
        /// </summary>
        /// <param name="DevID"></param>
        /// <param name="State"></param>
        /// <param name="ComType"></param>
        /// <returns></returns>
        public DataTable SelectCom(int DevID = 0, string State = "", string ComType = "", int UserID = 0)
        {
            GetSqlConnectionString();
            // The constant 1=1 lets every optional filter below begin with " and" whatever came
            // before it.
            string sql = string.Format("select * from Commandlist where 1=1 ");
            List<OleDbParameter> oleParas = new List<OleDbParameter>();
            List<SqlParameter> sqlParas = new List<SqlParameter>();
            // Each filter applies only when its argument differs from its default, 0 for the ids
            // and an empty string for the texts. The int ids are written into the SQL as literals;
            // for example DevID 3 and ComType "2" give "... where 1=1  and DevID = 3 and ComType
            // =@ComType" with one parameter.
            if (DevID != 0)
            {
                sql += " and DevID = " + DevID;
            }
            // A null State passes this check and is then matched as an empty string through ?? "",
            // and ComType below is handled the same way.
            if (State != "")
            {
                sql += " and State  =@State";
                oleParas.Add(new OleDbParameter("@State", State ?? ""));
                sqlParas.Add(new SqlParameter("@State", State ?? ""));
            }
            if (ComType != "")
            {
                sql += " and ComType  =@ComType";
                oleParas.Add(new OleDbParameter("@ComType", ComType ?? ""));
                sqlParas.Add(new SqlParameter("@ComType", ComType ?? ""));
            }
            if (UserID != 0)
            {
                sql += " and UserID = " + UserID;
            }
            // The parameters were added in the same order as their placeholders, which OleDb needs
            // because it binds by position rather than by name.
            if (UseingDB == 0)
            {
                return AccessHelper.GetTable(sql, oleParas.ToArray());
            }
            else
            {
                return SqlHelper.GetTable(sql, sqlParas.ToArray());
            }
        }

        /// <summary>
        /// 根据ComID查询命令
        /// </summary>
        /// <param name="ComID"></param>
        /// <returns></returns>
        public DataTable SelectComByComID(long ComID)
        {
            GetSqlConnectionString();
            // ComID is a number formatted straight into the SQL; an unknown ComID yields an empty
            // table rather than an error.
            string sql = string.Format("select * from Commandlist where ComID={0} ", ComID);
            if (UseingDB == 0)
            {
                return AccessHelper.GetTable(sql);
            }
            else
            {
                return SqlHelper.GetTable(sql);
            }
        }


        /// <summary>
        /// 新加命令
        /// </summary>
        /// <param name="commandListInfo"></param>
        /// <returns></returns>
        public int InsertCommand(CommandListInfo commandListInfo)
        {
            GetSqlConnectionString();
            // ComID is inserted from commandListInfo and nothing here generates it; GetMaxComID
            // reports the current highest. The seven parameters follow the column list order for
            // positional binding.
            string sql = @"insert into CommandList (DevID,ComType,State,UserID,PhotoPath,ComID,CommandContent) values (@DevID,@ComType,@State,@UserID,@PhotoPath,@ComID,@CommandContent)";
            if (UseingDB == 0)
            {


                OleDbParameter[] paras ={
                    new OleDbParameter("@DevID",commandListInfo.DevID),
                    new OleDbParameter("@ComType",commandListInfo.ComType),
                    new OleDbParameter("@State",commandListInfo.State),
                    new OleDbParameter("@UserID",commandListInfo.UserID),
                    new OleDbParameter("@PhotoPath",string.IsNullOrEmpty(commandListInfo.PhotoPath)?DBNull.Value.ToString():commandListInfo.PhotoPath),
                    new OleDbParameter("@ComID",commandListInfo.ComID),
                    new OleDbParameter("@CommandContent",commandListInfo.CommandContent)
                };

                // A failed insert, for example a duplicate key, throws to the caller.
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                    new SqlParameter("@DevID",commandListInfo.DevID),
                    new SqlParameter("@ComType",commandListInfo.ComType),
                    new SqlParameter("@State",commandListInfo.State),
                    new SqlParameter("@UserID",commandListInfo.UserID),
                    new SqlParameter("@PhotoPath",string.IsNullOrEmpty(commandListInfo.PhotoPath)?DBNull.Value.ToString():commandListInfo.PhotoPath),
                    new SqlParameter("@ComID",commandListInfo.ComID),
                    new SqlParameter("@CommandContent",commandListInfo.CommandContent)
                };

                return SqlHelper.ExecuteNonQuery(sql, paras);
            }

        }

        /// <summary>
        /// 修改命令
        /// </summary>
        /// <param name="CommandID"></param>
        /// <param name="State"></param>
        /// <returns></returns>
        public int UpdateCommandState(string CommandID, string State, string ErrMsg)
        {
            GetSqlConnectionString();
            string sql = "update CommandList set State=@State ,ErrMsg=@ErrMsg where ComID=@ComID";
            int comID;
            // CommandID must parse as an int; null, empty, "12a" or anything above int.MaxValue
            // returns 0 without touching the database, the same value as an update that matched no
            // row.
            if (!int.TryParse(CommandID, out comID))
            {
                return 0;
            }
            if (UseingDB == 0)
            {
                // A null State or ErrMsg is stored as an empty string, and @ComID stays last to
                // match its place in the WHERE clause.
                OleDbParameter[] paras ={
                    new OleDbParameter("@State",State ?? ""),
                    new OleDbParameter("@ErrMsg",ErrMsg ?? ""),
                    new OleDbParameter("@ComID",comID)
                };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                    new SqlParameter("@State",State ?? ""),
                    new SqlParameter("@ErrMsg",ErrMsg ?? ""),
                    new SqlParameter("@ComID",comID)
                };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 根据设备ID删除命令
        /// </summary>
        /// <param name="DevID"></param>
        /// <returns></returns>
        public int DeleteCommandByDevID(int DevID)
        {
            GetSqlConnectionString();
            // Removes every command of the device whatever its type or state, and returns how many
            // rows went.
            string sql = @"delete from CommandList where DevID = @DevID";
            if (UseingDB == 0)
            {
                OleDbParameter[] paras = { new OleDbParameter("@DevID", DevID) };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                    new SqlParameter("@DevID",DevID)
                };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 删除设备上与Face相关联的命令
        /// </summary>
        /// <param name="DevID"></param>
        /// <returns></returns>
        public int DeleteCommandByDevIDofFaceType(int DevID)
        {
            GetSqlConnectionString();
            // ComType is compared as text with '1', '2' and '3'; the device's commands of other
            // types stay.
            string sql = @"delete from CommandList where ComType in ('1','2','3') and DevID = @DevID";
            if (UseingDB == 0)
            {
                OleDbParameter[] paras = { new OleDbParameter("@DevID", DevID) };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                    new SqlParameter("@DevID",DevID)
                };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 根据UserID删除命令
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public int DeleteCommandByUserID(int UserID)
        {
            GetSqlConnectionString();
            // Removes the user's commands on all devices at once.
            string sql = @"delete from CommandList where UserID = @UserID ";
            if (UseingDB == 0)
            {
                OleDbParameter[] paras = { new OleDbParameter("@UserID", UserID) };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                    new SqlParameter("@UserID",UserID)
                };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }
    }
}
