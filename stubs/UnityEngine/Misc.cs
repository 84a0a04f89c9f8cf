// Stand-in for the rest of Unity that the game calls: time, input, log, scenes, UI text, plain components.
namespace UnityEngine
{
	public class Rigidbody : Component { }
	public class Camera : Component { }

	public class Animator : Component
	{
		readonly Dictionary<string, float> floats = new();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats[name];
	}

	public class SerializeField : Attribute { }

	public enum KeyCode { S, W, Space }

	public static class Time
	{
		public static float deltaTime = 1 / 60f;
		public static int frameCount { get; internal set; }
	}

	// The stand-in's input for one frame.
	public static class Input
	{
		public static readonly HashSet<KeyCode> held = new(), pressed = new();
		public static float mouseX;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : 0;
	}

	// Unity's player log.
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Log(message);
	}

	public static class Application
	{
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Loads at the end of the frame.
		public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}
}

namespace UnityEngine.Scripting
{
	public class PreserveAttribute : Attribute { }
}
