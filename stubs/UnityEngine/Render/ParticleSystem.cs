// Stand-in for Unity's ParticleSystem: keeps settings and play state on game time (non-looping: alive for `duration`), emits nothing; written from this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
                // Set even while the system plays here; Unity reports an error when duration is
                // changed on a system that is still playing.
                set { system.durationValue = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            public bool playOnAwake
            {
                get { return system.playOnAwake; }
                set { system.playOnAwake = value; }
            }

            public Color startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }

            public float startSize
            {
                get { return system.startSize; }
                set { system.startSize = value; }
            }

            public float startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }

            public float startSpeed
            {
                get { return system.startSpeed; }
                set { system.startSpeed = value; }
            }
        }

        internal float durationValue = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float playbackSpeed = 1f;
        bool playing;
        bool paused;
        float startedAt;
        float pausedElapsed;
        int emitted;

        public float duration
        {
            get { return durationValue; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        float Elapsed
        {
            get { return paused ? pausedElapsed : (Time.time - startedAt) * playbackSpeed; }
        }

        bool Running
        {
            get { return playing && (loop || Elapsed < durationValue); }
        }

        public bool isPlaying
        {
            get { return Running && !paused; }
        }

        public bool isStopped
        {
            get { return !Running; }
        }

        public float time
        {
            get
            {
                if (!playing)
                    return 0f;
                float e = Elapsed;
                if (loop)
                    return durationValue > 0f ? e % durationValue : 0f;
                return Mathf.Min(e, durationValue);
            }
            set
            {
                if (paused)
                    pausedElapsed = value;
                else
                    startedAt = Time.time - value / (playbackSpeed != 0f ? playbackSpeed : 1f);
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null)
                return new[] { this };
            return GetComponentsInChildren<ParticleSystem>();
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps.PlaySelf();
        }

        void PlaySelf()
        {
            if (paused && playing)
            {
                paused = false;
                time = pausedElapsed;
                return;
            }
            if (Running)
                return;
            playing = true;
            paused = false;
            startedAt = Time.time;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                // Playback stops at once here; Unity's default stop only ends emission, so
                // existing particles live on until their lifetime ends.
                ps.playing = false;
                ps.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.Running && !ps.paused)
                {
                    ps.pausedElapsed = ps.Elapsed;
                    ps.paused = true;
                }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps.emitted = 0;
        }

        /// <summary>
        /// Only play state counts here, and startLifetime is ignored; Unity's IsAlive stays true
        /// after stopping or after duration while particles are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.Running)
                    return true;
            return false;
        }

        void OnEnable()
        {
            if (playOnAwake)
            {
                playing = false;
                PlaySelf();
            }
        }

        void OnDisable()
        {
            playing = false;
            paused = false;
            emitted = 0;
        }
    }
}
