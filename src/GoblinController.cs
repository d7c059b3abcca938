/*
 * Goblin enemy that teases on a timer and speaks random lines. It dies from falling, moving fast,
 * or a heavy impact from above. On death it swaps its children's textures, plays sound 0 and gets
 * a single backward torque in FixedUpdate. While the level is failed it celebrates and plays sound
 * 1 once. Balloons read GetIsAlive to decide whether to float away.
 */
using System;
using UnityEngine;

public class GoblinController : MonoBehaviour {
	public Texture dieTexture;

	private bool hasDied;

	private bool isAlive;

	private Animator anim;

	private float height;

	private Vector3 torque;
	
	private float nextMockingTime;

	private LevelState lState;

	private AudioSource[] audios;
	
	private AudioSource currentAudio;

	private bool talked;

	private float speakTime;
	
	// Use this for initialization
	void Start ()
	{
		hasDied = false;

		isAlive = true;

		anim = this.gameObject.GetComponent<Animator>();
		
		// Tracks the highest local y the goblin reaches; FixedUpdate raises it and OnCollisionStay
		// uses it for the fall check.
		height = transform.localPosition.y;
		
		torque = new Vector3(-30000, 0, 0);
		
		this.ResetMockingTime();

		lState = LevelState.Instance;

		audios = gameObject.GetComponents<AudioSource>();

		currentAudio = audios[0];

		talked = false;

		// Integer Range, so the first line comes after 3 to 59 whole seconds, and later ones after
		// 10 to 29.
		speakTime = UnityEngine.Random.Range(3, 60);
	}

	private void ResetSpeakTime()
	{
		speakTime = UnityEngine.Random.Range(10, 30);
	}

	public bool GetIsAlive()
	{
		return isAlive;
	}
	
	// Update is called once per frame
	void Update () {

		if (!isAlive) return;

		if ( lState.failed )
		{
			anim.SetBool("celebrate", true);

			if (!talked)
			{
				talked = true;
				PlaySound(1);
			}
			return;
		}
		
		nextMockingTime -= Time.deltaTime;
		if ( nextMockingTime <= 0 )
		{
			this.Mock();

			this.ResetMockingTime();
		}
		
		// Falling below world y -20 kills the goblin.
		if ( transform.position.y < -20 )
		{
			goDead();
		}

		speakTime -= Time.deltaTime;

		if (speakTime <= 0)
		{
			ResetSpeakTime();
			Speak();
		}
	}

	private void Speak()
	{
		// Indices 0 and 1 are the death and celebration sounds, so spoken lines start at index 2.
		// With 5 sources, Range(0, 3) gives indices 2 to 4.
		int whatOne = 2 + UnityEngine.Random.Range(0, audios.Length - 2);
		PlaySound(whatOne);
	}

	private void PlaySound(int id)
	{
		// Stops the previous sound, so only one goblin sound plays at a time.
		if (currentAudio.isPlaying) currentAudio.Stop();
		currentAudio = audios[id];
		currentAudio.Play();
	}
	
	private void Mock()
	{
		int mockType = UnityEngine.Random.Range(0, 4);
		
		anim.SetInteger("teasing", mockType);
	}
	
	void ResetMockingTime()
	{
		nextMockingTime = UnityEngine.Random.Range(5f, 10f);
	}

	void FixedUpdate()
	{
		Vector3 pos = transform.localPosition;

		if (pos.y > height)
		{
			height = transform.localPosition.y;
		}

		if (hasDied) return;

		// Applies the torque only once, because hasDied is then set.
		if ( !isAlive )
		{
			rigidbody.AddTorque(torque);
			this.hasDied = true;
		}
		
	}

	void OnCollisionStay(Collision col)
	{
		if (!isAlive) return;
		
		Vector3 vel = rigidbody.velocity;

		// Moving faster than 20 units per second kills it.
		if (vel.magnitude > 20)
		{
			goDead();
		}

		// Dropping more than 1.5 units below the highest point reached counts as a fatal fall.
		if (height - transform.localPosition.y > 1.5f)
		{
			goDead();
		}
		else if (!col.gameObject.tag.Equals("terrain") && col.rigidbody != null)
		{
			Vector3 colVel = col.rigidbody.velocity;
			
			// A non-terrain body's momentum above 60 kills only when that body's centre is above
			// the goblin. For example, mass 4 at speed 16 gives 64.
			if (colVel.magnitude * col.rigidbody.mass > 60)
			{
				Vector3 pos = col.transform.position;
				if (pos.y > transform.position.y)
				{
					goDead();
				}
			}
		}
		
	}

	void goDead()
	{
		// Repeated calls return early, so the texture swap and death sound happen once.
		if (!isAlive) return;
		
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform childTransform = transform.GetChild(i);

			if (childTransform.gameObject.renderer != null)
			{
				childTransform.gameObject.renderer.material.mainTexture = dieTexture;
			}
		}

		anim.SetBool("isDead", true);
		isAlive = false;
		
		PlaySound(0);
	}
}
