using UnityEngine;

/// <summary>
/// Sits on the camera. SetColor gives the camera's background the current palette's first colour,
/// darkened to brightness.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraColor : MonoBehaviour
{
    public float brightness = 0.25f;

    public void SetColor()
    {
        Color color = ColorPaletteScreen.Instance.Current.colors[0];
        GetComponent<Camera>().backgroundColor = new Color(color.r * brightness, color.g * brightness, color.b * brightness, 1f);
    }
}
