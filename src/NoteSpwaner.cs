/*
 * Spawns rhythm notes at random positions by following a hard-coded list of beat gaps against the
 * conductor's song position, and matches player presses to the oldest live note. Start builds the
 * list and takes its first entry. Each Update measures the beats elapsed since the last spawn;
 * once that reaches the current entry's gap, it instantiates the Note prefab, records it in _notes
 * and advances to the next entry. Notes leave _notes either through HitNote, which accepts only
 * the key of the first note in the list, or through RemoveNote. A negative gap ends the level by
 * reporting a win, and the static Instance set in Awake is how input code reaches the spawner.
 */
using Assets.Scripts.MusicSync;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NoteSpwaner : MonoBehaviour
{

    private int _lastLoop = 0;

    /// <summary>
    /// Whole-beat song position at which the previous note spawned; every gap is measured from
    /// here.
    /// </summary>
    private float _lastNote = 0;
    /// <summary>
    /// Beats elapsed since _lastNote, recomputed every frame from the conductor's position.
    /// </summary>
    private float _timeOnCurrentNote = 0;
    /// <summary>
    /// Index of the entry GetNextContainer will return next; it only ever grows.
    /// </summary>
    private int _levelIndex = 0;
    /// <summary>
    /// One level entry: how many beats to wait after the previous spawn before spawning the next
    /// note. A negative value marks the end of the level.
    /// </summary>
    private class NoteContainer
    {
        public float TimeTillSpawn { get; set; }

        public NoteContainer(float timeTillSpawn)
        {
            this.TimeTillSpawn = timeTillSpawn;

        }
    }
    /// <summary>
    /// Level entries in play order, built once in Start.
    /// </summary>
    private List<NoteContainer> _level;
    public GameObject Note;
    /// <summary>
    /// Spawned notes not yet hit or removed, oldest first because new ones are always appended.
    /// </summary>
    public List<Note> _notes;
    /// <summary>
    /// Singleton reference assigned in Awake; if several spawners exist, the last one to wake is
    /// the one input reaches.
    /// </summary>
    public static NoteSpwaner Instance;
    private NoteContainer _currentNote;

    /// <summary>
    /// Awake runs before any Start or Update, so Instance is set before input scripts can call
    /// HitNote.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The level must exist before the first entry is taken, and Update relies on _currentNote
        // being set here.
        _level = GetLevel();
        _currentNote = GetNextContainer();
    }
    /// <summary>
    /// Returns the entry at _levelIndex and advances the index. The list ends with a -1 marker and
    /// Update stops advancing once it holds that entry, so the index does not run past the list.
    /// </summary>
    private NoteContainer GetNextContainer()
    {
        var noteContainer = _level[_levelIndex];
        _levelIndex++;
        return noteContainer;
    }

    // Update is called once per frame
    private void Update()
    {
        // The -1 marker: on every frame after the last real note, report the win and skip all
        // spawning.
        if (_currentNote.TimeTillSpawn < 0)
        {
            HealthDings.Instance.GameWon();
            return;
        }
        // Example: with _lastNote 8 and a current gap of 4, this reaches 4 once the song position
        // hits beat 12.
        _timeOnCurrentNote = Conductor.Instance.SongPositionInBeats - _lastNote;
        // The first entry's gap of 0 makes the first note spawn on the first frame where the song
        // position is at or past the initial _lastNote of 0.
        if (_timeOnCurrentNote >= _currentNote.TimeTillSpawn)
        {
            GameObject noteGameObject = Instantiate(Note, GetRandomPosition(), Quaternion.identity);
            // Appended last, so the list stays in spawn order, which HitNote depends on.
            _notes.Add(noteGameObject.GetComponent<Note>());

            _lastLoop = Conductor.Instance.CompletedLoops;
            // Truncated to a whole beat, so the next gap counts from the beat boundary rather than
            // the exact frame time. Spawning at 12.3 stores 12, and a gap of 1 then fires at 13.0,
            // not 13.3, so frame lag does not pile up across notes.
            _lastNote = (int)Conductor.Instance.SongPositionInBeats;
            _timeOnCurrentNote = 0;
            // After the last real gap, this takes the -1 marker that is caught at the top of
            // Update.
            _currentNote = GetNextContainer();
        }
    }

    /// <summary>
    /// X falls in [-1.25, 1.25] and Y in [-0.75, 1.75], both inclusive for float Random.Range. Z
    /// copies the spawner's depth, so all notes lie in one plane.
    /// </summary>
    private Vector3 GetRandomPosition()
    {
        var randomX = Random.Range(-1.25f, 1.25f);
        var randomY = Random.Range(-.75f, 1.75f);
        var randomZ = transform.position.z;

        return new Vector3(randomX, randomY, randomZ);

    }

    /// <summary>
    /// Only the oldest live note can be hit. A press with the wrong key does nothing, and neither
    /// does a correct key meant for a newer note. The method also returns early when no notes are
    /// live.
    /// </summary>
    internal void HitNote(ControllerKey key)
    {   
        if (_notes.Count == 0)
        {
            return;
        }
        Note note = _notes.First();
        if (note.Key != key)
        {
            return;
        }

        // The note is notified first, then dropped from the list and its GameObject destroyed;
        // Unity carries out the Destroy at the end of the frame.
        note.WasHit();
        _notes.Remove(note);
        Destroy(note.gameObject);
    }

    internal void Play()
    {
    }

    /// <summary>
    /// Drops any note from the list, not only the oldest, and destroys its GameObject. After this,
    /// HitNote looks at the next note in spawn order.
    /// </summary>
    internal void RemoveNote(Note note)
    {
        _notes.Remove(note);
        Destroy(note.gameObject);
    }

    /// <summary>
    /// Builds the fixed level: 331 gaps in beats, each counted from the whole beat of the previous
    /// spawn, followed by a -1 end marker. Summing the gaps gives each note's beat offset from the
    /// first spawn; the first seven entries place notes at 0, 1, 2, 3, 7, 11 and 15.
    /// </summary>
    private List<NoteContainer> GetLevel()
    {
        var x = new List<NoteContainer>();

x.Add(new NoteContainer(0));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(4));
x.Add(new NoteContainer(4));
x.Add(new NoteContainer(4));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(2));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
x.Add(new NoteContainer(1));
// End marker: Update treats any negative gap as the end of the level.
x.Add(new NoteContainer(-1));

        return x;
    }
}
