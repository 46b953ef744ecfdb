// Stand-in for the Unity engine's Camera (not the engine): an orthographic projection between the screen
// (or the target texture) and the world around the camera's transform; a render fills the target texture
// with the background colour.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        public RenderTexture targetTexture;

        /// <summary>The enabled camera on an active GameObject tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        private float UnitsPerPixel { get { return orthographicSize * 2f / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float u = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - pixelWidth * 0.5f) * u, (position.y - pixelHeight * 0.5f) * u, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float u = UnitsPerPixel;
            return new Vector3(local.x / u + pixelWidth * 0.5f, local.y / u + pixelHeight * 0.5f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray();
        }

        public void Render()
        {
            if (targetTexture != null)
            {
                targetTexture.Fill(backgroundColor);
            }
        }
    }
}
