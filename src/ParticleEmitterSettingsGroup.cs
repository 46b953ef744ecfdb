/*
 * Fires several ParticleEmitterSetting bursts at once with shared or random colours. It raises
 * onParticlesFinished when every emitter has reported that its particles died.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleEmitterSettingsGroup : MonoBehaviour
{
    public Color startColor = Color.white;
    public int maxGeneratedBurstColors = 5;

    public ParticleEmitterSetting[] particleEmitterSettingArray;

    public bool randomStartColor;
    public bool changeColorAfterEveryBurst;

    public UnityEvent onParticlesFinished;

    private int finishedParticleSystems;

    private void OnEnable()
    {
        finishedParticleSystems = 0;
    }


    public void Burst()
    {
        Color[] colors = null;
        if (changeColorAfterEveryBurst)
        {
            // All emitters share one palette, so those that cycle colours per burst step through
            // the same colours.
            colors = new Color[maxGeneratedBurstColors];
            for (var i = 0; i < maxGeneratedBurstColors; i++)
            {
                colors[i] = CommonFunction.RandomStrongColor();
            }
        }
        for (var i = 0; i < particleEmitterSettingArray.Length; i++)
        {
            Color color;
            if (randomStartColor)
            {
                color = CommonFunction.RandomStrongColor();
            }
            else
            {
                color = startColor;
            }

            particleEmitterSettingArray[i].Burst(color, colors);
        }

        for (var i = 0; i < particleEmitterSettingArray.Length; i++)
        {
            // RemoveAllListeners drops only listeners added from code, so repeated Burst calls do
            // not stack this counter. Attaching it after the bursts start still works, because
            // each emitter raises the event only after its waits.
            particleEmitterSettingArray[i].onParticlesDied.RemoveAllListeners();
            particleEmitterSettingArray[i].onParticlesDied.AddListener(RegisterFinishedParticleSystem);
        }
    }

    public void RegisterFinishedParticleSystem()
    {
        finishedParticleSystems++;
        // The counter starts again once every emitter has reported, so each Burst reports once.
        if (finishedParticleSystems >= particleEmitterSettingArray.Length)
        {
            finishedParticleSystems = 0;
            onParticlesFinished.Invoke();
        }
    }
}
