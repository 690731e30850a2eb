using System;
using System.Data;

namespace FaceServerManager
{
    /// <summary>
    /// Wraps DeviceOper calls and turns zero-row results into a localized error message through
    /// GlobalHelper.ChangeMessage.
    /// </summary>
    public class DeviceManager
    {
        DeviceOper deviceOper = new DeviceOper();
        
        /// <summary>
        /// Select the  information of device
        /// </summary>
        /// <param name="SN">SN of device</param>
        /// <param name="State">State of device</param>
        /// <returns>Information of device</returns>
        public DataTable SelectDevTable(string SN = "", string State ="")
        {
            return deviceOper.SelectDev(SN, State);
        }

        /// <summary>
        /// Determine whether the device exists
        /// </summary>
        /// <param name="SN">SN of device</param>
        /// <param name="ID">ID of device</param>
        /// <returns>result flag</returns>
        public Boolean IsEquals(string SN,int ID)
        {
            bool result = false;
            
            if (deviceOper.IsEquals(SN, ID))
            {
                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// Add a new device
        /// </summary>
        /// <param name="Devinfo">information of device</param>
        /// <returns></returns>
        public int AddDevice(DeviceInfo Devinfo, out string messageStr)
        {
            // messageStr stays empty on success. It is set only when the insert affects zero rows.
            messageStr = "";
            
            //Insert the device information
            int eft = deviceOper.InsertDevice(Devinfo);
            if (eft == 0)
            {
                messageStr = GlobalHelper.ChangeMessage("新增设备记录失败", "Failed to add device record");
            }

            // Returns the raw value from DeviceOper, not a bool, so callers must test for 0
            // themselves.
            return eft;
        }

        /// <summary>
        /// Update the device config
        /// </summary>
        /// <param name="Devinfo">information of device</param>
        /// <returns></returns>
        public bool UpdateDeviceConfig(DeviceInfo Devinfo, out string messageStr)
        {
            bool result = false;

            messageStr = "";
            //Update device config
            int eft = deviceOper.UpdateDeviceConfig(Devinfo);
            // Any non-zero result counts as success. A row count of 0 means no device row matched
            // or nothing was written.
            if (eft != 0)
            {
                result = true;
            }
            else
            {
                messageStr = GlobalHelper.ChangeMessage("修改设备参数失败", "Failed to update device parameters");
            }
            return result;
        }

        /// <summary>
        /// Update the device state
        /// </summary>
        /// <param name="Devinfo">information of device</param>
        /// <returns></returns>
        public bool UpdateDeviceState(DeviceInfo Devinfo, out string messageStr)
        {
            bool result = false;

            messageStr = "";
            //Update device State
            int eft = deviceOper.UpdateDeviceState(Devinfo);

            // Zero rows affected is reported as a network status failure, because this update
            // carries the device's network state.
            if (eft != 0)
            {
                result = true;                               
            }
            else
            {
                messageStr = GlobalHelper.ChangeMessage("更新网络状态失败", "Failed to update network status");
            }
            return result;
        }

        /// <summary>
        /// Update the unupload records Amount
        /// </summary>
        /// <param name="RecordsCount">amount of unuploaded records</param>
        /// <param name="DevID">ID number of device</param>
        /// <returns></returns>
        public bool UpdateUnuploadedRecords(int RecordsCount, int DevID, out string messageStr)
        {
            bool result = false;

            messageStr = "";
            //Update unuploaded records amount
            int eft = deviceOper.UpdateUnuploadedRecords(RecordsCount, DevID);

            if (eft != 0)
            {
                result = true;
            }
            else
            {
                messageStr = GlobalHelper.ChangeMessage("更新未上传记录失败", "Failed to update unuploaded records");
            }
            return result;
        }
        
        /// <summary>
        /// Delete a device
        /// </summary>
        /// <param name="DevID">ID number of device</param>
        /// <returns></returns>
        public bool DeleteDevice(int DevID, out string messageStr)
        {
            bool result = false;

            messageStr = "";

            //Delete device records
            int eft = deviceOper.DeleteDevice(DevID);
            if (eft != 0)
            {
                result = true;
            }
            else
            {
                messageStr = GlobalHelper.ChangeMessage("删除设备信息失败", "Failed to delete device information");
            }
           
            return result;

        }

        /// <summary>
        /// 更新设备已下发的最新记录号
        /// </summary>
        /// <param name="devid">设备ID</param>
        /// <param name="index">人员的最新Index号</param>
        /// <returns></returns>
        public bool UpdateDevRecordIndex(int devid, long index, out string messageStr)
        {
            bool result = false;

            messageStr = "";

            //Update device record index
            int eft = deviceOper.UpdateDevRecordIndex(devid, index);
            if (eft != 0)
            {
                result = true;
            }
            else
            {
                messageStr = GlobalHelper.ChangeMessage("更新设备记录Index失败", "Failed to update device record index");
            }

            return result;
        }

        public long GetDevRecordIndex(int devid)
        {
            return deviceOper.GetDevRecordIndex(devid);
        }

    }
}
