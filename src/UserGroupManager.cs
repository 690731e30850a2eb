using System;
using System.Data;

namespace FaceServerManager
{
    /// <summary>
    /// Wraps UserGroupOper for the group screens. Queries pass straight through; a change that
    /// touches no row sets messageStr through GlobalHelper.ChangeMessage.
    /// </summary>
    class UserGroupManager
    {
        UserGroupOper userGroupOper = new UserGroupOper();

        /// <summary>
        /// Select groups by name (partial) and ID; empty or 0 means no filter
        /// </summary>
        public DataTable SelectUserGroup(string GroupName = "", int ID = 0)
        {
            return userGroupOper.SelectUserGroup(GroupName, ID);
        }

        /// <summary>
        /// Whether another group (ID differs) already has this name
        /// </summary>
        public bool IsEquals(string GroupName, int ID)
        {
            return userGroupOper.IsEquals(GroupName, ID);
        }

        /// <summary>
        /// Add a new group
        /// </summary>
        public bool AddUserGroup(UserGroupInfo GroupInfo, out string messageStr)
        {
            messageStr = "";
            int eft = userGroupOper.InsertUserGroup(GroupInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增用户组失败", "Failed to add user group");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rename a group
        /// </summary>
        public bool UpdateUserGroup(UserGroupInfo GroupInfo, out string messageStr)
        {
            messageStr = "";
            int eft = userGroupOper.UpdateUserGroup(GroupInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("修改用户组失败", "Failed to update user group");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete a group by ID
        /// </summary>
        public bool DeleteGroup(int ID, out string messageStr)
        {
            messageStr = "";
            int eft = userGroupOper.DeleteGroup(ID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除用户组失败", "Failed to delete user group");
                return false;
            }
            return true;
        }
    }
}
