/*
 * Runs one race scene. It mutes audio behind a one-second start screen and times the run from the
 * moment the car first moves. Each frame it updates the speed and distance HUD and scores
 * according to DATA.gameData.lvlGameMode, and on finish it turns the score into saved credits. gpc
 * is set in Awake so other scripts, such as playerCar, can call finish or read FINISH. Pause,
 * camera cycling and retry are public methods, and reloadLevel resets race state and the world
 * before resetting the car.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class gameplayControl : MonoBehaviour {
	public static gameplayControl gpc;
	public bool PAUSE; 
	public bool FINISH;

	public GameObject startScreen;
	public GameObject finishScreen;
	public GameObject pauseScreen;

	public Text txt_speed;
	public Text txt_speedAVG;
	public Text txt_distance;
	public Text txt_earned;

	playerCar player;
	EVP.VehicleController myCar;

	bool started;
	float raceTime;
	float distance;
	float score;

	public Transform myCamera;
	string camState;

	void Awake () {
		gpc=this;

		AudioListener.pause=true;

		StartCoroutine (startLevel ());
	}

	IEnumerator startLevel () {

		yield return new WaitForSeconds(1);

		AudioListener.pause = false;

		startScreen.SetActive (false);

	}

	void Start () {

		if(DATA.gameData.optMusic>0){
			GetComponent<AudioSource> ().volume=DATA.gameData.optMusic;
			GetComponent<AudioSource> ().Play();
		}

		// Relies on worldControl.wc and its playerTransform being set before this Start runs.
		player = worldControl.wc.playerTransform.GetComponent<playerCar> ();
		myCar = worldControl.wc.playerTransform.GetComponent<EVP.VehicleController> ();

		camState = "follow";

	}


	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			setPause ();
		}

		// The 2.23694 factor converts metres per second to MPH, and 0.000621371 converts metres to
		// miles, matching the labels.
		txt_speed.text = Mathf.Round (Mathf.Abs (myCar.speed) * 2.23694f) + " MPH";

		txt_distance.text = "DIST: " + (distance*0.000621371f).ToString("F1") + " MI";

		if (raceTime > 0) {
			txt_speedAVG.text = "AVG: " + Mathf.Round (distance / raceTime * 2.23694f) + " MPH";
		} else {
			txt_speedAVG.text = "AVG: 0 MPH";
		}

		// Telemetry keeps running after FINISH; only raceControl stops.
		telemetry ();

		if (!FINISH) {
			raceControl ();
		}

	}

	void telemetry () {
		// The clock starts on the first frame above speed 1, so time parked at the start does not
		// lower the average.
		if (!started) {
			if (myCar.speed > 1) {
				started = true;
			}
		}

		if (started) {
			raceTime += Time.deltaTime;
			distance += Mathf.Abs (myCar.speed * Time.deltaTime);
		} 
	}

	void raceControl () {
		if(DATA.gameData.lvlGameMode==1){
			if (myCar.speed > 20) {
				// Only speed above 20 scores, weighted by the excess: at speed 30, a 0.02-second
				// frame adds 30 * 0.02 * 10 = 6.
				score += myCar.speed * Time.deltaTime * (myCar.speed - 20);
			}
		}else if(DATA.gameData.lvlGameMode==2){
			// Through the HUD formula, 8046 shows as 5.0 MI.
			if (distance > 8046) {
				finish (); 
			}
		}

	}

	public void finish () {
		
		txt_earned.text = string.Empty;
		FINISH = true;
	

		if (DATA.gameData.lvlGameMode == 1) {
			finishScreen.SetActive (true);
		} else if (DATA.gameData.lvlGameMode == 2) {
			finishScreen.SetActive (true);
			// Mode 2 replaces any score with average speed times 5000.
			score = distance / raceTime * 5000f; 
		} 

		// Example: mode 2, distance 8046 in 400 s gives 100575; density 3 multiplies by 5 to
		// 502875; two-way raises it to 603450; rounding score/1000 pays 603 credits.
		score = score * 5f * DATA.gameData.lvlTrafficDensity/3f;

		txt_earned.text += "Traffic density bonus: X" + DATA.gameData.lvlTrafficDensity + "\n";

		if(DATA.gameData.lvlFlow==2){
			score = score * 1.2f;
			txt_earned.text += "Two way bonus: X1.2 " + "\n";
		}else{
			txt_earned.text += "Two way bonus: X0 " + "\n";
		}

		txt_earned.text += "Credits earned: " + Mathf.Round(score/1000f);

		DATA.gameData.money +=(int) Mathf.Round(score/1000f);

		DATA.gameData.save ();

		AudioListener.pause = true;
		// Random.Range(1,101) yields 1 to 100, so about 19% of finishes show an ad; of those, 80%
		// are interstitials and the rest a video if one is loaded.
		if(Random.Range(1,101)<20){
			if(Random.Range(1,101)>20){
				Heyzap.HZInterstitialAd.Show();
			}else{
				if (Heyzap.HZVideoAd.IsAvailable()) {
					Heyzap.HZVideoAd.Show ();
					Heyzap.HZVideoAd.Fetch ();
				}
			}
		}
	}

	public void loadMainMenu () {
		Application.LoadLevel (1);
	}

	public void setPause () {
		if(!PAUSE){
			AudioListener.pause = true;
			PAUSE = true;
			pauseScreen.SetActive (true);
			// Pausing scales time almost to zero; a second call restores scale 1 and audio.
			Time.timeScale = 0.000001f;
		}else{
			PAUSE = false;
			pauseScreen.SetActive (false);
			Time.timeScale = 1f;
			AudioListener.pause = false;

		}

	}

	public void resetPlayer () {
		// resetCar is a coroutine on playerCar, so it is started here.
		StartCoroutine (player.resetCar ());
	}

	public void switchCam () {
		// Cycles follow -> followHigh -> nose -> follow. The nose view parents the camera to the
		// car and disables camFollow until the cycle or a retry returns to follow.
		if (camState == "follow") {
			camState = "followHigh";
			camFollow cM = myCamera.GetComponent<camFollow> ();
			cM.distance = 8f;
			cM.height = 4f;
		} else if (camState == "followHigh") {
			camState = "nose";
			myCamera.position = player.camPosNose.position;
			myCamera.rotation = player.camPosNose.rotation;
			myCamera.parent = player.camPosNose;
			myCamera.GetComponent<camFollow> ().enabled = false;
		} else if (camState == "nose") {
			camState = "follow";
			myCamera.parent = null;
			camFollow cM = myCamera.GetComponent<camFollow> ();
			cM.enabled = true;
			cM.distance = 6f;
			cM.height = 2f;
		}
	}
	public IEnumerator reloadLevel () {

		FINISH = false;
		AudioListener.pause = true;

		startScreen.SetActive (true);
		finishScreen.SetActive (false);

		started = false;
		raceTime = 0;
		distance = 0;
		score = 0;
		// From nose, switchCam unparents the camera and puts camFollow back to the follow view.
		camState = "nose";
		switchCam ();

		StartCoroutine (worldControl.wc.reloadWorld());

		yield return new WaitForSeconds(1);

		StartCoroutine (player.resetCar ());

		AudioListener.pause = false;


		yield return new WaitForSeconds (1);

		startScreen.SetActive (false);

	}
	public void retryLevel () {
		StartCoroutine (reloadLevel());
	}
}
