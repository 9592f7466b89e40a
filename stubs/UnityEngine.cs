// Stand-in for the Unity engine: the values, objects and components that the game's scripts call, in a flat world.
// A transform turns about the up axis only and keeps its own world position; the ground is the plane y = 0;
// a Collider is a sphere. Nothing is drawn and no contacts are simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		public Vector3 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return a + -b; }
		public static Vector3 operator -(Vector3 a){ return a * -1; }
		public static Vector3 operator *(Vector3 a, float d){ return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d){ return a * (1 / d); }
		public static float Dot(Vector3 a, Vector3 b){ return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance(Vector3 a, Vector3 b){ return (a - b).magnitude; }
		public override string ToString(){ return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	// A turn about the up axis, the only one in this world.
	public struct Quaternion {
		float angle;
		/// <summary>
		/// This stub ignores the axis and always turns about y, while Unity's AngleAxis turns about
		/// the given axis.
		/// </summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis){ return new Quaternion { angle = angle }; }
		public static Vector3 operator *(Quaternion q, Vector3 v){
			double r = q.angle * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c + v.z * s), v.y, (float)(v.z * c - v.x * s));
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color white = new Color { r = 1, g = 1, b = 1, a = 1 }, red = new Color { r = 1, a = 1 };
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask){ return mask.value; }
	}

	public struct RaycastHit {
		public float distance;
	}

	public class Collision {
		public GameObject gameObject;
		public Collision(GameObject other){ gameObject = other; }
	}

	public static class Debug {
		/// <summary>
		/// This stub writes to standard error, where RunnerTests reads it; Unity writes to its
		/// console and log.
		/// </summary>
		public static void Log(object message){ Console.Error.WriteLine(message); }
		/// <summary>
		/// Draws nothing here; in Unity it draws a ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color){}
	}

	public static class Mathf {
		public static int RoundToInt(float f){ return (int)Math.Round(f); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static float Range(float min, float max){ return min + (float)random.NextDouble() * (max - min); }
		public static int Range(int min, int max){ return random.Next(min, max); }
	}

	public class Object {
		public string name;
		bool destroyed;
		public static implicit operator bool(Object o){ return (object)o != null && !o.destroyed; }
		/// <summary>
		/// Here destruction takes effect at once and leaves children alive; Unity destroys at the
		/// end of the frame, children included.
		/// </summary>
		public static void Destroy(Object obj){
			obj.destroyed = true;
			GameObject g = obj as GameObject;
			if(g != null){
				Engine.objects.Remove(g);
				g.transform.parent = null;
			}
		}
		/// <summary>
		/// Gives a blank object that has only the name; Unity's Instantiate copies the original's
		/// components and values.
		/// </summary>
		public static Object Instantiate(Object original){ return new GameObject(original.name + "(Clone)"); }
	}

	public class GameObject : Object {
		public string tag;
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public static GameObject Find(string name){ return Engine.objects.FirstOrDefault(g => g.activeSelf && g.name == name); }
		public T AddComponent<T>() where T : Component, new(){
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Children of an inactive object keep running in this stub; in Unity they stop along with
		/// their parent.
		/// </summary>
		public void SetActive(bool value){ activeSelf = value; }
		/// <summary>
		/// A method that no behaviour has is skipped silently here; Unity's default logs an error
		/// for a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value){
			foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()){ behaviour.Call(methodName, value); }
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component, IEnumerable {
		public Vector3 position;
		public Vector3 localEulerAngles;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Transform parent {
			get { return parentTransform; }
			set {
				if(parentTransform != null){ parentTransform.children.Remove(this); }
				parentTransform = value;
				if(value != null){ value.children.Add(this); }
			}
		}
		public Vector3 localPosition { set { position = parent == null ? value : parent.TransformPoint(value.x, value.y, value.z); } }
		public Vector3 forward { get { return TransformDirection(Vector3.forward); } }
		public Vector3 up { get { return Vector3.up; } }
		public void LookAt(Vector3 worldPosition){
			Vector3 d = worldPosition - position;
			if(d.x != 0 || d.z != 0){ localEulerAngles.y = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI); }
		}
		public Vector3 TransformDirection(Vector3 direction){ return Quaternion.AngleAxis(localEulerAngles.y, up) * direction; }
		public Vector3 TransformPoint(float x, float y, float z){ return position + TransformDirection(new Vector3(x, y, z)); }
		public Transform FindChild(string name){ return children.FirstOrDefault(c => c.gameObject.name == name); }
		public IEnumerator GetEnumerator(){ return children.GetEnumerator(); }
	}

	public class Behaviour : Component {}
	public class Camera : Behaviour {}
	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		public void Play(){ isPlaying = true; }
		public void Stop(){ isPlaying = false; }
	}

	public class Animation : Behaviour {
		string playing;
		public void CrossFade(string animation){ playing = animation; }
		public bool IsPlaying(string name){ return playing == name; }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
	}

	public class Collider : Component {
		public float radius = 0.5f;
	}

	public class CharacterController : Collider {
		public bool isGrounded;
		public void Move(Vector3 motion){
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if(isGrounded){ p.y = 0; }
			transform.position = p;
		}
	}

	public static class Physics {
		// The nearest sphere in the mask's layers that the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask){
			hitInfo = new RaycastHit { distance = maxDistance };
			Vector3 d = direction.normalized;
			bool hit = false;
			foreach(GameObject g in Engine.objects.Where(g => g.activeSelf && (layerMask & 1 << g.layer) != 0)){
				foreach(Collider c in g.components.OfType<Collider>()){
					Vector3 toCenter = c.transform.position - origin;
					float along = Vector3.Dot(toCenter, d);
					float disc = along * along - Vector3.Dot(toCenter, toCenter) + c.radius * c.radius;
					float distance = along - (float)Math.Sqrt(Math.Max(disc, 0));
					if(disc >= 0 && distance >= 0 && distance <= hitInfo.distance){
						hitInfo.distance = distance;
						hit = true;
					}
				}
			}
			return hit;
		}
	}
}
