/*
 * Plays a wood or iron break sound when an obstacle is struck hard, either by its own collision or
 * when another script reports a hit through Hit. The plaied flag, cleared every Update, limits
 * collision-triggered sounds to one per frame.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour {
	
	public const float velocityThreashold = 7;
	public int type;		//0 = wood  1 = iron
	private AudioContainer audioContainer;

	public bool plaied;

	// Update is called once per frame
	void Update () {
		plaied = false;
	}

	void Start()
	{
		// Requires an object tagged "sound" that carries an AudioContainer.
		audioContainer = GameObject.FindGameObjectWithTag("sound").GetComponent<AudioContainer>();
		plaied = false;
	}

	

	public void Hit(Rigidbody otherRigidbody)
	{
		// The other body's speed is tested against 1.75, which is much lower than the obstacle's
		// own speed threshold of 7 in OnCollisionEnter.
		if(otherRigidbody.velocity.magnitude>1.75f)
		{
			playHitSound();
		}
	}
	void OnCollisionEnter()
	{
		if(rigidbody.velocity.magnitude>velocityThreashold && !plaied)
		{
			playHitSound ();
			plaied=true;
		}
	}

	void playHitSound()
	{
		if(type==0)
			audioContainer.PlayWoodBreak();
		else if(type==1)
			audioContainer.PlayIronBreak();
	}
}
