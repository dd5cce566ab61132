/*
 * A target whose TextMesh text is knocked out one character at a time by shots. HitCharacter sheds
 * a falling copy of the hit character and counts down hitPoint. At zero it blanks that character;
 * when no text remains, it destroys the target, shows a PointBillboard with point and adds point
 * to the ScoreCounter. For lockable targets, SetInRange and SetLockedOn manage a child lock mark
 * copied from TargetMark, and Update keeps that mark turned toward Player.
 */
using UnityEngine;

public class TargetBehaviour : MonoBehaviour {
	
	public int	hitPoint = 1;
	public float destroyRotationSpeed = 50;
	public int point = 10;
	public bool isLockableTarget = false;

	public GameObject	effectLetter;
	
	public bool fixedDirection;

	bool isInRange = false;
	bool isLocked = false;

	GameObject		lockMark;

	// Use this for initialization
	void Start () {
		GameObject player = GameObject.Find("Player");	
		if (null != player && !fixedDirection){
			// Forward points from Player through the target unless fixedDirection is set.
			transform.rotation = Quaternion.LookRotation(transform.position - player.transform.position);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isInRange || isLocked){
			GameObject player = GameObject.Find("Player");
			lockMark.transform.LookAt(player.transform);
			lockMark.transform.rotation = Quaternion.LookRotation(lockMark.transform.up);			
		}
	}

	/// <summary>
	/// The lock mark is made on entering range, unless locking made one already, and removed on leaving
	/// only when not locked.
	/// </summary>
	public void SetInRange(bool ranged){
		if (!isLockableTarget) return;
		// A mark is made only when ranged switches from false to true. Leaving range keeps the
		// mark while the target is locked.
		if (!isInRange && ranged == true){
			//lock on
			if (null == lockMark) SetupLockMark();
		}else if (isInRange && !isLocked && !ranged){
			//relase
			Destroy(lockMark);
		}
		isInRange = ranged;
	}
	
	public void SetLockedOn(bool locked){
		if (!isLockableTarget) return;
		// The mark is set up before the check below, so unlocking while out of range creates a
		// mark and destroys it in the same call.
		if (null == lockMark) SetupLockMark();
		if (!isInRange && !locked && null != lockMark){
			//relase
			Destroy(lockMark);
		}
		isLocked = locked;
	}
	
	void SetupLockMark(){
		lockMark = Instantiate(GameObject.Find("TargetMark")) as GameObject;
		lockMark.transform.position = transform.position;
		lockMark.transform.parent = transform;
		lockMark.transform.localScale = Vector3.one / 2;
	}

	public bool HasCharacter(char c){
		TextMesh t = GetComponent<TextMesh>();
		return t.text.IndexOf(c) != -1;
	}
	
	public void HitCharacter(char c){
		TextMesh t = GetComponent<TextMesh>();
		int index = t.text.IndexOf(c);
		if (index == -1) {
			Debug.LogWarning("Hit wrong letter " + c + " on " + t.text);
			return;
		}
		//Create half letters.
		GameObject letter;
		if (null != effectLetter){
			letter = Instantiate(effectLetter, transform.position, transform.rotation) as GameObject;
			letter.GetComponent<TextMesh>().text = c.ToString();
			letter.rigidbody.AddForce(Vector3.down, ForceMode.VelocityChange);
			letter.rigidbody.AddTorque(new Vector3(Random.value, Random.value, Random.value) * destroyRotationSpeed, ForceMode.VelocityChange);
		}
		
		// hitPoint is never reset, so once it reaches zero every later hit removes a character. A
		// W with hitPoint 5 needs five hits, and the first four only shed copies.
		hitPoint--;
		if (hitPoint > 0) return;
		
		char[] cs = t.text.ToCharArray();
		cs[index] = ' ';
		// Trim drops blanks only at the ends. For example, hitting L in "HELLO" blanks the first L
		// and gives "HE LO", so the text empties only after every character is hit.
		t.text = new string(cs).Trim();
		if (t.text.Length == 0){
			//letter is modified.
			//Desobj
			Destroy(gameObject);
			GameObject po = Instantiate(Resources.Load("PointBillboard")) as GameObject;
			po.GetComponent<TextMesh>().text = point.ToString();
			var dir = transform.position - GameObject.Find("Player").transform.position;
			po.transform.position = transform.position;
			po.transform.rotation = Quaternion.LookRotation(dir);
			// Beyond 50 units the billboard grows with distance; at 100 units it is twice its
			// size.
			if (dir.magnitude > 50f){
				po.transform.localScale *= (dir.magnitude / 50f);
			}
			
			GameObject scoreManager = GameObject.Find("ScoreText");
			ScoreCounter sc = scoreManager.GetComponent<ScoreCounter>();
			sc.addScore(point);
		}
	}
}
