/*
 * Callback signature that passes the sender and a System.Net.Sockets SocketError code.
 */
using System.Net.Sockets;

public delegate void AsyncSocketErrorHandler(object sender, SocketError errorCode);
