/*
 * Asset, loaded from Resources, that maps a context and a gift type to a display prefab name.
 * GetDisplayPrefab looks up that entry and loads the prefab from the same folder.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftDisplayRes : ScriptableObject
{

	[System.Serializable]
	public class GiftInfo
	{
		public zSybeZoUser.GiftTypes m_GiftType;
		public string m_DisplayPrefabName;
	}

	public List<ContextGroup> m_GroupList;


	static public GiftDisplayRes LoadResource()
	{
		return Resources.Load("GiftDisplay/GiftDisplayRes") as GiftDisplayRes;
	}


	public GiftInfo GetGiftInfo( Context eContext, zSybeZoUser.GiftTypes eGiftType)
	{
		// Groups and entries are scanned in list order, so the first match wins and later
		// duplicates are never reached. Null means nothing matched.
		foreach(ContextGroup oGroup in m_GroupList)
		{
			if( oGroup.m_Context != eContext )
				continue;

			foreach( GiftInfo oGiftInfo in oGroup.m_InfoList )
			{
				if( oGiftInfo.m_GiftType == eGiftType )
					return oGiftInfo;

			}
		}

		return null;
	}

	public GameObject GetDisplayPrefab( Context eContext, zSybeZoUser.GiftTypes eGiftType)
	{
		GiftInfo oInfo = GetGiftInfo( eContext, eGiftType );
		if( oInfo != null)
		{
			// The as cast yields null if the asset is missing or is not a GameObject.
			return Resources.Load("GiftDisplay/" + oInfo.m_DisplayPrefabName ) as GameObject;
		}

		return null;
	}


	static public void ClearCache()
	{
		
	}

	
	public enum Context
	{
		NormalConfirm = 0,
		HiddenReveal = 1,
	}

	[System.Serializable]
	public class ContextGroup
	{
		public Context m_Context;
		public List<GiftInfo> m_InfoList;
	}
}
