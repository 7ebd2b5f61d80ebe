/*
 * Drives the game scripts through Game's setup and frame loop: every test runs whole frames with
 * presses fed as Input, then reads the scripts' static instances, the scene objects and the lines
 * Game printed into _log. Helpers only move the clock forward to an absolute game time. Timings
 * are worked out in beats from SongStart and SecondsPerBeat, so asserts sit a fraction of a beat
 * either side of an event.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.MusicSync;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Runs the game as the example does: its scenes, its frame loop at 60 frames a second, presses fed as
/// Input. "Trippy" loads at the end of the first frame and the song starts on the second, at 1/30 s.
/// </summary>
public class GameTests
{
    private const float SongStart = 1 / 30f;
    /// <summary>
    /// 164 beats a minute gives about 0.366 s a beat, so the 8 beats a note takes to reach the
    /// rocket last about 2.93 s.
    /// </summary>
    private const float SecondsPerBeat = 60 / 164f;
    private readonly StringWriter _log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance per test, and Setup resets the static clock, scenes, Random seed
    /// and Game's tracking, so each test replays the same seeded run.
    /// </summary>
    public GameTests()
    {
        Game.Setup(_log);
        SceneManager.LoadScene("Trippy");
    }

    private string Log => _log.ToString();

    /// <summary>
    /// Runs frames until the game time is within half a frame of until, so an until already passed
    /// runs nothing; presses count only in frames of this call.
    /// </summary>
    private static void Play(float until, params Press[] presses)
    {
        Game.Run(presses, until);
    }

    private static void PlayOneFrame()
    {
        Play(Time.time + Game.FrameTime);
    }

    private static HealthDings WithoutDrain()
    {
        // 0.05 s is three frames, so Trippy is laid out and its scripts have started before the
        // drain is set to zero; health then changes only through hits and collisions.
        Play(0.05f);
        HealthDings.Instance.LostHealthPerSecond = 0;
        return HealthDings.Instance;
    }

    private static string ButtonFor(ControllerKey key) => key == ControllerKey.A ? "Fire1" : "Fire2";

    [Fact]
    public void AnyKeyOnTheStartScreen_LoadsTrippy()
    {
        // This replaces the Trippy load the constructor queued, since LoadScene keeps only the
        // last name.
        SceneManager.LoadScene("Start");
        var press = new Press(0.5f, "Space", 0);
        // The press at 0.5 falls in no frame up to 0.4, so Start stays; the next Play runs the
        // frame holding it.
        Play(0.4f, press);
        Assert.Contains("scene Start", Log);
        Assert.DoesNotContain("scene Trippy", Log);
        Play(0.6f, press);
        Assert.Contains("scene Trippy", Log);
    }

    [Fact]
    public void Conductor_CountsBeatsAndLoopsAt164Bpm_AndChangesColourOnEachBeat()
    {
        Play(3f);
        var conductor = Conductor.Instance;
        // At 3 s, (3 - 0.033) / 0.366 is about 8.11 beats: two 4-beat loops done and about 0.03
        // into the third.
        var beats = (Time.time - SongStart) / SecondsPerBeat;
        Assert.Equal(beats, conductor.SongPositionInBeats, 2);
        Assert.Equal(2, conductor.CompletedLoops);
        Assert.Equal((beats - 8) / 4, conductor.LoopPositionInAnalog, 2);
        var colour = conductor.TestColor;
        // 8.9 and 9.1 beats straddle beat 9, so the colour must hold until it and change just
        // after.
        Play(SongStart + 8.9f * SecondsPerBeat);
        Assert.Equal(colour, conductor.TestColor);
        Play(SongStart + 9.1f * SecondsPerBeat);
        Assert.NotEqual(colour, conductor.TestColor);
    }

    [Fact]
    public void Notes_SpawnOnThePatternsGaps_WithColouredKeys_AndFly3UnitsABeat()
    {
        Play(SongStart + 6.5f * SecondsPerBeat);
        var notes = NoteSpwaner.Instance._notes;
        var beats = Conductor.Instance.SongPositionInBeats;
        Assert.Equal(4, notes.Count);
        for (int i = 0; i < notes.Count; i++)
        {
            // Note i was at z 24 at beat i; the upper slack of 0.15 covers one frame of lag, 3
            // units times 0.0456 beat, about 0.14.
            Assert.InRange(notes[i].transform.position.z, 24 - 3 * (beats - i) - 0.01f, 24 - 3 * (beats - i) + 0.15f);
            var colour = notes[i].Key == ControllerKey.A ? Color.green : Color.red;
            Assert.Equal(colour, notes[i].GetComponent<Renderer>().material.GetColor("_BaseColor"));
        }
        Play(SongStart + 7.1f * SecondsPerBeat);
        // Four notes by beat 6.5 and a fifth by 7.1, so none spawned between the fourth, at beat
        // 3, and beat 6.5.
        Assert.Equal(5, notes.Count);
    }

    // A press is judged by the note's z in the frame before: about 0.08, 0.36 and 3.5 here.
    [Theory]
    [InlineData(2.95f, "Perfect Hit", 10)]
    [InlineData(2.92f, "Good Hit", 5)]
    [InlineData(2.51f, "Bad Hit", 1)]
    public void RightButton_HitsTheOldestNote_ScoringByHowCloseItIs(float time, string score, int bonus)
    {
        var health = WithoutDrain();
        // Stops just before the press so the oldest note and the health before the hit are read;
        // the press then falls in the next frame.
        Play(time - 0.02f);
        var oldest = NoteSpwaner.Instance._notes[0];
        var before = health.CurrentHealth;
        Play(time + 0.01f, new Press(time, ButtonFor(oldest.Key), 0));
        Assert.Contains(score, Log);
        Assert.Equal(before + bonus, health.CurrentHealth);
        Assert.DoesNotContain(oldest, NoteSpwaner.Instance._notes);
    }

    [Fact]
    public void WrongButton_OrAPressWithNoNote_DoesNothing()
    {
        // On the song's first frame RhythmInput runs before the spawner makes the first note.
        Play(0.04f, new Press(0.02f, "Fire1", 0), new Press(0.02f, "Fire2", 0));
        var health = WithoutDrain();
        Play(2.92f);
        var oldest = NoteSpwaner.Instance._notes[0];
        var before = health.CurrentHealth;
        // 2.94 lies between the Good and Perfect times above, so the right button would have
        // scored here.
        Play(2.95f, new Press(2.94f, ButtonFor(oldest.Key == ControllerKey.A ? ControllerKey.B : ControllerKey.A), 0));
        // The log is checked from its start, so the two early presses must not have scored either.
        Assert.DoesNotContain("Hit", Log);
        Assert.Equal(before, health.CurrentHealth);
        Assert.Same(oldest, NoteSpwaner.Instance._notes[0]);
    }

    [Fact]
    public void NoteAtTheNoteLine_CostsHealth_NoteTouchingTheRocket_GivesHealth()
    {
        var health = WithoutDrain();
        Play(0.5f);
        var notes = NoteSpwaner.Instance._notes;
        Note missed = notes[0], caught = notes[1];
        // At x 1.2, y 1.5 the note's 0.5 box misses the rocket's 0.6 by 0.4 box on x (2.4 against
        // 1.1) but still meets the 10 by 10 NoteLine.
        missed.transform.position = new Vector3(1.2f, 1.5f, missed.transform.position.z);
        caught.transform.position = new Vector3(0, 0, caught.transform.position.z);
        var before = health.CurrentHealth;
        // The missed note meets the NoteLine once z is below -1.15, about 3.10 s; the caught one
        // meets the rocket only when z drops under 0.75, near beat 8.75 or 3.24 s.
        Play(3.2f);
        Assert.DoesNotContain(missed, notes);
        Assert.Contains(caught, notes);
        Assert.Equal(before - 10, health.CurrentHealth);
        Play(3.4f);
        Assert.DoesNotContain(caught, notes);
        Assert.Contains("Gotit", Log);
        Assert.Equal(before, health.CurrentHealth);
    }

    [Fact]
    public void Health_DrainsToTheGameOverScreen_AndStartLoads7SecondsLater()
    {
        Play(2f);
        var health = HealthDings.Instance;
        Assert.InRange(health.CurrentHealth, 30, 31);
        Assert.Equal("Health: " + health.CurrentHealth, health.Text.text);
        while (!health.GameOverSCreen.activeSelf && Time.time < 10) PlayOneFrame();
        // The 10 s cap in the loop above ends it if the screen never shows.
        Assert.True(health.GameOverSCreen.activeSelf);
        Assert.True(health.CurrentHealth <= 0);
        var over = Time.time;
        Play(over + 6.9f);
        Assert.DoesNotContain("scene Start", Log);
        Play(over + 7.1f);
        Assert.Contains("scene Start", Log);
    }

    [Fact]
    public void WinScreen_ShowsAtThePatternsEndMarker()
    {
        var health = WithoutDrain();
        // With drain off, only missed notes and asteroids cost health; 100000 keeps them from
        // ending the run in the 154.8 s up to beat 423.
        health.CurrentHealth = 100000;
        Play(SongStart + 422.9f * SecondsPerBeat);
        Assert.False(health.WinScreen.activeSelf);
        Play(SongStart + 423.1f * SecondsPerBeat);
        Assert.True(health.WinScreen.activeSelf);
        Assert.False(health.GameOverSCreen.activeSelf);
    }

    [Fact]
    public void Rocket_MovesWithTheArrows_WithinItsRangesFromItsStart()
    {
        // Both keys are held in every frame from 1 to 3 s, since a press counts while its time
        // plus hold is past a frame's start.
        Play(3f, new Press(1, "RightArrow", 2), new Press(1, "UpArrow", 2));
        var position = Game.Rocket.transform.position;
        Assert.InRange(position.x, 0.5f - 0.15f, 0.5f + 0.15f);
        Assert.InRange(position.y, 0.3f - 0.15f, 0.3f + 0.15f);
        Play(5f);
        Assert.InRange(Game.Rocket.transform.position.x, -0.15f, 0.15f);
    }

    [Fact]
    public void AsteroidHittingTheRocket_Costs10Health()
    {
        var health = WithoutDrain();
        int before;
        // before is read just ahead of each frame, so the assert measures the drop in the frame
        // that logged Moop.
        do
        {
            before = health.CurrentHealth;
            PlayOneFrame();
        }
        while (!Log.Contains("Moop") && Time.time < 10);
        Assert.Equal(before - 10, health.CurrentHealth);
    }

    [Fact]
    public void SyncedRotation_TurnsOnceALoop_AndTakesTheBeatColour()
    {
        Play(1f);
        var conductor = Conductor.Instance;
        // Single also asserts there is exactly one SyncedRotation in the scene.
        var ring = Engine.Objects.Select(o => o.GetComponent<SyncedRotation>()).Single(r => r != null);
        // At 1 s, 0.967 s of song is 2.64 beats, 0.66 of a loop, so about 238 degrees.
        Assert.Equal(360 * conductor.LoopPositionInAnalog, ring.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(conductor.TestColor, ring.GetComponent<Renderer>().material.GetColor("_BaseColor"));
    }
}
