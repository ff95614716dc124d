/*
 * Makes the parent rigidbody of any Car-tagged collider kinematic while it is inside this trigger,
 * and releases it on exit.
 */
using UnityEngine;

public class VehicleStoper : MonoBehaviour {


	void OnTriggerEnter(Collider col){
		if (col.gameObject.tag == "Car") {
			col.gameObject.transform.parent.gameObject.GetComponent<Rigidbody>().isKinematic=true;
		}
	}
	void OnTriggerExit(Collider col){
		if (col.gameObject.tag == "Car") {
			col.gameObject.transform.parent.gameObject.GetComponent<Rigidbody>().isKinematic=false;
		}
	}
}
