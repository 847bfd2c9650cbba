/*
 * Marks a lane; playerCar's side raycasts read direction and act on "F" or "B".
 */
using UnityEngine;

public class path : MonoBehaviour {

	public string direction;

	void Start () {
	
	}
	
}
