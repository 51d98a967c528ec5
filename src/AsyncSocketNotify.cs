/// <summary>
/// Callback signature that passes only the sender, shaped like AsyncSocketCommandHandler.
/// </summary>
public delegate void AsyncSocketNotify(object sender);
