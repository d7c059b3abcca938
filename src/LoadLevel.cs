/*
 * Loading screen that frees unused assets and then, on its first Update, loads the level named by
 * the 'LevelName' preference, or Menu if unset. The loading texture is drawn centred on screen
 * until then.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {

	public Texture loading;

	void Start()
	{
        Resources.UnloadUnusedAssets();
	}

	void Update () {
        Application.LoadLevel(PlayerPrefs.GetString("LevelName", "Menu"));
	}

	void OnGUI()
	{
		GUI.DrawTexture(
			new Rect(
			Screen.width/2 - loading.width/2,
			Screen.height/2 - loading.height/2,
			loading.width,
			loading.height),
			loading,
			ScaleMode.ScaleToFit,
			true
			);
	}
}
