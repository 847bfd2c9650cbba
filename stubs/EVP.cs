// Stand-in for the EVP vehicle-physics package: drives the car's Rigidbody from its inputs.
using UnityEngine;

namespace EVP {
	public class VehicleController : MonoBehaviour {
		public float maxDriveForce = 2000, maxBrakeForce = 3000, maxSpeedForward = 27;
		public float throttleInput, brakeInput, steerInput, handbrakeInput;
		Rigidbody rb;

		// Forward speed in m/s, negative when reversing.
		public float speed { get { return Vector3.Dot (GetComponent<Rigidbody> ().velocity, transform.forward); } }

		void Start () { rb = GetComponent<Rigidbody> (); }

		void Update () {
			if (rb.isKinematic) return;
			float v = speed, dt = Time.deltaTime;
			if (handbrakeInput > 0) {
				v = 0;
			} else {
				v = Mathf.Clamp (v + throttleInput * maxDriveForce / rb.mass * dt, -maxSpeedForward / 3, maxSpeedForward);
				float slow = brakeInput * maxBrakeForce / rb.mass * dt;
				v = v > 0 ? Mathf.Max (v - slow, 0) : Mathf.Min (v + slow, 0);
			}
			transform.Rotate (0, steerInput * v * 2 * dt, 0);
			rb.velocity = transform.forward * v;
		}
	}

	// Engine sound: plays nothing.
	public class VehicleAudio : MonoBehaviour { }
}
