/*
 * Clickable lever that fires the wheel. A click tilts the lever, calls MoveBack on the wheel and
 * deactivates it. Over one second later, Update tilts it back, has the wheel create a new
 * projectile and reactivates it.
 */
using UnityEngine;

public class LeverControl : MonoBehaviour
{
	private const float rotateAngle = 20;
	public WheelControl wheelControl;

	private bool isActive;

	private float timeDeactivated;

	// Use this for initialization
	void Start() 
	{
		isActive = true;
		timeDeactivated = 0;

		// Initializes the wheel and loads its first projectile before any click.
		wheelControl.Initialize();

		wheelControl.CreateProjectile();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isActive)
		{
			var passedTime = Time.time - timeDeactivated;

			if (passedTime > 1.0)
			{
				transform.Rotate(-rotateAngle, 0.0f, 0.0f);
				
				wheelControl.CreateProjectile();
				
				isActive = true;
			}
		}
	}

	void OnMouseDown()
	{
		// Clicks are ignored while the main camera has no parent.
		if (Camera.main.transform.parent == null) return;
		
		
		if ( !isActive )
		{
			return;
		}
		
		transform.Rotate(rotateAngle, 0.0f, 0.0f);
		
		isActive = false;
		timeDeactivated = Time.time;

		wheelControl.MoveBack();
	}

	public bool GetIsActive()
	{
		return isActive;
	}
}
