// Stand-in for the Unity engine's Renderer, SpriteRenderer, MeshRenderer and Rendering.ShadowCastingMode
// (not the engine): renderers hold what they would draw; nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material[] sharedMaterials = new Material[1];
        private bool mOwnMaterial;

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
                mOwnMaterial = false;
            }
        }

        /// <summary>As in the engine, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!mOwnMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    mOwnMaterial = true;
                }
                return sharedMaterial;
            }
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
        public Texture2D texture;
        public Rect rect;
        /// <summary>In pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = Vector2.Scale(pivot, rect.size);
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }
    }
}
