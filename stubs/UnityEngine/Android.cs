// Stand-in for the Unity engine's Android bridge, and for the game's Android activity, which this project does not
// hold: its calls are printed, Quit closes the game, PlayAd stands in for the rewarded ad service.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args)
        {
        }

        public virtual T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            object value = className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? new GameActivity() : null;
            return (T)value;
        }
    }

    // The game's Android activity, as the scripts see it through UnityPlayer.currentActivity.
    public class GameActivity : AndroidJavaObject
    {
        // What ContactUsControl answers; set by the host or a test.
        public static bool contactUs;
        public static readonly List<string> calls = new List<string>();

        public override void Call(string methodName, params object[] args)
        {
            Record(methodName);
            if (methodName == "Quit")
            {
                EngineLoop.Quit();
            }
            else if (methodName == "PlayAd")
            {
                Console.WriteLine("[activity] a rewarded ad played to its end");
                GameObject.Find("AndroidInterface").SendMessage("OnAdPlayed");
            }
        }

        public override T Call<T>(string methodName, params object[] args)
        {
            Record(methodName);
            object answer = methodName == "ContactUsControl" ? contactUs : (object)default(T);
            return (T)answer;
        }

        static void Record(string methodName)
        {
            calls.Add(methodName);
            Console.WriteLine("[activity] " + methodName);
        }
    }
}
