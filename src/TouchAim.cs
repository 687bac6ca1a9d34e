/*
 * Turns pointer drags into an orbit-style aim. Horizontal drag yaws one transform about the
 * vertical axis, and vertical drag pitches another within a clamped range. Start seeds both angles
 * from the current rotations, so the first drag continues from the existing pose.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TouchAim : MonoBehaviour
{

    public Transform objectToRotateH;
    public Transform objectToRotateV;
    private float orbitX, orbitY;
    private Vector3 orbitPosition;
    public float minOrbitY = -20f, maxOrbitY = 80f;
    public float orbitXSpeed = 10f, orbitYSpeed = 10f;
    public float smoothing = 0.02f;

    void Start()
    {
        Application.targetFrameRate = 60;

        orbitX = objectToRotateH.localEulerAngles.y;
        // Read as -180..180, so a pitch of 355 starts at -5.
        orbitY = Mathf.Repeat(objectToRotateV.localEulerAngles.x + 180, 360) - 180;
    }

    public void OnDrag(BaseEventData data)
    {

        // Only pointer events carry the drag delta read below.
        PointerEventData pointerData = data as PointerEventData;

        orbitX += pointerData.delta.x * smoothing;

        // The sign is flipped, so dragging upward lowers the pitch angle. A delta.y of 50 with
        // smoothing 0.02 moves it by -1 degree.
        orbitY += pointerData.delta.y * -1f * smoothing;

        orbitY = Mathf.Clamp(orbitY, minOrbitY, maxOrbitY);

        objectToRotateH.rotation = Quaternion.Euler(0, orbitX, 0);

        // Only the world x angle is replaced, and the y and z angles are kept.
        objectToRotateV.eulerAngles = new Vector3(orbitY, objectToRotateV.eulerAngles.y,
        objectToRotateV.eulerAngles.z);

    }

}
