/*
 * Lets the player aim by dragging on the catapult: vertical movement pitches rotX, horizontal
 * movement turns rotY, and child ropes are refreshed after each step. Aiming only works while the
 * main camera has a parent. While the button is held, the material swaps to its original shader at
 * half alpha, and on release it returns to opaque "Bumped Diffuse".
 */
using UnityEngine;

public class catapulta : MonoBehaviour {
	private const float maximumTotalDy = 70f;
	
	public GameObject rotX;
	public GameObject rotY;
	private Vector3 prevPos;
	private float initZ;
	private Vector3 initRotX;
	private Vector3 curXAngles;
	private Vector3 initRotY;
	private Vector3 curYAngles;
	private bool beTransparrent;
	private Shader shader1;
	private Shader shader2;
	
	public Material otherMaterial;

	// Use this for initialization
	void Start () {
		this.prevPos = new Vector3 (0, 0, 0);
		this.initRotX = rotX.transform.localRotation.eulerAngles;
		this.curXAngles = Vector3.zero;
		this.initRotY = rotY.transform.rotation.eulerAngles;
		this.curYAngles = Vector3.zero;
		// shader1 is the opaque shader applied at start; shader2 keeps the material's own shader
		// for the half-transparent look while dragging.
		this.shader1 = Shader.Find("Bumped Diffuse");
		this.shader2 = this.renderer.material.shader;
		this.renderer.material.shader = this.shader1;
		this.beTransparrent = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.beTransparrent) {
			if (Camera.main.transform.parent != null){
				this.renderer.material.shader = this.shader2;
				Color tmp = this.renderer.material.color;
				tmp.a = 0.5f;
				this.renderer.material.color = tmp;
			}
		} else {
			// Restores only when alpha has dropped, so the shader and colour are not reassigned
			// every frame.
			if (this.renderer.material.color.a < 1) {
				this.renderer.material.shader = this.shader1;
				Color tmp = this.renderer.material.color;
				tmp.a = 1;
				this.renderer.material.color = tmp;
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			this.beTransparrent = false;
		}

	}
	
	void OnMouseDown () {
		this.beTransparrent = true;
		if (Camera.main.transform.parent == null)
			return;
		this.prevPos = Input.mousePosition;
	}
	
	void OnMouseDrag(){
		if (Camera.main.transform.parent == null)
			return;
		Vector3 curPos = Input.mousePosition;
		this.rorateX (curPos);
		this.rorateY (curPos);
		// prevPos is updated after both rotations so they use the same mouse delta.
		this.prevPos = curPos;
		UpdateRopes ();
	}
	
	void UpdateRopes(){
		//update ropes
		for (int i = 0; i < this.transform.childCount; i++) {
			RopeController rope = this.transform.GetChild(i).GetComponent<RopeController>();
			if (rope != null) {
				rope.UpdatePosition();
			}
		}
	}
	
	void rorateX(Vector3 curPos){
		// Ten pixels per degree: moving the mouse up 50 pixels adds 5 to the pitch offset, which
		// stays within -35 to 28 degrees of the starting local rotation.
		float dy = -(prevPos.y - curPos.y) / 10;
		this.curXAngles.x += dy;
		this.curXAngles.x = Mathf.Clamp (this.curXAngles.x, -35, 28);
		this.curXAngles.y = 0;
		this.curXAngles.z = 0;
		this.rotX.transform.localEulerAngles = this.curXAngles + this.initRotX;
	}
	
	void rorateY(Vector3 curPos){
		// Yaw has no clamp and is set in world space; 100 pixels to the right adds 10 degrees.
		float dx = (curPos.x - prevPos.x) / 10;
		this.curYAngles.y += dx;
		this.curYAngles.x = 0;
		this.curYAngles.z = 0;
		this.rotY.transform.eulerAngles = this.curYAngles + this.initRotY;
	}
}
