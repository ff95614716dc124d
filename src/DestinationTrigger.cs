using UnityEngine;

public class DestinationTrigger : MonoBehaviour {

	// Read and cleared by GameController: Comp on arrival at the Destination, pick at the passenger.
	public static bool Comp;
	public static bool Fail;
	public static bool pick;

	void OnTriggerEnter(Collider col){
		// The level's Destination holds one of these triggers; the passenger holds the other.
		if (col.gameObject.tag == "Player") {
			if (gameObject == GameController._instance.Destination [GameController._instance.LevelNo]) {
				Comp = true;
			} else {
				pick = true;
			}
		}
	}
}
