// Stand-in for UnityEngine.AudioSource (Unity engine, not available here): keeps what would be heard
// (clip, volume clamped to 0..1, loop, playing, and the one-shot clips in order); nothing is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] float vol = 1f;
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>The clips PlayOneShot was asked for, oldest first.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
    }
}
