/*
 * Checks the game scene's rules: saved progress shown at start, health by level, and the mission
 * dialog and start. It also covers damage and death, winning, the timer, pause, scene buttons,
 * level unlocking and the follow camera. Each test calls Open and works through Scenes. Scenes.Run
 * advances time so that delayed outcomes can be checked on both sides of their moment, and Log
 * supplies the logged analytics, ad and sound lines.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;
using Xunit;

public class GamePlayTests : Play
{
    [Fact]
    public void PlayStartsWithCoinsAndLevelMarkersAndHelpUntilHelpOk()
    {
        PlayerPrefs.SetInt("coins", 3);
        // Gun level 2 lights the marker at index 1 but not the one at index 2; health level 1
        // lights index 0 but not index 1.
        PlayerPrefs.SetInt("gunLevel", 2);
        PlayerPrefs.SetInt("healthLevel", 1);
        Open();
        Assert.Contains("analytics Start: GamePlay Started", Log);
        Assert.Equal("3", Scenes.UI.coinsText.text);
        Assert.True(Scenes.UI.gunLevels[1].activeSelf);
        Assert.False(Scenes.UI.gunLevels[2].activeSelf);
        Assert.True(Scenes.UI.healthLevels[0].activeSelf);
        Assert.False(Scenes.UI.healthLevels[1].activeSelf);
        Assert.True(Scenes.UI.helpDailog.gameObject.activeSelf);

        Scenes.UI.HelpOK();
        Assert.False(Scenes.UI.helpDailog.gameObject.activeSelf);
        // Reopening the scene shows that HelpOK's choice outlives the scene and is not just kept
        // in the open one.
        Open();
        Assert.False(Scenes.UI.helpDailog.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(1, 65)]
    [InlineData(2, 85)]
    [InlineData(3, 100)]
    [InlineData(4, 50)]
    public void HealthLevelSetsTheStartingHealthThatTheBarIsMeasuredBy(int level, float health)
    {
        PlayerPrefs.SetInt("healthLevel", level);
        Open();
        // Level 4 gives 50, the same maximum that the damage test below measures against. At level
        // 2, 10 damage leaves 75, so the fill is 75/85 ≈ 0.8824, compared to four decimals.
        Assert.Equal(health, Scenes.Game.playerHealth);
        Scenes.Game.ReducePlayerHealth(10);
        Assert.Equal((health - 10) / health, Scenes.Game.playerHealthSlider.fillAmount, 4);
    }

    [Fact]
    public void MissionBoxShowsTheMissionForThePlayerAndCloseHidesIt()
    {
        Open();
        GameManager game = Scenes.Game;
        Send(Scenes.MissionBox, "OnTriggerEnter", Scenes.Car.GetComponent<Collider>());
        Assert.False(game.missionDailog.activeSelf);
        // Only this call, which passes no car collider, opens the dialog.
        Send(Scenes.MissionBox, "OnTriggerEnter");
        Assert.True(game.missionDailog.activeSelf);
        Assert.Equal(Scenes.MissionBox.missionText, game.missionText.text);
        // While the dialog is open, time runs at 0.01. Closing it restores 1 and leaves the text
        // as a single space.
        Assert.Equal(0.01f, Time.timeScale);

        game.DeActiveMissionDailog();
        Assert.False(game.missionDailog.activeSelf);
        Assert.Equal(" ", game.missionText.text);
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 0)]
    public void StartMissionShowsItsObjectiveAndSpawnsOddMissionsBeforeEvenAfter(int mission, int spawnPoint)
    {
        Open();
        GameManager game = Scenes.Game;
        game.ActiveMissionDailog(mission, "Mission");
        game.StartMission();
        Assert.False(game.missionDailog.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(game.timerObj.activeSelf);
        Assert.False(Scenes.Timer.stop);
        Assert.Equal(300, Scenes.Timer.timeLeft);
        Assert.True(game.objectives[mission].activeSelf);
        Assert.False(game.objectives[1 - mission].activeSelf);
        Assert.False(game.missionStartPoints.activeSelf);
        // Mission 0 puts the player at spawn point 1 and mission 1 at spawn point 0. The
        // expression 1 - mission names the other mission's objective only because there are just
        // these two cases.
        Assert.Equal(game.spawnPoints[spawnPoint].position, game.player.position);
        // Analytics number missions from 1.
        Assert.Contains($"analytics Start: Mission {mission + 1} Started", Log);
    }

    [Fact]
    public void BulletsMissilesAndTheHazardHurtThePlayerToDeathAndTheLoseDialog()
    {
        Open();
        StartMission();
        GameManager game = Scenes.Game;
        GameObject player = game.player.gameObject;
        // The fire button is held down here so that a later check can show that death releases it.
        Scenes.FireButton.SetDownState();
        // The bullet and the missile together take 5.2 from the default 50, leaving 44.8 and a
        // fill of 44.8 / 50 = 0.896.
        GameObject bullet = Object.Instantiate(Scenes.Enemies[0].bullet, Vector3.zero, Quaternion.identity);
        bullet.SendMessage("OnTriggerEnter", PlayerCollider);
        GameObject missile = Object.Instantiate(Scenes.Robot.missile, Vector3.zero, Quaternion.identity);
        missile.SendMessage("OnCollisionEnter", new Collision(player, Vector3.zero));
        Assert.Equal(44.8f, game.playerHealth, 4);
        Assert.Equal(44.8f / 50, game.playerHealthSlider.fillAmount, 4);

        // The hazard kills outright; counting Blasts before and after shows that exactly one blast
        // is spawned.
        int blasts = Blasts();
        Send(Scenes.Hazard, "OnCollisionEnter", new Collision(player, Vector3.zero));
        Assert.All(game.disableControlles, c => Assert.False(c.activeSelf));
        // Death must release the fire button that was held down above.
        Assert.False(CrossPlatformInputManager.GetButton("FireBullets"));
        Assert.All(game.disableShoot, c => Assert.False(c.activeSelf));
        Assert.True(player.GetComponent<Animator>().GetBool("Dead"));
        Assert.False(Scenes.Robot.enabled || Scenes.Plane.enabled);
        Assert.False(player.GetComponent<ThirdPersonUserControl>().enabled || player.GetComponent<ThirdPersonCharacter>().enabled);
        Assert.Equal(blasts + 1, Blasts());
        // The lose dialog comes about 3 s after death: hidden at 2.9 s and shown by 3.1 s.
        // Interstitial 4 follows within another second.
        Scenes.Run(2.9f);
        Assert.False(Scenes.UI.gameLoseDailog.gameObject.activeSelf);
        Scenes.Run(0.2f);
        Assert.True(Scenes.UI.gameLoseDailog.gameObject.activeSelf);
        Assert.Contains("analytics Fail: Mission 1 Failed", Log);
        Assert.Contains("sound LoseSound", Log);
        Assert.All(Scenes.UI.stopAudios, a => Assert.False(a.enabled));
        Scenes.Run(1);
        Assert.Contains("ad: interstitial 4", Log);
    }

    [Fact]
    public void ClearingTheObjectiveWinsOneCoinAfterTheChecks()
    {
        Open();
        StartMission();
        // Calling ReduceEnemyHealth(20) on enemies 0 and 1 clears mission 1's objective. With only
        // enemy 0 hit, the timer is still running 5 s later.
        Scenes.Enemies[0].ReduceEnemyHealth(20);
        Scenes.Run(5);
        Assert.False(Scenes.Timer.stop);
        Scenes.Enemies[1].ReduceEnemyHealth(20);
        // The timer stops between 0.9 and 1.1 s after the last kill, and the win dialog appears
        // about 3 s after that.
        Scenes.Run(0.9f);
        Assert.False(Scenes.Timer.stop);
        Scenes.Run(0.2f);
        Assert.True(Scenes.Timer.stop);
        Scenes.Run(2.9f);
        Assert.False(Scenes.UI.gameWinDailog.gameObject.activeSelf);
        Scenes.Run(0.2f);
        Assert.True(Scenes.UI.gameWinDailog.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
        Assert.Contains("analytics Complete: Mission 1 Completed", Log);
        Assert.Contains("sound WinSound", Log);
        Assert.All(Scenes.UI.stopAudios, a => Assert.False(a.enabled));
        Scenes.Run(1);
        Assert.Contains("ad: interstitial 3", Log);
    }

    [Fact]
    public void DeathRunsOnceAndOnlyTheFirstOutcomeReachesTheScreen()
    {
        Open();
        StartMission();
        GameManager game = Scenes.Game;
        game.ReducePlayerHealth(1000);
        game.joyStick.SetActive(true);
        // The joystick is turned back on before this second lethal hit and stays on, so death is
        // handled only once.
        game.ReducePlayerHealth(1000);
        Assert.True(game.joyStick.activeSelf);
        // Kills made after death cannot turn the loss into a win, earn a coin or record a second
        // failure.
        foreach (EnemyFireGrounded enemy in Scenes.Enemies)
            enemy.ReduceEnemyHealth(20);
        Scenes.Run(5);
        Assert.True(Scenes.UI.gameLoseDailog.gameObject.activeSelf);
        Assert.False(Scenes.UI.gameWinDailog.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, Count("Failed"));
    }

    [Fact]
    public void TimerFillsByTimeLeftAndLosesOnceBelowZero()
    {
        Open();
        StartMission();
        // After half of the 300 s, 150 s are left (checked to whole seconds) and the bar fills to
        // 150/300 = 0.5.
        Scenes.Run(150);
        Assert.Equal(150, Scenes.Timer.timeLeft, 0);
        Assert.Equal(0.5f, Scenes.Timer.timeSlider.fillAmount, 2);
        Assert.False(Scenes.UI.gameLoseDailog.gameObject.activeSelf);
        // With 301 s gone in all, the time is below zero; the failure is logged only once.
        Scenes.Run(151);
        Assert.True(Scenes.Timer.stop);
        Assert.True(Scenes.Game.gameOver);
        Assert.True(Scenes.UI.gameLoseDailog.gameObject.activeSelf);
        Assert.Equal(1, Count("analytics Fail: Mission 1 Failed"));
    }

    [Fact]
    public void PauseSlowsTimeAndMutesAndResumeRestores()
    {
        Open();
        UIManager1 ui = Scenes.UI;
        // Pause slows time to 0.001, not to 0.
        ui.PauseGame();
        Assert.Equal(0.001f, Time.timeScale);
        Assert.All(ui.stopAudios, a => Assert.False(a.enabled));
        Assert.True(ui.pauseDailog.gameObject.activeSelf);
        Assert.Contains("ad: interstitial 2", Log);
        ui.ResumeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.All(ui.stopAudios, a => Assert.True(a.enabled));
        Assert.False(ui.pauseDailog.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("RestartGame", "GamePlay", 0)]
    [InlineData("FreeKillRestart", "FreeKillMode", 0)]
    [InlineData("MainMenu", "MainMenu", 0)]
    [InlineData("NextLevel", "GamePlay", 1)]
    public void SceneButtonsRestoreTimeShowLoadingAndLoadTheirScene(string button, string scene, int level)
    {
        Open();
        UIManager1 ui = Scenes.UI;
        // The win dialog and the pause are set up first so that each button can be seen undoing
        // them.
        ui.gameWinDailog.gameObject.SetActive(true);
        ui.PauseGame();
        // Buttons are called by name through reflection, so each must stay a public method with no
        // parameters and exactly that name.
        typeof(UIManager1).GetMethod(button).Invoke(ui, null);
        Assert.Equal(1, Time.timeScale);
        Assert.True(ui.LoadingDailog.gameObject.activeSelf);
        Assert.False((button == "NextLevel" ? ui.gameWinDailog : ui.pauseDailog).gameObject.activeSelf);
        Scenes.Run(0.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Only NextLevel raises CurrentLevel, from 0 to 1.
        Assert.Equal(level, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Theory]
    [InlineData(3, 3, 4, 0)]
    [InlineData(2, 3, 3, 0)]
    [InlineData(8, 8, 8, 1)]
    public void FinishingTheHighestLevelUnlocksTheNextAndFromLevelEightFreeKill(int current, int unlocked, int nowUnlocked, int freeKill)
    {
        PlayerPrefs.SetInt("CurrentLevel", current);
        PlayerPrefs.SetInt("UnlockLevels", unlocked);
        Open();
        // UnlockLevels rises only when the current level is the highest unlocked one: 3 of 3
        // becomes 4, while 2 of 3 stays 3. At 8 of 8 it stays 8 and FreeKill becomes 1 instead.
        Scenes.UI.UnlockNextLevel();
        Assert.Equal(nowUnlocked, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.Equal(freeKill, PlayerPrefs.GetInt("FreeKill"));
    }

    [Fact]
    public void ChangeCamTargetFollowsTheNewTargetWithItsStats()
    {
        Open();
        Transform target = Scenes.Robot.planeCam;
        CamStats stats = target.GetComponent<CamStats>();
        // The main camera's SmoothFollow takes the new target and copies that target's CamStats
        // distance, height and both dampings.
        Scenes.Game.ChangeCamTarget(target);
        SmoothFollow follow = Scenes.Game.mainCam.GetComponent<SmoothFollow>();
        Assert.Same(target, follow.target);
        Assert.Equal(new[] { stats.distance, stats.height, stats.rotationDamping, stats.heightDamping },
            new[] { follow.distance, follow.height, follow.rotationDamping, follow.heightDamping });
    }
}
