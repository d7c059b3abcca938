using UnityEngine;

public class RopeController : MonoBehaviour {
	
	public Transform p1;
	public Transform p2;
	
	private LineRenderer lr;

	// Use this for initialization
	void Start () {
		lr = GetComponent<LineRenderer>();
		UpdatePosition();
	}
	
	// Update is called once per frame
	void Update () {
		if(p1==null || p2==null)
		{
			Destroy(gameObject);
			return;
		}
		UpdatePosition();
	}
	
	public void UpdatePosition()
	{
		lr.SetPosition(0, p1.position);
		lr.SetPosition(1, p2.position);
	}
}
