/*
 * Lists the feedback kinds and exposes a static entry point that takes one of them.
 */
using UnityEngine;

public class FeedbackUI : MonoBehaviour
{
    public enum EFeedbackTypes
    {
        LevelSuccess,
        LevelFail,
        Anytime,
    }

    public static void Show(EFeedbackTypes eType)
    {
        
    }
}
