// The example host: plays Unity's part for the game. It loads the main scene, reads the player's
// input as one command a line on standard input, feeds it to the scripts and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Do(line) ? Screen() : $"not done: {line} (commands: play, level N, menu, key R|G|B, drag STEPS DX, wait SECONDS; a button must be shown)");
    }

    /// <summary>Registers the scenes, loads the main one and runs its first frame.</summary>
    public static void Start()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Carries out one command; false when there is no such command or button.</summary>
    public static bool Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        GameController game = GameController.Instance;
        switch (words.FirstOrDefault())
        {
            case "play" when words.Length == 1: return Click(game.introMenu.GetComponentInChildren<Button>());
            case "level" when words.Length == 2: return Click(LevelButtons().FirstOrDefault(b => Label(b) == words[1]));
            case "menu" when words.Length == 1: return Click(game.levelSelectButton.GetComponent<Button>());
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.ReleaseKey(key);
                Engine.Frame();
                return true;
            case "drag" when words.Length == 3:
                Drag((int)Number(1), Number(2));
                return true;
            case "wait" when words.Length == 2:
                Engine.Run(Number(1));
                return true;
            default: return false;
        }
    }

    static bool Click(Button button)
    {
        if (button == null || !button.gameObject.activeInHierarchy) return false;
        button.onClick.Invoke();
        Engine.Frame();
        return true;
    }

    /// <summary>Begins at the shooter, moves dx pixels right and left in turn, a frame each, and ends.</summary>
    static void Drag(int steps, float dx)
    {
        RayShooter shooter = GameController.Instance.rayShooter;
        Camera camera = Camera.main;
        float unit = 2 * camera.orthographicSize / camera.pixelHeight;
        var pointer = new PointerEventData { position = new Vector2(camera.pixelWidth / 2f, camera.pixelHeight / 2f + shooter.transform.position.y / unit) };
        shooter.OnBeginDrag(pointer);
        for (int i = 0; i < steps; i++)
        {
            Engine.Frame();
            pointer.delta = new Vector2(i % 2 == 0 ? dx : -dx, 0);
            pointer.position += pointer.delta;
            shooter.OnDrag(pointer);
        }
        Engine.Frame();
        shooter.OnEndDrag(pointer);
        Engine.Frame();
    }

    static Button[] LevelButtons() =>
        Object.FindObjectsOfType<Button>().Where(b => b.transform.parent == GameController.Instance.levelSelectMenu.transform).ToArray();

    static string Label(Button button) => button.GetComponentInChildren<Text>().text;

    /// <summary>What the screen shows, as text.</summary>
    public static string Screen()
    {
        GameController game = GameController.Instance;
        var screen = new StringBuilder($"[{Time.time:0.00} s] shown:");
        if (game.introMenu.activeInHierarchy) screen.Append(" intro,");
        if (game.levelSelectMenu.activeInHierarchy) screen.Append($" level select [{string.Join(" ", LevelButtons().Select(Label))}],");
        if (game.levelSelectButton.activeInHierarchy) screen.Append(" in-level button,");
        LevelSettings level = Object.FindObjectOfType<LevelSettings>();
        screen.Append($"\n  level: {(level == null ? "none" : level.LevelNumber.ToString())}");
        Text text = game.levelText;
        screen.Append(text.gameObject.activeInHierarchy ? $"; text \"{text.text}\" alpha {text.color.a:0.00}" : "; text hidden");
        bool goalShown = game.GoalOn.gameObject.activeInHierarchy;
        screen.Append(goalShown ? $"; goal {game.currentGoalColor}, {(game.GoalOn.color.a > 0 ? "lit" : "unlit")}" : "; goal hidden");
        screen.Append("; gems " + string.Join(", ", game.gemRends.Select(g => (g.sprite == game.gemOn ? "on " : "off ") + Name(g.color))));
        screen.Append($"; shoot {(game.rayShooter.AllowShoot ? "allowed" : "not allowed")}");
        foreach (LightRay ray in Object.FindObjectsOfType<LightRay>())
            screen.Append($"\n  ray {ray.currentRayColor} at {(Vector2)ray.transform.position} heading {ray.direction}{(ray.speed == 0 ? ", absorbed" : "")}");
        foreach (LevelElement element in Object.FindObjectsOfType<LevelElement>())
            screen.Append($"\n  {element.gameObject.name} at {element.transform.eulerAngles.z:0} degrees");
        return screen.ToString();
    }

    static string Name(Color color)
    {
        int i = Array.FindIndex(Config.RayColors, c => c.Equals(color));
        return i >= 0 ? ((Config.RayColor)i).ToString() : color.Equals(Color.white) ? "white" : $"rgba({color.r:0.00}, {color.g:0.00}, {color.b:0.00}, {color.a:0.00})";
    }
}
