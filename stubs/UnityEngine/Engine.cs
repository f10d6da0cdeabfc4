// A stand-in for the Unity engine: time, input, log, camera, animator, audio, particles, inspector
// attributes, events, and the scene that the host runs one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => 0.02f;
	}

	public enum KeyCode { None, F }

	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		// The host says what is held from now on: buttons, and keys by their KeyCode name.
		public static void Hold(params string[] names)
		{
			pressed = new HashSet<string>(names.Where(n => !held.Contains(n)));
			held = new HashSet<string>(names);
		}

		public static void SetAxis(string name, float value) => axes[name] = value;
		public static bool GetButton(string buttonName) => held.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
		public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);

		internal static void EndFrame() => pressed.Clear();

		internal static void Reset()
		{
			Hold();
			axes.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class Camera : Behaviour
	{
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
	}

	public struct AnimatorStateInfo
	{
		public bool IsName(string name) => name == "Idle";
	}

	// No clips play here, so the state is always Idle; the triggers set are kept for the host to read.
	public class Animator : Behaviour
	{
		public List<string> triggers = new List<string>();

		public void SetTrigger(string name) => triggers.Add(name);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		bool started;

		public void Play() => isPlaying = started = true;
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = started;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class SpaceAttribute : Attribute { }

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	// The scene the host builds, and the one method that runs a frame in Unity's order.
	public static class Scene
	{
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour, string, IEnumerator)> coroutines = new List<(MonoBehaviour, string, IEnumerator)>();
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

		// Calls a script's method by name; as in Unity, an exception is logged and the frame goes on.
		internal static object Call(MonoBehaviour behaviour, string method, params object[] args)
		{
			MethodInfo m = behaviour.GetType().GetMethod(method, Any);
			try
			{
				return m == null || !behaviour ? null : m.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
			}
			catch (Exception e)
			{
				Debug.Log($"{e.GetType().Name}: {e.Message} ({behaviour.GetType().Name}.{method})");
				return null;
			}
		}

		internal static void Send(GameObject target, string message, object arg)
		{
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray())
			{
				Call(b, message, arg);
			}
		}

		// Awake, then Start, for the behaviours of active objects that have not begun.
		public static void Begin()
		{
			MonoBehaviour[] fresh = Behaviours().Where(b => !b.begun).ToArray();
			foreach (MonoBehaviour b in fresh)
			{
				b.begun = true;
				Call(b, "Awake");
			}
			foreach (MonoBehaviour b in fresh)
			{
				Call(b, "Start");
			}
		}

		public static void Step()
		{
			Begin();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled))
			{
				Call(b, "FixedUpdate");
			}
			Physics2D.Step();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled))
			{
				Call(b, "Update");
			}
			foreach (var c in coroutines.ToArray())
			{
				if (!c.Item1 || !c.Item3.MoveNext())
				{
					coroutines.Remove(c);
				}
			}
			objects.RemoveAll(o => !o);
			Input.EndFrame();
		}

		public static void Clear()
		{
			objects.Clear();
			coroutines.Clear();
			Physics2D.Clear();
			Input.Reset();
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action calls;

		public void AddListener(Action call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}

	public class UnityEvent<T0>
	{
		Action<T0> calls;

		public void AddListener(Action<T0> call) => calls += call;
		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}
}
