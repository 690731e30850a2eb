/*
 * Reads and writes people in UserInfo and per-device send records in SendState4Face, where each
 * row marks whether a user was sent to, banned on or deleted from a device together with the
 * related command text. Every other public method first calls GetSqlConnectionString, which
 * rebuilds the connection string from configuration and hands it to the static AccessHelper and
 * SqlHelper. Each method then branches on the static UseingDB switch, building OleDb or SqlClient
 * parameters for the same SQL text and calling the matching helper. Queries with optional filters
 * start from "where 1=1" and append conditions, gathering parameters in an ArrayList in
 * placeholder order.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using System.Management;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace FaceServerManager
{
   internal class UserOper
    {
        #region 是否使用数据库
        /// <summary>
        /// Private and only assigned here, so as written every method takes the OleDb branch and
        /// AccessHelper; with 1, the same SQL text goes through SqlParameter and SqlHelper instead.
        /// </summary>
        private static int UseingDB = 0; //0-Access的acdb     1-SQL
        #endregion

       /// <summary>
       /// Builds the string fresh on each call from the "connString" entry in the application
       /// configuration; if that entry is missing, the indexer returns null and reading
       /// ConnectionString throws NullReferenceException.
       /// </summary>
       public void GetSqlConnectionString()
       {
           string connstring;
           connstring = System.Configuration.ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
           // Inserts GlobalHelper.Path_Data, the data file's full path, right after the last
           // "Source=" (7 characters), so the empty "Data Source=" of App.config becomes "Data
           // Source=<program folder>\FaceData.accdb".
           connstring = connstring.Insert(connstring.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
           // Both helpers receive the same string, so whichever branch UseingDB selects finds it
           // set.
           SqlHelper .connString = connstring;
           AccessHelper.connString = connstring;
       }

        /// <summary>
        /// Sets up the helpers as soon as an instance exists; each method repeats the call, so the
        /// helpers hold this string even if other code assigned them a different one in the
        /// meantime.
        /// </summary>
        public UserOper() 
        {
            GetSqlConnectionString();
        }


        //判断重名
       public bool IsEquals(string UserName, int UserID)
       {
           // Returns true when another user, one with a different UserID, already has exactly this
           // name, so a record being edited is not reported as clashing with itself. Example: with
           // rows (1,"A") and (2,"B"), IsEquals("A",1) finds no row and returns false, while
           // IsEquals("A",2) finds user 1 and returns true.
           GetSqlConnectionString();
           string strsql = string.Format("select * from [UserInfo] where UserName=@UserName and UserID<>@UserID");
           
           DataTable table = null;
           if (UseingDB == 0)
           {
               // OleDb binds parameters by position, so the array keeps the same order as
               // @UserName and @UserID in the SQL text.
               OleDbParameter[] p = { new OleDbParameter("@UserName", UserName), new OleDbParameter("@UserID", UserID) };
               table = AccessHelper.GetTable(strsql, p);
           }
           else
           {
               SqlParameter[] sp = { new SqlParameter("@UserName", UserName), new SqlParameter("@UserID", UserID) };
               table = SqlHelper.GetTable(strsql, sp);
           }
           if (table.Rows.Count > 0) return true;
           else return false;
       }
        

         //L查询人员
       public DataTable SelectUser(string Name= "", Int32 UserID=0, Int32 GroupID=0)
       {
           // Defaults mean no filter: an empty Name, a UserID of 0 or a GroupID of 0 adds no
           // condition, so SelectUser() returns every user with its group name, and a user without
           // a matching group still appears through the left join with a null GroupName.
           GetSqlConnectionString();
           ArrayList myparameterlist = new ArrayList();
           // "where 1=1" lets each optional filter below be appended with a leading " and"
           // whatever filters came before.
           string strsql = string.Format("select a.*,b.GroupName from UserInfo a left join UserGroup b on a.groupid=b.id where 1=1");
           if (Name != "")
           {
               strsql = strsql + " and UserName like @UserName";
               // The name is wrapped in % wildcards for a substring match: Name "an" matches "Ann"
               // and "Dan".
               if (UseingDB == 0) myparameterlist.Add(new OleDbParameter("@UserName", "%" + Name + "%"));
               else myparameterlist.Add(new SqlParameter("@UserName", "%" + Name + "%"));
           }
           // UserID and GroupID are ints, so they are appended as numbers directly rather than as
           // parameters; only the name uses a parameter.
           if (UserID != 0) strsql = strsql + " and UserID  =" + UserID;
           if (GroupID != 0) strsql = strsql + " and a.GroupID =" + GroupID;
           strsql = strsql + " order by a.UserID ";
           if (UseingDB == 0)
           {
               // ToArray with the element type gives a typed array; with no name filter the list
               // is empty and the query runs with an empty parameter array.
               OleDbParameter[] p = (OleDbParameter[])myparameterlist.ToArray(typeof(OleDbParameter));
               return AccessHelper.GetTable(strsql, p);
           }
           else
           {
               SqlParameter[] p = (SqlParameter[])myparameterlist.ToArray(typeof(SqlParameter));
               return SqlHelper.GetTable(strsql, p);
           }

       }

       //L查询没有被禁用的人员
       public DataTable SelectUserNoBan(Int32 UserID = 0)
       {
           // Returns only users whose IsBan is the text '0', with their group names; a UserID of 0
           // returns all such users, any other value only rows with that UserID.
           GetSqlConnectionString();
           string strsql = string.Format("select a.*,b.GroupName from UserInfo a left join UserGroup b on a.groupid=b.id where 1=1 and a.IsBan='0' ");
           if (UserID != 0) strsql = strsql + " and UserID  =" + UserID;

           if (UseingDB == 0)
           {
               return AccessHelper.GetTable(strsql);
           }
           else
           {
               return SqlHelper.GetTable(strsql);
           }
       }

     //获得人员表中最大的UserID
       public int GetMaxSUID()
       {
           GetSqlConnectionString();
           string strsql = string.Format("select max(UserID) from UserInfo");
           int MaxId;
           if (UseingDB == 0)
           {
               object temp = AccessHelper.ExcuteScalarSQL(strsql);
               // Max over an empty table yields DBNull; the Access branch maps it to 0 before
               // Convert.ToInt32, so an empty UserInfo gives 0.
               MaxId = Convert.ToInt32(temp == DBNull.Value ? 0 : temp);
           }
           else
           {
               MaxId = Convert.ToInt32(SqlHelper.ExcuteScalarSQL(strsql));
           }
           return MaxId;
       }

       //通过姓名获得人员的UserID
       public int GetSUIDByName(string Name)
       {
           // Looks up the UserID of a user with exactly this name; if the helper returns null,
           // Convert.ToInt32 gives 0, the same as userId's starting value.
           GetSqlConnectionString();
           string strsql = string.Format("select [UserID] from [UserInfo] where UserName=@Name");
           int userId = 0;
           if (UseingDB == 0)
           {
               OleDbParameter[] p = { new OleDbParameter("@Name", Name) };
               userId = Convert.ToInt32(AccessHelper.ExcuteScalarSQL(strsql, p));
           }
           else
           {
               SqlParameter[] sp = { new SqlParameter("@Name", Name) };
               userId = Convert.ToInt32(SqlHelper.ExcuteScalarSQL(strsql, sp));
           }

           return userId;
       }


       //加新员
       public int InsertUser(UserInfo User)
       {
           // Writes one UserInfo row with all seven columns taken from the UserInfo object,
           // including the caller-supplied UserID, and returns what the helper's ExecuteNonQuery
           // returns.
           GetSqlConnectionString();
           string strsql = "insert into UserInfo (UserID,UserName,IsBan,GroupID,IdentityID,Sex,EmployeeNumber) values (@UserID,@UserName,@IsBan,@GroupID,@IdentityID,@Sex,@EmployeeNumber)";

           if (UseingDB == 0)
           {
               // Parameter order matches the column list and VALUES placeholders, which matters
               // because OleDb binds by position rather than by name.
               OleDbParameter[] p ={
                     new OleDbParameter("@UserID",User .UserID),
                     new OleDbParameter("@UserName",User.UserName),
                     new OleDbParameter("@IsBan",User.IsBan),
                     new OleDbParameter("@GroupID",User.GroupID),
                      new OleDbParameter("@IdentityID",User.IdentityID),
                      new OleDbParameter("@Sex",User.Sex),
                      new OleDbParameter("@EmployeeNumber",User.EmployeeNumber)
                                 };

               int result = AccessHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           else
           {
               SqlParameter[] p ={
                     new SqlParameter("@UserID",User .UserID),
                     new SqlParameter("@UserName",User.UserName),
                     new SqlParameter("@IsBan",User.IsBan),
                     new SqlParameter("@GroupID",User.GroupID),
                      new SqlParameter("@IdentityID",User.IdentityID),
                      new SqlParameter("@Sex",User.Sex),
                      new SqlParameter("@EmployeeNumber",User.EmployeeNumber)
                                 };

               int result = SqlHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           
       }


        //修改员工信息
       public int UpdateUser(UserInfo User)
       {
           // Updates name, group, identity ID, sex and employee number of the row with
           // User.UserID; IsBan is left alone and is changed in this class only through BanUser.
           GetSqlConnectionString();
           string strsql = "update UserInfo set UserName=@UserName,GroupID=@GroupID,IdentityID=@IdentityID,Sex=@Sex,EmployeeNumber=@EmployeeNumber  where UserID = @UserID";

           if (UseingDB == 0)
           {
               // @UserID comes last here, unlike in InsertUser, because it is the last placeholder
               // in the UPDATE text and OleDb assigns values by position.
               OleDbParameter[] p ={
                     new OleDbParameter("@UserName",User.UserName),
                     new OleDbParameter("@GroupID",User.GroupID),
                      new OleDbParameter("@IdentityID",User.IdentityID),
                      new OleDbParameter("@Sex",User.Sex),
                      new OleDbParameter("@EmployeeNumber",User.EmployeeNumber),
                       new OleDbParameter("@UserID",User .UserID),
                                 };

               int result = AccessHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           else
           {
               SqlParameter[] p ={
                     new SqlParameter("@UserName",User.UserName),
                     new SqlParameter("@GroupID",User.GroupID),
                      new SqlParameter("@IdentityID",User.IdentityID),
                      new SqlParameter("@Sex",User.Sex),
                      new SqlParameter("@EmployeeNumber",User.EmployeeNumber),
                       new SqlParameter("@UserID",User .UserID)
                                 };

               int result = SqlHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           
       }


         //禁用值修改
       public   int BanUser(int UserID, string IsBan)
       {
           // Sets IsBan for one user and nothing else; the value is stored as given, and
           // SelectUserNoBan treats the text '0' as not banned.
           GetSqlConnectionString();
           string strsql = "update UserInfo set IsBan=@IsBan  where UserID = @UserID";
           if (UseingDB == 0)
           {
               OleDbParameter[] p ={
                     new OleDbParameter("@IsBan",IsBan),
                          new OleDbParameter("@UserID",UserID)
                              };

               int result = AccessHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           else
           {
               SqlParameter[] p ={
                     new SqlParameter("@IsBan",IsBan),
                          new SqlParameter("@UserID",UserID)
                              };

               int result = SqlHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           
       }


        //向SendState数据库插入数据
       public int InsertStateinfo(SendState4FaceInfo Stateinfo)
       {
           // Inserts one send-state row for a device and user and returns the largest ID in
           // SendState4Face afterwards, taken as the new row's ID; that holds while no other row
           // is inserted between the two statements.
           GetSqlConnectionString();
           string strsql = "insert into SendState4Face (DevID,UserID,IsSend) values (@DevID,@UserID,@IsSend)";
           string strsql1 = "SELECT Max(ID) from SendState4Face";
           if (UseingDB == 0)
           {
               OleDbParameter[] p ={
                    new OleDbParameter("@DevID",Stateinfo .DevID),
                    new OleDbParameter("@UserID",Stateinfo.UserID),
                    new OleDbParameter("@IsSend",Stateinfo.IsSend)
                                       };

               AccessHelper.ExecuteNonQuery(strsql, p);
               // The insert's own result is discarded; the return value comes from the second
               // query.
               return Convert.ToInt32(AccessHelper.ExcuteScalarSQL(strsql1));
           }
           else
           {
               SqlParameter[] p ={
                    new SqlParameter("@DevID",Stateinfo.DevID),
                    new SqlParameter("@UserID",Stateinfo.UserID),
                    new SqlParameter("@IsSend",Stateinfo.IsSend)
                                       };

               SqlHelper.ExecuteNonQuery(strsql, p);
               return Convert.ToInt32(SqlHelper.ExcuteScalarSQL(strsql1));
           }

           
       }


        //根据序号删除人员
       public  int DeleteUser(int UserID)
       {
           // Deletes the UserInfo row with this UserID and returns the helper's result;
           // SendState4Face rows for the user are not touched here, and DeleteSendState removes
           // them separately.
           GetSqlConnectionString();
           string strsql = "delete from UserInfo where UserID = @UserID";
           if (UseingDB == 0)
           {
               OleDbParameter[] p ={
                     new OleDbParameter("@UserID",UserID)
                                 };

               int result = AccessHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           else
           {
               SqlParameter[] p ={
                     new SqlParameter("@UserID",UserID)
                                 };

               int result = SqlHelper.ExecuteNonQuery(strsql, p);
               return result;
           }
           
       }

      //更新发送状态数据
       public int UpdateStateinfo(SendState4FaceInfo Stateinfo)
       {
           // Updates the send-state row for Stateinfo.DevID and Stateinfo.UserID, setting only the
           // flag pairs whose flag is non-empty: IsSend with SendCom, IsBan with BanCom, IsDelete
           // with DeleteCom.
           GetSqlConnectionString();
           ArrayList myparameterlist = new ArrayList();
           string strsql = "update SendState4Face set";
           string strsqlchange = "";
           // Each chosen pair adds its placeholders and, in the same order, its two parameters to
           // the list, so text order and list order stay aligned for OleDb's positional binding.
           if (!string.IsNullOrEmpty(Stateinfo.IsSend))
           {
               strsqlchange = strsqlchange +" IsSend=@IsSend,SendCom=@SendCom ";
               if (UseingDB == 0)
               {
                   OleDbParameter p = new OleDbParameter("@IsSend", Stateinfo.IsSend);
                   myparameterlist.Add(p);
                   // DBNull.Value.ToString() is the empty string, so a null or empty command text
                   // is written as an empty string.
                   OleDbParameter p1 = new OleDbParameter("@SendCom", string.IsNullOrEmpty(Stateinfo.SendCom)? DBNull.Value.ToString():Stateinfo.SendCom);
                   myparameterlist.Add(p1);
               }
               else
               {
                   SqlParameter p = new SqlParameter("@IsSend", Stateinfo.IsSend);
                   myparameterlist.Add(p);
                   SqlParameter p1 = new SqlParameter("@SendCom", string.IsNullOrEmpty(Stateinfo.SendCom) ? DBNull.Value.ToString() : Stateinfo.SendCom);
                   myparameterlist.Add(p1);
               }
               
           }
           if (!string.IsNullOrEmpty(Stateinfo.IsBan))
           {
               // A comma is added only when an earlier pair is already present, so the SET list
               // never starts with one.
               if (strsqlchange != "") strsqlchange = strsqlchange + ",";
               strsqlchange = strsqlchange + " IsBan=@IsBan,BanCom=@BanCom ";

               if (UseingDB == 0)
               {
                   OleDbParameter p2 = new OleDbParameter("@IsBan", Stateinfo.IsBan);
                   myparameterlist.Add(p2);
                   OleDbParameter p3 = new OleDbParameter("@BanCom", string.IsNullOrEmpty(Stateinfo.BanCom) ? DBNull.Value.ToString() : Stateinfo.BanCom);
                   myparameterlist.Add(p3);
               }
               else
               {
                   SqlParameter p2 = new SqlParameter("@IsBan", Stateinfo.IsBan);
                   myparameterlist.Add(p2);
                   SqlParameter p3 = new SqlParameter("@BanCom", string.IsNullOrEmpty(Stateinfo.BanCom) ? DBNull.Value.ToString() : Stateinfo.BanCom);
                   myparameterlist.Add(p3);
               }
               
           }
           if (!string.IsNullOrEmpty(Stateinfo.IsDelete))
           {
               if (strsqlchange != "") strsqlchange = strsqlchange + ",";
               strsqlchange = strsqlchange + " IsDelete=@IsDelete,DeleteCom=@DeleteCom ";

               if (UseingDB == 0)
               {
                   OleDbParameter p4 = new OleDbParameter("@IsDelete", Stateinfo.IsDelete);
                   myparameterlist.Add(p4);
                   OleDbParameter p5 = new OleDbParameter("@DeleteCom", string.IsNullOrEmpty(Stateinfo.DeleteCom) ? DBNull.Value.ToString() : Stateinfo.DeleteCom);
                   myparameterlist.Add(p5);
               }
               else
               {
                   SqlParameter p4 = new SqlParameter("@IsDelete", Stateinfo.IsDelete);
                   myparameterlist.Add(p4);
                   SqlParameter p5 = new SqlParameter("@DeleteCom", string.IsNullOrEmpty(Stateinfo.DeleteCom) ? DBNull.Value.ToString() : Stateinfo.DeleteCom);
                   myparameterlist.Add(p5);
               }
               
           }

           // Example: IsSend "1", IsBan empty and IsDelete "1" give "update SendState4Face set
           // IsSend=@IsSend,SendCom=@SendCom , IsDelete=@IsDelete,DeleteCom=@DeleteCom  where
           // DevID=@DevID and UserID=@UserID" with parameters IsSend, SendCom, IsDelete,
           // DeleteCom, DevID, UserID.
           strsql = strsql + strsqlchange + " where DevID=@DevID and UserID=@UserID";
           if (UseingDB == 0)
           {
               // Two extra slots hold @DevID and @UserID after the SET parameters, matching the
               // WHERE clause at the end of the text.
               OleDbParameter[] p6 = new OleDbParameter[myparameterlist.Count+2];
               for (int i = 0; i < myparameterlist.Count; i++)
               {
                   p6[i] = (OleDbParameter)myparameterlist[i];
               }
               p6[myparameterlist.Count] = new OleDbParameter("@DevID", Stateinfo.DevID);
               p6[myparameterlist.Count+1] = new OleDbParameter("@UserID", Stateinfo.UserID);
               return AccessHelper.ExecuteNonQuery(strsql, p6);
           }
           else
           {
               SqlParameter[] p6 = new SqlParameter[myparameterlist.Count + 2];
               for (int i = 0; i < myparameterlist.Count; i++)
               {
                   p6[i] = (SqlParameter)myparameterlist[i];
               }
               p6[myparameterlist.Count] = new SqlParameter("@DevID", Stateinfo.DevID);
               p6[myparameterlist.Count + 1] = new SqlParameter("@UserID", Stateinfo.UserID);
               return SqlHelper.ExecuteNonQuery(strsql, p6);
           }
           
       }

       //按设备和人员删除发送记录
       public int DeleteSendState(int DevID, int UserID)
       {
           // Deletes send-state rows matching a device, a user, or both, with 0 meaning any for
           // either argument. Example: (3,0) removes every record for device 3, (3,7) only the
           // record of user 7 on device 3.
           GetSqlConnectionString();
           ArrayList myparameterlist = new ArrayList();
           string strsql = "delete from SendState4Face where 1=1 ";
           // With both IDs 0 no condition would be added and the statement would remove every row,
           // so it returns 0 without touching the database.
           if (DevID == 0 && UserID == 0) return 0;
           string strsqlchange = "";
           if (DevID != 0)
           {
               strsqlchange = strsqlchange + " and DevID=@DevID ";
               if (UseingDB == 0)
               {
                   OleDbParameter p = new OleDbParameter("@DevID", DevID);
                   myparameterlist.Add(p);
               }
               else
               {
                   SqlParameter p2 = new SqlParameter("@DevID", DevID);
                   myparameterlist.Add(p2);
               }
               
           }
           if (UserID != 0)
           {
               strsqlchange = strsqlchange + " and UserID=@UserID ";
               if (UseingDB == 0)
               {
                   OleDbParameter p2 = new OleDbParameter("@UserID", UserID);
                   myparameterlist.Add(p2);
               }
               else
               {
                   SqlParameter p2 = new SqlParameter("@UserID", UserID);
                   myparameterlist.Add(p2);
               }
               
           }
           strsql = strsql + strsqlchange ;
           if (UseingDB == 0)
           {
               // Copies the list into a typed array; its order is DevID then UserID, matching the
               // conditions appended above.
               OleDbParameter[] p = new OleDbParameter[myparameterlist.Count];
               for (int i = 0; i < myparameterlist.Count; i++)
               {
                   p[i] = (OleDbParameter)myparameterlist[i];
               }

               return AccessHelper.ExecuteNonQuery(strsql, p);
           }
           else
           {
               SqlParameter[] p = new SqlParameter[myparameterlist.Count];
               for (int i = 0; i < myparameterlist.Count; i++)
               {
                   p[i] = (SqlParameter)myparameterlist[i];
               }

               return SqlHelper.ExecuteNonQuery(strsql, p);
           }
           
       }

       //L查询发送情况
       public DataTable SelectPicSendState(Int32 DevID = 0, string Name = "", Int32 UserID = 0, string IsSend="")
       {
           // Lists send-state rows with user name and device name and serial, plus InDev, which is
           // '1' when UserInDevice has a row for the same user and device and '0' otherwise; zero
           // IDs and empty strings skip their filter.
           GetSqlConnectionString();
           ArrayList myparameterlist = new ArrayList();
           // The nested parentheses around the joins are the form Access SQL requires for several
           // joins in one FROM clause, and iif is Access's conditional function.
           string strsql = string.Format("select c.DevName,c.SN,a.UserID,a.UserName,b.IsSend,b.IsBan,b.SendCom,b.BanCom,\r\n                                            iif( d.id is null, '0' , '1') as InDev\r\n                                            from ((UserInfo a inner join SendState4Face b on a.UserID=b.UserID) \r\n                                            inner join Device c on b.DevID=c.ID) \r\n                                            left join UserInDevice d on b.UserID=d.UserID and b.DevID=d.DevID  where 1=1 ");
           // DevID and UserID are appended as numbers; Name and IsSend go in as parameters, added
           // in the order their placeholders appear.
           if (DevID != 0) strsql = strsql + " and b.DevID =" + DevID;
           if (Name != "")
           {
               strsql = strsql + " and a.UserName like @UserName";
               if (UseingDB == 0) myparameterlist.Add(new OleDbParameter("@UserName", "%" + Name + "%"));
               else myparameterlist.Add(new SqlParameter("@UserName", "%" + Name + "%"));
           }
           if (UserID != 0) strsql = strsql + " and b.UserID  =" + UserID;
           if (IsSend != "")
           {
               strsql = strsql + " and b.IsSend =@IsSend";
               // The ?? "" only matters for null: null differs from "", so a null IsSend enters
               // this branch and filters on b.IsSend = ''.
               if (UseingDB == 0) myparameterlist.Add(new OleDbParameter("@IsSend", IsSend ?? ""));
               else myparameterlist.Add(new SqlParameter("@IsSend", IsSend ?? ""));
           }

           if (UseingDB == 0)
           {
               OleDbParameter[] p = (OleDbParameter[])myparameterlist.ToArray(typeof(OleDbParameter));
               return AccessHelper.GetTable(strsql, p);
           }
           else
           {
               SqlParameter[] p = (SqlParameter[])myparameterlist.ToArray(typeof(SqlParameter));
               return SqlHelper.GetTable(strsql, p);
           }
       }


    }
}
