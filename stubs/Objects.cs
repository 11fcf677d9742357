// A stand-in for the Unity engine, written from what the level scripts call: the scene's objects,
// their components and messages. It is not Unity.
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		// A copy of the object, its components copied field by field, at the given place.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			foreach (var component in source.components.Where(c => !(c is Transform))) {
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour) ((MonoBehaviour)clone).started = false;
				copy.components.Add(clone);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Console.WriteLine("create " + copy.name + " at " + position);
			return copy;
		}
	}

	public class GameObject : Object {
		// The loaded scene: every object made since the last level load.
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		bool shown = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public bool active {
			get { return shown; }
			set {
				if (value != shown) Console.WriteLine((value ? "show " : "hide ") + name);
				shown = value;
			}
		}

		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }

		public Component AddComponent(Type type) {
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public static GameObject Find(string name) { return scene.FirstOrDefault(o => o.active && o.name == name); }

		public static GameObject FindWithTag(string tag) { return scene.FirstOrDefault(o => o.active && o.tag == tag); }

		// Calls the method, public or not, on each script of the object; none that has it is no error.
		public void SendMessage(string methodName, SendMessageOptions options) {
			foreach (var script in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(script, methodName);
		}

		public override string ToString() { return name; }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string name { get { return gameObject.name; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Animation animation { get { return gameObject.animation; } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		// The components of this object and of every object below it.
		public Component[] GetComponentsInChildren(Type type) {
			return GameObject.scene.Where(o => o.transform.IsChildOf(transform)).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	// Parents carry their children's positions along, not their rotations.
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		Transform parentTransform;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// A new parent keeps the object where it stands.
		public Transform parent {
			get { return parentTransform; }
			set {
				var standing = position;
				parentTransform = value;
				position = standing;
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void LookAt(Vector3 point) {
			rotation = Quaternion.FromToRotation(Vector3.forward, point - position);
			Console.WriteLine(name + " turns to face " + point);
		}

		public bool IsChildOf(Transform ancestor) {
			for (var step = this; step != null; step = step.parent)
				if (step == ancestor) return true;
			return false;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) { Engine.Resume(routine); }
	}
}
