using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	int score;

	int showingScore;

	/// <summary>
	/// Slot 0 collects the current second's points; older seconds shift right once per second.
	/// </summary>
	int[] scoreHistory;
	float lastCount;

	int scoreRate;
	// Use this for initialization
	void Start () {
		scoreHistory = new int[10 + 1];
		lastCount = 0;
	}
	
	// Update is called once per frame
	void Update () {
		bool update = false;
		float countTime = Time.time;
		if (lastCount == 0){
			lastCount = countTime;
		}
		if (countTime - lastCount > 1.0){
			//Calc latest score
			scoreRate = 0;
			for(int i = scoreHistory.Length - 1; i > 0; i--){
				scoreRate += scoreHistory[i-1];
				scoreHistory[i] = scoreHistory[i-1];
			}
			// Sums the ten past seconds and scales to a minute.
			scoreRate = scoreRate * 60 / (scoreHistory.Length - 1);
			scoreHistory[0] = 0;
			lastCount += 1;
			update = true;
		}
		if (showingScore < score){
			// Displayed score counts up one per frame toward the real score.
			++showingScore;
			update = true;
		}
		if (update){
			TextMesh tm = GetComponent<TextMesh>();
			tm.text = "SCORE:" + showingScore.ToString() +" RATE:" + scoreRate;
		}
	}
	
	public void addScore(int point){
		score += point;
		scoreHistory[0] += point;
	}
	
	public int Score
	{
		get{
			return score;
		}
	}
}
