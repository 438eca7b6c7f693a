/*
 * Exercises view and effect scripts by building them, advancing the simulated EngineLoop and
 * reading the resulting renderer, animation, particle, camera or audio state. Built sets a
 * script's fields before its object wakes. New adds a component to an already active object. Timed
 * checks go through After, which runs the loop first and reads afterwards. Consecutive After calls
 * therefore add up: After(1f) followed by After(0.05f) reads at 1.05 seconds.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ViewComponentTests : EngineTest
{
    // A script given its scene fields before it wakes.
    internal static T Built<T>(Action<T> fields) where T : MonoBehaviour
    {
        // The object is inactive when the component is added, so Unity defers the component's
        // Awake and OnEnable until SetActive(true). By then the fields are set.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T script = go.AddComponent<T>();
        fields(script);
        go.SetActive(true);
        return script;
    }

    static T New<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

    static ParticleSystem Particles(bool loop, float duration, GameObject parent = null)
    {
        var ps = New<ParticleSystem>();
        // A null parent leaves the particle object at the scene root.
        ps.transform.parent = parent ? parent.transform : null;
        ps.loop = loop;
        ps.duration = duration;
        return ps;
    }

    static bool After(float seconds, Func<bool> read)
    {
        EngineLoop.Run(seconds);
        return read();
    }

    /// <summary>
    /// Advances exactly one second and returns the main texture offset. With one frame per second,
    /// each call shows one new frame.
    /// </summary>
    static Vector2 Step(Material mat)
    {
        EngineLoop.Step(1f);
        return mat.GetTextureOffset("_MainTex");
    }

    [Fact]
    public void TiledTextureStepsThroughTheTilesAndWraps()
    {
        var renderer = New<MeshRenderer>();
        Material mat = renderer.sharedMaterial = new Material();
        renderer.gameObject.AddComponent<AnimateTiledTexture>().framesPerSecond = 1f;
        // The expected offsets step by halves along both axes. Three steps visit three tiles, and
        // the fourth wraps back to zero.
        Vector2[] tiles = { Step(mat), Step(mat), Step(mat), Step(mat) };
        Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), Vector2.zero }, tiles);
    }

    static AnimateChefFace.SpriteFrame[] Frames(params int[] tiles)
    {
        // Each tile is given a one-second wait, so every Step(mat) advances exactly one frame.
        return tiles.Select(t => new AnimateChefFace.SpriteFrame { index = t, wait = 1f }).ToArray();
    }

    [Fact]
    public void ChefFacePlaysIdleAndTalkKeepsThePosition()
    {
        var mat = new Material();
        var chef = Built<AnimateChefFace>(c =>
        {
            c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = mat;
            c.idleAnim2 = Frames(5, 1);
            c.talkAnim3 = Frames(2, 3, 6);
        });
        // One second into idle the offset is (0.5, 0). The two offsets expected after PlayAnim are
        // those the talk frames give when the frame position carries over instead of restarting.
        Assert.Equal(new Vector2(0.5f, 0), Step(mat));
        chef.PlayAnim(AnimateChefFace.eStates.Talk);
        Assert.Equal(new[] { new Vector2(0, 0.75f), new Vector2(0, 0.25f) }, new[] { Step(mat), Step(mat) });
    }

    [Fact]
    public void AnimationRandStartEnablesTheAnimatorLate()
    {
        var animator = New<Animator>();
        animator.enabled = false;
        animator.gameObject.AddComponent<FxAnimationRandStart>().initalDelay = 2f;
        // With a two-second delay the animator is still disabled at 1.95 seconds and enabled by
        // 3.05 seconds.
        Assert.False(After(1.95f, () => animator.enabled));
        Assert.True(After(1.1f, () => animator.enabled));
    }

    [Fact]
    public void DisableAfterDelayDeactivatesItsObject()
    {
        GameObject go = Built<FxDisableAfterDelay>(f => f.delay = 1f).gameObject;
        // With a one-second delay the object is still active at exactly 1 second and inactive by
        // 1.05 seconds.
        Assert.True(After(1f, () => go.activeSelf));
        Assert.False(After(0.05f, () => go.activeSelf));
    }

    [Fact]
    public void RandomDelayPlaysTheParticlesOnce()
    {
        ParticleSystem ps = Particles(true, 1f);
        Built<FxRandomDelay>(f => { f.minDelay = 1f; f.maxDelay = 2f; f.Fx = ps.gameObject; });
        // The delay lies between 1 and 2 seconds. The looping particles have not played at 1
        // second and have played exactly once by 7 seconds, so the script triggers a single Play.
        Assert.True(After(1f, () => ps.playCount == 0));
        Assert.True(After(6f, () => ps.playCount == 1));
    }

    [Fact]
    public void RandomObjectToggleBlinksObjectBInsteadOfObjectA()
    {
        var t = Built<FxRandomObjectToggle>(f =>
        {
            f.ObjectA = new GameObject("open");
            f.ObjectB = new GameObject("shut");
            f.m_animator = f.gameObject.AddComponent<Animator>();
            // Setting the minimum and maximum delay to the same value pins the delay at 1 second.
            // By 1.1 seconds ObjectA is hidden, ObjectB is shown and the blink trigger has fired
            // once. By 1.3 seconds they are swapped back.
            f.minDelay = f.maxDelay = 1f;
        });
        Assert.True(After(1.1f, () => !t.ObjectA.activeSelf && t.ObjectB.activeSelf));
        Assert.Equal(new[] { Animator.StringToHash("blink") }, t.m_animator.firedTriggers);
        Assert.True(After(0.2f, () => t.ObjectA.activeSelf && !t.ObjectB.activeSelf));
    }

    [Fact]
    public void VertexColorColoursTheActiveMesh()
    {
        var filter = New<MeshFilter>();
        filter.sharedMesh = new Mesh { vertices = new Vector3[3] };
        var fx = Built<FxVertexColor>(f => { f.mesh = filter; f.color = new Color(1, 0, 0); });
        EngineLoop.Step();
        // The red colour is converted to Color32 and written to all three vertices.
        Assert.Equal(Enumerable.Repeat(new Color32(255, 0, 0, 255), 3), filter.mesh.colors32);
        // The object is deactivated before the colour changes, so the next step leaves the mesh
        // red. Only an active mesh is recoloured.
        filter.gameObject.SetActive(false);
        fx.color = Color.white;
        EngineLoop.Step();
        Assert.Equal(new Color32(255, 0, 0, 255), filter.mesh.colors32[0]);
    }

    [Fact]
    public void ModPulsePlaysItsAnimationAtEachWait()
    {
        var anim = New<Animation>();
        anim.AddClip(new AnimationClip("pulse", 0.5f), "pulse");
        var pulse = anim.gameObject.AddComponent<UIModPulse>();
        // The wait is pinned at 1 second, so the animation is not playing at 0.9 seconds but is
        // playing at 1.2 seconds. It is playing again at 2.2 seconds, after the 0.5-second clip
        // from the first wait would have ended.
        pulse.minWait = pulse.maxWait = 1f;
        Assert.False(After(0.9f, () => anim.isPlaying));
        Assert.True(After(0.3f, () => anim.isPlaying));
        Assert.True(After(1f, () => anim.isPlaying));
    }

    [Fact]
    public void OneShotParticleGoesAfterItsDuration()
    {
        var go = new GameObject("burst");
        // The children are one-shot systems of 1 and 2 seconds and a looping 5-second system. The
        // object survives 2.25 seconds and is gone by 2.35 seconds, so the loop's duration does
        // not set the lifetime.
        Particles(false, 1f, go);
        Particles(false, 2f, go);
        Particles(true, 5f, go);
        go.AddComponent<OneShotParticle>();
        Assert.True(After(2.25f, () => go));
        Assert.False(After(0.1f, () => go));
        // With time frozen, m_PauseIgnore and a 1-second override still remove the object between
        // 1.25 and 1.35 seconds.
        Time.timeScale = 0f;
        go = Built<OneShotParticle>(s => { s.m_DurationOveride = 1f; s.m_PauseIgnore = true; }).gameObject;
        Assert.True(After(1.25f, () => go));
        Assert.False(After(0.1f, () => go));
    }

    [Fact]
    public void BoilingPotFollowsSelectionUntilTriggered()
    {
        var anim = New<Animation>();
        anim.AddClip(new AnimationClip("idle", 1f), "idle");
        anim.AddClip(new AnimationClip("boil", 1f), "boil");
        var pot = anim.gameObject.AddComponent<BoilingPot>();
        pot.m_Idle = "idle";
        pot.m_SelectedAnim = "boil";
        pot.fxIdle = new GameObject("steam");
        pot.fxActive = new GameObject("bubbles");
        // Sends the message and returns the playing clip name followed by the active flags of
        // fxActive and fxIdle, for example "boilTrueFalse".
        Func<string, object, string> send = (message, value) =>
        {
            pot.SendMessage(message, value);
            return anim.playingClip + pot.fxActive.activeSelf + pot.fxIdle.activeSelf;
        };
        Assert.Equal("boilTrueFalse", send("PieceSelected", true));
        Assert.Equal("idleFalseTrue", send("PieceSelected", false));
        // After PieceTriggered, deselecting no longer brings back idle: the pot stays boiling.
        send("PieceTriggered", null);
        Assert.Equal("boilTrueFalse", send("PieceSelected", false));
    }

    [Fact]
    public void ColorBombFXSwitchesToTheArrival()
    {
        ParticleSystem arrived = Particles(false, 1f), trail = Particles(true, 1f);
        trail.Play();
        Built<ColorBombFX>(b => { b.m_Arrived = arrived.gameObject; b.m_TrailFX = trail.gameObject; }).StartPostTransitFX();
        Assert.True(arrived.isPlaying && !trail.isPlaying);
    }

    [Fact]
    public void CameraPropertyOverrideWhileEnabled()
    {
        var cam = New<Camera>();
        var po = Built<CameraPropertyOverride>(p => { p.m_FarClipPlane = 50f; p.m_FieldOfView = 30f; });
        // Only the far plane and field of view are overridden, and the near plane keeps 0.3.
        // Disabling the script restores 1000 and 60.
        Assert.Equal(new[] { 50f, 0.3f, 30f }, new[] { cam.farClipPlane, cam.nearClipPlane, cam.fieldOfView });
        po.enabled = false;
        Assert.Equal(new[] { 1000f, 0.3f, 60f }, new[] { cam.farClipPlane, cam.nearClipPlane, cam.fieldOfView });
    }

    [Fact]
    public void EnableByAspectRatioOnAPortraitScreen()
    {
        // A 1080 by 1920 screen is taller than wide, so the portrait branch applies.
        Screen.width = 1080;
        Screen.height = 1920;
        var cam = New<Camera>();
        var e = New<EnableByAspectRatio>();
        e.m_PortraitOnlyObjects = new[] { new GameObject("tall") };
        e.m_LandscapeOnlyObjects = new[] { new GameObject("wide") };
        e.m_ModifyCameraScript = cam.gameObject.AddComponent<ModifyCamera>();
        e.m_UIAnchorScript = New<UIAnchor>();
        e.m_UIAnchorOnlyInPortraitMode = false;
        EngineLoop.Step();
        Assert.True(e.m_PortraitOnlyObjects[0].activeSelf && e.m_ModifyCameraScript.enabled);
        Assert.False(e.m_LandscapeOnlyObjects[0].activeSelf || e.m_UIAnchorScript.enabled);
        // The expected field of view scales the tangent of the 30-degree half-angle by 256/81 and
        // doubles the result, 2·atan(tan 30°·256/81), about 122.5 degrees. It is compared to 3
        // decimal places.
        Assert.Equal(2f * Mathf.Atan(Mathf.Tan(30f * Mathf.Deg2Rad) * 256f / 81f) * Mathf.Rad2Deg, cam.fieldOfView, 3);
    }

    [Fact]
    public void SetObjectQualityHidesBelowTheRequiredQuality()
    {
        // The quality level is global, so it is saved here and restored at the end.
        int level = QualitySettings.GetQualityLevel();
        // At low quality a newly added SetObjectQuality deactivates its object, and at normal
        // quality the object stays active.
        QualitySettings.SetQualityLevel((int)Game.eQuality.low);
        Assert.False(New<SetObjectQuality>().gameObject.activeSelf);
        QualitySettings.SetQualityLevel((int)Game.eQuality.normal);
        Assert.True(New<SetObjectQuality>().gameObject.activeSelf);
        QualitySettings.SetQualityLevel(level);
    }

    [Fact]
    public void ResourceMaterialsLoadsByName()
    {
        var renderer = New<MeshRenderer>();
        New<ResourceMaterials>().m_ResourceMaterials = new[] { new ResourceMaterials.ResourceMaterial { materialName = "Blank", targetRenderer = renderer } };
        EngineLoop.Step();
        // The material name is looked up under Materials/, so "Blank" assigns the same instance
        // Resources.Load returns.
        Assert.Same(Resources.Load<Material>("Materials/Blank"), renderer.sharedMaterial);
    }

    static string[] Playing() { return zAudioController.playing.Select(item => item.name).ToArray(); }

    [Fact]
    public void AudioPlaysItsSoundsOnlyInARoundOrWhenForced()
    {
        // Audio's checks depend on a Game existing.
        New<Game>();
        Func<bool, string[]> live = always =>
        {
            // Plays one create-and-destroy cycle and captures what is playing right after the
            // destroy step. The 0.2-second run that follows lets those sounds end before the next
            // call.
            var audio = Built<Audio>(a => { a.CreateSFX = "Create"; a.DestroySFX = "Pop"; a.AlwaysPlayOverride = always; });
            EngineLoop.Step();
            Object.Destroy(audio.gameObject);
            EngineLoop.Step();
            string[] played = Playing();
            EngineLoop.Run(0.2f);
            return played;
        };
        // Outside a round with no override nothing plays. AlwaysPlayOverride plays both sounds,
        // and once a round has started both sounds play without the override.
        Assert.Empty(live(false));
        Assert.Equal(new[] { "Create", "Pop" }, live(true));
        ZEventSystem.Raise(new PuzzleRoundStartEvent(null));
        Assert.Equal(new[] { "Create", "Pop" }, live(false));
    }

    [Fact]
    public void AudioTesterPlaysPoolsLoopsAndStops()
    {
        var tester = New<Unity5AudioTester>();
        tester.clip = new AudioClip("blip", 0.1f);
        tester.bTestSimpleUnity5Audio = true;
        EngineLoop.RunFrames(40);
        // Forty frames of the simple audio test leave two AudioSources, each played five times.
        Assert.Equal(new[] { 5, 5 }, Object.FindObjectsOfType<AudioSource>().Select(s => s.playCount));

        // The loop's sound isn't shipped: its blank clip ends at once.
        var controller = New<zAudioControllerTemplates>();
        tester.bTestSimpleUnity5Audio = false;
        tester.bTestZAudioController = tester.bTestZAudioControllerLoop = true;
        EngineLoop.RunFrames(4);
        Assert.Equal(new[] { "PuzzlePieceSelect" }, Playing());
        tester.bTestZAudioController = false;
        // With the controller test off, the controller has no children left within 0.2 seconds.
        Assert.True(After(0.2f, () => controller.transform.childCount == 0));

        // Stopping the ended loop is harmless; a stopped sound leaves at once and is released after its fade.
        tester.bTestZAudioControllerLoop = false;
        tester.bTestZAudioControllerPlayAndStop = true;
        EngineLoop.RunFrames(4);
        // Play-and-stop leaves nothing in the playing list while one child is still under the
        // controller. Disabling the tester and running 0.25 seconds releases that child.
        Assert.Empty(Playing());
        Assert.Equal(1, controller.transform.childCount);
        tester.enabled = false;
        Assert.True(After(0.25f, () => controller.transform.childCount == 0));
    }

    /// <summary>
    /// An empty MonoBehaviour that exists only to run the coroutine.
    /// </summary>
    class Host : MonoBehaviour { }

    [Fact]
    public void WaitRealtimeSecondsRunsAtTimeScaleZero()
    {
        bool done = false;
        IEnumerator Wait()
        {
            yield return CoroutineUtil.WaitRealtimeSeconds(1f);
            done = true;
        }
        // With timeScale at 0 the realtime wait still finishes between 0.9 and 1.1 seconds of loop
        // time.
        Time.timeScale = 0f;
        New<Host>().StartCoroutine(Wait());
        Assert.False(After(0.9f, () => done));
        Assert.True(After(0.2f, () => done));
    }
}
