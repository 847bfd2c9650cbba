using UnityEngine;

/// <summary>
/// Drives a traffic car forward at speed, turning toward the heading of the road segment beneath it.
/// steer is that turn rate in degrees per second. A hit from the player stops the driving and leaves
/// the car to the physics.
/// </summary>
public class trafficDriver : MonoBehaviour {

	public float speed;
	public float steer;
	public bool crashed;
	public LayerMask roadSurfaceMask;

	Rigidbody rb;

	void Start () {

		rb = GetComponent<Rigidbody> ();
	}

	void Update () {

		if (crashed) {
			return;
		}

		steer = 0;
		RaycastHit hit;
		if (Physics.Raycast (transform.position + Vector3.up, Vector3.down, out hit, 3f, roadSurfaceMask)) {
			// Oncoming cars follow the road's heading turned half round.
			Transform roadPiece = hit.collider.transform;
			float heading = roadPiece.eulerAngles.y;
			if (Vector3.Dot (transform.forward, roadPiece.forward) < 0) {
				heading += 180;
			}
			// Capped so the steerable wheels turn at most 35 degrees.
			steer = Mathf.Clamp (Mathf.DeltaAngle (transform.eulerAngles.y, heading), -speed, speed);
		}

		transform.Rotate (0, steer * Time.deltaTime, 0);
		rb.velocity = transform.forward * speed;
	}

	void OnCollisionEnter (Collision collision) {

		if (collision.collider.tag == "Player") {
			crashed = true;
		}
	}
}
