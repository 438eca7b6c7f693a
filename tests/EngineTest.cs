using System;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's event hub are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene with the clock at zero.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
    }

    public virtual void Dispose()
    {
        Assert.Empty(EngineLoop.Exceptions);
        EngineLoop.Reset();
    }
}
