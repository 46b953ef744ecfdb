using System;
using UnityEngine;
using UnityEngine.Events;

public class MovementToRigidbody2D : MonoBehaviour
{
    public OnUpdateMovement onUpdateMovement;

    private Vector2 lastPosition;

    private void Start()
    {
        lastPosition = transform.position;
    }

    private void Update()
    {
        Debug.Log(transform.position.y);
        var newPos = new Vector2(transform.position.x, transform.position.y);
        // Position change since the last frame, turned into units per second below. For example,
        // 0.1 in 0.02 s gives 5. On the first frame lastPosition is where the object started.
        var positionChange = newPos - lastPosition;
        lastPosition = newPos;
        Debug.Log(positionChange);

        onUpdateMovement.Invoke(positionChange / Time.deltaTime);
    }

    [Serializable]
    public class OnUpdateMovement : UnityEvent<Vector2>
    {
    }
}
