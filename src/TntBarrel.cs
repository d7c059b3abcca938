/*
 * Makes a barrel explode in stages kept in hasExplodedState: 0 is armed, 1 applies forces, 2
 * spawns effects and sound, and 3 is spent. OnCollisionStay decides when to call Explode, which
 * can only move the barrel from 0 to 1. After that, Update moves it one stage per frame.
 */
using UnityEngine;
using System.Collections;

public class TntBarrel : MonoBehaviour {
	
	
	const float fireRadius = 40f;
	const float firePower = 50f;
	public Transform explosionEffect;
	public Transform smokeEffect;
	
	int hasExplodedState;
	
	bool hasDied = false;
	
	float height; 
	
	
	LevelState lState;
	
	
	// Use this for initialization
	public void Start () {
		hasExplodedState = 0;
	}
	
	
	void FixedUpdate(){
		if(hasExplodedState != 0){
			return;
		}
		
		// While armed, the barrel tracks the highest Y it has reached. The drop test compares its
		// current height against this peak.
		if(transform.position.y > height){
			height = transform.position.y;
		}
		
	}
	
	// Update is called once per frame
	public void Update () {
		
		
		if(hasExplodedState == 1){
			// Every collider within 40 units is hit. Objects tagged "tnt" get a tenfold push, and
			// a collider without a rigidbody passes the hit to its parent's rigidbody, if there is
			// one. VelocityChange ignores mass.
			Collider[] colliders = Physics.OverlapSphere(transform.position, fireRadius);
			foreach(Collider col in colliders){
				if(col.gameObject.GetComponent<VagonController>() != null){
					Debug.Log("wtf");
				}
				if(col.tag.Equals("tnt")){
					col.rigidbody.AddExplosionForce(firePower*10, transform.position, fireRadius, 3.0f, ForceMode.VelocityChange);
				}else if(col.rigidbody == null){
					if(col.transform.parent != null && col.transform.parent.rigidbody != null){
						ExplodeGameObject(col.transform.parent.gameObject);
					}
				}else{
					ExplodeGameObject(col.gameObject);
				}
				
			}
			hasExplodedState = 2;
		}else if(hasExplodedState == 2){ //PLAY SOUND and BOOM!!!!!!!'
			Instantiate(explosionEffect, transform.position, Quaternion.identity);
			Instantiate(smokeEffect, transform.position, Quaternion.identity);
			
			audio.Play();
			
			hasExplodedState = 3;
			
			// The barrel only becomes invisible; the object is not destroyed.
			renderer.enabled=false;
			
		}else if(hasExplodedState == 3){
			StartCoroutine(PlaySound());
		}
	}
	
	void ExplodeGameObject(GameObject gobj){
		if(gobj.tag.Equals("vagon")){
			VagonController vagonController = gobj.GetComponent<VagonController>();
			if(vagonController != null){
				vagonController.EndIt();
			}
		}
		// All constraints are removed so the blast can move and spin the object freely. A wagon is
		// released through EndIt first.
		gobj.rigidbody.constraints = RigidbodyConstraints.None;
		gobj.rigidbody.AddExplosionForce(firePower, transform.position, fireRadius, 3.0f, ForceMode.VelocityChange);
	}
	
	IEnumerator PlaySound(){
		yield return new WaitForSeconds(5);
	}
	
	public void OnCollisionStay(Collision col){
	
		if(hasExplodedState != 0){
			return;
		}  
		
		// The barrel's own speed above 10, or a drop of more than 2 from its peak, sets it off
		// whatever it is touching.
		if(rigidbody.velocity.magnitude > 10){
			Explode();
			return;
		}
	
		if((height - transform.position.y) > 2){
			Explode();
			return;
		}
	  			
		if(col.gameObject.tag.Equals("terrain")){
			return;
		}
	
		if(col.gameObject.tag.Equals("projectile")){
			Explode();
			return;
		}
		
		// Any other body must move faster than 5, have speed times mass above 10, and sit higher
		// than the barrel. For example, a mass of 1 at speed 8 gives 8, which does not trigger; a
		// mass of 2 gives 16, which does.
		if(col.rigidbody == null || col.rigidbody.velocity.magnitude <= 5){
			return;
		}
		
		if(col.rigidbody.velocity.magnitude * col.rigidbody.mass <= 10){
			return;
		}
		
		if(col.transform.position.y <= transform.position.y){
			return;
		}
		
		Explode();
		
		
		
	}
	
	void Explode(){
		if(hasExplodedState == 0){
			
			hasExplodedState = 1;
		}
	}
	

}
