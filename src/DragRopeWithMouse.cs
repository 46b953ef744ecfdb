/*
 * Makes a rope's first segment follow the mouse. Start takes the Rope from this object if none is
 * assigned and makes its first child kinematic, so physics no longer moves that segment. Update
 * then drags it with MovePosition to the cursor's world position on each frame; without a rope it
 * does nothing.
 */
using UnityEngine;

public class DragRopeWithMouse : MonoBehaviour
{
    public Rope rope;

    private Transform firstSegment;

    // Use this for initialization
    void Start()
    {
        if (!rope)
        {
            rope = GetComponent<Rope>();
        }
        if (rope)
        {
            firstSegment = rope.transform.GetChild(0);
            firstSegment.GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (rope)
        {
            Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            firstSegment.GetComponent<Rigidbody2D>().MovePosition(mousePosition);
        }


    }
}
