/*
 * Deals damage when this object's particles collide, choosing the enemy or car health method by
 * tag, then replays a shared hit effect at the contact.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletScript : MonoBehaviour {

	public float damage;
	public Transform hitEffect;

	private ParticleSystem part;
	private List<ParticleCollisionEvent> collisionEvents;

	void Start()
	{
		part = GetComponent<ParticleSystem> ();
		collisionEvents = new List<ParticleCollisionEvent>();
	}

	void OnParticleCollision(GameObject other)
	{
		// Refills the reused list with contacts against other; entry 0 positions the effect below.
		ParticlePhysicsExtensions.GetCollisionEvents(part, other, collisionEvents);

		if (other.CompareTag ("Enemy")) {
			other.GetComponent<EnemyFireGrounded> ().ReduceEnemyHealth (damage);
		} else if (other.CompareTag ("car")) {
			other.GetComponent<CarDamage> ().ReduceCarHealth (damage);
		}

		if (hitEffect) {
			hitEffect.position = collisionEvents [0].intersection;
			hitEffect.GetComponent<ParticleSystem> ().Play ();
		}
	}

}
