/*
 * Connects a TCP client to a server endpoint, starts a background thread that runs the inherited
 * ReceiveMsg loop on the connected socket, and sends byte messages through it. Connect first lets
 * a Connecting subscriber cancel the attempt. After connecting, it records the actual remote and
 * local endpoints and then raises Connected. SendMessage is gated by the inherited OnSending
 * check. The handler wired in the constructor closes the socket whenever the base raises
 * Disconnect.
 */
using QueuingSystem.Common.Utils;
using System;
using System.Net;
using System.Net.Sockets;

namespace QueuingSystem.Common.SocketHelper
{
    /// <summary>
    /// 客户端Socket
    /// </summary>
    public sealed class SocketClient : BaseSocket
    {
        /// <summary>
        /// 连接方法事件
        /// </summary>
        public event DG_Starting Connecting;
        /// <summary>
        /// 连接结束事件
        /// </summary>
        public event DG_Started Connected;
        /// <summary>
        /// Filled by Connect from the socket's local endpoint, so the port is the one the operating
        /// system chose for this connection.
        /// </summary>
        public IPAddress LocalIP { get; set; }
        public int LocalPort { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public override IPAddress IP { get; protected set; }
        /// <summary>
        /// Port
        /// </summary>
        public override int Port { get; protected set; }
        public SocketClient(string ServerIP, int ServerPort) : base(ServerIP, ServerPort)
        {
            // Every base Disconnect raise for this client goes through SocketClient_Disconnect,
            // which closes the socket.
            this.Disconnect += new DG_ConnectHandle(SocketClient_Disconnect);
        }
        private void SocketClient_Disconnect(object sender, Socket client)
        {
            try
            {
                // While still connected, three zero bytes are sent before disconnecting and
                // closing. Any exception in this handler is swallowed, so a socket that is already
                // closed causes no error for the caller.
                if (client.Connected)
                {
                    client.Send(new byte[3]);
                }
                client.Disconnect(false);
                client.Close();
                client = null;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 连接服务器端Socket
        /// </summary>
        public void Connect()
        {
            if (this.Connecting != null)
            {
                // A Connecting subscriber that returns false cancels the connect before any socket
                // is created, and Connected is not raised.
                if (!this.Connecting(this))
                {
                    return;
                }
            }
            try
            {
                this.socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                this.socket.NoDelay = true;
                Socket.Connect(this.IP, this.Port);
            }
            catch (Exception ex)
            {
                // Only a failure whose message equals this exact localized text gets one retry on
                // a fresh socket. Any other exception propagates to the caller.
                if (ex.Message == "断开套接字连接后，只能通过异步方式再次重新连接，而且只能连接到不同的 EndPoint。  在操作完成前，在将不会退出的线程上必须调用 BeginConnect。")
                {
                    Socket.Disconnect(false);
                    socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);                  
                    Socket.Connect(this.IP, this.Port);
                }
                else
                {
                    throw ex;
                }
            }
            // Background thread, so a pending receive loop does not keep the process alive.
            System.Threading.Thread thread = new System.Threading.Thread(ReceiveMsg);
            thread.IsBackground = true;
            thread.Start(this.Socket);

            string remoteEndPoint = Socket.RemoteEndPoint.ToString().Split(':')[0];
            this.IP = IPAddress.Parse(remoteEndPoint);
            this.Port = int.Parse(Socket.RemoteEndPoint.ToString().Split(':')[1]);

            string localEndPoint = Socket.LocalEndPoint.ToString().Split(':')[0];
            this.LocalIP = IPAddress.Parse(localEndPoint);
            this.LocalPort = int.Parse(Socket.LocalEndPoint.ToString().Split(':')[1]);

            if (Connected != null)
            {
                Connected(this);
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="Message">消息字节</param>
        public void SendMessage(byte[] Message)
        {
            // OnSending acts as a veto: when it returns false, nothing is sent and OnSended is not
            // raised.
            if (OnSending(this, Message))
            {
                this.Socket.Send(Message);
                this.OnSended(this);
            }
        }
    }
}
