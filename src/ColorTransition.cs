/*
 * Builds a small gradient texture from a list of colors and assigns it as a sprite to one or more
 * UI Images, in edit mode as well. The middle row holds the colors, optionally with interpolated
 * steps between them. Optional rows in a border color sit above and below it. The texture is
 * reused when its size fits, and the sprite is replaced on each Create call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ColorTransition : MonoBehaviour
{
    public FilterMode filterMode;
    public List<Image> images;
    public bool fadeTop = true;
    public bool fadeBottom = true;
    public Color borderColor = Color.white;
    public TextureWrapMode textureWarpMode = TextureWrapMode.Clamp;

    Texture2D texture;
    Sprite sprite;

    void Awake ()
    {
        // With no images configured, falls back to the Image on this object.
        if (images == null || images.Count == 0)
        {
            if (images == null)
            {
                images = new List<Image>();
            }
            images.Add(GetComponent<Image>());
        }
    }

    public void Create (Color[] colors, int interpolationSteps = 0)
    {
        if (colors == null || images.Count == 0 || colors.Length == 0)
        {
            return;
        }

        // Height is 1 for the color row plus one for each enabled fade row, so it ranges from 1 to
        // 3.
        int textureHeight = 1;
        if (fadeTop)
        {
            ++textureHeight;
        }
        if (fadeBottom)
        {
            ++textureHeight;
        }

        // Width is one pixel per color plus interpolationSteps pixels between each neighboring
        // pair. For example, 4 colors with 4 steps give 3*4+4 = 16. A single color gives 1, and
        // zero steps give one pixel per color.
        int textureWidth = colors.Length <= 1 ? colors.Length : (interpolationSteps > 0 ? (colors.Length - 1) * interpolationSteps + colors.Length : colors.Length);
        // The texture is recreated only when its size changes; otherwise its pixels are
        // overwritten in place.
        if (texture == null || textureWidth != texture.width || texture.height != textureHeight)
        {
            Destroy(texture);
            texture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
        }

        // Row 0 is the bottom row, so the bottom fade is written first and the top fade last.
        int heightIndex = 0;
        if (fadeBottom)
        {
            for (int i = 0; i < texture.width; i++)
            {
                texture.SetPixel(i, heightIndex, borderColor);
            }
            ++heightIndex;
        }

        for (int i = 0; i < texture.width; i++)
        {
            texture.SetPixel(i, heightIndex, CommonFunction.GetColorByInterpolation(colors, interpolationSteps, i));
        }
        ++heightIndex;
        if (fadeTop)
        {
            for (int i = 0; i < texture.width; i++)
            {
                texture.SetPixel(i, heightIndex, borderColor);
            }
        }

        texture.wrapMode = textureWarpMode;
        texture.filterMode = filterMode;
        // Apply uploads the SetPixel changes to the GPU texture, which keeps its old pixels until
        // this call.
        texture.Apply();

        // The previous sprite is destroyed and a new one is made over the whole texture, with its
        // pivot at the bottom-left and 100 pixels per unit. All images then share this one sprite.
        Destroy(sprite);
        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.0f, 0.0f), 100.0f);
        for (var i = 0; i < images.Count; i++)
        {
            images[i].sprite = sprite;
        }
    }
}
