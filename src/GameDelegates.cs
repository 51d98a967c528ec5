/// <summary>
/// Callback signatures: one taking a Unity object, one any value, one nothing.
/// </summary>
public delegate void EndEvent(UnityEngine.Object obj);

public delegate void TDebugEvent(object value);

public delegate void UIAfterClosed();
