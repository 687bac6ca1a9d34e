/*
 * Swaps between an idle sound object and this engine source by rigidbody speed.
 */
using UnityEngine;

public class CarSound : MonoBehaviour {

	public GameObject idleAudio;
	public Rigidbody rb;

	private AudioSource myAudio;
	private float pitch;

	void Start () {
		myAudio = GetComponent<AudioSource> ();
	}

	void Update () {
		if (rb.velocity.magnitude > 2) {
			// Pitch rises 0.03 per unit of speed: 20 gives 1.6.
			myAudio.pitch = 1 + rb.velocity.magnitude * .6f / 20f;
			myAudio.mute = false;
			idleAudio.SetActive (false);
		} else {
			idleAudio.SetActive (true);
			myAudio.mute = true;
		}
	}

}
