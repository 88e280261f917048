/*
 * Builds a machine identifier from WMI data in the form PC.<cpu>.<disk>.<mac>, joining the
 * processor ID, the disk drive model and the MAC address of an IP-enabled adapter. The three
 * queries run through one lazily created shared instance. Each query walks every returned instance
 * and keeps the last value it reads, so with several disks or adapters the result depends on
 * enumeration order. Query errors are rethrown to the caller; only GetMachineName falls back to a
 * value.
 */
using System;
using System.Management;

namespace QueuingSystem.Common.Utils
{
    /// <summary>
    /// Windows机器信息提取类
    /// </summary>
    public class MachineInfoHelper
    {
        private static MachineInfoHelper machineCode;

        /// <summary>
        /// 获取机器码，用于识别机器
        /// </summary>
        /// <returns></returns>
        public static string GetMachineCode()
        {
            String HDId = string.Empty;
            // The instance is created on the first call and then reused; it holds no state, so
            // each GetMachineCode call queries WMI afresh.
            if (machineCode == null)
            {
                machineCode = new MachineInfoHelper();
            }
            //HDId为CPU序列号、硬盘型号、网卡地址组合
            HDId = "PC." + machineCode.GetCpuInfo() + "." + machineCode.GetHDid() + "." + machineCode.GetMoAddress();

            return HDId;

        }

        /// <summary>
        /// 获取CPU序列号
        /// </summary>
        /// <returns></returns>
        public String GetCpuInfo()
        {
            string cpuInfo = "";//cpu序列号
            try
            {
                using (ManagementClass mc = new ManagementClass("Win32_Processor"))
                {
                    ManagementObjectCollection moc = mc.GetInstances();
                    foreach (ManagementObject mo in moc)
                    {
                        // With several processors the last one wins; a null ProcessorId makes
                        // ToString throw, and the catch rethrows that.
                        cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                        mo.Dispose();
                    }
                    moc.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return cpuInfo.ToString();
        }

        /// <summary>
        /// 获取硬盘型号
        /// </summary> 
        /// <returns></returns> 
        public String GetHDid()
        {
            String HDid = "";
            try
            {
                using (ManagementClass cimobject1 = new ManagementClass("Win32_DiskDrive"))
                {
                    ManagementObjectCollection moc = cimobject1.GetInstances();
                    foreach (ManagementObject mo in moc)
                    {
                        // The Model of the last drive enumerated is kept.
                        HDid = (String)mo.Properties["Model"].Value;
                        mo.Dispose();
                    }
                    moc.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return HDid.ToString();
        }


        /// <summary>
        /// 获取网卡硬件地址 
        /// </summary> 
        /// <returns></returns> 

        public String GetMoAddress()
        {
            string macAddress = "";//MAC地址   
            try
            {
                using (ManagementClass cimobject = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                {
                    ManagementObjectCollection moc = cimobject.GetInstances();
                    // Only adapters with IPEnabled set contribute, and the last one enumerated
                    // wins. If none qualify the result stays empty, leaving nothing between the
                    // final dot of the machine code and the end.
                    foreach (ManagementObject mo in moc)
                    {
                        //硬件地址
                        if ((bool)mo["IPEnabled"])
                            macAddress = mo["MacAddress"].ToString();
                        mo.Dispose();
                    }
                    moc.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return macAddress.ToString();
        }

        /// <summary>
        /// 获取本机名称
        /// </summary>
        /// <returns>本机名称</returns>
        public static string GetMachineName()
        {
            try
            {
                return System.Environment.MachineName;
            }
            catch (System.InvalidOperationException)
            {
                // InvalidOperationException is turned into a fixed message string, so callers
                // always get text back.
                return "无法获取此计算机的名称。";
            }
        }
    }
}
