/*
 * Holds a pooled audio source's transform, GameObject and AudioSource, its owning pool, lifetime
 * counters and flags.
 */
using UnityEngine;

public class AudioSourceData
{
    public Transform TF;
    public GameObject GO;

    public AudioSource AS;

    public PoolElement<AudioSourceData> pool;

    public float LifeTime;
    public float CurLifeTime;
    public bool UnscaleTime;
    public bool IsPool = false;
    public bool UnLimit = false;
    public int ID = -1;
}
