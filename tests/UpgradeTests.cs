/*
 * These tests spend coins stored in PlayerPrefs on health and gun upgrades, checking levels, coin
 * text, level markers and logged sounds. A theory checks that the stored gun level sets bullet
 * damage on both the robot's and the plane's guns.
 */
using UnityEngine;
using Xunit;

public class UpgradeTests : Play
{
    [Fact]
    public void UpgradesSpendACoinRaiseTheLevelAndLightItsMarker()
    {
        // Coins are stored before Open so the scene reads two coins when it starts.
        PlayerPrefs.SetInt("coins", 2);
        Open();
        Scenes.UI.healthUpgrade();
        Assert.Equal(1, PlayerPrefs.GetInt("healthLevel"));
        Assert.True(Scenes.UI.healthLevels[0].activeSelf);
        Scenes.UI.gunUpgrade();
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("gunLevel"));
        Assert.Equal("0", Scenes.UI.coinsText.text);
        Assert.True(Scenes.UI.gunLevels[0].activeSelf);
        Assert.False(Scenes.UI.gunLevels[1].activeSelf);
        Assert.Contains("sound BuySound", Log);

        // With no coins left, a purchase must change neither level nor coins and must log
        // NoMoneySound.
        Scenes.UI.gunUpgrade();
        Assert.Equal(1, PlayerPrefs.GetInt("gunLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.Contains("sound NoMoneySound", Log);
    }
}

public class GunLevelTests : Play
{
    [Theory]
    [InlineData(1, 5)]
    [InlineData(2, 6)]
    [InlineData(3, 8)]
    [InlineData(4, 4)]
    public void GunLevelSetsTheBulletDamageInRobotAndPlaneMode(int gunLevel, float damage)
    {
        // Expected damage per level: 1 gives 5, 2 gives 6, 3 gives 8, 4 gives 4. The plane's first
        // gun must carry the same value after the 4.1 s transform.
        PlayerPrefs.SetInt("gunLevel", gunLevel);
        Open();
        Assert.Equal(damage, Scenes.Robot.bullets.GetComponent<BulletScript>().damage);
        Scenes.Robot.PlaneTransform();
        Scenes.Run(4.1f);
        Assert.True(Scenes.Plane.enabled);
        Assert.Equal(damage, Scenes.Plane.bullets[0].GetComponent<BulletScript>().damage);
    }
}
