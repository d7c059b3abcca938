/*
 * Balloon that patrols along x at 20 units per second around its start position and reverses at
 * maxX. Once its goblin is dead or unset, it frees its own and the crate's constraints and floats
 * upward. A collision also frees both and plays the rubber sound.
 */
using UnityEngine;

public class BalloonMoving : MonoBehaviour {
	public Rigidbody crate;
	
	public GoblinController goblin;

	public float maxX = 50;

	private float moveMultiplier = 20;

	private AudioContainer audioContainer;
	
	private float initX;
	
	// Use this for initialization
	void Start()
	{
		audioContainer = GameObject.FindGameObjectWithTag("sound").GetComponent<AudioContainer>();
		
		initX = transform.position.x;
	}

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
		
		if ( pos.y > 400 )
		{
			Destroy(collider);
			rigidbody.useGravity = false;
			Destroy(this);
		}

		// The velocity is overwritten every step, which resets vertical speed to zero before the
		// upward force is added.
		rigidbody.velocity = new Vector3( moveMultiplier, 0, 0 );
		
		float offset = transform.position.x - initX;
		// Flips only when outside the range and still heading away from the start. With maxX 50
		// and offset 51 while moving +20, the product is positive, so the speed becomes -20. At
		// offset 51 moving -20, it does not flip back.
		if ( Mathf.Abs( offset ) >= maxX && offset * moveMultiplier > 0 )
		{
			moveMultiplier *= -1;
		}
		
		if ((goblin != null) && goblin.GetIsAlive())
		{
			return;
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
