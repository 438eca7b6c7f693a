/*
 * Plays CreateSFX on Start and DestroySFX on destroy, but only during a puzzle round or when
 * AlwaysPlayOverride is set. Empty sound names are skipped.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    public string CreateSFX;
    public string DestroySFX;
    public bool AlwaysPlayOverride;

    void Start()
    {
        if( ( Game.Get != null && Game.Get.puzzleRoundInProgress ) || AlwaysPlayOverride)
            SafePlay(CreateSFX);
    }

    void OnDestroy()
    {
        if ((Game.Get != null && Game.Get.puzzleRoundInProgress) || AlwaysPlayOverride)
            SafePlay(DestroySFX);
    }

    private void SafePlay(string s)
    {
        if (string.IsNullOrEmpty(s))
            return;
        zAudioController.Play(s, 1f, 0f, 0f);
    }
}
