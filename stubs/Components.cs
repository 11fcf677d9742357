// A stand-in for the Unity engine, written from what the level scripts call: cameras, sound,
// animation, the screen's GUI and ray casts against sphere colliders. It is not Unity; what the
// engine would show or play is printed, a line each.
using System;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public static Camera main {
			get {
				var camera = GameObject.FindWithTag("MainCamera");
				return camera == null ? null : (Camera)camera.GetComponent(typeof(Camera));
			}
		}
	}

	public class AudioClip : Object {
		public string name;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play() { Console.WriteLine("play " + clip.name); }
		public void Stop() { Console.WriteLine("stop " + clip.name); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("play " + clip.name); }
	}

	public class Animation : Behaviour {
		public void Play(string animation) { Console.WriteLine("animation " + animation); }
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Light : Behaviour { }

	public struct LayerMask { }

	public class GUIText : Behaviour {
		public string text = "";
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset;
		public bool HitTest(Vector2 screenPosition) { return pixelInset.Contains(screenPosition); }
	}

	public class SphereCollider : Component {
		public float radius = 0.5f;
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public Transform transform;
	}

	public static class Physics {
		// The nearest collider of an active object that the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			var ray = direction.normalized;
			var nearest = maxDistance;
			var found = false;
			foreach (var sphere in GameObject.scene.Where(o => o.active).Select(o => o.GetComponent(typeof(SphereCollider))).OfType<SphereCollider>()) {
				var toCenter = sphere.transform.position - origin;
				var along = Vector3.Dot(toCenter, ray);
				var halfChordSquared = sphere.radius * sphere.radius - (Vector3.Dot(toCenter, toCenter) - along * along);
				if (halfChordSquared < 0) continue;
				var distance = along - (float)Math.Sqrt(halfChordSquared);
				if (distance < 0 || distance > nearest) continue;
				nearest = distance;
				found = true;
				var point = origin + ray * distance;
				hitInfo = new RaycastHit { point = point, normal = (point - sphere.transform.position).normalized, transform = sphere.transform };
			}
			return found;
		}
	}
}
