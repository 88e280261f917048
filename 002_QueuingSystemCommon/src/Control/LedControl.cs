/*
 * Sends one message to a list of LED devices. The string overload tries to read the text as a JSON
 * LedMessage; if that fails, the raw text becomes the status line. Each client is then routed by
 * its driver string. Serial drivers get com, serial and StatusText. VS2010 rebuilds its layout
 * from the stored param string. SOCKET opens a fresh connection per client and writes the whole
 * message as one newline-terminated UTF-8 JSON line. A socket failure is logged and rethrown, so
 * the clients after it in the list are not sent to.
 */
using QueuingSystem.Common.Driver;
using System;
using System.Collections.Generic;
using QueuingSystem.Common.Utils;
using System.Net.Sockets;
using System.Text;
using QueuingSystem.Common.SocketHelper;
using System.Drawing;
namespace QueuingSystem.Common.Control
{
    public class LedControl
    {
        private static readonly object locker = new object();
        public LedControl()
        {

        }

        public void Send(List<LedClient> clients, LedMessage message)
        {
            // The message is serialized here and parsed back in the other overload, so both entry
            // points share one path.
            Send(clients, JsonUtils.JsonSerializer(message));
        }

        public void Send(List<LedClient> clients, string text)
        {
            // Created up front so the catch has an object to put the raw text into when the text
            // is not valid JSON.
            LedMessage ledMsg = new LedMessage(string.Empty, string.Empty, string.Empty);
            try
            {
                ledMsg = JsonUtils.JsonDeserialize<LedMessage>(text);
            }
            catch(Exception ex)
            {
                LogHelper.Error(ex);
                ledMsg.StatusText = text;
            }
            // The message's own index; when unset, each socket client gets its own serial.
            int index = ledMsg.Index;
            foreach (LedClient client in clients)
            {
                // VS2010 and SOCKET are left out here because they log their own address fields
                // below; a driver matching no case gets only this log line and nothing is sent.
                if (client.driver != "VS2010" && client.driver != "SOCKET")
                {
                    LogHelper.Trace("输出信息至设备。Drvier:{0} COM:{1} SERIAL:{2} TEXT:{3}", client.driver, client.com, client.serial, ledMsg.StatusText);
                }

                switch (client.driver)
                {
                    case "CK16A":
                        CK16A.SendText(client.com, client.serial, ledMsg.StatusText);
                        break;
                    case "CK16B":
                        CK16B.SendText(client.com, client.serial, ledMsg.StatusText);
                        break;
                    case "QSLED":
                        QSLED.SendText(client.com, client.serial, ledMsg.StatusText);
                        break;
                    case "PD101":
                        // PD101 and PDC2 are always sent red text.
                        PD101.SendText(client.com, client.serial, ledMsg.StatusText, LedColor.Red);
                        break;
                    case "PDC2":
                        PDC2.SendText(client.com, client.serial, ledMsg.StatusText, LedColor.Red);
                        break;
                    case "QSLED_S":
                        QSLED_S.SendText(client.com, client.serial, ledMsg.StatusText);
                        break;
                    case "QSLED_ZH":
                        QSLED_ZH.SendText(client.com, client.serial, ledMsg.StatusText);
                        break;
                    case "VS2010":
                        LogHelper.Trace("输出信息至设备。Drvier:{0} PARAM:{1} TEXT:{2}", client.driver, client.param, ledMsg.StatusText);

                        Vs2010Params vs2010Param = new Vs2010Params(client.param);
                        // Rectangle takes (x, y, width, height): Left is x and Top is y.
                        Rectangle displayRectangle = new Rectangle(vs2010Param.Left, vs2010Param.Top, vs2010Param.Width, vs2010Param.Height);
                        VS2010.SendText(vs2010Param.LocalPort, vs2010Param.Host, vs2010Param.HostPort, vs2010Param.ChapterIndex, vs2010Param.RegionIndex, vs2010Param.LeafIndex, ledMsg.StatusText,displayRectangle,vs2010Param.StopMethod);
                        break;

                }
                if (client.driver == "SOCKET")
                {
                    SocketClient sClient = null;
                    try
                    {
                        LogHelper.Trace("输出信息至设备。Drvier:{0} IP:{1}:{2} Serial:{3}  TEXT:{4}", client.driver, client.ip, client.port, client.serial, ledMsg.StatusText);
                        // -1 is the unset value from the constructor; it is replaced by this
                        // client's serial before sending.
                        if (index == -1)
                        {
                            // The local index stays -1, so every later socket client overwrites
                            // Index with its own serial rather than reusing the first one's.
                            ledMsg.Index = client.serial;
                        }
                        string ip = client.ip;
                        int port = Convert.ToInt32(client.port);
                        sClient = new SocketClient(ip, port);
                        sClient.Connect();
                        // The whole LedMessage is sent, not only StatusText, with a trailing
                        // newline after the JSON.
                        byte[] buffer = Encoding.UTF8.GetBytes(JsonUtils.JsonSerializer(ledMsg) + "\n");
                        sClient.SendMessage(buffer);
                        // The connection is shut down both ways and disposed after every message;
                        // nothing is kept open between sends.
                        sClient.Shutdown(SocketShutdown.Both);
                        sClient.Dispose();
                        sClient = null;
                    }
                    catch (Exception ex)
                    {
                        if (sClient != null)
                        {
                            sClient.Dispose();
                        }
                        LogHelper.Error(ex);
                        throw ex;
                    }
                }
            }
            GC.Collect();
        }
    }

}
