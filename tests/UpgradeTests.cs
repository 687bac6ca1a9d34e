using UnityEngine;
using Xunit;

public class UpgradeTests : Play
{
    [Fact]
    public void GunUpgradeSpendsACoinRaisesTheLevelAndLightsItsMarker()
    {
        PlayerPrefs.SetInt("coins", 1);
        Open();
        Scenes.UI.gunUpgrade();
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("gunLevel"));
        Assert.Equal("0", Scenes.UI.coinsText.text);
        Assert.True(Scenes.UI.gunLevels[0].activeSelf);
        Assert.False(Scenes.UI.gunLevels[1].activeSelf);
        Assert.Contains("sound BuySound", Log);

        Scenes.UI.gunUpgrade();
        Assert.Equal(1, PlayerPrefs.GetInt("gunLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.Contains("sound NoMoneySound", Log);
    }
}
