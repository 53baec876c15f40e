// Stand-in for Unity's audio types: clips with a length, sources that play on the game clock, and mixer snapshots; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public static class AudioSettings
    {
        public static double dspTime => EngineHost.realTime;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        bool playing;
        double startTime;

        /// <summary>From Play (or a scheduled start) until the clip's length, at its pitch, has passed.</summary>
        public bool isPlaying => playing && clip != null
            && AudioSettings.dspTime < startTime + clip.length / (pitch > 0 ? pitch : 1);

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        public void PlayScheduled(double time)
        {
            startTime = time;
            playing = true;
        }

        public void Stop() => playing = false;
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
