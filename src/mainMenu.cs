/*
 * Drives the main menu: it switches panels and shows a spinning preview of the chosen car on a
 * pedestal. The player can buy cars, tracks and upgrades with DATA.gameData.money. Choices of car,
 * track, paint, traffic density, flow and game mode are written into DATA.gameData for the race
 * scene that loadGame starts. Each showCar instantiates a new preview into tempCar, so it is
 * paired with deleteCar, and the methods using currentCar need a car shown first. Purchases call
 * DATA.gameData.save, while music and steering options also go to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class mainMenu : MonoBehaviour {
	
	public GameObject[] uiPanels;
	public GameObject[] cars;
	public GameObject pedestal;
	public Sprite[] trackImages;
	GameObject tempCar;
	playerCar currentCar;
	int currentColor;

	int carSelector;
	int trackSelector;


	public Image imgTrack;
	public Slider sldMusic;

	public Text txtOptSteering;

	public Button btnTraffic;

	public Sprite td1;
	public Sprite td2;
	public Sprite td3;

	public Text txtCarPrice;
	public Text txtTrackPrice;
	public Text txtMoney;

	public Text txtUpPower;
	public Text txtUpSpeed;
	public Text txtUpBrakes;

	public GameObject upgradesPanel;

	public GameObject selectCarButton;
	public GameObject buyCarButton;

	public GameObject selectTrackButton;
	public GameObject buyTrackButton;

	public GameObject owButton;
	public GameObject twButton;
	public GameObject brokePanel;
	public GameObject rewardPanelMSG;
	public GameObject rewardedButton;

	public Transform spawnPos;

	void Awake () {

		// Restores audio and time scale, which gameplayControl's pause and finish can leave
		// changed.
		AudioListener.pause = false;
		Time.timeScale = 1;
	}

	void Start () {

		setMenuPanel (0);

		carSelector = 0;
		trackSelector = 0;

		if(DATA.gameData.optSteerMode==1){
			txtOptSteering.text="Tilt";
		}else{
			txtOptSteering.text="Touch";
		}

		sldMusic.value = DATA.gameData.optMusic;
		GetComponent<AudioSource> ().volume = DATA.gameData.optMusic;

		if(DATA.gameData.lvlTrafficDensity==1){
			btnTraffic.GetComponent<Image> ().sprite = td1;
		}else if(DATA.gameData.lvlTrafficDensity==2){
			btnTraffic.GetComponent<Image> ().sprite = td2;
		}else if(DATA.gameData.lvlTrafficDensity==3){
			btnTraffic.GetComponent<Image> ().sprite = td3;
		}

		// About a 34% chance of an ad on entering the menu; 80% of those are interstitials, the
		// rest a video if one is loaded.
		if(Random.Range(1,101)>66){
			if(Random.Range(1,101)>20){
				Heyzap.HZInterstitialAd.Show();
			}else{
				if (Heyzap.HZVideoAd.IsAvailable()) {
					Heyzap.HZVideoAd.Show ();
					Heyzap.HZVideoAd.Fetch ();
				}
			}
		}

		// Hands this scene's reward message panel to the ad manager.
		adManager.ADS.rewardPanelMSG = rewardPanelMSG; 

	}

	void Update () {
		
		// Refreshed every frame so purchases and rewards show at once.
		txtMoney.text=DATA.gameData.money.ToString()+"$";

	}

	public void loadGame () {

		DATA.gameData.setupFlowParams();

		// trackSelector stays in 0..1, giving roads0 or roads1; the levelload scene then loads T1.
		DATA.gameData.lvltrack = "roads"+trackSelector.ToString ();
		Application.LoadLevel ("levelload");
	}

	public void quitGame () {

		Application.Quit ();
	}

	public void setMenuPanel (int num) {

		// Hides every panel before showing one; num must be a valid index into uiPanels.
		foreach(GameObject g in uiPanels){
			g.SetActive (false);
		}

		uiPanels [num].SetActive (true);
	}

	public void showCar () {
		
		pedestal.SetActive (true);
		// Spawns a new preview on every call; deleteCar destroys the previous one.
		tempCar = (GameObject)Instantiate (cars [carSelector], spawnPos.position, spawnPos.rotation);
		// rotateCar spins the preview and holds its handbrake, and vehicle audio is switched off
		// for the showroom.
		tempCar.GetComponent<rotateCar> ().enabled = true;
		tempCar.GetComponent<EVP.VehicleAudio> ().enabled = false;

		currentCar = tempCar.GetComponent<playerCar> ();
		// The paint index comes from save data keyed by the prefab's carID.
		currentColor = DATA.gameData.carColors [currentCar.carID];

		currentCar.rndPaint.material = currentCar.colors [currentColor];

		// Owned cars show upgrades and the select button; others show a price, red when
		// unaffordable and yellow otherwise.
		if (DATA.gameData.carOwnage [currentCar.carID] == 1) {

			txtCarPrice.text = string.Empty;
			setUpgradePanel();
			upgradesPanel.SetActive (true);
			buyCarButton.SetActive (false);
			selectCarButton.SetActive (true);

		} else {

			upgradesPanel.SetActive (false);
			buyCarButton.SetActive (true);
			selectCarButton.SetActive (false);
			txtCarPrice.text = "Price: " + currentCar.carPrice.ToString () + "$";
			if (currentCar.carPrice > DATA.gameData.money) {
				txtCarPrice.color = Color.red;
			} else {
				txtCarPrice.color = Color.yellow;
			}

		}

	}

	public void deleteCar () {
		
		Destroy (tempCar);
		pedestal.SetActive (false);
	}

	public void reloadCar (int step) {
		// Steps past either end are ignored, so the preview is not rebuilt.
		if (carSelector == 0 && step == -1) {

		} else {
			if (carSelector + 1 == cars.Length && step == 1) {
				
			} else {
				carSelector = Mathf.Clamp (carSelector + step, 0, cars.Length - 1);
				deleteCar ();
				showCar ();
			}
		}
	}

	public void repaintCar (int step) {

		// Clamped, so stepping past the first or last material stays put; the choice is stored in
		// memory but not saved here.
		currentColor = Mathf.Clamp (currentColor + step, 0, currentCar.colors.Length-1);
		currentCar.rndPaint.material = currentCar.colors[currentColor];

		DATA.gameData.carColors[currentCar.carID] = currentColor;

	}

	public void buyRepaint () {
	}

	public void buyCar () {

		if (DATA.gameData.money >= currentCar.carPrice) {
			buyCarButton.SetActive (false);
			selectCarButton.SetActive (true);
			txtCarPrice.text = string.Empty;
			setUpgradePanel();
			upgradesPanel.SetActive (true);
			DATA.gameData.carOwnage [currentCar.carID] = 1;
			DATA.gameData.money -= currentCar.carPrice;
			DATA.gameData.save ();
		}else{
			showBrokePanel ();
		}
	}

	public void selectCar () {
		DATA.gameData.lvlCar = currentCar.carName;
		setMenuPanel(3);
		deleteCar ();
	}

	public void upgradePower () {
		// Cost is (level + 1) * 500, so 500, 1000, then 1500, up to level 3. These methods change
		// money and level without calling save.
		if (DATA.gameData.carUpgradePower [currentCar.carID] < 3 && DATA.gameData.money >= (DATA.gameData.carUpgradePower [currentCar.carID] + 1) * 500) {
			DATA.gameData.money -= (DATA.gameData.carUpgradePower [currentCar.carID] + 1) * 500;
			DATA.gameData.carUpgradePower [currentCar.carID]++;
			setUpgradePanel ();
		}
	}

	public void upgradeSpeed () {
		if (DATA.gameData.carUpgradeSpeed [currentCar.carID] < 3 && DATA.gameData.money >= (DATA.gameData.carUpgradeSpeed [currentCar.carID] + 1) * 500) {
			DATA.gameData.money -= (DATA.gameData.carUpgradeSpeed [currentCar.carID] + 1) * 500;
			DATA.gameData.carUpgradeSpeed [currentCar.carID]++;
			setUpgradePanel ();
		}
	}

	public void upgradeBrakes () {
		if (DATA.gameData.carUpgradeBrakes [currentCar.carID] < 3 && DATA.gameData.money >= (DATA.gameData.carUpgradeBrakes [currentCar.carID] + 1) * 500) {
			DATA.gameData.money -= (DATA.gameData.carUpgradeBrakes [currentCar.carID] + 1) * 500;
			DATA.gameData.carUpgradeBrakes [currentCar.carID]++;
			setUpgradePanel ();
		}
	}

	public void setUpgradePanel () {

		// Level 3 shows FULL; below that it shows the next level's price, so level 1 shows 1000$.
		if (DATA.gameData.carUpgradePower [currentCar.carID] == 3) {
			txtUpPower.text = "FULL";
			txtUpPower.color = Color.white;
		} else {
			txtUpPower.text = ((DATA.gameData.carUpgradePower [currentCar.carID] + 1) * 500).ToString () + "$";
			txtUpPower.color = Color.yellow;
		}

		if (DATA.gameData.carUpgradeSpeed [currentCar.carID] == 3) {
			txtUpSpeed.text = "FULL";
			txtUpSpeed.color = Color.white;
		} else {
			txtUpSpeed.text = ((DATA.gameData.carUpgradeSpeed [currentCar.carID] + 1) * 500).ToString () + "$";
			txtUpSpeed.color = Color.yellow;
		}

		if (DATA.gameData.carUpgradeBrakes [currentCar.carID] == 3) {
			txtUpBrakes.text = "FULL";
			txtUpBrakes.color = Color.white;
		} else {
			txtUpBrakes.text = ((DATA.gameData.carUpgradeBrakes [currentCar.carID] + 1) * 500).ToString () + "$";
			txtUpBrakes.color = Color.yellow;
		}

	}

	public void showTrack () {
		
		if (DATA.gameData.lvlFlow == 1) {
			owButton.SetActive (true);
			twButton.SetActive (false);
		} else {
			owButton.SetActive (false);
			twButton.SetActive (true);
		}

		imgTrack.sprite = trackImages [trackSelector];

		// Every unowned track costs 15000.
		if (DATA.gameData.trackOwnage[trackSelector] == 0) {
			buyTrackButton.SetActive (true);
			selectTrackButton.SetActive (false);
			txtTrackPrice.text="Price: 15000$";
			if (DATA.gameData.money < 15000) {
				txtTrackPrice.color = Color.red;
			} else {
				txtTrackPrice.color = Color.yellow;
			}
		} else {
			buyTrackButton.SetActive (false);
			selectTrackButton.SetActive (true);
			txtTrackPrice.text=string.Empty;
		}
	}

	public void reloadTrack (int step) {
		// Only two tracks are reachable, because the selector is clamped to 0 and 1.
		if (trackSelector == 0 && step == -1) {

		} else {
			if (trackSelector == 1 && step == 1) {

			} else {
				trackSelector = Mathf.Clamp (trackSelector + step, 0, 1);
				showTrack ();
			}
		}
	}

	public void buyTrack () {
		if (DATA.gameData.money >=15000) {

			DATA.gameData.money -= 15000;
			DATA.gameData.trackOwnage [trackSelector] = 1;
			buyTrackButton.SetActive (false);
			selectTrackButton.SetActive (true);
			txtTrackPrice.text=string.Empty;
			DATA.gameData.save ();

		}else{
			showBrokePanel ();
		}
	}

	public void setMusic () {

		GetComponent<AudioSource> ().volume = sldMusic.value;
		DATA.gameData.optMusic = sldMusic.value;

		// Stored both in memory and directly in PlayerPrefs.
		PlayerPrefs.SetFloat("optMusic", sldMusic.value);
	}

	public void setTraffic () {
		// Cycles density 1 to 2 to 3 and back to 1; any other value is left unchanged.
		if(DATA.gameData.lvlTrafficDensity==1){
			DATA.gameData.lvlTrafficDensity=2;
			btnTraffic.GetComponent<Image> ().sprite = td2;
		}else if(DATA.gameData.lvlTrafficDensity==2){
			DATA.gameData.lvlTrafficDensity=3;
			btnTraffic.GetComponent<Image> ().sprite =td3;
		}else if(DATA.gameData.lvlTrafficDensity==3){
			DATA.gameData.lvlTrafficDensity=1;
			btnTraffic.GetComponent<Image> ().sprite = td1;
		}
	}

	public void setSteeringMode () {

		if(DATA.gameData.optSteerMode==1){
			DATA.gameData.optSteerMode=0;
			txtOptSteering.text="Touch";
			PlayerPrefs.SetInt("optSteerMode",0);
		}else{
			DATA.gameData.optSteerMode=1;
			txtOptSteering.text="Tilt";
			PlayerPrefs.SetInt("optSteerMode",1);
		}
	}

	public void setGameMode (int m) {

		DATA.gameData.lvlGameMode = m;
	}

	public void setFlow (int flow) {
		
		DATA.gameData.lvlFlow = flow;
		// setupFlowParams is called again in loadGame before the race loads.
		DATA.gameData.setupFlowParams ();

		if (flow == 1) {
			owButton.SetActive (true);
			twButton.SetActive (false);
		} else {
			owButton.SetActive (false);
			twButton.SetActive (true);
		}

	}

	public void showBrokePanel () {
		brokePanel.SetActive (true);

		// The reward button appears only when an incentivized ad is ready; otherwise one is
		// requested for later.
		if (Heyzap.HZIncentivizedAd.IsAvailable()) {
			rewardedButton.SetActive(true);
		}else{
			Heyzap.HZIncentivizedAd.Fetch();
			rewardedButton.SetActive(false);
		}
	}

	public void showRV () {
		if (Heyzap.HZIncentivizedAd.IsAvailable()) {
			Heyzap.HZIncentivizedAd.Show();
		}
		// The panel closes whether or not an ad was shown.
		brokePanel.SetActive (false);
	}

}
