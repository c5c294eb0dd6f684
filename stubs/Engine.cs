// The engine stand-in's frame loop (Unity can't be had here): the host builds the scene, calls
// LoadScene, then Frame until isRunning turns false. Each frame runs Start on new scripts, then
// Update, the coroutines, LateUpdate, the frame's Destroy calls, and Application.Quit's OnDestroy
// calls. Prefabs (MakePrefab) are held by scripts but are not in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static bool loaded;
		static int instantiating;
		static double lastFrame;
		internal static bool quitRequested;

		public static bool isRunning { get; private set; } = true;

		public static void MakePrefab(GameObject prefab)
		{
			prefab.isAsset = true;
		}

		static bool InScene(GameObject gameObject)
		{
			Transform root = gameObject.transform;
			while (root.parent != null)
			{
				root = root.parent;
			}
			return !gameObject.destroyed && !root.gameObject.isAsset;
		}

		static bool Live(MonoBehaviour behaviour)
		{
			return behaviour.awoken && !behaviour.destroyed && InScene(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy;
		}

		static void Call(MonoBehaviour behaviour, string name)
		{
			string key = behaviour.GetType().FullName + "." + name;
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				methods[key] = method;
			}
			try
			{
				method?.Invoke(behaviour, null);
			}
			catch (TargetInvocationException e)
			{
				// Unity logs a script's exception and goes on with the frame.
				Debug.Log(e.InnerException);
			}
		}

		// Awake runs once the scene is loaded, for what is in it.
		static void AwakeInScene(MonoBehaviour behaviour)
		{
			// Unity waits until an object is active before running Awake; here Awake runs even for
			// an inactive object.
			if (loaded && InScene(behaviour.gameObject))
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
		}

		internal static void Register(GameObject gameObject)
		{
			objects.Add(gameObject);
		}

		internal static void Added(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				behaviours.Add(behaviour);
				if (instantiating == 0)
				{
					AwakeInScene(behaviour);
				}
			}
		}

		public static void LoadScene()
		{
			loaded = true;
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				AwakeInScene(behaviour);
			}
			lastFrame = clock.Elapsed.TotalSeconds;
		}

		public static void Frame()
		{
			double now = clock.Elapsed.TotalSeconds;
			Time.deltaTime = (float)(now - lastFrame);
			lastFrame = now;
			Input.NextFrame();

			MonoBehaviour[] frame = behaviours.Where(Live).ToArray();
			foreach (MonoBehaviour behaviour in frame.Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in frame.Where(Live))
			{
				Call(behaviour, "Update");
			}
			// In Unity, deactivating a coroutine's object stops the coroutine, and yields such as
			// WaitForSeconds wait out their time. Here a coroutine keeps running while its owner
			// is inactive, and any yield other than an unfinished AsyncOperation resumes next
			// frame.
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> coroutine in coroutines.ToArray())
			{
				if (!(coroutine.Value.Current is AsyncOperation operation && !operation.isDone))
				{
					Step(coroutine.Key, coroutine.Value);
				}
			}
			foreach (MonoBehaviour behaviour in frame.Where(Live))
			{
				Call(behaviour, "LateUpdate");
			}

			foreach (Object obj in destroyQueue.ToArray())
			{
				DestroyNow(obj);
			}
			destroyQueue.Clear();
			coroutines.RemoveAll(c => c.Key.destroyed);

			// Unity sends OnApplicationQuit before OnDestroy when quitting; here only OnDestroy
			// runs, by destroying each scene root.
			if (quitRequested)
			{
				foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null && InScene(o)).ToArray())
				{
					DestroyNow(gameObject);
				}
				isRunning = false;
				return;
			}

			if (Application.targetFrameRate > 0)
			{
				double wait = lastFrame + 1.0 / Application.targetFrameRate - clock.Elapsed.TotalSeconds;
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
			Step(owner, routine);
		}

		static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				more = false;
			}
			if (!more)
			{
				coroutines.RemoveAll(c => c.Value == routine);
			}
		}

		internal static void Destroy(Object obj)
		{
			destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is Component component)
			{
				if (component is MonoBehaviour behaviour && behaviour.awoken)
				{
					Call(behaviour, "OnDestroy");
				}
				component.destroyed = true;
				behaviours.Remove(component as MonoBehaviour);
				return;
			}
			GameObject gameObject = (GameObject)obj;
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			foreach (Component part in gameObject.components)
			{
				DestroyNow(part);
			}
			gameObject.destroyed = true;
			gameObject.transform.parent = null;
			objects.Remove(gameObject);
		}

		internal static T[] FindObjectsOfType<T>() where T : Object
		{
			return objects.Where(o => InScene(o) && o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().Where(c => !c.destroyed).ToArray();
		}

		// A copy of the whole prefab; references inside it point at the copy's own parts. Awake runs
		// once every part is copied.
		internal static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			instantiating++;
			GameObject copy = Clone(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component part)
				{
					((Component)pair.Value).CopyFrom(part, map);
				}
			}
			copy.transform.parent = parent;
			instantiating--;
			foreach (MonoBehaviour behaviour in map.Values.OfType<MonoBehaviour>())
			{
				AwakeInScene(behaviour);
			}
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			// Unity names the top copy after its source with (Clone) appended; here every copy
			// keeps its source's name.
			GameObject copy = new GameObject(source.name) { layer = source.layer };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component part in source.components.Where(c => !(c is Transform)))
			{
				Component partCopy = (Component)Activator.CreateInstance(part.GetType());
				copy.Attach(partCopy);
				map[part] = partCopy;
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, map).transform.parent = copy.transform;
			}
			return copy;
		}
	}
}
