/*
 * Unity property attribute that keeps the sound category name passed in.
 */
using UnityEngine;

public class SoundSelectorAttribute : PropertyAttribute
{
	public string m_sCategoryName;
	public SoundSelectorAttribute(string sCategoryName)
	{
		this.m_sCategoryName = sCategoryName;
	}
}
