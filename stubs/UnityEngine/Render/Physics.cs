// Stand-in for the Unity engine's 2D physics (Rigidbody2D, BoxCollider2D, Collision2D) and the
// 3D Rigidbody (not the engine): bodies hold the values they are given, a kinematic one moves by its
// velocity, nothing else is simulated and no collision is ever reported.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees per second.</summary>
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;

        /// <summary>A force (the only mode src/ uses here) changes the velocity as one physics step (0.02 s) would.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic)
            {
                velocity += force / mass * 0.02f;
            }
        }

        /// <summary>An impulse (the only mode src/ uses here) changes the angular velocity at once.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic)
            {
                angularVelocity += torque / mass * Mathf.Rad2Deg;
            }
        }

        /// <summary>A kinematic body moves by its velocity each frame; nothing else is simulated.</summary>
        private void Update()
        {
            if (isKinematic)
            {
                transform.position += new Vector3(velocity.x, velocity.y, 0f) * Time.deltaTime;
            }
        }

        /// <summary>Moves the body's transform at once, keeping its z.</summary>
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class Rigidbody : Component
    {
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
    }
}
