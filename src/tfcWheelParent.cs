/*
 * Ten times a second, for an uncrashed traffic car within 10 units of the player, it turns
 * steerable wheels and keeps each wheel wheelRadius above the road.
 */
using UnityEngine;

public class tfcWheelParent : MonoBehaviour {

	public float wheelRadius;
	public LayerMask roadSurfaceMask;
	public bool steerable;
	public trafficDriver driverScript;

	void Start () {
		InvokeRepeating ("OptimizedUpdate", 0.1f, 0.1f);
	}
	
	void OptimizedUpdate () {

		if (!driverScript.crashed && Vector3.Distance (worldControl.wc.playerTransform.position, transform.position) < 10) {

			if (steerable && driverScript.speed>0.2f) {
				// The speed check keeps the division away from zero.
				transform.localEulerAngles = new Vector3 (0, 35 * driverScript.steer / driverScript.speed, 0);
			}
			RaycastHit hit;

			if (Physics.Raycast (transform.position, Vector3.down, out hit, 1f, roadSurfaceMask)) {

				// Both branches move the wheel by wheelRadius - hit.distance; a hit at 0.5 with
				// radius 0.4 lowers it by 0.1.
				if (hit.distance > wheelRadius) {
					transform.Translate (0, -(hit.distance - wheelRadius), 0, Space.World);
				} else {
					transform.Translate (0, wheelRadius - hit.distance, 0, Space.World);
				}

			}
		}
	}
}
