/*
 * Holds per-target camera distance, height and damping, read by the camera follow scripts.
 */
using UnityEngine;

public class CamStats : MonoBehaviour {

	public float distance;
	public float height;
	public float rotationDamping;
	public float heightDamping;

}
