/*
 * Spins the showroom car 45 degrees per second about Y while holding its handbrake on every frame.
 */
using UnityEngine;

public class rotateCar : MonoBehaviour {

	EVP.VehicleController myCar;

	void Start () {

		myCar=GetComponent<EVP.VehicleController>();

	}
	
	void Update () {
	
		transform.Rotate(0,Time.deltaTime*45,0);
		myCar.handbrakeInput=1;

	}

}
