/*
 * Once asset bundles finish loading, requests the starting game state and loads the UI, one time
 * only.
 */
using UnityEngine;

public class Boot : MonoBehaviour
{
    bool m_bDone;
    public static Game.eStates ms_eNextState = Game.eStates.title;

    public static void SetNextState(Game.eStates eState)
    {
        ms_eNextState = eState;
    }

    void Update()
    {
        if ( !m_bDone && AssetBundleFetcher.IsDone() )
        {
            m_bDone = true;

            // A TestSetup stage other than none overrides ms_eNextState, which defaults to title.
            Game.eStates eState = TestSetup.get.m_StartupStageIndex;
            if( eState == Game.eStates.none )
                eState = ms_eNextState;
            ZEventSystem.Raise(new GameRequestStateEvent(eState, Game.eStates.boot));

            Game.LoadUI();
        }

    }

    void OnDisable()
    {
        Game.RemoveSplash();
    }
}
