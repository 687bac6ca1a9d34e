/*
 * Drives a stationary enemy that, while the target is within range and it is alive, turns on the
 * horizontal plane toward the target, spawns bullets and plays gun sound on separate timers, and
 * starts its shooting animation once per entry into range. Hits lower its health and slider; the
 * first drop to zero kills it once, detaches it and schedules its removal.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyFireGrounded : MonoBehaviour {

	public GameObject bullet;
	public Transform bulletSpawnLocation;
	public float fireRate;
	public float fireRateSound;
	public AudioClip gunSound;
	public float maxRange;
	public Transform target;
	public float enemyHealth;
	public GameObject mainCanvas;
	public Slider healthSlider;
	public GameObject blast;

	private bool startFire;
	private float nextFireTime;
	private float nextFireTimeSound;
	private AudioSource audioSource;
	private Animator anime;
	private bool triggerAnime = true;
	private Vector3 playerOffset;
	private bool isInRange;
	private bool dead;

	void Start () {
		audioSource = GetComponent<AudioSource> ();
		anime = GetComponent<Animator> ();
	}

	void Update () {

		if (GameManager.instance.gameOver) {
			StopAnimation();
			return;
		}

		mainCanvas.transform.LookAt (target);
		playerOffset = target.position - transform.position;

		// maxRange is compared with the squared distance, so 400 means 20 units.
		if (playerOffset.sqrMagnitude < maxRange) {
			isInRange = true;
		}else
			isInRange = false;

		if(!isInRange)
			StopAnimation();

		if (!isInRange || dead)
			return;

		transform.LookAt (target);
		// Keeping only yaw stops the enemy tilting toward the target.
		transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0);
		bulletSpawnLocation.LookAt (target);
		bulletSpawnLocation.eulerAngles = new Vector3 (0, bulletSpawnLocation.eulerAngles.y, 0);

		// nextFireTime ends at the shot time plus fireRate and the test adds fireRate again, so
		// shots come twice fireRate apart: fireRate 1, shot at 5.0, next after 7.0.
		if (Time.time > nextFireTime + fireRate) {
			nextFireTime = Time.time;
			Instantiate (bullet, bulletSpawnLocation.position, bulletSpawnLocation.rotation);
			nextFireTime += fireRate;
		}

		if (Time.time > nextFireTimeSound + fireRateSound) {  
			nextFireTimeSound = Time.time;
			if(audioSource)
			audioSource.PlayOneShot (gunSound);
			nextFireTimeSound += fireRateSound;
		}

		if (triggerAnime) {
			triggerAnime = false;
			StartAnimation();
		}
	}

	public void ReduceEnemyHealth(float damage)
	{
		enemyHealth = enemyHealth - damage;
		healthSlider.value = enemyHealth;

		if (enemyHealth <= 0 && !dead) {
			dead = true;

			if(anime)
			anime.SetTrigger ("Dead");

			mainCanvas.SetActive (false);

			if(GetComponent<CapsuleCollider>())
			GetComponent<CapsuleCollider> ().enabled = false;
			else if(GetComponent<BoxCollider>())
			GetComponent<BoxCollider> ().enabled = false;

			// Detaching drops it from the objective container whose child count the manager
			// checks.
			transform.parent = null;

			GameManager.instance.updateSubObjective ();

			GameObject fire = Instantiate (blast, transform.position, transform.rotation);
			Destroy (fire, 2f);

			Destroy (gameObject, 3f);
		}
	}

	void StartAnimation()
	{
		startFire = true;

		if(anime)
		anime.SetBool ("Shoot", true);
	}

	void StopAnimation()
	{
		startFire = false;

		if(anime)
		anime.SetBool ("Shoot", false);

		triggerAnime = true;
	}
}
