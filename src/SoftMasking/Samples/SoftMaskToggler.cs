/*
 * Switches a masked object between the soft mask and the standard UI Mask, so exactly one of the
 * two is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class SoftMaskToggler : MonoBehaviour
    {
        public GameObject mask;
        public bool doNotTouchImage;

        public void Toggle(bool enabled)
        {
            if (mask)
            {
                mask.GetComponent<SoftMask>().enabled = enabled;
                mask.GetComponent<Mask>().enabled = !enabled;
                // The Image is hidden while the soft mask is on, unless doNotTouchImage leaves it
                // as it is.
                if (!doNotTouchImage) mask.GetComponent<Image>().enabled = !enabled;
            }
        }
    }
}
