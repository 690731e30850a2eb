/*
 * Manages rows of the Device table: listing devices whose SN and State contain given text,
 * checking whether an SN is held by another ID, inserting a device and returning the highest ID
 * afterwards, updating its full configuration, its State with connection time and online flag, or
 * its count of unuploaded records, deleting it, and storing or reading its RecordIndex. Most
 * methods first rebuild the shared static connection strings of AccessHelper and SqlHelper,
 * exactly as CommandListOper does, then branch on the static UseingDB flag, which nothing here
 * changes from 0, so AccessHelper is used. UpdateDevRecordIndex and GetDevRecordIndex skip the
 * rebuild and put their numeric arguments into the SQL instead of parameters. The Access and SQL
 * branches of each method send the same SQL text with the same values in the same order.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    //操作Access数据库"Device"表的类,暂未解决Sql server
    //0：Access，1：Sql
    class DeviceOper
    {
        /// <summary>
        /// Shared by all DeviceOper instances and never assigned in this class, so every call takes
        /// the AccessHelper branch.
        /// </summary>
        static int UseingDB = 0;

        /// <summary>
        /// Same rebuild as in CommandListOper: +7 steps past "Source=" so GlobalHelper.Path_Data
        /// goes right after its last occurrence, and both helpers get one freshly built string.
        /// </summary>
        public void GetSqlConnectionString()
        {
            string access = ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            SqlHelper.connString = access.Insert(access.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = access.Insert(access.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
        }
        /// <summary>
        /// Creating an instance already sets the connection strings, which UpdateDevRecordIndex and
        /// GetDevRecordIndex depend on because they skip the rebuild.
        /// </summary>
        public DeviceOper()
        {
            GetSqlConnectionString();
        }
        /// <summary>
        /// 设备查询
        /// </summary>
        /// <returns></returns>
        public DataTable SelectDev(string SN = "", string State = "")
        {
            GetSqlConnectionString();
            // Both filters use LIKE with % on each side, so each argument matches as a substring:
            // SN "A1" finds "A1" and "XA12" alike, and the default empty string reduces the
            // pattern to %%, which matches every non-null value. Rows whose SN or State is null
            // never match, even with empty arguments.
            string sql = string.Format("select * from Device where SN like @SN and State  like @State");
            if (UseingDB == 0)
            {
                // OleDb fills placeholders by position, so SN must come before State, as in the
                // WHERE clause.
                OleDbParameter[] paras ={
                new OleDbParameter("@SN","%" + SN + "%"),
                new OleDbParameter("@State","%" + State + "%")
            };
                return AccessHelper.GetTable(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                new SqlParameter("@SN","%" + SN + "%"),
                new SqlParameter("@State","%" + State + "%")
            };
                return SqlHelper.GetTable(sql, paras);
            }
        }
        /// <summary>
        /// 判断更新的SN在Device表里是不是唯一的   
        /// </summary>
        /// <param name="SN"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool IsEquals(string SN, int ID)
        {
            GetSqlConnectionString();
            // Returns true when some row other than ID already has this SN, so true means the SN
            // is taken. Example: with SN "X" stored only on ID 5, IsEquals("X", 5) is false and
            // IsEquals("X", 7) is true. Passing an ID that no row has checks the SN against the
            // whole table.
            string sql = string.Format("select * from [Device] where SN=@SN and ID<>@ID");
            DataTable dt = null;
            if (UseingDB == 0)
            {
                OleDbParameter[] paras ={
                new OleDbParameter("@SN",SN),
                new OleDbParameter("@ID",ID)
            };
                dt = AccessHelper.GetTable(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                new SqlParameter("@SN",SN),
                new SqlParameter("@ID",ID)
            };
                dt = SqlHelper.GetTable(sql, paras);
            }
            // Any count above zero means a clash; the matching rows themselves are not used.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 增加一项设备
        /// </summary>
        /// <param name="Devinfo"></param>
        /// <returns></returns>
        public int InsertDevice(DeviceInfo Devinfo)
        {
            GetSqlConnectionString();
            // The thirteen parameters below follow this column list in order, which the OleDb
            // branch depends on because it binds by position; ID is not in the list.
            string sql = @"insert into Device (SN,DevName,State,TransInterval,UploadAttPic,EncryptKey,VerifyType,OfflineAction,AdministratorPsw,VoiceConfig,LightingConfig,AttendanceTime,AutoUpdateTime) 
                    values (@SN,@DevName,@State,@TransInterval,@UploadAttPic,@EncryptKey,@VerifyType,@OfflineAction,@AdministratorPsw,@VoiceConfig,@LightingConfig,@AttendanceTime,@AutoUpdateTime)";

            // Run after the insert, on a new connection, to produce the return value: the largest
            // ID in Device at that moment, not the insert's row count. Example: with IDs 1, 2 and
            // 5 before the insert and the new row receiving 6, the method returns 6.
            string selectsql = "SELECT Max(ID) from Device";

            if (UseingDB == 0)
            {


                OleDbParameter[] paras ={
                                         new OleDbParameter("@SN",Devinfo.SN),
                                         new OleDbParameter("@DevName",Devinfo.DevName),
                                         new OleDbParameter("@State",Devinfo.State),
                                         new OleDbParameter("@TransInterval",Devinfo.TransInterval),
                                         new OleDbParameter("@UploadAttPic",Devinfo.UploadAttPic),
                                         new OleDbParameter("@EncryptKey",Devinfo.EncryptKey),
                                         new OleDbParameter("@VerifyType",Devinfo.VerifyType),
                                         new OleDbParameter("@OfflineAction",Devinfo.OfflineAction),
                                         new OleDbParameter("@AdministratorPsw",Devinfo.AdministratorPsw),
                                         new OleDbParameter("@VoiceConfig",Devinfo.VoiceConfig),
                                         new OleDbParameter("@LightingConfig",Devinfo.LightingConfig),
                                         new OleDbParameter("@AttendanceTime",Devinfo.AttendanceTime),
                                         new OleDbParameter("@AutoUpdateTime",Devinfo.AutoUpdateTime),
                                     };

                // The insert's row count is not checked; a failed insert throws to the caller.
                AccessHelper.ExecuteNonQuery(sql, paras);
                return Convert.ToInt32(AccessHelper.ExcuteScalarSQL(selectsql));
            }
            else
            {
                SqlParameter[] paras ={
                                         new SqlParameter("@SN",Devinfo.SN),
                                         new SqlParameter("@DevName",Devinfo.DevName),
                                         new SqlParameter("@State",Devinfo.State),
                                         new SqlParameter("@TransInterval",Devinfo.TransInterval),
                                         new SqlParameter("@UploadAttPic",Devinfo.UploadAttPic),
                                         new SqlParameter("@EncryptKey",Devinfo.EncryptKey),
                                         new SqlParameter("@VerifyType",Devinfo.VerifyType),
                                         new SqlParameter("@OfflineAction",Devinfo.OfflineAction),
                                         new SqlParameter("@AdministratorPsw",Devinfo.AdministratorPsw),
                                         new SqlParameter("@VoiceConfig",Devinfo.VoiceConfig),
                                         new SqlParameter("@LightingConfig",Devinfo.LightingConfig),
                                         new SqlParameter("@AttendanceTime",Devinfo.AttendanceTime),
                                         new SqlParameter("@AutoUpdateTime",Devinfo.AutoUpdateTime),
                                     };
                // The SQL branch keeps the same order: insert first, then read MAX(ID) in a
                // separate call.
                SqlHelper.ExecuteNonQuery(sql, paras);
                return Convert.ToInt32(SqlHelper.ExcuteScalarSQL(selectsql));
            }
        }

        /// <summary>
        /// 修改表中指定项设备的配置信息
        /// </summary>
        /// <param name="Devinfo"></param>
        /// <returns></returns>
        public int UpdateDeviceConfig(DeviceInfo Devinfo)
        {
            GetSqlConnectionString();
            // Rewrites every configurable column, SN included, from Devinfo, matching the row by
            // Devinfo.ID, so whatever the object holds, defaults included, replaces the stored
            // values. LastConnTime, IsOnline, UnuploadedRecords and RecordIndex are left alone.
            // Returns the affected row count, 0 when no row has that ID.
            string sql = @"Update Device set SN=@SN,DevName=@DevName,State=@State,TransInterval=@TransInterval,UploadAttPic=@UploadAttPic,EncryptKey=@EncryptKey,VerifyType=@VerifyType,OfflineAction=@OfflineAction,
                    AdministratorPsw=@AdministratorPsw,VoiceConfig=@VoiceConfig,LightingConfig=@LightingConfig,AttendanceTime=@AttendanceTime,AutoUpdateTime=@AutoUpdateTime where ID=@ID";
            if (UseingDB == 0)
            {
                // @ID is last both here and in the SQL text, which keeps positional binding
                // aligned.
                OleDbParameter[] paras ={
                                         new OleDbParameter("@SN",Devinfo.SN),
                                         new OleDbParameter("@DevName",Devinfo.DevName),
                                         new OleDbParameter("@State",Devinfo.State),
                                         new OleDbParameter("@TransInterval",Devinfo.TransInterval),
                                         new OleDbParameter("@UploadAttPic",Devinfo.UploadAttPic),
                                         new OleDbParameter("@EncryptKey",Devinfo.EncryptKey),
                                         new OleDbParameter("@VerifyType",Devinfo.VerifyType),
                                         new OleDbParameter("@OfflineAction",Devinfo.OfflineAction),
                                         new OleDbParameter("@AdministratorPsw",Devinfo.AdministratorPsw),
                                         new OleDbParameter("@VoiceConfig",Devinfo.VoiceConfig),
                                         new OleDbParameter("@LightingConfig",Devinfo.LightingConfig),
                                         new OleDbParameter("@AttendanceTime",Devinfo.AttendanceTime),
                                         new OleDbParameter("@AutoUpdateTime",Devinfo.AutoUpdateTime),
                                         new OleDbParameter("@ID",Devinfo.ID),
                                     };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                                         new SqlParameter("@SN",Devinfo.SN),
                                         new SqlParameter("@DevName",Devinfo.DevName),
                                         new SqlParameter("@State",Devinfo.State),
                                         new SqlParameter("@TransInterval",Devinfo.TransInterval),
                                         new SqlParameter("@UploadAttPic",Devinfo.UploadAttPic),
                                         new SqlParameter("@EncryptKey",Devinfo.EncryptKey),
                                         new SqlParameter("@VerifyType",Devinfo.VerifyType),
                                         new SqlParameter("@OfflineAction",Devinfo.OfflineAction),
                                         new SqlParameter("@AdministratorPsw",Devinfo.AdministratorPsw),
                                         new SqlParameter("@VoiceConfig",Devinfo.VoiceConfig),
                                         new SqlParameter("@LightingConfig",Devinfo.LightingConfig),
                                         new SqlParameter("@AttendanceTime",Devinfo.AttendanceTime),
                                         new SqlParameter("@AutoUpdateTime",Devinfo.AutoUpdateTime),
                                         new SqlParameter("@ID",Devinfo.ID),
                                     };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 修改设备状态
        /// </summary>
        /// <param name="Devinfo"></param>
        /// <returns></returns>
        public int UpdateDeviceState(DeviceInfo Devinfo)
        {
            GetSqlConnectionString();
            // Touches only State, LastConnTime and IsOnline, so a status refresh leaves the
            // configuration columns as they are.
            string sql = @"Update Device set State=@State,LastConnTime=@LastConnTime,IsOnline=@IsOnline where ID=@ID";
            if (UseingDB == 0)
            {
                // The four parameters are listed in placeholder order, with @ID last for the WHERE
                // clause.
                OleDbParameter[] paras ={
                                         new OleDbParameter("@State",Devinfo.State),
                                           new OleDbParameter("@LastConnTime",Devinfo.LastConnTime),
                                                new OleDbParameter("@IsOnline",Devinfo.IsOnline),
                                         new OleDbParameter("@ID",Devinfo.ID),
                                     };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                                         new SqlParameter("@State",Devinfo.State),
                                            new SqlParameter("@LastConnTime",Devinfo.LastConnTime),
                                            new SqlParameter("@IsOnline",Devinfo.IsOnline),
                                         new SqlParameter("@ID",Devinfo.ID),
                                     };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 更新未上传记录数
        /// </summary>
        /// <param name="RecordsCount"></param>
        /// <param name="DevID"></param>
        public int UpdateUnuploadedRecords(int RecordsCount, int DevID)
        {
            GetSqlConnectionString();
            // RecordsCount replaces the stored count instead of being added to it: a stored 40
            // followed by a call with 5 leaves 5. The result is 0 when no row has DevID.
            string sql = @"Update Device set UnuploadedRecords=@UnuploadedRecords where ID=@ID";
            if (UseingDB == 0)
            {
                OleDbParameter[] paras ={
                                         new OleDbParameter("@UnuploadedRecords",RecordsCount),
                                         new OleDbParameter("@ID",DevID),
                                     };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                                         new SqlParameter("@UnuploadedRecords",RecordsCount),
                                         new SqlParameter("@ID",DevID),
                                     };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }
        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="DevID"></param>
        /// <returns></returns>
        public int DeleteDevice(int DevID)
        {
            GetSqlConnectionString();
            // Deletes the Device row only; CommandList rows for the same DevID stay, and
            // CommandListOper.DeleteCommandByDevID removes those.
            string sql = @"delete from Device where ID = @ID";
            if (UseingDB == 0)
            {

                OleDbParameter[] paras ={
                                                new OleDbParameter("@ID",DevID)
                                        };
                return AccessHelper.ExecuteNonQuery(sql, paras);
            }
            else
            {
                SqlParameter[] paras ={
                                                new SqlParameter("@ID",DevID)
                                        };
                return SqlHelper.ExecuteNonQuery(sql, paras);
            }
        }

        /// <summary>
        /// 更新最大的考勤记录编号
        /// </summary>
        /// <param name="devid"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public int UpdateDevRecordIndex(int devid, long index)
        {
            // Stores exactly the given index as the last record number. For example, after records
            // up to 120 the value stored is 120, and the next expected record is 121. Like
            // GetDevRecordIndex, this one does not refresh the connection string first; it relies
            // on an earlier call having set it.
            string sql = "update Device set RecordIndex=" + index + " where id=" + devid;//直接保存最后编号，不默认+1
            // devid and index are numbers, so they go into the SQL as literals with no parameters;
            // the returned count is 0 when no row has that ID.
            if (UseingDB == 0)
            {
                return AccessHelper.ExecuteNonQuery(sql);
            }
            else
            {
                return SqlHelper.ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 获取最大的考勤记录编号
        /// </summary>
        /// <param name="devid"></param>
        /// <returns></returns>
        public long GetDevRecordIndex(int devid)
        {
            // Reads a single cell. If no row has this ID, ExecuteScalar returns null and
            // Convert.ToInt64 turns that into 0, the same as a stored 0. Example: after
            // UpdateDevRecordIndex(3, 120), this returns 120 for device 3.
            string sql = "select RecordIndex from Device where ID=" + devid;
            if (UseingDB == 0)
            {
                return Convert.ToInt64(AccessHelper.ExcuteScalarSQL(sql));
            }
            else
            {
                return Convert.ToInt64(SqlHelper.ExcuteScalarSQL(sql));
            }
        }
    }
}
