/*
 * Switches the main camera between its attached view and a free overhead view that the player can
 * pan. Initialize saves the camera's parent and local pose once. OnGUI draws a single button that
 * either detaches the camera or puts it back on the saved parent and pose. While the camera is
 * detached and control is enabled, Update eases it up to a fixed height and a 30-degree pitch, and
 * ManageMaouse pans it while the left button is held.
 */
using UnityEngine;

public class TerrainControl : MonoBehaviour
{
    private const float CAMERA_ANGLE = 30;

    public Texture worldView;
    public Texture nextBall;
    public bool enableCameraControl = false;
    private Transform cameraParent;
    private Vector3 firstCameraPos;
    private Quaternion firstCameraRot;
    public Vector3 prevPos;
	
	public float HEIGHT = 45;
	
	WheelControl wController; 
	
	float firstY;
	
	LevelState lState;
	
	Vector3 nextPosition = new Vector3();
	
	bool initialized = false;
	
	
	bool mousePressed = false;
	
	
    // Use this for initialization

    void Start()
    {
		Initialize();
    }
	
	/// <summary>
	/// Only the first call does any work, whether it comes from Start or from outside. The camera
	/// state it captures is what the nextBall button restores later.
	/// </summary>
	public void Initialize(){
		if(initialized){
			return;
		}
		initialized = true;
		
		enableCameraControl = false;
		
		// This must run while the camera is still attached, because these are the values the
		// nextBall button puts back.
		cameraParent = Camera.main.transform.parent;
        firstCameraPos = Camera.main.transform.localPosition;
        firstCameraRot = Camera.main.transform.localRotation;
		
		// Update aims for HEIGHT above this starting world Y. For example, a firstY of 10 with
		// HEIGHT 45 gives a target Y of 55.
		firstY = Camera.main.transform.position.y;
		
		
		lState = LevelState.Instance;
		
		
        // This needs an object tagged "wheel" that carries a WheelControl, because OnGUI asks it
        // whether balls remain.
        wController = GameObject.FindGameObjectWithTag("wheel").GetComponent<WheelControl>();
		wController.Initialize();
		
		mousePressed = false;
	}

    // Update is called once per frame
    void Update()
    {
        // Free movement needs the camera detached and control enabled. Reparenting the camera
        // turns control off, and clearing mousePressed stops an old drag from resuming.
        if (Camera.main.transform.parent != null || !enableCameraControl)
        {
            if (Camera.main.transform.parent != null)
                enableCameraControl = false;
			mousePressed = false;
            return;
        }
		


        nextPosition = Camera.main.transform.position;
		
		nextPosition.y = HEIGHT+firstY;

        // Only Y changes here, since X and Z are copied. At 60 fps the camera covers about 3.3% of
        // the remaining gap each frame.
        Camera.main.transform.position =  Vector3.Lerp(Camera.main.transform.position , nextPosition, Time.deltaTime * 2.0f);

        Vector3 cameraAngle = new Vector3(CAMERA_ANGLE, 0);
        Quaternion rotation = Quaternion.identity;
        rotation.eulerAngles = cameraAngle;
		
		// The target rotation has 30 degrees of pitch and no yaw, so any yaw the camera had is
		// eased away.
		Camera.main.transform.rotation=Quaternion.Slerp(Camera.main.transform.rotation, rotation, Time.deltaTime * 2.0f);
		
		
		ManageMaouse();
		
		
    }
	
	void ManageMaouse(){
		
		if(Camera.main.transform.parent != null || !enableCameraControl){
			return;
		}
		
		// The press and release frames only set the flag, so panning runs on the frames in
		// between.
		if(Input.GetMouseButtonDown(0)){
			mousePressed = true;
		} else if(Input.GetMouseButtonUp(0)){
			mousePressed = false;
		} else if(mousePressed){
			UpdatePosition();
		}
	}

    void UpdatePosition()
    {
		float CAMERA_RATIO = 5.0f;
        // Each delta is clamped to ±1 and then scaled by 5, so one frame moves the camera at most
        // 5 units per axis.
        float mouseX = Mathf.Clamp(Input.GetAxis("Mouse X"), -1, 1);
        float mouseY = Mathf.Clamp(Input.GetAxis("Mouse Y"), -1, 1);
		
		mouseX *= CAMERA_RATIO;
		mouseY *= CAMERA_RATIO;

        Vector3 translation = Camera.main.transform.position;
        float angle = Camera.main.transform.rotation.eulerAngles.x;

        // Z movement shrinks with the pitch. At 30 degrees, a mouseY of 5 moves the camera about
        // 4.33 units.
        angle = angle % 90;


        translation.x -= mouseX;
        translation.z -= Mathf.Cos(angle * Mathf.Deg2Rad) * mouseY;

        // X is kept within -40 to 550 and Z within -80 to 550. An overshoot is pulled back by
        // deltaTime*50, which is about 0.83 of the gap at 60 fps.
        if (translation.x < -40f)
            translation.x = Mathf.Lerp(translation.x, -40f, Time.deltaTime * 50.0f);
        else if (translation.x > 550f)
            translation.x = Mathf.Lerp(translation.x,550f, Time.deltaTime * 50.0f);
        if (translation.z < -80f)
            translation.z = Mathf.Lerp(translation.z, -80f, Time.deltaTime * 50.0f);
        else if (translation.z > 550f)
            translation.z = Mathf.Lerp(translation.z,550f, Time.deltaTime * 50.0f);

        Camera.main.transform.position = translation;
    }

    void OnGUI()
    {
		if(lState.finished || !wController.HasMoreBallz()){
			return;
		}

        // Both buttons share one rectangle and only one of them shows. If the camera is detached
        // but control is off, neither is drawn.
        if (enableCameraControl == true && Camera.main.transform.parent == null)
        {
            if (GUI.Button(new Rect(Screen.width - 10 - WheelControl.BUTTON_WIDTH, CAMERA_ANGLE + 2 * WheelControl.BUTTON_WIDTH , WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH), nextBall))
            {
                enableCameraControl = false;
                Camera.main.transform.parent = cameraParent;
                Camera.main.transform.localPosition = firstCameraPos;
                Camera.main.transform.localRotation = firstCameraRot;
            }
        }
        else if (Camera.main.transform.parent != null)
        if (GUI.Button(new Rect(Screen.width - 10 - WheelControl.BUTTON_WIDTH, CAMERA_ANGLE + 2 * WheelControl.BUTTON_WIDTH , WheelControl.BUTTON_WIDTH, WheelControl.BUTTON_WIDTH), worldView))
        {
            // The camera keeps its world pose here, and Update then eases it up to the overhead
            // height.
            enableCameraControl = true;
            Camera.main.transform.parent = null;
        }
    }
}
