/*
 * Moves a UI element by the pointer's drag delta on every drag event. Awake caches the
 * RectTransform that OnDrag shifts, so OnDrag depends on Awake having run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples
{
    [RequireComponent(typeof(RectTransform))]
    public class Draggable : UIBehaviour, IDragHandler
    {
        private RectTransform _rectTransform;

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            _rectTransform.anchoredPosition += eventData.delta;
        }
    }
}
