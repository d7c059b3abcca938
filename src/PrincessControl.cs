/*
 * Watches the princess for fatal impacts and, once she dies, marks the shared LevelState as failed
 * and finished. It drives the animator's win, loss and death flags and plays clips from her
 * AudioSource array by index, so at least seven sources must be attached. The idle help calls
 * repeat at random intervals until she dies or the level finishes.
 */
using UnityEngine;

public class PrincessControl : MonoBehaviour {
	
	private bool hasDied;
	private bool isAlive;
	private Animator anim;
	private float height;

	private LevelState lState;

	private AudioSource[] audios;
	
	private float helpIdle;

	/// <summary>
	/// Ensures only one end-of-level voice, win or fail, is ever played.
	/// </summary>
	private bool louphed;
	
	// Use this for initialization
	void Start () {
		audios = gameObject.GetComponents<AudioSource>();

		hasDied = false;
		isAlive = true;
		anim = gameObject.GetComponent<Animator>();
		height = transform.position.y;
		lState = LevelState.Instance;
		louphed = false;
		ResetHelpIdle();
	}

	private void ResetHelpIdle()
	{
		helpIdle = Random.Range(10f,30f);
	}

	public bool GetIsAlive()
	{
		return isAlive;
	}

	private void PlayHelp()
	{
		if(!isAlive || lState.finished)
			return;
		// The integer overload excludes 2, so this picks audios[1] or audios[2].
		int r = Random.Range(0,2);
        audios[1+r].Play();
	}
	// Update is called once per frame
	void Update () {
		if(!isAlive)
		{
			lState.failed = true;
			lState.won = false;
			lState.finished = true;
			return;
		}
		if(lState.won)
		{
			anim.SetBool("hasWon", true);
		}
		else if(lState.failed)
		{
			anim.SetBool("hasLost", true);
		}

		helpIdle-=Time.deltaTime;
		if(helpIdle<=0)
		{
			ResetHelpIdle();
			PlayHelp();
		}
		if(lState.won && !lState.failed && !louphed)
		{
			louphed = true;
			audios[6].Play();
		}
		else if(lState.failed && !hasDied && !louphed)
		{
			louphed = true;
	        audios[4].Play();
		} 
	}

	void FixedUpdate()
	{
		if(hasDied)
			return;
		if(!isAlive)
		{
			// Applied once, gated by hasDied, to tip the body over.
			rigidbody.AddTorque(new Vector3(10*1000,0,0));
			hasDied = true;
			audios[5].Play();
		}
	}

	void OnCollisionStay(Collision col)
	{
		if(!isAlive)
			return;
		Vector3 v = rigidbody.velocity;
		if(v.magnitude>20)
		{
			goDead();
		}

		// She dies on speed over 20, on dropping more than 1.5 below her start height, or when a
		// non-terrain body with speed times mass over 30 is above her; for example, a 5-mass crate
		// at 7 gives 35.
		if(height-transform.position.y>1.5)
		{
			goDead();
		}
		else if(!col.gameObject.tag.Equals("terrain") && col.rigidbody != null)
		{
			v = col.rigidbody.velocity;
			if(v.magnitude*col.rigidbody.mass>30)
			{
				Vector3 p = col.transform.position;
				if(p.y>transform.position.y)
				{
					goDead();
				}
			}
		}
	}
	void goDead()
	{
		if(!isAlive)
			return;
		anim.SetBool("hasDied", true);
		isAlive = false;
	}
}
