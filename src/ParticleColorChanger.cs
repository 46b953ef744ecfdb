/*
 * Gives a particle system a new random start color over and over: on enable (if startOnEnabled) a
 * coroutine sets the color, waits for a time drawn from changeColorTimeIntervalRange, then
 * repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleColorChanger : MonoBehaviour
{
    public ParticleSystem particleSystem;
    public bool strongColors = true;
    public bool startOnEnabled = true;
    public RangeFloat changeColorTimeIntervalRange = new RangeFloat(0.5f, 1.5f, false);

    private void Awake() 
    {
        // Overwrites any system set in the inspector with the one on this GameObject; if there is
        // none, the field becomes null and ChangeColor does nothing.
        particleSystem = GetComponent<ParticleSystem>();
    }

    private void OnEnable() 
    {
        if(startOnEnabled)
        {
            StartColorChanger();
        }    
    }

    public void StartColorChanger()
    {
        StartCoroutine(ColorChangerRoutine());
    }

    public IEnumerator ColorChangerRoutine()
    {
        // The routine never ends by itself; each pass starts again after the wait.
        while (true)
        {
            ChangeColor();
            yield return new WaitForSeconds(changeColorTimeIntervalRange.Random(0f));
        }
    }

    public void ChangeColor()
    {
        if(particleSystem != null)
        {
            // MainModule is a struct, but setting startColor on this copy still changes the
            // particle system.
            ParticleSystem.MainModule main =  particleSystem.main;
            main.startColor = strongColors ? CommonFunction.RandomStrongColor() : CommonFunction.RandomColor(); 
        }     
    }
}
