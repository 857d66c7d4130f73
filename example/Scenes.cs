// The example host's scenes: what the editor's scene files would hold, built in code from the
// real classes of src/ with every reference set. Blank sprites and silent clips stand in for art
// and sound. Units: the camera shows 13.3 x 10 around the origin; the shooter is at the bottom.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register() => SceneManager.Register(MainScene, Level1, Level2);

    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, float x, float y, Transform parent = null, string tag = "Untagged") where T : Component, new() =>
        Make(name, x, y, parent, tag).AddComponent<T>();

    static CircleCollider2D Circle(GameObject go, float radius)
    {
        var circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        return circle;
    }

    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var button = Add<Button>(name, 0, 0, parent);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static AudioClip Silence(float seconds) => AudioClip.Create("silence", (int)(seconds * 44100), 1, 44100, false);

    static void MainScene()
    {
        Add<Camera>("Main Camera", 0, 0, tag: "MainCamera");
        var game = Add<GameController>("GameController", 0, 0);

        var goal = Make("Goal", 0, 4, tag: "Goal");
        Circle(goal, 0.5f);
        game.GoalOn = Add<SpriteRenderer>("GoalOn", 0, 0, goal.transform);
        game.GoalRay = Add<SpriteRenderer>("GoalRay", 0, 0, goal.transform);
        game.GoalRay.gameObject.AddComponent<rotate>();
        game.GoalOff = Add<SpriteRenderer>("GoalOff", 0, 0, goal.transform);
        game.GoalOffGlow = Add<SpriteRenderer>("GoalOffGlow", 0, 0, goal.transform);
        goal.SetActive(false);

        var shooter = Add<RayShooter>("RayShooter", 0, -4);
        game.rayShooter = shooter;
        shooter.visualizer = Add<LineRenderer>("Visualizer", 0, 0, shooter.transform);
        shooter.powerBar = Add<Image>("PowerBar", 0, -0.6f, shooter.transform);
        var ray = Make("Ray", 0, 0, shooter.transform, "Ray");
        var light = ray.AddComponent<LightRay>();
        light.speed = 5;
        light.rbody = ray.AddComponent<Rigidbody2D>();
        light.cCollirder = Circle(ray, 0.1f);
        light.trail = Trail("Trail", ray.transform, 0.5f);
        light.glowTrail = Trail("GlowTrail", ray.transform, 0.8f);
        light.oscillator = Add<SineMotion>("Wave", 0, 0, ray.transform);
        light.oscillator.amplitudeX = 0.2f;
        ray.SetActive(false);
        shooter.rayPrefab = ray;

        game.levelText = Add<Text>("LevelText", 0, 2);
        game.levelText.color = new Color(1, 1, 1, 0);
        game.levelText.gameObject.SetActive(false);

        var menu = Make("LevelSelectMenu", 0, 0);
        var template = Button("LevelButton", menu.transform, null).gameObject;
        Add<Text>("Label", 0, 0, template.transform);
        template.SetActive(false);
        menu.AddComponent<LevelSelect>().levelButtonItem = template;
        menu.SetActive(false);
        game.levelSelectMenu = menu;

        game.levelSelectButton = Button("LevelSelectButton", null, game.ShowLevelSelect).gameObject;
        game.levelSelectButton.SetActive(false);

        var intro = Make("IntroMenu", 0, 0);
        var play = Button("PlayButton", intro.transform, game.OnPressPlay).gameObject;
        var glow = play.AddComponent<Glow>();
        glow.graphic = play.AddComponent<Image>();
        glow.delay = 0.5f;
        glow.maxScale = new Vector2(1.1f, 1.1f);
        glow.minScale = new Vector2(1, 1);
        intro.SetActive(false);
        game.introMenu = intro;

        game.gemOn = new Sprite();
        game.gemOff = new Sprite();
        for (int i = 0; i < game.gemRends.Length; i++) game.gemRends[i] = Add<SpriteRenderer>("Gem" + i, i - 1, 4.8f);

        Circle(Make("Boundary", 0, 0, tag: "Boundary"), 7);
        Add<FollowLight2d>("Light", 0, 0).toFollow = shooter.gameObject;
    }

    static TrailRenderer Trail(string name, Transform ray, float time)
    {
        var trail = Add<TrailRenderer>(name, 0, 0, ray);
        trail.time = time;
        trail.gameObject.AddComponent<SortingLayerChanger>().LayerName = "Rays";
        return trail;
    }

    static void Level1() => Settings(1, Config.RayColor.Red, Config.RayColor.Green, Config.RayColor.Blue);

    /// <summary>
    /// A ray shot up meets the green Filter, then the Mirror, which sends it left to the Prism; the
    /// Prism turns it up and bends it to the goal. The Speaker's waves turn the Gate beside it.
    /// </summary>
    static void Level2()
    {
        Settings(2, Config.RayColor.Green);
        Element("Filter", 0, -2.5f, 0, "Filter", 0.3f).filterColor = Config.RayColor.Green;

        var mirror = Element("Mirror", 0, -1, 225, "Untagged", 0, 225, 45);
        Circle(Make("Front", 0.3f, 0, mirror.transform, "Mirror"), 0.15f);
        Circle(Make("Back", -0.3f, 0, mirror.transform, "MirrorBack"), 0.15f);

        Element("Prism", -3, -1.344f, 45, "Prism", 0.4f);
        Element("Gate", 3, 0.5f, 0, "Untagged", 0.3f, 0, 90);

        var speaker = Add<Speaker>("Speaker", 3, 2);
        speaker.audioSource = speaker.gameObject.AddComponent<AudioSource>();
        speaker.preLoop = Silence(1);
        speaker.loop = Silence(18);
        speaker.bigWave = Add<ParticleSystem>("BigWave", 0, 0, speaker.transform);
        speaker.smallWave = Add<ParticleSystem>("SmallWave", 0, 0, speaker.transform);
        speaker.bigWave.main.duration = speaker.smallWave.main.duration = 1;
        speaker.ring = Add<SpriteRenderer>("Ring", 0, 0, speaker.transform);
        speaker.ring.gameObject.AddComponent<Rotator>();
        speaker.cCollider = Circle(Make("Wave", 0, 0, speaker.transform, "SpeakerWave"), 0.5f);
        speaker.cCollider.gameObject.SetActive(false);
        speaker.smallWaveRadius = 1.5f;
        speaker.bigWaveRadius = 2.5f;
    }

    static void Settings(int number, params Config.RayColor[] goals)
    {
        var settings = Add<LevelSettings>("LevelSettings", 0, 0);
        settings.LevelNumber = number;
        settings.GoalColors = goals;
    }

    /// <summary>An element with sfx, turned to angle, with a trigger circle of that radius unless it is 0.</summary>
    static LevelElement Element(string name, float x, float y, float angle, string tag, float radius, params float[] rotations)
    {
        var element = Add<LevelElement>(name, x, y, tag: tag);
        element.transform.localEulerAngles = new Vector3(0, 0, angle);
        element.Rotations = rotations.Length > 0 ? rotations : new[] { angle };
        element.sfx = element.gameObject.AddComponent<AudioSource>();
        element.sfxClips = new[] { Silence(0.5f), Silence(0.8f) };
        if (radius > 0) Circle(element.gameObject, radius);
        return element;
    }
}
