/*
 * A projectile that, after being thrown, splits into three blades when the player clicks.
 * hasExplodedState moves from 0 (normal flight, base Update runs) to 1 (blades out) to 2 (ball
 * removed). The first click at least 0.2 seconds after the throw releases the blades. Four seconds
 * later hasHit is set, and on the following frame camera control is given back and the ball is
 * destroyed.
 */
using UnityEngine;

public class RazorBall : Projectile {
	
	private const float razorPower = 60;

	private Razor r1;
	private Razor r2;
	private Razor r3;
	
	private float throwTime;

	public Transform explosionEffect;

	private int hasExplodedState;
	
	public override void Start()
	{
		base.Start();
		hasExplodedState = 0;
	}
	// Update is called once per frame
	public override void Update () {

		if(hasExplodedState==0)
		{
			base.Update();
			if(isThrown && Time.time-timeThrown>.2 && Input.GetMouseButtonDown(0))
			{
				if(!isThrown)
					return;
				
				throwRazors();
				hasExplodedState=1;
			}
		}
		if(hasExplodedState==1)
		{
			if(Time.time-throwTime>=4)
			{
				hasExplodedState = 2;
				hasHit=true;
			}
		}
		else if(hasExplodedState==2)
		{
			terrainControl.enableCameraControl = true;
			Destroy(gameObject);
		}
	}
	
	private void throwRazors()
	{
		// Making the ball a trigger lets the released parts pass through it.
		collider.isTrigger = true;
		Transform r1T = transform.GetChild(0);
		r1T.gameObject.rigidbody.isKinematic = false;
		r1T.gameObject.rigidbody.useGravity = true;
		r1T.parent = null;
		r1T.rigidbody.AddForce(r1T.transform.up * 5, ForceMode.VelocityChange);
		
		throwBlades(r1T);
		// After r1T was detached, the next remaining child moves to index 0, so this frees the
		// ball's second child.
		Transform lastT = transform.GetChild(0);
		lastT.gameObject.rigidbody.isKinematic = false;
		lastT.gameObject.rigidbody.useGravity = true;
		lastT.parent = null;

		// The camera is unparented so that destroying the ball does not take the camera with it.
		Camera.main.transform.parent = null;
	}

	private void throwBlades(Transform pTtransform)
	{
		Transform rTmp1 = pTtransform.GetChild(0);
		Transform rTmp2 = pTtransform.GetChild(1);
		Transform rTmp3 = pTtransform.GetChild(2);

		r1 = rTmp1.GetComponent<Razor>();
		r2 = rTmp2.GetComponent<Razor>();
		r3 = rTmp3.GetComponent<Razor>();
		
		// Blades ignore the ball and each other so they don't knock one another off course at
		// release.
		Physics.IgnoreCollision(collider, r1.collider);
		Physics.IgnoreCollision(collider, r2.collider);
		Physics.IgnoreCollision(collider, r3.collider);
		
		
		Physics.IgnoreCollision(r1.collider, r2.collider);
		Physics.IgnoreCollision(r1.collider, r3.collider);
		
		Physics.IgnoreCollision(r2.collider, r1.collider);
		Physics.IgnoreCollision(r2.collider, r3.collider);
		
		
		Physics.IgnoreCollision(r3.collider, r1.collider);
		Physics.IgnoreCollision(r3.collider, r2.collider);
		
		rTmp1.parent = null;
		rTmp2.parent = null;
		rTmp3.parent = null;
		
		r1.rigidbody.isKinematic = false;
		r2.rigidbody.isKinematic = false;
		r3.rigidbody.isKinematic = false;
		
		r1.collider.isTrigger = false;
		r2.collider.isTrigger = false;
		r3.collider.isTrigger = false;
		
		// If the ball is nearly at rest, normalized yields zero and the blades get no push.
		Vector3 thrust = rigidbody.velocity.normalized;
		
		r1.rigidbody.AddForce(thrust*razorPower, ForceMode.VelocityChange);
		// The side blades are yawed 10 degrees either way, so the three spread in a fan.
		r2.rigidbody.AddForce(Quaternion.Euler(0,-10,0)*thrust*razorPower, ForceMode.VelocityChange);
		r3.rigidbody.AddForce(Quaternion.Euler(0,10,0)*thrust*razorPower, ForceMode.VelocityChange);

		throwTime = Time.time;
	}
	
	public override void OnCollisionStay(Collision col)
	{
		base.OnCollisionStay(col);
	}
}
