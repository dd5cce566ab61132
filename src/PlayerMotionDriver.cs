/*
 * Moves a rigidbody along a chain of waypoints found under wayPoints. With no wayPoints set, it
 * only launches the body once with initialVelocity. GetWayPoints puts the parent's point first,
 * then the child points sorted by name, and gives each a cumulative arrival time. FixedUpdate
 * reads elapsed time from the TimeManager if one is set, otherwise from the time since Start. It
 * advances currentIndex as each arrival time passes and steers by setting velocity toward a point
 * on a straight line or a quadratic Bezier segment. OnDrawGizmos draws the same segments in the
 * editor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerMotionDriver : MonoBehaviour {
	public Vector3 initialVelocity;
	
	//要素にこれを渡す。要素はこいつの子になることを想定。
	public GameObject wayPoints;
	/// <summary>
	/// Used as degrees per second when turning toward a lookingObject.
	/// </summary>
	public float maxRotationDegree;
	public float maxAcceleration;
	public bool hideWayPoints;
	
	//milliseconds
	public float delayTime = 1.0f;

	public GameObject debugMarkerObject;
	//change motion sampe with time manager
	public GameObject timeManagerObject;
	public bool followYDirection = false;

	float startTime;
	/// <summary>
	/// Index of the waypoint the current segment starts from. It is -1 until elapsed time passes
	/// pts[0]'s total time.
	/// </summary>
	int currentIndex;

	//for control points
	bool		bezier;
	/// <summary>
	/// Holds the control point removed from pts for the current segment; it is only used while
	/// bezier is true.
	/// </summary>
	Vector3		controlPoint;
	float		integral;
	Vector3		lastTargetPosition;
	Vector3		p0v;

	/// <summary>
	/// Headings at the segment's start and end. way0 aims from the start toward the control point
	/// (or the end), and way1 aims from the control point (or the start) toward the end. Each uses
	/// its point's upsideObject as up, or world up if there is none.
	/// </summary>
	Quaternion	way0;
	Quaternion	way1;
	
	//GameOver Manager
	List<WayPointParameters>	pts;
	TimeManager					timeManager;

	//for bezier curve
	SortedList<float, Vector3>	interPointsList;

	void OnDrawGizmos()
	{
		// GetWayPoints builds a new list each call, so the removals below leave the list
		// FixedUpdate uses untouched.
		List<WayPointParameters> pts = GetWayPoints();
		if (pts == null || pts.Count < 2) return;
		int n = 0;
		for(int i = 0; i < pts.Count - 1; i++)
		{
			bool bezier = false;
			Vector3 controlPoint = Vector3.zero;
			if (pts[i+1].pointType == WayPointParameters.PointType.ControlPoint){
				bezier = true;
				controlPoint = pts[i+1].transform.position;
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(pts[i].transform.position, controlPoint);
				// Removing the control point makes pts[i+1] the segment end, and the loop goes on
				// from that end.
				pts.RemoveAt(i+1);
				if (i >= pts.Count - 1){
					Debug.Log("Last point should not be conrol: i is " + i + " pts.Count is" + pts.Count);
					break;
				}
				Gizmos.DrawLine(controlPoint, pts[i+1].transform.position);
			}
			Vector3 p0 = pts[i].transform.position;
			Vector3 p1 = pts[i+1].transform.position;
			float d;
			var points = 
				!bezier ?
					GetIntermediatePoints(p0, p1, 1, out d) :
					GetIntermediatePoints(p0, p1, controlPoint, 10, out d);
			Gizmos.color = Color.red;
			var list =  points.Values;
			for(int j = 0; j < list.Count - 1; j++)
			{
				Gizmos.DrawLine(list[j], list[j+1]);
			}
			// The label shows segment length d, the end point's cumulative time, and average speed
			// as length over the end point's deltaTime.
			TextGizmo.Draw((p0 + p1)/2 + Vector3.up * 5,string.Format("d{0:F0} t{1:F0} v{2:F0}", d, pts[i+1].getTotalTime(), d/pts[i+1].deltaTime));
		}
		//look plots
		for(int i = 0; i < pts.Count; i++)
		{
			if (pts[i].upsideObject != null){
				Gizmos.color = Color.green;
				Gizmos.DrawLine(pts[i].transform.position, pts[i].upsideObject.transform.position);
			}
		}
	}
	
	/// <summary>
	/// This is the quadratic Bezier (1-t)²p0 + 2t(1-t)cpt + t²p1, expanded per axis. t=0 gives p0,
	/// t=1 gives p1, and t=0.5 gives p0/4 + cpt/2 + p1/4.
	/// </summary>
	Vector3 GetIntermediatePoint(Vector3 p0, Vector3 p1, Vector3 cpt, float t)
	{
		return new Vector3(
			(p1.x - 2 * cpt.x + p0.x) * t * t + 2 * (cpt.x - p0.x) * t + p0.x,
			(p1.y - 2 * cpt.y + p0.y) * t * t + 2 * (cpt.y - p0.y) * t + p0.y, 
			(p1.z - 2 * cpt.z + p0.z) * t * t + 2 * (cpt.z - p0.z) * t + p0.z);
	}

	/// <summary>
	/// Samples the curve at steps+1 even t values and keys each sample by its cumulative chord
	/// length over the total. The keys therefore run from 0 to 1 and measure distance, while the
	/// i-th key still matches t = i/steps. If two samples give the same length, Add throws on the
	/// duplicate key.
	/// </summary>
	SortedList<float, Vector3> GetIntermediatePoints(Vector3 p0, Vector3 p1, Vector3 cpt, int steps, out float length)
	{
		var list = new SortedList<float, Vector3>();
		list.Add(0, p0);
		Vector3 prev = p0;
		length = 0;
		for(int i = 1; i < steps + 1; i++)
		{
			float t = (float)i / steps;
			Vector3 newPos = GetIntermediatePoint(p0, p1, cpt, t);
			length += (prev - newPos).magnitude;
			prev = newPos;
			list.Add(length, newPos);
		}
		var ret = new SortedList<float, Vector3>(list.Count);
		foreach(var k in list.Keys)
		{
			// Example: cumulative lengths 0, 3, 5 become keys 0, 0.6, 1.
			ret.Add(k/length, list[k]);
		}
		return ret;
	}

	/// <summary>
	/// A straight segment needs only its two ends, at keys 0 and 1.
	/// </summary>
	SortedList<float, Vector3> GetIntermediatePoints(Vector3 p0, Vector3 p1, int steps, out float length)
	{
		//normal point
		var list = new SortedList<float, Vector3>();
		list.Add(0, p0);
		list.Add(1, p1);
		length = (p1 - p0).magnitude;
		return list;
	}
	
	// Use this for initialization
	void Start () {
		// Without waypoints, pts stays null, so FixedUpdate returns early and the body keeps only
		// this one-time velocity change.
		if (null == wayPoints){
			//wayPoints is empty. play as click1.
			rigidbody.AddForce(initialVelocity, ForceMode.VelocityChange);
		}else{
			pts = GetWayPoints();
			if (hideWayPoints){
				foreach(WayPointParameters p in pts){
					p.renderer.enabled = false;
				}
			}

			currentIndex = -1;
		}
		startTime = Time.time;

		//GameOver
		if (null != timeManagerObject) timeManager = timeManagerObject.GetComponent<TimeManager>();

	}
	
	List<WayPointParameters> GetWayPoints()
	{
		if (wayPoints == null) {return null;}
		//search Waypoint Parameter from wayPoints child
		List<WayPointParameters> pts = new List<WayPointParameters>();
		// The parent's own point is removed from the children search and put at index 0.
		// string.CompareTo orders the rest character by character, so "P10" sorts before "P2".
		WayPointParameters head = wayPoints.GetComponent<WayPointParameters>();
		pts.AddRange(wayPoints.GetComponentsInChildren<WayPointParameters>());
		pts.Remove(head);
		pts.Sort(compWayPoints);
		pts.Insert(0, head);
		// Running total of deltaTime. For deltaTimes 0, 2, (control), 3 the totals are 0, 2, 2, 5,
		// so a control point carries the time of the point before it.
		float time = 0f;
		foreach(WayPointParameters p in pts)
		{
			if (p.pointType != WayPointParameters.PointType.ControlPoint){
				time += p.deltaTime;
			}
			p.setTotalTime(time);
		}
		return pts;
	}
	
	static int compWayPoints(WayPointParameters p1, WayPointParameters p2) {
		return p1.name.CompareTo(p2.name);	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void FixedUpdate()
	{
		float t;
		//if timemanager is provided, use its timer.
		if (null != timeManager){
			// Ready and Ending skip the whole step and leave the velocity as it was last set.
			if (timeManager.State == TimeManager.GameState.Ready || timeManager.State == TimeManager.GameState.Ending){
				Debug.Log("timeManager is freezing motion");
				return;
			}
			Debug.Log("begin running");
			t = timeManager.Elapsed;
		}else{
			t = Time.time - startTime;
		}
		
		// With currentIndex -1 this only needs one point; otherwise a point must follow
		// currentIndex.
		if (pts == null || currentIndex + 2 > pts.Count){
			return;
		}

		// currentIndex advances at most one point per physics step.
		if (t > pts[currentIndex+1].getTotalTime()){
			Debug.Log("Elapsed: " + t);
			//Refresh points;
			currentIndex += 1;
			if (pts[currentIndex].pointType == WayPointParameters.PointType.EndPoint){
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.isKinematic = true;
			}
			if (currentIndex + 2 > pts.Count){
				//already stopped.
				return;
			}
			// Removing the control point makes the next real point the segment end, so the indices
			// stay on real points. The 30 samples let FixedUpdate map distance to t.
			if (pts[currentIndex+1].pointType == WayPointParameters.PointType.ControlPoint){
				//bezier curve
				bezier = true;
				controlPoint = pts[currentIndex+1].transform.position;
				pts.RemoveAt(currentIndex+1);
				Debug.Log("bezier point" + controlPoint);
				float d;
				interPointsList = 
					GetIntermediatePoints(
					                      pts[currentIndex].transform.position, 
					                      pts[currentIndex+1].transform.position, 
					                      controlPoint, 30, out d);
				string ts = string.Empty;
				foreach(var k in interPointsList.Keys)
					ts = ts + "/" + k;
				Debug.Log("interPoints" + ts);
			}else{
				bezier = false;
			}
			//Calculate Direction Quaternion.
			way0 = Quaternion.LookRotation(
				((!bezier) ? pts[currentIndex+1].transform.position : controlPoint) - pts[currentIndex].transform.position,
			 	(pts[currentIndex].upsideObject != null) ? pts[currentIndex].upsideObject.transform.position - pts[currentIndex].transform.position : Vector3.up);
			way1 = Quaternion.LookRotation(
				pts[currentIndex+1].transform.position - ((!bezier) ? pts[currentIndex].transform.position : controlPoint),
				(pts[currentIndex+1].upsideObject != null) ?  pts[currentIndex+1].upsideObject.transform.position - pts[currentIndex+1].transform.position  : Vector3.up);
		}
		
		// Nothing moves before the first point's time or after the last point.
		if (currentIndex < 0 || (currentIndex + 2>pts.Count)) return;
		Vector3 p0 = pts[currentIndex].transform.position;
		Vector3 p1 = pts[currentIndex+1].transform.position;
		float t0 = pts[currentIndex].getTotalTime();
		float t1 = pts[currentIndex+1].getTotalTime();
		// Fraction of the segment's time already spent. With t0=2, t1=5 and t=3.5, ph is 0.5.
		float ph = (t - t0)/(t1 - t0);
		Vector3 currentPos;
		if (bezier){
			int i;
			var ts = interPointsList.Keys;
			var count = ts.Count - 1;
			float adjusted = ph;
			// Converts ph, a fraction of curve length, into Bezier t so the body moves along the
			// curve at even speed. It finds the last sample key below ph and interpolates between
			// sample indices. With 30 samples and ph halfway between keys 10 and 11, adjusted =
			// 10/30 + 0.5/30 = 0.35. If no key is below ph, ph is used unchanged.
			for(i = count - 1; i >= 0; i--)
			{
				if (ts[i] < ph){
					adjusted = (float)i/count + (ph - ts[i])/(ts[i+1]-ts[i])/count;
					Debug.Log("correct bezier phase from " + ph + " to " + adjusted + ", i:" + i + ", ts[i]:" + ts[i] + ", ts[i+1]:" + ts[i+1]);
					break;
				}
			}
			currentPos = GetIntermediatePoint(p0, p1, controlPoint, adjusted);
		}else{
				currentPos = Vector3.Lerp(p0, p1, ph);
		}
		
		
		// Velocity that would carry the body to currentPos within one physics step; the position
		// is never set directly.
		rigidbody.velocity = (currentPos - transform.position) / Time.deltaTime;
		if (null != debugMarkerObject){
			debugMarkerObject.transform.position = currentPos;
		}
		GameObject lookingAt = pts[currentIndex+1].lookingObject;
		//rotation of look at target is priorited
		if (lookingAt == null){
			Quaternion wayQ = Quaternion.Slerp (way0, way1, ph);
			// Zeroing the Euler x removes pitch, so the body stays level.
			if (!followYDirection) {
				Vector3 euler = wayQ.eulerAngles;
				euler.x = 0;
				wayQ.eulerAngles = euler;
			}
			transform.rotation = wayQ;
		}else{
			Quaternion forwardRotation = Quaternion.LookRotation (lookingAt.transform.position - transform.position);
			// LookRotation of the current forward drops roll. RotateTowards then turns the body
			// from its present facing toward the target by at most maxRotationDegree per second.
			Quaternion upRotation = Quaternion.LookRotation (transform.forward);
			transform.rotation = Quaternion.RotateTowards(upRotation, forwardRotation, maxRotationDegree * Time.deltaTime);
		}
		lastTargetPosition = currentPos;
	}
}
