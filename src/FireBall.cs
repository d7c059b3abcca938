/*
 * Thrown projectile that detonates on a mouse click or a hit, then runs a staged sequence across
 * frames in Update. State 1 pushes nearby rigidbodies away. State 2 spawns the explosion and smoke
 * effects, plays its sound and hides the ball. State 3 is final.
 */
using System;
using System.Collections;
using UnityEngine;

public class FireBall : Projectile
{
	private const float fireRadius = 36;
	private const float firePower = 50;
	
	public Transform explosionEffect;
	public Transform smokeEffect;
	
	private int hasExplodedState;

	public override void Start ()
	{
		base.Start();

		selfDestroy = false;
		hasExplodedState = 0;
	}
	
	public override void Update ()
	{
		base.Update();

		if (hasExplodedState == 0)
		{
			// Clicks within 0.2 seconds of the throw are ignored.
			if ( isThrown &&
				 Time.time - this.timeThrown > 0.2 &&
				 Input.GetMouseButtonDown(0) )
			{
				Explode();
			}
		}
		else if (hasExplodedState == 1)
		{
			Collider[] hits = Physics.OverlapSphere(transform.position, fireRadius);

			foreach (Collider col in hits)
			{
				// Skips bodies without a rigidbody and other projectiles. The rest get a velocity
				// change that falls off over the 36-unit radius, lifted by an upward modifier of
				// 3.
				if ((col.rigidbody == null) ||
					col.tag.Equals("projectile"))
				{
					continue;
				}
				
				col.rigidbody.AddExplosionForce(firePower, 
					transform.position, 
					fireRadius, 
					3.0F, 
					ForceMode.VelocityChange);
			}
			
			hasExplodedState = 2;
		}
		else if (hasExplodedState == 2)
		{
			Instantiate(explosionEffect, transform.position, Quaternion.identity);
			Instantiate(smokeEffect, transform.position, Quaternion.identity);

			this.audio.Play();

			hasExplodedState = 3;
			renderer.enabled = false;
			// Removes the first child object as well as hiding the renderer.
			Destroy(transform.GetChild(0).gameObject);
		}
		else if ( hasExplodedState == 3 )
		{
			StartCoroutine(this.PlaySound());
		}
	}

	private IEnumerator PlaySound()
	{
		yield return new WaitForSeconds(5);
	}
	public override void OnCollisionStay ( Collision col   )
	{
		base.OnCollisionStay (col);
		
		if ( hasHit ) Explode();
	}

	/// <summary>
	/// Moves only state 0 to state 1, so repeated hits or clicks after detonation do nothing. A
	/// ball that has not been thrown never explodes.
	/// </summary>
	private void Explode()
	{
		if (!isThrown) return;

		if (hasExplodedState == 0)
		{
			hasExplodedState = 1;

			hasHit = true;
		}
	}
}
