/// <summary>
/// Delegate taking a string name and a UnityEngine.Object, returning nothing.
/// </summary>
public delegate void EndAsyncEvent(string name, UnityEngine.Object obj);
