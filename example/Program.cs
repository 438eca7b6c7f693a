using System;
using UnityEngine;

/// <summary>
/// The engine's part for the boot scene: the boot object with Game and Boot, frames until the startup state is
/// entered, each state change printed.
/// </summary>
public static class Program
{
    public static int Main()
    {
        bool entered = false;
        ZEventSystem.AddListener<GameStateBeginTransition>(e => Console.WriteLine("state change: " + e.ending + " -> " + e.next));
        ZEventSystem.AddListener<GameStateEvent>(e => entered = true);

        var boot = new GameObject("Boot");
        boot.AddComponent<Game>().m_Splash = new GameObject("Splash");
        boot.AddComponent<Boot>();

        if (!EngineLoop.RunUntil(() => entered, 600))
        {
            Console.WriteLine("no startup state was entered");
            return 1;
        }
        Console.WriteLine("entered " + Game.Get.gameState);
        return 0;
    }
}
