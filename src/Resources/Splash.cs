/*
 * OnFinished sets the target frame rate to 1, then loads build scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    public void OnFinished()
    {
        Application.targetFrameRate = 1;
        SceneManager.LoadScene(1);
    }
}
