/*
 * Passes AnimatorTriggerEvent broadcasts to this GameObject's Animator. OnEnable subscribes
 * through the event bank if m_ListenForTriggers is set, and OnDisable clears the bank.
 */
using UnityEngine;

public class AnimatorListener : MonoBehaviour {
  public class AnimatorTriggerEvent : ZGameEvent {
    public string m_sTrigger;

    public AnimatorTriggerEvent(string sTrigger) {
      m_sTrigger = sTrigger;
    }
  }

  //--------------------------------------------
  // Internal
  //--------------------------------------------

  private Animator m_pAnimator;
  public bool m_ListenForTriggers = true;
  private ZEventBank m_EventBank = new ZEventBank();

  void Start () {
    m_pAnimator = gameObject.GetComponent<Animator>();
  }

  void OnEnable () {
    if (m_ListenForTriggers) {
      m_EventBank.Add(
        ZEventBank.Listener<AnimatorTriggerEvent>(OnAnimatorTriggerEvent)
      );
    }
  }

  void OnDisable () {
    if (m_EventBank != null) {
      m_EventBank.RemoveAll();
    }
  }


  /// <summary>
  /// Hashes the trigger name on each event. m_pAnimator is assigned only in Start, so events that
  /// arrive before Start find no Animator.
  /// </summary>
  private void OnAnimatorTriggerEvent(AnimatorTriggerEvent e) {
    int hash = Animator.StringToHash (e.m_sTrigger);
    m_pAnimator.SetTrigger (hash);
  }


}
