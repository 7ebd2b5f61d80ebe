// The host's part, which Unity plays in the game: lays out the scenes "Start" and "Trippy" with the
// values a Unity scene would hold, feeds timed presses as input, runs frames on the stand-in engine
// (stubs/UnityEngine) and prints what happens, each line led by the game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Assets.Scripts.MusicSync;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>One line of the input file: a button or key pressed at Time, an arrow key held Hold seconds.</summary>
public record Press(float Time, string Name, float Hold);

public static class Game
{
    public const float FrameTime = 1 / 60f;
    public static GameObject Rocket;
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    private static readonly HashSet<Note> _shownNotes = new HashSet<Note>();
    private static TextWriter _output;
    private static NoteSpwaner _spawner;
    private static TextMeshProUGUI _healthText;
    private static string _shownHealth;
    private static GameObject _gameOverScreen, _winScreen;
    private static bool _gameOverShown, _winShown;

    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- INPUT SECONDS");
            return 2;
        }
        List<Press> presses;
        float seconds;
        try
        {
            presses = Parse(File.ReadAllLines(args[0]));
            seconds = float.Parse(args[1], Invariant);
        }
        catch (FormatException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        Setup(Console.Out);
        SceneManager.LoadScene("Start");
        Run(presses, seconds);
        if (Rocket != null) Print("rocket at " + Rocket.transform.position);
        return 0;
    }

    /// <summary>Reads lines of the form "SECONDS NAME [HOLD]"; blank lines are skipped.</summary>
    public static List<Press> Parse(string[] lines)
    {
        var presses = new List<Press>();
        for (int i = 0; i < lines.Length; i++)
        {
            var parts = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            float time = 0, hold = 0;
            if (parts.Length < 2 || parts.Length > 3 || !float.TryParse(parts[0], NumberStyles.Float, Invariant, out time)
                || parts.Length == 3 && !float.TryParse(parts[2], NumberStyles.Float, Invariant, out hold))
            {
                throw new FormatException($"input line {i + 1}: expected SECONDS NAME [HOLD], got \"{lines[i]}\"");
            }
            presses.Add(new Press(time, parts[1], hold));
        }
        return presses;
    }

    /// <summary>Starts a new run: clock at 0, an empty scene, Random seeded, the two scenes registered.</summary>
    public static void Setup(TextWriter output)
    {
        _output = output;
        Engine.Reset();
        UnityEngine.Random.InitState(164);
        _shownNotes.Clear();
        _spawner = null;
        Rocket = null;
        Debug.Output = Print;
        SceneManager.Scenes["Start"] = LayOutStart;
        SceneManager.Scenes["Trippy"] = LayOutTrippy;
    }

    /// <summary>Runs frames at 60 a second until the game time reaches the given seconds.</summary>
    public static void Run(IList<Press> presses, float seconds)
    {
        while (Time.time < seconds - FrameTime / 2)
        {
            float from = Time.time, to = from + FrameTime;
            Input.Down.Clear();
            Input.Held.Clear();
            foreach (var press in presses)
            {
                if (press.Time >= from && press.Time < to) Input.Down.Add(press.Name);
                if (press.Time < to && press.Time + press.Hold > from && Enum.IsDefined(typeof(KeyCode), press.Name))
                {
                    Input.Held.Add(Enum.Parse<KeyCode>(press.Name));
                }
            }
            Engine.Frame(FrameTime);
            Observe();
        }
    }

    public static void Print(string line)
    {
        _output.WriteLine($"{Time.time.ToString("F2", Invariant),7}  {line}");
    }

    private static void Observe()
    {
        foreach (var note in _spawner?._notes ?? new List<Note>())
        {
            if (_shownNotes.Add(note)) Print($"note {note.Key} at {note.transform.position}");
        }
        if (_healthText != null && _healthText.text != _shownHealth) Print(_shownHealth = _healthText.text);
        if (!_gameOverShown && _gameOverScreen?.activeSelf == true)
        {
            _gameOverShown = true;
            Print("game-over screen");
        }
        if (!_winShown && _winScreen?.activeSelf == true)
        {
            _winShown = true;
            Print("win screen");
        }
    }

    private static void LayOutStart()
    {
        Print("scene Start");
        new GameObject("StartScreen").AddComponent<StartSceneTransition>();
    }

    /// <summary>
    /// Notes spawn 24 units along z, 8 beats at 3 units a beat from the rocket at z 0, so a press as a
    /// note reaches the rocket scores Perfect; a note that was not hit is missed at the NoteLine behind it.
    /// </summary>
    private static void LayOutTrippy()
    {
        Print("scene Trippy");
        var conductor = new GameObject("Conductor");
        conductor.AddComponent<AudioSource>();
        conductor.AddComponent<Conductor>();

        _healthText = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        _shownHealth = null;
        _gameOverScreen = new GameObject("GameOverSCreen");
        _gameOverScreen.SetActive(false);
        _winScreen = new GameObject("WinScreen");
        _winScreen.SetActive(false);
        _gameOverShown = _winShown = false;
        var health = new GameObject("HealthDings").AddComponent<HealthDings>();
        health.Text = _healthText;
        health.GameOverSCreen = _gameOverScreen;
        health.WinScreen = _winScreen;

        new GameObject("RhythmInput").AddComponent<RhythmInput>();
        var note = new GameObject("Note", prefab: true);
        note.AddComponent<Note>();
        note.AddComponent<Renderer>();
        AddBox(note, 0.5f, 0.5f, 0.5f);
        _spawner = Place("NoteSpwaner", 0, 0, 24).AddComponent<NoteSpwaner>();
        _spawner.Note = note;
        _spawner._notes = new List<Note>();

        Rocket = Place("Rocket", 0, 0, 0);
        Rocket.tag = "Player";
        Rocket.AddComponent<RocketSenpai>();
        AddBox(Rocket, 0.6f, 0.4f, 1);
        var noteLine = Place("NoteLine", 0, 0, -1.5f);
        noteLine.tag = "NoteLine";
        AddBox(noteLine, 10, 10, 0.2f);

        var asteroids = Place("AsteroidSpawner", 0, 0, 40).AddComponent<AsteroidSpawner>();
        asteroids.Assteroids = new[] { AsteroidPrefab("Asteroid", 1), AsteroidPrefab("Asteroid2", 1.5f) };
        Place("Piri", -3, 1.5f, 4).AddComponent<PiriSenpai>();
        var ring = Place("SyncedRotation", 0, 0, 30);
        ring.AddComponent<SyncedRotation>();
        ring.AddComponent<Renderer>();
    }

    private static GameObject AsteroidPrefab(string name, float size)
    {
        var asteroid = new GameObject(name, prefab: true);
        asteroid.AddComponent<Asteroid>();
        var rotator = asteroid.AddComponent<RandomRotator>();
        typeof(RandomRotator).GetField("tumble", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rotator, 5f);
        asteroid.AddComponent<Rigidbody>();
        asteroid.AddComponent<Renderer>();
        AddBox(asteroid, size, size, size);
        return asteroid;
    }

    private static GameObject Place(string name, float x, float y, float z)
    {
        var obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, z);
        return obj;
    }

    private static void AddBox(GameObject obj, float x, float y, float z)
    {
        obj.AddComponent<Collider>().size = new Vector3(x, y, z);
    }
}
