/*
 * Thrown projectile that, once detonated by a click or a hit, freezes movable bodies within 20
 * units. It drops them under gravity from rest, reskins their renderers and attaches an IceCube so
 * they can later shatter. The staged Update states follow FireBall: freeze in state 1, then
 * effect, sound and hiding in state 2.
 */
using System;
using System.Collections;
using UnityEngine;

public class IceBall : Projectile
{
	private const float fireRadius = 20;

	public ParticleSystem iceBreakDown;
	
	public Texture freezeTexture;
	
	public Transform explosionEffect;

	private int hasExplodedState;

	private Shader shader;

	public override void Start ()
	{
		base.Start();

		selfDestroy = false;
		hasExplodedState = 0;

		// This shader is applied to frozen objects in ChangeTexture.
		shader = Shader.Find("Particles/Alpha Blended");
	}
	
	public override void Update ()
	{
		base.Update();

		if (hasExplodedState == 0)
		{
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
				// Skips objects already holding an IceCube, kinematic bodies and the listed tags,
				// so each object is frozen once.
				if (col.gameObject.GetComponent<IceCube>() != null) continue;
				if (col.tag.Equals("vagon")) continue;
				if (col.rigidbody == null || 
					col.tag.Equals("projectile") ||
					col.tag.Equals("goblin") ||
					col.tag.Equals("princess") || 
					col.tag.Equals("bigrock") ||
					col.tag.Equals("tnt"))
				{
					continue;
				}

				if (col.rigidbody.isKinematic)
				{
					continue;
				}
				
				if (col.tag.Equals("balloon"))
				{
					// A balloon drops its crate, loses its Balloon script so it stops floating,
					// and becomes mass 100. Crates keep their mass; everything else becomes mass
					// 1.
					var b = col.GetComponent<Balloon>();
					
					b.Freeze();
					
					Destroy(b);
					
					col.rigidbody.mass = 100;
				}
				else if (!col.tag.Equals("crate"))
				{
					col.rigidbody.mass = 1;
				}

				col.rigidbody.useGravity = true;
				col.rigidbody.velocity = Vector3.zero;
				col.rigidbody.constraints = RigidbodyConstraints.None;

				ChangeTexture(col.gameObject);
				
				col.gameObject.AddComponent<IceCube>();
				// The cube spawns this ball's particle prefab when it breaks.
				col.gameObject.GetComponent<IceCube>().particles = this.iceBreakDown;

				var oc = col.gameObject.GetComponent<ObstacleController>();
				if (oc != null)
				{
					Destroy(oc);
				}
			}
			
			hasExplodedState = 2;
		}
		else if (hasExplodedState == 2)
		{
			Instantiate(explosionEffect, transform.position, Quaternion.identity);

			this.audio.Play();

			hasExplodedState = 3;
			renderer.enabled = false;
			Destroy(transform.GetChild(0).gameObject);
		}
		else if ( hasExplodedState == 3 )
		{
			StartCoroutine(this.PlaySound());
		}
	}

	private void ChangeTexture(GameObject obj)
	{
		// Recurses through all descendants, giving every renderer found the freeze texture and the
		// alpha-blended particle shader.
		if (obj.renderer != null)
		{
			obj.renderer.material.mainTexture = freezeTexture;
			obj.renderer.material.shader = shader;
		}

		for (int i = 0; i < obj.transform.childCount; i++)
		{
			ChangeTexture(obj.transform.GetChild(i).gameObject);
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
