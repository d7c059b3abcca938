/*
 * Drives the main menu as a state machine, where OnGUI draws one of four screens (main menu, level
 * grid, about, loading) chosen by the state field, and buttons move between states or open
 * external store and web pages. Start reads each stage's saved medal state from PlayerPrefs into
 * the levels array, and the level grid draws from that array. Choosing an unlocked stage only
 * records its scene name and switches to the loading screen. Update then performs the actual scene
 * load on a later frame and clears the name.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour 
{
	private const string rateUrl = "https://play.google.com/store/apps/details?id=com.example.smushthegoblins";
	private const string appsUrl = "https://play.google.com/store/apps/developer?id=Example+Studio";
	private const string paidUrl = "https://play.google.com/store/apps/details?id=com.example.smushthegoblinsFull";
	/// <summary>
	/// Number of level pages in the chooser; each page holds a 5 by 5 grid, so three pages cover 75
	/// levels.
	/// </summary>
	private const int maxLevelPage = 3;
	
	public Texture telbeVoTexture;

	public Texture moreApps;
	public Texture visitSite;
	public Texture bigX;
	public Texture next;
	public Texture prev;
	public Texture ok;
	public Texture cancel;

	public Texture smushTheGoblinsTexture;
	public Texture playTexture;
	public Texture instructionsTexture;
	public Texture aboutTexture;
	public Texture rateTexture;
	public Texture quitTexture;

	public Texture soundOff;
	public Texture soundOn;
	public Texture removeAds;

	public Texture locked;
	public Texture unlocked;
	public Texture brownse;
	public Texture silver;
	public Texture gold;

	/// <summary>
	/// One of the STATE_ constants below; OnGUI dispatches on it.
	/// </summary>
	private int state;
	private const int STATE_MAINMENU = 1;
	private const int STATE_CHOOSLEVEL = 2;
	private const int STATE_ABOUT = 3;
	private const int STATE_LOADING = 4;

	private int levelPage;
	private int numOfLevels;
	private Level[] levels;

	/// <summary>
	/// Target horizontal shift of the level pages, moved by one Screen.width for each next or prev
	/// press.
	/// </summary>
	private float offset;
	/// <summary>
	/// Shift actually drawn; it eases toward offset every time the chooser is drawn, which gives
	/// the sliding page animation.
	/// </summary>
	private float loclOffset;

	public GUIStyle guiStyle;

	public Texture loading;

	/// <summary>
	/// Empty means nothing is waiting to load; a non-empty value is consumed by the next Update.
	/// </summary>
	private string stageNameToLoad;

	void Start ()
	{
		// Only within the first five seconds after the app launches is sound forced back on, so
		// coming back to this scene later keeps the player's mute choice.
		if(UnityEngine.Time.realtimeSinceStartup<5)
		{
			PlayerPrefs.SetInt("soundOn", 0);
			AudioListener.volume = 100f;
		}

		levelPage = 0;
		state = STATE_MAINMENU;

		numOfLevels = WheelControl.FINAL_STAGE_NUMBER;

		levels = new Level[numOfLevels];

		levels[0] = new Level();
		// PlayerPrefs keys are 1-based ("stage 1"), while the array is 0-based; the first stage
		// defaults to unlocked and every later one to locked.
		int l = PlayerPrefs.GetInt("stage "+1, Level.UNLOCKED);
		levels[0].state = l;
		levels[0].texture = GetTextoreForLevelState(l);

		for(int i=1;i<numOfLevels;i++)
		{
			levels[i] = new Level();
			string tmpKey = "stage "+(i+1);
			l = PlayerPrefs.GetInt(tmpKey, Level.LOCKED);
			levels[i].state = l;
			levels[i].texture = GetTextoreForLevelState(l);
		}

		stageNameToLoad = System.String.Empty;
	}
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			UnityEngine.Application.Quit();
		
		// Loading is deferred to Update so that OnGUI, which runs after Update in a frame, has
		// already drawn the loading texture before LoadLevel is called.
		if(stageNameToLoad.Equals(System.String.Empty))
			return;

		UnityEngine.Application.LoadLevel(stageNameToLoad);
		stageNameToLoad = System.String.Empty;
	}
	/// <summary>
	/// Maps a saved Level state to its button texture; any value not matched, including anything
	/// above SILVER, shows gold.
	/// </summary>
	Texture GetTextoreForLevelState(int lstate)
	{
		switch(lstate)
		{
		case Level.LOCKED:
			return locked;
		case Level.UNLOCKED:
			return unlocked;
		case Level.BROWNZE:
			return brownse;
		case Level.SILVER:
			return silver;
		default:
			return gold;
		}
	}

	void OnGUI()
	{
		switch(state)
		{
		case STATE_MAINMENU:
			DrawMainMenu();
			break;
		case STATE_CHOOSLEVEL:
			DrawChoosLevel();
			break;
		case STATE_ABOUT:
			DrawAbout();
			break;
		case STATE_LOADING:
			DrawLoading();
			break;
		}
	}
	void DrawLoading()
	{
		GUI.DrawTexture(new Rect(Screen.width/2-loading.width/2, Screen.height/2-loading.height/2, loading.width, loading.height),
		                loading, ScaleMode.ScaleToFit);
	}

	void DrawAbout()
	{
		//logo
		GUI.DrawTexture(new Rect(Screen.width/2-telbeVoTexture.width/2, 10, telbeVoTexture.width, telbeVoTexture.height),
		                              telbeVoTexture, ScaleMode.ScaleToFit );

		float startMenuWidth= 200;
		float startMenuHeight = 50;

		float startMenuPosX = Screen.width/2-moreApps.width/2;
		// The three buttons below sit 60 pixels apart starting 100 pixels under this point, each
		// 50 tall, leaving 10-pixel gaps.
		float startMenuPosY = Screen.height/4;	

		//credits
		GUI.Label(new Rect(Screen.width/2-100, startMenuPosY, 400, 100), "Example Studio 2013\nCreator\nJane Doe", guiStyle);

		if(GUI.Button(new Rect(startMenuPosX, startMenuPosY+100, startMenuWidth, startMenuHeight),
                              visitSite))
		{
			UnityEngine.Application.OpenURL("http://studio.example/");
		}
		//removeAds
		if(GUI.Button(new Rect(startMenuPosX, startMenuPosY+160, startMenuWidth, startMenuHeight),
		              removeAds))
		{
			UnityEngine.Application.OpenURL(paidUrl);
		}

		//Back
			if (GUI.Button(new Rect(startMenuPosX, startMenuPosY+220, startMenuWidth, startMenuHeight),
		                              bigX))
		{
			state = STATE_MAINMENU;
		}
	}

	void DrawMainMenu()
	{
		//logo
		GUI.DrawTexture(new Rect(Screen.width/2-smushTheGoblinsTexture.width/2, 10, smushTheGoblinsTexture.width, smushTheGoblinsTexture.height),
		                              smushTheGoblinsTexture, ScaleMode.ScaleToFit );

		float startMenuWidth = instructionsTexture.width;
		float startMenuHeight = quitTexture.height;

		// Buttons start at mid-screen unless the logo is taller, in which case they start 20
		// pixels below the logo.
		float startMenuPosY = Mathf.Max(smushTheGoblinsTexture.height+20, Screen.height/2);

		// Two columns of equal width on either side of the screen centre, 10 pixels from it; the
		// else-if means the instructions button is not drawn in the event where play was pressed.
		if (GUI.Button(new Rect(Screen.width/2-10-startMenuWidth, startMenuPosY, startMenuWidth, startMenuHeight),
                              playTexture))
		{
			state = STATE_CHOOSLEVEL;
		}
		else if (GUI.Button(new Rect(Screen.width/2+10, startMenuPosY, startMenuWidth, startMenuHeight),
                              instructionsTexture))
		{
			Application.OpenURL("http://studio.example/p/smash-goblins.html");
		}
		if (GUI.Button(new Rect(Screen.width/2-10-startMenuWidth, startMenuPosY+startMenuHeight+10, startMenuWidth, startMenuHeight),
                              rateTexture))
		{
			Application.OpenURL(rateUrl);
		}
		if (GUI.Button(new Rect(Screen.width/2+10, startMenuPosY+startMenuHeight+10, startMenuWidth, startMenuHeight),
                              quitTexture))
		{
			UnityEngine.Application.Quit();
		}

		//sound
		if(PlayerPrefs.GetInt("soundOn", 0) == 0)
		{
			if(GUI.Button(new Rect(Screen.width-10-WheelControl.BUTTON_WIDTH, 10, WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH),
	                               soundOn))
			{
				PlayerPrefs.SetInt("soundOn", 1);
				AudioListener.volume = 0;
			}
		}
		else
		{
			if(GUI.Button(new Rect(Screen.width-10-WheelControl.BUTTON_WIDTH, 10, WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH),
	                               soundOff))
			{
				PlayerPrefs.SetInt("soundOn", 0);
				AudioListener.volume = 100;
			}
		}
		//about
		if(GUI.Button(new Rect(Screen.width-10-WheelControl.BUTTON_WIDTH, 20+WheelControl.BUTTON_WIDTH,
		                       WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH),aboutTexture))
		{
			ShowAbout();
		}
		//more games
		if(GUI.Button(new Rect(Screen.width-10-WheelControl.BUTTON_WIDTH, 30+2*WheelControl.BUTTON_WIDTH,
		                       WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH),moreApps ))//More Games
		{
			UnityEngine.Application.OpenURL(appsUrl);
		}
	}

	void ShowAbout()
	{
		state = STATE_ABOUT;
	}

	void DrawChoosLevel()
	{
		// Each page is a square area 40 pixels shorter than the screen, centred on its own
		// screen-width slot.
		float height = Screen.height-40;
		float width = height;

		// lvl runs across all pages, so page j, row i, column k is index 25j+5i+k; this needs
		// numOfLevels to be at least 75.
		int lvl = 0;
		for(int j=0;j<maxLevelPage;j++)
		{
			// Page j sits j screen widths to the right, and the whole strip slides by loclOffset.
			GUILayout.BeginArea(new Rect(Screen.width*j+loclOffset+(Screen.width-width)/2,
			                             (Screen.height-height)/2, width, height));

			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			for(int i=0;i<5;i++)
			{
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				for(int k=0; k<5; k++)
				{

					// Locked levels still get a button so the grid keeps its shape, but pressing
					// it does nothing.
					if(levels[lvl].state==Level.LOCKED)
					{
						if(GUILayout.Button(levels[lvl].texture))
						{
						}
					}
					else
						if(GUILayout.Button(levels[lvl].texture))
						{
							// Scene names are "stage " plus the 1-based number; for example, page
							// 1, row 0, column 2 gives lvl 27 and loads "stage 28".
							stageNameToLoad = "stage "+(lvl+1);
							state = STATE_LOADING;
						}
					lvl++;
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}

			GUILayout.FlexibleSpace();

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}

		//navigation controls
		if(levelPage<maxLevelPage-1)
		{
			if(GUI.Button(new Rect(Screen.width-10-WheelControl.BUTTON_WIDTH, Screen.height/2-WheelControl.BUTTON_WIDTH/2
			                       , 
				WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH),
				              next))
			{
				offset-=Screen.width;
				levelPage=levelPage+1;
			}
		}
		if(levelPage>0)
		{
			if(GUI.Button(new Rect(10, Screen.height/2-WheelControl.BUTTON_WIDTH/2, 
				WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH), 
				              prev))
			{
				offset+=Screen.width;
				levelPage=levelPage-1;
			}
		}

		// Moves a fraction deltaTime/2 of the remaining gap per draw; at deltaTime 0.02 that is 1%
		// of the distance, so pages ease in rather than jump.
		loclOffset = Mathf.Lerp(loclOffset, offset, Time.deltaTime/2);

		// Going back to the main menu leaves levelPage and the offsets as they are, so the chooser
		// reopens on the same page.
		if(GUI.Button(new Rect(Screen.width-10-WheelControl.BUTTON_WIDTH ,10,WheelControl.BUTTON_WIDTH,WheelControl.BUTTON_WIDTH), cancel))
		{
			state = STATE_MAINMENU;
		}
	}

}
