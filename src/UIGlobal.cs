using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI root: the primary panel that dialogs live under, the modal dialogs, the popup stack and the back button.
/// </summary>
public class UIGlobal : MonoBehaviour
{
	public GameObject m_PrimaryUIPanel;

	static UIGlobal ms_Instance;
	PopupManager m_PopupManager;

	readonly List<GameObject> m_Modals = new List<GameObject>();
	readonly List<GameObject> m_Popups = new List<GameObject>();
	float m_BackButtonDisabledUntil;

	public static UIGlobal instance
	{
		get { return ms_Instance; }
	}

	/// <summary>
	/// The popups opened by name, kept on this root.
	/// </summary>
	public static PopupManager PopupManager
	{
		get { return ms_Instance != null ? ms_Instance.m_PopupManager : null; }
	}

	void Awake()
	{
		ms_Instance = this;
		m_PopupManager = gameObject.AddComponent<PopupManager>();
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}

	public static void setActiveSafe(GameObject obj, bool active)
	{
		if (obj != null)
			obj.SetActive(active);
	}

	public static void setLabelTextSafe(UILabel label, string text)
	{
		if (label != null)
			label.text = text;
	}

	/// <summary>
	/// Builds the prefab as a modal dialog under the primary panel.
	/// </summary>
	public GameObject showModalDialog(GameObject prefab)
	{
		if (prefab == null)
			return null;
		GameObject dialog = Instantiate(prefab, m_PrimaryUIPanel != null ? m_PrimaryUIPanel.transform : transform);
		m_Modals.Add(dialog);
		return dialog;
	}

	public void removeModalDialog(GameObject dialog)
	{
		if (dialog == null)
			return;
		m_Modals.Remove(dialog);
		Destroy(dialog);
	}

	/// <summary>
	/// Puts the popup on top of the stack; with hidePrevious the popup below is hidden until it is on top again.
	/// </summary>
	public void pushPopup(GameObject popup, bool hidePrevious)
	{
		GameObject previous = topPopup();
		if (hidePrevious)
			setActiveSafe(previous, false);
		m_Popups.Add(popup);
	}

	/// <summary>
	/// Takes the top popup off the stack; with showPrevious the popup below is shown again.
	/// </summary>
	public void popPopup(bool showPrevious)
	{
		m_Popups.RemoveAll(p => p == null);
		if (m_Popups.Count > 0)
			m_Popups.RemoveAt(m_Popups.Count - 1);
		if (showPrevious)
			setActiveSafe(topPopup(), true);
	}

	/// <summary>
	/// The popup on top of the stack, or null when none is open.
	/// </summary>
	public GameObject topPopup()
	{
		m_Popups.RemoveAll(p => p == null);
		return m_Popups.Count > 0 ? m_Popups[m_Popups.Count - 1] : null;
	}

	public void destroyModalsAndPopups()
	{
		foreach (GameObject dialog in m_Modals)
			if (dialog != null)
				Destroy(dialog);
		foreach (GameObject popup in m_Popups)
			if (popup != null)
				Destroy(popup);
		m_Modals.Clear();
		m_Popups.Clear();
	}

	/// <summary>
	/// Ignores the back button for the given seconds of real time, so a fresh popup isn't closed by a late press.
	/// </summary>
	public void disableBackbutton(float seconds)
	{
		m_BackButtonDisabledUntil = Time.realtimeSinceStartup + seconds;
	}

	public bool backButtonEnabled
	{
		get { return Time.realtimeSinceStartup >= m_BackButtonDisabledUntil; }
	}
}
