/*
 * Draws a yellow sphere of radius one at this object in the editor Scene view.
 */
using UnityEngine;

public class tsGizmo : MonoBehaviour {

	void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere (transform.position, 1);
	}
}
