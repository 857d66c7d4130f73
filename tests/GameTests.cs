// Tests of the game's jobs and of the rules they rest on, run as a player runs them:
// through the example host's scenes and commands, in the engine stand-in's frames.
using System.Linq;
using UnityEngine;
using Xunit;
using static Config.RayColor;
using Object = UnityEngine.Object;

/// <summary>
/// Each test drives the game as a player would: it starts the example host afresh, then sends text
/// commands and reads the screen text that Program.Screen returns.
/// </summary>
public class GameTests
{
    readonly GameController game;

    /// <summary>
    /// Program.Start runs before each test. The controller is read after that, so
    /// GameController.Instance belongs to the fresh start.
    /// </summary>
    public GameTests()
    {
        Program.Start();
        game = GameController.Instance;
    }

    static void Do(params string[] commands)
    {
        // Every command must be accepted. A command that is refused fails the test, with the
        // command itself as the message.
        foreach (string command in commands) Assert.True(Program.Do(command), command);
    }

    /// <summary>
    /// Single throws when no active ray, or more than one, has that colour, so the tests keep at
    /// most one live ray per colour.
    /// </summary>
    static LightRay Ray(Config.RayColor color) => Object.FindObjectsOfType<LightRay>().Single(r => r.currentRayColor == color);

    /// <summary>
    /// Only active objects are found, and a second object with the same name makes Single throw.
    /// </summary>
    static T Named<T>(string name) where T : Component => Object.FindObjectsOfType<T>().Single(c => c.gameObject.name == name);

    [Fact]
    public void StartShowsTheIntro() => Assert.Contains("shown: intro,\n", Program.Screen());

    [Fact]
    public void PlayOpensTheLevelSelectOnceWithAButtonPerLevel()
    {
        Do("play");
        Assert.Contains("shown: level select [1 2],\n", Program.Screen());
        // Opening the level select a second time leaves alone the goal colour that was set just
        // before it.
        game.SetGoalMode(false, Blue);
        game.ShowLevelSelect();
        Assert.Equal(Blue, game.currentGoalColor);
        Do("level 2");
        Assert.Equal(2, Object.FindObjectOfType<LevelSettings>().LevelNumber);
    }

    [Fact]
    public void ALevelShowsItsFirstGoalAndTitleThenLetsThePlayerShoot()
    {
        Do("play", "level 1");
        Assert.Contains("shown: in-level button,\n  level: 1; text \"Level 1\" alpha 0.00; goal Red, unlit; gems off white, off white, off white; shoot not allowed", Program.Screen());
        // The unlit goal glow is the first ray colour scaled by 0.6.
        Assert.Equal(Config.RayColors[0] * 0.6f, game.GoalOffGlow.color);
        // The title fades to full alpha within a second. Shooting opens three seconds after the
        // level loads.
        Do("wait 1");
        Assert.Equal(1, game.levelText.color.a);
        Do("wait 2");
        Assert.Contains("text \"\" alpha 0.00; goal Red, unlit; gems off white, off white, off white; shoot allowed", Program.Screen());
        // A released key blocks shooting for a window that ends between 0.9 s and 1.1 s after the
        // shot.
        Do("key R", "wait 0.9");
        Assert.False(game.rayShooter.AllowShoot);
        Do("wait 0.2");
        Assert.True(game.rayShooter.AllowShoot);
    }

    [Fact]
    public void TheShakeSpeedPicksTheColourOfTheRayShotOnRelease()
    {
        Do("play", "level 1", "wait 3");
        Transform visualizer = game.rayShooter.visualizer.transform;
        // Drag speeds of 100, 1200 and 3000 pick Red, Green and Blue. omegaX is 20 × (index + 1):
        // 20, 40 and 60. The one-second wait reopens shooting between drags.
        foreach (var (dx, color) in new[] { (100, Red), (1200, Green), (3000, Blue) })
        {
            Do($"drag 60 {dx}");
            Assert.Equal(20 * ((int)color + 1), Ray(color).oscillator.omegaX);
            Color bar = game.rayShooter.powerBar.color;
            // The power bar must lie nearest the ray's colour, measured as the sum of absolute
            // differences over the r, g and b channels.
            Assert.Equal(Config.RayColors[(int)color], Config.RayColors.OrderBy(c => Mathf.Abs(c.r - bar.r) + Mathf.Abs(c.g - bar.g) + Mathf.Abs(c.b - bar.b)).First());
            Assert.InRange(visualizer.position.y - game.rayShooter.transform.position.y, 5, 7);
            Do("wait 1");
        }
    }

    [Fact]
    public void ADragIsIgnoredWhileShootingIsNotAllowed()
    {
        // This drag comes before the three-second opening ends. No ray appears, and the visualizer
        // stays on the shooter.
        Do("play", "level 1", "drag 20 1200");
        Assert.Empty(Object.FindObjectsOfType<LightRay>());
        Assert.Equal(game.rayShooter.transform.position, game.rayShooter.visualizer.transform.position);
    }

    [Fact]
    public void AReleasedKeyShootsARayOfItsColour()
    {
        // No level is loaded here, yet a key still shoots. Blue is index 2, so the trail takes
        // RayColors[2] and omegaX is 20 × 3 = 60.
        Do("key B");
        LightRay ray = Ray(Blue);
        Assert.Equal(Config.RayColors[2], ray.trail.startColor);
        Assert.Equal(60, ray.oscillator.omegaX);
    }

    [Fact]
    public void ARayPassesTheFilterAndIsReflectedByTheMirrorAndBentByThePrismToTheGoal()
    {
        Do("play", "level 2", "wait 3", "key G", "wait 0.2");
        LightRay ray = Ray(Green);
        // Amplitude 0.2 at omega 40 gives 0.2·sin(8) ≈ 0.198 at 0.2 s.
        Assert.Equal(0.2f * Mathf.Sin(40 * 0.2f), ray.oscillator.transform.localPosition.x, 2);
        Do("wait 0.4");
        // At 0.6 s the mirror has sent the ray straight along negative x. By 1.2 s the prism has
        // bent it to x 0.4375. By 2.7 s it has reached the goal, which stops it and shows
        // "Perfect!".
        Assert.Equal(-1, ray.direction.x, 3);
        Assert.Equal(0, ray.direction.y, 3);
        Do("wait 0.6");
        Assert.Equal(0.4375f, ray.direction.x, 3);
        Do("wait 1.5");
        Assert.Equal((0f, "Perfect!"), (ray.speed, game.levelText.text));
    }

    [Fact]
    public void TheBoundaryTheFilterAndTheMirrorsBackAbsorbRays()
    {
        // The red ray stops at the boundary near y 7.1 and loses its oscillation. A second later
        // its trail time reads about 1, and within two more seconds it is destroyed, which the
        // stub's == reports as null.
        Do("key R", "wait 2.5");
        LightRay ray = Ray(Red);
        Assert.Equal((0f, false), (ray.speed, ray.oscillator.enabled));
        Assert.InRange(ray.transform.position.y, 7.1f, 7.2f);
        Do("wait 1");
        Assert.Equal(1, ray.trail.time, 1);
        Do("wait 2");
        Assert.True(ray == null);

        // In level 2 the filter stops the blue ray near y -2.85. After Change State, the green ray
        // ends stopped with direction (0, 1), absorbed by the back of the mirror.
        Do("play", "level 2", "wait 3", "key B", "wait 1");
        Assert.Equal(0, Ray(Blue).speed);
        Assert.InRange(Ray(Blue).transform.position.y, -2.9f, -2.8f);

        ComponentTests.ContextMenu(Named<LevelElement>("Mirror"), "Change State");
        Do("wait 1", "key G", "wait 1");
        Assert.Equal((0f, new Vector2(0, 1)), (Ray(Green).speed, Ray(Green).direction));
    }

    [Fact]
    public void EachGoalTakesOneHitInOrderAndTheLastEndsTheLevel()
    {
        // In level 1 the goals run Red, Green, Blue. A green ray that arrives first stops without
        // advancing the goal. Each correct hit moves to the next colour, and the last one shows
        // "Perfect!".
        Do("play", "level 1", "wait 3", "key G", "wait 2");
        Assert.Equal((Red, 0f), (game.currentGoalColor, Ray(Green).speed));
        foreach (var (key, next) in new[] { ("R", Green), ("G", Blue) })
        {
            Do("key " + key, "wait 2");
            Assert.Equal((next, ""), (game.currentGoalColor, game.levelText.text));
        }
        Do("key B", "wait 2.5");
        Assert.Contains("text \"Perfect!\" alpha 1.00; goal Blue, lit", Program.Screen());
        // Three seconds after the last hit, the level is gone and the level select is back.
        Do("wait 3");
        Assert.Contains("shown: level select [1 2],\n  level: none; text \"\" alpha 0.00; goal hidden", Program.Screen());
    }

    [Fact]
    public void TheInLevelButtonUnloadsTheLevelAndOpensTheMenu()
    {
        // The menu button works even before the three-second opening has passed.
        Do("play", "level 1", "wait 1", "menu");
        Assert.Contains("shown: level select [1 2],\n  level: none; text hidden; goal hidden", Program.Screen());
        Assert.Equal(Green, game.currentGoalColor);
    }

    [Fact]
    public void ChangeStateTurnsAnElementToItsNextAngleAndWrapsRound()
    {
        Do("play", "level 2");
        Transform mirror = Named<LevelElement>("Mirror").transform;
        // The first turn passes about 135 at 0.25 s and ends at 45. The second ends at 225, and
        // angles read back wrapped into [0, 360).
        ComponentTests.ContextMenu(mirror.GetComponent<LevelElement>(), "Change State");
        Do("wait 0.25");
        Assert.InRange(mirror.eulerAngles.z, 125, 145);
        Do("wait 0.3");
        Assert.Equal(45, mirror.eulerAngles.z);
        ComponentTests.ContextMenu(mirror.GetComponent<LevelElement>(), "Change State");
        Do("wait 0.6");
        Assert.Equal(225, mirror.eulerAngles.z);
    }

    [Fact]
    public void APassingRayPlaysAClipButDoesNotRestartOneThatIsPlaying()
    {
        // Two green rays pass the filter 0.1 s apart. The clip is still playing at 0.15 to 0.3 s,
        // so the second ray did not restart it.
        Do("play", "level 2", "wait 3", "key G", "wait 0.1", "key G", "wait 0.3");
        LevelElement filter = Named<LevelElement>("Filter");
        Assert.Contains(filter.sfx.clip, filter.sfxClips);
        Assert.True(filter.sfx.isPlaying);
        Assert.InRange(filter.sfx.time, 0.15f, 0.3f);
    }

    [Fact]
    public void TheSpeakerLoopsAndItsWavesTurnTheGate()
    {
        // The preLoop clip plays first. By 1.5 s the looping clip is on, the small wave shows, and
        // the collider's radius has grown to between 0.8 and 1.2. By 2.5 s the collider is off and
        // the gate stands at 90. By 8.5 s the big wave shows and the gate is back at 0.
        Do("play", "level 2");
        Speaker speaker = Object.FindObjectOfType<Speaker>();
        Transform gate = Named<LevelElement>("Gate").transform;
        Assert.Equal((speaker.preLoop, true), (speaker.audioSource.clip, speaker.audioSource.isPlaying));
        Do("wait 1.5");
        Assert.Equal((speaker.loop, true, true), (speaker.audioSource.clip, speaker.audioSource.loop, speaker.audioSource.isPlaying));
        Assert.Equal((true, false, true), (speaker.smallWave.gameObject.activeSelf, speaker.bigWave.gameObject.activeSelf, speaker.cCollider.gameObject.activeSelf));
        Assert.InRange(speaker.cCollider.radius, 0.8f, 1.2f);
        Assert.InRange(speaker.ring.color.a, 0.1f, 0.9f);
        Do("wait 1");
        Assert.Equal((false, 90f), (speaker.cCollider.gameObject.activeSelf, gate.eulerAngles.z));
        Do("wait 6");
        Assert.Equal((false, true), (speaker.smallWave.gameObject.activeSelf, speaker.bigWave.gameObject.activeSelf));
        Assert.Equal(0, gate.eulerAngles.z);
    }
}
