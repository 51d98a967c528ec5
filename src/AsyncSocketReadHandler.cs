/// <summary>
/// Callback signature that passes the sender, a byte array and an int size.
/// </summary>
public delegate void AsyncSocketReadHandler(object sender, byte[] data, int size);
