/*
 * Declares a payload-free event and a component holding inspector settings for a button animator,
 * a show delay and right-swipe detection thresholds.
 */
using UnityEngine;

public class ShowAnytimeFeedbackButtonEvent:ZGameEvent
{
    public ShowAnytimeFeedbackButtonEvent():base()
    {

    }
}

public class FeedbackAnytimeUI : MonoBehaviour
{
    public Animator m_ButtonAnimator;
    public float m_ShowButtonTime = 2.0f;

    [Range(100, 5000)]
    public float m_RightSwipeSpeedThreshold = 1000.0f;

    [Range(0.001f, 0.25f)]
    public float m_RightEdgePercent = 0.05f;
}
