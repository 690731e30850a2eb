using System;
using System.Data;

namespace FaceServerManager
{
    /// <summary>
    /// Wraps UserOper for the user and send-state screens. Queries pass straight through; a change
    /// that touches no row sets messageStr through GlobalHelper.ChangeMessage.
    /// </summary>
    public class UserManager
    {
        UserOper userOper = new UserOper();

        /// <summary>
        /// Select users by name (partial), UserID and group; empty or 0 means no filter
        /// </summary>
        public DataTable SelectUserTable(string Name = "", int UserID = 0, int GroupID = 0)
        {
            return userOper.SelectUser(Name, UserID, GroupID);
        }

        /// <summary>
        /// Select users that are not banned; 0 means all of them
        /// </summary>
        public DataTable SelectUserNoBan(int UserID = 0)
        {
            return userOper.SelectUserNoBan(UserID);
        }

        /// <summary>
        /// The next free UserID: the largest one plus one (1 for an empty table)
        /// </summary>
        public int GetMaxUserID()
        {
            return userOper.GetMaxSUID() + 1;
        }

        /// <summary>
        /// Add a new user
        /// </summary>
        public bool AddUser(UserInfo User, out string messageStr)
        {
            messageStr = "";
            int eft = userOper.InsertUser(User);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增人员失败", "Failed to add user");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update name, group, identity ID, sex and employee number of a user
        /// </summary>
        public bool UpdateUser(UserInfo User, out string messageStr)
        {
            messageStr = "";
            int eft = userOper.UpdateUser(User);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("修改人员信息失败", "Failed to update user information");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the ban flag ("0"/"1") of a user
        /// </summary>
        public bool BanUser(int UserID, string IsBan, out string messageStr)
        {
            messageStr = "";
            int eft = userOper.BanUser(UserID, IsBan);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("修改人员禁用状态失败", "Failed to change the ban state of the user");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete a user by UserID
        /// </summary>
        public bool DeleteUser(int UserID, out string messageStr)
        {
            messageStr = "";
            int eft = userOper.DeleteUser(UserID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除人员失败", "Failed to delete user");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Add a send state row; returns the largest SendState4Face ID after the insert
        /// </summary>
        public int AddSendState(SendState4FaceInfo Stateinfo, out string messageStr)
        {
            messageStr = "";
            int id = userOper.InsertStateinfo(Stateinfo);
            if (id == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增发送记录失败", "Failed to add send state");
            }
            return id;
        }

        /// <summary>
        /// Update the given flags of the send state of one user on one device
        /// </summary>
        public bool UpdateSendState(SendState4FaceInfo Stateinfo, out string messageStr)
        {
            messageStr = "";
            int eft = userOper.UpdateStateinfo(Stateinfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("更新发送状态失败", "Failed to update send state");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete the send states of a device, of a user, or of both (0 = any)
        /// </summary>
        public bool DeleteSendState(int DevID, int UserID, out string messageStr)
        {
            messageStr = "";
            int eft = userOper.DeleteSendState(DevID, UserID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除发送记录失败", "Failed to delete send state");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Select send states by device, name (partial), UserID and IsSend; empty or 0 means no filter
        /// </summary>
        public DataTable SelectPicSendState(int DevID = 0, string Name = "", int UserID = 0, string IsSend = "")
        {
            return userOper.SelectPicSendState(DevID, Name, UserID, IsSend);
        }
    }
}
