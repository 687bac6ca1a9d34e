/*
 * Any physics contact by a Player-tagged object deals 1000 damage to the player through the game
 * manager.
 */
using UnityEngine;

public class DestroyPlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnCollisionEnter(Collision other)
	{
		if (other.transform.CompareTag ("Player")) {
			GameManager.instance.ReducePlayerHealth (1000f);
		}
	}

}
