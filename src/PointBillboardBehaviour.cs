using UnityEngine;

public class PointBillboardBehaviour : MonoBehaviour {

	public Vector3 initialVelocity;
	public float	life = 1.0f;
	// Use this for initialization
	void Start () {
		// Launched once; the billboard then removes itself after life seconds.
		rigidbody.AddForce(initialVelocity, ForceMode.VelocityChange);
		Destroy(gameObject, life);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
