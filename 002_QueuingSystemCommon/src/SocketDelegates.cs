/*
 * Delegate signatures for socket events, declared in the global namespace; DG_Starting and
 * DG_Broadcasting return bool.
 */
using System.Collections.Generic;
using System.Net.Sockets;

public delegate void DG_BroadcastLose(object sender, List<Socket> clients);

public delegate bool DG_Broadcasting(object sender, byte[] msgs);

public delegate void DG_ConnectHandle(object sender, Socket client);

public delegate void DG_ReceiveMessage(object sender, byte[] msgs, int msgLength, Socket client);

public delegate void DG_Started(object sender);

public delegate bool DG_Starting(object sender);
