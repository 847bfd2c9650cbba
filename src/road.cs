/*
 * A road piece. When the player enters its trigger, it asks worldControl for the next piece, and
 * its spawn points start disabled.
 */
using UnityEngine;

public class road : MonoBehaviour {
	public Transform plrStartPos;
	public Transform spawnNext;
	public worldControl controlScript;
	public GameObject spawnPoints;

	void Start () {

		disableSpawn ();
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			controlScript.spawnRoad ();
			// Removing the collider makes the trigger fire only once per piece.
			Destroy (GetComponent<Collider> ());
		}
	}

	public void disableSpawn () {

		spawnPoints.SetActive (false);
	}
}
