/*
 * Moves this object straight toward the object tagged Player, found once in Start, at speed units
 * per second while turning smoothly to face it; GameController enables it on pick-up.
 */
using UnityEngine;

public class Pedestrianmove : MonoBehaviour {

	public Transform target ;
	public int CurrentWayPointID;
	public float speed;
	public string pathName;

	Vector3 last_position;
	Vector3 current_position;

	float reachDistance = 3.0f;
	public float roatationspeed=5f;

	void Start () {
		target = GameObject.FindGameObjectWithTag ("Player").transform;
	}

	void Update () {

		float distance = Vector3.Distance(target.position, transform.position);

		// MoveTowards never overshoots, so the walker halts on the target's position.
		transform.position = Vector3.MoveTowards (transform.position, target.position , Time.deltaTime*speed);	

		Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * roatationspeed);

		if (distance <= reachDistance) {
			CurrentWayPointID++;
		}
	}

}
