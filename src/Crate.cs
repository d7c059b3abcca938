/*
 * Wooden crate that leaves physics once it rises above height 400. On contact with anything other
 * than a goblin it frees its rigidbody constraints, and it plays a wood-break sound when the
 * contact is a projectile.
 */
using System;
using UnityEngine;

public class Crate : MonoBehaviour
{
	private AudioContainer audioContainer;
	
	// Use this for initialization
	void Start()
	{
		audioContainer = GameObject.FindGameObjectWithTag("sound").GetComponent<AudioContainer>();
	}

	// Update is called once per frame
	void Update()
	{
		if (transform.position.y > 400)
		{
			Destroy(collider);
			rigidbody.useGravity = false;
			Destroy(this);
		}
	}

	public virtual void OnCollisionStay(Collision col)
	{
		// Goblin contact leaves the crate's constraints unchanged.
		if (col.gameObject.tag.Equals("goblin")) return;
		
		rigidbody.constraints = RigidbodyConstraints.None;
		
		if (col.gameObject.tag.Equals("projectile"))
		{
			audioContainer.PlayWoodBreak();
		}
	}
}
