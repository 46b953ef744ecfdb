/*
 * Swings a rope's first segment sideways on its own. Start makes that segment kinematic, and
 * Update sets its x velocity to 2·sin(elapsed time). The segment therefore oscillates between -2
 * and 2 units per second with a period of about 6.28 seconds, moving right at full speed at about
 * 1.57 seconds.
 */
using UnityEngine;

public class RopeSlefMovementControl : MonoBehaviour {

    public Rope rope;

    private Transform firstSegment;
    private float elapsedTime;

	// Use this for initialization
	void Start () {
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
	void Update () {
        elapsedTime += Time.deltaTime;

        if (rope)
        {
            Vector2 velocity = new Vector2(2 * Mathf.Sin(elapsedTime), 0);

            firstSegment.GetComponent<Rigidbody2D>().velocity = velocity;
        }

    }
}
