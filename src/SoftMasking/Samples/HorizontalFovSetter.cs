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
            // fieldOfView is vertical; the tangents of the half angles divide by aspect: 90 at
            // aspect 2 gives 53.13.
            _camera.fieldOfView = 2f * Mathf.Rad2Deg * (float)System.Math.Atan(System.Math.Tan(horizontalFov * Mathf.Deg2Rad / 2f) / _camera.aspect);
        }
    }
}
