using System;
using System.Data;

namespace FaceServerManager
{
    /// <summary>
    /// Wraps RecordOper for the record screen and the attLog handler. Queries pass straight
    /// through; a change that touches no row sets messageStr through GlobalHelper.ChangeMessage.
    /// </summary>
    class RecordManager
    {
        RecordOper recordOper = new RecordOper();

        /// <summary>
        /// Select records between two times, filtered by name, device, user, group and temperature
        /// range (temperup is the lower bound, temperdown the upper)
        /// </summary>
        public DataTable SelectRecordTable(string startdatetime, string enddatetime, string Name = "", int DevID = 0, int UserID = 0, int GroupID = 0, decimal temperup = -1, decimal temperdown = 1000)
        {
            return recordOper.SelectUserRecord(startdatetime, enddatetime, Name, DevID, UserID, GroupID, temperup, temperdown);
        }

        /// <summary>
        /// Add a record
        /// </summary>
        public bool AddRecord(RecordInfo recordInfo, out string messageStr)
        {
            messageStr = "";
            int eft = recordOper.InsertRecord(recordInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增出入记录失败", "Failed to add record");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete all records of a user
        /// </summary>
        public bool DeleteRecordByUID(int UserID, out string messageStr)
        {
            messageStr = "";
            int eft = recordOper.DeleteRecordByUID(UserID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除出入记录失败", "Failed to delete records");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete all records of a device
        /// </summary>
        public bool DeleteRecordByDevID(int DevID, out string messageStr)
        {
            messageStr = "";
            int eft = recordOper.DeleteRecordByDevID(DevID);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("删除出入记录失败", "Failed to delete records");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Latest record time of a device ("2000-01-01" when none)
        /// </summary>
        public string GetMaxTime(string DevID)
        {
            return recordOper.GetMaxTime(DevID);
        }

        /// <summary>
        /// All records of the terminal's USB export file (GlobalHelper.DeviceRecordPath)
        /// </summary>
        public DataTable GetUSBRecord()
        {
            return recordOper.GetUSBRecord();
        }

        /// <summary>
        /// Select the work periods
        /// </summary>
        public DataTable SelectTimeTable()
        {
            return recordOper.SelectTimeTable();
        }

        /// <summary>
        /// Add the work periods
        /// </summary>
        public bool AddTimeTable(TimeTableInfo timeTableInfo, out string messageStr)
        {
            messageStr = "";
            int eft = recordOper.InsertTimeTable(timeTableInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("保存时间段失败", "Failed to save work periods");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update the work periods
        /// </summary>
        public bool UpdateTimeTable(TimeTableInfo timeTableInfo, out string messageStr)
        {
            messageStr = "";
            int eft = recordOper.UpdateTimeTable(timeTableInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("保存时间段失败", "Failed to save work periods");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Select the column settings of a table; an empty FieldName means all columns
        /// </summary>
        public DataTable SelectTableColumns(string TableName, string FieldName = "")
        {
            return recordOper.SelectTableColumns(TableName, FieldName);
        }

        /// <summary>
        /// Add a column setting
        /// </summary>
        public bool AddTableColumns(TableColumnsInfo tableColumnsInfo, out string messageStr)
        {
            messageStr = "";
            int eft = recordOper.InsertTableColumns(tableColumnsInfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增列设置失败", "Failed to add column setting");
                return false;
            }
            return true;
        }
    }
}
