/// <summary>
/// Declares a callback delegate type that takes no arguments and returns nothing.
/// </summary>
public delegate void CloseCallback();
