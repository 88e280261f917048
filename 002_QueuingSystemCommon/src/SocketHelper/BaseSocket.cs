/*
 * Holds a validated endpoint and a blocking receive loop for socket wrappers, and turns socket
 * conditions into events. A derived class supplies the socket and passes each client to
 * ReceiveMsg, which blocks its thread until the connection ends. Each receive raises
 * ReceiveMessage with the shared buffer, and then ReceiveFinsh when the buffer was not filled. A
 * zero-length read, a leading zero triple or a SocketException ends the loop through the
 * disconnect handlers in cz. A disposed socket that still reports Connected ends it without them.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace QueuingSystem.Common.SocketHelper
{
    public abstract class BaseSocket
    {
        /// <summary>
        /// Backing delegate for the Disconnect event; as a plain field it can be invoked from
        /// derived classes, which a field-like event would not allow.
        /// </summary>
        protected DG_ConnectHandle cz;
        /// <summary>
        /// 断开连接事件
        /// </summary>
        public event DG_ConnectHandle Disconnect
        {
            add { cz += value; }
            remove { cz -= value; }
        }
        protected Socket socket;
        public event DG_ConnectHandle ReceiveFinsh;
        /// <summary>
        /// 异步接受消息
        /// </summary>
        public event DG_ReceiveMessage ReceiveMessage;
        public event DG_Broadcasting Sending;
        public event DG_Started Sended;
        public Socket Socket
        {
            get { return socket; }
        }

        public virtual IPAddress IP { get; protected set; }
        public virtual int Port { get; protected set; }
        /// <summary>
        /// 消息buffer 默认1M
        /// </summary>
        private int messageBuffer = (int)Math.Pow(2, 20);
        public int MessageBuffer { get { return messageBuffer; } set { messageBuffer = value; } }

        /// <summary>
        /// Host names are not resolved, so "localhost" fails here; only a numeric IPv4 or IPv6
        /// address is accepted.
        /// </summary>
        public BaseSocket(string ServerIP, int ServerPort)
        {
            IPAddress address;
            if (IPAddress.TryParse(ServerIP, out address))
            {
                this.IP = address;
                this.Port = ServerPort;
            }
            else
                throw new Exception("IP格式不正确");
        }
        /// <summary>
        /// 异步接收消息
        /// </summary>
        protected virtual void ReceiveMsg(object objClient)
        {
            var client = (Socket)objClient;
            int length = 0;
            // Allocated once per loop and reused for every receive on this client.
            byte[] data = new byte[MessageBuffer];
            while (true)
            {
                try
                {
                    #region 接收数据
                    try
                    {
                        length = client.Receive(data, MessageBuffer, SocketFlags.None);
                    }
                    catch (ObjectDisposedException)
                    {
                        // A disposed socket that still reports Connected ends the loop silently,
                        // without the disconnect event.
                        if (!client.Connected)
                        {
                            OnDisconnect(this, client);
                        }
                        return;
                    }
                    // Zero bytes means the peer closed the connection, even while Connected still
                    // reports the last receive's success.
                    if (length == 0)
                    {
                        OnDisconnect(this, client);
                        return;
                    }
                    #endregion
                    #region 验证是否为空数据  服务器会发送空数据造成不停接受问题

                    // If bytes 0, 1 and 2 are all zero the connection is treated as closed; a
                    // message starting 00 00 41 breaks out at i = 2 and is delivered.
                    for (int i = 0; i < 3; i++)
                    {
                        if (data[i] != 0)
                            break;
                        else if (i == 2)
                        {
                            OnDisconnect(this, client);
                            return;
                        }
                    }
                    #endregion
                    #region 触发事件
                    if (this.ReceiveMessage != null)
                    {
                        // Handlers get the whole buffer, but only its first length bytes belong to
                        // this receive, and the array is cleared and reused after they return, so
                        // anything kept must be copied.
                        ReceiveMessage(this, data, length, client);
                    }
                    // With the default buffer, a 500-byte receive raises ReceiveFinsh, while one
                    // that fills all 1048576 bytes does not.
                    if (data.Length != length)
                    {
                        if (this.ReceiveFinsh != null)
                        {
                            ReceiveFinsh(this, client);
                        }
                    }
                    // Clears what this receive wrote, so a shorter next message is not read with
                    // stale bytes.
                    Array.Clear(data, 0, length);
                    #endregion
                }
                catch (SocketException)
                {
                    // A reset, an abort or any other receive error ends the connection: retrying
                    // the receive would only fail again.
                    if (this.cz != null)
                    {
                        cz(this, client);
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// These act on the protected socket field, which this class never assigns, so a derived
        /// class must set it first.
        /// </summary>
        public virtual void Shutdown(SocketShutdown ShutdownType = SocketShutdown.Both)
        {
            Socket.Shutdown(ShutdownType);
        }
        public virtual void EndDisConnect(IAsyncResult asyncResult)
        {
            Socket.EndDisconnect(asyncResult);
        }
        /// <summary>
        /// Only raises the disconnect handlers with this instance's socket; it does not close or
        /// release the socket.
        /// </summary>
        public void Dispose()
        {
            if (this.cz != null)
            {
                cz(this, socket);
            }
        }
        /// <summary>
        /// 触发断开连接事件
        /// </summary>
        /// <param name="c"></param>
        public void OnDisconnect(object sender, Socket c)
        {
            if (this.cz != null)
            {
                cz(sender, c);
            }
        }
        /// <summary>
        /// Returns true when no handler is attached; with several handlers, the last one's result
        /// is returned.
        /// </summary>
        public bool OnSending(object sender, byte[] bs)
        {
            if (this.Sending != null)
            {
                return Sending(sender, bs);
            }
            return true;
        }
        protected void OnSended(object sender)
        {
            if (Sended != null)
            {
                Sended(sender);
            }
        }
    }
}
