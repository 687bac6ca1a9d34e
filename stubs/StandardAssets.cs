// Stand-in for Unity Standard Assets (UnityStandardAssets.*): virtual input, its on-screen buttons,
// the follow camera and the third-person walker. Small working replacements written from what the
// game's scripts call; not the asset package.
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Virtual buttons and axes by name, set by the on-screen controls.</summary>
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, int> pressedFor = new Dictionary<string, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetButton(string name) => pressedFor.ContainsKey(name);
        /// <summary>True in the first frame after the press only.</summary>
        public static bool GetButtonDown(string name) => pressedFor.TryGetValue(name, out int frame) && frame == Time.frameCount;
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);

        public static void SetButtonDown(string name)
        {
            if (!pressedFor.ContainsKey(name)) pressedFor[name] = Time.frameCount + 1;
        }

        public static void SetButtonUp(string name) => pressedFor.Remove(name);
        public static void SetAxis(string name, float value) => axes[name] = value;
    }

    public class ButtonHandler : MonoBehaviour
    {
        public string Name;
        public void SetDownState() => CrossPlatformInputManager.SetButtonDown(Name);
        public void SetUpState() => CrossPlatformInputManager.SetButtonUp(Name);
    }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>Each LateUpdate eases the camera behind and above its target and looks at it.</summary>
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 10;
        public float height = 5;
        public float rotationDamping;
        public float heightDamping;

        void LateUpdate()
        {
            if (!target) return;
            float yaw = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * Time.deltaTime);
            float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
            Vector3 behind = target.position - Quaternion.Euler(0, yaw, 0) * Vector3.forward * distance;
            transform.position = new Vector3(behind.x, y, behind.z);
            transform.LookAt(target);
        }
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>Walks the robot from the Horizontal and Vertical axes.</summary>
    public class ThirdPersonUserControl : MonoBehaviour
    {
        public bool takeHorizontalInput = true;

        void FixedUpdate()
        {
            float h = takeHorizontalInput ? CrossPlatformInputManager.GetAxis("Horizontal") : 0;
            GetComponent<ThirdPersonCharacter>().Move(new Vector3(h, 0, CrossPlatformInputManager.GetAxis("Vertical")));
        }
    }

    /// <summary>Turns toward the move and walks at its speed while enabled.</summary>
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public float speed = 3;

        public void Move(Vector3 move)
        {
            if (!enabled || move.sqrMagnitude == 0) return;
            transform.rotation = Quaternion.LookRotation(move, Vector3.up);
            transform.position += move * (speed * Time.deltaTime);
        }
    }
}
