/*
 * Frozen object that shatters when hit hard enough. A collision only sets a flag; the next physics
 * step spawns the break particles, plays the ice sound and destroys the object. Collisions
 * arriving before then return early.
 */
using System;
using UnityEngine;

public class IceCube : MonoBehaviour
{

	public ParticleSystem particles;
	
	private float endurance = 100;

	private bool mustDestroy;

	private AudioContainer audioContainer;
	
	// Use this for initialization
	void Start ()
	{
	    mustDestroy = false;

		audioContainer = GameObject.FindGameObjectWithTag("sound").GetComponent<AudioContainer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

	void FixedUpdate()
	{
		if (mustDestroy)
		{
			ParticleSystem effect = Instantiate(particles, transform.position, Quaternion.identity) as ParticleSystem;
			effect.playOnAwake = true;
			effect.loop = false;
			effect.Play();
			audioContainer.PlayIceBreak();
			Destroy(gameObject);
		}
	}

	void OnCollisionEnter(Collision col)
	{
		ManageColilision(col);
	}

	void ManageColilision(Collision col)
	{
		if (mustDestroy) return;
		
		if (col.gameObject.tag.Equals("terrain"))
		{
			Vector3 vel = this.rigidbody.velocity;
			
			// Terrain hits below speed 5 are ignored. Faster ones shatter the cube when vertical
			// speed times mass exceeds 2.5 (endurance/40), e.g. mass 1 landing at vertical speed
			// 3.
			if (vel.magnitude < 5) return;
			else if (Mathf.Abs(this.rigidbody.velocity.y)*this.rigidbody.mass > endurance/40)
			{
				
				mustDestroy = true;
			}
		}
		else if (col.rigidbody != null)
		{
			Vector3 vel = col.rigidbody.velocity;
			
			// Any projectile contact shatters the cube. Other bodies need a speed of at least 5
			// and momentum above 100, e.g. mass 25 at speed 5 gives 125.
			if (vel.magnitude < 5 && !col.gameObject.tag.Equals("projectile")) return;
			
			if (col.gameObject.tag.Equals("projectile"))
			{
				mustDestroy = true;
			}
			else if ( col.rigidbody.velocity.magnitude*col.rigidbody.mass > endurance )
			{
				mustDestroy = true;
			}
		}
	}
}
