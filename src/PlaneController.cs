/*
 * Drives the character in plane form. OnEnable collects sibling components and sets gun damage.
 * Each physics step, FixedUpdate pins the transformer object to this transform and runs MUpdate,
 * which reads cross-platform input to fire paired missiles, yaw, pitch within limits and apply
 * thrust set through PlaneForward. RobotTransform starts a four-second switch back to robot form,
 * and ActuallTransform then restores the robot components, collider and camera and disables this
 * script; the shared transforming flag blocks flight input meanwhile.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Utility;
/// <summary>
/// Script for Plane mode - on tranform to plane
/// </summary>
public class PlaneController : MonoBehaviour
{
    public Transform planeBody;
    public GameObject planeBtn;
    public GameObject robotBtn;
    public GameObject robotControlles;
    public GameObject planeControlles;
    public GameObject crossHair;
    public Transform mainCam;
    /// <summary>
    /// Two muzzle points: each volley spawns a missile at both, and index 0 also carries the
    /// BulletScript whose damage SetFireValue sets.
    /// </summary>
    public Transform[] bullets;
    public Transform normalCam;
    public Transform planeCam;
    public GameObject missile;
    public float fireRate = 5;
    public float missileRate = 2;
    public float rotationSpeedH = 1;
    public float rotationSpeedV = 1;
    public float moveSpeed = 500;
    public float tiltBackSpeed = 5;
    public float tiltSpeedMesh = 5;
    public float tiltBackSpeedMesh = 5;
    public float missileSpeedAdjustment = 1.0f;
    public Slider planeSlider;
    public GameObject transformer;
    public GameObject[] disableControlles;
    public GameObject fireButton;
    public GameObject missileButton;

    private ThirdPersonUserControl tpu;
    private ThirdPersonCharacter tpc;
    private PlayerController playerController;
    private Animator anime;
    private Rigidbody rb;
    private CapsuleCollider capsuleCollider;
    private bool airShooting;
    private ParticleSystem.EmissionModule bulletFireRate;
    private RaycastHit hit;
    private int layerMask = 1 << 9 | 1 << 0;
    private float h;
    private float v;
    private float forwardInput;
    private GameObject spawnedMissile;
    /// <summary>
    /// Time of the last missile volley, advanced by missileRate after each shot, so the cooldown
    /// check adds missileRate to it a second time.
    /// </summary>
    private float nextFireTime;
    private bool transforming;
    private AudioSource myAudio;

    private void OnEnable()
    {
        tpu = GetComponent<ThirdPersonUserControl>();
        tpc = GetComponent<ThirdPersonCharacter>();
        playerController = GetComponent<PlayerController>();
        anime = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        myAudio = GetComponent<AudioSource>();
        crossHair.SetActive(false);
        if (bullets[0] && bullets[1])
        {
        }
        // The switch to robot form disables this script with the flag still true, so it is cleared
        // here on return.
        transforming = false;
        EnableAllControlles();
        SetFireValue();
    }

    /// <summary>
    /// Only gun levels 3, 2 and 1 change the damage; any other level keeps whatever the
    /// BulletScript already has.
    /// </summary>
    private void SetFireValue()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a player with no saved gun level gets
        // no change.
        if (PlayerPrefs.GetInt("gunLevel") == 3)
        {
            if (bullets[0])
            {
                bullets[0].GetComponent<BulletScript>().damage = 8f;
            }
        }
        else if (PlayerPrefs.GetInt("gunLevel") == 2)
        {
            if (bullets[0])
            {
                bullets[0].GetComponent<BulletScript>().damage = 6f;
            }
        }
        else if (PlayerPrefs.GetInt("gunLevel") == 1)
        {
            if (bullets[0])
            {
                bullets[0].GetComponent<BulletScript>().damage = 5f;
            }
        }
    }

    private void MUpdate()
    {
        if (transforming)
        {
            return;
        }
        if (CrossPlatformInputManager.GetButton("FireBullets"))
        {
            if (!airShooting)
            {
                airShooting = true;
            }
        }
        else
        {
            if (airShooting)
            {
                airShooting = false;
            }
        }
        // The next volley needs Time.time past the last shot plus twice missileRate: with
        // missileRate 2 and a shot at 10, nextFireTime becomes 12 and the next shot waits until
        // after 14.
        if (CrossPlatformInputManager.GetButtonDown("FireMissile") && Time.time > nextFireTime + missileRate)
        {
            nextFireTime = Time.time;
            spawnedMissile = Instantiate(missile, bullets[0].transform.position, bullets[0].transform.rotation);
            // Extra impulse scales with the plane's current speed times missileSpeedAdjustment;
            // when the plane is still this adds nothing.
            spawnedMissile.GetComponent<Rigidbody>().AddForce(spawnedMissile.transform.forward * rb.velocity.magnitude * missileSpeedAdjustment, ForceMode.Impulse);
            spawnedMissile = Instantiate(missile, bullets[1].transform.position, bullets[1].transform.rotation);
            spawnedMissile.GetComponent<Rigidbody>().AddForce(spawnedMissile.transform.forward * rb.velocity.magnitude * missileSpeedAdjustment, ForceMode.Impulse);
            nextFireTime += missileRate;
        }

        // Only deflection beyond 0.8 either way turns the plane; values between zero and 0.8
        // neither turn it nor level the mesh.
        h = CrossPlatformInputManager.GetAxis("Horizontal");
        if (h != 0)
        {
            if (h > 0.8f)
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, (transform.eulerAngles.y + rotationSpeedH), 0);
                planeBody.localEulerAngles = Vector3.zero;
            }
            else if (h < -0.8f)
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, (transform.eulerAngles.y - rotationSpeedH), 0);
                planeBody.localEulerAngles = Vector3.zero;
            }
        }
        else
        {
            // With no horizontal input only the mesh's roll eases back to zero; its x and y are
            // set to zero outright.
            planeBody.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(planeBody.localEulerAngles.z, 0, Time.deltaTime * tiltBackSpeedMesh));
        }
        v = CrossPlatformInputManager.GetAxis("Vertical");
        if (v != 0)
        {
            if (v > 0.8f)
            {
                // ClampAngle reads eulerAngles.x as a signed pitch, so increasing pitch stops at
                // 50; for example 355 reads as -5 and still allows more.
                if (ClampAngle(transform.eulerAngles.x) < 50)
                {
                    transform.eulerAngles = new Vector3((transform.eulerAngles.x + rotationSpeedV), transform.eulerAngles.y, 0);
                }

            }
            else if (v < -0.8f)
            {

                // Mirror limit: decreasing pitch stops at -50, so 300, read as -60, blocks any
                // further decrease.
                if (ClampAngle(transform.eulerAngles.x) > -50)
                {
                    transform.eulerAngles = new Vector3((transform.eulerAngles.x - rotationSpeedV), transform.eulerAngles.y, 0);
                }
            }
        }
        else
        {
            // Without vertical input, pitch and roll both ease toward zero at tiltBackSpeed while
            // yaw is kept.
            transform.localEulerAngles = new Vector3(Mathf.LerpAngle(transform.localEulerAngles.x, 0, Time.deltaTime * tiltBackSpeed), transform.localEulerAngles.y, Mathf.LerpAngle(transform.localEulerAngles.z, 0, Time.deltaTime * tiltBackSpeed));
        }
        if (forwardInput > 0)
        {
            // Inside FixedUpdate deltaTime is the fixed step, and Acceleration mode ignores mass,
            // so thrust depends only on moveSpeed and forwardInput.
            rb.AddForce(transform.forward * moveSpeed * forwardInput * Time.deltaTime, ForceMode.Acceleration);
        }
    }

    private void FixedUpdate()
    {
        // Keeps the transformer object on this transform every step so it is already in place when
        // a transformation shows it.
        transformer.transform.position = transform.position;
        transformer.transform.rotation = transform.rotation;
        MUpdate();
    }

    public void RobotTransform()
    {
        if (!transforming)
        {
            transforming = true;
            DisableAllControlles();
            fireButton.SetActive(false);
            missileButton.SetActive(false);
            fireButton.GetComponent<ButtonHandler>().SetUpState();
            missileButton.GetComponent<ButtonHandler>().SetUpState();
            // Hides child 1, which PlayerController's switch into this form turned on, and shows
            // the transformer at this transform's pose.
            transform.GetChild(1).gameObject.SetActive(false);
            transformer.SetActive(true);
            transformer.transform.position = transform.position;
            transformer.transform.rotation = transform.rotation;
            transformer.GetComponent<Animator>().SetTrigger("Rev");
            planeSlider.value = 0;
            myAudio.Play();
            Invoke("ActuallTransform", 4f);
        }
    }

    private void ActuallTransform()
    {
        transformer.SetActive(false);
        tpc.enabled = true;
        tpu.enabled = true;
        playerController.enabled = true;
        transform.GetChild(0).gameObject.SetActive(true);
        GameManager.instance.joyStick.SetActive(true);
        anime.enabled = true;
        robotBtn.SetActive(false);
        playerController.EnablePlaneButton();
        planeControlles.SetActive(false);
        rb.useGravity = true;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        // Stands the capsule upright along Y (direction 1) with robot dimensions;
        // PlayerController's switch lays it along Z.
        capsuleCollider.direction = 1;
        capsuleCollider.radius = 0.3f;
        capsuleCollider.height = 1.6f;
        capsuleCollider.center = new Vector3(0, 0.8f, 0);
        robotControlles.SetActive(true);
        playerController.crossHair.SetActive(false);
        mainCam.GetComponent<CameraSmoothFollow>().enabled = false;
        mainCam.GetComponent<SmoothFollow>().enabled = true;
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        // Disabling this script last stops flight input; PlayerController, enabled above, resets
        // its own flag and controls in its OnEnable.
        enabled = false;

    }

    /// <summary>
    /// Public entry for thrust; MUpdate applies the stored value only when it is positive.
    /// </summary>
    public void PlaneForward(float inputValue)
    {
        forwardInput = inputValue;
    }

    public void EnableRobotButton()
    {
        // Called by PlayerController when it switches into this form; the robot button reappears
        // two seconds later.
        Invoke("Enable", 2);
    }

    void Enable()
    {
        robotBtn.SetActive(true);
    }

    void DisableAllControlles()
    {
        foreach (GameObject item in disableControlles)
        {
            item.SetActive(false);
        }
        if (GameManager.instance.joyStick || GameManager.instance.robotMode)
        {
            GameManager.instance.joyStick.SetActive(false);
            GameManager.instance.robotMode.SetActive(false);
        }
    }

    void EnableAllControlles()
    {
        // Re-shows only the listed objects, not GameManager's joystick or robotMode.
        foreach (GameObject item in disableControlles)
        {
            item.SetActive(true);
        }
    }

    /// <summary>
    /// Returns angles above 270 as negatives: 300 becomes -60 and 20 stays 20; Abs leaves the usual
    /// 0 to 360 Euler values unchanged.
    /// </summary>
    float ClampAngle(float angle)
    {
        angle = Mathf.Abs(angle);
        if (angle > 270)
        {
            angle -= 360;
            return angle;
        }
        return angle;
    }
}
