// Stand-in for the Unity engine: the frame loop that the host drives, the scenes that it registers by build index,
// destruction at the end of a frame, and the clone of a hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FixedStep = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Object> doomed = new List<Object>();
        static int pendingScene = -1;
        static bool loading;

        public static bool running { get; private set; } = true;
        public static int activeScene { get; private set; } = -1;

        public static void AddScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        // Back to an empty world: no objects, time at zero, no saved settings, no keys, a new activity.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                Remove(go);
            }
            doomed.Clear();
            pendingScene = activeScene = -1;
            running = true;
            Time.timeScale = 1;
            Time.time = Time.deltaTime = 0;
            PlayerPrefs.DeleteAll();
            Input.EndFrame(true);
            GameActivity.calls.Clear();
            GameActivity.contactUs = false;
        }

        public static void Frame()
        {
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled && s.awoken && !s.started))
            {
                script.started = true;
                script.Message("Start");
            }
            // Each frame advances by one fixed step times timeScale, with exactly one FixedUpdate
            // and physics step. In Unity, deltaTime follows the clock and FixedUpdate can run
            // several times, or not at all, in a frame.
            float dt = FixedStep * Time.timeScale;
            Time.deltaTime = dt;
            if (dt > 0)
            {
                Call("FixedUpdate");
                Physics.Step(dt);
            }
            Time.time += dt;
            Call("Update");
            foreach (MonoBehaviour script in Scripts())
            {
                script.RunTimers();
            }
            Call("LateUpdate");
            Input.EndFrame(false);
            foreach (Object obj in doomed.ToList())
            {
                if (obj is GameObject go)
                {
                    go.transform.SetParent(null, false);
                    Remove(go);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
            }
            doomed.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FixedStep) && running; i++)
            {
                Frame();
            }
        }

        internal static void Quit()
        {
            running = false;
        }

        internal static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        internal static List<GameObject> Objects()
        {
            return objects.ToList();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            doomed.Add(obj);
        }

        // Runs a script's code; an exception is logged and the game goes on, as in Unity.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                string where = (cause.StackTrace ?? "").Split('\n')[0].Trim();
                Console.Error.WriteLine("[exception] " + cause.GetType().Name + ": " + cause.Message + " " + where);
            }
        }

        // Awake, once, for the scripts of an object and its children that are now active.
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                script.Message("Awake");
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object target && map.TryGetValue(target, out Object mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            // Only the world position is set back here. Unity's Instantiate in world space keeps
            // the original's world rotation as well.
            if (worldPositionStays)
            {
                copy.transform.position = original.transform.position;
            }
            Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { layer = original.layer, tag = original.tag, active = original.activeSelf };
            copy.transform.CopyPose(original.transform);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                Component clone = (Component)component.CloneShallow();
                clone.gameObject = copy;
                clone.AfterClone();
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void Load(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject root in objects.Where(go => go.transform.parent == null && !go.keptOnLoad).ToList())
            {
                Remove(root);
            }
            loading = true;
            scenes[buildIndex]();
            loading = false;
            activeScene = buildIndex;
            foreach (GameObject root in objects.Where(go => go.transform.parent == null).ToList())
            {
                Wake(root);
            }
        }

        static void Remove(GameObject go)
        {
            go.destroyed = go.transform.destroyed = true;
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().ToList();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour script in Scripts().Where(s => s.enabled && s.started))
            {
                script.Message(message);
            }
        }
    }
}
