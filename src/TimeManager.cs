using UnityEngine;

public class TimeManager : MonoBehaviour {

	public enum GameState {
		Ready,
		Playing,
		Ending,
	}

	// Seconds in Ready before play begins.
	public float readyTime = 3;

	GameState state = GameState.Ready;
	float readyStart;
	float playStart;

	public GameState State
	{
		get{
			return state;
		}
		set{
			state = value;
		}
	}

	/// <summary>
	/// Seconds since the state turned to Playing.
	/// </summary>
	public float Elapsed
	{
		get{
			return Time.time - playStart;
		}
	}

	// Use this for initialization
	void Start () {
		readyStart = Time.time;
	}

	// Update is called once per frame
	void Update () {
		if (state == GameState.Ready && Time.time - readyStart >= readyTime){
			state = GameState.Playing;
			playStart = Time.time;
		}
	}
}
