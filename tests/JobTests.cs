/*
 * Plays the LevelScene level through the game's scripts on the in-memory engine, then checks what
 * they leave in the scene objects, in Time, in RenderSettings and in PlayerPrefs. xUnit makes a
 * new instance for each test, and the constructor redirects Console and clears PlayerPrefs, so the
 * ad counts and saved values start empty each time. Play loads the scene and runs one zero-length
 * frame for the scripts to set themselves up. Started adds the five-second intro and StartGame,
 * and Run plays half-second frames. Triggers and collisions are delivered with SendMessage.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class JobTests {
	/// <summary>
	/// This collects everything written to the console, and AdsShown reads from it.
	/// </summary>
	readonly StringWriter console = new StringWriter ();

	public JobTests () {
		Console.SetOut (console);
		// PlayerPrefs is static, so without this, unlocks and cash from an earlier test would
		// carry over.
		PlayerPrefs.DeleteAll ();
	}

	/// <summary>
	/// The pattern matches both the plain "Ad shown" line and the "Ad shown: placement" line.
	/// </summary>
	int AdsShown { get { return Regex.Matches (console.ToString (), "Ad shown").Count; } }

	static GameController Play (params (string key, int value)[] prefs) {
		foreach (var pref in prefs)
			PlayerPrefs.SetInt (pref.key, pref.value);
		LevelScene.Load ();
		// A zero-length frame advances no time but still lets the scripts set up the scene from
		// the prefs.
		Engine.Frame (0);
		return GameController._instance;
	}

	static GameController Started (params (string key, int value)[] prefs) {
		GameController game = Play (prefs);
		// The intro ends at 5 s: searching shows at 1 s, the mark blinks around 3.5 to 4 s, and
		// the start panel appears at 5 s.
		Run (5);
		game.StartGame ();
		return game;
	}

	static void Run (float seconds) {
		// The number of frames is rounded up to whole half seconds. Run(5) plays 10 frames,
		// Run(1.5) plays 3, and Run(0.1) plays 1.
		for (float t = 0; t < seconds; t += 0.5f)
			Engine.Frame (0.5f);
	}

	/// <summary>
	/// SelectedTruck falls back to 0 when the test did not set it.
	/// </summary>
	static GameObject Truck (GameController game) { return game.Trucks [PlayerPrefs.GetInt ("SelectedTruck")]; }

	/// <summary>
	/// Child 0 is the destination mark until the intro destroys it, and from then on it is the
	/// passenger.
	/// </summary>
	static GameObject Child0 (GameController game) { return game.Levels [game.LevelNo].transform.GetChild (0).gameObject; }

	static AudioSource Click (GameController game) { return game.Soundobj.transform.GetChild (0).gameObject.GetComponent<AudioSource> (); }

	/// <summary>
	/// The truck's collider is sent as if it entered the trigger, and its Player tag is what makes
	/// it count.
	/// </summary>
	static void Enter (GameController game, GameObject trigger) { trigger.SendMessage ("OnTriggerEnter", Truck (game).GetComponent<Collider> ()); }

	static GameObject PickUp (GameController game) {
		GameObject passenger = Child0 (game);
		Enter (game, passenger);
		// One frame lets the controller react to the pick-up before the caller checks anything.
		Engine.Frame (0.5f);
		return passenger;
	}

	/// <summary>
	/// Controls 2 selects the wheel, Controls 1 the accelerometer, and Controls 0 neither.
	/// </summary>
	[Theory]
	[InlineData (0, 2, false, true)]
	[InlineData (1, 1, true, false)]
	[InlineData (1, 0, false, false)]
	public void SetUpFollowsTheMenusChoices (int sound, int controls, bool accelerometer, bool wheel) {
		// Both flags are set to the opposite of the expected result, so the asserts prove the
		// controller wrote them. RCC_Settings is shared between tests and is never reset.
		RCC_Settings.instance.useAccelerometerForSteering = !accelerometer;
		RCC_Settings.instance.useSteeringWheelForSteering = !wheel;
		// Mode 1 picks environment and skybox 1. Level 2 picks start position 2 and a clock of 60
		// + 30 × 2 = 120.
		GameController game = Play (("SelectedMode", 1), ("SelectedLevel", 2), ("SelectedTruck", 1), ("Sound", sound), ("Controls", controls));
		Assert.True (game.Environments [1].activeSelf);
		Assert.False (game.Environments [0].activeSelf);
		Assert.Same (game.Skyboxmat [1], RenderSettings.skybox);
		Assert.True (game.Trucks [1].activeSelf);
		Assert.False (game.Trucks [0].activeSelf);
		Assert.Equal (game.TruckStartPosition [2].transform.position, game.Trucks [1].transform.position);
		Assert.True (game.Trucks [1].GetComponent<Rigidbody> ().isKinematic);
		Assert.True (game.Levels [2].activeSelf);
		Assert.Equal (game.LevelsTime [2], game.currenttime);
		Assert.True (game.Cameras [1].activeSelf);
		Assert.False (game.Cameras [0].activeSelf);
		Assert.Equal (sound == 1, game.Cameras [0].GetComponent<AudioListener> ().enabled);
		Assert.Equal (sound == 1, game.Cameras [1].GetComponent<AudioListener> ().enabled);
		Assert.Equal (accelerometer, RCC_Settings.instance.useAccelerometerForSteering);
		Assert.Equal (wheel, RCC_Settings.instance.useSteeringWheelForSteering);
		Assert.True (game.Map [0].activeSelf);
	}

	[Fact]
	public void IntroSearchesShowsTheMarkThenTheStartPanel () {
		GameController game = Play ();
		GameObject mark = Child0 (game);
		// Measured from the load, searching is hidden at 0.5 s and shown at 1 s, the mark is
		// hidden at 3.5 s and shown at 4 s, and at 5 s the mark is destroyed and the start panel
		// is up.
		Run (0.5f);
		Assert.False (game.Searching.activeSelf);
		Run (0.5f);
		Assert.True (game.Searching.activeSelf);
		Run (2.5f);
		Assert.False (mark.activeSelf);
		Run (0.5f);
		Assert.True (mark.activeSelf);
		Run (1);
		// The implicit bool of a destroyed object is false.
		Assert.False (mark);
		Assert.False (game.Searching.activeSelf);
		Assert.True (game.Panels [4].activeSelf);
	}

	[Fact]
	public void StartGameReleasesTheTruckAndShowsThePassenger () {
		GameController game = Started ();
		GameObject passenger = Child0 (game);
		Assert.NotNull (passenger.GetComponent<Pedestrianmove> ());
		Assert.True (passenger.activeSelf);
		Assert.False (game.Panels [4].activeSelf);
		Assert.True (game.Map [0].GetComponent<Animator> ().enabled);
		Assert.False (Truck (game).GetComponent<Rigidbody> ().isKinematic);
		Assert.True (game.Panels [0].activeSelf);
		Assert.False (passenger.GetComponent<bl_MiniMapItem> ().enabled);
		Run (1);
		Assert.True (passenger.GetComponent<bl_MiniMapItem> ().enabled);
	}

	[Fact]
	public void ClockShowsWholeSecondsAndTheTimeOutFailsOnce () {
		GameController game = Started ();
		// Three frames take 1.5 s off 60, and the clock shows 58 rather than 58.5.
		Run (1.5f);
		Assert.Equal ("58", game.Timetext.text);
		// Ads show on every second call, so this call makes the failure's call the one that shows,
		// which gives exactly one ad.
		AdManager._Instance.ShowUnityAds ();
		// With one second left, the time-out falls within the next 5 s. The single ad confirms the
		// failure did not repeat on later frames.
		game.currenttime = 1;
		Run (5);
		Assert.Equal (0f, Time.timeScale);
		Assert.False (game.Map [0].activeSelf);
		Assert.True (game.Panels [3].activeSelf);
		Assert.Equal (1, AdsShown);
	}

	[Fact]
	public void PickUpWalksThePassengerInThenShowsTheDestination () {
		GameController game = Started ();
		GameObject passenger = PickUp (game);
		Engine.Frame (0.5f);
		Assert.False (game.Panels [0].activeSelf);
		Assert.True (Truck (game).GetComponent<Rigidbody> ().isKinematic);
		Assert.True (game.Cameras [0].activeSelf);
		Assert.False (game.Cameras [1].activeSelf);
		Assert.True (passenger.GetComponent<Pedestrianmove> ().enabled);
		Assert.True (passenger.GetComponent<Animator> ().GetBool ("walk"));
		Assert.True (game.Destination [0].activeSelf);
		// Within 3 s the passenger reaches the truck and is destroyed, and the truck is released.
		Run (3);
		Assert.False (passenger);
		Assert.True (game.Panels [0].activeSelf);
		Assert.True (game.Cameras [1].activeSelf);
		Assert.False (game.Cameras [0].activeSelf);
		Assert.False (Truck (game).GetComponent<Rigidbody> ().isKinematic);
		Assert.True (game.Destination [0].GetComponent<bl_MiniMapItem> ().enabled);
	}

	[Fact]
	public void DeliveryPaysOnceThenCompletesAndUnlocks () {
		// Level 2 is the newest unlocked level, so completing it should unlock level 3.
		GameController game = Started (("SelectedLevel", 2), ("UnlockedLevel", 2));
		AdManager._Instance.ShowUnityAds ();
		game.currenttime = 1;
		Enter (game, game.Destination [2]);
		Engine.Frame (0.5f);
		int level = int.Parse (game.Completetxt [0].text), cash = int.Parse (game.Completetxt [1].text);
		// For level index 2 the bounds are three times 300–499 for pay and 30–49 for cash.
		Assert.InRange (level, 3 * 300, 3 * 499);
		Assert.InRange (cash, 3 * 30, 3 * 49);
		Assert.Equal ((level + cash).ToString (), game.Completetxt [2].text);
		Assert.True (game.Panels [5].activeSelf);
		Assert.True (game.Cameras [0].activeSelf);
		// The cash-delivered object shows by 2.5 s after arrival, and the complete panel by 5.5 s.
		Run (2);
		Assert.True (game.CashDelivered.activeSelf);
		Run (3);
		Assert.True (game.Panels [2].activeSelf);
		Assert.False (game.Panels [3].activeSelf);
		Assert.True (Truck (game).GetComponent<Rigidbody> ().isKinematic);
		Assert.Equal (0f, Time.timeScale);
		Assert.Equal (3, PlayerPrefs.GetInt ("UnlockedLevel"));
		// Cash was cleared to 0, so it ends equal to the total.
		Assert.Equal (level + cash, PlayerPrefs.GetInt ("Cash"));
		Assert.Equal (1, AdsShown);
	}

	[Theory]
	[InlineData (0, 5, 0, 5, 1, 0)]
	[InlineData (2, 5, 2, 5, 2, 5)]
	[InlineData (0, 1, 0, 3, 0, 3)]
	public void CompleteUnlocksOnlyAfterTheNewestLevel (int mode, int level, int unlockedMode, int unlockedLevel, int expectedMode, int expectedLevel) {
		GameController game = Started (("SelectedMode", mode), ("SelectedLevel", level), ("UnlockedMode", unlockedMode), ("UnlockedLevel", unlockedLevel));
		Enter (game, game.Destination [level]);
		// This is 11 half-second frames, enough for the 5.5 s from arrival to the complete panel.
		Run (5.5f);
		Assert.True (game.Panels [2].activeSelf);
		Assert.Equal (expectedMode, PlayerPrefs.GetInt ("UnlockedMode"));
		Assert.Equal (expectedLevel, PlayerPrefs.GetInt ("UnlockedLevel"));
	}

	[Fact]
	public void EachHitTakesOneOffTheDamageAndTheLastFails () {
		GameController game = Started ();
		for (int hit = 1; hit <= 3; hit++) {
			Assert.False (game.Panels [3].activeSelf);
			// The collision goes to the truck's VehicleCollissions, which LevelScene added.
			Truck (game).SendMessage ("OnCollisionEnter", new Collision ());
			Engine.Frame (0.5f);
			Assert.Equal (3 - hit, game.Damage.value);
		}
		Assert.True (game.Panels [3].activeSelf);
		Assert.Equal (0f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestartsIt () {
		GameController game = Started ();
		AudioSource click = Click (game);
		// This call comes first so that Pause's ad call is the second one and shows.
		AdManager._Instance.ShowUnityAds ();
		game.Pause ();
		Assert.True (click.isPlaying);
		Assert.Equal (0f, Time.timeScale);
		Assert.False (game.Map [0].activeSelf);
		Assert.True (game.Panels [1].activeSelf);
		Assert.Equal (1, AdsShown);
		// The flag is cleared so the assert below proves that Resume plays the click again.
		click.isPlaying = false;
		game.Resume ();
		Assert.True (click.isPlaying);
		Assert.Equal (1f, Time.timeScale);
		Assert.True (game.Map [0].activeSelf);
		Assert.False (game.Panels [1].activeSelf);
	}

	[Fact]
	public void RestartReloadsTheLevelAndMenuLeavesForScene0 () {
		GameController game = Started ();
		AudioSource click = Click (game);
		game.Pause ();
		game.Restart ();
		Assert.True (click.isPlaying);
		Assert.Equal (1f, Time.timeScale);
		// Restart has destroyed the old controller, so its implicit bool is false.
		Assert.False (game);
		// As in Play, the new controller is read from _instance after a zero-length frame.
		Engine.Frame (0);
		GameController reloaded = GameController._instance;
		Assert.True (reloaded);
		Assert.Equal (LevelScene.Index, Application.loadedLevel);
		click = Click (reloaded);
		reloaded.Pause ();
		reloaded.Menu ();
		Assert.True (click.isPlaying);
		Assert.Equal (1f, Time.timeScale);
		Assert.False (reloaded);
		Assert.Equal (0, Application.loadedLevel);
		Assert.Equal (1, AdsShown);
	}

	[Theory]
	[InlineData (0, 2, 0, 3)]
	[InlineData (0, 5, 1, 0)]
	[InlineData (2, 5, 0, 0)]
	public void NextMovesOnALevelOrToTheNextMode (int mode, int level, int expectedMode, int expectedLevel) {
		GameController game = Started (("SelectedMode", mode), ("SelectedLevel", level));
		AudioSource click = Click (game);
		game.Pause ();
		game.Next ();
		Assert.True (click.isPlaying);
		Assert.Equal (1f, Time.timeScale);
		Engine.Frame (0);
		Assert.Equal (expectedLevel, GameController._instance.LevelNo);
		Assert.True (GameController._instance.Environments [expectedMode].activeSelf);
	}

	static AdManager Ads (string unityId) {
		// Index 0 has no loader registered here, so the load just empties the scene.
		Application.LoadLevel (0);
		AdManager ads = new GameObject ("ads").AddComponent<AdManager> ();
		ads.UnityId = unityId;
		// The frame lets the new AdManager start, taking up the UnityId set above.
		Engine.Frame (0);
		return ads;
	}

	[Fact]
	public void AdsShowOnEverySecondCallAndStoreAFinishedVideo () {
		AdManager ads = Ads ("1234567");
		// With ads showing on every second call, calls 1 and 3 show nothing, while calls 2 and 4
		// each show one.
		ads.ShowUnityAds ();
		Assert.Equal (0, AdsShown);
		ads.ShowUnityAds ();
		Assert.Equal (1, AdsShown);
		ads.ShowUnityAds ();
		ads.ShowUnityAds ();
		Assert.Equal (2, AdsShown);
		ads.ShowUnityRewardedvideo ();
		Assert.Equal (1, PlayerPrefs.GetInt ("video"));
	}

	[Fact]
	public void AdsTryAgainWhileNoneIsReady () {
		AdManager ads = Ads ("");
		ads.ShowUnityAds ();
		ads.ShowUnityAds ();
		ads.ShowUnityAds ();
		ads.ShowUnityRewardedvideo ();
		Assert.Equal (0, AdsShown);
		Assert.Equal (2, PlayerPrefs.GetInt ("video"));
		ads.UnityId = "1234567";
		// This frame, run after the id was set, makes the service ready.
		Engine.Frame (0);
		Assert.True (Advertisement.IsReady ());
		ads.ShowUnityAds ();
		Assert.Equal (1, AdsShown);
	}

	[Fact]
	public void ChaseCameraEasesBehindTheTruckAndLooksAtIt () {
		GameController game = Play ();
		Transform truck = Truck (game).transform, camera = game.Cameras [1].transform;
		SmoothFollow follow = game.Cameras [1].GetComponent<SmoothFollow> ();
		// The truck now faces +x, so "behind" it means at a smaller x.
		truck.rotation = Quaternion.Euler (0, 90, 0);
		Engine.Frame (0.1f);
		// After 0.1 s the camera has only turned part of the way, so it eases rather than
		// snapping.
		Assert.InRange (camera.eulerAngles.y, 1, 89);
		Run (10);
		// Once settled, the camera sits distance units behind the truck in x and height units
		// above it, at the same z.
		Assert.Equal (truck.position.x - follow.distance, camera.position.x, 2);
		Assert.Equal (truck.position.y + follow.height, camera.position.y, 2);
		Assert.Equal (truck.position.z, camera.position.z, 2);
		Assert.Equal (90, camera.eulerAngles.y, 1);
	}

	[Fact]
	public void PassengerWalksToTheTruckFacingItAndCountsFramesInReach () {
		GameController game = Started ();
		Transform passenger = Child0 (game).transform;
		// Starting the truck 5 units away in +x means the passenger walks along +x and ends up
		// facing yaw 90.
		Truck (game).transform.position = passenger.position + new Vector3 (5, 0, 0);
		PickUp (game);
		Run (2);
		// The passenger stops 1 unit short of the truck.
		Assert.Equal (1, Vector3.Distance (passenger.position, Truck (game).transform.position), 3);
		Assert.Equal (2, passenger.gameObject.GetComponent<Pedestrianmove> ().CurrentWayPointID);
		Assert.Equal (90, passenger.eulerAngles.y, 1);
	}

	[Fact]
	public void StopZoneHoldsACarWhileItIsInside () {
		// The collider sits on a child, and the Rigidbody on its parent, the car. SendMessage
		// calls the zone directly, so no frames are needed.
		GameObject zone = new GameObject ("stop zone"), car = new GameObject ("car"), body = new GameObject ("body");
		zone.AddComponent<VehicleStoper> ();
		Rigidbody rigidbody = car.AddComponent<Rigidbody> ();
		body.transform.parent = car.transform;
		Collider collider = body.AddComponent<Collider> ();
		zone.SendMessage ("OnTriggerEnter", collider);
		// The first entry is ignored because the body still has the Untagged tag.
		Assert.False (rigidbody.isKinematic);
		body.tag = "Car";
		zone.SendMessage ("OnTriggerEnter", collider);
		Assert.True (rigidbody.isKinematic);
		zone.SendMessage ("OnTriggerExit", collider);
		Assert.False (rigidbody.isKinematic);
	}
}
