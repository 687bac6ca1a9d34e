using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class StartNextScene : MonoBehaviour
{
    public int mNextScene = 1;   //set the next scene to load (in the inspector)
    public float mPlaySceneInSeconds = 6; // set the time for playing this scene (in the inspector)

    void Start()
    {
        StartCoroutine(PlayScene());  //set up a coroutine to move to the next scene
    }

    /// <summary>
    /// Loads the scene by build index after the delay; the index must exist in the build settings.
    /// </summary>
    IEnumerator PlayScene()
    {
        yield return new WaitForSeconds(mPlaySceneInSeconds);  //wait for mPlaySceneInSeconds seconds before loading the next scene
        SceneManager.LoadScene(mNextScene);  //Goes to the next scene set in mNextScene
    }
}
