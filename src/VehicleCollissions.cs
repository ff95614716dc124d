/*
 * Sets GameController's Carhit flag on each collision that starts while this object is tagged
 * Player.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleCollissions : MonoBehaviour {


	void OnCollisionEnter(Collision col)
	{
		if (gameObject.tag == "Player") {
			print ("Coll enter");
			GameController._instance.Carhit = true;
		}
	}

	void OnCollisionExit(Collision col)
	{
		if (gameObject.tag == "Player") {
			print ("Coll exit");
		}
	}
}
