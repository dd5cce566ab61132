/*
 * Keeps a list of lockable targets inside this trigger volume, adding and flagging them in range
 * on entry, and removing and unflagging them on exit. A character lookup first prunes destroyed
 * entries, then locks onto the earliest entered target that has the character.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockingScript : MonoBehaviour {

	List<TargetBehaviour> lockedTargets;

	// Use this for initialization
	void Start () {
		lockedTargets = new List<TargetBehaviour>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter (Collider other){
		if (other.CompareTag("Target")) {
			TargetBehaviour target = other.GetComponent<TargetBehaviour>();
			if (target.isLockableTarget) {
				target.SetInRange(true);
				lockedTargets.Add(target);
			}
		}
	}
	
	void OnTriggerStay(Collider other){}
	
	void OnTriggerExit(Collider other){
		if (other.CompareTag("Target")) {
			TargetBehaviour target = other.GetComponent<TargetBehaviour>();
			if (target.isLockableTarget) {
				target.SetInRange(false);
				lockedTargets.Remove(target);
			}
		}
	}


	public GameObject FindTargetOfCharacter(char c) {
		for(int i=0;i<lockedTargets.Count;i++) {
			// Destroyed objects compare equal to null in Unity; --i re-checks the index that the
			// next entry shifts into.
			if (null == lockedTargets[i]) {
				lockedTargets.RemoveAt(i);
				--i;
			}
		}

		// The earliest entered match wins, and only it is marked locked on.
		for (int i=0;i<lockedTargets.Count;i++) {
			TargetBehaviour target = lockedTargets[i];
			if (target.HasCharacter(c)) {
				target.SetLockedOn(true);
				return target.gameObject;
			}
		}
		return null;
	}
}
