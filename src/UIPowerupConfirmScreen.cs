/*
 * Opens the powerup confirm popup, but never while one is already active. On creation it hands the
 * inventory and buy callback to the instance's UIPowerup and makes the popup consume the back
 * button. On destroy it releases the back button and tells the finished callback true unless the
 * popup was backed out. A "confirmBuyPowerup" message runs the stored buy callback, and the popup
 * is popped by name only when that reports success.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPowerupConfirmScreen : MonoBehaviour, IPopupInstance
{
	private static string POWERUP_CONFIRM_POPUP_NAME = YGPopupManager.PopupTypes.PowerupConfirm.ToString();

	public GameObject m_Bank;
	
	public static void ShowPowerupConfirmPopup(PowerupInventoryEvent.Inventory inv, UIPowerup.BuyPowerupConfirmed fnBuyConfrirmed, PopupManager.PopupFinishedCallback fnFinishedEvent)
	{
		// do not open another instance of the same confirm powerup popup
		if (UIGlobal.PopupManager.IsActivePopup(POWERUP_CONFIRM_POPUP_NAME) == true)
		{
			return;
		}

		PopupManager.PopupInstanceCreatedEvent fnOnCreate = delegate(GameObject pInstance)
		{
			UIGlobal.PopupManager.m_ConsumeBackButton = true;
			
			UIPowerup powerup =	pInstance.GetComponent<UIPowerup>();
			if (powerup != null)
			{
				powerup.setup(inv, fnBuyConfrirmed);
			}
		};
		PopupManager.PopupInstanceDestroyedEvent fnOnDestroy = delegate(GameObject pInstance, bool bFromBackout)
		{
			UIGlobal.PopupManager.m_ConsumeBackButton = false;
			if (fnFinishedEvent != null)
			{
				fnFinishedEvent(!bFromBackout);
			}
		};

		UIGlobal.PopupManager.PushPopup(POWERUP_CONFIRM_POPUP_NAME, false, fnOnCreate, fnOnDestroy);
	}

	void Start()
	{
		Game.eStates state = Game.Get.gameState;
		// The bank is switched on only in the puzzle state; otherwise it stays as the prefab left
		// it.
		if (state == Game.eStates.puzzle)
		{
			UIGlobal.setActiveSafe (m_Bank, true);
		}
	}

	public bool UserInputEnabled()
	{
		return true;
	}
		
	public void PopulateUIMessageEvents(Dictionary<string, PopupManager.UIMessageEventDelegate> messageEvents)
	{
		messageEvents.Add("confirmBuyPowerup", ConfirmBuyPowerup);
	}
	
	#region IPopupMessageObject Delegates
		
	private bool ConfirmBuyPowerup(UIMessageEvent e) 
	{
		UIPowerup powerup = gameObject.GetComponent<UIPowerup>();
		if (powerup != null)
		{
			UIPowerup.BuyPowerupConfirmed fnBuyConfirmed = 	powerup.m_BuyPowerupConfirmed;
			PowerupInventoryEvent.Inventory inv = powerup.inventory;

			// The completion delegate is static and built once, so every later confirm reuses it.
			// It captures nothing but the popup name.
			if (fnBuyConfirmedCallback == null) {
				fnBuyConfirmedCallback =
					delegate(bool bSuccess)
					{	
						if (bSuccess == true)
						{
						UIGlobal.PopupManager.PopPopup(POWERUP_CONFIRM_POPUP_NAME);
						}
					};
			}

			fnBuyConfirmed.Invoke(inv, fnBuyConfirmedCallback);
		}
		return false;
	}

	private static UIPowerup.PowerupConfirmedComplete fnBuyConfirmedCallback = null;
	#endregion

}
