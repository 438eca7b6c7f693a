using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Wellezo.Core.Tasks;
using Xunit;

public class LibraryTests : EngineTest
{
    [Fact]
    public void GameLoadingScreenEventProcessesWhileCountedAndBeforeTheTimeout()
    {
        var e = new GameLoadingScreenEvent(5f);
        Assert.False(e.processing);
        e.Add();
        e.Add();
        e.Remove();
        Assert.True(e.processing);
        EngineLoop.Run(5.1f);
        Assert.False(e.processing);
    }

    [Fact]
    public void PuzzleMoveCompleteEventSplitsTheScoreAndCompoundsTheMultiplier()
    {
        var e = new PuzzleMoveCompleteEvent(5, true);
        e.AddScore(100);
        e.SetChainScore();
        e.AddScore(30);
        e.AdjustSpecialMultiplier(0.5f);
        e.AdjustSpecialMultiplier(0.5f);
        Assert.Equal(new[] { 130, 100, 30 }, new[] { e.moveTotalScore, e.chainScore, e.postScore });
        Assert.Equal(2.25f, e.specialMultiplier);
    }

    [Fact]
    public void PuzzlePreEnableNextMoveCheckEventIsDoneWhenEveryStartIsFinished()
    {
        var e = new PuzzlePreEnableNextMoveCheckEvent();
        Assert.True(e.isDone && !e.cbBuild);
        e.Start();
        e.Start();
        e.Finish();
        Assert.False(e.isDone);
        e.Finish();
        Assert.True(e.isDone && e.cbBuild);
    }

    [Fact]
    public void UIPowerupUnlockEventIsDoneWhenInactiveAndNothingWaits()
    {
        var e = new UIPowerupUnlockEvent { active = true };
        Assert.False(e.done);
        e.active = false;
        e.waiting = 1;
        Assert.False(e.done);
        e.waiting = 0;
        Assert.True(e.done);
    }

    [Fact]
    public void CIntArrayFillsItsFixedCapacity()
    {
        var a = new CIntArray(3, 1, 2);
        a.Add(3);
        Assert.Equal(new[] { 1, 2, 3 }, a.GetArray());
        Assert.Throws<IndexOutOfRangeException>(() => a.Add(4));
    }

    [Fact]
    public void FeedbackDataOverwritesAndReadsTypedValues()
    {
        var data = new FeedbackSystem.CFeedbackData();
        data.SetOrAdd("level", 1);
        data.SetOrAdd("level", 2);
        Assert.True(data.Get("level", out int level) && level == 2);
        Assert.False(data.Get("score", out int score));
        Assert.Throws<InvalidCastException>(() => data.Get("level", out string text));
    }

    [Fact]
    public void FacebookJavaScriptSDKHandsTheResponseToTheKeptCallback()
    {
        var go = new GameObject("FacebookJavaScriptSDK");
        var sdk = go.AddComponent<FacebookJavaScriptSDK>();
        Assert.Same(sdk, FacebookJavaScriptSDK.instance);
        string response = null;
        sdk.UI(new Dictionary<string, string> { { "method", "feed" } }, r => response = r);
        go.SendMessage("OnFBUICallback", "{\"post_id\":\"7\"}");
        Assert.Equal("{\"post_id\":\"7\"}", response);
    }

    [Fact]
    public void WellezoUtilGettersConvertOrFail()
    {
        var d = new Dictionary<string, object>
        {
            { "half", 2.5 }, { "text", "12" }, { "big", 4294967297L }, { "null", null },
            { "empty", new List<object>() }, { "names", new List<object> { "a", "b" } },
        };
        Assert.Equal(2, d.GetOrDefault("half", 0));
        Assert.Equal(12, d.GetOrDefault("text", 0));
        Assert.Equal(7, d.GetOrDefault("none", 7));
        Assert.Equal(1u, d.GetOrDefault("big", 0u));
        Assert.Null(d.GetNullableInt32("none"));
        Assert.Equal(0, d.GetNullableInt32("null"));
        Assert.Empty(d.GetDictionary("empty"));
        Assert.Throws<InvalidCastException>(() => d.GetDictionary("names"));
        Assert.Equal(new[] { "a", "b" }, d.GetList<string>("names"));
        Assert.Equal(12L, d.GetOrParseLongOrThrow("text"));
        Assert.Throws<Exception>(() => d.GetOrThrow<int>("none"));
        Assert.Throws<Exception>(() => d.GetOrThrow<int>("text"));
    }

    [Fact]
    public void WellezoUtilMakesGuidsAndReadsTheOSVersion()
    {
        string guid = WellezoUtil.GeneratePsuedoGuid();
        Assert.Matches("^[0-9a-f]{32}$", guid);
        Assert.NotEqual(guid, WellezoUtil.GeneratePsuedoGuid());
        Assert.EndsWith(" " + string.Join(".", WellezoUtil.GetVersionNumbers()), SystemInfo.operatingSystem);
    }

    static void Fail(Task<int> t)
    {
        throw new InvalidOperationException("bad " + t.Result);
    }

    [Fact]
    public void CallbacksRunOnCompletionAndWrapFailuresWithTheirTrace()
    {
        ZTaskExtensions.EnableCallbackException = true;
        try
        {
            var source = new TaskCompletionSource<int>();
            Task<int> next = source.Task.Callback(t => t.Result + 1);
            Task failed = source.Task.Callback<int>(Fail);
            source.SetResult(1);
            Assert.Equal(2, next.Result);
            var e = Assert.IsType<CallbackException>(failed.Exception.InnerException);
            Assert.Equal("bad 1", e.InnerException.Message);
            Assert.Contains("LibraryTests.Fail", e.Message);
            Assert.Empty(ZTaskExtensions.callbackInfos);
        }
        finally
        {
            ZTaskExtensions.EnableCallbackException = false;
        }
    }

    [Fact]
    public void TimeoutsCancelWhenTheTaskIsLate()
    {
        var never = new TaskCompletionSource<bool>().Task;
        bool? timedOut = null;
        Task proxy = never.CallbackWithTimeout((t, late) => timedOut = late, 0.05f);
        proxy.SafeWait(2000);
        Assert.True(timedOut == true && proxy.IsCanceled);
        Assert.True(never.Timeout(TimeSpan.FromMilliseconds(50)).ContinueWith(t => t.IsCanceled).Result);
        Task<Task<int>> inTime = Task.FromResult(3).Timeout(TimeSpan.FromSeconds(5));
        Assert.Equal(3, inTime.Result.Result);
        Task.FromResult(1).CallbackWithTimeout((t, late) => timedOut = late, 5f).Wait();
        Assert.False(timedOut);
    }

    [Fact]
    public void CallbackAndForwardErrorsPassesFailuresOnAndMarshalsResults()
    {
        bool ran = false;
        var error = new InvalidOperationException("down");
        Task forwarded = Task.FromException(error).CallbackAndForwardErrors(t => ran = true);
        Assert.Same(error, forwarded.Exception.InnerException);
        Assert.False(ran);
        var target = new TaskCompletionSource<int>();
        Task.FromResult(4).CallbackAndForwardErrors(target, t => Task.FromResult(t.Result * 2));
        Assert.Equal(8, target.Task.Result);
        var canceled = new TaskCompletionSource<int>();
        canceled.MarshalResults(Task.FromCanceled(new System.Threading.CancellationToken(true)));
        Assert.True(canceled.Task.IsCanceled);
        Assert.Throws<InvalidOperationException>(() => new TaskCompletionSource<int>().MarshalResults(new TaskCompletionSource<int>().Task));
    }
}
