using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part for one level. It takes the menu's PlayerPrefs as key=value
/// arguments, builds the level scene, presses Start, drives the truck to the passenger and on to
/// the Destination, and prints each step as the scene's objects show it.
/// </summary>
public static class Program {
	const float FrameSeconds = 0.25f;
	static string last;
	static GameObject[] watched;

	public static void Main (string[] args) {
		foreach (string arg in args) {
			string[] pair = arg.Split ('=');
			PlayerPrefs.SetInt (pair [0], int.Parse (pair [1]));
		}
		LevelScene.Load ();
		Engine.Frame (0);
		GameController game = GameController._instance;
		GameObject truck = game.Trucks [PlayerPrefs.GetInt ("SelectedTruck", 0)];
		Console.WriteLine ("Level " + game.LevelNo + " of mode " + PlayerPrefs.GetInt ("SelectedMode", 0) + " under " + RenderSettings.skybox.name + ", " + truck.name + ", " + game.currenttime + " s on the clock");
		GameObject mark = game.Levels [game.LevelNo].transform.GetChild (0).gameObject;
		watched = game.Panels.Concat (game.Cameras).Concat (new[] { game.Searching, mark, game.CashDelivered }).ToArray ();
		Play (game, () => game.Panels [4].activeSelf);
		Console.WriteLine ("Start pressed");
		game.StartGame ();
		GameObject passenger = game.Levels [game.LevelNo].transform.GetChild (0).gameObject;
		Drive (game, truck, passenger);
		Play (game, () => {
			if (passenger)
				Console.WriteLine ("  passenger " + Vector3.Distance (passenger.transform.position, truck.transform.position).ToString ("0.0") + " from the truck, walking: " + passenger.GetComponent<Animator> ().GetBool ("walk"));
			return !passenger;
		});
		Console.WriteLine ("Passenger in the truck");
		Drive (game, truck, game.Destination [game.LevelNo]);
		Console.WriteLine ("Level pay " + game.Completetxt [0].text + ", cash " + game.Completetxt [1].text + ", total " + game.Completetxt [2].text);
		Play (game, () => game.Panels [2].activeSelf);
		Console.WriteLine ("PlayerPrefs Cash " + PlayerPrefs.GetInt ("Cash") + ", UnlockedLevel " + PlayerPrefs.GetInt ("UnlockedLevel") + ", UnlockedMode " + PlayerPrefs.GetInt ("UnlockedMode"));
	}

	// Moves the truck toward the target a frame at a time, then reports it entering the target's
	// trigger, as the physics engine would.
	static void Drive (GameController game, GameObject truck, GameObject target) {
		Console.WriteLine ("Driving to the " + target.name);
		Play (game, () => {
			truck.transform.position = Vector3.MoveTowards (truck.transform.position, target.transform.position, 20 * FrameSeconds);
			return Vector3.Distance (truck.transform.position, target.transform.position) < 5;
		});
		Console.WriteLine ("Truck enters the " + target.name + "'s trigger");
		target.SendMessage ("OnTriggerEnter", truck.GetComponent<Collider> ());
		Play (game, () => true);
	}

	static void Play (GameController game, Func<bool> done) {
		do {
			Engine.Frame (FrameSeconds);
			Report (game);
			if (game.Panels [3].activeSelf) {
				Console.WriteLine ("Level failed");
				Environment.Exit (1);
			}
		} while (!done ());
	}

	// Prints the clock and what is shown whenever either changes.
	static void Report (GameController game) {
		string shown = string.Join (", ", watched.Where (o => o && o.activeSelf).Select (o => o.name));
		string line = "clock " + (game.Timetext.text ?? "not running") + " | shown: " + shown;
		if (line != last)
			Console.WriteLine (line);
		last = line;
	}
}
