/*
 * Shakes this object each frame by a random x and y offset of up to shakeAmount while shakeTimer
 * is not negative; ShakeCamera sets both values to start a new shake.
 */
using UnityEngine;

/// <summary>
/// Simple scrip for camera shake
/// </summary>
public class ShakeObject : MonoBehaviour
{
    [HideInInspector]
    public float shakeTimer;
    [HideInInspector]
    public float shakeAmount;

    void Start()
    {

    }

    void Update()
    {
        // Shake (camera shake SFX)
        if (shakeTimer >= 0)
        {
            Vector2 shakePos = Random.insideUnitCircle * shakeAmount;
            // Offsets add up and are not undone here.
            transform.position = new Vector3(transform.position.x + shakePos.x, transform.position.y + shakePos.y, transform.position.z);
            shakeTimer -= Time.deltaTime;
        }

    }

    public void ShakeCamera(float shakePower, float shakeDuration)
    {
        shakeAmount = shakePower;
        shakeTimer = shakeDuration;
    }
}
