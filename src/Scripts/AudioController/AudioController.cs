/*
 * Each registered source gets an increasing integer ID. SetVolume mutes it according to the music
 * or sound volume, and UpdateVolumes applies this again whenever either setting changes. Free
 * sources come from a pool under a DontDestroyOnLoad object made on first use. Its Updater counts
 * each one-shot's lifetime and, when that runs out, unregisters the source, stops it and returns
 * it to the pool. RegisterFreeSource hands a pooled source to a caller outside that countdown.
 */
using System.Collections.Generic;
using UnityEngine;

//Registry of the game's AudioSources: they are muted while SoundVolume (MusicVolume for music) is 0,
//whatever volume their owners set; Pause pauses them all. One-shot sounds are played by pooled free sources.
public static class AudioController
{
    /// <summary>
    /// Registry entry: the source, and whether the music volume or the sound volume decides its
    /// mute.
    /// </summary>
    private class RegisteredSource
    {
        public AudioSource AS;
        public bool IsMusic;
    }

    /// <summary>
    /// Pool factory: each new element is a fresh GameObject with an AudioSource under root, marked
    /// as pooled.
    /// </summary>
    private class SourceFactory : IFactoryElement<AudioSourceData>
    {
        public bool CreateElement(out AudioSourceData elem)
        {
            GameObject go = new GameObject("AudioSource");
            go.transform.parent = root;
            elem = new AudioSourceData { GO = go, TF = go.transform, AS = go.AddComponent<AudioSource>(), pool = pool, IsPool = true };
            return true;
        }
    }

    private class Updater : MonoBehaviour
    {
        void Update()
        {
            // Lifetimes do not advance while paused, so paused one-shots are not cut short.
            if (!paused) UpdateLifeTime();
        }
    }

    private static float musicVolume = 1f;
    private static bool paused;
    private static int lastID;
    private static Dictionary<int, RegisteredSource> sources = new Dictionary<int, RegisteredSource>();
    private static List<AudioSourceData> playing = new List<AudioSourceData>();
    private static PoolElement<AudioSourceData> pool;
    private static Transform root;

    //The player's setting, kept in the profile.
    public static float SoundVolume
    {
        get { return StaticData.PD.Sound; }
        set
        {
            // The profile keeps an int, so fractions are truncated: 0.7 is stored as 0 and mutes
            // every sound source.
            StaticData.PD.Sound = (int)value;
            StaticData.PD.SaveOneElement("Sound");
            UpdateVolumes();
        }
    }

    public static float MusicVolume
    {
        get { return musicVolume; }
        set
        {
            musicVolume = value;
            UpdateVolumes();
        }
    }

    public static int RegisterSource(AudioSource source, bool isMusic)
    {
        RegisteredSource registered = new RegisteredSource { AS = source, IsMusic = isMusic };
        // IDs start at 1 and are never reused while the program runs.
        sources.Add(++lastID, registered);
        SetVolume(registered);
        // A source registered during a pause is paused too, to match the rest.
        if (paused) source.Pause();
        return lastID;
    }

    public static void UnRegisterSource(int id)
    {
        RegisteredSource registered;
        if (!sources.TryGetValue(id, out registered)) return;
        // Unmuted before it is forgotten, so a source its owner keeps using is not left silent.
        if (registered.AS != null) registered.AS.mute = false;
        sources.Remove(id);
    }

    //A new source of its own for the caller, kept until the scene ends.
    public static void RegisterFreeSource(out AudioSource source, bool isMusic)
    {
        AudioSourceData data = GetFreeSource();
        // UnLimit marks the source as the caller's; it never enters playing, so no lifetime
        // returns it to the pool.
        data.UnLimit = true;
        source = data.AS;
        data.ID = RegisterSource(source, isMusic);
    }

    //type 0: a sound of the world at pos; other types (voices, interface) play flat.
    //lifeTime < 0: the clip's length.
    public static void PlaySoundAtPosition(AudioClip clip, Vector3 pos, int type = 0, float volume = 1f, float lifeTime = -1f)
    {
        if (clip == null) return;
        AudioSourceData data = GetFreeSource();
        data.UnLimit = false;
        data.TF.position = pos;
        data.AS.clip = clip;
        data.AS.loop = false;
        data.AS.spatialBlend = type == 0 ? 1f : 0f;
        data.AS.volume = volume;
        // Example: a 2.5 s clip with lifeTime -1 goes back to the pool once UpdateLifeTime has
        // counted 2.5 s.
        data.LifeTime = lifeTime < 0f ? clip.length : lifeTime;
        data.CurLifeTime = 0f;
        data.AS.Play();
        data.ID = RegisterSource(data.AS, false);
        playing.Add(data);
    }

    public static void Pause(bool state)
    {
        paused = state;
        foreach (RegisteredSource registered in sources.Values)
        {
            if (registered.AS == null) continue;
            if (state) registered.AS.Pause();
            else registered.AS.UnPause();
        }
    }

    private static void SetVolume(RegisteredSource registered)
    {
        registered.AS.mute = (registered.IsMusic ? musicVolume : SoundVolume) == 0f;
    }

    private static void UpdateVolumes()
    {
        foreach (RegisteredSource registered in sources.Values)
        {
            if (registered.AS != null) SetVolume(registered);
        }
    }

    private static AudioSourceData GetFreeSource()
    {
        if (root == null)
        {
            root = new GameObject("AudioController").AddComponent<Updater>().transform;
            Object.DontDestroyOnLoad(root.gameObject);
            pool = new PoolElement<AudioSourceData>(new SourceFactory());
            playing.Clear();
        }
        AudioSourceData data;
        // Skips pooled elements whose GameObject has been destroyed and takes the next one.
        do pool.GetElement(out data);
        while (data.GO == null);
        return data;
    }

    private static void UpdateLifeTime()
    {
        // Walks backwards so RemoveAt does not skip the following entry.
        for (int i = playing.Count - 1; i >= 0; i--)
        {
            AudioSourceData data = playing[i];
            data.CurLifeTime += data.UnscaleTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (data.CurLifeTime < data.LifeTime) continue;

            playing.RemoveAt(i);
            UnRegisterSource(data.ID);
            data.AS.Stop();
            pool.ReturnElement(data);
        }
    }
}
