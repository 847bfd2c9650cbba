/*
 * Tints this object's material to the tagged sky light's colour once at start, so later light
 * changes are not followed.
 */
using UnityEngine;

public class bbColorchange : MonoBehaviour {

Material mat;
Light skyLight;

void Start () {
	mat = gameObject.GetComponent<Renderer>().material;
	skyLight = GameObject.FindGameObjectWithTag("Skylight").GetComponent<Light>();
	doColorChange();
}

void doColorChange () {
	mat.color = skyLight.color;	
}

}
