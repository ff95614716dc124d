/*
 * Builds the level scene from plain GameObjects: a GameController whose panel, level, truck,
 * camera, minimap, sound and UI fields are filled with new objects, plus an ads object. Load
 * registers Build as the loader for index 1 before asking for that index, and Build then fills the
 * emptied scene. Make creates each object with a chosen active state, and Many appends an index to
 * a shared name. Positions are worked out from the level index, so each level's truck start,
 * passenger and destination sit apart in x.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The level scene, built in code with the game's own scripts, wired as the game's scene wires
/// them. It is registered as the loader of its scene index, so Restart and Next load it again.
/// </summary>
public static class LevelScene {
	public const int Index = 1;

	public static void Load () {
		// The loader has to be registered before LoadLevel runs, because the load looks up the
		// loader for the index; if nothing is registered for it, the scene is left empty.
		Engine.Scenes [Index] = Build;
		Application.LoadLevel (Index);
	}

	static void Build () {
		GameController game = new GameObject ("GameController").AddComponent<GameController> ();
		// Panel order is fixed by position, and callers index it: 0 HUD, 1 pause, 2 complete, 3
		// fail, 4 start, 5 delivery. Every panel starts hidden.
		game.Panels = new[] { "HUD", "pause panel", "complete panel", "fail panel", "start panel", "delivery panel" }.Select (n => Make (n, false)).ToArray ();
		game.Levels = Many ("level", 6);
		game.TruckStartPosition = Many ("truck start", 6);
		game.Destination = Many ("destination", 6);
		game.LevelsTime = new int[6];
		for (int i = 0; i < 6; i++) {
			// Level i gets 60 + 30i seconds, so level 0 has 60 and level 2 has 120.
			game.LevelsTime [i] = 60 + 30 * i;
			game.TruckStartPosition [i].transform.position = new Vector3 (10 * i, 0, 0);
			// The mark becomes the level's first child, and the passenger becomes the second. Once
			// the mark is destroyed, child 0 is the passenger.
			Make ("destination mark", false).transform.parent = game.Levels [i].transform;
			GameObject passenger = Make ("passenger", false);
			passenger.transform.parent = game.Levels [i].transform;
			// For level 0 the passenger is at (20, 0, 40) and the truck start is at the origin.
			passenger.transform.position = new Vector3 (10 * i + 20, 0, 40);
			Pedestrianmove walk = passenger.AddComponent<Pedestrianmove> ();
			walk.speed = 2;
			walk.enabled = false;
			passenger.AddComponent<Animator> ();
			passenger.AddComponent<bl_MiniMapItem> ().enabled = false;
			passenger.AddComponent<DestinationTrigger> ();
			// For level 0 the destination is at (-30, 0, 120).
			game.Destination [i].transform.position = new Vector3 (10 * i - 30, 0, 120);
			game.Destination [i].AddComponent<DestinationTrigger> ();
			game.Destination [i].AddComponent<bl_MiniMapItem> ().enabled = false;
		}
		game.Environments = Many ("environment", 3);
		game.Skyboxmat = Enumerable.Range (0, 3).Select (i => new Material { name = "skybox" + i }).ToArray ();
		game.Trucks = Many ("truck", 2);
		foreach (GameObject truck in game.Trucks) {
			// DestinationTrigger only counts colliders on objects tagged "Player".
			truck.tag = "Player";
			truck.AddComponent<Rigidbody> ();
			truck.AddComponent<Collider> ();
			truck.AddComponent<VehicleCollissions> ();
		}
		game.Cameras = new[] { Make ("passenger camera", true), Make ("chase camera", true) };
		foreach (GameObject camera in game.Cameras)
			camera.AddComponent<AudioListener> ();
		game.Cameras [1].AddComponent<SmoothFollow> ();
		game.Map = new[] { Make ("minimap", false) };
		game.Map [0].AddComponent<Animator> ().enabled = false;
		game.Soundobj = Make ("sounds", true);
		// The click source is the first child of Soundobj, and the tests fetch it there.
		Make ("click", true).AddComponent<AudioSource> ().transform.parent = game.Soundobj.transform;
		game.Searching = Make ("searching", false);
		game.CashDelivered = Make ("cash delivered", false);
		game.Timetext = Make ("time", true).AddComponent<Text> ();
		game.Completetxt = new[] { "level pay", "cash", "total" }.Select (n => Make (n, true).AddComponent<Text> ()).ToArray ();
		game.Damage = Make ("damage", true).AddComponent<Slider> ();
		// Starting at 3, three hits bring the damage to 0.
		game.Damage.value = 3;
		new GameObject ("ads").AddComponent<AdManager> ().UnityId = "1234567";
	}

	static GameObject[] Many (string name, int count) {
		return Enumerable.Range (0, count).Select (i => Make (name + " " + i, false)).ToArray ();
	}

	static GameObject Make (string name, bool active) {
		GameObject go = new GameObject (name);
		go.SetActive (active);
		return go;
	}
}
