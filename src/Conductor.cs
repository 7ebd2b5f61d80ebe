/*
 * Tracks song position against the audio DSP clock and derives a beat count and a four-beat loop
 * phase each frame. Start sets the tempo, which also stamps the start time, and then plays the
 * clip. Update computes values only once playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Conductor : MonoBehaviour
{
    public static Conductor Instance;

    public float SongBpm;
    public float SecPerBeat;
    public float SongPosition;
    public float SongPositionInBeats;
    public float DspSongTime;
    private AudioSource _musicSource;
    private float BeatsPerLoop = 4f;
    public int CompletedLoops = 0;
    private bool _isPlaying = false;
    public float LoopPositionInAnalog;
    public Color TestColor = new Color(123,123,123);
    public float TimeSinceLastBeat = 0f;

    public float LoopPositionInBeats { get; private set; }
    private float _lastFullBeat = 1f;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        _musicSource = GetComponent<AudioSource>();
        
        AddSong(164);
        
        StartMusic();
    }

    private void CalculateBeats()
    {
        SecPerBeat = 60 / SongBpm;

        // Song position counts from this stamp, so any delay before StartMusic is included in it.
        DspSongTime = (float)AudioSettings.dspTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isPlaying)
        {
            CalculateBeatValues();
            
            // Advances by one beat per frame, so if several beats pass within one frame, catching
            // up takes several frames.
            if (SongPositionInBeats >= _lastFullBeat)
            {
                _lastFullBeat++;
                TestColor = Random.ColorHSV();
            }
        }
    }

    private void CalculateBeatValues()
    {
        SongPosition = (float)(AudioSettings.dspTime - DspSongTime);

        var oldBeat = SongPositionInBeats;
        
        SongPositionInBeats = SongPosition / SecPerBeat;
        
        // Holds the beats elapsed since the previous frame, not the time since the last beat.
        TimeSinceLastBeat = SongPositionInBeats - oldBeat;

        if (SongPositionInBeats >= ((CompletedLoops + 1) * BeatsPerLoop)) CompletedLoops++;
        
        // At 164 BPM a beat lasts about 0.366 s. At 9.5 beats with two loops done, this gives 1.5
        // beats and an analog phase of 0.375.
        LoopPositionInBeats = SongPositionInBeats - CompletedLoops * BeatsPerLoop;
        LoopPositionInAnalog = LoopPositionInBeats / BeatsPerLoop;
    }
    
    public void AddSong(float bpm)
    {
        SongBpm = bpm;
        CalculateBeats();
    }

    public void StartMusic()
    {
        _musicSource.Play();

        _isPlaying = true;
    }
}
