/*
 * Checks the menu flow: the splash screen's timed move to the main menu, and the main menu's
 * analytics, ads, screen sleep setting and loading on Play. It also covers the store and page
 * buttons, and when ads appear depending on platform and the RemoveAds setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void SplashLoadsTheMainMenuAfterSixSeconds()
    {
        Open("Splash");
        // The splash screen holds for six seconds: it is still showing at 5.9 s, and the main menu
        // (build index 1) is active by 6.1 s.
        Scenes.Run(5.9f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Scenes.Run(0.2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MainMenuShowsAdsAndPlayLoadsGamePlayUnderTheLoadingBar()
    {
        // Starting from SystemSetting lets the later check prove that opening the main menu sets
        // NeverSleep.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Open("MainMenu");
        Assert.Contains("analytics Start: Main Menu", Log);
        Assert.Contains("ad: interstitial 0", Log);
        Assert.Contains("ad: banner 0", Log);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        MainMenu menu = Scenes.Menu;
        menu.PlayButton();
        Assert.Contains("sound StartSound", Log);
        Assert.True(menu.LoadingDailog.gameObject.activeSelf);
        Assert.Contains("ad: banner hidden", Log);
        // Two steps of the runner bring the loading bar to 0.9 and make GamePlay the active scene.
        Scenes.Run(2 * Scenes.Step);
        Assert.Equal(0.9f, menu.loadingSlider.fillAmount);
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StoreAnswersUnpaidSoAdsGoOnAndTheStorePagesOpen()
    {
        Open("MainMenu");
        Scenes.Menu.RemoveAdsButton();
        Assert.True(Scenes.Menu.GetComponent<AudioSource>().isPlaying);
        Scenes.Menu.RestoreButton();
        Assert.Contains("store: product 0 not paid", Log);
        Assert.Contains("store: nothing to restore", Log);
        // The store answers unpaid, so RemoveAds stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
        Scenes.Menu.MoreGamesButton();
        Scenes.Menu.RateUsButton();
        Assert.Contains("open https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en", Log);
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.robotgame", Log);

        // Because Remove Ads was never paid, reopening the menu shows the interstitial again,
        // making two in all.
        Open("MainMenu");
        Assert.Equal(2, Count("ad: interstitial 0"));
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, 0, true)]
    [InlineData(RuntimePlatform.IPhonePlayer, 0, true)]
    [InlineData(RuntimePlatform.Android, 1, false)]
    [InlineData(RuntimePlatform.WindowsEditor, 0, false)]
    public void AdsShowOnMobileOnlyWhileRemoveAdsIsOff(RuntimePlatform platform, int removeAds, bool ads)
    {
        // Interstitials and banners appear only on Android or iPhone with RemoveAds at 0. The
        // rewarded video is logged on every platform but the editor, whatever RemoveAds says.
        Application.platform = platform;
        PlayerPrefs.SetInt("RemoveAds", removeAds);
        Open("MainMenu");
        Scenes.Menu.PlayButton();
        Scenes.Run(0.1f);
        Scenes.UI.PauseGame();
        Scenes.UI.ShowRewardedVideo();
        Assert.Equal(ads, Log.Contains("ad: interstitial 0"));
        Assert.Equal(ads, Log.Contains("ad: banner 0"));
        Assert.Equal(ads, Log.Contains("ad: banner hidden"));
        Assert.Equal(ads, Log.Contains("ad: interstitial 2"));
        Assert.Equal(platform != RuntimePlatform.WindowsEditor, Log.Contains("ad: rewarded video 6"));
    }
}
