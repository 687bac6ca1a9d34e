using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with empty preferences, released controls, the phone platform and a fresh log.
/// </summary>
public abstract class Play
{
    readonly StringWriter log = new StringWriter();

    protected Play()
    {
        PlayerPrefs.DeleteAll();
        Application.platform = RuntimePlatform.Android;
        foreach (string button in new[] { "FireBullets", "FireMissile" })
            CrossPlatformInputManager.SetButtonUp(button);
        foreach (string axis in new[] { "Horizontal", "Vertical", "HorizontalSwipe", "VerticalSwipe" })
            CrossPlatformInputManager.SetAxis(axis, 0);
        System.Console.SetOut(log);
    }

    protected string Log => log.ToString();
    protected int Count(string text) => Log.Split(text).Length - 1;
    protected static Collider PlayerCollider => Scenes.Robot.GetComponent<Collider>();
    protected static int Blasts() => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "Blast(Clone)");

    /// <summary>Delivers a contact or trigger message to the object, from the player unless another is given.</summary>
    protected static void Send(Component to, string message, object from = null) => to.gameObject.SendMessage(message, from ?? PlayerCollider);

    /// <summary>The player walks into the mission box and presses Start.</summary>
    protected static void StartMission()
    {
        Send(Scenes.MissionBox, "OnTriggerEnter");
        Scenes.Game.StartMission();
        Scenes.Run(Scenes.Step);
    }

    protected static void ToPlane()
    {
        Scenes.Robot.PlaneTransform();
        Scenes.Run(4.1f);
    }

    /// <summary>Opens the scene and runs its first frame.</summary>
    protected static void Open(string scene = "GamePlay")
    {
        Scenes.Open(scene);
        Scenes.Run(Scenes.Step);
    }
}
