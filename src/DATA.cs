/*
 * Holds the game state that survives scene loads: money, owned cars and tracks, per-car upgrades,
 * options and the current level settings. Start reads the options from PlayerPrefs, builds default
 * arrays, and then replaces them from a binary save file if one exists. The file is rewritten on
 * quit and on pause.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class DATA : MonoBehaviour {
/// <summary>
/// Set in Awake, so other scripts, such as the ad reward, can reach this state once this object has
/// woken.
/// </summary>
public static DATA gameData;
public int money;
/// <summary>
/// Indexed by car or track number, where an ownage entry of 1 means owned. carColors is not written
/// to the save file.
/// </summary>
public int[] carOwnage,carColors,carUpgradePower,carUpgradeSpeed,carUpgradeBrakes,trackOwnage;
public string lvlCar;
public int lvlGameMode;
public string lvltrack;
public int lvlLanes;
public int lvlFlow;
public int lvlTrafficDensity;
public int MTF;
public int MTB;
public float optMusic;
public int optSteerMode;
int screenshot;
int carCount=10;
int trackCount=2;

void Awake () {
		DontDestroyOnLoad (this);
		gameData = this;
	}

void Start () {
	lvlFlow = 1;
	// GetInt returns 0 for a missing key, so only a fresh install takes the default branch.
	if (PlayerPrefs.GetInt("firstRun") == 0) {
		PlayerPrefs.SetInt("firstRun",1);
		optSteerMode = 0;
		optMusic = 0.8f;
		PlayerPrefs.SetFloat("optMusic",0.8f);	
	} else {
		optSteerMode = PlayerPrefs.GetInt("optSteerMode");
		optMusic = PlayerPrefs.GetFloat("optMusic");
	}
	setupFlowParams();
	// setupData must run before load, because load overwrites the defaults only when a save file
	// exists.
	setupData();
	load();
	lvlTrafficDensity = 3;
}

void Update () {
	if (Input.GetKeyDown ("space")) {
		screenShot();	
	}
}

void OnApplicationQuit () {
	save ();	
}

void OnApplicationPause (bool pause) {
	// Unity also sends false after Awake, before Start has loaded the save, so only a pause saves.
	if (pause) {
		save ();
	}
}	

void screenShot () {
	Application.CaptureScreenshot("Screenshot"+screenshot+".png");
	screenshot++;
}

void setupData () {
	carOwnage = new int[carCount];
	carColors = new int[carCount];
	carUpgradePower = new int[carCount];
	carUpgradeSpeed = new int[carCount];
	carUpgradeBrakes = new int[carCount];
	trackOwnage = new int[trackCount];
	for (int i=0; i<carOwnage.Length; i++) {
		carOwnage[i] = 0;
	}
	// Car 0 and track 0 start owned, so a new player has one of each.
	carOwnage[0] = 1;
	for (int i=0; i<carUpgradePower.Length; i++) {
		carUpgradePower[i] = 0;
	}
	for (int i=0; i<carUpgradeSpeed.Length; i++) {
		carUpgradeSpeed[i] = 0;
	}
	for (int i=0; i<carUpgradeBrakes.Length; i++) {
		carUpgradeBrakes[i] = 0;
	}
	for (int i=0; i<trackOwnage.Length; i++) {
		trackOwnage[i] = 0;
	}
	trackOwnage[0] = 1;
}

/// <summary>
/// Example: flow 1 with density 2 gives 4 lanes, MTF 10 and MTB 0, while another flow with density
/// 2 gives 2 lanes, MTF 6 and MTB 4. A density outside 1 to 3 leaves MTF and MTB as they were.
/// </summary>
public void setupFlowParams () {
	if (lvlFlow == 1) {
		lvlLanes = 4;
		if (lvlTrafficDensity == 3) {
			MTF = 15;
			MTB = 0;
		} else if (lvlTrafficDensity == 2) {
			MTF = 10;
			MTB = 0;
		}
		if (lvlTrafficDensity == 1) {
			MTF = 5;
			MTB = 0;
		}
	} else {
		lvlLanes = 2;
		if (lvlTrafficDensity == 3) {
			MTF = 8;
			MTB = 7;
		} else if (lvlTrafficDensity == 2) {
			MTF = 6;
			MTB = 4;	
		} else if (lvlTrafficDensity == 1) {
			MTF = 3;
			MTB = 2;	
		}
	}
}


public void save () {
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates an existing save, so each call replaces the whole file.
		FileStream file = File.Create(Application.persistentDataPath + Path.DirectorySeparatorChar + "plrData.dat");
		PlayerSave data = new PlayerSave();
		data.credits = money;
		data.carOwnage = carOwnage;
		data.carUpgradePower = carUpgradePower;
		data.carUpgradeSpeed = carUpgradeSpeed;
		data.carUpgradeBrakes = carUpgradeBrakes;
		data.trackOwnage = trackOwnage;
		bf.Serialize(file,data);
		file.Close();
	}

	void load () {
		if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + "plrData.dat")) {
			PlayerSave data = null;
			FileStream file = File.Open(Application.persistentDataPath + Path.DirectorySeparatorChar + "plrData.dat", FileMode.Open);
			try {
				BinaryFormatter bf = new BinaryFormatter();
				// Only PlayerSave and int arrays may be read, and any other type in the stream
				// raises SerializationException.
				bf.Binder = new PlayerSaveBinder();
				data = (PlayerSave)bf.Deserialize(file);
			}
            catch (SerializationException e) {
                Console.WriteLine("Failed to deserialize. Reason: " + e.Message);
                // Rethrowing ends Start here and leaves the defaults from setupData in place.
                throw;
            }
            finally {
                file.Close();
            }

			if (data != null) {
				money = data.credits;
				carOwnage = data.carOwnage;
				carUpgradePower = data.carUpgradePower;
				carUpgradeSpeed = data.carUpgradeSpeed;
				carUpgradeBrakes = data.carUpgradeBrakes;
				// Older saves with fewer cars are padded with zeros up to carCount. The check uses
				// carOwnage's length for all four arrays.
				if (carOwnage.Length < carCount) {
					Array.Resize(ref carOwnage,carCount);
					Array.Resize(ref carUpgradePower,carCount);
					Array.Resize(ref carUpgradeSpeed,carCount);
					Array.Resize(ref carUpgradeBrakes,carCount);
				}
				trackOwnage = data.trackOwnage;
				if (trackOwnage.Length < trackCount) {
					Array.Resize(ref trackOwnage,trackCount);
				}
			}
		}
	}
}

[Serializable]
class PlayerSave {
	public int credits;
	public int[] carOwnage,carUpgradePower,carUpgradeSpeed,carUpgradeBrakes,trackOwnage;
}

sealed class PlayerSaveBinder : SerializationBinder {
	public override Type BindToType (string assemblyName, string typeName) {
		if (typeName == typeof(PlayerSave).FullName) {
			return typeof(PlayerSave);
		}
		if (typeName == typeof(int[]).FullName) {
			return typeof(int[]);
		}
		throw new SerializationException("Unexpected type in save file: " + typeName);
	}
}
