// Stand-in for the engine's host side, for example/ and tests/ only: scene builders, prefabs,
// frames, input and messages, as the engine's player would give them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Forgets every object, scene, input and time; PlayerPrefs are read again from dataPath.
        /// Random is seeded alike at every start, so a run repeats.
        /// </summary>
        public static void Reset(string dataPath)
        {
            Loop.Reset();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Random.rng = new System.Random(0);
            Application.targetFrameRate = -1;
            Application.quit = false;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Unload();
            Input.keys.Clear();
            Input.axes.Clear();
            Input.touches = new Touch[0];
            LayerMask.layers.Clear();
            GUI.labels.Clear();
        }

        public static void RegisterScene(string name, Action build)
        {
            Loop.scenes[name] = build;
        }

        /// <summary>
        /// Runs build with Awake and OnEnable held back until it returns.
        /// </summary>
        public static void Build(Action build)
        {
            Loop.Build(build);
        }

        /// <summary>
        /// Takes the hierarchy out of every scene: never found, updated, awakened or destroyed by a load.
        /// </summary>
        public static GameObject Prefab(GameObject root)
        {
            Loop.roots.Remove(root);
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                t.gameObject.prefab = true;
            }
            return root;
        }

        public static void LoadFirstScene(string name)
        {
            Loop.LoadScene(name);
        }

        public static void Frame(float realStep)
        {
            Loop.Frame(realStep);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                Input.keys.Add(key);
            }
            else
            {
                Input.keys.Remove(key);
            }
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
        }

        public static void SetLayer(string name, int layer)
        {
            LayerMask.layers[name] = layer;
        }

        public static void SendToAll(string method, object arg)
        {
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Loop.Call(mb, method, arg);
            }
        }

        public static bool QuitCalled { get { return Application.quit; } }

        public static IEnumerable<GameObject> Roots { get { return Loop.roots.ToArray(); } }

        public static IList<string> Labels { get { return GUI.labels.ToList(); } }

        /// <summary>
        /// Exceptions the scripts threw, as the engine's console would log them.
        /// </summary>
        public static IList<string> Errors { get { return Loop.errors; } }
    }
}
