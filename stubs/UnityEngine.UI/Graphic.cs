// Stand-in for the Unity engine's UI graphics (not the engine): MaskableGraphic, Image, RawImage, Text and Mask hold their values; nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : UIBehaviour
    {
        private Color mColor = Color.white;
        private Coroutine mCrossFade;

        public virtual Color color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        // Without a canvas renderer the fade moves the graphic's own colour over the duration. src/ fades
        // RGB and alpha in unscaled time, so the three flags are taken as true.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGBA)
        {
            StopCoroutine(mCrossFade);
            mCrossFade = null;
            if (duration <= 0f || !isActiveAndEnabled)
            {
                mColor = targetColor;
                return;
            }
            mCrossFade = StartCoroutine(CrossFade(mColor, targetColor, duration));
        }

        IEnumerator CrossFade(Color from, Color to, float duration)
        {
            for (float t = 0f; t < duration; )
            {
                yield return null;
                t += Time.unscaledDeltaTime;
                mColor = Color.Lerp(from, to, t / duration);
            }
            mCrossFade = null;
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string mText = "";

        public virtual string text
        {
            get { return mText; }
            set { mText = value; }
        }
    }

    public class Mask : UIBehaviour
    {
    }
}
