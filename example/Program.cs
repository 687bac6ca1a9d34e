// The start: does the engine's and the player's part. Opens the splash, lets it load the main
// menu, presses Play, and in GamePlay plays the first mission through to the win dialog, printing
// the game's log and what the screen shows at each step.
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

Scenes.Open("Splash");
Scenes.Run(6.5f);
Show("main menu");
Scenes.Menu.PlayButton();
Scenes.Run(0.2f);
Show("gameplay");
Scenes.UI.HelpOK();
Scenes.MissionBox.gameObject.SendMessage("OnTriggerEnter", Scenes.Robot.GetComponent<Collider>());
Show("mission box");
Scenes.Game.StartMission();
Scenes.Run(0.5f);
Show("mission started");
Scenes.Robot.GroundShootingMode();
Scenes.FireButton.SetDownState();
foreach (EnemyFireGrounded enemy in Scenes.Enemies)
{
    while (enemy.enemyHealth > 0)
    {
        Scenes.Robot.bullets.gameObject.SendMessage("OnParticleCollision", enemy.gameObject);
        Scenes.Run(0.1f);
    }
    Debug.Log(enemy.name + " destroyed");
}
Scenes.FireButton.SetUpState();
Scenes.Run(5.5f);
Show("mission over");

static void Show(string step)
{
    string dialogs = SceneManager.GetActiveScene().name == "MainMenu"
        ? Shown(Scenes.Menu.LoadingDailog.gameObject)
        : Shown(Scenes.UI.helpDailog.gameObject, Scenes.Game.missionDailog, Scenes.Timer.timeSlider.transform.parent.gameObject,
            Scenes.UI.pauseDailog.gameObject, Scenes.UI.gameLoseDailog.gameObject, Scenes.UI.gameWinDailog.gameObject, Scenes.UI.LoadingDailog.gameObject)
          + $"; mission text \"{Scenes.Game.missionText.text}\"; health {Scenes.Game.playerHealth}; time left {Scenes.Timer.timeLeft:F0} s"
          + $"; coins shown {Scenes.UI.coinsText.text}, saved {PlayerPrefs.GetInt("coins")}";
    Debug.Log($"-- screen ({step}): {dialogs}");
}

static string Shown(params GameObject[] dialogs) =>
    "shown [" + string.Join(", ", System.Array.FindAll(dialogs, d => d.activeSelf).Select(d => d.name)) + "]";
