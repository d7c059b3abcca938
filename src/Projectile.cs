/*
 * Carries the main camera on a thrown shot and hands it back: thrown() parents the camera here, a
 * collision after that marks a hit, and three seconds later Update frees the camera, re-enables
 * terrain camera control and, with selfDestroy (set in Start), destroys the object.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	private const float handBackDelay = 3;

	public bool selfDestroy;
	public bool isThrown;
	public float timeThrown;
	public bool hasHit;
	public TerrainControl terrainControl;

	private float timeHit;
	private bool handedBack;

	public virtual void Start ()
	{
		selfDestroy = true;
		timeHit = -1;
		terrainControl = GameObject.FindGameObjectWithTag("terrain").GetComponent<TerrainControl>();
	}

	public virtual void Update ()
	{
		if (!hasHit || handedBack) return;

		// The first Update that sees the hit starts the three-second count.
		if (timeHit < 0)
		{
			timeHit = Time.time;
		}
		if (Time.time - timeHit < handBackDelay) return;

		handedBack = true;
		if (Camera.main.transform.parent == transform)
		{
			Camera.main.transform.parent = null;
		}
		terrainControl.enableCameraControl = true;

		if (selfDestroy) Destroy(gameObject);
	}

	public virtual void OnCollisionStay (Collision col)
	{
		if (isThrown) hasHit = true;
	}

	public void thrown()
	{
		isThrown = true;
		timeThrown = Time.time;

		Camera.main.transform.parent = transform;
	}

	public bool GetIsThrown()
	{
		return isThrown;
	}

	public bool GethasHit()
	{
		return hasHit;
	}
}
