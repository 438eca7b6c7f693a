using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens popups by name from their prefabs under Resources/UI, keeps them on UIGlobal's popup stack, hands each
/// popup's button commands to the instance that fills them, and backs out of the top popup on the back button.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public delegate void PopupFinishedCallback(bool success);
	public delegate void PopupInstanceCreatedEvent(GameObject instance);
	public delegate void PopupInstanceDestroyedEvent(GameObject instance, bool fromBackout);
	// True when the popup is done and should be popped.
	public delegate bool UIMessageEventDelegate(UIMessageEvent e);

	/// <summary>
	/// While set, the back button is taken by the popups: it backs out of the top one.
	/// </summary>
	public bool m_ConsumeBackButton;

	class ActivePopup
	{
		public string m_Name;
		public GameObject m_Instance;
		public bool m_HidePrevious;
		public PopupInstanceDestroyedEvent m_OnDestroy;
		public IPopupInstance[] m_Handlers;
		public Dictionary<string, UIMessageEventDelegate> m_MessageEvents = new Dictionary<string, UIMessageEventDelegate>();
	}

	readonly List<ActivePopup> m_Popups = new List<ActivePopup>();

	void OnEnable()
	{
		ZEventSystem.AddListener<UIMessageEvent>(OnUIMessageEvent);
	}

	void OnDisable()
	{
		ZEventSystem.RemoveListener<UIMessageEvent>(OnUIMessageEvent);
	}

	public bool IsActivePopup(string name)
	{
		return Find(name) != null;
	}

	/// <summary>
	/// Builds the popup under the primary panel; with bHidePrevious the popup below is hidden while it is open.
	/// </summary>
	public void PushPopup(string name, bool bHidePrevious, PopupInstanceCreatedEvent onCreate, PopupInstanceDestroyedEvent onDestroy)
	{
		UIGlobal ui = UIGlobal.instance;
		GameObject instance = Prefabber.Build(Prefabber.LoadGameObject("UI/" + name), ui.m_PrimaryUIPanel.transform);
		if (instance == null)
		{
			Debug.LogError("PopupManager: no popup named " + name);
			return;
		}
		ui.pushPopup(instance, bHidePrevious);

		ActivePopup popup = new ActivePopup { m_Name = name, m_Instance = instance, m_HidePrevious = bHidePrevious, m_OnDestroy = onDestroy };
		popup.m_Handlers = instance.GetComponents<IPopupInstance>();
		foreach (IPopupInstance handler in popup.m_Handlers)
			handler.PopulateUIMessageEvents(popup.m_MessageEvents);
		m_Popups.Add(popup);

		if (onCreate != null)
			onCreate(instance);
	}

	public void PopPopup(string name)
	{
		Close(Find(name), false);
	}

	void Close(ActivePopup popup, bool bFromBackout)
	{
		if (popup == null)
			return;
		m_Popups.Remove(popup);
		if (UIGlobal.instance != null && UIGlobal.instance.topPopup() == popup.m_Instance)
			UIGlobal.instance.popPopup(popup.m_HidePrevious);
		Destroy(popup.m_Instance);
		if (popup.m_OnDestroy != null)
			popup.m_OnDestroy(popup.m_Instance, bFromBackout);
	}

	/// <summary>
	/// Popups destroyed from outside are dropped, each with its destroy callback (not as a backout).
	/// </summary>
	void DropDestroyed()
	{
		foreach (ActivePopup popup in m_Popups.FindAll(p => p.m_Instance == null))
		{
			m_Popups.Remove(popup);
			if (popup.m_OnDestroy != null)
				popup.m_OnDestroy(popup.m_Instance, false);
		}
	}

	ActivePopup Find(string name)
	{
		DropDestroyed();
		return m_Popups.Find(p => p.m_Name == name);
	}

	ActivePopup Top()
	{
		DropDestroyed();
		return m_Popups.Count > 0 ? m_Popups[m_Popups.Count - 1] : null;
	}

	/// <summary>
	/// A button's command goes to the top popup when that popup takes input and has an entry for it.
	/// </summary>
	void OnUIMessageEvent(UIMessageEvent e)
	{
		ActivePopup top = Top();
		UIMessageEventDelegate fnMessage;
		if (top == null || e.buttonZ == null || !top.m_MessageEvents.TryGetValue(e.buttonZ.m_ClickCommand ?? "", out fnMessage))
			return;
		foreach (IPopupInstance handler in top.m_Handlers)
			if (!handler.UserInputEnabled())
				return;
		if (fnMessage(e))
			Close(top, false);
	}

	void Update()
	{
		DropDestroyed();
		if (m_ConsumeBackButton && Input.GetKeyDown(KeyCode.Escape) && UIGlobal.instance.backButtonEnabled)
			Close(Top(), true);
	}
}
