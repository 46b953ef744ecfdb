// Stand-in for the Unity engine's ScrollRect and CanvasScaler (not the engine): they hold their values; nothing scrolls or scales.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
