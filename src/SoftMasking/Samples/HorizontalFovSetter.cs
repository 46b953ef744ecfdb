using UnityEngine;

namespace SoftMasking.Samples
{
    [RequireComponent(typeof(Camera))]
    public class HorizontalFovSetter : MonoBehaviour
    {
        public float horizontalFov;

        Camera _camera;

        public void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        public void Update()
        {
            // fieldOfView is vertical, so divide by aspect: 90 at aspect 2 gives 45.
            _camera.fieldOfView = horizontalFov / _camera.aspect;
        }
    }
}
