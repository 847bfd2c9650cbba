/*
 * Player car behaviour: it applies saved paint and upgrades and switches the taillight material
 * while braking. It moves the car back to worldControl's reset point when the car reverses too far
 * or a periodic side scan finds wrong-way lane markers. In game mode 1, a hard collision ends the
 * race through gameplayControl.gpc.finish. gameplayControl also starts resetCar for manual resets
 * and retries.
 */
using UnityEngine;
using System.Collections;

public class playerCar : MonoBehaviour {

	public int carID;
	public string carName;
	public int carPrice;
	public EVP.VehicleController myCar;
	Transform mainCamera;
	public Renderer rndTaillights;
	public Material brakesON;
	public Material brakesOFF;
	public Transform sensor;
	public LayerMask pathMask;
	public LayerMask trafficMask;

	bool rightBackward, leftForward;

	Rigidbody rb;

	public Material[] colors;
	public Renderer rndPaint;
	public Transform camPosNose;

	float lastVelocity;

	float reverseDistance;

	void Awake () {

		// Runs in Awake, so DATA.gameData.carColors must hold an entry for carID by then.
		rndPaint.material = colors[DATA.gameData.carColors[carID]];
	}


	void Start () {

		rb = GetComponent<Rigidbody> ();
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera").transform;

		InvokeRepeating ("playerCheck", 1f, 2f);
	}
	
	void Update () {

		if(myCar.brakeInput>0){
			rndTaillights.material = brakesON;
		}else{
			rndTaillights.material = brakesOFF;
		}
		// Kept for checkForce, which compares this speed from before a collision with the speed
		// one frame later.
		lastVelocity = rb.velocity.magnitude;

		// Once negative, reverseDistance keeps integrating speed, so driving forward pays it back
		// toward zero; reversing at speed 5 for just over 3 seconds passes -15 and triggers a
		// reset.
		if (myCar.speed < 0 || reverseDistance < 0) {
			reverseDistance += Time.deltaTime * myCar.speed;
		}

		if (reverseDistance < -15) {
			reverseDistance = 0;
			StartCoroutine (resetCar ());
		}
	
	}

	public void tuneCar () {

		if(DATA.gameData.carUpgradePower[carID]>0){
			// Each level adds 5% of the current value for power and speed (level 2 gives +10%) and
			// 200% for brakes; the amounts are added to the existing values, so each call raises
			// them again.
			myCar.maxDriveForce += (myCar.maxDriveForce / 100) * DATA.gameData.carUpgradePower [carID] * 5;
		}
		if(DATA.gameData.carUpgradeSpeed[carID]>0){
			myCar.maxSpeedForward += (myCar.maxSpeedForward / 100) * DATA.gameData.carUpgradeSpeed [carID] * 5;
		}
		if(DATA.gameData.carUpgradeBrakes[carID]>0){
			myCar.maxBrakeForce += (myCar.maxBrakeForce / 100) * DATA.gameData.carUpgradeBrakes [carID] * 200;
		}

	
	}

	void OnCollisionEnter (Collision collision) {
		
		if(collision.collider.tag=="Traffic"){


		}

		if (DATA.gameData.lvlGameMode == 1) {
			StartCoroutine (checkForce ());	
		}
	}

	IEnumerator checkForce () {
		float v1 = lastVelocity;
		yield return null;
		float v2 = rb.velocity.magnitude;

		// The drop is already measured; this wait only delays the finish.
		yield return new WaitForSeconds (0.5f);

		// A loss of more than 10 in speed across the collision frame ends the race, once.
		if((v1-v2)>10&&!gameplayControl.gpc.FINISH){
			gameplayControl.gpc.finish ();
		}
	}

	void playerCheck () {

		rightBackward = false;
		leftForward = false;

		RaycastHit hit;
		if (Physics.Raycast (sensor.position, sensor.TransformDirection (Vector3.right), out hit, 30f, pathMask)) {
			if (hit.collider.gameObject.GetComponent<path> ().direction == "F") {

			} else if (hit.collider.gameObject.GetComponent<path> ().direction == "B") {
				rightBackward = true;
			}
		}

		if (Physics.Raycast (sensor.position, sensor.TransformDirection (Vector3.left), out hit, 30f, pathMask)) {
			if (hit.collider.gameObject.GetComponent<path> ().direction == "F") {
				leftForward = true;
			} else if (hit.collider.gameObject.GetComponent<path> ().direction == "B") {

			}
		}

		// A "B" marker within 30 units to the right or an "F" marker within 30 units to the left
		// triggers a reset.
		if (leftForward || rightBackward) {
			StartCoroutine (resetCar ());
		}
	}

	public IEnumerator resetCar () {

		// Destroys traffic within 50 units of the reset point, clearing it before the car is
		// placed there.
		Collider[] hitColliders = Physics.OverlapSphere (worldControl.wc.playerResetPos.position, 50f, trafficMask);
		for (int i = 0; i < hitColliders.Length; i++) {

			Destroy (hitColliders [i].gameObject);

		}
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		// Kinematic for half a second, so the moved car is held still before physics resumes.
		rb.isKinematic = true;
		transform.position = worldControl.wc.playerResetPos.position;
		transform.rotation = worldControl.wc.playerResetPos.rotation;
		yield return new WaitForSeconds (0.5f);



		rb.isKinematic = false;

	}
}
