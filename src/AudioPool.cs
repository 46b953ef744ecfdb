using UnityEngine;

/// <summary>
/// Plays sounds on pooled AudioSources, so several can play at once. Each sound takes an object
/// from the pool; the object goes back when its clip has finished (PoolObject.popWhenFinished).
/// </summary>
public class AudioPool : MonoBehaviour
{
    private static AudioPool kInstance;

    public PoolMaster pool;

    public static AudioPool Instance { get { return kInstance; } }

    private void Awake()
    {
        kInstance = this;
    }

    public void Play(AudioClip clip, float volume, float pitch)
    {
        if (clip == null)
        {
            return;
        }

        PoolObject poolObject = pool.Pop();
        if (poolObject.audioSource != null)
        {
            poolObject.audioSource.volume = volume;
            poolObject.audioSource.pitch = pitch;
        }
        poolObject.Play(clip);
    }
}
