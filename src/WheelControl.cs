/*
 * Runs one stage. Dragging the arm down charges force, and MoveBack releases it so it swings,
 * launches the loaded projectile and springs back to rest. Update also judges the stage: when no
 * goblin is alive it records a medal and unlocks the next stage, and when the projectiles are used
 * up while goblins live it waits TIME_DELAY seconds before marking failure. The flags finished,
 * won and failed live in LevelState.Instance. projectileIndex, which CreateProjectile advances,
 * drives the medal choice, the failure checks and the projectile tray. OnGUI shows the tray during
 * play and an animated result screen once the delay has passed.
 */
using UnityEngine;

public class WheelControl : MonoBehaviour {
	private const float FORCE = 70f;
	private const float MIN_FORCE_POWER = 0.2f;
	public const int FINAL_STAGE_NUMBER = 75;
	public const float PROJ_TEXTURE_WIDTH = 50f;
	private const float TIME_DELAY = 5f;
	private const float maximumTotalDy = 780f;

	/// <summary>
	/// Comma-separated gold and silver thresholds compared with projectileIndex; with "1,3", a win
	/// on the first or second shot (index 0 or 1) gives gold.
	/// </summary>
	public string medalLimits;
	/// <summary>
	/// Comma-separated type codes 0 to 4 in firing order; int.Parse throws on an empty or
	/// non-numeric entry.
	/// </summary>
	public string projectileTypes;
	public Projectile stoneProjectile;
	public Projectile cannonBallProjectile;
	public Projectile explodingProjectile;
	public Projectile razorProjectile;
	public Projectile iceProjectile;
	public Projectile projectile;
	public GameObject rope;
	public GameObject fur;
	public GameObject catapulta;
	private Vector3 initPos;
	private Vector3 prevPos;
	private float initZ;
	/// <summary>
	/// Accumulated pull of the arm: dragging keeps it within 0 to 780, release drives it below
	/// -200, and stabilizing brings it back to 0.
	/// </summary>
	private float totalDy;
	private bool stabilize;
	private bool mustMoveBack;
	private float forcePower;
	private GoblinController[] goblins;
	public Texture conTexture;
	public Texture currcorTexture;
	public Texture replayTexture;
	public Texture nextStageTexture;
	public Texture rockBallTexture;
	public Texture steelBallTexture;
	public Texture razorBallTexture;
	public Texture fireBallTexture;
	public Texture iceBallTexture;
	public Texture winTexture;
	public Texture failureTexture;
	public Texture backTexture;
	public Texture menuTexture;
	public Texture goldMedaTexture;
	public Texture silverMedaTexture;
	public Texture brownzeMedaTexture;
	public Texture noMedaTexture;
	private float battleResultY;
	private float alpha;
	private LevelState lState;
	private int currentStageNumber;
	private int goldLimit;
	private int silverLimit;
	private int projectileIndex;
	/// <summary>
	/// Parsed from projectileTypes; its length is the number of shots in the stage.
	/// </summary>
	private int[] projectileTypeIndeces;
	/// <summary>
	/// Zero means the failure countdown has not started.
	/// </summary>
	private float lastShotTime;
	private float endTime;
	private AudioSource[] audios;
	/// <summary>
	/// Last seen z rotation, compared each frame to play the arm sound.
	/// </summary>
	private Vector3 angle;
	private bool soundPlayed;
	private bool initialized;

	public static float BUTTON_WIDTH = 64f;

	// Use this for initialization
	void Start () {
		Initialize ();
	}

	/// <summary>
	/// Guarded so it runs once, whether it is reached from Start or from another caller first; it
	/// also resets the shared LevelState.
	/// </summary>
	public void Initialize () {
		if (this.initialized)
			return;
		// Buttons scale with screen height but are never smaller than 64 pixels: at 720 pixels
		// high, 720 / 7.5 gives 96.
		BUTTON_WIDTH = Mathf.Max (64f, Screen.height / 7.5f);
		this.initialized = true;
		this.lState = LevelState.Instance;
		this.lState.Reset ();
		this.prevPos = new Vector3 (0, 0, 0);
		this.totalDy = 0;
		this.mustMoveBack = false;
		this.forcePower = 0.1f;
		this.stabilize = this.mustMoveBack = false;
		this.initPos = this.fur.transform.localPosition;
		this.projectile = null;
		CreateGoblinReferences ();

		string[] types = this.projectileTypes.Split (',');
		this.projectileTypeIndeces = new int[types.Length];
		int i = 0;
		foreach (string type in types) {
			this.projectileTypeIndeces[i] = int.Parse (type);
			i++;
		}
		// -1 means nothing is loaded yet; the first CreateProjectile makes it 0.
		this.projectileIndex = -1;
		// The result banner starts above the top edge and later slides down.
		this.battleResultY = -this.winTexture.width;
		this.alpha = 0.3f;
		// The scene name must look like "Stage 12": the second space-separated word is parsed as
		// the stage number, and anything else throws.
		this.currentStageNumber = int.Parse (Application.loadedLevelName.Split (' ')[1]);

		string[] limits = this.medalLimits.Split (',');
		this.goldLimit = int.Parse (limits[0]);
		this.silverLimit = int.Parse (limits[1]);
		this.lastShotTime = 0;
		// Order matters: index 0 plays on a win, 1 whenever the arm's z rotation changes, and 2 on
		// a loss, so at least three AudioSources are needed.
		this.audios = this.gameObject.GetComponents<AudioSource> ();
		this.angle = this.transform.localRotation.eulerAngles;
		this.soundPlayed = false;
	}

	void CreateGoblinReferences () {
		// Goblins are gathered once; every tagged object needs a GoblinController for
		// AreThereAliveGoblins to query.
		GameObject[] goblinObjects = GameObject.FindGameObjectsWithTag ("goblin");
		this.goblins = new GoblinController[goblinObjects.Length];
		for (int i = 0; i < goblinObjects.Length; i++) {
			this.goblins[i] = goblinObjects[i].GetComponent<GoblinController> ();
		}
	}

	/// <summary>
	/// Ignored after a failure. Setting finished stops Update from calling this again. The win
	/// sound is delayed by TIME_DELAY so it matches the delayed result screen.
	/// </summary>
	void LevelWon () {
		if (this.lState.failed)
			return;
		this.lState.won = true;
		// Keyed by scene name: 3 is gold, 2 silver and 1 bronze; an unlocked but unwon stage holds
		// 0. Only a better result overwrites the saved value.
		int savedState = PlayerPrefs.GetInt (Application.loadedLevelName, Level.UNLOCKED);
		int wonState = GetCurrentWonState ();
		if (savedState < wonState) {
			PlayerPrefs.SetInt (Application.loadedLevelName, wonState);
			PlayerPrefs.Save ();
		}
		UnlockNextLevel ();
		if (!this.lState.finished) {
			this.audios[0].PlayDelayed (TIME_DELAY);
		}
		this.lState.finished = true;
		this.endTime = Time.time;
	}

	/// <summary>
	/// Writes 0 only when the key is absent (default -1), so a medal already earned there is kept;
	/// "Stage 12" unlocks "stage 13", and stage 75 unlocks nothing.
	/// </summary>
	void UnlockNextLevel () {
		int nextStage = int.Parse (Application.loadedLevelName.Split (' ')[1]) + 1;
		if (nextStage <= FINAL_STAGE_NUMBER) {
			string key = "stage " + nextStage;
			if (PlayerPrefs.GetInt (key, Level.LOCKED) == Level.LOCKED) {
				PlayerPrefs.SetInt (key, Level.UNLOCKED);
			}
		}
		PlayerPrefs.Save ();
	}

	// Update is called once per frame
	void Update () {
		// Runs before the finished check, so the arm sound still plays after the stage ends.
		Vector3 curAngle = this.transform.localRotation.eulerAngles;
		if (this.angle.z != curAngle.z) {
			this.audios[1].Play ();
			this.angle.z = curAngle.z;
		}
		if (this.lState.finished)
			return;
		// The win check comes first, so killing the last goblin with the final shot counts as a
		// win.
		if (!AreThereAliveGoblins ()) {
			LevelWon ();
			return;
		}
		if (this.projectile != null) {
			// Out of shots after the last projectile has hit: the first frame stamps the time, and
			// more than 5 seconds later the stage fails.
			if (this.projectile.GethasHit () && AreThereAliveGoblins () && this.projectileIndex >= this.projectileTypeIndeces.Length) {
				if (this.lastShotTime == 0) {
					this.lastShotTime = Time.time;
				} else if (Time.time - this.lastShotTime > TIME_DELAY) {
					this.lState.finished = true;
					this.lState.failed = true;
					this.endTime = Time.time;
				}
			}
		} else if (AreThereAliveGoblins () && this.projectileIndex >= this.projectileTypeIndeces.Length) {
			if (this.lastShotTime == 0) {
				this.lastShotTime = Time.time;
			} else if (Time.time - this.lastShotTime > TIME_DELAY) {
				this.lState.finished = true;
				this.lState.failed = true;
				this.endTime = Time.time;
			}
		}

		// Release: the arm swings at 10000 units a second; at 60 fps that is about -167 per frame,
		// so from 780 it passes -200 after six frames, throws, and resets forcePower to the
		// minimum.
		if (this.mustMoveBack) {
			float dy = -10000f * Time.deltaTime;
			this.totalDy += dy;
			if (this.totalDy < -200) {
				this.mustMoveBack = false;
				ThrowProjectile ();
				this.forcePower = MIN_FORCE_POWER;
				this.stabilize = true;
				return;
			}
			this.transform.Rotate (0, 0, dy);
			this.rope.transform.Rotate (dy, 0, 0);
			this.fur.transform.Translate (0, 0, dy / 200);
		} else if (this.stabilize) {
			float dy = 2000f * Time.deltaTime;
			this.totalDy += dy;
			if (this.totalDy > 0) {
				this.fur.transform.localPosition = this.initPos;
				this.totalDy = 0;
				this.stabilize = false;
				return;
			}
			this.transform.Rotate (0, 0, dy);
			this.rope.transform.Rotate (dy, 0, 0);
			this.fur.transform.Translate (0, 0, dy / 200);
		}

		// Escape stores "menu" as the target and goes through the loading scene.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			PlayerPrefs.SetString ("LevelName", "menu");
			Application.LoadLevel ("LoadingScene");
		}
	}

	/// <summary>
	/// The index advances before the check, so after the last shot it equals the array length,
	/// which is what HasMoreBallz and the failure checks in Update test. Codes are 0 stone, 1
	/// cannon ball, 2 razor, 3 exploding and 4 ice.
	/// </summary>
	public bool CreateProjectile () {
		this.projectileIndex++;
		if (this.projectileIndex >= this.projectileTypeIndeces.Length)
			return false;
		switch (this.projectileTypeIndeces[this.projectileIndex]) {
		case 0:
			this.projectile = Instantiate (this.stoneProjectile, this.fur.transform.position, Quaternion.identity) as Projectile;
			break;
		case 1:
			this.projectile = Instantiate (this.cannonBallProjectile, this.fur.transform.position, Quaternion.identity) as Projectile;
			break;
		case 2:
			this.projectile = Instantiate (this.razorProjectile, this.fur.transform.position, Quaternion.identity) as Projectile;
			break;
		case 3:
			this.projectile = Instantiate (this.explodingProjectile, this.fur.transform.position, Quaternion.identity) as Projectile;
			break;
		case 4:
			this.projectile = Instantiate (this.iceProjectile, this.fur.transform.position, Quaternion.identity) as Projectile;
			break;
		}
		// Parented to the fur so it moves with the arm until thrown, and shifted 0.666 units
		// against the fur's forward direction.
		this.projectile.gameObject.transform.parent = this.fur.transform;
		this.projectile.transform.Translate (-0.666f * this.fur.transform.forward);
		return true;
	}

	/// <summary>
	/// Returns when there is nothing loaded or it is already thrown, so a second release cannot
	/// launch twice.
	/// </summary>
	void ThrowProjectile () {
		if (this.projectile == null)
			return;
		if (this.projectile.GetIsThrown ())
			return;
		this.projectile.collider.isTrigger = false;
		this.projectile.transform.parent = null;
		this.projectile.rigidbody.useGravity = true;
		// VelocityChange ignores mass: a full pull (forcePower 0.2 + 780/780 = 1.2) gives 84 units
		// a second along the catapult's back direction, and the minimum 0.2 gives 14.
		this.projectile.rigidbody.AddForce (-FORCE * this.forcePower * this.catapulta.transform.forward, ForceMode.VelocityChange);
		this.projectile.thrown ();
	}

	/// <summary>
	/// projectileIndex is the zero-based index of the last shot; with goldLimit 0, a win with the
	/// first shot returns 3.
	/// </summary>
	int GetCurrentWonState () {
		if (this.projectileIndex <= this.goldLimit)
			return Level.GOLD;
		if (this.projectileIndex <= this.silverLimit)
			return Level.SILVER;
		return Level.BROWNZE;
	}

	void OnMouseDown () {
		if (Camera.main.transform.parent == null)
			return;
		this.prevPos = Input.mousePosition;
	}

	/// <summary>
	/// Dragging down gives a positive dy, counted twice in totalDy: 100 pixels down adds 200,
	/// rotates the arm 100 degrees and sets forcePower to about 0.46. Past either limit the frame
	/// is dropped without updating prevPos, so the next frame measures from the last accepted
	/// position.
	/// </summary>
	void OnMouseDrag () {
		if (Camera.main.transform.parent == null)
			return;
		Vector3 curPos = Input.mousePosition;
		float dy = this.prevPos.y - curPos.y;
		this.totalDy += 2 * dy;
		if (maximumTotalDy < this.totalDy) {
			this.totalDy = 781f;
			return;
		}
		if (this.totalDy < 0) {
			this.totalDy = -1f;
			return;
		}
		this.transform.Rotate (0, 0, dy);
		this.rope.transform.Rotate (dy, 0, 0);
		this.fur.transform.Translate (0, 0, dy / 100);
		this.prevPos = curPos;
		this.forcePower = MIN_FORCE_POWER + this.totalDy / maximumTotalDy;
	}

	/// <summary>
	/// Only sets the flag; Update performs the swing, the throw and the return.
	/// </summary>
	public void MoveBack () {
		this.mustMoveBack = true;
	}

	/// <summary>
	/// Replay and menu buttons stay at the top right, with 10-pixel gaps; both store the target in
	/// "LevelName" and load the loading scene.
	/// </summary>
	void OnGUI () {
		if (GUI.Button (new Rect (Screen.width - 10 - BUTTON_WIDTH, 10, BUTTON_WIDTH, BUTTON_WIDTH), this.replayTexture)) {
			PlayerPrefs.SetString ("LevelName", Application.loadedLevelName);
			Application.LoadLevel ("LoadingScene");
		}
		if (GUI.Button (new Rect (Screen.width - 10 - BUTTON_WIDTH, 20 + BUTTON_WIDTH, BUTTON_WIDTH, BUTTON_WIDTH), this.menuTexture)) {
			PlayerPrefs.SetString ("LevelName", "menu");
			Application.LoadLevel ("LoadingScene");
		}
		if (!this.lState.finished) {
			DrawGUIProjectiles ();
		} else {
			// The result screen waits TIME_DELAY seconds after endTime.
			if (Time.time - this.endTime < TIME_DELAY)
				return;
			if (this.lState.won && !this.lState.failed) {
				DrawGUIWon ();
			} else {
				DrawGUILost ();
			}
		}
	}

	/// <summary>
	/// Each call moves alpha a deltaTime fraction toward 1 (from 0.3 at 60 fps it reaches about
	/// 0.312 after one step); the medal and the next button appear once alpha passes 0.9, and the
	/// banner glides toward a fifth of the screen height.
	/// </summary>
	void DrawGUIWon () {
		GUI.color = new Color (1, 1, 1, this.alpha);
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), this.backTexture, ScaleMode.ScaleToFit, true);
		if (this.alpha > 0.9f) {
			Texture medal;
			// Same thresholds as GetCurrentWonState.
			if (this.projectileIndex <= this.goldLimit) {
				medal = this.goldMedaTexture;
			} else if (this.projectileIndex <= this.silverLimit) {
				medal = this.silverMedaTexture;
			} else {
				medal = this.brownzeMedaTexture;
			}
			GUI.DrawTexture (new Rect (Screen.width / 2f - medal.width / 2f, Screen.height / 2f - medal.height / 2f, medal.width, medal.height), medal, ScaleMode.ScaleToFit, true);

			// The final stage shows conTexture instead of a next-stage button.
			if (this.currentStageNumber != FINAL_STAGE_NUMBER) {
				if (GUI.Button (new Rect (Screen.width / 2f - BUTTON_WIDTH / 2f, 2 * Screen.height / 3f, BUTTON_WIDTH, BUTTON_WIDTH), this.nextStageTexture)) {
					PlayerPrefs.SetString ("LevelName", "Stage " + (this.currentStageNumber + 1));
					Application.LoadLevel ("LoadingScene");
				}
			} else {
				GUI.DrawTexture (new Rect (Screen.width / 2f - this.conTexture.width / 2f, 2 * Screen.height / 3f, this.conTexture.width, this.conTexture.height), this.conTexture, ScaleMode.ScaleToFit, true);
			}
		}
		GUI.color = new Color (1, 1, 1, 1);
		GUI.DrawTexture (new Rect (Screen.width / 2f - this.winTexture.width / 2f, this.battleResultY, this.winTexture.width, this.winTexture.height), this.winTexture, ScaleMode.ScaleToFit, true);
		this.battleResultY = Mathf.Lerp (this.battleResultY, Screen.height / 5f, Time.deltaTime);
		this.alpha = Mathf.Lerp (this.alpha, 1, Time.deltaTime);
	}

	void DrawGUILost () {
		// soundPlayed makes the loss sound play once, although this runs on every GUI pass.
		if (!this.soundPlayed) {
			this.audios[2].Play ();
			this.soundPlayed = true;
		}
		GUI.color = new Color (1, 1, 1, this.alpha);
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), this.backTexture, ScaleMode.ScaleToFit, true);
		if (this.alpha > 0.9f) {
			GUI.DrawTexture (new Rect (Screen.width / 2f - this.noMedaTexture.width / 2f, Screen.height / 2f - this.noMedaTexture.height / 2f, this.noMedaTexture.width, this.noMedaTexture.height), this.noMedaTexture, ScaleMode.ScaleToFit, true);
		}
		GUI.color = new Color (1, 1, 1, 1);
		GUI.DrawTexture (new Rect (Screen.width / 2f - this.failureTexture.width / 2f, this.battleResultY, this.failureTexture.width, this.failureTexture.height), this.failureTexture, ScaleMode.ScaleToFit, true);
		this.battleResultY = Mathf.Lerp (this.battleResultY, Screen.height / 4f, Time.deltaTime);
		this.alpha = Mathf.Lerp (this.alpha, 1, Time.deltaTime);
	}

	void DrawGUIProjectiles () {
		// The tray is centred at the bottom with slots spaced by BUTTON_WIDTH + 10 but icons drawn
		// 50 wide; three shots with BUTTON_WIDTH 96 span 318 pixels, starting at 481 on a
		// 1280-wide screen. Codes above 3 draw the ice icon.
		float step = BUTTON_WIDTH + 10;
		float totalWidth = step * this.projectileTypeIndeces.Length;
		float x = Screen.width / 2f - totalWidth / 2f;
		for (int i = 0; i < this.projectileTypeIndeces.Length; i++) {
			Texture texture;
			switch (this.projectileTypeIndeces[i]) {
			case 0:
				texture = this.rockBallTexture;
				break;
			case 1:
				texture = this.steelBallTexture;
				break;
			case 2:
				texture = this.razorBallTexture;
				break;
			case 3:
				texture = this.fireBallTexture;
				break;
			default:
				texture = this.iceBallTexture;
				break;
			}
			GUI.DrawTexture (new Rect (x, Screen.height - 10 - PROJ_TEXTURE_WIDTH, PROJ_TEXTURE_WIDTH, PROJ_TEXTURE_WIDTH), texture, ScaleMode.ScaleToFit, true);
			// Marks the loaded shot; once the index runs past the end, nothing is marked.
			if (this.projectileIndex == i) {
				GUI.DrawTexture (new Rect (x, Screen.height - 10 - PROJ_TEXTURE_WIDTH, PROJ_TEXTURE_WIDTH, PROJ_TEXTURE_WIDTH), this.currcorTexture, ScaleMode.ScaleToFit, true);
			}
			x += step;
		}
	}

	/// <summary>
	/// An empty goblins array returns false, so a stage with no goblins is won at once.
	/// </summary>
	bool AreThereAliveGoblins () {
		foreach (GoblinController goblin in this.goblins) {
			if (goblin.GetIsAlive ())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Restarts the failure countdown from now.
	/// </summary>
	public void LastShotHited () {
		this.lastShotTime = Time.time;
	}

	/// <summary>
	/// Reads the index without advancing it; false once CreateProjectile has gone past the last
	/// type.
	/// </summary>
	public bool HasMoreBallz () {
		if (this.projectileIndex >= this.projectileTypeIndeces.Length)
			return false;
		return true;
	}
}
