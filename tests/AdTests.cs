/*
 * After a restart, one rewarded video from the game screen (ad index 6) must save and show exactly
 * one coin.
 */
using UnityEngine;
using Xunit;

public class RewardedVideoTests : Play
{
    [Fact]
    public void AfterARestartOneRewardedVideoPaysOneCoin()
    {
        Open();
        Scenes.UI.RestartGame();
        Scenes.Run(0.1f);
        Scenes.UI.ShowRewardedVideo();
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
        Assert.Equal("1", Scenes.UI.coinsText.text);
        Assert.Contains("ad: rewarded video 6", Log);
    }
}
