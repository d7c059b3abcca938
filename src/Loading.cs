/*
 * Shows a centred "Loading..." label and asks for "GameScene" on the first Update; the started
 * flag keeps later frames from requesting the load again.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
		public GUISkin customSkin;
		private bool started;

		// Use this for initialization
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
				if (this.started)
						return;
				this.started = true;
				Application.LoadLevel ("GameScene");
		}

		void OnGUI ()
		{
		GUI.skin = this.customSkin;
			
		float width = 400f;
		
		float xStart = Screen.width / 2f - width / 2;
		
		float ystart = Screen.height / 3f;
			
			GUI.Label (new Rect (xStart, ystart, width, (200)), "Loading...");	
		}
}
