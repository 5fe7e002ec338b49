/*
 * Connects Unity to the current Android activity through JNI: Awake fetches the activity from
 * UnityPlayer, keeps this object across scene loads, then calls the activity's GameStart and
 * ContactUsControl. The other methods call Java methods of the same name, and the Backspace or
 * Escape key triggers Quit.
 */
using UnityEngine;

public class AndroidInterface : SingletonMonoBehaviour<AndroidInterface>
{
    AndroidJavaClass jc;
    AndroidJavaObject jo;

    System.Action onAdPlayed;

    public static bool contactUsControl;
    
    protected override void Awake()
    {
        base.Awake();

        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Every later jo.Call depends on this activity reference.
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        DontDestroyOnLoad(gameObject);
        
        GameStart();
        ContactUsControl();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace)  || Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }
    }

    public void GameStart()
    {
        jo.Call("GameStart");
    }

    public void GameFinish()
    {
        jo.Call("GameFinish");
    }

    public void Quit()
    {
        jo.Call("Quit");
    }

    public void PlayAd(System.Action onAdPlayed)
    {
        this.onAdPlayed = onAdPlayed;

        jo.Call("PlayAd");
    }

    public void OnAdPlayed()
    {
        // Runs the callback saved by the latest PlayAd, since each PlayAd call replaces the stored
        // one.
        onAdPlayed.Invoke();
    }
	
	public void ContactUsControl()
	{
        // The result goes into a static field, so it can be read without the instance.
        contactUsControl = jo.Call<bool>("ContactUsControl");
	}
}
