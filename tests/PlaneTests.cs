/*
 * Plane-mode tests: each test opens the GamePlay scene and turns the robot into the plane through
 * ToPlane, which waits 4.1 s. It then sets input through CrossPlatformInputManager and advances
 * simulated time with Scenes.Run, checking velocity, rotation, missiles, the switch back to robot
 * and the chase camera. All tests share the scene reached through the static Scenes accessors. The
 * Play base constructor clears preferences, buttons and axes before each test, so no state carries
 * over.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;
using Xunit;

public class PlaneTests : Play
{
    static PlaneController Plane => Scenes.Plane;
    /// <summary>
    /// Maps the 0..360 Euler x angle into -180..180 so a nose-down attitude reads as negative; for
    /// example 350 gives Repeat(530, 360) = 170, minus 180 = -10.
    /// </summary>
    static float Pitch => Mathf.Repeat(Plane.transform.eulerAngles.x + 180, 360) - 180;

    [Fact]
    public void ThrottlePushesForwardTheStickTurnsAndPitchesAndNoInputLevelsOff()
    {
        Open();
        ToPlane();
        Plane.PlaneForward(1);
        Scenes.Run(0.5f);
        // The velocity is projected onto the plane's own forward axis, so this checks forward
        // motion rather than speed in any direction.
        Assert.True(Vector3.Dot(Plane.GetComponent<Rigidbody>().velocity, Plane.transform.forward) > 1);

        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        // Yaw starts at 0, so ten steps of full right stick must add exactly rotationSpeedH per
        // step, to two decimals.
        Scenes.Run(10 * Scenes.Step);
        Assert.Equal(10 * Plane.rotationSpeedH, Plane.transform.eulerAngles.y, 2);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Scenes.Run(0.2f);
        Assert.Equal(10 * Plane.rotationSpeedV, Pitch, 2);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        // With the stick released for 3 s the nose must return to level, to one decimal.
        Scenes.Run(3);
        Assert.Equal(0, Pitch, 1);
    }

    [Fact]
    public void StickAtPointEightDoesNotTurnAndPitchIsHeldWithinFifty()
    {
        Open();
        ToPlane();
        CrossPlatformInputManager.SetAxis("Horizontal", 0.8f);
        CrossPlatformInputManager.SetAxis("Vertical", -0.8f);
        Scenes.Run(0.5f);
        // A stick value of 0.8 on either axis must leave yaw and pitch at exactly 0, the no-turn
        // band the test name refers to.
        Assert.Equal(0, Plane.transform.eulerAngles.y, 3);
        Assert.Equal(0, Pitch, 3);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Scenes.Run(2);
        // Holding full up for 2 s must stop the pitch between 50 and 51 degrees, and holding full
        // down below must stop it between -51 and -50.
        Assert.InRange(Pitch, 50, 51);
        CrossPlatformInputManager.SetAxis("Vertical", -1);
        Scenes.Run(3);
        Assert.InRange(Pitch, -51, -50);
    }

    [Fact]
    public void FireMissileLaunchesTwoFromTheGunsPushedByThePlanesSpeedThenWaits()
    {
        Open();
        ToPlane();
        Plane.PlaneForward(1);
        Scenes.Run(1);
        Plane.PlaneForward(0);
        Scenes.MissileButton.SetDownState();
        Scenes.Run(Scenes.Step);
        MissileMover[] missiles = Object.FindObjectsOfType<MissileMover>();
        Assert.Equal(2, missiles.Length);
        Vector3 planeVelocity = Plane.GetComponent<Rigidbody>().velocity;
        for (int i = 0; i < 2; i++)
        {
            // Each missile must sit where its gun was one step earlier, that is, at the gun
            // position minus one step of the plane's motion, within 0.01.
            Assert.True(Vector3.Distance(Plane.bullets[i].position - planeVelocity * Time.deltaTime, missiles[i].transform.position) < 0.01f);
            // The missile's starting speed must equal the plane's speed.
            Assert.Equal(planeVelocity.magnitude, missiles[i].GetComponent<Rigidbody>().velocity.magnitude, 3);
        }

        Scenes.MissileButton.SetUpState();
        Scenes.Run(2.8f);
        Scenes.MissileButton.SetDownState();
        Scenes.Run(Scenes.Step);
        // A second press 2.8 s later must add nothing, because the count stays at the two missiles
        // from the first press.
        Assert.Equal(2, Object.FindObjectsOfType<MissileMover>().Length);
    }

    [Fact]
    public void RobotTransformHidesThePlaneAndFourSecondsLaterTheRobotWalks()
    {
        Open();
        ToPlane();
        Scenes.Run(2);
        // A tilted attitude, a full slider and a held fire button are set up so the transform's
        // resets can be seen.
        Plane.transform.eulerAngles = new Vector3(20, 30, 10);
        Plane.planeSlider.value = 1;
        Scenes.FireButton.SetDownState();
        Plane.RobotTransform();
        Assert.False(Plane.fireButton.activeSelf || Plane.missileButton.activeSelf);
        Assert.False(CrossPlatformInputManager.GetButton("FireBullets"));
        Assert.False(Plane.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(Plane.transformer.GetComponent<Animator>().GetBool("Rev"));
        Assert.Equal(0, Plane.planeSlider.value);
        // The hand-over takes between 3.9 and 4.1 s, so the plane is still enabled here.
        Scenes.Run(3.9f);
        Assert.True(Plane.enabled);

        Scenes.Run(0.2f);
        PlayerController robot = Scenes.Robot;
        Assert.False(Plane.enabled);
        Assert.True(robot.enabled && robot.GetComponent<Animator>().enabled);
        Assert.True(robot.GetComponent<ThirdPersonUserControl>().enabled && robot.GetComponent<ThirdPersonCharacter>().enabled);
        Assert.True(robot.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, robot.GetComponent<CapsuleCollider>().direction);
        Assert.True(robot.GetComponent<Rigidbody>().useGravity);
        Assert.True(robot.robotControlles.activeSelf);
        Assert.False(robot.planeControlles.activeSelf);
        Assert.True(robot.mainCam.GetComponent<SmoothFollow>().enabled);
        Assert.False(robot.mainCam.GetComponent<CameraSmoothFollow>().enabled);
        // Only the 30-degree yaw survives the switch to robot; pitch and roll become 0. The
        // comparison uses ToString, which rounds away tiny float differences.
        Assert.Equal(new Vector3(0, 30, 0).ToString(), robot.transform.eulerAngles.ToString());
        Assert.False(robot.planeBtn.activeSelf);
        // The plane button stays hidden for a while after the robot takes over and shows within 2
        // s.
        Scenes.Run(2);
        Assert.True(robot.planeBtn.activeSelf);
    }

    [Fact]
    public void PlaneCameraFollowsBehindWithItsTargetStatsAndStopsAtAnObstacle()
    {
        Open();
        ToPlane();
        Transform cam = Plane.mainCam;
        CameraSmoothFollow follow = cam.GetComponent<CameraSmoothFollow>();
        CamStats stats = follow.target.GetComponent<CamStats>();
        // The follow settings must be copied from the target's CamStats; heightDamping maps to
        // damping.
        Assert.Equal(new[] { stats.distance, stats.height, stats.heightDamping }, new[] { follow.distance, follow.height, follow.damping });
        Scenes.Run(3);
        // This is the resting point: follow.height above and follow.distance behind the target, in
        // the target's local space.
        Vector3 behind = follow.target.TransformPoint(0, follow.height, -follow.distance);
        Assert.True(Vector3.Distance(behind, cam.position) < 0.05f);
        Assert.True(Vector3.Dot(cam.forward, (follow.target.position - cam.position).normalized) > 0.999f);

        // The obstacle is placed halfway to the resting point. After one step the camera must stop
        // 0.5 short of it. For example, a resting point 10 away leaves the camera 4.5 from the
        // target.
        Scenes.Hazard.transform.position = Vector3.Lerp(follow.target.position, behind, 0.5f);
        Scenes.Run(Scenes.Step);
        Assert.Equal(Vector3.Distance(follow.target.position, behind) / 2 - 0.5f, Vector3.Distance(follow.target.position, cam.position), 2);
    }
}
