/*
 * Serializable pairing of an Animator with one of its state names, so both can be set in the
 * inspector and passed as one value.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationProperties
{
    //editor variables  
    public Animator animator;
    public string stateName;

    public AnimationProperties(Animator animator, string stateName)
    {
        this.animator = animator;
        this.stateName = stateName;
    }
}
