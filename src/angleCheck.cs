/*
 * Each frame stores and logs the unsigned angle, 0 to 180 degrees, between forward and the
 * direction to target.
 */
using UnityEngine;

public class angleCheck : MonoBehaviour {
	public Transform target;
	public float angle;

	void Update () {

		Vector3 targetDir = target.position - transform.position;

		Vector3 forward = transform.forward;

		angle = Vector3.Angle (targetDir, forward);

		print (angle);

	}
}
