/*
 * Extension that plays a clip through the shared AudioPool and does nothing for a null clip or a
 * missing pool.
 */
using UnityEngine;

public static class AudioPoolHelper
{
    public static void Play(this AudioClip audioClip, float volume = 1, float pitch = 1)
    {
        if(audioClip == null)
        {
            return;
        }
        if(AudioPool.Instance != null)
        {
            AudioPool.Instance.Play(audioClip, volume, pitch);
        }
        
    }
}
