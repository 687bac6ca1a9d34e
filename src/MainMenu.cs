/*
 * Runs the main menu: shows ads on mobile unless ads were removed, routes button clicks to a click
 * sound plus purchase, restore or store-page actions, and on Play loads the gameplay scene
 * asynchronously while a loading bar tracks progress. PlayButton stores the load operation that
 * FixedUpdate reads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class MainMenu : MonoBehaviour {

	public Transform LoadingDailog;
	public AudioClip startBtnSound;
	public Image loadingSlider;
	[HideInInspector]
	public AsyncOperation asyncLevelLoad;

	private AudioSource myAudio;

	void Start () {
		myAudio = GetComponent<AudioSource>();
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Main Menu");

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
		// An unset RemoveAds key reads as 0, so ads show until the key is set nonzero.
		if (PlayerPrefs.GetInt("RemoveAds") == 0) {
			ConsoliAds.Instance.ShowInterstitial (0);
			ConsoliAds.Instance.ShowBanner (0);				
		}				
		}

		// Keeps the screen from dimming while the menu is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	//used when async is loading from play button
	void FixedUpdate () 
	{
		try {
			// Null until PlayButton starts the load, so the bar stays untouched before then.
			if(asyncLevelLoad!=null)
			loadingSlider.fillAmount = Mathf.Clamp(asyncLevelLoad.progress, 0f, 1f);
		}   catch  (System.NullReferenceException) { 
			Debug.Log("Async not loaded!"); 
		}
	}

	void PlayButtonSound()
	{
		myAudio.Play ();
	}

	public void PlayButton()
	{
		myAudio.PlayOneShot (startBtnSound);
		LoadingDailog.gameObject.SetActive (true);

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
		if (PlayerPrefs.GetInt("RemoveAds") == 0) {
				ConsoliAds.Instance.HideBanner ();
		}		
		}

		StartCoroutine (Loading ("GamePlay"));
	}

	public void RestoreButton()
	{
		PlayButtonSound ();
		GSF_InAppController.Instance.RestorePurchases ();
	}

	public void RemoveAdsButton()
	{
		PlayButtonSound ();
		GSF_InAppController.Instance.BuyInAppProduct (0);
	}

	public void MoreGamesButton()
	{
		PlayButtonSound ();
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
	}

	public void RateUsButton()
	{
		PlayButtonSound ();
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.robotgame");
	}
		
	IEnumerator Loading(string LevelName)
	{
				// Stored in the field rather than a local so FixedUpdate can read its progress.
				asyncLevelLoad = Application.LoadLevelAsync (LevelName);
				yield return asyncLevelLoad;
	}

}
