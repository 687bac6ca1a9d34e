using UnityEngine;

/// <summary>
/// MissionText will show on trigger on each boxes
/// It need to be register with boxe and send the data to GameManager
/// </summary>
public class StartMission : MonoBehaviour
{
    public string missionText;
    public int missionNumb;
	// Use this for initialization
	void Start ()
    {
		
	}
    /// <summary>
    /// Shows the mission dialog every time the player enters, with no check for missions already
    /// started.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            GameManager.instance.ActiveMissionDailog(missionNumb, missionText);
        }
    }
}
