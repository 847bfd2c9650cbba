/*
 * Waits one frame after the scene starts, then loads the scene named T1.
 */
using UnityEngine;
using System.Collections;

public class levelLoad : MonoBehaviour {

	IEnumerator Start () {
	
		yield return null;

		Application.LoadLevel("T1");
	}
	

}
