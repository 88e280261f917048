/*
 * Runs a TCP listener that accepts clients on a background thread. Each accepted socket gets its
 * own thread running the inherited ReceiveMsg loop and is kept in Clients, keyed by its remote
 * endpoint text. Start, Stop and Broadcast each raise a cancellable event first and a completion
 * event last. Messages go to every client through Broadcast, or to a single key through
 * SendMessageTo. A base Disconnect raised through OnDisconnect becomes this class's Disconnect
 * event, followed by removal and closing of that client under the lock shared with the accept
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.SocketHelper
{
    /// <summary>
    /// 服务器端Socket
    /// </summary>
    /// <param name="ServerIP">服务器端IP</param>
    /// <param name="ServerPort">服务器端端口</param>
    public sealed class SocketServer : BaseSocket
    {
        #region 字段
        /// <summary>
        /// 连接对象事件
        /// </summary>
        public event DG_ConnectHandle ConnectHandle;
        /// <summary>
        /// 启动方法事件
        /// </summary>
        public event DG_Starting Starting;
        /// <summary>
        /// 启动方法结束事件
        /// </summary>
        public event DG_Started Started;
        /// <summary>
        /// 关闭方法事件
        /// </summary>
        public event DG_Starting Stoping;
        /// <summary>
        /// 结束关闭方法事件
        /// </summary>
        public event DG_Starting Stoped;
        /// <summary>
        /// 广播方法事件
        /// </summary>
        public event DG_Broadcasting Broadcasting;
        /// <summary>
        /// 结束广播方法事件
        /// </summary>
        public event DG_Starting Broadcasted;
        /// <summary>
        /// 广播丢失方法事件
        /// </summary>
        public event DG_BroadcastLose BroadcastLose;
        /// <summary>
        /// 断开连接方法事件
        /// </summary>
        public new event DG_ConnectHandle Disconnect;
        /// <summary>
        /// Socket连接池
        /// </summary>
        public Dictionary<string, Socket> Clients { get; set; }
        /// <summary>
        /// 最大连接数
        /// </summary>
        public int MaxListen
        {
            // Read by Start as the Listen backlog (default 10). This is the queue of pending
            // connections, not a limit on how many entries Clients can hold.
            get { return maxListen; }
            set { maxListen = value; }
        }
        /// <summary>
        /// 最大连接数
        /// </summary>
        private int maxListen = 10;
        #endregion
        #region 构造函数

        public SocketServer(string ServerIP, int ServerPort) : base(ServerIP, ServerPort)
        {
            this.Clients = new Dictionary<string, Socket>();
            // A dropped client raises the base Disconnect event (OnDisconnect); this handler passes it
            // on to this server's Disconnect subscribers and removes the client.
            base.Disconnect += new DG_ConnectHandle((object sender, Socket obj) =>
            {
                if (Disconnect != null)
                {
                    // Subscribers see the socket before it is removed from Clients and closed.
                    Disconnect(sender, obj);
                }
                lock (lockobj)
                {
                    try
                    {
                        // The key is rebuilt from RemoteEndPoint. On a socket that is already
                        // disposed this throws ObjectDisposedException, which is caught below, and
                        // then nothing is removed.
                        if (Clients.ContainsKey(obj.RemoteEndPoint.ToString()))
                        {
                            Clients.Remove(obj.RemoteEndPoint.ToString());
                            obj.Disconnect(false);
                            obj.Close();
                        }
                    }
                    catch (ObjectDisposedException e)
                    {
                        obj = null;
                    }
                    finally
                    {
                        GC.Collect();
                    }
                }
            });
        }
        #endregion

        #region 方法

        #region 继承方法
        /// <summary>
        /// 启动服务
        /// </summary>
        public void Start()
        {
            if (Starting != null)
            {
                if (!Starting(this))
                {
                    return;
                }
            }
            // A new listening socket is created on every Start and bound to IP and Port.
            this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            this.socket.NoDelay = true;
            Socket.Bind(new IPEndPoint(this.IP, this.Port));
            Socket.Listen(MaxListen);
            // The accept loop runs on its own background thread, so Start returns as soon as
            // listening begins.
            this.connectionThread = new Thread(ListenClientConnect);
            this.connectionThread.IsBackground = true;
            this.connectionThread.Start();
            if (Started != null)
            {
                Started(this);
            }
        }
        /// <summary>
        /// 关闭服务
        /// </summary>
        public void Stop()
        {
            if (this.Stoping != null)
            {
                if (!this.Stoping(this))
                {
                    return;
                }
            }

            // Under lockobj, so the accept thread cannot add entries while they are enumerated.
            lock (lockobj)
            {
                foreach (var item in Clients.Values)
                {
                    // Shutdown ends each client's session in both directions. The sockets
                    // themselves stay in Clients.
                    item.Shutdown(SocketShutdown.Both);
                }
            }

            // Closing the listener makes a blocked Accept throw, which ends ListenClientConnect.
            Socket.Close();

            connectionThread.Abort();
            if (this.msgThread != null)
            {
                // msgThread holds only the receive thread of the most recently accepted client, so
                // threads of earlier clients are not aborted here.
                this.msgThread.Abort();
            }
            if (this.Stoped != null)
            {
                this.Stoped(this);
            }
        }
        #endregion
        #region 自定义方法
        /// <summary>
        /// 广播消息
        /// </summary>
        /// <param name="Message">消息字节</param>
        public void Broadcast(byte[] Message)
        {
            if (this.Broadcasting != null)
            {
                if (!this.Broadcasting(this, Message))
                {
                    return;
                }
            }
            List<Socket> socketRemover = new List<Socket>();
            // The Disconnect handler removes entries from Clients, so the loop runs over a copy.
            foreach (Socket innerClient in new List<Socket>(Clients.Values))
            {
                // A client found disconnected is reported through OnDisconnect before the send
                // attempt. It is also added to socketRemover and reported again after
                // BroadcastLose.
                if (!innerClient.Connected)
                {
                    OnDisconnect(this, innerClient);
                }
                // A false from OnSending stops the whole broadcast at this client. The remaining
                // clients get nothing, and neither BroadcastLose nor Broadcasted is raised.
                if (!OnSending(this, Message))
                {
                    return;
                }
                if (innerClient.Connected)
                {
                    innerClient.Send(Message);
                }
                else
                {
                    // Disconnected clients are collected here and are then disconnected below.
                    socketRemover.Add(innerClient);
                }
                // OnSended is raised once per client, whether or not the message was sent to it.
                OnSended(this);
            }
            if (socketRemover.Count > 0)
            {
                if (BroadcastLose != null)
                {
                    // Subscribers receive the clients that missed this message before those
                    // clients are disconnected.
                    BroadcastLose(this, socketRemover);
                }
                socketRemover.ForEach(x =>
                {
                    OnDisconnect(this, x);
                });
            }
            if (Broadcasted != null)
            {
                Broadcasted(this);
            }
        }


        /// <summary>
        /// 发送消息给特定对象
        /// </summary>
        /// <param name="Message">消息字节</param>
        /// <param name="ClientKey">IPEndPoint</param>
        public void SendMessageTo(byte[] Message, string ClientKey)
        {
            if (OnSending(this, Message))
            {
                if (Clients.ContainsKey(ClientKey) && Clients[ClientKey].Connected)
                {
                    Clients[ClientKey].Send(Message);
                }
                else
                {
                    lock (lockobj)
                    {
                        System.IO.File.AppendAllText("noFind.log", ClientKey + "\t" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + "\r\n");
                    }
                }
                // OnSended is raised whether or not the message was delivered.
                OnSended(this);
            }
        }
        #endregion

        #endregion

        #region 线程方法
        /// <summary>
        /// 客户端连接Socket
        /// </summary>
        private void ListenClientConnect()
        {
            while (true)
            {
                Socket clientSocket;
                try
                {
                    // Accept blocks until a client connects. The exceptions it throws once Stop
                    // closes the listener end the loop.
                    clientSocket = Socket.Accept();
                }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                clientSocket.NoDelay = true;
                msgThread = new Thread(ReceiveMsg);
                msgThread.IsBackground = true;
                // Receiving starts before the client is registered, so the receive loop can
                // already be running before Clients has the entry.
                msgThread.Start(clientSocket);
                lock (lockobj)
                {
                    var key = clientSocket.RemoteEndPoint.ToString();
                    // A new connection from the same address and port replaces the older socket
                    // under that key. The old socket is not closed here.
                    if (Clients.ContainsKey(key))
                    {
                        Clients.Remove(key);
                    }
                    Clients.Add(clientSocket.RemoteEndPoint.ToString(), clientSocket);
                }
                if (ConnectHandle != null)
                {
                    // ConnectHandle is raised only after the client is in Clients.
                    ConnectHandle(this, clientSocket);
                }
            }




        }
        /// <summary>
        /// Static, so one lock is shared by every SocketServer instance. It also serialises the
        /// writes to noFind.log.
        /// </summary>
        private static object lockobj = new object();
        private Thread connectionThread;
        private Thread msgThread;
        #endregion
    }
}
