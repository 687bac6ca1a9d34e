/*
 * Drives the character in robot form. Update handles held fire (bullet particles, muzzle flash,
 * throttled shot sound and camera shake) and timed missile launches. The aiming mode entered
 * through GroundShootingMode re-parents the camera, lets TouchSwipes steer heading and upper-body
 * pitch, and uses a FixedUpdate raycast to place the crosshair and aim the gun; LateUpdate then
 * writes the aimed pose over the animated upper body. PlaneTransform begins a four-second switch
 * to plane form, after which ActuallTransform hands control to PlaneController and disables this
 * script. One transforming flag guards both the switch and the stomp attack, whose hit is resolved
 * by StompHit.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// Script for Player mode
/// </summary>
public class PlayerController : MonoBehaviour
{
    public GameObject stompDustParticle;
    public Transform mainCam;
    public GameObject touchPannal;
    public GameObject crossHair;
    public GameObject gunMesh;
    public ParticleSystem muzzle;
    public Transform bulletSpawnPoint;
    public GameObject fireButton;
    public GameObject stompButton;
    public Button fireModeBtn;
    public GameObject missileButton;
    public Transform playerUperBody;
    public Transform playerUperArm;
    public Transform dumyUperRotation;
    /// <summary>
    /// Index 1 is the parent the camera snaps to in aiming mode.
    /// </summary>
    public Transform[] camTargetObject;
    public Vector3 uperBodyRotation;
    public Vector3 uperArmRotation;
    public float touchSmoothing = 0.02f;
    public float lerpSmoothing = 0.2f;
    public float minOrbitY = -20f;
    public float maxOrbitY = 80f;
    public ParticleSystem bullets;
    public float fireRate = 5;
    public float fireRateSound = 0.2f;
    public GameObject planeBtn;
    public GameObject robotBtn;
    public GameObject robotControlles;
    public GameObject planeControlles;
    public Transform normalCam;
    public Transform planeCam;
    public GameObject missile;
    public float missileRate = 2;
    public float camShakeBackSpeed;

    public GameObject transformer;
    public GameObject[] disableControlles;
    /// <summary>
    /// True while aiming; gates camera recentring, swipes, the crosshair raycast and the upper-body
    /// override.
    /// </summary>
    bool shootingMode;
    bool groundShooting;
    public Sprite overRideSprite;
    public AudioClip stompSound;
    public GameObject stompObj;
    public AudioClip leftFootStep;
    public AudioClip rightFootStep;
    ThirdPersonUserControl tpu;
    ThirdPersonCharacter tpc;
    PlaneController planeController;
    Rigidbody rb;
    CapsuleCollider capsuleCollider;
    Animator anime;
    RaycastHit hit;
    /// <summary>
    /// The aiming raycast hits only layers 0 and 9.
    /// </summary>
    int layerMask = 1 << 9 | 1 << 0;
    float orbitX;
    float orbitY;
    float nextFireTime;
    /// <summary>
    /// Both timers move forward by their interval after each use, so the real gap is about twice
    /// the interval; see the checks in Update.
    /// </summary>
    float nextFireTimeSound;
    ParticleSystem.EmissionModule bulletFireRate;
    /// <summary>
    /// Set by PlaneTransform and Stomping and cleared by OnEnable and UnStomp; while set it blocks
    /// PlaneTransform, GroundShootingMode and another stomp.
    /// </summary>
    bool transforming;
    private AudioSource myAudio;
    private bool useSmoothFollow = true;

    private void OnEnable()
    {
        // The switch to plane form disables this script with the flag still set, so it is cleared
        // on return.
        transforming = false;
        EnableAllControlles();
    }

    private void OnDisable()
    {
        if (crossHair)
        {
            crossHair.SetActive(false);
        }
        if (GameManager.instance.fireBullet)
        {
            GameManager.instance.fireBullet.SetActive(false);
        }
    }

    void Start()
    {
        tpu = GetComponent<ThirdPersonUserControl>();
        tpc = GetComponent<ThirdPersonCharacter>();
        planeController = GetComponent<PlaneController>();
        rb = GetComponent<Rigidbody>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        anime = GetComponent<Animator>();
        myAudio = GetComponent<AudioSource>();
        bulletFireRate = bullets.emission;
        bulletFireRate.rate = fireRate;
        SetFireValue();
    }

    private void SetFireValue()
    {
        // A missing gunLevel reads as 0 and leaves the damage as it is.
        if (PlayerPrefs.GetInt("gunLevel") == 3)
        {
            bullets.GetComponent<BulletScript>().damage = 8f;
        }
        else if (PlayerPrefs.GetInt("gunLevel") == 2)
        {
            bullets.GetComponent<BulletScript>().damage = 6f;
        }
        else if (PlayerPrefs.GetInt("gunLevel") == 1)
        {
            bullets.GetComponent<BulletScript>().damage = 5f;
        }
    }

    void Update()
    {
        transformer.transform.position = transform.position;
        transformer.transform.rotation = transform.rotation;
        if (CrossPlatformInputManager.GetButton("FireBullets"))
        {
            // Particles and the Shoot animation start only on the first frame the button is held,
            // not every frame.
            if (!groundShooting)
            {
                groundShooting = true;
                anime.SetBool("Shoot", true);
                bullets.Play();
                muzzle.Play();
            }
        }
        else
        {
            if (groundShooting)
            {
                groundShooting = false;
                anime.SetBool("Shoot", false);
                bullets.Stop();
                muzzle.Stop();
                // Moves the spawn point's first child back to its local origin when firing stops.
                bulletSpawnPoint.GetChild(0).localPosition = Vector3.zero;
            }
        }
        // With fireRateSound 0.2 and a shot at 5.0, nextFireTimeSound becomes 5.2, so the next
        // sound and shake wait until after 5.4.
        if (CrossPlatformInputManager.GetButton("FireBullets") && Time.time > nextFireTimeSound + fireRateSound)
        {
            nextFireTimeSound = Time.time;
            mainCam.GetComponent<ShakeObject>().ShakeCamera(0.025f, 0.1f);
            bullets.GetComponent<AudioSource>().Play();
            nextFireTimeSound += fireRateSound;
        }
        if (CrossPlatformInputManager.GetButtonDown("FireMissile") && Time.time > nextFireTime + missileRate)
        {
            nextFireTime = Time.time;
            mainCam.GetComponent<ShakeObject>().ShakeCamera(0.05f, 0.2f);
            // Only one missile, from the bullet spawn point, which the aiming raycast turns toward
            // its hit point.
            Instantiate(missile, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
            nextFireTime += missileRate;
        }
        if (shootingMode)
        {
            // The camera is parented while aiming, so easing its local position to zero pulls it
            // back after ShakeObject's offsets.
            mainCam.localPosition = new Vector3(Mathf.Lerp(mainCam.localPosition.x, 0, Time.deltaTime * camShakeBackSpeed), Mathf.Lerp(mainCam.localPosition.y, 0, Time.deltaTime * camShakeBackSpeed), Mathf.Lerp(mainCam.localPosition.z, 0, Time.deltaTime * camShakeBackSpeed));
        }
        if (shootingMode)
        {
            TouchSwipes();
        }
    }

    void FixedUpdate()
    {
        if (shootingMode)
        {
            // Casts up to 1000 units from the camera; on a miss the crosshair and gun keep their
            // last aim.
            if (Physics.Raycast(mainCam.transform.position, mainCam.forward, out hit, 1000, layerMask))
            {
                crossHair.GetComponent<RectTransform>().position = mainCam.GetComponent<Camera>().WorldToScreenPoint(hit.point);
                bulletSpawnPoint.transform.LookAt(hit.point);
                gunMesh.transform.LookAt(hit.point);
            }
        }
    }

    private void LateUpdate()
    {
        if (shootingMode)
        {
            // The mapping reduces to z = x: with a dummy pitch of 30, -10 + (30 + 10) * 40 / 40
            // gives 30, so the body leans by the swipe pitch.
            uperBodyRotation = new Vector3(uperBodyRotation.x, uperBodyRotation.y, -10 + (dumyUperRotation.eulerAngles.x - (-10)) * (40 - 0) / (40 - 0));
            // Runs in LateUpdate so these angles replace the Animator's pose for this frame.
            playerUperBody.localEulerAngles = uperBodyRotation;
            playerUperArm.localEulerAngles = uperArmRotation;
        }
    }

    private void TouchSwipes()
    {
        float swipeX = CrossPlatformInputManager.GetAxisRaw("HorizontalSwipe");
        float swipeY = CrossPlatformInputManager.GetAxis("VerticalSwipe");

        // Lerping toward a target offset from the current value just adds swipe * touchSmoothing *
        // lerpSmoothing * deltaTime: swipe 100 with 0.02, 0.2 and a 0.02 s frame adds 0.008
        // degrees.
        orbitX = Mathf.Lerp(orbitX, orbitX + swipeX * touchSmoothing, lerpSmoothing * Time.deltaTime);

        // Vertical swipes are inverted, then pitch is clamped between minOrbitY and maxOrbitY.
        orbitY = Mathf.Lerp(orbitY, orbitY + swipeY * -1 * touchSmoothing, lerpSmoothing * Time.deltaTime);
        orbitY = Mathf.Clamp(orbitY, minOrbitY, maxOrbitY);
        // Heading comes from orbitX alone, discarding any pitch or roll on the body.
        transform.rotation = Quaternion.Euler(0, orbitX, 0);
        dumyUperRotation.eulerAngles = new Vector3(orbitY, dumyUperRotation.eulerAngles.y, dumyUperRotation.eulerAngles.z);
    }

    public void PlaneTransform()
    {
        if (!transforming)
        {
            transforming = true;
            DisableAllControlles();
            transformer.SetActive(true);
            transformer.transform.position = transform.position;
            transformer.transform.rotation = transform.rotation;
            // Hides child 0; the return to robot form shows it again.
            transform.GetChild(0).gameObject.SetActive(false);

            myAudio.Play();
            Invoke("ActuallTransform", 4f);
        }
    }

    private void ActuallTransform()
    {
        transformer.SetActive(false);
        tpc.enabled = false;
        tpu.enabled = false;
        anime.enabled = false;
        // Enabling PlaneController runs its OnEnable, which re-shows its listed controls and sets
        // its gun damage.
        planeController.enabled = true;
        transform.GetChild(1).gameObject.SetActive(true);
        planeBtn.SetActive(false);
        GameManager.instance.joyStick.SetActive(true);
        planeController.EnableRobotButton();
        robotControlles.SetActive(false);
        rb.useGravity = false;
        rb.interpolation = RigidbodyInterpolation.None;
        // Lays the capsule along Z (direction 2) with plane dimensions, and the body is lifted 0.5
        // units below.
        capsuleCollider.direction = 2;
        capsuleCollider.height = 2.95f;
        capsuleCollider.radius = 0.61f;
        capsuleCollider.center = new Vector3(0, 0.11f, -0.44f);
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
        planeControlles.SetActive(true);
        mainCam.GetComponent<SmoothFollow>().enabled = false;
        mainCam.GetComponent<CameraSmoothFollow>().enabled = true;
        enabled = false;
        // Shown after enabled = false, whose OnDisable hides the crosshair.
        crossHair.SetActive(true);

    }

    public void EnablePlaneButton()
    {
        // Called by PlaneController on return to robot form; the plane button reappears two
        // seconds later unless GroundShootingMode cancels it first.
        Invoke("Enable", 2);
    }

    void Enable()
    {
        planeBtn.SetActive(true);
    }

    void DisableAllControlles()
    {
        foreach (GameObject item in disableControlles)
        {
            item.SetActive(false);
        }
        if (GameManager.instance.joyStick || GameManager.instance.planeMode)
        {
            GameManager.instance.joyStick.SetActive(false);
            GameManager.instance.planeMode.SetActive(false);
        }
    }

    void EnableAllControlles()
    {
        foreach (GameObject item in disableControlles)
        {
            item.SetActive(true);
        }
    }

    public void GroundShootingMode()
    {
        if (!transforming)
        {
            if (!shootingMode)
            {
                shootingMode = true;
                // Starts the swipe orbit from the current heading and a level pitch so entering
                // aim does not jump.
                orbitX = transform.eulerAngles.y;
                orbitY = 0;
                // Cancels a pending plane-button reveal so it cannot appear while aiming.
                CancelInvoke("Enable");
                tpu.takeHorizontalInput = false;
                mainCam.GetComponent<SmoothFollow>().enabled = false;
                // SmoothFollow is turned off first so it stops moving the camera, which is then
                // parented to the aim target and zeroed there.
                mainCam.parent = camTargetObject[1];
                mainCam.localPosition = Vector3.zero;
                mainCam.localRotation = Quaternion.identity;
                anime.SetBool("Aim", true);
                touchPannal.GetComponent<Image>().enabled = true;
                crossHair.SetActive(true);
                planeBtn.SetActive(false);
                fireButton.SetActive(true);
                stompButton.SetActive(false);
                fireModeBtn.GetComponent<Image>().overrideSprite = overRideSprite;
                missileButton.SetActive(true);
                gunMesh.SetActive(true);
            }
            else
            {
                shootingMode = false;
                tpu.takeHorizontalInput = true;
                // Unparented before SmoothFollow resumes following.
                mainCam.parent = null;
                mainCam.GetComponent<SmoothFollow>().enabled = true;
                anime.SetBool("Aim", false);
                touchPannal.GetComponent<Image>().enabled = false;
                crossHair.SetActive(false);
                fireButton.SetActive(false);
                stompButton.SetActive(true);
                fireModeBtn.GetComponent<Image>().overrideSprite = null;
                missileButton.SetActive(false);
                gunMesh.SetActive(false);
                planeBtn.SetActive(true);
                fireButton.GetComponent<ButtonHandler>().SetUpState();
                missileButton.GetComponent<ButtonHandler>().SetUpState();
                // Recentres the crosshair and clears the dummy and bullet rotations that aiming
                // changed.
                crossHair.GetComponent<RectTransform>().localPosition = Vector2.zero;
                dumyUperRotation.transform.localEulerAngles = Vector3.zero;
                bullets.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    public void Stomping()
    {
        if (!transforming)
        {
            transforming = true;
            anime.SetTrigger("Stomp");
            myAudio.PlayOneShot(stompSound);
        }
    }

    public void StompHit()
    {
        stompObj.SetActive(true);
        stompDustParticle.SetActive(true);
        // The stomp object hides after 0.8 s, which also ends the busy state; dust hides after 2
        // s.
        Invoke("UnStomp", 0.8f);
        Invoke("Dust", 2f);
        mainCam.GetComponent<ShakeObject>().ShakeCamera(0.18f, 0.35f);
        Vector3 explosionPos = transform.position;
        // Everything within 2.5 units is checked: Enemy-tagged colliders take 50, car-tagged ones
        // 150, and others are ignored.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, 2.5f);
        foreach (Collider hit in colliders)
        {
            if (hit.CompareTag("Enemy"))
            {
                hit.gameObject.GetComponent<EnemyFireGrounded>().ReduceEnemyHealth(50f);
            }
            else if (hit.transform.CompareTag("car"))
            {
                hit.gameObject.GetComponent<CarDamage>().ReduceCarHealth(150f);
            }
        }
    }

    public void LeftFoot()
    {
        myAudio.PlayOneShot(leftFootStep);
    }

    public void RightFoot()
    {
        myAudio.PlayOneShot(rightFootStep);
    }

    private void UnStomp()
    {
        transforming = false;
        stompObj.SetActive(false);
    }

    void Dust()
    {
        stompDustParticle.SetActive(false);
    }
}
