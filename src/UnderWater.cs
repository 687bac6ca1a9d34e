/*
 * While a Player-tagged collider stays inside this trigger, it turns on the water and bubble
 * effects and keeps this object's AudioSource playing. Leaving the trigger turns the effects off
 * and stops the sound.
 */
using UnityEngine;

public class UnderWater : MonoBehaviour
{
    public GameObject waterEffect;
    public GameObject bubbleEffect;

    void OnTriggerStay(Collider coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            waterEffect.SetActive(true);
            bubbleEffect.SetActive(true);
            AudioSource waterAudio = GetComponent<AudioSource>();
            // OnTriggerStay fires every physics step, so the clip is started only when it is not
            // already playing.
            if (!waterAudio.isPlaying)
            {
                waterAudio.Play();
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            waterEffect.SetActive(false);
            bubbleEffect.SetActive(false);
            GetComponent<AudioSource>().Stop();
        }
    }
}
