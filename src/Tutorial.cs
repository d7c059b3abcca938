/*
 * Shows a centered texture button that destroys its object when clicked, but only on levels whose
 * saved status is Level.UNLOCKED.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	
	public Texture texture;
	

	// Use this for initialization
	void Start () {
		// An unsaved level counts as UNLOCKED.
		if(PlayerPrefs.GetInt(Application.loadedLevelName, Level.UNLOCKED) == Level.UNLOCKED){
			return;
		}
		
		Destroy(this);
		
	}
	
	void OnGUI(){
		if(GUI.Button(new Rect(
							(Screen.width-texture.width)/2,
							(Screen.height-texture.height)/2,
							texture.width,
							texture.height
							),
							texture)){
								
			Destroy(gameObject);					
							
		}
		
	}
	
	
}
