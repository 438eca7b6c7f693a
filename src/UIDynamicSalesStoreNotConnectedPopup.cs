/*
 * Once Setup stores the callback, a coroutine polls the IAP manager every five seconds and invokes
 * that callback when purchasing becomes ready.
 */
using UnityEngine;
using System.Collections;

public class UIDynamicSalesStoreNotConnectedPopup : MonoBehaviour
{
	public delegate void OnConnectedToStoreDelegate();

	public GameObject m_BillingNotSupportedLabel;
	public GameObject m_ConnectingToStoreLabel;
	public GameObject m_LoadingIcon;
	public UIButtonZ m_ButtonZ;

	private OnConnectedToStoreDelegate m_OnConnectedToStoreCallback;

	public void Setup(OnConnectedToStoreDelegate oCallback)
	{
		m_OnConnectedToStoreCallback = oCallback;
		StartCoroutine(UpdateStateCR());
	}

	private IEnumerator UpdateStateCR()
	{
		// The check runs before any wait, so if the store is already ready, the callback fires
		// during the Setup call itself.
		while(IAPManager.instance.isReadyToPurchase() == false)
		{
			yield return new WaitForSeconds(5);
		}

		m_OnConnectedToStoreCallback();
	}
}
