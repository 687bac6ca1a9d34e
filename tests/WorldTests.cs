/*
 * World tests check the objects the player meets: ground enemies that aim, fire and die, enemy
 * bullets, the car that explodes and respawns, the shark mission, car engine sound, underwater
 * effects, camera shake and touch aiming. Each test opens the GamePlay scene and often starts a
 * mission first. It then moves the player, applies damage or sends Unity messages directly, and
 * advances time with Scenes.Run to see timed effects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WorldTests : Play
{
    [Fact]
    public void GroundEnemyTurnsAndFiresWithinSquaredRangeAndStopsOutOfRangeOrAfterGameOver()
    {
        Open();
        StartMission();
        EnemyFireGrounded enemy = Scenes.Enemies[0];
        Transform player = Scenes.Game.player;
        // With the player 26 units along z, the enemy must turn to a yaw of 180, point its canvas
        // at the player, and fire twice within 2.5 s, logging two gun sounds.
        player.position = new Vector3(0, 0, 26);
        Scenes.Run(2.5f);
        Assert.Equal(new Vector3(0, 180, 0).ToString(), enemy.transform.eulerAngles.ToString());
        Assert.True(Vector3.Dot(enemy.mainCanvas.transform.forward, (player.position - enemy.mainCanvas.transform.position).normalized) > 0.999f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Shoot"));
        Assert.Equal(2, Object.FindObjectsOfType<MoverBullet>().Length);
        Assert.Equal(2, Count("sound EnemyGunSound"));

        // At 24 units the enemy stops firing within a step, and at 26 it starts again, so the
        // range boundary lies between the two.
        player.position = new Vector3(0, 0, 24);
        Scenes.Run(Scenes.Step);
        Assert.False(enemy.GetComponent<Animator>().GetBool("Shoot"));
        player.position = new Vector3(0, 0, 26);
        Scenes.Run(Scenes.Step);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Shoot"));
        // Draining the player's health ends the game, after which the enemy must stop firing.
        Scenes.Game.ReducePlayerHealth(1000);
        Scenes.Run(Scenes.Step);
        Assert.False(enemy.GetComponent<Animator>().GetBool("Shoot"));
    }

    [Fact]
    public void EnemyHitsLowerItsBarAndAtZeroItDiesOnceLeavesItsObjectiveAndGoes()
    {
        Open();
        StartMission();
        EnemyFireGrounded enemy = Scenes.Enemies[0];
        // Enemy health starts at 20, so 5 damage leaves the bar at 15 and 15 more kills it.
        enemy.ReduceEnemyHealth(5);
        Assert.Equal(15, enemy.healthSlider.value);
        enemy.ReduceEnemyHealth(15);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Dead"));
        Assert.False(enemy.mainCanvas.activeSelf);
        Assert.False(enemy.GetComponent<CapsuleCollider>().enabled);
        Assert.Null(enemy.transform.parent);
        // The dead enemy is unparented, leaving one child under the first objective.
        Assert.Equal(1, Scenes.Game.objectives[0].transform.childCount);
        enemy.ReduceEnemyHealth(5);
        // Damage after death must not explode again; one blast only.
        Assert.Equal(1, Blasts());
        // The dead enemy is removed between 2.9 and 3.1 s after dying.
        Scenes.Run(2.9f);
        Assert.False(enemy == null);
        Scenes.Run(0.2f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void EnemyBulletFliesForwardAndEndsOnAnyTrigger()
    {
        Open();
        // The bullet is rotated 90 degrees about y, so forward is +x.
        GameObject bullet = Object.Instantiate(Scenes.Enemies[0].bullet, Vector3.zero, Quaternion.Euler(0, 90, 0));
        Scenes.Run(2 * Scenes.Step);
        Assert.True(bullet.transform.position.x > 1);
        bullet.SendMessage("OnTriggerEnter", Scenes.Car.GetComponent<Collider>());
        Scenes.Run(Scenes.Step);
        Assert.True(bullet == null);
        // A trigger with the car's collider ends the bullet, and player health stays at 50.
        Assert.Equal(50, Scenes.Game.playerHealth);
    }

    [Fact]
    public void CarExplodesOnceHidesAndComesBackAtItsStartWithFortyHealth()
    {
        Open();
        CarDamage car = Scenes.Car;
        Vector3 start = car.transform.position;
        MeshRenderer body = car.transform.GetChild(0).GetComponent<MeshRenderer>();
        car.ReduceCarHealth(5);
        // After only 5 damage the car has not exploded, so its body still shows after 3.05 s.
        Scenes.Run(3.05f);
        Assert.True(body.enabled);
        car.ReduceCarHealth(20);
        car.ReduceCarHealth(5);
        Assert.Equal(1, Blasts());
        Assert.True(car.GetComponent<Animation>().isPlaying);
        Assert.False(car.GetComponent<BoxCollider>().enabled);
        // The car is moved so the respawn can be seen returning it to its recorded start.
        car.transform.position = new Vector3(5, 0, 5);
        // The body hides about 3 s after the explosion and returns with health 40 within 7 more
        // seconds.
        Scenes.Run(3.05f);
        Assert.False(body.enabled);
        Scenes.Run(7);
        Assert.True(body.enabled);
        Assert.Equal(start, car.transform.position);
        Assert.True(car.GetComponent<BoxCollider>().enabled);
        Assert.Equal(40, car.health);
    }

    [Fact]
    public void AHitSharkLeavesItsObjectiveAndTheCheckWinsTheMission()
    {
        Open();
        // Mission index 1 is selected; the analytics log expects it as "Mission 2".
        Scenes.Game.ActiveMissionDailog(1, "Sharks");
        Scenes.Game.StartMission();
        Scenes.Run(Scenes.Step);
        Scenes.Shark.ReduceCarHealth(5);
        Assert.Null(Scenes.Shark.transform.parent);
        // The hit shark is gone within 0.25 s, and the win dialog shows within 4 more seconds.
        Scenes.Run(0.25f);
        Assert.True(Scenes.Shark == null);
        Scenes.Run(4);
        Assert.True(Scenes.UI.gameWinDailog.gameObject.activeSelf);
        Assert.Contains("analytics Complete: Mission 2 Completed", Log);
    }

    [Fact]
    public void CarEngineFollowsItsSpeedAndTheSharkSwimsTowardAPoint()
    {
        Open();
        CarSound car = Scenes.Car.GetComponent<CarSound>();
        AudioSource engine = car.GetComponent<AudioSource>();
        car.rb.velocity = new Vector3(10, 0, 0);
        Scenes.Run(Scenes.Step);
        // At speed 10 the engine pitch must be 1.3. At speed 2 the engine is muted and the idle
        // sound takes over.
        Assert.Equal(1.3f, engine.pitch, 4);
        Assert.False(engine.mute || car.idleAudio.activeSelf);
        car.rb.velocity = new Vector3(2, 0, 0);
        Scenes.Run(Scenes.Step);
        Assert.True(engine.mute && car.idleAudio.activeSelf);

        Scenes.Game.ActiveMissionDailog(1, "Sharks");
        Scenes.Game.StartMission();
        Transform shark = Scenes.Shark.transform;
        Vector3 start = shark.position;
        Scenes.Run(0.5f);
        Transform point = System.Array.Find(shark.GetComponent<SharkMove>().movePoints,
            p => Vector3.Dot(shark.forward, (p.position - shark.position).normalized) > 0.999f);
        Assert.NotNull(point);
        // After 0.5 s the shark must face one of its move points and be closer to it than at the
        // start.
        Assert.True(Vector3.Distance(shark.position, point.position) < Vector3.Distance(start, point.position));
    }

    [Fact]
    public void UnderWaterShowsEffectsAndSoundWhileThePlayerIsIn()
    {
        Open();
        UnderWater water = Scenes.Water;
        // A stay from a collider other than the player's must not show the effects.
        Send(water, "OnTriggerStay", Scenes.Car.GetComponent<Collider>());
        Assert.False(water.waterEffect.activeSelf);
        Send(water, "OnTriggerStay");
        Send(water, "OnTriggerStay");
        Assert.True(water.waterEffect.activeSelf && water.bubbleEffect.activeSelf);
        Assert.True(water.GetComponent<AudioSource>().isPlaying);
        // Leaving the water hides both effects and stops the sound.
        Send(water, "OnTriggerExit");
        Assert.False(water.waterEffect.activeSelf || water.bubbleEffect.activeSelf);
        Assert.False(water.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ShakeJittersTheCameraForItsDurationAndDraggingTurnsAndTilts()
    {
        Open();
        Scenes.Robot.GroundShootingMode();
        Transform cam = Scenes.Game.mainCam;
        ShakeObject shake = cam.GetComponent<ShakeObject>();
        shake.ShakeCamera(0.5f, 1);
        // The later call replaces the earlier one: the jitter stays within 0.2 and the timer runs
        // out after about 0.1 s.
        shake.ShakeCamera(0.2f, 0.1f);
        Scenes.Run(Scenes.Step);
        Assert.InRange(cam.localPosition.magnitude, 0.0001f, 0.2f);
        Scenes.Run(0.1f);
        Assert.True(shake.shakeTimer < 0);
        Scenes.Run(1);
        Assert.True(cam.localPosition.magnitude < 0.01f);

        TouchAim aim = Scenes.TouchAim;
        Assert.Equal(60, Application.targetFrameRate);
        // A drag of (100, -10000) must turn 2 degrees and clamp the tilt at 80.
        aim.OnDrag(new PointerEventData { delta = new Vector2(100, -10000) });
        Assert.Equal(2, aim.objectToRotateH.eulerAngles.y, 3);
        Assert.Equal(80, aim.objectToRotateV.eulerAngles.x, 3);
    }
}
