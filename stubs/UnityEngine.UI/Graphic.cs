// Stand-in for the Unity engine's UI graphics (not the engine): Graphic, MaskableGraphic, Image, RawImage, Text and Mask hold their values; nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color mColor = Color.white;
        private Coroutine mCrossFade;

        public virtual Color color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        // Without a canvas renderer the fade moves the graphic's own colour over the duration.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGBA)
        {
            Color target = mColor;
            if (useRGBA)
            {
                target.r = targetColor.r;
                target.g = targetColor.g;
                target.b = targetColor.b;
            }
            if (useAlpha)
            {
                target.a = targetColor.a;
            }
            StopCoroutine(mCrossFade);
            mCrossFade = null;
            if (duration <= 0f || !isActiveAndEnabled)
            {
                mColor = target;
                return;
            }
            mCrossFade = StartCoroutine(CrossFade(mColor, target, duration, ignoreTimeScale));
        }

        IEnumerator CrossFade(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0f; t < duration; )
            {
                yield return null;
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                mColor = Color.Lerp(from, to, t / duration);
            }
            mCrossFade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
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
