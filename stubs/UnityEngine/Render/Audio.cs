// Stand-in for the Unity engine's AudioClip and AudioSource (not the engine): silent; a source plays for its
// clip's length over the pitch, counted in unscaled time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>
        /// channels and stream are ignored, so the clip keeps no channel count; length still works
        /// out as in Unity, where samples counts per channel, e.g. 44100 samples at 22050 Hz give 2
        /// seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.frequency = frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        private bool mPlaying;
        private float mStartTime;

        private float Elapsed { get { return (Time.unscaledTime - mStartTime) * Math.Abs(pitch); } }

        public bool isPlaying
        {
            get { return mPlaying && clip != null && isActiveAndEnabled && (pitch == 0f || Elapsed < clip.length); }
        }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get { return isPlaying ? Elapsed : 0f; }
        }

        public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } }

        public void Play()
        {
            mPlaying = true;
            mStartTime = Time.unscaledTime;
        }

        public void Stop()
        {
            mPlaying = false;
        }

        private void OnDisable()
        {
            mPlaying = false;
        }
    }
}
