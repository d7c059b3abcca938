/*
 * Draws the start menu with immediate-mode GUI, switching between a main screen and an about
 * screen through state. The main screen starts play via the loading scene, opens help, shows the
 * saved hi score and toggles two settings stored in PlayerPrefs. "sound" is 0 when music plays and
 * 1 when muted, and the click also stops or starts the audio on the musicHolder object. "inverted"
 * holds 1 or -1. Each toggle saves at once, so other scenes read the new value.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	private const int STATE_MAIN_MENU = 0;
	private const int STATE_ABOUT = 1;
	
	private int state;
	public GUISkin customSkin;
	
	private GUIStyle guiStyle;
	
	// Use this for initialization
	void Start () {
		this.state = STATE_MAIN_MENU;
		// This style is used only for the about text; it is built once here rather than on every
		// OnGUI call.
		this.guiStyle = new GUIStyle ();	
		this.guiStyle.fontSize = 22;
		this.guiStyle.normal.textColor = Color.white;
		this.guiStyle.alignment = TextAnchor.MiddleCenter;
		this.guiStyle.fontStyle = FontStyle.Bold;
	}
	
	void OnGUI(){
		GUI.skin = this.customSkin;
		
		float width = 120;
		float height = 50;
		
		// Two columns of 120-wide buttons sit 20 pixels on either side of centre: on an 800-wide
		// screen, x is 260 and x2 is 420.
		float x = Screen.width / 2f - width - 20;
		float x2 = Screen.width / 2f + 20;
		
		float y = Screen.height / 3f;
		
		if (this.state == STATE_MAIN_MENU)
		{
			if (GUI.Button(new Rect(x, y, width, height), "PLAY")){
				Application.LoadLevel("LoadingScene");
			}
			
			if (GUI.Button(new Rect(x, y + 60, width, height), "HELP"))
			{
				Application.OpenURL("http://game-help.example/p/help.html");
			}
			
			if (GUI.Button(new Rect(x, y + 120, width, height), "ABOUT"))
			{
				this.state = STATE_ABOUT;
			}
			
			if (GUI.Button(new Rect(x, y + 180, width, height), "QUIT")){
				Application.Quit() ;
			}
			
			int score = PlayerPrefs.GetInt ("score", 0);
			GUI.Label(new Rect(Screen.width / 2 - 200, y + 220, 400, height), "HI SCORE " + score);
			
			int soundState = PlayerPrefs.GetInt ("sound", 0);
			// The label shows the current state, and a click flips it; with "sound" unset (0), the
			// button reads "SOUND ON" and muting stops the music.
			if(soundState == 0){
				if (GUI.Button(new Rect(x2, y, width, height), "SOUND ON"))
				{
					PlayerPrefs.SetInt ("sound", 1);
					GameObject.Find("musicHolder").audio.Stop();
					PlayerPrefs.Save ();
				}
			} else {
				if (GUI.Button(new Rect(x2, y, width, height), "SOUND OFF"))
				{
					PlayerPrefs.SetInt ("sound", 0);
					GameObject.Find("musicHolder").audio.Play();
					PlayerPrefs.Save ();
				}
			}
			
			// Unset defaults to 1, so a fresh install shows "INVERTED CONTROL OFF", and a click
			// stores -1.
			int inverted = PlayerPrefs.GetInt ("inverted", 1);
			if (inverted == -1) {
				if (GUI.Button (new Rect (x2, y + 60, width, height), "INVERTED\nCONTROL ON")) {
					PlayerPrefs.SetInt ("inverted", 1);
					PlayerPrefs.Save ();
				}
			} else {
				if (GUI.Button (new Rect (x2, y + 60, width, height), "INVERTED\nCONTROL OFF")) {
					PlayerPrefs.SetInt ("inverted", -1);
					PlayerPrefs.Save ();
				}
			}
		} else if (this.state == STATE_ABOUT) {
			GUI.Label(new Rect(Screen.width / 2 - 200,y, 400, 100), "Example Studio 2013\nCreator: Jane Doe", this.guiStyle);
			if (GUI.Button(new Rect(x, y + 100, width, height), "MORE APPS"))
			{
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
			}
			if (GUI.Button(new Rect(x2, y + 100, width, height), "WEB SITE"))
			{
				Application.OpenURL("http://studio-site.example/");
			}
			if (GUI.Button(new Rect(x, y + 160, width, height), "BACK"))
			{
				this.state = STATE_MAIN_MENU;
			}
		}
	}
}
