// Stand-in for the Unity engine: camera, animator, particles, sprites and the UI components. Nothing is drawn:
// each keeps the state that the scripts set, so that the host can show it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetTrigger(string name) { parameters[name] = true; }

        public void Rebind()
        {
            parameters.Clear();
        }

        /// <summary>
        /// An empty body: the call changes nothing here, unlike Unity's Animator.Play, which
        /// switches to the named state.
        /// </summary>
        public void Play(int stateNameHash)
        {
        }

        internal override void AfterClone()
        {
            parameters = new Dictionary<string, object>(parameters);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.LoadScene(sceneBuildIndex);
        }
    }
}
