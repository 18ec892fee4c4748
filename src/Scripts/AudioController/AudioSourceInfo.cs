/*
 * Bundles a clip, its AudioData settings and a world position for playback.
 */
using UnityEngine;

public class AudioSourceInfo
{
    public AudioClip Clip;
    public AudioData SettingsSource;

    public Vector3 Pos;
}
