/*
 * Reads, checks, inserts, renames and deletes user groups in the UserGroup table. Each method
 * refreshes the shared AccessHelper and SqlHelper connection strings, then sends parameterized SQL
 * to Access when UseingDB is 0 and to SQL Server otherwise. IsEquals supports a duplicate-name
 * check before InsertUserGroup or UpdateUserGroup.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace FaceServerManager
{
    class UserGroupOper
    {
        // 0用于选择access表  其他用于选择sql表
        static int UseingDB = 0;
        /// <summary>
        /// This uses the same insert-after-"Source=" rule as RecordOper, but it leaves SqliteHelper
        /// untouched.
        /// </summary>
        public void GetSqlConnectionString()
        {
            string strconn = System.Configuration.ConfigurationManager.ConnectionStrings["connString"].ConnectionString;
            SqlHelper.connString = strconn.Insert(strconn.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
            AccessHelper.connString = strconn.Insert(strconn.LastIndexOf("Source=") + 7, GlobalHelper.Path_Data);
        }
        /// <summary>
        /// The constructor sets the connection strings up front, and each method sets them again
        /// before it queries.
        /// </summary>
        public UserGroupOper()
        {
            GetSqlConnectionString();
        }
        //查询 用户组
        public DataTable SelectUserGroup(string GroupName = "",int ID = 0)
        {
            GetSqlConnectionString();
            // "1=1" lets every optional filter be appended as " and ...", whichever ones apply.
            string strSql = String.Format(@"select * from UserGroup where 1=1");
            if (GroupName != "")
            {
                strSql = strSql + " and GroupName like @GroupName";
            }
            // ID 0 means no ID filter; a non-zero ID is appended into the SQL text as a number.
            if (ID != 0)
            {
                strSql = strSql + " and ID  =" + ID;
            }

            if (UseingDB == 0)
            {
                // A parameter is supplied only when the @GroupName placeholder was added, so the
                // parameter count always matches the SQL.
                if (GroupName != "")
                {
                    OleDbParameter[] parameters = {
                        new OleDbParameter("@GroupName", "%" + GroupName + "%")
                    };
                    return AccessHelper.GetTable(strSql, parameters);
                }
                return AccessHelper.GetTable(strSql);
            }
            else
            {
                if (GroupName != "")
                {
                    SqlParameter[] parameters = {
                        new SqlParameter("@GroupName", "%" + GroupName + "%")
                    };
                    return SqlHelper.GetTable(strSql, parameters);
                }
                return SqlHelper.GetTable(strSql);
            }
        }


        //查询是否存在组名
        public bool IsEquals(string GroupName, int ID)
        {
            GetSqlConnectionString();
            // Returns true when a different group already has exactly this name. For example,
            // renaming group 3 to "A" while group 5 is named "A" gives true. Passing ID 0 checks
            // the name against every row whose ID is not 0.
            string strSql = String.Format(@"select * from UserGroup where GroupName=@GroupName and ID<>@ID");
            DataTable dt = null;

            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@GroupName", GroupName),
                    new OleDbParameter("@ID", ID)
                };
                dt = AccessHelper.GetTable(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@GroupName", GroupName),
                    new SqlParameter("@ID", ID)
                };
                dt = SqlHelper.GetTable(strSql, parameters);
            }
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //插入组
        public int InsertUserGroup(UserGroupInfo GroupInfo)
        {
            GetSqlConnectionString();
            string strSql = "insert into UserGroup (GroupName) values (@GroupName)";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@GroupName", GroupInfo.GroupName)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@GroupName", GroupInfo.GroupName)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }

        //更新用户组
        public int UpdateUserGroup(UserGroupInfo GroupInfo)
        {
            GetSqlConnectionString();
            // GroupName comes before ID in the parameters because that is the order of the
            // placeholders, and OLE DB binds by position.
            string strSql = "update UserGroup set GroupName=@GroupName  where ID = @ID";

            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@GroupName", GroupInfo.GroupName),
                    new OleDbParameter("@ID", GroupInfo.ID)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@GroupName", GroupInfo.GroupName),
                    new SqlParameter("@ID", GroupInfo.ID)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }

        public int DeleteGroup(int ID)
        {
            GetSqlConnectionString();
            // Only the group row is removed. Users keep their GroupID, so in RecordOper's record
            // query their GroupName then shows the visitor label.
            string strSql = "delete from UserGroup where ID = @ID";
            if (UseingDB == 0)
            {
                OleDbParameter[] parameters = {
                    new OleDbParameter("@ID", ID)
                };
                return AccessHelper.ExecuteNonQuery(strSql, parameters);
            }
            else
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@ID", ID)
                };
                return SqlHelper.ExecuteNonQuery(strSql, parameters);
            }
        }
    }
}
