/*
 * Starts races through Play.Race and drives the player car with throttle, brake, camera and wait
 * commands. It checks the HUD, scoring and saved credits, pausing, camera modes, resets, road
 * spawning, traffic and foliage. Traffic from Play.Traffic is placed relative to the car to stage
 * turns and collisions.
 */
using System;
using System.Linq;
using EVP;
using UnityEngine;
using Xunit;

public class RaceTests : Play {
	/// <summary>
	/// Spawn and reset position; every reset is expected to return the car here exactly.
	/// </summary>
	static Vector3 start = new Vector3 (1.75f, 0, 5);

	void PlayUntilFinish () {
		// Steps one simulated second at a time until FINISH, giving up after 400 seconds so a race
		// that never ends still returns.
		for (int i = 0; i < 400 && !gpc.FINISH; i++) Do ("wait 1");
	}

	[Fact]
	public void TheRaceStartsWithTheTunedCarMusicAndNoStartScreen () {
		data.money = 500;
		Race ("upgradePower");
		Assert.Equal ("Hatch", car.GetComponent<playerCar> ().carName);
		// The 500 buys one power step, which raises the drive force by 5 percent over the prefab's
		// value.
		Assert.Equal (worldControl.wc.cars [0].GetComponent<VehicleController> ().maxDriveForce * 1.05f, car.GetComponent<VehicleController> ().maxDriveForce, 2);
		Assert.True (gpc.GetComponent<AudioSource> ().isPlaying);
		Assert.Equal (0.8f, gpc.GetComponent<AudioSource> ().volume);
		Assert.False (gpc.startScreen.activeSelf);
		Assert.False (AudioListener.pause);
	}

	[Fact]
	public void TheHudShowsSpeedAverageAndDistance () {
		Race ();
		Do ("throttle 1", "wait 7");
		// 2.23694 converts metres per second to miles per hour, and the label rounds to a whole
		// number.
		Assert.Equal (Mathf.Round (car.GetComponent<VehicleController> ().speed * 2.23694f) + " MPH", gpc.txt_speed.text);
		Assert.Matches ("AVG: [1-9][0-9]* MPH", gpc.txt_speedAVG.text);
		Assert.Equal ("DIST: 0.1 MI", gpc.txt_distance.text);
	}

	[Fact]
	public void ModeTwoEndsAfterFiveMilesAndPaysWithTheTwoWayBonus () {
		Race ("setGameMode 2", "setFlow 2");
		Do ("throttle 1");
		PlayUntilFinish ();
		Assert.True (gpc.finishScreen.activeSelf);
		// Mode 2 stops at 5.0 miles, and the credits, the last word of the earned text, are added
		// to money 0 and saved.
		Assert.Equal ("DIST: 5.0 MI", gpc.txt_distance.text);
		Assert.Contains ("Two way bonus: X1.2", gpc.txt_earned.text);
		int credits = int.Parse (gpc.txt_earned.text.Split (' ').Last ());
		Assert.True (credits > 0);
		Assert.Equal (credits, data.money);
		Game.Boot (dir);
		Assert.Equal (credits, data.money);
	}

	[Fact]
	public void ModeOneScoresSpeedAndEndsOnAHardCrash () {
		Race ("setGameMode 1");
		Do ("throttle 1", "wait 3");
		// A stopped car 30 metres ahead in the player's lane is hit at speed and ends the race;
		// without setFlow 2 the bonus is X0.
		Traffic (new Vector3 (0, 0, 30), 0, 0);
		Do ("wait 2");
		Assert.True (gpc.FINISH);
		Assert.Contains ("Two way bonus: X0", gpc.txt_earned.text);
		Assert.True (data.money > 0);
	}

	[Fact]
	public void EscapePausesAndSetPauseResumes () {
		Race ();
		Do ("key escape");
		Assert.True (gpc.PAUSE && gpc.pauseScreen.activeSelf && AudioListener.pause);
		Assert.True (Time.timeScale < 0.001f);
		Do ("setPause");
		Assert.False (gpc.PAUSE || gpc.pauseScreen.activeSelf || AudioListener.pause);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void TheCameraChasesTheCarAndCyclesFollowHighNose () {
		Race ();
		Transform cam = gpc.myCamera;
		camFollow follow = cam.GetComponent<camFollow> ();
		Do ("throttle 1", "wait 2");
		// The chase view stays 5 to 8 metres back. switchCam cycles to the high view (8, 4), then
		// to the nose mount with following off, then back to 6 and 2.
		Assert.InRange (Vector3.Distance (cam.position, car.position), 5, 8);
		Do ("switchCam");
		Assert.Equal ((8f, 4f), (follow.distance, follow.height));
		Do ("switchCam");
		Assert.Same (car.GetComponent<playerCar> ().camPosNose, cam.parent);
		Assert.False (follow.enabled);
		Do ("switchCam");
		Assert.Null (cam.parent);
		Assert.Equal ((true, 6f, 2f), (follow.enabled, follow.distance, follow.height));
	}

	[Fact]
	public void RetryPutsTheCarBackAtTheStartAndTheMenuCanBeReloaded () {
		Race ();
		Do ("throttle 1", "wait 8", "throttle 0");
		// Eight seconds of throttle take the car past z 150. After a retry, both car and reset
		// point are back at start and the distance reads zero.
		Assert.True (car.position.z > 150);
		Do ("retryLevel", "wait 2.5");
		Assert.Equal (start, car.position);
		Assert.Equal (start, worldControl.wc.playerResetPos.position);
		Assert.Equal ("DIST: 0.0 MI", gpc.txt_distance.text);
		Do ("loadMainMenu");
		Assert.Equal ("menu", Engine.sceneName);
	}

	[Fact]
	public void BrakeLightsFollowTheBrake () {
		Race ();
		playerCar player = car.GetComponent<playerCar> ();
		Do ("brake 1");
		Assert.Same (player.brakesON, player.rndTaillights.material);
		Do ("brake 0");
		Assert.Same (player.brakesOFF, player.rndTaillights.material);
	}

	[Fact]
	public void ReversingOrFacingTheWrongWayResetsTheCarAndClearsNearbyTraffic () {
		Race ();
		// About two seconds of reversing, or 2.5 seconds facing 180 degrees, puts the car back at
		// start with heading 0.
		Do ("throttle -1", "wait 2.2", "throttle 0", "wait 1");
		Assert.Equal (start, car.position);
		car.position = start + new Vector3 (0, 0, 30);
		car.rotation = Quaternion.Euler (0, 180, 0);
		Do ("wait 2.5");
		Assert.Equal (start, car.position);
		Assert.Equal (0, car.eulerAngles.y, 1);
		trafficDriver near = Traffic (new Vector3 (-3.5f, 0, 30), 0, 0);
		// resetPlayer removes the car beside the player and keeps every car beyond z 100, so the
		// count afterwards equals the far count before.
		int far = All<trafficDriver> ().Count (t => t.transform.position.z > 100);
		Do ("resetPlayer");
		Assert.False (near);
		Assert.Equal (far, All<trafficDriver> ().Length);
	}

	[Fact]
	public void EnteringASegmentSpawnsTheNextAndMovesTheResetPoint () {
		Race ();
		int segments = All<road> ().Length;
		Assert.All (All<road> (), r => Assert.False (r.spawnPoints.activeSelf));
		Do ("throttle 1", "wait 5");
		Assert.Equal (segments + 1, All<road> ().Length);
		Assert.Equal (start + new Vector3 (0, 0, 100), worldControl.wc.playerResetPos.position);
	}

	[Fact]
	public void TrafficFillsTheLanesOfTheFlowWithinItsLimits () {
		Race ("setTraffic", "setFlow 2");
		trafficDriver[] traffic = All<trafficDriver> ();
		Assert.InRange (traffic.Count (t => t.transform.forward.z > 0), 1, data.MTF);
		Assert.InRange (traffic.Count (t => t.transform.forward.z < 0 && t.transform.position.x < 0), 1, data.MTB);
		Do ("loadMainMenu");
		Race ("setFlow 1");
		Assert.InRange (All<trafficDriver> ().Length, 1, data.MTF);
		Assert.All (All<trafficDriver> (), t => Assert.True (t.transform.forward.z > 0));
	}

	[Fact]
	public void TrafficSteersBackToTheRoadsHeadingWithItsFrontWheels () {
		Race ();
		// A car 25 degrees off heading in the left lane steers right, with steerable wheels at 35
		// degrees and the rest straight. Within six seconds it is back at heading 0.
		trafficDriver t = Traffic (new Vector3 (-3.5f, 0, 3), -25, 8);
		Do ("wait 0.3");
		Assert.True (t.steer > 0);
		tfcWheelParent[] wheels = t.GetComponentsInChildren<tfcWheelParent> ();
		Assert.All (wheels, w => Assert.Equal (w.steerable ? 35 : 0, Mathf.DeltaAngle (0, w.transform.localEulerAngles.y), 1));
		Do ("wait 6");
		Assert.Equal (0, Mathf.DeltaAngle (0, t.transform.eulerAngles.y), 0);
		Assert.Equal (0, t.steer, 0);
	}

	[Fact]
	public void TrafficHitByThePlayerIsCrashedAndItsWheelsStop () {
		Race ();
		trafficDriver t = Traffic (new Vector3 (0, 0, 12), 0, 5);
		Transform tyre = t.GetComponentsInChildren<tfcWheelRoatate> () [0].transform;
		Quaternion spun = tyre.localRotation;
		Do ("wait 0.2");
		// Its wheels spin while it drives. Once the player hits it from behind, it is crashed,
		// pushed forward faster than 6, and its wheels stop.
		Assert.NotEqual (spun, tyre.localRotation);
		Do ("throttle 1", "wait 2");
		Assert.True (t.crashed);
		Assert.True (t.GetComponent<Rigidbody> ().velocity.z > 6);
		spun = tyre.localRotation;
		Do ("wait 0.2");
		Assert.Equal (spun, tyre.localRotation);
	}

	[Fact]
	public void FoliageHidesFarAwayAndTheBillboardTakesTheSkylight () {
		Race ();
		foilageHandler tree = All<foilageHandler> ().Single ();
		Assert.True (tree.GetComponent<Renderer> ().enabled);
		tree.transform.position = new Vector3 (0, 0, 500);
		Do ("wait 0.5");
		Assert.False (tree.GetComponent<Renderer> ().enabled);
		Color sky = GameObject.FindGameObjectWithTag ("Skylight").GetComponent<Light> ().color;
		Assert.Equal (sky, All<bbColorchange> ().Single ().GetComponent<Renderer> ().material.color);
	}

	[Fact]
	public void TheFpsOverlayIsDrawn () {
		Race ();
		// 20.0 ms and 50 fps are the same frame time, since 1000 / 20 = 50.
		Assert.Matches (@"\[gui\] 20\.0 ms \(50 fps\)", Game.View ());
	}
}
