/*
 * Robot-mode tests cover the aim-mode toggle, swipe aiming, bullet fire and particle hits, missile
 * cooldown, damage and lifetime, the stomp attack with footsteps, and the robot-to-plane
 * transform. Each test opens the GamePlay scene from the state reset by Play. It then calls the
 * robot's public methods or sets CrossPlatformInputManager input and advances time with
 * Scenes.Run. Damage is checked through the health fields of the scene's enemies, car and player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;
using Xunit;

public class RobotTests : Play
{
    /// <summary>
    /// Both accessors read Scenes on every use, so they always point at the robot of the scene
    /// currently open.
    /// </summary>
    static PlayerController Robot => Scenes.Robot;
    static Animator Animator => Robot.GetComponent<Animator>();

    [Fact]
    public void AimModeSwitchesCameraControlsAndGunAndBackAndWaitsForTransforming()
    {
        Open();
        Transform cam = Robot.mainCam;
        // The first call enters aim mode. The camera is parented to camTargetObject[1] at local
        // zero, SmoothFollow and horizontal steering turn off, and the combat buttons and gun show
        // while stomp and plane buttons hide.
        Robot.GroundShootingMode();
        Assert.Same(Robot.camTargetObject[1], cam.parent);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.False(cam.GetComponent<SmoothFollow>().enabled);
        Assert.False(Robot.GetComponent<ThirdPersonUserControl>().takeHorizontalInput);
        Assert.True(Animator.GetBool("Aim"));
        Assert.True(Robot.touchPannal.GetComponent<Image>().enabled);
        Assert.All(new[] { Robot.crossHair, Robot.fireButton, Robot.missileButton, Robot.gunMesh }, o => Assert.True(o.activeSelf));
        Assert.False(Robot.stompButton.activeSelf || Robot.planeBtn.activeSelf);
        Assert.Same(Robot.overRideSprite, Robot.fireModeBtn.GetComponent<Image>().overrideSprite);

        // Fire is held before the second call, which toggles back, so the test can check that
        // leaving aim mode also releases FireBullets.
        Scenes.FireButton.SetDownState();
        Robot.GroundShootingMode();
        Assert.Null(cam.parent);
        Assert.True(cam.GetComponent<SmoothFollow>().enabled);
        Assert.True(Robot.GetComponent<ThirdPersonUserControl>().takeHorizontalInput);
        Assert.False(Animator.GetBool("Aim"));
        Assert.False(Robot.touchPannal.GetComponent<Image>().enabled);
        Assert.All(new[] { Robot.crossHair, Robot.fireButton, Robot.missileButton, Robot.gunMesh }, o => Assert.False(o.activeSelf));
        Assert.True(Robot.stompButton.activeSelf && Robot.planeBtn.activeSelf);
        Assert.Null(Robot.fireModeBtn.GetComponent<Image>().overrideSprite);
        Assert.False(CrossPlatformInputManager.GetButton("FireBullets"));

        // Once a plane transform has started, GroundShootingMode must not enter aim mode.
        Robot.PlaneTransform();
        Robot.GroundShootingMode();
        Assert.False(Animator.GetBool("Aim"));
    }

    [Fact]
    public void InAimModeTheGunFollowsTheRaySwipesTurnAndTiltAndTheCameraEasesBack()
    {
        Open();
        Robot.GroundShootingMode();
        Scenes.Run(0.1f);
        Vector3 crossHair = Robot.crossHair.GetComponent<RectTransform>().position;
        // The test expects the cross-hair at (960, 540) and the spawn point facing world +z after
        // 0.1 s of aiming.
        Assert.Equal(960, crossHair.x, 1);
        Assert.Equal(540, crossHair.y, 1);
        Assert.Equal(1, Robot.bulletSpawnPoint.forward.z, 3);

        // The camera is pushed off its target so the test can see it ease back to local zero
        // within 1 s.
        Robot.mainCam.localPosition = new Vector3(1, 0, 0);
        CrossPlatformInputManager.SetAxis("HorizontalSwipe", 1000);
        // The huge downward swipe drives the tilt to its limit: 80 degrees, matched on the dummy's
        // x and the upper body's local z.
        CrossPlatformInputManager.SetAxis("VerticalSwipe", -100000);
        Scenes.Run(1);
        // A horizontal swipe of 1000 must turn the body between 1 and 10 degrees in one second.
        Assert.InRange(Robot.transform.eulerAngles.y, 1, 10);
        Assert.Equal(80, Robot.dumyUperRotation.eulerAngles.x, 1);
        Assert.Equal(80, Robot.playerUperBody.localEulerAngles.z, 1);
        Assert.True(Robot.mainCam.localPosition.magnitude < 0.01f);
    }

    [Fact]
    public void HoldingFireShootsAndReleaseStopsAndParticleHitsDamageEnemiesAndCars()
    {
        Open();
        Robot.GroundShootingMode();
        Scenes.FireButton.SetDownState();
        Scenes.Run(0.3f);
        Assert.True(Robot.bullets.isPlaying && Robot.muzzle.isPlaying && Animator.GetBool("Shoot"));
        Assert.True(Robot.bullets.GetComponent<AudioSource>().isPlaying);
        // While firing, the camera must shake with an amount of 0.025.
        Assert.Equal(0.025f, Robot.mainCam.GetComponent<ShakeObject>().shakeAmount);
        Scenes.FireButton.SetUpState();
        Scenes.Run(Scenes.Step);
        // Releasing fire must stop particles, muzzle flash and the Shoot flag within a single
        // step.
        Assert.False(Robot.bullets.isPlaying || Robot.muzzle.isPlaying || Animator.GetBool("Shoot"));

        BulletScript bullets = Robot.bullets.GetComponent<BulletScript>();
        EnemyFireGrounded enemy = Scenes.Enemies[0];
        // The particle hit is delivered by message, so no real particle needs to collide. Enemy
        // health must drop from 20 to 16, and the hit effect must move to the enemy and play.
        bullets.gameObject.SendMessage("OnParticleCollision", enemy.gameObject);
        Assert.Equal(16, enemy.enemyHealth);
        Assert.Equal(enemy.transform.position, bullets.hitEffect.position);
        Assert.True(bullets.hitEffect.GetComponent<ParticleSystem>().isPlaying);
        bullets.gameObject.SendMessage("OnParticleCollision", Scenes.Car.gameObject);
        // The same bullet damage applies to the car.
        Assert.Equal(16, Scenes.Car.health);
    }

    [Fact]
    public void FireMissileLaunchesFromTheSpawnPointThenWaits()
    {
        Open();
        // The test runs 2.1 s after opening before the first press.
        Scenes.Run(2.1f);
        Scenes.MissileButton.SetDownState();
        Scenes.Run(Scenes.Step);
        MissileMover missile = Assert.Single(Object.FindObjectsOfType<MissileMover>());
        Assert.Equal(Robot.bulletSpawnPoint.position, missile.transform.position);
        Assert.Equal(0.05f, Robot.mainCam.GetComponent<ShakeObject>().shakeAmount);
        Scenes.Run(Scenes.Step);
        // The missile reaches a forward speed of 80 one step after spawning.
        Assert.Equal(80, missile.GetComponent<Rigidbody>().velocity.z, 3);

        Scenes.MissileButton.SetUpState();
        // A press 2.8 s after launch adds nothing. A press about 4 s after launch fires again
        // while the first missile still exists.
        Scenes.Run(2.8f);
        Scenes.MissileButton.SetDownState();
        Scenes.Run(Scenes.Step);
        Assert.Single(Object.FindObjectsOfType<MissileMover>());
        Scenes.MissileButton.SetUpState();
        Scenes.Run(1.2f);
        Scenes.MissileButton.SetDownState();
        Scenes.Run(Scenes.Step);
        Assert.Equal(2, Object.FindObjectsOfType<MissileMover>().Length);
    }

    [Fact]
    public void MissilesDamageByTagLeaveTheirEffectAndEndOnAnyHitOrLifetime()
    {
        Open();
        // Spawns a fresh missile at the origin and sends it a collision with the given object at
        // contact point (1, 2, 3), so each hit can be checked on its own.
        GameObject Hit(GameObject target)
        {
            GameObject missile = Object.Instantiate(Robot.missile, Vector3.zero, Quaternion.identity);
            missile.SendMessage("OnCollisionEnter", new Collision(target, new Vector3(1, 2, 3)));
            return missile;
        }
        GameObject first = Hit(Scenes.Enemies[0].gameObject);
        Hit(Robot.gameObject);
        Hit(Scenes.Car.gameObject);
        Hit(Scenes.Shark.gameObject);
        Hit(Scenes.Water.gameObject);
        // Missile damage expected: the enemy drops from 20 to 10, the player to 45, the car to 10,
        // and the shark leaves its parent. The water hit damages nothing but still explodes.
        Assert.Equal(10, Scenes.Enemies[0].enemyHealth);
        Assert.Equal(45, Scenes.Game.playerHealth);
        Assert.Equal(10, Scenes.Car.health);
        Assert.Null(Scenes.Shark.transform.parent);
        Assert.Equal(5, Blasts());
        // Every blast, one per hit including the water, must appear at the contact point.
        Assert.All(Object.FindObjectsOfType<ParticleSystem>(), p => Assert.True(p.name != "Blast(Clone)" || p.transform.position.Equals(new Vector3(1, 2, 3))));
        Scenes.Run(Scenes.Step);
        Assert.True(first == null);
        // One step later every hit missile has gone.
        Assert.Empty(Object.FindObjectsOfType<MissileMover>());

        Object.Instantiate(Robot.missile, Vector3.zero, Quaternion.identity);
        // A missile that hits nothing must live between 4.9 and 5.1 s.
        Scenes.Run(4.9f);
        Assert.Single(Object.FindObjectsOfType<MissileMover>());
        Scenes.Run(0.2f);
        Assert.Empty(Object.FindObjectsOfType<MissileMover>());
    }

    [Fact]
    public void StompHitsEnemiesAndCarsNearbyThenUnlocksAndFootstepsSound()
    {
        Open();
        StartMission();
        // The robot and car are placed 1.5 apart so the car falls within the stomp's reach.
        Robot.transform.position = new Vector3(0, 0, 38.5f);
        Scenes.Car.transform.position = new Vector3(0, 0, 37);
        Robot.Stomping();
        Assert.True(Animator.GetBool("Stomp"));
        Assert.Contains("sound StompSound", Log);
        // Aim mode is refused while the stomp is running.
        Robot.GroundShootingMode();
        Assert.False(Animator.GetBool("Aim"));

        Robot.StompHit();
        Assert.True(Robot.stompObj.activeSelf && Robot.stompDustParticle.activeSelf);
        Assert.Equal(0.18f, Robot.mainCam.GetComponent<ShakeObject>().shakeAmount);
        // The stomp expects Enemies[0] at -30 and the car at -130, while Enemies[1] stays at 20,
        // out of reach.
        Assert.Equal(-30, Scenes.Enemies[0].enemyHealth);
        Assert.Equal(20, Scenes.Enemies[1].enemyHealth);
        Assert.Equal(-130, Scenes.Car.health);
        // About 0.85 s after the hit, the stomp object hides and aim mode is allowed again. The
        // dust hides within a further 1.2 s.
        Scenes.Run(0.85f);
        Assert.False(Robot.stompObj.activeSelf);
        Assert.True(Robot.stompDustParticle.activeSelf);
        Robot.GroundShootingMode();
        Assert.True(Animator.GetBool("Aim"));
        Scenes.Run(1.2f);
        Assert.False(Robot.stompDustParticle.activeSelf);

        Robot.LeftFoot();
        Robot.RightFoot();
        // Sounds are checked through the console log that Play captures.
        Assert.Contains("sound LeftStep", Log);
        Assert.Contains("sound RightStep", Log);
    }

    [Fact]
    public void PlaneTransformHidesTheRobotAndFourSecondsLaterFliesThePlane()
    {
        Open();
        Vector3 start = Robot.transform.position;
        Robot.PlaneTransform();
        // Starting the transform hides robot controls, joystick and plane button at once. The
        // transformer appears where the robot stands and plays its audio.
        Assert.False(Robot.robotControlles.activeSelf || Scenes.Game.joyStick.activeSelf || Robot.planeBtn.activeSelf);
        Assert.True(Robot.transformer.activeSelf);
        Assert.Equal(start, Robot.transformer.transform.position);
        Assert.False(Robot.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Robot.GetComponent<AudioSource>().isPlaying);
        Scenes.Run(3.9f);
        Assert.False(Scenes.Plane.enabled);

        Scenes.Run(0.2f);
        Assert.True(Scenes.Plane.enabled);
        Assert.False(Robot.enabled || Animator.enabled || Robot.GetComponent<ThirdPersonUserControl>().enabled || Robot.GetComponent<ThirdPersonCharacter>().enabled);
        Assert.True(Robot.transform.GetChild(1).gameObject.activeSelf);
        // The CapsuleCollider direction changes from the y axis (1) to the z axis (2) to suit a
        // plane lying forward, and the body rises by 0.5.
        Assert.Equal(2, Robot.GetComponent<CapsuleCollider>().direction);
        Assert.Equal(start.y + 0.5f, Robot.transform.position.y, 4);
        Assert.True(Robot.planeControlles.activeSelf && Scenes.Game.joyStick.activeSelf && Robot.crossHair.activeSelf);
        Assert.False(Robot.mainCam.GetComponent<SmoothFollow>().enabled);
        Assert.True(Robot.mainCam.GetComponent<CameraSmoothFollow>().enabled);
        Assert.False(Robot.robotBtn.activeSelf);
        Scenes.Run(2);
        // The robot button shows within 2 s of the plane taking over.
        Assert.True(Robot.robotBtn.activeSelf);
    }
}
