using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the race world: the endless road from the chosen track's roadsPack, the player's car and
/// the traffic on each new segment. The static wc points to the last instance awakened.
/// </summary>
public class worldControl : MonoBehaviour {
	public static worldControl wc;

	public GameObject[] cars;
	public roadsPack[] tracks;
	public GameObject trafficCar;

	public Transform playerTransform;
	public Transform playerResetPos;

	roadsPack track;
	List<road> roads = new List<road> ();
	road currentRoad;
	List<trafficDriver> forwardTraffic = new List<trafficDriver> ();
	List<trafficDriver> backwardTraffic = new List<trafficDriver> ();

	void Awake () {
		wc = this;

		foreach (roadsPack r in tracks) {
			if (r.gameObject.name == DATA.gameData.lvltrack) {
				track = r;
			}
		}
		buildStart ();

		// The car is placed in Awake, since other scripts read playerTransform in their Start.
		foreach (GameObject c in cars) {
			if (c.GetComponent<playerCar> ().carName == DATA.gameData.lvlCar) {
				playerTransform = ((GameObject)Instantiate (c, playerResetPos.position, playerResetPos.rotation)).transform;
			}
		}
		playerTransform.GetComponent<playerCar> ().tuneCar ();
	}

	void buildStart () {
		for (int i = 0; i < 3; i++) {
			addRoad ();
		}
		playerResetPos = roads [0].plrStartPos;
	}

	void addRoad () {
		Transform next = roads.Count > 0 ? roads [roads.Count - 1].spawnNext : transform;
		GameObject prefab = track.roadGroup [Random.Range (0, track.roadGroup.Length)];
		road r = ((GameObject)Instantiate (prefab, next.position, next.rotation)).GetComponent<road> ();
		r.controlScript = this;
		roads.Add (r);

		// The first segment stays clear for the start.
		if (roads.Count > 1) {
			spawnTraffic (r);
		}
	}

	/// <summary>
	/// Called when the player enters a segment. Segments are entered in order, so the player is on the
	/// one after the last entered. One segment is kept behind it; older ones and the traffic on them go.
	/// </summary>
	public void spawnRoad () {
		currentRoad = roads [roads.IndexOf (currentRoad) + 1];
		playerResetPos = currentRoad.plrStartPos;
		addRoad ();

		while (roads.IndexOf (currentRoad) > 1) {
			Destroy (roads [0].gameObject);
			roads.RemoveAt (0);
		}
		dropTraffic (forwardTraffic);
		dropTraffic (backwardTraffic);
	}

	void dropTraffic (List<trafficDriver> traffic) {
		Transform start = roads [0].transform;
		foreach (trafficDriver t in traffic.ToArray ()) {
			if (t && Vector3.Dot (t.transform.position - start.position, start.forward) < 0) {
				Destroy (t.gameObject);
			}
		}
		traffic.RemoveAll (t => !t);
	}

	/// <summary>
	/// The rightmost lvlLanes spawn points carry forward traffic, the others oncoming traffic turned to
	/// face the player, while fewer than MTF and MTB cars drive.
	/// </summary>
	void spawnTraffic (road r) {
		Transform points = r.spawnPoints.transform;
		for (int i = 0; i < points.childCount; i++) {
			bool forward = i >= points.childCount - DATA.gameData.lvlLanes;
			List<trafficDriver> traffic = forward ? forwardTraffic : backwardTraffic;
			traffic.RemoveAll (t => !t);
			if (traffic.Count < (forward ? DATA.gameData.MTF : DATA.gameData.MTB)) {
				Transform p = points.GetChild (i);
				Quaternion facing = forward ? p.rotation : p.rotation * Quaternion.Euler (0, 180, 0);
				trafficDriver t = ((GameObject)Instantiate (trafficCar, p.position, facing)).GetComponent<trafficDriver> ();
				t.speed = Random.Range (10f, 20f);
				traffic.Add (t);
			}
		}
	}

	public IEnumerator reloadWorld () {
		foreach (road r in roads) {
			Destroy (r.gameObject);
		}
		foreach (List<trafficDriver> traffic in new [] { forwardTraffic, backwardTraffic }) {
			foreach (trafficDriver t in traffic) {
				if (t) {
					Destroy (t.gameObject);
				}
			}
			traffic.Clear ();
		}
		roads.Clear ();
		currentRoad = null;

		yield return null;

		buildStart ();
		// The car comes back with the world, so that the new segments are entered in order.
		StartCoroutine (playerTransform.GetComponent<playerCar> ().resetCar ());
	}
}
