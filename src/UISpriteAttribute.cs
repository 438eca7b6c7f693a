/*
 * Unity property attribute that names a UI sprite atlas and whether to show a preview.
 */
using UnityEngine;


public class UISpriteAttribute : PropertyAttribute
{
	public string m_sAtlas;
	public static readonly string ms_sGlobalAtlasPath = "Assets/ZSybeZo/UI/Atlas/GlobalAtlas.prefab";
	public bool m_bPreview;

	public UISpriteAttribute(string sAtlas = null, bool bPreview = true)
	{
		// A null atlas falls back to the global atlas path.
		m_sAtlas = sAtlas ?? UISpriteAttribute.ms_sGlobalAtlasPath;
		m_bPreview = bPreview;
	}
}
