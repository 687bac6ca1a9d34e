/*
 * Each physics step, moves the camera toward a point behind or in front of the target, turns it to
 * face the target, and pulls it in to any obstacle between the target and that point.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour {

	public Transform target;
	public float distance = 3.0f;
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public bool followBehind = true;
	public float rotationDamping = 10.0f;
	private CamStats followStats;

	// Use this for initialization
	void Start () {
		// Start copies distance, height and heightDamping from the target's CamStats;
		// rotationDamping keeps its own value.
		followStats = target.GetComponent<CamStats> ();
		distance = followStats.distance;
		height = followStats.height;
		damping = followStats.heightDamping;
	}

	void FixedUpdate () {

		Vector3 wantedPosition;
		if (followBehind)
			wantedPosition = target.TransformPoint(0, height, -distance);
		else
			wantedPosition = target.TransformPoint(0, height, distance);

		// Closes a fixed share of the remaining gap each step: damping 5 with a 0.02 s step closes
		// 10%.
		transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);
		if (smoothRotation) {
			Quaternion wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
			transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
		} else
			transform.LookAt (target, target.up);

		//Cam stop when hit an obstacle
		RaycastHit hit;
		// Mask 1 limits the test to layer 0.
		if (Physics.Linecast (target.position, wantedPosition, out hit, 1)) {

			transform.position = hit.point;

		}
	}

}
