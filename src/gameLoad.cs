/*
 * Waits one frame after the scene starts, then loads the scene named menu.
 */
using UnityEngine;
using System.Collections;

public class gameLoad : MonoBehaviour {

	IEnumerator Start () {
	
		yield return null;

		Application.LoadLevel("menu");
	}
	

}
