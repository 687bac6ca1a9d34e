using UnityEngine;
using UnityStandardAssets.Utility;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using GameAnalyticsSDK;

/// <summary>
/// Scene controller: player health, mission popup and start, win and lose flow; reached through the
/// static instance.
/// </summary>
public class GameManager : MonoBehaviour {

	public GameObject joyStick;
	public GameObject fireBullet;
	public GameObject planeMode;
	public GameObject robotMode;
	public Transform player;
	public float playerHealth;
	public Image playerHealthSlider;
	public Transform mainCam;
	public static GameManager instance;
	public GameObject[] disableControlles;
	public GameObject missionDailog;
	[HideInInspector]
	public bool gameOver;
	[HideInInspector]
	public int currentMissionNumb;
	public Text missionText;
	public GameObject timerObj;
	public GameObject missionStartPoints;
	public GameObject	blast;
	public GameObject[] objectives;
	public GameObject[] disableFireControlles;
	public GameObject[] disableShoot;
	public Transform[] spawnPoints;

	private bool deadOnce=true;
	private bool callOnce = true;
	private Timer TimerRef;
	private UIManager1 UIRef;
	private float startHealth;

	void Start () {

		// instance is set in Start, so other scripts can reach it only after this Start has run.
		instance = this;
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "GamePlay Started");

		gameOver = false;
		TimerRef = GetComponent<Timer> ();
		UIRef = GetComponent<UIManager1> ();

		SetHealthValue ();
		// Starting health is kept for the health bar ratio, e.g. 40 of 85 fills 0.47.
		startHealth = playerHealth;
	}

	//Set player health based on health level
	void SetHealthValue()
	{
		// Any healthLevel other than 1, 2 or 3 leaves the inspector value.
		if (PlayerPrefs.GetInt ("healthLevel") == 3) {
			playerHealth = 100;
		} else if (PlayerPrefs.GetInt ("healthLevel") == 2) {
			playerHealth = 85;
		} else if (PlayerPrefs.GetInt ("healthLevel") == 1) {
			playerHealth = 65;
		}
	}

	//Called when mode change
	public void ChangeCamTarget(Transform newTarget)
	{
		mainCam.GetComponent<SmoothFollow> ().target = newTarget;
		mainCam.GetComponent<SmoothFollow> ().distance = newTarget.GetComponent<CamStats> ().distance;
		mainCam.GetComponent<SmoothFollow> ().height = newTarget.GetComponent<CamStats> ().height;
		mainCam.GetComponent<SmoothFollow> ().rotationDamping = newTarget.GetComponent<CamStats> ().rotationDamping;
		mainCam.GetComponent<SmoothFollow> ().heightDamping = newTarget.GetComponent<CamStats> ().heightDamping;
	}

	//call function from enmies/car/shark to reduce player health
	public void ReducePlayerHealth(float damage)
	{
		playerHealth -= damage;
		playerHealthSlider.GetComponent<Image> ().fillAmount = playerHealth / startHealth;
	
		// deadOnce makes the death sequence run a single time even as damage keeps arriving.
		if (playerHealth <= 0 && deadOnce) {
			deadOnce = false;
			gameOver = true;

			DisableAllControlles ();
			DisableFireControlles ();
			DisableShoots ();

			player.GetComponent<Animator>().SetTrigger ("Dead");
			player.GetComponent<ThirdPersonUserControl> ().enabled = false;
			player.GetComponent<ThirdPersonCharacter> ().enabled = false;
			player.GetComponent<PlayerController> ().enabled = false;
			// The player object must hold all four controllers, or this throws part way through.
			player.GetComponent<PlaneController> ().enabled = false;

			GameObject fire = Instantiate (blast, player.position, player.rotation);
			Destroy (fire, 2f);

			// 3 s delay lets the death animation and blast play before the lose screen.
			Invoke ("LoseDelay", 3);
		}
	}

	//Disable shoots controlles
	void DisableShoots()
	{
		foreach (GameObject obj in disableShoot) {
			obj.SetActive (false);
		}
	}

	//Disable all controlles
	void DisableAllControlles()
	{
		foreach (GameObject obj in disableControlles) {
			obj.SetActive (false);
		}
	}

	//Disable fire controlles
	void DisableFireControlles()
	{
		foreach (GameObject obj in disableFireControlles) {
			obj.GetComponent<ButtonHandler> ().SetUpState ();
		}
	}
	
	//Active mission popup, Called from mission trigger
	public void ActiveMissionDailog(int missionNumb, string missionDesc)
	{
		currentMissionNumb = missionNumb;
		missionText.text = missionDesc;
		missionDailog.SetActive (true);
		// Near-zero time scale practically pauses play while the popup is shown; StartMission and
		// DeActiveMissionDailog set it back to 1.
		Time.timeScale = 0.01f;
	}

	//Desctive mission popup, Called from mission trigger
	public void DeActiveMissionDailog()
	{
		currentMissionNumb = 0;
		missionText.text = " ";
		missionDailog.SetActive (false);
		Time.timeScale = 1;
	}

	//Start mission when player click start button, called from button Start
	public void StartMission()
	{
		missionDailog.SetActive (false);
		Time.timeScale = 1;
		timerObj.SetActive (true);
		TimerRef.StartTimer (300);
		// currentMissionNumb indexes objectives and must be in range.
		objectives [currentMissionNumb].SetActive (true);
		missionStartPoints.SetActive (false);

		// Odd missions use the spawn point before them, even ones the spawn point after, e.g. 3
		// uses 2 and 2 uses 3.
		if (currentMissionNumb % 2 != 0) {
			player.position = spawnPoints [currentMissionNumb - 1].position; //Mode plane 
		} else if (currentMissionNumb % 2 == 0) {
			player.position = spawnPoints [currentMissionNumb + 1].position; //Mode robot
		}

		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Mission " + (currentMissionNumb+1) + " Started");
	}

	//Check game over condition after call from UI, when player kills
	public void updateSubObjective()
	{
		// Restarting the invoke folds a burst of kills into one check a second after the last.
		CancelInvoke ("checkAfterWait");
		Invoke ("checkAfterWait", 1);
	}

	//Check game over condition after short delay from updateSubObjective() call
	void checkAfterWait()
	{
		// The mission is won once its objective has no children left.
		if (objectives [currentMissionNumb].transform.childCount <= 0) //if all enemies killed
		{
			TimerRef.stop = true;
			Invoke ("WinDelay", 3);
		}	
	}

	//Delay to true lose UI
	void LoseDelay()
	{
		GameOver (false);
	}

	//Delay to true Win UI
	void WinDelay()
	{
		GameOver (true);
	}

	//Set game over flag and update UI with status, Called from UI
	public void GameOver(bool status)
	{
		// callOnce lets only the first win or lose reach the UI.
		if (callOnce) {
			callOnce = false;
			UIRef.GameOverUI(status);
		}
	}
}
