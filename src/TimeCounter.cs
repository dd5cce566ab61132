using UnityEngine;

public class TimeCounter : MonoBehaviour {
	public float timeLimit = 30;

	float leftTime;
	float lastTime;
	
	
	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		// Ticks once per whole second by advancing lastTime by 1, so missed seconds are caught up
		// over later frames.
		if (Time.time - lastTime > 1.0){
			leftTime--;
			++lastTime;
			// Round ends when the time reaches zero; leftTime is clamped to zero for display.
			if (leftTime <= 0){
				leftTime = 0;
				var timeM = GameObject.Find("TimeManager").GetComponent<TimeManager>();
				timeM.State = TimeManager.GameState.Ending;
			}
			updateTimeText();
		}
	}
	
	void updateTimeText(){
		TextMesh tm = GetComponent<TextMesh>();
		tm.text = "TIME:" + Mathf.CeilToInt(leftTime);
	}

	public void Init(){
		lastTime = Time.time;
		leftTime = timeLimit;
		updateTimeText();
	}
}
