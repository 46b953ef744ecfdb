// Stand-in for the Unity engine's Canvas and CanvasGroup (not the engine): they hold their values; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }
}
