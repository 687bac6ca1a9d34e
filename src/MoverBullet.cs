/*
 * Pushes a projectile forward with one impulse of Speed, removes it after Lifetime seconds, and on
 * entering any trigger hurts a Player-tagged collider by playerDamage, then destroys itself.
 */
using UnityEngine;
public class MoverBullet : MonoBehaviour
{

    public int Lifetime;
    public GameObject collisionEffect;
    public float Speed = 80;

    public float damage = 10f;
    public float playerDamage = 0.2f;

    void Start()
    {
        Destroy(gameObject, Lifetime);
        GetComponent<Rigidbody>().AddForce(gameObject.transform.forward * Speed, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("Player"))
        {
            GameManager.instance.ReducePlayerHealth(playerDamage);
        }
        Destroy(gameObject);
    }
}
