/*
 * Checks small library types through their public members: event objects' counters, scores and
 * done flags, a fixed-capacity int array, keyed feedback data, the Facebook JavaScript bridge's
 * callback, dictionary getters, and the task-callback helpers. Each test builds its own objects.
 * EngineLoop advances frames and game time. The callback test turns on a static flag, and its
 * finally block turns it off again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Wellezo.Core.Tasks;
using Xunit;

public class LibraryTests : EngineTest
{
    [Fact]
    public void EventsKeepTheirCountsScoresAndDoneRules()
    {
        // Two Adds and one Remove leave a count of one, yet once 5.1 s of game time pass, the 5 s
        // event stops processing anyway.
        var loading = new GameLoadingScreenEvent(5f);
        loading.Add();
        loading.Add();
        loading.Remove();
        Assert.True(loading.processing);
        EngineLoop.Run(5.1f);
        Assert.False(loading.processing);

        // Score added before SetChainScore goes to the chain (100) and score added after it goes
        // to postScore (30), while the total holds both. Two 0.5 adjustments give 2.25, which is
        // 1.5 × 1.5.
        var move = new PuzzleMoveCompleteEvent(5, true);
        move.AddScore(100);
        move.SetChainScore();
        move.AddScore(30);
        move.AdjustSpecialMultiplier(0.5f);
        move.AdjustSpecialMultiplier(0.5f);
        Assert.Equal(new[] { 130, 100, 30 }, new[] { move.moveTotalScore, move.chainScore, move.postScore });
        Assert.Equal(2.25f, move.specialMultiplier);

        var check = new PuzzlePreEnableNextMoveCheckEvent();
        check.Start();
        Assert.False(check.isDone);
        check.Finish();
        Assert.True(check.isDone && check.cbBuild);

        var unlock = new UIPowerupUnlockEvent { waiting = 1 };
        Assert.False(unlock.done);
        unlock.waiting = 0;
        Assert.True(unlock.done);
    }

    [Fact]
    public void IntArrayFeedbackDataAndFacebookCallback()
    {
        // Capacity 3 with 1 and 2 already filled: the third Add fills it, and a fourth throws
        // instead of growing.
        var a = new CIntArray(3, 1, 2);
        a.Add(3);
        Assert.Equal(new[] { 1, 2, 3 }, a.GetArray());
        Assert.Throws<IndexOutOfRangeException>(() => a.Add(4));

        var data = new FeedbackSystem.CFeedbackData();
        // A second SetOrAdd on a key overwrites the value. Get returns false for a missing key but
        // throws when the stored value has another type.
        data.SetOrAdd("level", 1);
        data.SetOrAdd("level", 2);
        Assert.True(data.Get("level", out int level) && level == 2);
        Assert.False(data.Get("score", out int score));
        Assert.Throws<InvalidCastException>(() => data.Get("level", out string text));

        var sdk = new GameObject("FB").AddComponent<FacebookJavaScriptSDK>();
        string response = null;
        sdk.UI(new Dictionary<string, string> { { "method", "feed" } }, r => response = r);
        // The bridge delivers the reply through a Unity message named OnFBUICallback, passing the
        // raw JSON text to the callback given to UI.
        sdk.SendMessage("OnFBUICallback", "{}");
        Assert.Equal("{}", response);
    }

    [Fact]
    public void WellezoUtilGettersConvertOrFail()
    {
        var d = new Dictionary<string, object> { { "half", 2.5 }, { "text", "12" }, { "big", 4294967297L }, { "null", null }, { "ab", new List<object> { "a", "b" } } };
        // 2.5 comes back as 2, the string "12" is parsed, and a missing key yields the given
        // default.
        Assert.Equal(new[] { 2, 12, 7 }, new[] { d.GetOrDefault("half", 0), d.GetOrDefault("text", 0), d.GetOrDefault("none", 7) });
        // 4294967297 is 2^32 + 1, so the conversion to uint wraps to 1 instead of throwing.
        Assert.Equal(1u, d.GetOrDefault("big", 0u));
        Assert.Equal(0, d.GetNullableInt32("null"));
        Assert.Throws<InvalidCastException>(() => d.GetDictionary("ab"));
        Assert.Equal(new[] { "a", "b" }, d.GetList<string>("ab"));
        Assert.Equal(12L, d.GetOrParseLongOrThrow("text"));
        // Unlike GetOrParseLongOrThrow, GetOrThrow does not parse a string; it throws a plain
        // Exception.
        Assert.Throws<Exception>(() => d.GetOrThrow<int>("text"));
        Assert.Matches("^[0-9a-f]{32}$", WellezoUtil.GeneratePsuedoGuid());
        Assert.EndsWith(" " + string.Join(".", WellezoUtil.GetVersionNumbers()), SystemInfo.operatingSystem);
    }

    /// <summary>
    /// Throws with the task's result in its message, which the test reads back as "bad 1".
    /// </summary>
    static void Fail(Task<int> t) { throw new InvalidOperationException("bad " + t.Result); }

    [Fact]
    public void CallbacksWrapFailuresWithTheirTrace()
    {
        // The flag is static and shared by every test, hence the finally block that clears it.
        // With it on, a failing callback's error arrives wrapped in a CallbackException whose
        // message names the callback.
        ZTaskExtensions.EnableCallbackException = true;
        try
        {
            var source = new TaskCompletionSource<int>();
            Task<int> next = source.Task.Callback(t => t.Result + 1);
            Task failed = source.Task.Callback<int>(Fail);
            // Both callbacks hang on one source, so setting 1 runs them both: one yields 2, and
            // the other's failure is wrapped.
            source.SetResult(1);
            Assert.Equal(2, next.Result);
            var e = Assert.IsType<CallbackException>(failed.Exception.InnerException);
            Assert.Equal("bad 1", e.InnerException.Message);
            Assert.Contains("LibraryTests.Fail", e.Message);
            // The bookkeeping in callbackInfos is dropped once each callback has run, whether it
            // succeeded or threw.
            Assert.Empty(ZTaskExtensions.callbackInfos);

            // Callbacks attached and completed on many threads at once leave no trace behind.
            Parallel.For(0, 20000, i =>
            {
                var pending = new TaskCompletionSource<int>();
                Task<int> chained = pending.Task.Callback(t => t.Result);
                pending.SetResult(i);
                Assert.Equal(i, chained.Result);
            });
            Assert.Empty(ZTaskExtensions.callbackInfos);
        }
        finally
        {
            ZTaskExtensions.EnableCallbackException = false;
        }
    }

    [Fact]
    public void TimeoutsCancelAndErrorsAreForwarded()
    {
        var never = new TaskCompletionSource<bool>().Task;
        bool? late = null;
        // The source never completes, so after 0.05 s the callback runs with timedOut true and the
        // returned task ends canceled; SafeWait caps the wait at 2 s.
        Task proxy = never.CallbackWithTimeout((t, timedOut) => late = timedOut, 0.05f);
        proxy.SafeWait(2000);
        Assert.True(late == true && proxy.IsCanceled);
        var thrown = new InvalidOperationException("callback");
        Task untyped = Task.CompletedTask.CallbackWithTimeout((t, timedOut) => throw thrown, 5f);
        Task typed = Task.FromResult(1).CallbackWithTimeout<int>((t, timedOut) => throw thrown, 5f);
        // Both overloads put the callback's own exception object, not a wrapper of it, inside the
        // returned task's exception.
        Assert.All(new[] { untyped, typed }, t => { t.SafeWait(2000); Assert.Same(thrown, t.Exception?.InnerException); });
        Assert.True(never.Timeout(TimeSpan.FromMilliseconds(50)).ContinueWith(t => t.IsCanceled).Result);
        // Timeout's result is the original task, hence the double Result. On a timeout, the outer
        // task is canceled instead.
        Assert.Equal(3, Task.FromResult(3).Timeout(TimeSpan.FromSeconds(5)).Result.Result);

        var error = new InvalidOperationException("down");
        Task forwarded = Task.FromException(error).CallbackAndForwardErrors(t => throw new Exception("ran"));
        // The returned task carries the original failure, not the callback's "ran" exception.
        Assert.Same(error, forwarded.Exception.InnerException);
        var target = new TaskCompletionSource<int>();
        Task.FromResult(4).CallbackAndForwardErrors(target, t => Task.FromResult(t.Result * 2));
        // This overload completes the given source with the callback task's result: 4 × 2 = 8.
        Assert.Equal(8, target.Task.Result);
    }
}
