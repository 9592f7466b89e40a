// Stand-in for Unity's player: MonoBehaviour's messages, coroutines and invokes, time, levels, resources and saves.
// Engine.Run, the loop that plays fixed steps of Time.deltaTime, is the stand-in's own addition.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public static class Time {
		public static float time;
		public static float deltaTime = 0.02f;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine){ Engine.Resume(new Engine.Routine { owner = this, routine = routine }); }
		public void StartCoroutine(string methodName){ StartCoroutine((IEnumerator)Call(methodName)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate){
			Engine.Resume(new Engine.Routine { owner = this, routine = Repeat(methodName, time, repeatRate), invoke = true });
		}
		public void CancelInvoke(){ Engine.routines.RemoveAll(r => r.owner == this && r.invoke); }
		IEnumerator Repeat(string methodName, float time, float repeatRate){
			yield return new WaitForSeconds(time);
			while(true){
				Call(methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}
		// Calls the behaviour's own method of that name, if it has one, as Unity sends its messages.
		internal object Call(string methodName, params object[] args){
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, args);
		}
	}

	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public bool invoke;
			public float due;
		}
		internal static List<Routine> routines = new List<Routine>();
		static long steps;

		public static void Run(float seconds){
			for(int step = Mathf.RoundToInt(seconds / Time.deltaTime); step > 0; step--){
				foreach(GameObject g in objects.ToList()){
					foreach(MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToList()){
						if(!g || !g.activeSelf){ break; }
						if(!behaviour.started){
							behaviour.started = true;
							IEnumerator start = behaviour.Call("Start") as IEnumerator;
							if(start != null){ behaviour.StartCoroutine(start); }
						}
						// Both run once per step here; Unity runs Update per frame and FixedUpdate
						// per physics step.
						behaviour.Call("FixedUpdate");
						behaviour.Call("Update");
					}
				}
				foreach(Rigidbody body in objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<Rigidbody>())){
					body.transform.position += body.velocity * Time.deltaTime;
				}
				Time.time = ++steps * Time.deltaTime;
				foreach(Routine r in routines.Where(r => r.due <= Time.time + 0.001f).ToList()){
					if(!routines.Remove(r)){ continue; }
					GameObject owner = r.owner.gameObject;
					if(owner && owner.activeSelf){ Resume(r); }
				}
			}
		}

		// Runs a routine to its next yield and waits for it: one step, or the seconds it asks for.
		internal static void Resume(Routine r){
			if(!r.routine.MoveNext()){ return; }
			WaitForSeconds wait = r.routine.Current as WaitForSeconds;
			r.due = Time.time + (wait == null ? Time.deltaTime : wait.seconds);
			routines.Add(r);
		}
	}

	// Scenes are not written: each level's name maps to the code that builds it.
	public static class Application {
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string loadedLevelName = "";
		public static void LoadLevel(string name){
			foreach(GameObject g in Engine.objects.ToList()){ Object.Destroy(g); }
			loadedLevelName = name;
			levels[name]();
		}
	}

	// Prefabs are missing art: each is a blank GameObject with the prefab's name, kept out of the level.
	public static class Resources {
		/// <summary>
		/// Never null here, whatever the path; Unity returns null for a path with no asset.
		/// </summary>
		public static Object Load(string path){
			GameObject prefab = new GameObject(path);
			Engine.objects.Remove(prefab);
			return prefab;
		}
	}

	// Saves kept as lines of key and value in a plain text file, read and written on each call.
	public static class PlayerPrefs {
		public static string path = "playerprefs.txt";
		static Dictionary<string, string> Read(){
			if(!File.Exists(path)){ return new Dictionary<string, string>(); }
			return File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(kv => kv[0], kv => kv[1]);
		}
		static void Set(string key, string value){
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(kv => kv.Key + "\t" + kv.Value));
		}
		public static int GetInt(string key){
			int value;
			int.TryParse(GetString(key), out value);
			return value;
		}
		public static string GetString(string key){
			string value;
			return Read().TryGetValue(key, out value) ? value : "";
		}
		public static void SetInt(string key, int value){ Set(key, value.ToString()); }
		public static void SetString(string key, string value){ Set(key, value); }
	}
}
