/*
 * Gives the object a fresh random rotation, from axis and rotationRange, on every enable.
 */
using UnityEngine;

public class SpawnRotator : MonoBehaviour 
{
	public Vector3 axis = new Vector3(1,1,1);
	public RangeFloat rotationRange = new RangeFloat(-360, 360, false);


	void OnEnable()
	{
		transform.rotation = transform.rotation.RandomRotation(axis, rotationRange);
	}
}
