/*
 * Hides a set of objects while the coin store is shown and restores them when it is hidden,
 * reacting to ShowCoinStoreEvent and HideCoinStoreEvent. The GameObjects stay active; only their
 * MeshRenderer, UIWidget and SkinnedMeshRenderer components, including those on children, are
 * switched off and back on. m_DisabledObjects carries state from the hide pass to the restore
 * pass, so enable(false) must run before enable(true) for a restore to do anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDisableForBankHack : MonoBehaviour
{
  ZEventBank m_EventBank = null;

  public List<GameObject> m_ObjectsToHide = new List<GameObject>();
  /// <summary>
  /// Objects that were non-null and active at hide time; objects inactive then are left untouched
  /// on restore.
  /// </summary>
  private List<GameObject> m_DisabledObjects = new List<GameObject>();

  private void OnEnable()
  {
    // Rebuilt on each enable; OnDisable removes these listeners, so store events are not handled
    // while this component is disabled.
    m_EventBank = new ZEventBank(
       ZEventBank.Listener<ShowCoinStoreEvent>( OnShowCoinStoreEvent ),
       ZEventBank.Listener<HideCoinStoreEvent>( OnHideCoinStoreEvent )
    );
  }

  private void OnDisable()
  {
    m_EventBank.RemoveAll();
  }

  void OnShowCoinStoreEvent( ShowCoinStoreEvent e )
  {
    enable( false );
  }

  void OnHideCoinStoreEvent( HideCoinStoreEvent e )
  {
    enable( true );
  }

  public void enable( bool bEnable )
  {
    if( !bEnable ) // hide the stuff while the bank is shown.
    {
      // Clearing first stops a second hide call from recording the same objects twice.
      m_DisabledObjects.Clear();

      foreach( GameObject obj in m_ObjectsToHide )
      {
        // The GameObject is never deactivated, so a second hide still finds it active and records
        // it again.
        if( obj != null && NGUITools.GetActive( obj ) )
        {
          m_DisabledObjects.Add(obj);

          MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();

          foreach( MeshRenderer renderer in meshRenderers )
          {
            renderer.enabled = bEnable;
          }

          UIWidget[] widgets = obj.GetComponentsInChildren<UIWidget>();

          foreach( UIWidget widget in widgets )
          {
            widget.enabled = bEnable;
          }

          SkinnedMeshRenderer[] skinRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

          foreach( SkinnedMeshRenderer renderer in skinRenderers )
          {
            renderer.enabled = bEnable;
          }
        }
      }
    }
    else //// otherwise we need to re-enable the stuff!
    {
      foreach( GameObject obj in m_DisabledObjects )
      {
        MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();

        foreach( MeshRenderer renderer in meshRenderers )
        {
          renderer.enabled = bEnable;
        }

        UIWidget[] widgets = obj.GetComponentsInChildren<UIWidget>();

        foreach( UIWidget widget in widgets )
        {
          widget.enabled = bEnable;
        }

        SkinnedMeshRenderer[] skinRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach( SkinnedMeshRenderer renderer in skinRenderers )
        {
          renderer.enabled = bEnable;
        }
      }

      // Emptied so that a later restore without a new hide does nothing.
      m_DisabledObjects.Clear();
    }

  }
}
