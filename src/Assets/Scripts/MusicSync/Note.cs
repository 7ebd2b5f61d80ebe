/*
 * Moves a note along z in step with the conductor's beat clock, gives it a random key and matching
 * color, and applies scoring and health effects when it is hit or touches a trigger. Start must
 * run before Update, since the start position, start beat and loop baseline all come from there.
 * Collisions hand the note back to the spawner.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.MusicSync
{
    public class Note : MonoBehaviour
    {
        private int BeatsPerUnit = 4;

        public ControllerKey Key { get; private set; }

        private int _loopsSinceStart = 0;
        private int _loopStart;
        private int Speed = 3;

        private float _beatsTillDeath = 8f;
        private Vector3 _startPos;
        private float _startTime; // Time since the start of Conductor in beats


        private void Start()
        {
            _startPos = transform.position;
            _startTime = Conductor.Instance.SongPositionInBeats;
            // Integer Random.Range excludes the upper bound, so only 0 or 1 is picked, meaning A
            // or B.
            Key = (ControllerKey)UnityEngine.Random.Range(0, 2);
            SetColor();


            _loopStart = Conductor.Instance.CompletedLoops;
        }

        private void SetColor()
        {
            var color = (Key == ControllerKey.A) ? Color.green : Color.red;
            GetComponent<Renderer>().material.SetColor("_BaseColor", color);
        }

        private void Update()
        {
            // Adds at most one per frame, so several loops completing at once are counted over
            // several frames.
            if (Conductor.Instance.CompletedLoops - _loopStart != _loopsSinceStart)
            {
                _loopsSinceStart += 1;
            }
            float songPosInBeats = Conductor.Instance.SongPositionInBeats - _startTime;

            // Position follows song beats, not frame time: 2 beats after spawn at Speed 3 gives z
            // = startZ - 6.
            transform.position = new Vector3(transform.position.x, transform.position.y, _startPos.z - (songPosInBeats * Speed));
        }

        internal void WasHit()
        {
            float z = transform.position.z;
            // Lower z scores higher: z 0.1 gives 10, z 0.3 gives 5, z 0.6 gives 1.
            if (z < 0.2f)
            {
                HealthDings.Instance.NoteBonus(10);
                Debug.Log("Perfect Hit");
            }
            else if (z < .5f)
            {
                HealthDings.Instance.NoteBonus(5);
                Debug.Log("Good Hit");
            }
            else
            {
                HealthDings.Instance.NoteBonus(1);
                Debug.Log("Bad Hit");
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Player is checked first and returns, so a note touching both triggers is scored only
            // once.
            if (other.tag.Equals("Player"))
            {
                NoteSpwaner.Instance.RemoveNote(this);
                NoteSpwaner.Instance.Play();
                HealthDings.Instance.NoteBonus(10);
                Debug.Log("Gotit");
                return;
            }
            if (other.tag.Equals("NoteLine"))
            {
                NoteSpwaner.Instance.RemoveNote(this);
                HealthDings.Instance.AssHit();
                NoteSpwaner.Instance.Play();
                return;

            }
        }
    }
}

public enum ControllerKey
{
    A, B
}
