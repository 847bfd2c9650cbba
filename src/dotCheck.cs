/*
 * Each frame stores and logs the cosine of the angle to target: 1 dead ahead, 0 beside, -1 behind.
 */
using UnityEngine;

public class dotCheck : MonoBehaviour {
	public Transform target;
	public float dot;

	void Update () {
	
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
		Vector3 toTarget = target.position - transform.position;
		dot = Vector3.Dot(toTarget.normalized, fwd);

		print (dot);
	}
}
