// The game's scenes, built in code as Unity's scene files would hold them: the game's own scripts
// on their objects with their inspector fields set. Blank placeholder objects stand for models,
// sprites, sounds and prefabs. The start (Program.cs) and the tests play through these scenes.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;

/// <summary>
/// Holds the scripts of the last built scene so the start and the tests can reach them. Open starts
/// play on a scene and builds it; Run steps frames and builds again each time the engine swaps in a
/// new scene. Either way the fields and inspector values are set before the next frame, which is
/// when those scripts get Awake and Start.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Seconds of game time per frame. Run divides by it: Run(6.5f) gives 325 frames, and Run(0.1f)
    /// gives 5.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// Set by the builders. After a scene change these still point at the old scene's removed
    /// objects, which compare equal to null, until a later build assigns them again; BuildGamePlay
    /// never assigns Menu.
    /// </summary>
    public static MainMenu Menu;
    public static GameManager Game;
    public static UIManager1 UI;
    public static Timer Timer;
    public static PlayerController Robot;
    public static PlaneController Plane;
    public static ButtonHandler FireButton, MissileButton;
    public static StartMission MissionBox;
    public static EnemyFireGrounded[] Enemies;
    public static CarDamage Car, Shark;
    public static UnderWater Water;
    public static DestroyPlayer Hazard;
    public static TouchAim TouchAim;
    /// <summary>
    /// Handle of the scene built last. The engine gives each load a new handle, even a reload of
    /// the same scene name, so comparing handles catches every swap.
    /// </summary>
    static int built;

    /// <summary>Starts play on the named scene, as the engine does with the first scene.</summary>
    public static void Open(string scene)
    {
        // The order sets the build indexes: Splash 0, MainMenu 1, GamePlay 2, FreeKillMode 3.
        // LoadScene(int) maps through this list.
        Engine.scenesInBuild = new[] { "Splash", "MainMenu", "GamePlay", "FreeKillMode" };
        // Build must come after Open, because Open removes every root object and makes the new
        // active scene whose handle Build records.
        Engine.Open(scene);
        Build(scene);
    }

    /// <summary>Runs frames for the given real seconds, building each scene the game loads.</summary>
    public static void Run(float seconds)
    {
        // The frame count is rounded. 0.5 s gives 25 frames, and anything under 0.01 s gives none.
        for (int i = (int)System.Math.Round(seconds / Step); i > 0; i--)
        {
            Engine.Frame(Step);
            // A load finishes at the end of Engine.Frame, so the check runs after each frame. The
            // new scene's objects then exist before the next frame, which awakes and starts them.
            if (SceneManager.GetActiveScene().handle != built) Build(SceneManager.GetActiveScene().name);
        }
    }

    /// <summary>
    /// Builds by scene name. A name with no branch, such as FreeKillMode, gets an empty scene.
    /// </summary>
    static void Build(string scene)
    {
        // Recorded before the name checks, so a scene with no builder is not tried again on every
        // frame.
        built = SceneManager.GetActiveScene().handle;
        if (scene == "Splash") Obj("Splash").AddComponent<StartNextScene>();
        else if (scene == "MainMenu") BuildMainMenu();
        else if (scene == "GamePlay") BuildGamePlay();
    }

    /// <summary>
    /// With a parent, x, y and z are set as the local position after parenting, so they are offsets
    /// from that parent. Without one, the object is a root at those world coordinates.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Deactivates and returns the same object so it can wrap Obj inline. Children of an inactive
    /// object are not active in the hierarchy, so their scripts wait for Awake until an ancestor is
    /// activated.
    /// </summary>
    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes a named child object and returns the one component added to it.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component => Obj(name, parent).AddComponent<T>();
    /// <summary>
    /// A clip that carries only its name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// The MainMenu script shares its object with an AudioSource. The loading dialog and its bar
    /// start hidden under that object.
    /// </summary>
    static void BuildMainMenu()
    {
        GameObject menu = Obj("MainMenu");
        menu.AddComponent<AudioSource>();
        Menu = menu.AddComponent<MainMenu>();
        GameObject loading = Off(Obj("LoadingDialog", menu));
        Menu.LoadingDailog = loading.transform;
        Menu.loadingSlider = Add<Image>("LoadingBar", loading);
        Menu.startBtnSound = Clip("StartSound");
    }

    /// <summary>
    /// Builds GamePlay in one pass. Every inspector field is filled here, before the first frame
    /// that awakes these scripts.
    /// </summary>
    static void BuildGamePlay()
    {
        // Prefabs wait under an inactive holder; Instantiate makes active copies of them.
        GameObject prefabs = Off(Obj("Prefabs"));
        // Blast, Missile and EnemyBullet sit under the inactive Prefabs holder, so their own
        // scripts never run there. Instantiate clones one as a root object with its own active
        // flag, so each copy runs.
        GameObject blast = Obj("Blast", prefabs);
        blast.AddComponent<ParticleSystem>();
        GameObject missile = Obj("Missile", prefabs);
        missile.AddComponent<Rigidbody>();
        MissileMover missileMover = missile.AddComponent<MissileMover>();
        missileMover.Lifetime = 5;
        missileMover.collisionEffect = blast;
        GameObject enemyBullet = Obj("EnemyBullet", prefabs);
        enemyBullet.AddComponent<Rigidbody>();
        enemyBullet.AddComponent<MoverBullet>().Lifetime = 3;

        // Screen controls and dialogs.
        GameObject canvas = Obj("Canvas");
        // Canvas controls. Plane controls, the robot button, the fire and missile buttons, the
        // cross-hair and all the dialogs start hidden, so the first screen shows the joystick, the
        // robot controls and the plane button.
        GameObject joyStick = Obj("Joystick", canvas);
        GameObject robotControls = Obj("RobotControls", canvas);
        GameObject stompButton = Obj("StompButton", robotControls);
        GameObject fireMode = Obj("FireModeButton", robotControls);
        fireMode.AddComponent<Image>();
        GameObject planeControls = Off(Obj("PlaneControls", canvas));
        GameObject planeBtn = Obj("PlaneButton", canvas);
        GameObject robotBtn = Off(Obj("RobotButton", canvas));
        FireButton = Off(Obj("FireButton", canvas)).AddComponent<ButtonHandler>();
        FireButton.Name = "FireBullets";
        MissileButton = Off(Obj("MissileButton", canvas)).AddComponent<ButtonHandler>();
        MissileButton.Name = "FireMissile";
        // Made with RectTransform among the types so its transform is a RectTransform. It is then
        // parented by hand, since Obj makes a plain Transform.
        GameObject crossHair = Off(new GameObject("CrossHair", typeof(RectTransform)));
        crossHair.transform.parent = canvas.transform;
        GameObject touchPanel = Obj("TouchPanel", canvas);
        // The panel's Image starts disabled.
        touchPanel.AddComponent<Image>().enabled = false;
        GameObject timerDisplay = Off(Obj("TimerDisplay", canvas));
        GameObject missionDialog = Off(Obj("MissionDialog", canvas));
        GameObject loadingDialog = Off(Obj("LoadingDialog", canvas));

        // GameManager, Timer and UIManager1 share one object and its single AudioSource. They are
        // added in this order, so the engine's first frame awakes them in this order too.
        GameObject manager = Obj("GameManager");
        manager.AddComponent<AudioSource>();
        Game = manager.AddComponent<GameManager>();
        Timer = manager.AddComponent<Timer>();
        UI = manager.AddComponent<UIManager1>();
        Timer.timeSlider = Add<Image>("TimeBar", timerDisplay);
        UI.LoadingDailog = loadingDialog.transform;
        UI.loadingSlider = Add<Image>("LoadingBar", loadingDialog);
        UI.pauseDailog = Off(Obj("PauseDialog", canvas)).transform;
        UI.gameLoseDailog = Off(Obj("LoseDialog", canvas)).transform;
        UI.gameWinDailog = Off(Obj("WinDialog", canvas)).transform;
        UI.helpDailog = Off(Obj("HelpDialog", canvas)).transform;
        UI.coinsText = Add<Text>("Coins", canvas);
        // Three gun level markers and three health level markers, all hidden.
        UI.gunLevels = new[] { Off(Obj("Gun1", canvas)), Off(Obj("Gun2", canvas)), Off(Obj("Gun3", canvas)) };
        UI.healthLevels = new[] { Off(Obj("Health1", canvas)), Off(Obj("Health2", canvas)), Off(Obj("Health3", canvas)) };
        UI.gameWin = Clip("WinSound");
        UI.gameLose = Clip("LoseSound");
        UI.buyUpgrade = Clip("BuySound");
        UI.notEnoughMoney = Clip("NoMoneySound");

        // The player: robot body (child 0), plane body (child 1), gun, aim and camera points.
        GameObject player = Obj("Player");
        // Layer 8 is kept as given.
        player.tag = "Player";
        player.layer = 8;
        Robot = player.AddComponent<PlayerController>();
        Plane = player.AddComponent<PlaneController>();
        // The plane script starts disabled, so the player begins as the robot with only
        // PlayerController live.
        Plane.enabled = false;
        player.AddComponent<ThirdPersonUserControl>();
        player.AddComponent<ThirdPersonCharacter>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>().radius = 0.3f;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        // RobotBody is added first, so it is child 0. PlaneBody is child 1 and starts hidden.
        // HitEffect and Transformer are roots, not children of the player.
        GameObject robotBody = Obj("RobotBody", player);
        GameObject upperBody = Obj("UpperBody", robotBody, 0, 1, 0);
        GameObject planeBody = Off(Obj("PlaneBody", player));
        GameObject hitEffect = Obj("HitEffect");
        hitEffect.AddComponent<ParticleSystem>();
        GameObject planeGun = Obj("PlaneGun0", planeBody, -1, 0, 1);
        planeGun.AddComponent<ParticleSystem>();
        planeGun.AddComponent<BulletScript>().damage = 4;
        GameObject spawn = Obj("BulletSpawn", player, 0, 0, 0.5f);
        GameObject bullets = Obj("Bullets", spawn);
        BulletScript bulletScript = bullets.AddComponent<BulletScript>();
        bulletScript.damage = 4;
        bulletScript.hitEffect = hitEffect.transform;
        bullets.AddComponent<AudioSource>();
        GameObject camTarget = Obj("CamTarget", player, 0, 1.5f, 0);
        GameObject aimPoint = Obj("AimPoint", player, 0, 0, -1);
        GameObject planeCamTarget = Obj("PlaneCamTarget", player);
        // CamStats values are distance, height, rotation damping and height damping: 4, 2, 3, 2
        // for the normal target, 0, 0, 3, 2 for the aim point and 8, 3, 3, 5 for the plane target.
        Stats(camTarget, 4, 2, 3, 2);
        Stats(aimPoint, 0, 0, 3, 2);
        Stats(planeCamTarget, 8, 3, 3, 5);
        GameObject transformer = Off(Obj("Transformer"));
        transformer.AddComponent<Animator>();

        // The camera starts at (0, 2, -4). That is 4 behind and 2 above the player at the origin,
        // matching SmoothFollow's distance 4 and height 2 on camTarget.
        GameObject cam = Obj("MainCamera", null, 0, 2, -4);
        cam.AddComponent<Camera>();
        SmoothFollow follow = cam.AddComponent<SmoothFollow>();
        follow.target = camTarget.transform;
        follow.distance = 4;
        follow.height = 2;
        follow.rotationDamping = follow.heightDamping = 3;
        // The plane's follow script starts disabled, so only SmoothFollow is live at first.
        CameraSmoothFollow planeFollow = cam.AddComponent<CameraSmoothFollow>();
        planeFollow.target = planeCamTarget.transform;
        planeFollow.enabled = false;
        cam.AddComponent<ShakeObject>();
        TouchAim = touchPanel.AddComponent<TouchAim>();
        TouchAim.objectToRotateH = player.transform;
        TouchAim.objectToRotateV = Obj("AimDummy", player).transform;

        Robot.stompDustParticle = Off(Obj("StompDust", player));
        Robot.stompObj = Off(Obj("Stomp", player));
        // Chained assignments give the robot and the plane the very same objects for their shared
        // fields.
        Robot.mainCam = Plane.mainCam = cam.transform;
        Robot.touchPannal = touchPanel;
        Robot.crossHair = Plane.crossHair = crossHair;
        Robot.gunMesh = Off(Obj("Gun", player));
        Robot.muzzle = Add<ParticleSystem>("Muzzle", spawn);
        Robot.bulletSpawnPoint = spawn.transform;
        Robot.bullets = bullets.AddComponent<ParticleSystem>();
        Robot.fireButton = Plane.fireButton = FireButton.gameObject;
        Robot.missileButton = Plane.missileButton = MissileButton.gameObject;
        Robot.stompButton = stompButton;
        Robot.fireModeBtn = fireMode.AddComponent<Button>();
        Robot.playerUperBody = upperBody.transform;
        Robot.playerUperArm = Obj("UpperArm", upperBody, 0.3f, 0, 0).transform;
        Robot.dumyUperRotation = TouchAim.objectToRotateV;
        // Index 0 is the normal camera target and index 1 is the aim point.
        Robot.camTargetObject = new[] { camTarget.transform, aimPoint.transform };
        Robot.planeBtn = Plane.planeBtn = planeBtn;
        Robot.robotBtn = Plane.robotBtn = robotBtn;
        Robot.robotControlles = Plane.robotControlles = robotControls;
        Robot.planeControlles = Plane.planeControlles = planeControls;
        Robot.normalCam = Plane.normalCam = camTarget.transform;
        Robot.planeCam = Plane.planeCam = planeCamTarget.transform;
        Robot.missile = Plane.missile = missile;
        Robot.camShakeBackSpeed = 5;
        Robot.transformer = Plane.transformer = transformer;
        Robot.disableControlles = new[] { robotControls };
        Robot.overRideSprite = new Sprite { name = "AimIcon" };
        Robot.stompSound = Clip("StompSound");
        Robot.leftFootStep = Clip("LeftStep");
        Robot.rightFootStep = Clip("RightStep");
        Plane.planeBody = planeBody.transform;
        Plane.bullets = new[] { planeGun.transform, Obj("PlaneGun1", planeBody, 1, 0, 1).transform };
        Plane.planeSlider = Add<Slider>("Throttle", planeControls);
        Plane.disableControlles = new[] { planeControls };

        // The world: the mission box, objectives, spawn points, a car, water and a hazard.
        GameObject startPoints = Obj("MissionStartPoints");
        // The mission box sits 5 units ahead of the player under MissionStartPoints, the object
        // later given to GameManager. Its BoxCollider takes the trigger that the start sends with
        // the robot's capsule.
        MissionBox = Obj("MissionBox", startPoints, 0, 0, 5).AddComponent<StartMission>();
        MissionBox.gameObject.AddComponent<BoxCollider>();
        MissionBox.missionText = "Destroy the two guards";
        GameObject guards = Off(Obj("Objective1"));
        // Two guards in the inactive Objective1, at x 0 and 3 and 40 units ahead. The array keeps
        // that order, which the start's loop follows.
        Enemies = new[] { Enemy("Guard1", guards, 0, player, enemyBullet, blast), Enemy("Guard2", guards, 3, player, enemyBullet, blast) };
        GameObject sharks = Off(Obj("Objective2"));
        // The shark sits inside the inactive Objective2, near the water at x 30. Its move points
        // are roots, so they stay put while the shark moves.
        GameObject shark = Obj("Shark", sharks, 40, -1, 0);
        shark.tag = "shark";
        shark.AddComponent<CapsuleCollider>();
        Shark = shark.AddComponent<CarDamage>();
        Shark.blast = blast;
        SharkMove swim = shark.AddComponent<SharkMove>();
        swim.movePoints = new[] { Obj("SharkPoint1", null, 35, -1, 0).transform, Obj("SharkPoint2", null, 45, -1, 5).transform };
        swim.speed = 0.5f;

        // The car is 10 units to the left. CarSound's rb is the Rigidbody added on this object.
        // Its idle sound comes from a separate root object at the same spot with its own
        // AudioSource.
        GameObject car = Obj("Car", null, -10, 0, 0);
        car.tag = "car";
        car.AddComponent<BoxCollider>();
        car.AddComponent<Animation>();
        car.AddComponent<AudioSource>();
        Obj("CarBody", car).AddComponent<MeshRenderer>();
        Car = car.AddComponent<CarDamage>();
        Car.blast = blast;
        CarSound carSound = car.AddComponent<CarSound>();
        carSound.rb = car.AddComponent<Rigidbody>();
        carSound.idleAudio = Obj("CarIdle", null, -10, 0, 0);
        carSound.idleAudio.AddComponent<AudioSource>();

        // Water is placed below ground level beside the shark, and its two effects start hidden.
        // The hazard is 30 units to the left with a BoxCollider.
        Water = Obj("Water", null, 30, -2, 0).AddComponent<UnderWater>();
        Water.gameObject.AddComponent<AudioSource>();
        Water.waterEffect = Off(Obj("WaterEffect"));
        Water.bubbleEffect = Off(Obj("Bubbles"));
        Hazard = Obj("Hazard", null, -30, 0, 0).AddComponent<DestroyPlayer>();
        Hazard.gameObject.AddComponent<BoxCollider>();

        Game.joyStick = joyStick;
        Game.fireBullet = FireButton.gameObject;
        Game.planeMode = planeBtn;
        Game.robotMode = robotBtn;
        Game.player = player.transform;
        // Starting health, which the start prints at each step.
        Game.playerHealth = 50;
        Game.playerHealthSlider = Add<Image>("HealthBar", canvas);
        Game.mainCam = cam.transform;
        Game.disableControlles = new[] { joyStick, robotControls, planeControls };
        Game.missionDailog = missionDialog;
        Game.missionText = Add<Text>("MissionText", missionDialog);
        Game.timerObj = timerDisplay;
        Game.missionStartPoints = startPoints;
        Game.blast = blast;
        // Objective1, with the guards, comes first and Objective2, with the shark, second; the
        // mission box's text names the guards.
        Game.objectives = new[] { guards, sharks };
        Game.disableFireControlles = new[] { FireButton.gameObject, MissileButton.gameObject };
        Game.disableShoot = new[] { FireButton.gameObject, MissileButton.gameObject, crossHair };
        // Two spawn points, 20 units behind and 20 units ahead of the origin.
        Game.spawnPoints = new[] { Obj("SpawnPoint1", null, 0, 0, -20).transform, Obj("SpawnPoint2", null, 0, 0, 20).transform };
        // GetComponent returns the first AudioSource on each object; the player and the car each
        // have only one.
        UI.stopAudios = new[] { player.GetComponent<AudioSource>(), car.GetComponent<AudioSource>() };
    }

    static void Stats(GameObject target, float distance, float height, float rotationDamping, float heightDamping)
    {
        CamStats stats = target.AddComponent<CamStats>();
        stats.distance = distance;
        stats.height = height;
        stats.rotationDamping = rotationDamping;
        stats.heightDamping = heightDamping;
    }

    /// <summary>
    /// Places a guard at x along a row 40 units ahead. It gets a muzzle 1 up and 0.5 forward and a
    /// health canvas 2 up. Its slider value starts equal to enemyHealth, 20. Fire rate and fire
    /// sound rate are both 1.
    /// </summary>
    static EnemyFireGrounded Enemy(string name, GameObject objective, float x, GameObject player, GameObject bullet, GameObject blast)
    {
        GameObject go = Obj(name, objective, x, 0, 40);
        go.tag = "Enemy";
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        go.AddComponent<CapsuleCollider>();
        EnemyFireGrounded enemy = go.AddComponent<EnemyFireGrounded>();
        enemy.bullet = bullet;
        enemy.bulletSpawnLocation = Obj("Muzzle", go, 0, 1, 0.5f).transform;
        enemy.fireRate = enemy.fireRateSound = 1;
        enemy.gunSound = Clip("EnemyGunSound");
        enemy.maxRange = 225;
        enemy.target = player.transform;
        enemy.enemyHealth = 20;
        enemy.mainCanvas = Obj("HealthCanvas", go, 0, 2, 0);
        enemy.healthSlider = Add<Slider>("HealthBar", enemy.mainCanvas);
        enemy.healthSlider.value = 20;
        enemy.blast = blast;
        return enemy;
    }
}
