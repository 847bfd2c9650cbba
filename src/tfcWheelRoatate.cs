/*
 * Rolls a nearby traffic wheel at 360 * speed / circumference degrees per second; speed 10 with
 * radius 0.4 gives about 1432.
 */
using UnityEngine;

public class tfcWheelRoatate : MonoBehaviour {

	public float wheelRadius;
	public trafficDriver driverScript;

	void Update () {

		if (!driverScript.crashed && Vector3.Distance (worldControl.wc.playerTransform.position, transform.position) < 15) {
			transform.Rotate (Time.deltaTime * 360 * (driverScript.speed / (2 * Mathf.PI * wheelRadius)), 0, 0);

		}
	}
}
