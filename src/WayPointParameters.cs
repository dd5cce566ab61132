using UnityEngine;

public class WayPointParameters : MonoBehaviour {

	public enum PointType {
		WayPoint,
		ControlPoint,
		EndPoint,
	}

	public PointType pointType;
	// Seconds from the previous point to this one.
	public float deltaTime;
	// Gives the up direction at this point.
	public GameObject upsideObject;
	// What the player turns toward while heading for this point.
	public GameObject lookingObject;

	float totalTime;

	public float getTotalTime(){
		return totalTime;
	}

	public void setTotalTime(float time){
		totalTime = time;
	}
}
