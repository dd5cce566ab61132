using UnityEngine;

public class EffectLetterBehaviour : MonoBehaviour {

	public float life=2;

	void Start () {
		// Lifetime is read once here, so changing life after Start has no effect.
		Destroy(gameObject, life);
	}

	// Update is called once per frame
	void Update () {
	}
}
