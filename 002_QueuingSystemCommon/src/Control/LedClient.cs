using QueuingSystem.Common.Driver;
using System;
using System.Runtime.Serialization;

namespace QueuingSystem.Common.Control
{
    /// <summary>
    /// LED输出设备
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/QueuingSystemSDK")]
    public class LedClient
    {
        [DataMember]
        public int com;
        [DataMember]
        public int serial;
        [DataMember]
        public string driver;
        [DataMember]
        public string ip;
        [DataMember]
        public string port;
        [DataMember]
        public string param;

        public LedClient()
        {

        }

        public LedClient(string LedAddress, string ClientType)
        {
            try
            {
                if (!string.IsNullOrEmpty(LedAddress))
                {
                    string[] addressParts = LedAddress.Split(new string[] { "://" }, StringSplitOptions.RemoveEmptyEntries);
                    if (addressParts.Length == 2)
                    {
                        // Only a prefix is upper-cased; a ClientType passed without a prefix must
                        // already be upper case to match the SOCKET or VS2010 cases below.
                        ClientType = addressParts[0].ToUpper();
                        LedAddress = addressParts[1];
                    }
                }
                driver = ClientType.ToString();
                switch (ClientType)
                {
                    case "SOCKET":
                        ConvertSocketAddress(LedAddress);
                        break;
                    case "VS2010":
                        ConvertVS2010Address(LedAddress);
                        break;
                    default:
                        ConvertNormalAddress(LedAddress);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception, so the real parse error
                // is still visible.
                throw new Exception(string.Format("LEDADDRESS解析错误,地址:{0},驱动:{1}。", LedAddress, ClientType.ToString()), ex);
            }
        }

        /// <summary>
        /// For serial-port drivers that need only a port number and a device serial.
        /// </summary>
        public LedClient(int com, int serial, string ClientType)
        {
            this.com = com;
            this.serial = serial;
            this.driver = ClientType.ToString();
        }

        /// <summary>
        /// For socket devices; ClientType defaults to SOCKET so LedControl sends over TCP.
        /// </summary>
        public LedClient(string ip, string port, int serial, string ClientType = "SOCKET")
        {
            this.ip = ip;
            this.port = port;
            this.serial = serial;
            this.driver = ClientType.ToString();
        }

        /// <summary>
        /// 解析网络地址，格式：ip:port,serial
        /// </summary>
        private void ConvertSocketAddress(string address)
        {
            // An empty address leaves ip, port and serial at their defaults (null, null, 0).
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            string[] parts = address.Split(',');
            // Anything but exactly one comma sets nothing; a non-numeric serial makes Convert
            // throw into the constructor's catch.
            if (parts.Length == 2)
            {
                ip = parts[0];
                serial = Convert.ToInt32(parts[1]);
                string[] hostParts = ip.Split(':');
                // Without a colon the whole host stays in ip and port stays null, which later
                // fails Convert.ToInt32 when sending.
                if (hostParts.Length == 2)
                {
                    ip = hostParts[0];
                    port = hostParts[1];
                }
            }
        }

        /// <summary>
        /// 解析串口地址，格式：COMn,serial
        /// </summary>
        private void ConvertNormalAddress(string address)
        {
            // An empty address falls back to COM1, serial 1.
            if (string.IsNullOrEmpty(address))
            {
                com = 1;
                serial = 1;
                return;
            }
            string[] parts = address.Split(',');
            if (parts.Length == 2)
            {
                if (!string.IsNullOrEmpty(parts[0]))
                {
                    parts[0] = parts[0].ToUpper();
                    // "com3" becomes "COM3", then "3", then 3.
                    com = Convert.ToInt32(parts[0].Replace("COM", ""));
                }
                serial = Convert.ToInt32(parts[1]);
            }
        }

        private void ConvertVS2010Address(string address)
        {
            Vs2010Params vs2010Param = new Vs2010Params(address);
            ip = vs2010Param.Host;
            port = Convert.ToString(vs2010Param.HostPort);
            // The raw string is kept because LedControl rebuilds Vs2010Params from param at every
            // send.
            param = address;
        }
    }
}
