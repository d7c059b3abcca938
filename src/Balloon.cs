/*
 * Balloon tied to a crate. Each physics step, unless its goblin is alive and the balloon is nearly
 * still, it frees its own and the crate's constraints and pushes itself upward. Above height 400
 * it loses its collider and this script.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
	public Rigidbody crate;
	
	public GoblinController goblin;

	private AudioContainer audioContainer;
	
	// Use this for initialization
	void Start()
	{
		audioContainer = GameObject.FindGameObjectWithTag("sound").GetComponent<AudioContainer>();
	}

	/// <summary>
	/// Drops the crate under gravity. IceBall calls this when it freezes a balloon.
	/// </summary>
	public void Freeze()
	{
		if (crate != null)
		{
			crate.constraints = RigidbodyConstraints.None;
			crate.rigidbody.useGravity = true;
		}
	}

	void FixedUpdate () {
		Vector3 pos = transform.position;
		
		// Destroy takes effect later in the frame, so the rest of this step still runs once after
		// the balloon passes y 400.
		if ( pos.y > 400 )
		{
			Destroy(collider);
			rigidbody.useGravity = false;
			Destroy(this);
		}

		if ((goblin != null) && goblin.GetIsAlive())
		{
			// While the goblin lives, a balloon slower than 1 unit per second stays put.
			if (rigidbody.velocity.magnitude < 1) return;
		}

		if (crate != null)
		{
			crate.constraints = RigidbodyConstraints.None;
		}
		
		rigidbody.constraints = RigidbodyConstraints.None;
		
		rigidbody.AddForce(Vector3.up * 150);
	}

	public virtual void OnCollisionEnter()
	{
		if (crate != null)
		{
			crate.constraints = RigidbodyConstraints.None;
		}
		
		rigidbody.constraints = RigidbodyConstraints.None;

		audioContainer.PlayRubberHit();
	}
}
