/*
 * Drives the in-game dialogs and the progress kept in PlayerPrefs: coins, gun and health upgrade
 * levels, unlocked levels and the help flag. GameOverUI shows the win or lose dialog, reports
 * progression to GameAnalytics, awards a coin on a win and silences the listed audio sources. On
 * mobile it also queues an interstitial one second later, unless RemoveAds is set. Scene changes
 * go through the Loading coroutine, whose AsyncOperation Update polls to fill the loading bar. A
 * completed rewarded video grants one coin through a handler that Start subscribes on mobile and
 * OnDestroy removes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class UIManager1 : MonoBehaviour
{

    public Transform LoadingDailog;
    public Transform pauseDailog;
    public Transform gameLoseDailog;
    public Transform gameWinDailog;
    public Transform helpDailog;
    public Image loadingSlider;
    public AudioClip gameWin;
    public AudioClip gameLose;
    public AudioSource[] stopAudios;
    public Text coinsText;
    public GameObject[] gunLevels;
    public GameObject[] healthLevels;
    public AudioClip buyUpgrade;
    public AudioClip notEnoughMoney;





    float min = 0f;
    float value = 0f;
    float max = 1f;
    /// <summary>
    /// Null until Loading starts a scene load, which is why Update checks it.
    /// </summary>
    [HideInInspector]
    public AsyncOperation asyncLevelLoad;

    /// <summary>
    /// Taken from this object in Start. It plays button clicks, result jingles and shop sounds.
    /// </summary>
    private AudioSource myAudio;

    // Use this for initialization
    void Start()
    {
        myAudio = GetComponent<AudioSource>();

        // A missing coins key reads as 0.
        coinsText.text = PlayerPrefs.GetInt("coins").ToString();
        SetGunLevels();
        SetHealthLevels();

        // The key is absent on first run and reads 0, so help shows until HelpOK stores 1.
        if (PlayerPrefs.GetInt("showHelp") == 0)
        {
            helpDailog.gameObject.SetActive(true);
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ConsoliAds.onRewardedVideoAdCompletedEvent += RewardedVideoCallBack;
        }
    }

    // A destroyed scene's handler must not stay on the static event.
    void OnDestroy()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBack;
    }

    // Update is called once per frame
    void Update()
    {
        try
        {
            if (asyncLevelLoad != null)
                loadingSlider.fillAmount = Mathf.Clamp(asyncLevelLoad.progress, 0, 1);
        }
        catch (System.NullReferenceException)
        {
            Debug.Log("Async not loaded!");
        }
    }

    void PlayButtonSound()
    {
        myAudio.Play();
    }

    //Behind The Scene Code
    public void GameOverUI(bool status)
    {
        if (status)
        {
            // The mission number is reported one-based, so currentMissionNumb 0 is sent as
            // "Mission 1 Completed".
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Mission " + (GameManager.instance.currentMissionNumb + 1) + " Completed");
            gameWinDailog.gameObject.SetActive(true);
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 1);
            PlayerPrefs.Save();
            myAudio.PlayOneShot(gameWin);
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                // Invoke runs on scaled time, so this delay follows Time.timeScale.
                Invoke("WinDelay", 1f);
            }
            
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Mission " + (GameManager.instance.currentMissionNumb + 1) + " Failed");
            gameLoseDailog.gameObject.SetActive(true);
            myAudio.PlayOneShot(gameLose);
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                Invoke("LoseDelay", 1f);
            }
            
        }
        // Runs after the jingle starts on myAudio and mutes the listed gameplay sources for both
        // outcomes.
        foreach (AudioSource sources in stopAudios)
        {
            sources.enabled = false;
        }
    }

    void WinDelay()
    {
        if(PlayerPrefs.GetInt("RemoveAds") == 0) {
            ConsoliAds.Instance.ShowInterstitial (3);
        }
    }

    void LoseDelay()
    {
        
         if(PlayerPrefs.GetInt("RemoveAds") == 0) {
            ConsoliAds.Instance.ShowInterstitial (4);
        }
         
    }

    /// <summary>
    /// Unlocks only when playing the newest unlocked level. With CurrentLevel 3 and UnlockLevels 3,
    /// UnlockLevels becomes 4. If UnlockLevels is already 5, it stays 5. From CurrentLevel 8
    /// upward, it sets the FreeKill flag instead.
    /// </summary>
    public void UnlockNextLevel()
    {
        if (PlayerPrefs.GetInt("CurrentLevel") < 8)
        {
            if (PlayerPrefs.GetInt("UnlockLevels") == PlayerPrefs.GetInt("CurrentLevel"))
            {
                PlayerPrefs.SetInt("UnlockLevels", PlayerPrefs.GetInt("UnlockLevels") + 1);
            }
        }
        else
        {
            PlayerPrefs.SetInt("FreeKill", 1);
        }
    }

    public void HelpOK()
    {
        PlayButtonSound();
        helpDailog.gameObject.SetActive(false);
        PlayerPrefs.SetInt("showHelp", 1);
        PlayerPrefs.Save();
    }

    public void PauseGame()
    {
        
         if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if(PlayerPrefs.GetInt("RemoveAds") == 0) {
                ConsoliAds.Instance.ShowInterstitial (2);
            }
        }
        
        PlayButtonSound();
        // This near-zero scale slows the Timer countdown and Invoke delays to a crawl while the
        // pause dialog is open. ResumeGame restores 1.
        Time.timeScale = 0.001f;
        foreach (AudioSource sources in stopAudios)
        {
            sources.enabled = false;
        }
        pauseDailog.gameObject.SetActive(true);
    }

    public void ResumeGame()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        foreach (AudioSource sources in stopAudios)
        {
            sources.enabled = true;
        }
        pauseDailog.gameObject.SetActive(false);
    }

    public void RestartGame()
    {
        PlayButtonSound();
        // Time.timeScale outlives the scene, so it is reset before loading or the new scene would
        // start paused.
        Time.timeScale = 1f;
        pauseDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        StartCoroutine(Loading("GamePlay"));
    }

    public void FreeKillRestart()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        pauseDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        StartCoroutine(Loading("FreeKillMode"));
    }

    public void MainMenu()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        pauseDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        StartCoroutine(Loading("MainMenu"));
    }

    public void NextLevel()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        gameWinDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        // Incremented before the load, so the GamePlay scene reads the next level.
        PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel") + 1);
        StartCoroutine(Loading("GamePlay"));
    }

    /// <summary>
    /// Stores the operation for Update's progress bar, then waits until the scene load finishes.
    /// </summary>
    IEnumerator Loading(string LevelName)
    {
        asyncLevelLoad = SceneManager.LoadSceneAsync(LevelName);
        yield return asyncLevelLoad;
    }

    /// <summary>
    /// Each upgrade costs one coin and raises gunLevel by one with no upper bound. The coin label
    /// refreshes right away, and SetGunLevels shows the new pip.
    /// </summary>
    public void gunUpgrade()
    {
        if (PlayerPrefs.GetInt("coins") >= 1)
        {
            PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins") - 1));
            coinsText.text = PlayerPrefs.GetInt("coins").ToString();
            PlayerPrefs.SetInt("gunLevel", (PlayerPrefs.GetInt("gunLevel") + 1));
            PlayerPrefs.Save();
            SetGunLevels();
            myAudio.PlayOneShot(buyUpgrade);
        }
        else
        {
            myAudio.PlayOneShot(notEnoughMoney);
        }
    }

    public void healthUpgrade()
    {
        if (PlayerPrefs.GetInt("coins") >= 1)
        {
            PlayerPrefs.SetInt("coins", (PlayerPrefs.GetInt("coins") - 1));
            coinsText.text = PlayerPrefs.GetInt("coins").ToString();
            PlayerPrefs.SetInt("healthLevel", (PlayerPrefs.GetInt("healthLevel") + 1));
            PlayerPrefs.Save();
            SetHealthLevels();
            myAudio.PlayOneShot(buyUpgrade);
        }
        else
        {
            myAudio.PlayOneShot(notEnoughMoney);
        }
    }

    /// <summary>
    /// Turns on the first gunLevel objects, capped at the array length. With gunLevel 2 and five
    /// objects, indices 0 and 1 are activated. It only activates and never hides any.
    /// </summary>
    public void SetGunLevels()
    {
        for (int i = 0; i < PlayerPrefs.GetInt("gunLevel") && i < gunLevels.Length; i++)
        {
            gunLevels[i].SetActive(true);
        }
    }

    public void SetHealthLevels()
    {
        for (int i = 0; i < PlayerPrefs.GetInt("healthLevel") && i < healthLevels.Length; i++)
        {
            healthLevels[i].SetActive(true);
        }
    }

    /// <summary>
    /// Requests the video only on mobile. The coin arrives later through RewardedVideoCallBack.
    /// </summary>
    public void ShowRewardedVideo()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
             ConsoliAds.Instance.ShowRewardedVideo(6);
        }
    }

    public void RewardedVideoCallBack()
    {
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 1);
        PlayerPrefs.Save();

        coinsText.text = PlayerPrefs.GetInt("coins").ToString();
    }
}
