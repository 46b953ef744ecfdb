/*
 * Shows a tooltip while the pointer is over this element and makes it follow the mouse. Pointer
 * enter and exit toggle the tooltip's active state, and LateUpdate repositions it each frame only
 * while it is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples
{
    public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public RectTransform tooltip;

        public void LateUpdate()
        {
            if (!tooltip.gameObject.activeInHierarchy) return;

            Vector2 point;
            // Passing no camera treats the mouse position as Screen Space Overlay coordinates. The
            // result is in the tooltip parent's local space.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                tooltip.parent.GetComponent<RectTransform>(),
                Input.mousePosition,
                null,
                out point))
            {
                // Offsets the tooltip 10 units right and 20 down from the cursor.
                tooltip.anchoredPosition = point + new Vector2(10, -20);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            tooltip.gameObject.SetActive(true);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            tooltip.gameObject.SetActive(false);
        }
    }
}
