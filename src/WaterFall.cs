using UnityEngine;

public class WaterFall : MonoBehaviour {
	
	public ParticleEmitter particles;

	// Use this for initialization
	void Start () {
		particles.Simulate(10);
	}
}
