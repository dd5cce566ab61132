/*
 * Each physics step pushes this rigidbody toward the object named Player, found once in Start, at
 * maxAcceleration along the unit direction.
 */
using UnityEngine;

public class HormingMotion : MonoBehaviour {

    GameObject target;
    public float maxRotationSpeed = 10;
    public float maxAcceleration = 100;
    
    // Use this for initialization
    void Start () {
        target = GameObject.Find("Player");
    }
	
	// Update is called once per frame
	void Update () {
	}

    //時間刻みに影響を受けるため物理演算系はFixedUpdateメソッドを使う事が好ましいです。
    void FixedUpdate()
    {
        Vector3 direction = (target.transform.position - transform.position).normalized;
        rigidbody.AddForce(direction*maxAcceleration, ForceMode.Acceleration);
        // Forward points along the player-to-self vector, away from the player.
        transform.rotation = Quaternion.LookRotation(transform.position - target.transform.position);
    }
}
