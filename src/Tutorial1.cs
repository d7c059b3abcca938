/*
 * Walks the player through aiming the catapult, turning the winch and pulling the lever, each step
 * with its own bobbing pointer and message. States 1 to 3 move forward when their condition is
 * met, and state 0 does nothing. On levels not saved as UNLOCKED, every marker and this component
 * are destroyed.
 */
using UnityEngine;

public class Tutorial1 : MonoBehaviour {
	
	public GameObject catapulta;
	public GameObject wintch;
	public GameObject lever;
	
	public GameObject pointer1;
	public GameObject pointer2;
	public GameObject pointer3;
	
	public GameObject msg1;
	public GameObject msg2;
	public GameObject msg3;
	
	int state;
	float firstY;
	float targetY;
	
	Vector3 catRot;
	Vector3 wheelRot;
	
	
	
	LeverControl leverC;
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt(Application.loadedLevelName, Level.UNLOCKED) != Level.UNLOCKED){
			Destroy(pointer1);
			Destroy(pointer2);
			Destroy(pointer3);
			Destroy(msg1);
			Destroy(msg2);
			Destroy(msg3);
			Destroy(this);
			return;
		}
		
		state = 1;
		
		// When "tut1" is 0, state 0 is used, and pointer1 and msg1 stay visible but never move.
		if(PlayerPrefs.GetInt("tut1", 1) == 0){
			state = 0;
		}
		
		targetY = firstY = pointer1.transform.position.y;
		
		pointer2.renderer.enabled = false;
		pointer3.renderer.enabled = false;
		pointer2.renderer.enabled = false;
		
		msg2.renderer.enabled = false;
		msg3.renderer.enabled = false;
		
		// The test is signed, so only an increase of at least 5 degrees in yaw or pitch ends step
		// 1.
		catRot = catapulta.transform.rotation.eulerAngles;
		
		
		wheelRot = wintch.transform.localRotation.eulerAngles;
		
		leverC = lever.GetComponent<LeverControl>();
	
	}
	
	// Update is called once per frame
	void Update () {
		int cnt = 0;
		float css;
		switch(state){
			case 1: 
				MovePointerUpAndDown(pointer1);
				if((catapulta.transform.rotation.eulerAngles.y - catRot.y) >= 5 || (catapulta.transform.rotation.eulerAngles.x - catRot.x) >= 5){
					pointer1.renderer.enabled=false;
					pointer2.renderer.enabled=true;
					msg1.renderer.enabled=false;
					msg2.renderer.enabled=true;
					
					// The winch baseline is taken again here, so turning it during step 1 does not
					// count.
					wheelRot = wintch.transform.localRotation.eulerAngles;
					state = 2;
					
				}
				break;
			case 2:		
				MovePointerUpAndDown(pointer2);
				// Because cnt is a local variable, a difference of 100 degrees or more finishes
				// step 2 in the same frame.
				css = Mathf.Abs(wintch.transform.localRotation.eulerAngles.z - wheelRot.z);
				if(css >= 100){
					wheelRot = wintch.transform.localRotation.eulerAngles;
					cnt  = cnt + 1;
				}
				if(cnt >= 1){
					pointer2.renderer.enabled=false;
					pointer3.renderer.enabled=true;
					msg2.renderer.enabled=false;
					msg3.renderer.enabled=true;
					state = 3;
				}
				
				
				break;
			case 3:
				MovePointerUpAndDown(pointer3);
				// Step 3 ends on the first frame the lever reports that it is not active.
				if(!leverC.GetIsActive()){
					pointer3.renderer.enabled=false;
					msg3.renderer.enabled=false;
					state = 0;
				}
				break;
		
		}
	}
	
	void MovePointerUpAndDown(GameObject pointer){
		
		Vector3 myPos = pointer.transform.position;
		// The largest of the three values is at least 1, so each frame moves the pointer at least
		// a tenth of the gap toward targetY.
		float multiplier = Time.deltaTime*Mathf.Abs(firstY - myPos.y) / 0.2f;
		
		multiplier = 0.1f * Mathf.Max(multiplier, 0, 1);
		myPos.y = Mathf.Lerp(myPos.y, targetY, multiplier);
		pointer.transform.position = myPos;
		
		// The target switches between pointer1's starting Y and 0.2 below it. Every pointer bobs
		// around that shared height.
		if(Mathf.Abs(myPos.y - targetY) < 0.01){
			if(targetY == firstY){
				targetY = firstY - 0.2f;
			}else{
				targetY = firstY;
			}
		}
	}
	
	
}
