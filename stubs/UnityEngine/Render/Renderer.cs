// Stand-in for the Unity engine's Renderer, SpriteRenderer, MeshRenderer, Sprite, Material and
// Rendering.ShadowCastingMode (not the engine): renderers hold what they would draw; nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[1];

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0)
                {
                    sharedMaterials = new Material[1];
                }
                sharedMaterials[0] = value;
            }
        }

        public Material material
        {
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
        public Rect rect;
        public float pixelsPerUnit = 100f;

        /// <summary>
        /// texture and pivot are ignored here, so the sprite keeps only rect and pixelsPerUnit;
        /// Unity's sprite also keeps its texture and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite.rect = rect;
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }

    public class Material : Object
    {
    }
}
