/*
 * Spawns targetLetter every spawnInterval seconds once activationDelay has run out, and destroys
 * each target after targetLife. LaunchingUp throws the target in a random tilted direction, while
 * Liner and MultiLetters send it straight up with gravity off. MultiLetters assigns a random word
 * and multiplies point by its length. The other types assign one random capital letter, and a W
 * gets five hit points and ten times the points.
 */
using UnityEngine;

public class TargetLetterSpawner : MonoBehaviour {
	public float spawnInterval = 1;
	public float spawnPhaseShift;
	public float spawnDistance = 2.5f;
	public float initialVelocity = 20;
	public float minLaunchAngle = 30;
	public float targetLife = 10;
	public float activationDelay;
	public SpawnType	spawnType;

	public GameObject	targetLetter;
		
	float intervalCounter;
	float activationDelayCounter;
	// Use this for initialization
	void Start () {
		// spawnPhaseShift shortens the first wait. An interval of 1 with a shift of 0.25 gives the
		// first spawn 0.75 s after activation.
		intervalCounter = spawnInterval - spawnPhaseShift;
		activationDelayCounter = activationDelay;
	}
	
	public enum SpawnType{
		LaunchingUp,
		Liner,
		MultiLetters,
	}
	
	// Update is called once per frame
	void Update () {
		// Once the delay runs out, the same frame also starts counting down the interval.
		if (activationDelayCounter > 0){
			activationDelayCounter -= Time.deltaTime;
			if (activationDelayCounter > 0) return;
		}
		intervalCounter -= Time.deltaTime;
		if (intervalCounter <= 0){
			//spawn
			var obj = Instantiate (targetLetter) as GameObject;
			TargetBehaviour tb = obj.GetComponent<TargetBehaviour>();
			if (spawnType == SpawnType.LaunchingUp){
				var rot = Quaternion.AngleAxis(Random.value * 360, transform.up);
				//argue spawn position
				obj.transform.position = transform.position + transform.up * spawnDistance;
				obj.transform.rotation = transform.rotation;
				//argue launch direction
				var launchDir = Vector3.RotateTowards(transform.up, transform.forward, Mathf.PI * (Random.value * (90f - minLaunchAngle))/180f , 1f);
				//rotate around by vertical axis
				launchDir = rot * launchDir;
				obj.rigidbody.AddForce(launchDir * initialVelocity, ForceMode.VelocityChange);
			}else if (spawnType == SpawnType.Liner || spawnType == SpawnType.MultiLetters){
				obj.transform.position = transform.position + transform.up * spawnDistance;
				obj.rigidbody.useGravity = false;
				obj.rigidbody.AddForce(transform.up * initialVelocity, ForceMode.VelocityChange);
			}
			TextMesh tmesh = obj.GetComponent<TextMesh>();
			if (spawnType == SpawnType.MultiLetters){
				string[] p = {"HELLO", "WORLD", "OCULUS", "RIFT", "UNITY", "RAPID", "PROTO", "TYPING", "FOREST", "PLAIN", "ISLAND", "SWAMP", "MOUNTAIN"};
				int index = Random.Range(0, p.Length);
				tmesh.text = p[index];
				// Longer words score more; an eight-letter word gives eight times point.
				tb.point *= tmesh.text.Length;
			}else{
				// Uppercase A to Z from 65.
				char c = (char)Random.Range(65, 65 + 26);
				tmesh.text = c.ToString();	
				if (c == 'W') {
					tb.hitPoint = 5;
					tb.point *= 10;
				}
			}
			
			// A target is destroyed after targetLife seconds even if it is never hit.
			Destroy (obj, targetLife);

			//wait interval
			intervalCounter = spawnInterval;
		}
	}
}
