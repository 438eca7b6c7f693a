/// <summary>
/// Called with an entry's new value when it is changed in the debug menu.
/// </summary>
public delegate void DebugMenuDelegate<T>(T value);
