/*
 * Drives a wagon along X at a fixed speed, spinning its four tires, while a FixedJoint holds its
 * passenger. EndIt frees the body, removes the joint and ends the driving.
 */
using System;
using UnityEngine;

public class VagonController : MonoBehaviour {


	public Transform tire1;
	public Transform tire2;
	public Transform tire3;
	public Transform tire4;

	/// <summary>
	/// Holds +1 or -1 to set the sign of the X velocity.
	/// </summary>
	public int goRight = 1;

	private float velocityX = 10f;

	private FixedJoint fixedJoint;

	private float initY;
	
	private GameObject onBoard;
	

	// Use this for initialization
	void Start () {
		initY = transform.position.y;
		fixedJoint = gameObject.GetComponent < FixedJoint > ();
		// A FixedJoint with a connected body is required, and hits from that body are ignored.
		onBoard = fixedJoint.connectedBody.gameObject;
	}

	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate(){
		Vector3 velocity = rigidbody.velocity;
		// The wagon ends once its speed reaches 30, which is three times velocityX.
		if (velocity.magnitude >= velocityX * 3)
		{
			EndIt();
			return;
		}
		// Only X is overwritten, so gravity still acts on Y and Z.
		velocity.x = velocityX * goRight;
		rigidbody.velocity = velocity;

		float angle = 5f;
		if (goRight > 0) angle = -5f;
		tire1.Rotate(new Vector3(0, angle, 0), Space.Self);
		tire2.Rotate(new Vector3(0, angle, 0), Space.Self);
		tire3.Rotate(new Vector3(0, angle, 0), Space.Self);
		tire4.Rotate(new Vector3(0, angle, 0), Space.Self);

		if ((Mathf.Abs(transform.position.y - initY) > 2)  && fixedJoint != null)
			EndIt();
	}

	void OnCollisionEnter(Collision col){
		
	
		
		if(col.gameObject == onBoard){
			return;
		}
		
		if(col.gameObject.tag.Equals("goblin")){
			return;
		}
		
		if(col.gameObject.tag.Equals("terrain")){
			return;
		}
		
		// Ice cubes are ignored. Any other hit that gets this far reverses the wagon, and only
		// hits from non-"vagonObstacle" objects end it as well.
		if(col.gameObject.GetComponent<IceCube>() == null){
			goRight *= -1;
		}else{return;}
		
		if(col.gameObject.tag.Equals("vagonObstacle")){
			return;
		}
		
		
		EndIt();
		
	}

	public void EndIt(){
		rigidbody.constraints = RigidbodyConstraints.None;
		Destroy(fixedJoint);
		Destroy(this);
	}
}
