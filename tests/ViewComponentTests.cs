using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class ViewComponentTests : EngineTest
{
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static Material Tiles(GameObject go)
    {
        return go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
    }

    static ParticleSystem Particles(GameObject parent, bool loop, float duration)
    {
        var ps = new GameObject("ps").AddComponent<ParticleSystem>();
        ps.transform.parent = parent.transform;
        ps.loop = loop;
        ps.duration = duration;
        return ps;
    }

    [Fact]
    public void AnimateTiledTextureStepsThroughTheTilesAndWraps()
    {
        var go = new GameObject("fire");
        Material mat = Tiles(go);
        go.AddComponent<AnimateTiledTexture>();
        var offsets = new Vector2[5];
        for (int i = 0; i < 5; i++)
        {
            EngineLoop.Step(0.1f);
            offsets[i] = mat.GetTextureOffset("_MainTex");
        }
        Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(0.5f, 0) }, offsets);
        Assert.Equal(new Vector2(0.5f, 0.5f), mat.GetTextureScale("_MainTex"));
    }

    static AnimateChefFace.SpriteFrame[] Frames(params int[] tiles)
    {
        return tiles.Select(t => new AnimateChefFace.SpriteFrame { index = t, wait = 1f }).ToArray();
    }

    [Fact]
    public void AnimateChefFacePlaysIdleAndTalkKeepsThePosition()
    {
        GameObject go = Inactive("chef");
        Material mat = Tiles(go);
        var chef = go.AddComponent<AnimateChefFace>();
        chef.idleAnim2 = Frames(5, 1);
        chef.talkAnim3 = Frames(2, 3, 6);
        go.SetActive(true);
        Assert.Equal(new Vector2(0.5f, 0.5f), mat.GetTextureOffset("_MainTex"));
        EngineLoop.Step(1f);
        Assert.Equal(new Vector2(0.5f, 0), mat.GetTextureOffset("_MainTex"));
        chef.PlayAnim(AnimateChefFace.eStates.Talk);
        EngineLoop.Step(1f);
        Assert.Equal(new Vector2(0, 0.75f), mat.GetTextureOffset("_MainTex"));
        EngineLoop.Step(1f);
        Assert.Equal(new Vector2(0, 0.25f), mat.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0.5f, 0.25f), mat.GetTextureScale("_MainTex"));
    }

    [Fact]
    public void FxAnimationRandStartEnablesTheAnimatorAfterTheDelayAndUnderASecondMore()
    {
        var go = new GameObject("fx");
        var animator = go.AddComponent<Animator>();
        animator.enabled = false;
        go.AddComponent<FxAnimationRandStart>().initalDelay = 2f;
        EngineLoop.Run(1.95f);
        Assert.False(animator.enabled);
        EngineLoop.Run(1.1f);
        Assert.True(animator.enabled);
    }

    [Fact]
    public void FxDisableAfterDelayDeactivatesItsObject()
    {
        var go = new GameObject("fx");
        go.AddComponent<FxDisableAfterDelay>().delay = 1f;
        EngineLoop.Run(1f);
        Assert.True(go.activeSelf);
        EngineLoop.Run(0.05f);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void FxRandomDelayPlaysTheParticlesOnceBetweenTheDelays()
    {
        var go = new GameObject("fx");
        var fx = go.AddComponent<FxRandomDelay>();
        fx.minDelay = 1f;
        fx.maxDelay = 2f;
        ParticleSystem ps = Particles(go, true, 1f);
        fx.Fx = ps.gameObject;
        EngineLoop.Run(1f);
        Assert.Equal(0, ps.playCount);
        EngineLoop.Run(6f);
        Assert.Equal(1, ps.playCount);
    }

    [Fact]
    public void FxRandomObjectToggleBlinksObjectBInsteadOfObjectA()
    {
        var toggle = new GameObject("eyes").AddComponent<FxRandomObjectToggle>();
        toggle.ObjectA = new GameObject("open");
        toggle.ObjectB = Inactive("shut");
        toggle.m_animator = toggle.gameObject.AddComponent<Animator>();
        toggle.minDelay = toggle.maxDelay = 1f;
        toggle.blinkTime = 0.5f;
        EngineLoop.Run(1.1f);
        Assert.False(toggle.ObjectA.activeSelf);
        Assert.True(toggle.ObjectB.activeSelf);
        Assert.Equal(new[] { "blink" }, toggle.m_animator.firedTriggers);
        EngineLoop.Run(0.5f);
        Assert.True(toggle.ObjectA.activeSelf);
        Assert.False(toggle.ObjectB.activeSelf);
    }

    [Fact]
    public void FxVertexColorColoursEveryVertexWhileTheMeshIsActive()
    {
        var fx = new GameObject("fx").AddComponent<FxVertexColor>();
        var child = new GameObject("mesh");
        child.transform.parent = fx.transform;
        fx.mesh = child.AddComponent<MeshFilter>();
        fx.mesh.sharedMesh = new Mesh { vertices = new Vector3[3] };
        fx.color = new Color(1, 0, 0);
        EngineLoop.Step();
        Assert.Equal(Enumerable.Repeat(new Color32(255, 0, 0, 255), 3), fx.mesh.mesh.colors32);
        fx.color = new Color(0, 0, 1);
        EngineLoop.Step();
        Assert.Equal(Enumerable.Repeat(new Color32(0, 0, 255, 255), 3), fx.mesh.mesh.colors32);
        child.SetActive(false);
        fx.color = Color.white;
        EngineLoop.Step();
        Assert.Equal(new Color32(0, 0, 255, 255), fx.mesh.mesh.colors32[0]);
    }

    [Fact]
    public void UIModPulsePlaysItsAnimationAtEachWait()
    {
        var go = new GameObject("mod");
        var anim = go.AddComponent<Animation>();
        anim.AddClip(new AnimationClip("pulse", 0.5f), "pulse");
        var pulse = go.AddComponent<UIModPulse>();
        pulse.minWait = pulse.maxWait = 1f;
        EngineLoop.Run(0.9f);
        Assert.False(anim.isPlaying);
        EngineLoop.Run(0.3f);
        Assert.True(anim.IsPlaying("pulse"));
        EngineLoop.Run(0.5f);
        Assert.False(anim.isPlaying);
        EngineLoop.Run(0.4f);
        Assert.True(anim.IsPlaying("pulse"));
    }

    [Fact]
    public void OneShotParticleGoesAfterTheLongestOneShotChildAndTheDecay()
    {
        var go = new GameObject("burst");
        Particles(go, false, 1f);
        Particles(go, false, 2f);
        Particles(go, true, 5f);
        go.AddComponent<OneShotParticle>();
        EngineLoop.Run(2.25f);
        Assert.True(go);
        EngineLoop.Run(0.1f);
        Assert.False(go);
    }

    [Fact]
    public void OneShotParticleOverrideIgnoringThePauseGoesInRealTime()
    {
        GameObject go = Inactive("burst");
        var shot = go.AddComponent<OneShotParticle>();
        shot.m_DurationOveride = 1f;
        shot.m_PauseIgnore = true;
        go.SetActive(true);
        Time.timeScale = 0f;
        EngineLoop.Run(1.25f);
        Assert.True(go);
        EngineLoop.Run(0.1f);
        Assert.False(go);
    }

    [Fact]
    public void BoilingPotFollowsSelectionUntilTriggered()
    {
        var pot = new GameObject("pot");
        var anim = pot.AddComponent<Animation>();
        anim.AddClip(new AnimationClip("idle", 1f), "idle");
        anim.AddClip(new AnimationClip("boil", 1f), "boil");
        var bp = pot.AddComponent<BoilingPot>();
        bp.m_Idle = "idle";
        bp.m_SelectedAnim = "boil";
        bp.fxIdle = new GameObject("steam");
        bp.fxActive = new GameObject("bubbles");
        pot.SendMessage("PieceSelected", true);
        Assert.Equal("boil", anim.playingClip);
        Assert.True(bp.fxActive.activeSelf && !bp.fxIdle.activeSelf);
        pot.SendMessage("PieceSelected", false);
        Assert.Equal("idle", anim.playingClip);
        Assert.True(!bp.fxActive.activeSelf && bp.fxIdle.activeSelf);
        pot.SendMessage("PieceTriggered");
        pot.SendMessage("PieceSelected", false);
        Assert.Equal("boil", anim.playingClip);
        Assert.True(bp.fxActive.activeSelf && !bp.fxIdle.activeSelf);
    }

    [Fact]
    public void ColorBombFXPlaysTheArrivalAndStopsTheTrail()
    {
        var bomb = new GameObject("bomb").AddComponent<ColorBombFX>();
        ParticleSystem arrived = Particles(bomb.gameObject, false, 1f), trail = Particles(bomb.gameObject, true, 1f);
        bomb.m_Arrived = arrived.gameObject;
        bomb.m_TrailFX = trail.gameObject;
        trail.Play();
        bomb.StartPostTransitFX();
        Assert.True(arrived.isPlaying);
        Assert.False(trail.isPlaying);
    }

    [Fact]
    public void CameraPropertyOverrideSetsTheMainCameraWhileEnabled()
    {
        var cam = new GameObject("camera").AddComponent<Camera>();
        GameObject go = Inactive("override");
        var po = go.AddComponent<CameraPropertyOverride>();
        po.m_FarClipPlane = 50f;
        po.m_FieldOfView = 30f;
        go.SetActive(true);
        Assert.Equal(new[] { 50f, 0.3f, 30f }, new[] { cam.farClipPlane, cam.nearClipPlane, cam.fieldOfView });
        po.enabled = false;
        Assert.Equal(new[] { 1000f, 0.3f, 60f }, new[] { cam.farClipPlane, cam.nearClipPlane, cam.fieldOfView });
    }

    [Fact]
    public void EnableByAspectRatioSetsObjectsAndScriptsForAPortraitScreen()
    {
        Screen.width = 1080;
        Screen.height = 1920;
        var cam = new GameObject("camera").AddComponent<Camera>();
        var e = new GameObject("aspect").AddComponent<EnableByAspectRatio>();
        e.m_PortraitOnlyObjects = new[] { new GameObject("tall"), null };
        e.m_LandscapeOnlyObjects = new[] { new GameObject("wide") };
        e.m_ModifyCameraScript = cam.gameObject.AddComponent<ModifyCamera>();
        e.m_UIAnchorScript = new GameObject("anchor").AddComponent<UIAnchor>();
        e.m_UIAnchorOnlyInPortraitMode = false;
        EngineLoop.Step();
        Assert.True(e.m_PortraitOnlyObjects[0].activeSelf);
        Assert.False(e.m_LandscapeOnlyObjects[0].activeSelf);
        Assert.True(e.m_ModifyCameraScript.enabled);
        Assert.False(e.m_UIAnchorScript.enabled);
        float expected = 2f * Mathf.Atan(Mathf.Tan(30f * Mathf.Deg2Rad) * 16f / 9f * 16f / 9f) * Mathf.Rad2Deg;
        Assert.Equal(expected, cam.fieldOfView, 3);
    }

    [Fact]
    public void SetObjectQualityDeactivatesItsObjectBelowTheRequiredQuality()
    {
        int level = QualitySettings.GetQualityLevel();
        try
        {
            QualitySettings.SetQualityLevel((int)Game.eQuality.low);
            Assert.False(new GameObject("detail", typeof(SetObjectQuality)).activeSelf);
            QualitySettings.SetQualityLevel((int)Game.eQuality.normal);
            Assert.True(new GameObject("detail", typeof(SetObjectQuality)).activeSelf);
        }
        finally
        {
            QualitySettings.SetQualityLevel(level);
        }
    }

    [Fact]
    public void ResourceMaterialsGivesEachRendererItsNamedMaterial()
    {
        var renderer = new GameObject("plate").AddComponent<MeshRenderer>();
        var rm = new GameObject("materials").AddComponent<ResourceMaterials>();
        rm.m_ResourceMaterials = new[] { new ResourceMaterials.ResourceMaterial { materialName = "Blank", targetRenderer = renderer } };
        EngineLoop.Step();
        Assert.Same(Resources.Load<Material>("Materials/Blank"), renderer.sharedMaterial);
    }

    static string[] Playing()
    {
        return zAudioController.playing.Select(item => item.name).ToArray();
    }

    static Audio Sounds(bool always)
    {
        GameObject go = Inactive("piece");
        var audio = go.AddComponent<Audio>();
        audio.CreateSFX = "Create";
        audio.DestroySFX = "Pop";
        audio.AlwaysPlayOverride = always;
        go.SetActive(true);
        return audio;
    }

    [Fact]
    public void AudioPlaysItsSoundsOnlyInARoundOrWhenForced()
    {
        new GameObject("game").AddComponent<Game>();
        Object.Destroy(Sounds(false).gameObject);
        EngineLoop.RunFrames(2);
        Assert.Empty(Playing());
        Audio forced = Sounds(true);
        EngineLoop.Step();
        Assert.Equal(new[] { "Create" }, Playing());
        Object.Destroy(forced.gameObject);
        EngineLoop.Step();
        Assert.Equal(new[] { "Create", "Pop" }, Playing());
    }

    [Fact]
    public void Unity5AudioTesterReusesFinishedPooledSources()
    {
        var tester = new GameObject("tester").AddComponent<Unity5AudioTester>();
        tester.clip = new AudioClip("blip", 0.1f);
        tester.bTestSimpleUnity5Audio = true;
        EngineLoop.RunFrames(40);
        AudioSource[] sources = Object.FindObjectsOfType<AudioSource>();
        Assert.Equal(2, sources.Length);
        Assert.Equal(10, sources.Sum(s => s.playCount));
    }

    [Fact]
    public void Unity5AudioTesterPlaysLoopsAndStopsThroughTheSceneAudioController()
    {
        var controller = new GameObject("audio").AddComponent<zAudioControllerTemplates>();
        var tester = new GameObject("tester").AddComponent<Unity5AudioTester>();
        tester.bTestZAudioController = tester.bTestZAudioControllerLoop = true;
        EngineLoop.RunFrames(8);
        Assert.Equal(new[] { "PuzzlePieceSelect", "KitchenAmbience", "PuzzlePieceSelect" }, Playing());
        Assert.Equal(3, controller.transform.childCount);
        tester.bTestZAudioControllerLoop = tester.bTestZAudioController = false;
        tester.bTestZAudioControllerPlayAndStop = true;
        EngineLoop.RunFrames(4);
        Assert.Empty(Playing());
        tester.enabled = false;
        EngineLoop.Run(0.25f);
        Assert.Equal(0, controller.transform.childCount);
    }

    class Host : MonoBehaviour
    {
        public bool done;

        public IEnumerator Wait(float seconds)
        {
            yield return StartCoroutine(CoroutineUtil.WaitRealtimeSeconds(seconds));
            done = true;
        }
    }

    [Fact]
    public void WaitRealtimeSecondsRunsAtTimeScaleZero()
    {
        Time.timeScale = 0f;
        var host = new GameObject("host").AddComponent<Host>();
        host.StartCoroutine(host.Wait(1f));
        EngineLoop.Run(0.9f);
        Assert.False(host.done);
        EngineLoop.Run(0.2f);
        Assert.True(host.done);
    }
}
