/*
 * Unity property attribute that keeps the base resource folder passed in.
 */
using UnityEngine;

public class AssetFolderSelector : PropertyAttribute
{
	public string m_sBaseResourceFolder;
	public AssetFolderSelector(string sBaseResourceFolder)
	{
		this.m_sBaseResourceFolder = sBaseResourceFolder;
	}
}
