using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game from the splash, as the example does, from a fresh state: scene, time, saved settings and the
// scripts' statics. Commands are the example's own, so a button answers only while a player could press it.
static class Play
{
    public static void Start(params (string key, int value)[] prefs)
    {
        Start(false, prefs);
    }

    public static void Start(bool contactUs, params (string key, int value)[] prefs)
    {
        Scenes.Register();
        EngineLoop.Reset();
        GameManager.LostLevel = false;
        GameManager.PositionsLost = 0;
        GameManager.patternNum.Clear();
        AndroidInterface.contactUsControl = false;
        GameActivity.contactUs = contactUs;
        foreach ((string key, int value) in prefs)
        {
            if (key == "BestR")
            {
                PlayerPrefs.SetFloat(key, value);
            }
            else
            {
                PlayerPrefs.SetInt(key, value);
            }
        }
        SceneManager.LoadScene(0);
        for (int i = 0; i < 100 && EngineLoop.activeScene != 1; i++)
        {
            EngineLoop.Frame();
        }
    }

    public static void Press(params string[] command)
    {
        Program.Command(command);
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    public static GameManager Game
    {
        get { return Object.FindObjectOfType<GameManager>(); }
    }

    public static Transform Player
    {
        get { return GameObject.Find("Player").transform; }
    }

    public static Transform Runner(string name)
    {
        return GameObject.Find(name).transform;
    }

    // Puts a runner on the finish line, for the physics step to find it there.
    public static void Cross(Transform runner)
    {
        runner.position = Game.FinishLine.transform.position + new Vector3(0, 0.5f, 0);
        EngineLoop.Frame();
        EngineLoop.Frame();
    }

    // Plays until the race ends or the time runs out.
    public static void Race(float seconds)
    {
        for (int i = 0; i < seconds / EngineLoop.FixedStep && Time.timeScale > 0; i++)
        {
            EngineLoop.Frame();
        }
    }

    public static string Place(Transform runner)
    {
        return runner.Find("Label/Place").GetComponent<Text>().text;
    }

    public static bool Crowned(Transform runner)
    {
        return runner.Find("Body/Crown").gameObject.activeSelf;
    }
}
