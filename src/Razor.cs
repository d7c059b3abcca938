/*
 * Marks a thrown blade as done once it touches anything or strays more than 200 units from the
 * main camera; touching also turns its gravity on.
 */
using UnityEngine;

public class Razor : MonoBehaviour{
	
	private const float RAZOR_DISTANCE_LIMIT = 200;

	public bool hasHit;
	
	void Start()
	{
		hasHit = false;
	}
	
	void Update()
	{
		if(hasHit)
			return;
		if(Vector3.Distance(Camera.main.transform.position, transform.position)>RAZOR_DISTANCE_LIMIT)
		   {
			hasHit = true;
		}
	}

	void OnCollisionStay(Collision col)
	{
		hasHit = true;
		rigidbody.useGravity = true;
	}
}
