/*
 * Counts down from the value given to StartTimer and shows the remainder as a fill ratio on an
 * image. Each frame while not stopped, it subtracts frame time and splits the remainder into whole
 * minutes and seconds, each padded to two digits. When the remainder drops below zero, it stops
 * and reports a loss through GameManager. Because stop starts true, Update does nothing until
 * StartTimer is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Image timeSlider;

    float minutes;
    float seconds;
    string minuteText;
    string secondsText;
    float totalTime;

    public float timeLeft = 300;
    public bool stop = true;
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Resets both the remaining time and the fill reference, then lets Update count.
    /// </summary>
    public void StartTimer(float from) {
        stop = false;
        timeLeft = from;     
        totalTime = from;   
    }

    // Update is called once per frame
    void Update()
    {
        if (stop) return;
        timeLeft -= Time.deltaTime;

        // With 125.7 seconds left, minutes is 2 and seconds is 5, giving "02" and "05".
        minutes = Mathf.Floor(timeLeft / 60);
        seconds = Mathf.Floor(timeLeft % 60);

        if(seconds > 59) seconds = 59;

        // Minutes go negative as soon as timeLeft is below zero, since Floor(-0.01 / 60) is -1.
        // Seconds is also -1 then, so both are zeroed before being formatted.
        if (minutes < 0)
        {
            stop = true;
            minutes = 0;
            seconds = 0;
            GameManager.instance.gameOver = true;
            GameManager.instance.GameOver(false);
        }

        if (minutes < 10)
        {
            minuteText = "0" + minutes;
        }
        else
        {
            minuteText = minutes.ToString();
        }

        if (seconds < 10)
        {
            secondsText = "0" + seconds;
        }
        else
        {
            secondsText = seconds.ToString();
        }

        // The fill ratio uses totalTime, the value passed to StartTimer. With 300 and 150 left,
        // fill is 0.5.
        timeSlider.fillAmount = timeLeft / totalTime;
    }
}
