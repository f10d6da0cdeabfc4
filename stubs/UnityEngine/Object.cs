// A stand-in for the Unity engine: objects, components and transforms of one static scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool alive => !destroyed;

		public static implicit operator bool(Object o) => o != null && o.alive;

		public static void Destroy(Object obj)
		{
			// Marks the object dead at once, while Unity delays destruction until after the
			// current update loop.
			obj.destroyed = true;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children)
				{
					Destroy(child.gameObject);
				}
			}
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = ((GameObject)(Object)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Scene.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		public Transform transform => GetComponent<Transform>();
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			// Only the flag changes: no OnEnable or OnDisable is called, unlike Unity.
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake does not run here until Scene.Begin, unlike Unity, which calls it inside
			// AddComponent on an active object.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name)
		{
			return Scene.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o);
		}

		// A memberwise copy of the object, its components and its children, put into the scene.
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = (GameObject)MemberwiseClone();
			copy.components = components.Select(c => c.CopyTo(copy)).ToList();
			copy.transform.children = new List<Transform>();
			copy.transform.parent = parent;
			Scene.objects.Add(copy);
			foreach (Transform child in transform.children)
			{
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		internal override bool alive => gameObject.alive;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component CopyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool begun;

		internal override Component CopyTo(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
			copy.begun = false;
			return copy;
		}

		// Runs the named method; one that returns an IEnumerator runs to its first yield now and
		// then one step a frame.
		public void StartCoroutine(string methodName)
		{
			if (Scene.Call(this, methodName) is System.Collections.IEnumerator routine && routine.MoveNext())
			{
				Scene.coroutines.Add((this, methodName, routine));
			}
		}

		public void StopCoroutine(string methodName)
		{
			Scene.coroutines.RemoveAll(c => c.Item1 == this && c.Item2 == methodName);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Vector3 angles;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		// A child follows its parent's flip: x mirrored while the parent faces left.
		Vector3 Mirrored(Vector3 v)
		{
			if (parent.localScale.x < 0 || parent.eulerAngles.y == 180)
			{
				v.x = -v.x;
			}
			return v;
		}

		public Vector3 position
		{
			// Only the x mirroring of a flipped parent applies; Unity also applies the parent's
			// rotation and scale.
			get => parent == null ? localPosition : parent.position + Mirrored(localPosition);
			set => localPosition = parent == null ? value : Mirrored(value - parent.position);
		}

		public Vector3 eulerAngles
		{
			get => angles;
			set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
		}

		static float Wrap(float degrees)
		{
			return degrees - 360f * Mathf.Floor(degrees / 360f);
		}

		public Quaternion rotation
		{
			get => new Quaternion { eulerAngles = eulerAngles };
			set => eulerAngles = value.eulerAngles;
		}

		public Transform Find(string name)
		{
			// Matches only direct children by name, unlike Unity, which also accepts a path such
			// as "a/b".
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}
	}
}
