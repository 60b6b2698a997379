using System.Reflection;
using UnityEngine;

// What an NGUI button's message component held in the scene: the object and the message a click sends.
public class ButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
}

// Helpers the level builders share: objects, widgets and buttons made in code, as the scenes held them.
public static class Scene
{
	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		if (!active) go.SetActive(false);
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	// A button whose click sends functionName to target (NGUI passes the button itself).
	public static GameObject Button(string name, GameObject parent, GameObject target, string functionName, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<UIButton>();
		go.AddComponent<BoxCollider>();
		ButtonMessage message = go.AddComponent<ButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return go;
	}

	// A trigger box with a tag, as the track's colliders were.
	public static GameObject Trigger(string name, string tag, GameObject parent, Vector3 position, Vector3 size)
	{
		GameObject go = Obj(name, parent);
		go.tag = tag;
		go.transform.position = position;
		go.transform.localScale = size;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	// An inspector value the scene held in a serialized private field.
	public static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}

	public static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	public static ParticleSystem Particles(string name, GameObject parent)
	{
		return Add<ParticleSystem>(name, parent);
	}

	// Clicks the button at that path, as NGUI did through its collider: false when no active, clickable button stands there.
	public static bool Click(string path)
	{
		GameObject go = GameObject.Find(path);
		ButtonMessage message = go == null ? null : go.GetComponent<ButtonMessage>();
		if (message == null || !go.collider.enabled) return false;
		message.target.SendMessage(message.functionName, go, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
