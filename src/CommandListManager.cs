using System;
using System.Data;

namespace FaceServerManager
{
    /// <summary>
    /// Wraps CommandListOper for the queue of terminal commands. Queries pass straight through; a
    /// change that touches no row sets messageStr through GlobalHelper.ChangeMessage.
    /// </summary>
    class CommandListManager
    {
        CommandListOper commandListOper = new CommandListOper();

        /// <summary>
        /// The next free ComID: the largest one plus one (1 for an empty table)
        /// </summary>
        public int GetMaxComID()
        {
            return commandListOper.GetMaxComID() + 1;
        }

        /// <summary>
        /// Select commands by device, state, type and user; empty or 0 means no filter
        /// </summary>
        public DataTable SelectComTable(int DevID = 0, string State = "", string ComType = "", int UserID = 0)
        {
            return commandListOper.SelectCom(DevID, State, ComType, UserID);
        }

        /// <summary>
        /// Select a command by ComID
        /// </summary>
        public DataTable SelectComTableByComID(long ComID)
        {
            return commandListOper.SelectComByComID(ComID);
        }

        /// <summary>
        /// Queue a new command
        /// </summary>
        public bool AddCommand(CommandListInfo commandListInfo, out string messageStr)
        {
            messageStr = "";
            int eft = commandListOper.InsertCommand(commandListInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增命令失败", "Failed to add command");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set the state and error message of a command
        /// </summary>
        public bool UpdateCommand(string CommandID, string State, string ErrMsg, out string messageStr)
        {
            messageStr = "";
            int eft = commandListOper.UpdateCommandState(CommandID, State, ErrMsg);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("更新命令状态失败", "Failed to update command state");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete all commands of a device
        /// </summary>
        public bool DeleteCommandByDevID(int DevID, out string messageStr)
        {
            messageStr = "";
            int eft = commandListOper.DeleteCommandByDevID(DevID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除命令失败", "Failed to delete commands");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete the face commands (types 1, 2, 3) of a device
        /// </summary>
        public bool DeleteCommandByDevIDofFaceType(int DevID, out string messageStr)
        {
            messageStr = "";
            int eft = commandListOper.DeleteCommandByDevIDofFaceType(DevID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除命令失败", "Failed to delete commands");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete all commands of a user
        /// </summary>
        public bool DeleteCommandByUserID(int UserID, out string messageStr)
        {
            messageStr = "";
            int eft = commandListOper.DeleteCommandByUserID(UserID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除命令失败", "Failed to delete commands");
                return false;
            }
            return true;
        }
    }
}
