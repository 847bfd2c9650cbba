/*
 * Chase camera that trails the player from worldControl at a set distance and height. After
 * movement updates, it eases its yaw and height toward the target each frame.
 */
using UnityEngine;

public class camFollow : MonoBehaviour {

public Transform target;
public float distance = 10.0f;
public float height = 5.0f;
public float heightDamping = 2.0f;
public float rotationDamping = 3.0f;
public float adjust;

void Start () {
	target = worldControl.wc.playerTransform;
}

void LateUpdate () {
	if (!target)
		return;
	// adjust offsets the wanted yaw, so a value of 180 places the camera in front of the target,
	// looking back.
	float wantedRotationAngle = target.eulerAngles.y+adjust;
	float wantedHeight = target.position.y+height;

	float currentRotationAngle = transform.eulerAngles.y;
    float currentHeight = transform.position.y;
	
	// Damping times deltaTime is the fraction moved per frame: at 3 and 60 fps, the yaw closes 5%
	// of the gap each frame.
	currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

	currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

	Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

	transform.position = target.position;
	transform.position -= currentRotation * Vector3.forward * distance;

	transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
	transform.LookAt (target);
}

}
