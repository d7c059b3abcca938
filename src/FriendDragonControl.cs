/*
 * Moves the object back and forth along x at 20 units per second, within maxX of its start
 * position.
 */
using UnityEngine;

public class FriendDragonControl : MonoBehaviour {

	public float maxX = 100;
	private float minBound;
	private float maxBound;

	private float dx = 20;
	
	void Start()
	{
		minBound = transform.position.x - this.maxX;
		maxBound = transform.position.x + this.maxX;
	}
	
	void FixedUpdate()
	{
		Vector3 updPosition = transform.position;
		updPosition.x += Time.deltaTime * dx;
		transform.position = updPosition;

		// The direction flips only after a bound is crossed, so the object overshoots by up to one
		// step.
		if ( transform.position.x > this.maxBound || transform.position.x < this.minBound )
		{
			dx *= -1.0f;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
