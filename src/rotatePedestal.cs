/*
 * Spins the showroom pedestal 45 degrees per second about its Y axis.
 */
using UnityEngine;

public class rotatePedestal : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
	
		transform.Rotate(0,Time.deltaTime*45,0);

	}

}
