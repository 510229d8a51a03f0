/*
 * Static helpers that report machine and application facts from Environment, IMSys.SysHandler and
 * a WMI query. They share no state and can be called in any order.
 */
using System;
using System.Management;


namespace IMComm
{
    public class MachineEnvironment
    {

        /// <summary>
        /// 获取系统生产厂商
        /// </summary>
        /// <returns></returns>
        public static string getManufacturer()
        {
            return "";
        }
        /// <summary>
        /// 获取应用版本
        /// </summary>
        /// <returns></returns>
        public static string getApplicationVersion()
        {
            return IMSys.SysHandler.sysVersion.Substring(0, IMSys.SysHandler.sysVersion.LastIndexOf("."));
        }
        //获取机器名称
        public static string getMachineName()
        {
            return System.Environment.MachineName;
        }
        //获取系统型号
        public static string getMachineModel()
        {
            return System.Environment.OSVersion.ToString();
        }
        public static string getSystemVersion()
        {
            // Environment.Version is the runtime version, not the operating system's version;
            // getMachineModel returns the OS string.
            return System.Environment.Version.ToString();
        }
        public static string getMachineCode()
        {
            string machineCode;
            try
            {
                // Takes the serial number of the first physical medium WMI returns. With no
                // results the method returns null. Any exception, including a missing
                // SerialNumber, gives an empty string.
                ManagementObjectSearcher _mosDisks = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

                string __MachineCode = null;


                // Loop through each object (disk) retrieved by WMI
                foreach (ManagementObject moDisk in _mosDisks.Get())
                {

                    // Add the value to  collection
                    __MachineCode = moDisk["SerialNumber"].ToString().Trim();
                    break;

                }
                machineCode = __MachineCode;
            }
            catch
            {
                machineCode = "";
            }
            return machineCode;
        }
    }
}
