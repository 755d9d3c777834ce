// Stand-in for Unity's UI, events and scene management (namespaces UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement), and the two namespaces the scripts only import (UnityEngine.Advertisements,
// UnityEngine.Serialization). Plain code written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public abstract class UnityEvent<T0> { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are builders that the host registers under the scene's name. LoadScene replaces the scene at
    /// the end of the frame; LoadSceneAsync makes progress each frame and replaces it once at 0.9.
    /// </summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string next;
        static AsyncOperation loading;
        public static string activeScene { get; private set; }

        public static void Register(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => next = name;
        public static AsyncOperation LoadSceneAsync(string name) => loading = new AsyncOperation { scene = name };

        internal static void Forget() => (next, loading) = (null, null);

        internal static void EndOfFrame()
        {
            if (loading != null)
            {
                if (loading.progress >= 0.9f)
                {
                    loading.progress = 1;
                    loading.isDone = true;
                    next = loading.scene;
                    loading = null;
                }
                else loading.progress = Math.Min(0.9f, loading.progress + 0.1f);
            }
            if (next == null) return;
            activeScene = next;
            next = null;
            EngineLoop.Load(scenes[activeScene]);
            Console.WriteLine("[scene] " + activeScene);
        }
    }
}

namespace UnityEngine.Advertisements
{
    // Imported by UIController; nothing in it is used.
    internal static class Unused { }
}

namespace UnityEngine.Serialization
{
    // Imported by HeroData; nothing in it is used.
    internal static class Unused { }
}
