/// <summary>
/// Callback signature that passes only the sender object, no payload.
/// </summary>
public delegate void AsyncSocketCommandHandler(object sender);
