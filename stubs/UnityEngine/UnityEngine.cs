// A stand-in for the Unity engine, the scripts' host: one scene, frames, coroutines, rays against
// unit boxes and resources, with only the members called. It draws nothing and has no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public virtual string name { get; set; }

	/// <summary>
	/// Only null is false here; in Unity a destroyed object also compares false.
	/// </summary>
	public static implicit operator bool(Object o) => (object)o != null;

	/// <summary>
	/// Takes a GameObject out of the scene at once and does nothing for a component, unlike Unity,
	/// which destroys either kind after the current Update loop.
	/// </summary>
	public static void Destroy(Object o) => GameObject.scene.Remove(o as GameObject);

	public static Object Instantiate(Object original)
	{
		// A GameObject copy is a new one with only a Transform, unlike Unity, which copies its
		// components and children.
		Object copy = original is GameObject ? new GameObject() : (Object)original.MemberwiseClone();
		copy.name = original.name + "(Clone)";
		return copy;
	}
}

public class GameObject : Object
{
	public static List<GameObject> scene = new();

	public List<Component> components = new();

	public Transform transform;

	public string tag = "Untagged";

	public bool activeSelf { get; private set; } = true;

	public GameObject()
	{
		scene.Add(this);
		transform = AddComponent<Transform>();
	}

	public GameObject(string name) : this()
	{
		this.name = name;
	}

	// In the scene and active, under parents that are too.
	public bool activeInHierarchy => activeSelf && scene.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

	public void SetActive(bool value) => activeSelf = value;

	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T { gameObject = this };
		components.Add(component);
		return component;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

	public Component[] GetComponentsInChildren(Type type) => components.Where(type.IsInstanceOfType).Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren(type))).ToArray();

	// As the engine calls Update and the contact messages on each script that has them.
	public void SendMessage(string methodName, object value)
	{
		foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
		{
			MethodInfo method = script.GetType().GetMethod(methodName);
			method?.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { value });
		}
	}
}

public class Component : Object
{
	public GameObject gameObject;

	public Transform transform => gameObject.transform;

	public override string name { get => gameObject.name; set => gameObject.name = value; }

	public T GetComponent<T>() => gameObject.GetComponent<T>();

	public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);
}

public class Transform : Component
{
	public Vector3 position;

	public Vector3 localEulerAngles;

	public Transform parent;

	public List<Transform> children = new();

	// Nothing turns here, so the local axes are the world's.
	public Vector3 up => Vector3.up;

	public Transform root => parent == null ? this : parent.root;

	public void Translate(Vector3 translation) => position = position + translation;

	public void SetParent(Transform newParent)
	{
		parent = newParent;
		// The old parent keeps this child in its list, unlike Unity, which moves it.
		newParent.children.Add(this);
	}

	public Transform GetChild(int index) => children[index];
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

	public static Vector3 zero => new Vector3(0f, 0f, 0f);

	public static Vector3 up => new Vector3(0f, 1f, 0f);

	public static Vector3 forward => new Vector3(0f, 0f, 1f);

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public static class Time
{
	public static float deltaTime;

	public static float time;
}

public class MonoBehaviour : Component
{
	public void StartCoroutine(IEnumerator routine) => Application.Resume(routine);

	public static void print(object message) => Console.WriteLine(message);
}

public class WaitForSeconds
{
	public float seconds;

	public WaitForSeconds(float seconds)
	{
		this.seconds = seconds;
	}
}

public static class Application
{
	// The scene builder of each level, registered by the host.
	public static Dictionary<int, Action> levels = new();

	public static int loadedLevel;

	static int pending = -1;

	static List<(IEnumerator routine, float wake)> waiting = new();

	// The scene is emptied and built again at the end of the frame.
	public static void LoadLevel(int index) => pending = index;

	internal static void Resume(IEnumerator routine)
	{
		if (routine.MoveNext())
		{
			// Every yield must be a WaitForSeconds; a null or any other yield throws here, where
			// Unity accepts it.
			waiting.Add((routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
		}
	}

	public static void RunFrame(float length)
	{
		Time.deltaTime = length;
		Time.time += length;
		GameObject.scene.Where(o => o.activeInHierarchy).ToList().ForEach(o => o.SendMessage("Update", null));
		List<(IEnumerator routine, float wake)> due = waiting.Where(w => w.wake <= Time.time).ToList();
		waiting.RemoveAll(due.Contains);
		due.ForEach(w => Resume(w.routine));
		if (pending >= 0)
		{
			GameObject.scene.Clear();
			waiting.Clear();
			loadedLevel = pending;
			pending = -1;
			levels[loadedLevel]();
		}
	}
}

public struct RaycastHit
{
	public Transform transform;
}

public static class Physics
{
	// Each enabled collider is a unit box around its object; one that holds the ray's start is skipped.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
	{
		hitInfo = default;
		foreach (Collider collider in GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled))
		{
			Vector3 box = collider.transform.position;
			float enter = 0f;
			float exit = maxDistance;
			Slab(origin.x - box.x, direction.x, ref enter, ref exit);
			Slab(origin.y - box.y, direction.y, ref enter, ref exit);
			Slab(origin.z - box.z, direction.z, ref enter, ref exit);
			if (enter > 0f && enter <= exit)
			{
				maxDistance = enter;
				hitInfo.transform = collider.transform;
			}
		}
		return hitInfo.transform != null;
	}

	// Narrows the ray to the stretch between the box's faces on one axis.
	static void Slab(float start, float direction, ref float enter, ref float exit)
	{
		float a = (-0.5f - start) / direction;
		float b = (0.5f - start) / direction;
		enter = Math.Max(enter, Math.Min(a, b));
		exit = Math.Min(exit, Math.Max(a, b));
	}
}

public static class Debug
{
	public static void DrawRay(Vector3 start, Vector3 direction)
	{
	}
}

public static class Resources
{
	// A file of that path, with any extension, in the Resources folder beside the program.
	public static Object Load(string path, Type systemTypeInstance)
	{
		string folder = Path.GetDirectoryName(Path.Combine(AppContext.BaseDirectory, "Resources", path));
		if (!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length == 0)
		{
			return null;
		}
		// Gives a new empty object of that type named after the file, where Unity returns the
		// asset's content.
		Object asset = (Object)Activator.CreateInstance(systemTypeInstance);
		asset.name = Path.GetFileName(path);
		GameObject.scene.Remove(asset as GameObject);
		return asset;
	}
}

public class Texture : Object
{
}

public class Shader : Object
{
	/// <summary>
	/// Always gives a shader, even for an unknown name, where Unity returns null.
	/// </summary>
	public static Shader Find(string name) => new Shader { name = name };
}

public class Material : Object
{
	public Shader shader;

	public Texture mainTexture;

	public Material(Shader shader)
	{
		this.shader = shader;
	}
}

public class Renderer : Component
{
	public Material material;
}

public static class PlayerPrefs
{
	/// <summary>
	/// Held in memory for the run only, while Unity stores them on disk.
	/// </summary>
	static Dictionary<string, int> values = new();

	public static int GetInt(string key, int defaultValue) => values.GetValueOrDefault(key, defaultValue);

	public static void SetInt(string key, int value) => values[key] = value;

	public static void DeleteAll() => values.Clear();
}

public enum RigidbodyConstraints
{
	None,
	FreezeAll
}

public class Rigidbody : Component
{
	public bool isKinematic;

	public RigidbodyConstraints constraints;
}

public class Collider : Component
{
	public bool enabled = true;

	public bool isTrigger;
}

public class WheelCollider : Collider
{
}

public class Collision
{
	public GameObject gameObject;
}

public class AudioSource : Component
{
	public bool isPlaying;

	/// <summary>
	/// isPlaying stays true from then on; in Unity it turns false when the clip ends.
	/// </summary>
	public void Play() => isPlaying = true;
}
