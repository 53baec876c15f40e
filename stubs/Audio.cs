// Stand-in for Unity's audio types: clips with a length, sources that play on the game clock, and mixer snapshots; no sound is made.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples;
        public int channels;
        public int frequency;

        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0) throw new ArgumentException("lengthSamples must not be negative");
            if (channels < 1) throw new ArgumentException("channels must be at least 1");
            if (frequency < 1) throw new ArgumentException("frequency must be at least 1");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public static class AudioSettings
    {
        public static double dspTime => EngineHost.realTime;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        float _pitch = 1f;
        bool playing;
        // The dsp time at which the clip's start would have played at the current pitch.
        double startTime;

        public float pitch
        {
            get => _pitch;
            set
            {
                // Keeps the part already played, so a pitch change only affects what is left.
                double now = AudioSettings.dspTime;
                if (playing && now > startTime)
                {
                    double played = (now - startTime) * Rate(_pitch);
                    startTime = now - played / Rate(value);
                }
                _pitch = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (loop) return true;
                return AudioSettings.dspTime < startTime + clip.length / Rate(_pitch);
            }
        }

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        public void PlayScheduled(double time)
        {
            startTime = time;
            playing = true;
        }

        public void Stop() => playing = false;

        static double Rate(float p) => p > 0f ? p : 1.0;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        // The snapshot the mixer is on (or moving to); the host may set it back to null.
        public static AudioMixerSnapshot current;

        public void TransitionTo(float timeToReach)
        {
            if (current == this) return;
            current = this;
            EngineHost.Log("[mixer] " + name);
        }
    }
}
