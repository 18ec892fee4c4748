// Stand-in for Unity's audio (AudioSource, AudioListener, AudioClip): play state on game time, a clip of length 0 plays until Stop, no sound; written from this project's callers.
namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void ResetRender()
        {
            AudioListener.ResetStatics();
        }
    }

    public partial class AudioClip
    {
        // Seconds; 0 for the blank placeholders (Unity's is read-only; settable here for tests and scene code).
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;

        internal static void ResetStatics()
        {
            volume = 1f;
            pause = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public int priority = 128;
        bool playing;
        bool paused;
        float startedAt;
        float pausedAt;

        float Elapsed
        {
            get { return (paused ? pausedAt : Time.time - startedAt) * Mathf.Abs(pitch); }
        }

        bool Running
        {
            get
            {
                if (!playing)
                    return false;
                if (clip == null || clip.length <= 0f || loop)
                    return true;
                return Elapsed < clip.length;
            }
        }

        public bool isPlaying
        {
            get { return Running && !paused; }
        }

        public float time
        {
            get
            {
                if (!Running)
                    return 0f;
                float e = Elapsed;
                return clip != null && clip.length > 0f ? e % clip.length : e;
            }
            set
            {
                float real = value / (pitch != 0f ? Mathf.Abs(pitch) : 1f);
                if (paused)
                    pausedAt = real;
                else
                    startedAt = Time.time - real;
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (Running && !paused)
            {
                pausedAt = Time.time - startedAt;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startedAt = Time.time - pausedAt;
            }
        }

        /// <summary>
        /// Both overloads do nothing in this stub, leaving isPlaying and time unchanged; Unity
        /// plays the clip at once, layered over whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        void OnDisable()
        {
            playing = false;
            paused = false;
        }
    }
}
