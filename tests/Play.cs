using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test boots the game as the host does, with its progress in a folder of its own.</summary>
public abstract class Play : IDisposable {
	protected readonly string dir = Directory.CreateTempSubdirectory ().FullName;

	protected Play () {
		UnityEngine.Random.InitState (1);
		Game.Boot (dir);
	}

	public void Dispose () { Directory.Delete (dir, true); }

	protected static DATA data { get { return DATA.gameData; } }
	protected static mainMenu menu { get { return UnityEngine.Object.FindObjectOfType<mainMenu> (); } }
	protected static gameplayControl gpc { get { return gameplayControl.gpc; } }
	protected static Transform car { get { return worldControl.wc.playerTransform; } }
	protected static T[] All<T> () where T : Component { return UnityEngine.Object.FindObjectsOfType<T> (); }

	protected static void Do (params string[] commands) {
		foreach (string c in commands) Game.Command (c);
	}

	// Picks the first car, runs the menu's setup commands and starts the race past its start screen.
	protected static void Race (params string[] setup) {
		Do ("setMenuPanel 1", "showCar");
		Do (setup);
		Do ("selectCar", "loadGame", "wait 1.2");
	}

	// A traffic car from the race's own prefab, in the player's lane.
	protected static trafficDriver Traffic (Vector3 offset, float yaw, float speed) {
		var t = (GameObject)UnityEngine.Object.Instantiate (worldControl.wc.trafficCar, car.position + offset, Quaternion.Euler (0, yaw, 0));
		t.GetComponent<trafficDriver> ().speed = speed;
		return t.GetComponent<trafficDriver> ();
	}
}
