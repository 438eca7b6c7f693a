using System;

public partial class Map
{
	/// <summary>
	/// The map's UI prefabs, by their Resources paths.
	/// </summary>
	[Serializable]
	public class MapUI
	{
		public string m_DynamicMessagePopup;
	}

	public MapUI m_UI = new MapUI();
}
