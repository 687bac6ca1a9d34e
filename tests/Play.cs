using System.IO;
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

    /// <summary>Opens the scene and runs its first frame.</summary>
    protected static void Open(string scene = "GamePlay")
    {
        Scenes.Open(scene);
        Scenes.Run(Scenes.Step);
    }
}
