/*
 * A projectile carrying one letter. Once given a lock-on target, it accelerates toward that target
 * every physics step. When it hits a Target-tagged object containing its letter, it removes the
 * letter through TargetBehaviour, plays destroyEffect, adds one to the ScoreCounter on ScoreText
 * and destroys itself. Otherwise it is pushed toward CameraLeft and plays repelSound.
 */
using UnityEngine;

public class ShotBehaviour : MonoBehaviour {

	public AudioClip		hitSound;
	public AudioClip		repelSound;
	public GameObject		destroyEffect;
	public float			hormingVelocity = 5;
	public float			initialRepelVelocity = 150;

	GameObject				lockOnTarget;
	char					letter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void FixedUpdate () {
		if (null != lockOnTarget){
			var dir = lockOnTarget.transform.position - transform.position;
			// Within a tenth of hormingVelocity the shot snaps onto the target. Otherwise each
			// step adds hormingVelocity toward the target, so the shot's speed builds over
			// successive steps.
			if (dir.magnitude * 10 < hormingVelocity){
				transform.position = lockOnTarget.transform.position;
				rigidbody.AddForce(Vector3.zero, ForceMode.VelocityChange);
			}else{
				rigidbody.AddForce(dir.normalized * hormingVelocity, ForceMode.VelocityChange);
			}
		}	
	}
	
	public void SetLockOnTarget(GameObject target){
		lockOnTarget = target;
	}
	
	public void SetLetter(char c){
		letter = c;
		GetComponent<TextMesh>().text = c.ToString();
	}
	
	void OnCollisionEnter(Collision col){
		if (col.gameObject.CompareTag("Target")){
		Debug.Log("Hit");
		TargetBehaviour t = col.gameObject.GetComponent<TargetBehaviour>();
		if (t.HasCharacter(letter)){
			t.HitCharacter(letter);
			//Desobj
			GameObject obj = Instantiate(destroyEffect) as GameObject;
			obj.transform.position = transform.position;
			Destroy(obj, 2.0f);
			obj.audio.Play();
			
			//Add Score
			GameObject scoreManager = GameObject.Find("ScoreText");
			ScoreCounter sc = scoreManager.GetComponent<ScoreCounter>();
			sc.addScore(1);
				
			Destroy(gameObject);
			
		}else{
			//change rigbody
			//escape
			var repel = (GameObject.Find("CameraLeft").transform.position - transform.position).normalized;
			// Moves the shot one unit toward CameraLeft before adding the push in the same
			// direction.
			transform.Translate(repel * 1f);
			rigidbody.AddForce(repel * initialRepelVelocity , ForceMode.VelocityChange);
			audio.clip = repelSound;
			audio.Play();
		}
		}
	}
}
