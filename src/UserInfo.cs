using System;

namespace FaceServerManager
{
    /// <summary>
    /// One person in the UserInfo table. UserID is the number the program gives and the terminals
    /// know; ID is only used by the edit dialog to show that number. IsBan is "0" or "1".
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 人员编号
        /// </summary>
        private int userid;

        public int UserID
        {
            get { return userid; }
            set { userid = value; }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        private String username;

        public String UserName
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// 是否禁用
        /// </summary>
        private String isban;

        public String IsBan
        {
            get { return isban; }
            set { isban = value; }
        }

        /// <summary>
        /// 用户组序号
        /// </summary>
        private int groupid;

        public int GroupID
        {
            get { return groupid; }
            set { groupid = value; }
        }

        /// <summary>
        /// 身份证号
        /// </summary>
        private String identityid;

        public String IdentityID
        {
            get { return identityid; }
            set { identityid = value; }
        }

        /// <summary>
        /// 性别 0男 1女
        /// </summary>
        private int sex;

        public int Sex
        {
            get { return sex; }
            set { sex = value; }
        }

        /// <summary>
        /// 工号
        /// </summary>
        private String employeenumber;

        public String EmployeeNumber
        {
            get { return employeenumber; }
            set { employeenumber = value; }
        }
    }
}
