/*
 * Tracks a car's health from bullet hits; on the first drop to zero or below it spawns a blast,
 * and cars tagged car play an animation, hide, then reset to their start pose with fresh health.
 * Objects tagged shark are destroyed on any hit.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Utility;

public class CarDamage : MonoBehaviour {

	public float health = 20;
	public GameObject blast;

	private bool dead;
	private Vector3 oldPos;
	private Quaternion oldRotation;
	private BoxCollider boxCollider;

	void Start () {
		oldPos = transform.position;
		oldRotation = transform.rotation;
		boxCollider = GetComponent<BoxCollider> ();
	}

	public void ReduceCarHealth(float damage)
	{

		health -= damage;

		// dead keeps the blast and respawn from firing again on later hits until the coroutine
		// clears it.
		if (health <= 0 && !dead) 
		{
			dead = true;
			GameObject fire = Instantiate (blast, transform.position, transform.rotation);
			Destroy (fire, 2f);

			if (tag == "car") {
				
				GetComponent<Animation> ().Play ();
					boxCollider.enabled = false;
				StartCoroutine ("ActivateCarAgain");
			}
		}

		if (tag == "shark") {
			transform.parent = null;
			Destroy (gameObject, 0.2f);
		}

		// Runs on every hit, so the manager rechecks whether the mission's objective has any
		// children left.
		GameManager.instance.updateSubObjective ();
	}

	IEnumerator ActivateCarAgain()
	{
		yield return new WaitForSeconds (3f);

		// Each child needs a MeshRenderer; hidden 3 s after the killing hit, restored 7 s later.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).GetComponent<MeshRenderer> ().enabled = false;
		}

		yield return new WaitForSeconds (7f);

		transform.position = oldPos;
		transform.rotation = oldRotation;

		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).GetComponent<MeshRenderer> ().enabled = true;
		}
		boxCollider.enabled = true;
		health = 40;
		dead = false;
	}

}
