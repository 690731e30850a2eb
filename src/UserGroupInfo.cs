using System;

namespace FaceServerManager
{
    /// <summary>
    /// One row of the UserGroup table.
    /// </summary>
    class UserGroupInfo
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
        /// 组名
        /// </summary>
        private String groupname;

        public String GroupName
        {
            get { return groupname; }
            set { groupname = value; }
        }
    }
}
