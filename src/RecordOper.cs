/*
 * Reads and writes attendance records, the time-window settings and the per-table column settings,
 * plus a separate SQLite attendance table. Every public method first calls GetSqlConnectionString,
 * which rewrites the static connection strings that AccessHelper, SqlHelper and SqliteHelper
 * share. It then builds its SQL and picks a provider from UseingDB. When UseingDB is 0 it passes
 * OleDbParameter values to AccessHelper; otherwise it passes the same values as SqlParameter to
 * SqlHelper. GetUSBRecord is the exception: it always reads through SqliteHelper.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    class RecordOper
    {

        /// <summary>
        /// Builds each connection string by inserting the data file's full path right after the last
        /// "Source=" in the configured entry, so the empty "Data Source=" of App.config ends with the
        /// program folder's FaceData.accdb. The SQL Server and Access helpers receive the same string.
        /// </summary>
        public void GetSqlConnectionString()
        {
            // ConfigurationManager.ConnectionStrings returns null for a missing name, so a missing
            // "connString" or "sqliteconnString" entry throws NullReferenceException here, before
            // any query runs.
            string strconn = System.Configuration.ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            string sqliteconn = System.Configuration.ConfigurationManager.ConnectionStrings["sqliteconnString"].ConnectionString;
            // LastIndexOf finds the start of "Source=", and adding its 7 characters puts the
            // insert point right after "=". For "A;Data Source=;" the match is at 7, so the path
            // is inserted at 14, between "=" and ";". If "Source=" is absent, LastIndexOf gives -1
            // and the path lands at index 6.
            SqlHelper.connString = strconn.Insert(strconn.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = strconn.Insert(strconn.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            // The SQLite string gets a different file, GlobalHelper.DeviceRecordPath, so
            // GetUSBRecord reads a separate database from the Access/SQL Server tables.
            SqliteHelper.connString = sqliteconn.Insert(sqliteconn.LastIndexOf("Source=") + 7, GlobalHelper.DeviceRecordPath);
        }

        // 0用于选择access表  其他用于选择sql表
        static int UseingDB = 0;
        //从sql中读取用户的打卡记录
        public DataTable SelectUserRecord(string startdatetime, string enddatetime, string Name = "", int DevID = 0, int UserID = 0, int GroupID = 0, decimal temperup = -1, decimal temperdown = 1000)
        {
            // Connection strings are rebuilt on every call, so the helpers use whatever
            // GlobalHelper paths hold at that moment.
            GetSqlConnectionString();
            // The localized visitor label has two uses: it is the display text for unmatched users
            // and groups, and a Name equal to it selects visitor records instead of a name match.
            String visitor = GlobalHelper.ChangeMessage("来访者", "Visitor");
            // The left joins keep records whose user, device or group row is missing; those rows
            // show the visitor label instead of a name. A Temperature of -1 becomes '--', and Sex
            // 0 or 1 maps to localized text, with anything else giving ''. The iif calls and
            // nested parenthesized joins are Access SQL forms.
            string sql = @"select a.ID,a.RecordID, RecordTime,iif(a.Temperature=-1,'--',a.Temperature)as Temperature,c.DevName,a.DevID,c.SN,a.UserID
                                            ,iif( b.UserName is null, '" + visitor + @"' , b.UserName) as UserName
                                            ,b.GroupID,iif( d.GroupName is null, '" + visitor + @"' , d.GroupName) as GroupName 
                                            ,iif( b.Sex =0, '" + GlobalHelper.ChangeMessage("男", "Man") + @"' , iif( b.Sex =1, '" + GlobalHelper.ChangeMessage("女", "Woman") + @"' , '')) as Sex,b.IdentityID,b.EmployeeNumber,a.Temperature_state
                                            ,a.Remark1,a.Remark2,a.Remark3
                                            from ((RecordLog a 
                                            left join UserInfo b on a.UserID=b.UserID) left join Device c on a.DevID=c.ID) left join UserGroup d on b.GroupID=d.ID  where RecordTime between @StartTime and @EndTime  ";
            bool likeName = false;
            // An empty Name adds no name condition.
            if (Name != "")
            {
                if (Name == visitor)
                {
                    // Visitor records are the ones stored with UserID 0.
                    sql = sql + " and a.UserID =0 ";
                }
                else
                {
                    // A partial name match; the value is wrapped in % when the parameter is added
                    // below.
                    sql = sql + " and b.UserName like @UserName";
                    likeName = true;
                }

            }

            // A value of 0 means no filter for DevID, UserID and GroupID alike. These ints are
            // appended to the SQL text directly, not passed as parameters.
            if (DevID != 0)
            {
                sql = sql + " and a.DevID =" + DevID;
            }
            if (UserID != 0)
            {
                sql = sql + " and a.UserID =" + UserID;
            }
            if (GroupID != 0)
            {
                // Filtering on b.GroupID drops visitor rows, because their joined GroupID is null.
                sql = sql + " and b.GroupID =" + GroupID;
            }
            // Invariant culture keeps "." as the decimal separator whatever the machine locale.
            // temperup is the lower bound, so the defaults give "between -1 and 1000", which keeps
            // the -1 "no reading" rows. A null Temperature never satisfies BETWEEN and is
            // excluded.
            sql = sql + string.Format(System.Globalization.CultureInfo.InvariantCulture, " and a.Temperature between {0} and {1}", temperup, temperdown);
            sql = sql + " order by RecordTime desc";

            // The OLE DB provider binds parameters by position, not by name, so the list order
            // (StartTime, EndTime, then UserName) must match where the placeholders appear in the
            // SQL.
            if (UseingDB == 0)
            {
                List<OleDbParameter> parameters = new List<OleDbParameter> {
                    new OleDbParameter("@StartTime", startdatetime),
                    new OleDbParameter("@EndTime", enddatetime)
                };
                if (likeName)
                {
                    // For example, Name "Li" becomes "%Li%", matching any user name that contains
                    // "Li".
                    parameters.Add(new OleDbParameter("@UserName", "%" + Name + "%"));
                }
                return AccessHelper.GetTable(sql, parameters.ToArray());
            }
            else
            {
                List<SqlParameter> parameters = new List<SqlParameter> {
                    new SqlParameter("@StartTime", startdatetime),
                    new SqlParameter("@EndTime", enddatetime)
                };
                if (likeName)
                {
                    parameters.Add(new SqlParameter("@UserName", "%" + Name + "%"));
                }
                return SqlHelper.GetTable(sql, parameters.ToArray());
            }
        }
        //插入RecordLog记录
        public int InsertRecord(RecordInfo recordInfo)
        {
            GetSqlConnectionString();
            // The Remark columns are not set on insert; UpdateRecordRemark fills them later, by
            // ID.
            string strSql = "insert into RecordLog (RecordID,DevID,UserID,RecordTime,PicSize,PicPath,Temperature,Temperature_state) values (@RecordID,@DevID,@UserID,@RecordTime,@PicSize,@PicPath,@Temperature,@Temperature_state)";
            if (UseingDB == 0)
            {
                // The parameter order follows the column list, which matters because OLE DB binds
                // by position. A null or empty PicPath is sent as DBNull.Value.ToString(), which
                // is an empty string.
                OleDbParameter[] parameters = {
                    new OleDbParameter("@RecordID", recordInfo.RecordID),
                    new OleDbParameter("@DevID", recordInfo.DevID),
                    new OleDbParameter("@UserID", recordInfo.UserID),
                    new OleDbParameter("@RecordTime", recordInfo.RecordTime),
                    new OleDbParameter("@PicSize", recordInfo.PicSize),
                    new OleDbParameter("@PicPath", string.IsNullOrEmpty(recordInfo.PicPath)? DBNull.Value.ToString(): recordInfo.PicPath),
                    new OleDbParameter("@Temperature", recordInfo.Temperature),
                    new OleDbParameter("@Temperature_state", recordInfo.Temperature_state)
                };
                // Returns whatever count AccessHelper.ExecuteNonQuery reports; callers can compare
                // it to 0 to see whether the row was written.
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@RecordID", recordInfo.RecordID),
                    new SqlParameter("@DevID", recordInfo.DevID),
                    new SqlParameter("@UserID", recordInfo.UserID),
                    new SqlParameter("@RecordTime", recordInfo.RecordTime),
                    new SqlParameter("@PicSize", recordInfo.PicSize),
                    new SqlParameter("@PicPath", string.IsNullOrEmpty(recordInfo.PicPath)? DBNull.Value.ToString(): recordInfo.PicPath),
                    new SqlParameter("@Temperature", recordInfo.Temperature),
                    new SqlParameter("@Temperature_state", recordInfo.Temperature_state)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }
        //按用户ID删除记录
        public int DeleteRecordByUID(int UserID)
        {
            GetSqlConnectionString();
            // Removes every record of that user, with no date limit.
            string strSql = "delete from RecordLog where UserID = @UserID";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@UserID", UserID)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@UserID", UserID)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }

        public int DeleteRecordByDevID(int DevID)
        {
            GetSqlConnectionString();
            // Removes every record captured by that device.
            string strSql = "delete from RecordLog where DevID = @DevID";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@DevID", DevID)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@DevID", DevID)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }
        //获取最大时间
        public string GetMaxTime(string DevID)
        {
            GetSqlConnectionString();
            int devId;
            // A DevID that does not parse as an int returns the same "2000-01-01" fallback as a
            // device with no records. Parsing first also means only a number is formatted into the
            // SQL.
            if (!int.TryParse(DevID, out devId))
            {
                return "2000-01-01";
            }
            string strmaxSql = string.Format("select max(RecordTime) from RecordLog  where DevID={0}", devId);
            string strmaxtime = "2000-01-01";
            object obj;
            if (UseingDB == 0)
            {
                obj = AccessHelper.ExcuteScalarSQL(strmaxSql);
                // MAX over zero rows yields NULL, which comes back as DBNull. That case maps to
                // "2000-01-01"; any other value is returned through its ToString().
                strmaxtime = (obj == System.DBNull.Value) ? "2000-01-01" : obj.ToString();
            }
            else
            {
                obj = SqlHelper.ExcuteScalarSQL(strmaxSql);
                strmaxtime = (obj == System.DBNull.Value) ? "2000-01-01" : obj.ToString();
            }

            return strmaxtime;
        }

        //获取历史打卡记录
        public DataTable GetUSBRecord()
        {
            GetSqlConnectionString();
            // Reads the whole table from the SQLite file that GetSqlConnectionString pointed
            // SqliteHelper at. A single SELECT fills exactly one table, hence Tables[0].
            string strSql = string.Format("SELECT * FROM tableWork_attendance");
            return SqliteHelper.ExecDataSet(strSql).Tables[0];
        }

        //查询时间管理
        public DataTable SelectTimeTable()
        {
            GetSqlConnectionString();
            // Returns every TimeTable row unfiltered.
            string strSql = string.Format("Select * from timetable");
            if (UseingDB == 0)
            {
                return AccessHelper.GetTable(strSql);
            }
            else
            {
                return SqlHelper.GetTable(strSql);
            }
        }
        //插入时间管理条件
        public int InsertTimeTable(TimeTableInfo timeTableInfo)
        {
            GetSqlConnectionString();
            // Adds a new row rather than replacing one; UpdateTimeTable is the path that changes
            // existing values.
            string strSql = "insert into TimeTable (AMStartTime,AMEndTime,PMStartTime,PMEndTime) values (@AMStartTime,@AMEndTime,@PMStartTime,@PMEndTime)";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@AMStartTime", timeTableInfo.AMStartTime),
                    new OleDbParameter("@AMEndTime", timeTableInfo.AMEndTime),
                    new OleDbParameter("@PMStartTime", timeTableInfo.PMStartTime),
                    new OleDbParameter("@PMEndTime", timeTableInfo.PMEndTime)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@AMStartTime", timeTableInfo.AMStartTime),
                    new SqlParameter("@AMEndTime", timeTableInfo.AMEndTime),
                    new SqlParameter("@PMStartTime", timeTableInfo.PMStartTime),
                    new SqlParameter("@PMEndTime", timeTableInfo.PMEndTime)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }
        //更新时间管理条件

        public int UpdateTimeTable(TimeTableInfo timeTableInfo)
        {
            GetSqlConnectionString();
            // With no WHERE clause, every row of TimeTable receives these four values.
            string strSql = "update TimeTable set AMStartTime=@AMStartTime,AMEndTime=@AMEndTime,PMStartTime=@PMStartTime,PMEndTime=@PMEndTime";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@AMStartTime", timeTableInfo.AMStartTime),
                    new OleDbParameter("@AMEndTime", timeTableInfo.AMEndTime),
                    new OleDbParameter("@PMStartTime", timeTableInfo.PMStartTime),
                    new OleDbParameter("@PMEndTime", timeTableInfo.PMEndTime)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@AMStartTime", timeTableInfo.AMStartTime),
                    new SqlParameter("@AMEndTime", timeTableInfo.AMEndTime),
                    new SqlParameter("@PMStartTime", timeTableInfo.PMStartTime),
                    new SqlParameter("@PMEndTime", timeTableInfo.PMEndTime)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }

        //查询自定义字段属性
        public DataTable SelectTableColumns(string TableName, string FieldName = "")
        {
            GetSqlConnectionString();
            // TableName is always a condition; FieldName adds a second one only when it is
            // non-empty.
            string strSql = "Select * from TableColumnsStatus where TableName=@TableName ";
            if (FieldName != "")
            {
                strSql += " and FieldName=@FieldName";
            }
            if (UseingDB == 0)
            {
                // Each parameter array holds exactly the placeholders present in strSql, in the
                // same order.
                OleDbParameter[] parameters = FieldName != ""
                    ? new OleDbParameter[] { new OleDbParameter("@TableName", TableName), new OleDbParameter("@FieldName", FieldName) }
                    : new OleDbParameter[] { new OleDbParameter("@TableName", TableName) };
                return AccessHelper.GetTable(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = FieldName != ""
                    ? new SqlParameter[] { new SqlParameter("@TableName", TableName), new SqlParameter("@FieldName", FieldName) }
                    : new SqlParameter[] { new SqlParameter("@TableName", TableName) };
                return SqlHelper.GetTable(strSql, parameters);
            }
        }
        //插入自定义字段属性
        public int InsertTableColumns(TableColumnsInfo tableColumnsInfo)
        {
            GetSqlConnectionString();
            string strSql = "insert into TableColumnsStatus (TableName,ColumnsName,FieldName,IsVisible) values (@TableName,@ColumnsName,@FieldName,@IsVisible)";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@TableName", tableColumnsInfo.TableName),
                    new OleDbParameter("@ColumnsName", tableColumnsInfo.ColumnsName),
                    new OleDbParameter("@FieldName", tableColumnsInfo.FieldName),
                    new OleDbParameter("@IsVisible", tableColumnsInfo.IsVisible)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@TableName", tableColumnsInfo.TableName),
                    new SqlParameter("@ColumnsName", tableColumnsInfo.ColumnsName),
                    new SqlParameter("@FieldName", tableColumnsInfo.FieldName),
                    new SqlParameter("@IsVisible", tableColumnsInfo.IsVisible)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }
        //更新自定义字段属性
        public int UpdateTableColumns(TableColumnsInfo tableColumnsInfo)
        {
            GetSqlConnectionString();
            // The ID parameter is added last because @ID is the last placeholder, and OLE DB binds
            // by position.
            string strSql = "update TableColumnsStatus set TableName=@TableName,ColumnsName=@ColumnsName,FieldName=@FieldName,IsVisible=@IsVisible where ID=@ID";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@TableName", tableColumnsInfo.TableName),
                    new OleDbParameter("@ColumnsName", tableColumnsInfo.ColumnsName),
                    new OleDbParameter("@FieldName", tableColumnsInfo.FieldName),
                    new OleDbParameter("@IsVisible", tableColumnsInfo.IsVisible),
                    new OleDbParameter("@ID", tableColumnsInfo.ID)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@TableName", tableColumnsInfo.TableName),
                    new SqlParameter("@ColumnsName", tableColumnsInfo.ColumnsName),
                    new SqlParameter("@FieldName", tableColumnsInfo.FieldName),
                    new SqlParameter("@IsVisible", tableColumnsInfo.IsVisible),
                    new SqlParameter("@ID", tableColumnsInfo.ID)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }

        }


        //更新自定义备注
        public int UpdateRecordRemark(string ID,string Remark1, string Remark2 ,string Remark3)
        {
            GetSqlConnectionString();
            // ID comes in as a string and is passed unchanged as the parameter value; the provider
            // converts it for the ID comparison.
            string strSql = "update RecordLog set Remark1=@Remark1,Remark2=@Remark2,Remark3=@Remark3 where ID=@ID";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@Remark1", Remark1),
                    new OleDbParameter("@Remark2", Remark2),
                    new OleDbParameter("@Remark3", Remark3),
                    new OleDbParameter("@ID", ID)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@Remark1", Remark1),
                    new SqlParameter("@Remark2", Remark2),
                    new SqlParameter("@Remark3", Remark3),
                    new SqlParameter("@ID", ID)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }

        }
    }
}
