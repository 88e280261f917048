/*
 * Resolves the host's own name and returns the first IPv4 address that is not loopback. A
 * SocketException is logged, and in that case, or when no such address is found, the loopback
 * address is returned.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace QueuingSystem.Common.Utils
{
    public static class IPHelper
    {
        /// <summary>
        /// 本机的IPv4地址，没有网卡地址时返回127.0.0.1
        /// </summary>
        public static string GetLocalIP()
        {
            try
            {
                IPAddress ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    .FirstOrDefault(o => o.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(o));
                if (ip != null) return ip.ToString();
            }
            catch (SocketException ex)
            {
                LogHelper.Error(ex);
            }
            return IPAddress.Loopback.ToString();
        }
    }
}
