/*
 * Bundles the rect being moved, the canvas whose size sets the travel distance, and whether it
 * flies in or out, for the slide helpers in AnimationExtension2D.
 */
using UnityEngine;

public struct RectData
{
    public bool flyIn;
    public RectTransform canvasRect;
    public RectTransform movingRect;

    public RectData(RectTransform movingRect, RectTransform canvasRect, bool flyIn)
    {
        this.canvasRect = canvasRect;
        this.movingRect = movingRect;
        this.flyIn = flyIn;
    }
}
