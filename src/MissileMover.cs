using UnityEngine;
/// <summary>
/// Script for spawned missile - missile spawned from player - missile spawned from enemies
/// </summary>
public class MissileMover : MonoBehaviour
{
    public int Lifetime;
    public GameObject collisionEffect;
    public float Speed = 80;

    public float damage = 10f;
    public float playerDamage = 5f;

    void Start()
    {
        // Lifetime is whole seconds; the object is removed after that time even if it never hits
        // anything.
        Destroy(gameObject, Lifetime);
        // Impulse is applied once at spawn, so Speed is the whole launch kick and the Rigidbody
        // keeps moving on its own.
        GetComponent<Rigidbody>().AddForce(gameObject.transform.forward * Speed, ForceMode.Impulse);
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Enemy"))
        {
            // Enemy-tagged objects must carry EnemyFireGrounded, or this lookup returns null and
            // the call throws.
            other.gameObject.GetComponent<EnemyFireGrounded>().ReduceEnemyHealth(damage);
        }
        else if (other.transform.CompareTag("Player"))
        {
            GameManager.instance.ReducePlayerHealth(playerDamage);
        }
        else if (other.transform.CompareTag("car"))
        {
            other.gameObject.GetComponent<CarDamage>().ReduceCarHealth(damage);
        }
        else if (other.transform.CompareTag("shark"))
        {
            // Sharks are damaged through CarDamage too, so a shark-tagged object needs that
            // component.
            other.gameObject.GetComponent<CarDamage>().ReduceCarHealth(damage);
        }

        if (collisionEffect) //If there is a collision effect, instantiate it
        {
            // The effect appears at the first contact point, taken from the collision itself.
            var inst = Instantiate(collisionEffect, other.contacts[0].point, transform.rotation);
            Destroy(inst, 2f);  //after 2 seconds, destroy the explosion effect
        }
        // The missile is destroyed on any hit, tagged or not.
        Destroy(gameObject);
    }
}
