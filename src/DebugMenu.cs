using System.Collections.Generic;

/// <summary>
/// The debug menu's switches by path ("Puzzle/EnableSomething"): each keeps its value, and a change goes to the
/// callback that the switch was added with.
/// </summary>
public class DebugMenu
{
	static readonly Dictionary<string, bool> ms_Bools = new Dictionary<string, bool>();
	static readonly Dictionary<string, DebugMenuDelegate<bool>> ms_BoolCallbacks = new Dictionary<string, DebugMenuDelegate<bool>>();

	/// <summary>
	/// The first add sets the switch to its default; a later one keeps its value and takes the new callback.
	/// bCallNow hands the value to the callback at once. oUserData and bShow are for the menu screen's listing,
	/// which this game's screen does not have.
	/// </summary>
	public static void AddBool(string sPath, bool bDefault, DebugMenuDelegate<bool> callback, bool bCallNow, object oUserData, bool bShow)
	{
		if (!ms_Bools.ContainsKey(sPath))
			ms_Bools[sPath] = bDefault;
		ms_BoolCallbacks[sPath] = callback;
		if (bCallNow && callback != null)
			callback(ms_Bools[sPath]);
	}

	/// <summary>
	/// The switch changed from the menu.
	/// </summary>
	public static void SetBool(string sPath, bool bValue)
	{
		ms_Bools[sPath] = bValue;
		DebugMenuDelegate<bool> callback;
		if (ms_BoolCallbacks.TryGetValue(sPath, out callback) && callback != null)
			callback(bValue);
	}
}
