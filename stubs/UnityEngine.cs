// Stand-in for the Unity engine, which is not part of this project: only the members that src/ and the
// example call, under Unity's own names and signatures, so that src/ compiles against the real engine too.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        // Read-only in Unity; settable here so that the example and the tests point it at a folder.
        public static string dataPath { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class Transform
    {
        public Vector3 position { get; set; }
    }

    public class GameObject
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        public string name { get; set; }
        public Transform transform { get; } = new Transform();

        // Creates the component and wakes it, as Unity does.
        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        private static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        // Loads at once: the scene becomes the active one, then sceneLoaded is raised.
        public static void LoadScene(string sceneName)
        {
            // In Unity the load completes on the next frame, so sceneLoaded is not raised within
            // the call.
            activeScene = new Scene { name = sceneName };
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}
