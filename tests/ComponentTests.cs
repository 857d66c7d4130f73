// Tests of the components a level designer attaches and of the public helpers,
// each run in the engine stand-in's frames in an empty main scene.
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Engine.objects and the time are static and shared by every test, which is why the assembly
/// attribute above runs the tests one at a time.
/// </summary>
public class ComponentTests
{
    /// <summary>
    /// Loading scene 0 in Single mode kills every object the previous test left, so each test
    /// starts from an empty main scene.
    /// </summary>
    public ComponentTests()
    {
        SceneManager.Register(() => { });
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The object is named after the component type, and AddComponent runs Engine.Awake on it
    /// before the component is returned.
    /// </summary>
    static T Make<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

    /// <summary>
    /// The assertions take 60 frames as one second of game time. For example, 30 frames give t =
    /// 0.5 in the SineMotion test.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>Calls the method that carries the editor's context menu item of that name.</summary>
    internal static void ContextMenu(object target, string item) =>
        target.GetType().GetMethods().Single(m => m.GetCustomAttribute<ContextMenuAttribute>()?.itemName == item).Invoke(target, null);

    [Fact]
    public void GlowEasesScaleAndAlphaToMaxThenToMin()
    {
        var glow = Make<Glow>();
        glow.glowType = Glow.GlowType.Both;
        glow.graphic = glow.gameObject.AddComponent<Image>();
        glow.delay = 1;
        glow.maxScale = new Vector2(2, 2);
        glow.minScale = new Vector2(0.5f, 0.5f);
        glow.maxAlpha = 1;
        glow.minAlpha = 0;
        glow.graphic.color = new Color(1, 1, 1, 0.5f);
        // The object starts at scale 1 and alpha 0.5. After one second, the test expects both to
        // have risen to at least 1.1 and 0.6. After the next second, each must have fallen by at
        // least 0.1 from those readings.
        Frames(60);
        float scale = glow.transform.localScale.x, alpha = glow.graphic.color.a;
        Assert.InRange(scale, 1.1f, 2);
        Assert.InRange(alpha, 0.6f, 1);
        Frames(60);
        Assert.InRange(glow.transform.localScale.x, 0.5f, scale - 0.1f);
        Assert.InRange(glow.graphic.color.a, 0, alpha - 0.1f);
    }

    [Fact]
    public void SpinnersTurnTheirObjects()
    {
        // A continuous Rotator at Rate 3 turns 3 degrees per frame, so 10 frames give 30. The
        // rotate component turns 2 per frame, so it reaches 20.
        var fixedRate = Make<Rotator>();
        fixedRate.IsContinuos = true;
        fixedRate.Rate = 3;
        var pulsing = Make<Rotator>();
        var spinner = Make<rotate>();
        // Computed before the frames run: frame i is expected to add 0.4 + 2|sin(3t)|, where t is
        // the time after that frame has advanced.
        float pulsed = Enumerable.Range(1, 10).Sum(i => 0.4f + 2 * Mathf.Abs(Mathf.Sin((Time.time + i / 60f) * 3)));
        Frames(10);
        Assert.Equal(30, fixedRate.transform.localEulerAngles.z, 3);
        Assert.Equal(pulsed, pulsing.transform.localEulerAngles.z, 3);
        Assert.Equal(20, spinner.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void SineMotionMovesAlongLocalX()
    {
        var motion = Make<SineMotion>();
        motion.omegaX = 3;
        motion.transform.localPosition = new Vector3(0, 5, 0);
        Frames(30);
        // At t = 0.5, 2·sin(1.5) ≈ 1.995. The y of 5 must stay untouched, so the motion writes
        // only the local x.
        Assert.Equal(2 * Mathf.Sin(3 * 0.5f), motion.transform.localPosition.x, 3);
        Assert.Equal(5, motion.transform.localPosition.y);
    }

    [Fact]
    public void FollowLight2dCopiesItsTargetsPosition()
    {
        var follower = Make<FollowLight2d>();
        follower.toFollow = new GameObject("target");
        follower.toFollow.transform.position = new Vector3(3, -2, 0);
        Frames(1);
        Assert.Equal(new Vector3(3, -2, 0), follower.transform.position);
    }

    [Fact]
    public void SortingLayerChangerWaitsForARendererAndServesItsContextMenu()
    {
        // With no renderer present for three frames, the changer keeps waiting. A renderer added
        // later still reads "Default" until the next frame applies the layer and order.
        var changer = Make<SortingLayerChanger>();
        changer.LayerName = "Rays";
        changer.LayerOrder = 3;
        Frames(3);
        var renderer = changer.gameObject.AddComponent<TrailRenderer>();
        Assert.Equal("Default", renderer.sortingLayerName);
        Frames(1);
        Assert.Equal(("Rays", 3), (renderer.sortingLayerName, renderer.sortingOrder));
        changer.LayerName = "Goal";
        // ContextMenu picks the single public method carrying the "Set Layers" item, and that
        // method applies the new layer at once, without waiting for a frame.
        ContextMenu(changer, "Set Layers");
        Assert.Equal("Goal", renderer.sortingLayerName);
    }

    [Fact]
    public void UtilsEndOnTheirTargetsAndThenCallOnEnd()
    {
        // A bare MonoBehaviour serves only to run the coroutines. c is driven by two jobs at once,
        // and the asserts expect it to end at right, turned 90 degrees.
        var runner = Make<MonoBehaviour>();
        Transform a = runner.transform, b = new GameObject("b").transform, c = new GameObject("c").transform;
        Vector3 right = new Vector3(1, 0, 0), up = new Vector3(0, 1, 0);
        float last = -1, lastUnscaled = -1;
        Color faded = default;
        int ended = 0;
        bool delayed = false, condition = false, conditionMet = false, waited = false;
        IEnumerator Wait()
        {
            yield return Utils.WaitForSecondsUnscaled(0.5f);
            waited = true;
        }
        runner.StartCoroutine(Utils.MoveItems(new[] { a, b }, new[] { right, up }, 0.5f, () => ended++));
        runner.StartCoroutine(Utils.MoveItem(c, up, 0.25f, () => ended++, true));
        runner.StartCoroutine(Utils.MoveAndRotateItem(c, right, Quaternion.Euler(0, 0, 90), 0.5f, () => ended++, true));
        runner.StartCoroutine(Utils.ScaleItem(b, new Vector3(3, 3, 3), 0.5f, () => ended++));
        runner.StartCoroutine(Utils.DoOverTime(0.5f, t => last = t, () => ended++));
        runner.StartCoroutine(Utils.DoOverUnscaledTime(0.5f, t => lastUnscaled = t, () => ended++));
        runner.StartCoroutine(Utils.CrossFade(Color.white, Color.blue, 0.5f, col => faded = col, () => ended++));
        runner.StartCoroutine(Utils.DoDelayed(0.5f, () => delayed = true));
        runner.StartCoroutine(Utils.DoAfterCondition(() => conditionMet = true, () => condition));
        runner.StartCoroutine(Wait());
        // After 29 frames, only the 0.25 s MoveItem has ended. After two more frames, all six 0.5
        // s jobs have called onEnd, which makes 7, and the delayed and unscaled waits have
        // finished.
        Frames(29);
        Assert.Equal((1, false, false), (ended, delayed, waited));
        Frames(2);
        Assert.Equal((7, true, true), (ended, delayed, waited));
        Assert.Equal((right, up, right), (a.position, b.position, c.position));
        Assert.Equal(90, c.eulerAngles.z, 3);
        Assert.Equal(new Vector3(3, 3, 3), b.localScale);
        Assert.Equal(Color.blue, faded);
        // The last progress value handed to the callbacks is expected between 0.9 and 1, whether
        // time is scaled or not.
        Assert.InRange(last, 0.9f, 1);
        Assert.InRange(lastUnscaled, 0.9f, 1);
        // DoAfterCondition polls the condition each frame and runs its action only in the first
        // frame after the condition turns true.
        Assert.False(conditionMet);
        condition = true;
        Frames(1);
        Assert.True(conditionMet);
    }

    [Fact]
    public void InitSenCosFillsTheTablesForWholeDegrees()
    {
        // Calling initSenCos a second time keeps the same arrays. The tables hold 360 entries, one
        // per whole degree, so index 90 gives sin 90° = 1 and index 180 gives cos 180° = -1.
        TablaSenoCoseno.initSenCos();
        float[] sines = TablaSenoCoseno.SenArray;
        TablaSenoCoseno.initSenCos();
        Assert.Same(sines, TablaSenoCoseno.SenArray);
        Assert.Equal(360, TablaSenoCoseno.CosArray.Length);
        Assert.Equal(1, TablaSenoCoseno.SenArray[90], 5);
        Assert.Equal(-1, TablaSenoCoseno.CosArray[180], 5);
        Assert.Equal(Mathf.Sin(359 * Mathf.Deg2Rad), TablaSenoCoseno.SenArray[359]);
    }
}
