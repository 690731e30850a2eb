using System;
using System.Data;

namespace FaceServerManager
{
    /// <summary>
    /// Wraps InterfaceAcceptOper for the log of terminal calls to the HTTP interface.
    /// </summary>
    class InterfaceAcceptManager
    {
        InterfaceAcceptOper interfaceAcceptOper = new InterfaceAcceptOper();

        /// <summary>
        /// Select the log, newest first, for serial numbers containing DevSN ("" = all)
        /// </summary>
        public DataTable SelectInterfaceVisitRecord(string DevSN = "")
        {
            return interfaceAcceptOper.SelectInterfaceVisitRecord(DevSN);
        }

        /// <summary>
        /// Delete the log of serial numbers containing DevSN ("" = all); returns the rows deleted
        /// </summary>
        public int DelInterfaceVisitRecord(string DevSN = "")
        {
            return interfaceAcceptOper.DelInterfaceVisitRecord(DevSN);
        }

        /// <summary>
        /// Add a log entry
        /// </summary>
        public bool AddInterfaceVisitRecord(InterfaceAcceptTabelInfo interfaceAcceptTabelInfo, out string messageStr)
        {
            messageStr = "";
            int eft = interfaceAcceptOper.AddInterfaceVisitRecord(interfaceAcceptTabelInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增接口访问记录失败", "Failed to add interface visit record");
                return false;
            }
            return true;
        }
    }
}
