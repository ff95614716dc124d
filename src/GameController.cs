/*
 * Runs one level of the delivery game. Start reads the mode, level, truck, sound and steering
 * choices from PlayerPrefs and parks the truck, frozen, at the level's start point. It then chains
 * Invoke calls (Startwait, Startwait1, Startwait2) that show a searching indicator and a marker
 * before the start panel appears. StartGame releases the truck and starts the countdown. Update
 * polls static DestinationTrigger flags and the Carhit field set by VehicleCollissions to handle
 * pick-up, arrival, failure and damage, while Fail and Complete freeze time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

	// Public objects creation
	public GameObject[] Panels;
	public GameObject[] Levels;
	public GameObject[] Environments;
	public GameObject[] Trucks;
	public GameObject[] TruckStartPosition;
	public GameObject[] Cameras;
	public GameObject[] Map;
	public GameObject[] Destination;
	public GameObject Soundobj;
	public GameObject Searching;
	public int[] LevelsTime;
	public Text Timetext;
	public Text[] Completetxt;
	public GameObject CashDelivered;
	public Slider Damage;
	int initialdamage=3;
	public int LevelNo;

	// Map object reference
	public Object Mapinst;

	// Public variables
	public float currenttime;
	public bool Carhit;

	// Private variables
	bool Starttime;
	bool failed;

	// Skybox materials
	public Material[] Skyboxmat;

	// Using Singleton for Game controller in all scene. So we can access this GameController object in other scripts using only one Get Component.
	public static GameController _instance;

	void Start(){
		// Initializathing current object to Singleton variable
		_instance = this;

		// Environments settings
		Environments[PlayerPrefs.GetInt("SelectedMode",0)].SetActive(true);
		// Environments and Skyboxmat share the SelectedMode index, so each needs an entry for
		// every mode.
		RenderSettings.skybox=Skyboxmat[PlayerPrefs.GetInt("SelectedMode",0)];

		// These DestinationTrigger flags are static and outlive a scene reload, so a completion or
		// failure left over from the last run is cleared before Update reads them.
		DestinationTrigger.Comp = false;
		DestinationTrigger.Fail = false;
		failed = false;
		// timeScale is global and may still be 0 from Fail, Pause or Complete before the reload.
		Time.timeScale = 1f;

		// chooseing current level
		LevelNo = PlayerPrefs.GetInt ("SelectedLevel",0);

		// Level Setting
		Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].SetActive(true);
		Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].transform.position = TruckStartPosition [LevelNo].transform.position;
		Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].transform.rotation = TruckStartPosition [LevelNo].transform.rotation;
		Levels[LevelNo].SetActive(true);
		// Kinematic keeps the truck still until StartGame releases it.
		Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].GetComponent<Rigidbody>().isKinematic=true;
		// The countdown starts from the level's entry, e.g. LevelsTime[2] = 90 gives 90 seconds on
		// level 2.
		currenttime = LevelsTime[LevelNo];

		// For camera settings
		Cameras[0].SetActive(false);
		Cameras[1].SetActive(true);

		// Sound settings
		if (PlayerPrefs.GetInt ("Sound", 1) == 1) {
			Cameras [0].GetComponent<AudioListener> ().enabled = true;
			Cameras [1].GetComponent<AudioListener> ().enabled = true;
		} else if (PlayerPrefs.GetInt ("Sound", 1) == 0) {
			Cameras [0].GetComponent<AudioListener> ().enabled = false;
			Cameras [1].GetComponent<AudioListener> ().enabled = false;
		}

		// Steering control settings
		if (PlayerPrefs.GetInt ("Controls", 0) == 0) {
			RCC_Settings.instance.useAccelerometerForSteering=false;
			RCC_Settings.instance.useSteeringWheelForSteering=false;
		} else if (PlayerPrefs.GetInt ("Controls", 0) == 1) {
			RCC_Settings.instance.useAccelerometerForSteering=true;
			RCC_Settings.instance.useSteeringWheelForSteering=false;
		} else if (PlayerPrefs.GetInt ("Controls", 0) == 2) {
			RCC_Settings.instance.useAccelerometerForSteering=false;
			RCC_Settings.instance.useSteeringWheelForSteering=true;
		}
		Map [0].SetActive (true);
		// Invoke runs on scaled time, so the searching indicator appears at 1 s, the level's first
		// child at 4 s and the start panel at 5 s.
		Invoke ("Startwait", 1f);
	}
	void Startwait(){
		// Show the searching indicator
		Searching.SetActive (true);
		Invoke ("Startwait1", 3f);
	}
	void Startwait1(){
		// Finding destination
		Levels [LevelNo].transform.GetChild (0).gameObject.SetActive (true);
		Invoke ("Startwait2", 1f);
	}
	void Startwait2(){
		// Destination mark destroyed
		Searching.SetActive (false);
		// Destroy completes at the end of the frame, after which the level's next child moves to
		// index 0; that is the object that StartGame, Mapposon, the pick-up code and
		// passengerentercar then reach through GetChild(0).
		Destroy (Levels[LevelNo].transform.GetChild(0).gameObject);
		Panels [4].SetActive (true);
	}

	public void StartGame(){
		// Starttime bool is true so we can reduce the time
		Panels [4].SetActive (false);
		Map [0].GetComponent<Animator> ().enabled = true;
		Starttime = true;
		Time.timeScale = 1f;
		Levels[LevelNo].transform.GetChild(0).gameObject.SetActive(true);
		Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].GetComponent<Rigidbody>().isKinematic=false;
		Panels [0].SetActive (true);

		// Enable the minimap mark after a short delay
		Invoke ("Mapposon",1f);
	}

	void Mapposon(){
		Levels [LevelNo].transform.GetChild (0).gameObject.GetComponent<bl_MiniMapItem> ().enabled = true;
	}

	void Update(){
		// The countdown stops on arrival, when Starttime is cleared, so the time left freezes.
		if (Starttime && !DestinationTrigger.Comp) {
			DestinationTrigger.Comp = false;
			DestinationTrigger.Fail = false;
			// The failed flag keeps Fail from being called again on later frames while the time
			// stays at or below zero.
			if (currenttime <= 0 && !failed) {
				failed = true;
				Fail ();
			} else {
				currenttime -= Time.deltaTime;
			}
			// The cast truncates toward zero, so 12.7 shows "12" and -0.4 shows "0".
			Timetext.text = (int)currenttime + string.Empty;
		}
		if (DestinationTrigger.Comp ) {
			DestinationTrigger.Comp = false;
			Starttime = false;
			Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].GetComponent<Rigidbody>().isKinematic=true;
			// Integer Random.Range excludes its upper bound, so on LevelNo 2 the level pay runs
			// from 900 to 1497 and the cash from 90 to 147; rolls of 400 and 40 give 1200 + 120 =
			// 1320.
			int level=(LevelNo+1) * Random.Range (300, 500);
			int cash=(LevelNo+1) * Random.Range (30, 50);
			int total = level + cash;
			Completetxt [0].text = level + string.Empty;
			Completetxt [1].text = cash + string.Empty;
			Completetxt [2].text = total + string.Empty;
			// Both delayed calls run because timeScale stays 1 until Complete sets it to 0 at 5 s.
			Invoke ("Cashpaid", 2f);
			// A missing Cash key reads as 0, so the first payout stores the total alone.
			PlayerPrefs.SetInt ("Cash",PlayerPrefs.GetInt("Cash")+total);
			Panels [5].SetActive (true);
			Cameras [1].SetActive (false);
			Cameras [0].SetActive (true);
			Panels [0].SetActive (false);
			Map [0].SetActive (false);
			Invoke ("Complete", 5f);
		}else if (DestinationTrigger.Fail ) {
			print ("fail");
			failed = true;
			DestinationTrigger.Comp = false;
			DestinationTrigger.Fail = false;
			Panels [0].SetActive (false);
			Map [0].SetActive (false);
			Fail ();
		}

		// Passenger pick-up reached
		if (DestinationTrigger.pick) {
			DestinationTrigger.pick = false;
			Panels [0].SetActive (false);
			Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].GetComponent<Rigidbody>().isKinematic=true;
			Cameras[0].SetActive(true);
			Cameras[1].SetActive(false);
			Levels[LevelNo].transform.GetChild(0).gameObject.GetComponent<Pedestrianmove>().enabled=true;
			Levels [LevelNo].transform.GetChild (0).gameObject.GetComponent<Animator> ().SetBool ("walk", true);
			Destination [LevelNo].SetActive (true);

			// Passenger entering the cab
			Invoke ("passengerentercar", 3f);
		}
		//Damage
		if (Carhit) {
			// Clearing the flag makes each setting of Carhit cost one point, however many
			// collisions set it within one frame.
			Carhit = false;
			Damage.value--;
			if (Damage.value <= 0) {		
				DestinationTrigger.Fail = true;
				Panels [0].SetActive (false);
				Map [0].SetActive (false);
				Fail ();
			}
		}
	}

	// Show the cash delivered text
	void Cashpaid(){
		CashDelivered.SetActive (true);
	}
	/// <summary>
	/// Reverses the pick-up view: the player camera returns, the passenger at child 0 is destroyed
	/// and the truck is released.
	/// </summary>
	void passengerentercar(){
		Panels [0].SetActive (true);
		Cameras[1].SetActive(true);
		Cameras[0].SetActive(false);
		// When passenger entered car. So setting it to destroy
		Destroy(Levels[LevelNo].transform.GetChild(0).gameObject);
		Trucks[PlayerPrefs.GetInt("SelectedTruck",0)].GetComponent<Rigidbody>().isKinematic=false;
		Destination [LevelNo].GetComponent<bl_MiniMapItem> ().enabled = true;
	}
	//Dialogue handling
	public void Pause(){
		Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
		Time.timeScale = 0f;
		Map [0].SetActive (false);
		Panels [1].SetActive (true);
		AdManager._Instance.ShowUnityAds ();
	}
	public void Resume(){
		Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
		Time.timeScale = 1f;
		Map [0].SetActive (true);
		Panels [1].SetActive (false);
	}
	/// <summary>
	/// Reloads the current scene, so Start sets the level up again; the static flags are cleared
	/// here because the reload does not reset them.
	/// </summary>
	public void Restart(){
		Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
		Time.timeScale = 1f;
		DestinationTrigger.Comp = false;
		DestinationTrigger.Fail = false;
		Application.LoadLevel (Application.loadedLevel);
	}
	/// <summary>
	/// timeScale is reset before scene index 0 loads because it carries over between scenes.
	/// </summary>
	public void Menu () {
		Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
		Time.timeScale = 1f;
		Application.LoadLevel (0);
		AdManager._Instance.ShowUnityAds ();
	}
	// Level selecting
	public void Next () {
		Soundobj.transform.GetChild(0).gameObject.GetComponent<AudioSource>().Play();
		Time.timeScale = 1f;

		// Six levels, numbered 0 to 5; after level 5 play moves on to level 0 of the next mode, and
		// after the last mode back to the first.
		if (PlayerPrefs.GetInt ("SelectedLevel") < 5) {
			PlayerPrefs.SetInt ("SelectedLevel", PlayerPrefs.GetInt ("SelectedLevel") + 1);
		} else if (PlayerPrefs.GetInt ("SelectedLevel") == 5) {			
			// The mode wraps by the count of Environments: with three environments, mode 2 level 5
			// goes to mode 0 level 0.
			PlayerPrefs.SetInt ("SelectedMode", (PlayerPrefs.GetInt ("SelectedMode", 0) + 1) % Environments.Length);
			PlayerPrefs.SetInt ("SelectedLevel", 0);
		}
		DestinationTrigger.Comp = false;
		DestinationTrigger.Fail = false;
		Application.LoadLevel (Application.loadedLevel);
	}
	// Failed dialogue 
	void Fail(){
		Time.timeScale = 0f;
		Map [0].SetActive (false);
		Panels [3].SetActive (true);
		AdManager._Instance.ShowUnityAds ();
	}
	/// <summary>
	/// Runs 5 s after arrival, swapping the arrival panel for the completion panel and freezing
	/// time.
	/// </summary>
	void Complete () {
		Panels [5].SetActive (false);
		Time.timeScale = 0f;
		Map [0].SetActive (false);
		Panels [2].SetActive (true);
		// Unlock the next level or mode
		if(PlayerPrefs.GetInt("SelectedMode",0)==PlayerPrefs.GetInt("UnlockedMode",0) && PlayerPrefs.GetInt("SelectedLevel")==PlayerPrefs.GetInt("UnlockedLevel"))
		{
			// Progress is unlocked only by finishing the furthest unlocked level of the furthest
			// unlocked mode, so replays change nothing. For example, finishing level 5 at
			// UnlockedMode 1 sets UnlockedMode 2 and UnlockedLevel 0, while at UnlockedMode 2
			// level 5 nothing more unlocks.
			if (PlayerPrefs.GetInt ("SelectedLevel") < 5) {
				PlayerPrefs.SetInt ("UnlockedLevel", PlayerPrefs.GetInt ("UnlockedLevel") + 1);
			} else if (PlayerPrefs.GetInt ("SelectedLevel") == 5) {
				if (PlayerPrefs.GetInt ("UnlockedMode", 0) < 2) {
					PlayerPrefs.SetInt ("UnlockedLevel", 0);
					PlayerPrefs.SetInt ("UnlockedMode", PlayerPrefs.GetInt ("UnlockedMode", 0) + 1);
				}
			}
		}
		AdManager._Instance.ShowUnityAds ();
	}
}
