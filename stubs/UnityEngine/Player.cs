// Stand-in for the Unity player (the host program): it builds scenes from the start's scene list,
// wires the fields a scene or prefab file would hold, runs Awake, Start, Update and coroutines
// frame by frame, and reads console commands (show, call, click, set, wait, quit) from its input.
// Nothing is drawn: `show` prints what the screen would show.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
	// One root object of a scene: its name, its components, and what the scene file sets on them.
	public class Root
	{
		public string name;
		public Type[] types;
		public Action<GameObject> setup;
		public Root(string name, Action<GameObject> setup, params Type[] types) { this.name = name; this.setup = setup; this.types = types; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SceneManagement;

	// A prefab as a Resources/<path>.prefab file names it: the component types of its root.
	class Prefab
	{
		public Type[] types;
	}

	public static class Player
	{
		public static Root[][] scenes;
		public static int sceneIndex = -1;
		public static TextWriter output = Console.Out;
		public const float FRAME = 1f / 30f;

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Queue<Action> messages = new Queue<Action>();
		static readonly Dictionary<GameObject, int> frameSeen = new Dictionary<GameObject, int>();
		static Dictionary<Type, Component> rootComponents = new Dictionary<Type, Component>();
		static int pendingScene = -1, frame, created, building;
		internal static int pendingRequests;
		internal static Camera mainCamera;

		// Builds scene `start` and runs frames, reading one command a line until quit or the end of input.
		public static void Run(Root[][] sceneList, int start, TextReader input)
		{
			scenes = sceneList;
			messages.Clear();
			coroutines.Clear();
			pendingScene = -1;
			LoadScene(start);
			var lines = new BlockingCollection<string>();
			var reader = new Thread(() => { string l; while ((l = input.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true };
			reader.Start();
			var clock = System.Diagnostics.Stopwatch.StartNew();
			double last = 0;
			while (true)
			{
				string line;
				if (lines.TryTake(out line, 15))
				{
					if (!Execute(line.Trim())) break;
					last = clock.Elapsed.TotalSeconds;
					continue;
				}
				if (lines.IsCompleted) break;
				double now = clock.Elapsed.TotalSeconds;
				Frame((float)Math.Min(now - last, 0.1));
				last = now;
			}
			Broadcast("OnApplicationQuit");
			RunMessages();
			output.Flush();
		}

		// Runs one console command; false ends the run.
		public static bool Execute(string line)
		{
			if (line.Length == 0 || line.StartsWith("#")) return true;
			string[] parts = line.Split(new[] { ' ' }, 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			try
			{
				switch (parts[0])
				{
				case "quit": return false;
				case "show": Show(); break;
				case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "call": Call(rest); break;
				case "click": Click(Find(rest)); break;
				case "set":
					// The path is the shortest start of the line that names an active object; the rest is the value.
					int cut = rest.IndexOf(' ');
					while (cut > 0 && !Active().Any(g => PathOf(g) == rest.Substring(0, cut))) cut = rest.IndexOf(' ', cut + 1);
					SetValue(Find(cut < 0 ? rest : rest.Substring(0, cut)), cut < 0 ? string.Empty : rest.Substring(cut + 1));
					break;
				default: Console.Error.WriteLine("unknown command: " + parts[0]); break;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
			}
			output.Flush();
			return true;
		}

		// Runs `seconds` of game time at once; the server's answers count as instant.
		public static void Wait(float seconds)
		{
			for (float t = 0; t < seconds - 0.0001f; t += FRAME)
			{
				for (int i = 0; i < 1000 && pendingRequests > 0; i++) Thread.Sleep(10);
				Frame(FRAME);
			}
		}

		public static void Frame(float delta)
		{
			frame++;
			Time.deltaTime = delta * Time.timeScale;
			Time.time += Time.deltaTime;
			RunMessages();
			var behaviours = Behaviours();
			foreach (MonoBehaviour m in behaviours)
			{
				if (m.started || !m.awoken || !m.enabled || !m.gameObject.activeInHierarchy || m.destroyed) continue;
				m.started = true;
				Invoke(m, "Start");
			}
			foreach (MonoBehaviour m in behaviours)
				if (m.started && m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) Invoke(m, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done);
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			// The new scene replaces the old one all at once at the end of the frame, while
			// Unity's LoadLevelAsync loads across frames and reports progress, which this
			// AsyncOperation does not.
			if (pendingScene >= 0)
			{
				int next = pendingScene;
				pendingScene = -1;
				LoadScene(next);
			}
		}

		static void RunMessages()
		{
			int count = messages.Count;
			for (int i = 0; i < count; i++) messages.Dequeue()();
		}

		// ---- scenes ----

		public static void RequestScene(int index) { pendingScene = index; }

		static void LoadScene(int index)
		{
			foreach (GameObject old in roots.ToList()) DestroyNow(old);
			roots.Clear();
			rootComponents = new Dictionary<Type, Component>();
			wired.Clear();
			sceneIndex = index;
			// Each scene gets this camera object with a Camera and an AudioSource, and Camera.main
			// is it; in Unity a camera exists only if the scene holds one.
			GameObject cameraObject = new GameObject("Main Camera");
			mainCamera = (Camera)cameraObject.AddComponent(typeof(Camera));
			cameraObject.AddComponent(typeof(AudioSource));
			AddRoot(cameraObject);
			var built = new List<(GameObject, Root)>();
			building++;
			foreach (Root root in scenes[index])
			{
				GameObject go = NewObject(root.name ?? root.types[0].Name, null);
				foreach (Type t in root.types)
					rootComponents[t] = go.AddComponent(t);
				AddRoot(go);
				built.Add((go, root));
			}
			foreach (var (go, root) in built) root.setup?.Invoke(go);
			WireAll(built.Select(b => b.Item1).ToList(), true);
			building--;
			foreach (var (go, root) in built) Awaken(go);
		}

		internal static bool InScene(GameObject go) { return roots.Contains(go); }
		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		static GameObject NewObject(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			created++;
			// Every new object gets its own place, so that things flown between two objects move.
			go.transform.localPosition = new Vector3(created % 40 * 25, created / 40 % 40 * 25, 0);
			if (parent != null) go.transform.SetParent(parent, true);
			return go;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject root in roots.ToList()) Collect(root.transform, list);
			return list;
		}

		static void Collect(Transform t, List<MonoBehaviour> list)
		{
			foreach (Component c in t.gameObject.components) if (c is MonoBehaviour m) list.Add(m);
			foreach (Transform child in t.children.ToList()) Collect(child, list);
		}

		// Awake for every component of an active object that has not had it yet.
		static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy || go.destroyed) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour m && !m.awoken)
				{
					m.awoken = true;
					// Only Awake is invoked here; Unity also calls OnEnable after it, and this
					// player calls neither OnEnable nor OnDisable anywhere.
					Invoke(m, "Awake");
				}
			foreach (Transform child in go.transform.children.ToList()) Awaken(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (building > 0) return;
			if (go.activeInHierarchy) Awaken(go);
			else StopCoroutines(go);
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour m) m.StopAllCoroutines();
			foreach (Transform child in go.transform.children) StopCoroutines(child.gameObject);
		}

		// ---- wiring: what the scene and prefab files would hold ----

		static readonly HashSet<Component> wired = new HashSet<Component>();

		// Wires every component under the roots, including those the scene's setup made.
		static void WireAll(List<GameObject> built, bool inScene)
		{
			for (bool more = true; more;)
			{
				more = false;
				foreach (GameObject root in built)
					foreach (Component c in Components(root.transform))
						if (wired.Add(c))
						{
							more = true;
							Wire(c, c.gameObject, inScene, new List<Type> { c.GetType() });
						}
			}
		}

		static List<Component> Components(Transform t)
		{
			var list = new List<Component>(t.gameObject.components);
			foreach (Transform child in t.children.ToList()) list.AddRange(Components(child));
			return list;
		}

		static void Wire(object target, GameObject holder, bool inScene, List<Type> making)
		{
			for (Type type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// These are Unity's rules for serialized fields, but where a scene file would
					// leave an unset reference null, the empty field is filled below with a new
					// child object, a scene component or a placeholder.
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					object value = f.GetValue(target);
					if (f.FieldType.IsArray)
					{
						// An array field that is null stays null, and only the null elements of an
						// existing array are filled, so the length comes from the field's
						// initializer; in a scene Unity gives such a field an empty array.
						if (!(value is Array array)) continue;
						for (int i = 0; i < array.Length; i++)
						{
							object element = array.GetValue(i);
							if (element == null) array.SetValue(Make(f.FieldType.GetElementType(), f.Name + "[" + i + "]", target, holder, inScene, making), i);
							else if (IsPlainSerializable(element.GetType())) Wire(element, Child(holder, f.Name + "[" + i + "]"), inScene, making);
						}
					}
					else if (value == null) f.SetValue(target, Make(f.FieldType, f.Name, target, holder, inScene, making));
					else if (IsPlainSerializable(value.GetType())) Wire(value, Child(holder, f.Name), inScene, making);
				}
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && t != typeof(string);
		}

		static GameObject Child(GameObject holder, string name)
		{
			foreach (Transform t in holder.transform.children) if (t.gameObject.name == name) return t.gameObject;
			return NewObject(name, holder.transform);
		}

		// A field that hides Component.transform is the object itself; one that hides
		// Component.gameObject is the object itself in a prefab and a panel of its own in a scene. The
		// gameObject of a plain [Serializable] part (a seat) is the object that holds the part.
		static object Make(Type type, string name, object target, GameObject holder, bool inScene, List<Type> making)
		{
			Component self = target as Component;
			if (type == typeof(GameObject))
			{
				if (name == "gameObject" && self == null) return holder;
				return name == "gameObject" && !inScene ? self.gameObject : NewObject(name, holder.transform);
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return name == "transform" && self != null ? self.transform : NewObject(name, holder.transform).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || making.Contains(type)) return null;
				Component found;
				// In a scene a component field takes the scene's root component of that type when
				// there is one, so all such fields share it; if two roots add the same type, the
				// later root's component is used.
				if (inScene && rootComponents.TryGetValue(type, out found)) return found;
				GameObject child = NewObject(name, holder.transform);
				Component c = child.AddComponent(type);
				wired.Add(c);
				making.Add(type);
				Wire(c, child, inScene, making);
				making.Remove(type);
				return c;
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) return Texture2D.Placeholder(name);
			if (type == typeof(Sprite)) return Sprite.Placeholder(name);
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (IsPlainSerializable(type) && !making.Contains(type))
			{
				object o = Activator.CreateInstance(type, true);
				making.Add(type);
				Wire(o, NewObject(name, holder.transform), inScene, making);
				making.Remove(type);
				return o;
			}
			return null;
		}

		// ---- prefabs, Instantiate and Destroy ----

		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		internal static GameObject LoadPrefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject cached)) return cached;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
			if (!File.Exists(file)) return null;
			var types = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).Select(FindType).ToArray();
			GameObject template = new GameObject(Path.GetFileName(path));
			template.prefab = new Prefab { types = types };
			return prefabs[path] = template;
		}

		static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			throw new TypeLoadException("no component type " + name);
		}

		internal static Object Instantiate(Object original)
		{
			GameObject template = original as GameObject;
			// A clone is built from the type list and its fields are wired afresh like a scene's,
			// not copied from the template as Unity does.
			if (template == null || template.prefab == null) throw new NotSupportedException("only prefabs are instantiated");
			building++;
			GameObject go = NewObject(template.name + "(Clone)", null);
			foreach (Type t in template.prefab.types) go.AddComponent(t);
			AddRoot(go);
			WireAll(new List<GameObject> { go }, false);
			building--;
			Awaken(go);
			return go;
		}

		internal static void Destroy(Object o) { if (o != null && !destroyQueue.Contains(o)) destroyQueue.Add(o); }

		/// <summary>
		/// Destroying calls no OnDestroy or OnDisable, though Unity calls them on each
		/// MonoBehaviour it destroys.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				StopCoroutines(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
				MarkDestroyed(go);
			}
			else
			{
				if (o is MonoBehaviour m) m.StopAllCoroutines();
				o.destroyed = true;
				if (o is Component c) c.gameObject.components.Remove(c);
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
			owner.coroutines.Add(c);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waitingFor;
			if (w is float until) return Time.time >= until;
			if (w is int startFrame) return frame > startFrame;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine inner) return inner.done;
			return true;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (c.owner.destroyed || !c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
			}
			catch (Exception e)
			{
				Debug.Log(e);
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			if (y is WaitForSeconds wait) c.waitingFor = Time.time + wait.seconds;
			else if (y is IEnumerator nested) c.waitingFor = StartCoroutine(c.owner, nested, null);
			else if (y is WWW || y is Coroutine) c.waitingFor = y;
			else c.waitingFor = frame;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove(c);
		}

		// ---- messages ----

		// Calls the method by name on every component of the object that has it, now.
		internal static void Send(GameObject go, string method, object[] args)
		{
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour m) Invoke(m, method, args);
		}

		// Sends a message by name to every active MonoBehaviour of the scene at the start of the next frame.
		public static void Broadcast(string method, params object[] args)
		{
			messages.Enqueue(() =>
			{
				foreach (MonoBehaviour m in Behaviours())
					if (m.gameObject.activeInHierarchy && !m.destroyed) Invoke(m, method, args);
			});
		}

		public static void Later(Action action) { messages.Enqueue(action); }

		// SendMessage to the active object of that name.
		internal static void SendTo(string objectName, string method, object value)
		{
			GameObject go = Active().FirstOrDefault(g => g.name == objectName);
			if (go != null) Send(go, method, new object[] { value });
		}

		// The method of that name and argument count, looked up once a type.
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>
		/// The return value is dropped, so an Awake or Start written as an IEnumerator does not run
		/// as a coroutine, where Unity would run it as one; a lookup that finds nothing is cached
		/// too.
		/// </summary>
		static void Invoke(MonoBehaviour m, string method, params object[] args)
		{
			var key = (m.GetType(), method, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo mi))
			{
				for (Type t = m.GetType(); mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				methods[key] = mi;
			}
			if (mi == null) return;
			try
			{
				mi.Invoke(m, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}

		// ---- console commands ----

		static IEnumerable<GameObject> Active()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots.ToList()) ActiveTree(root, list);
			return list;
		}

		static void ActiveTree(GameObject go, List<GameObject> list)
		{
			if (!go.activeSelf) return;
			list.Add(go);
			foreach (Transform child in go.transform.children) ActiveTree(child.gameObject, list);
		}

		// A path is the names from the root down, joined by '/'; "name#2" is the third sibling of that name.
		public static string PathOf(GameObject go)
		{
			string segment = go.name;
			var siblings = go.transform.parent == null ? roots : go.transform.parent.children.Select(t => t.gameObject).ToList();
			int n = siblings.Where(s => s.name == go.name).ToList().IndexOf(go);
			if (n > 0) segment += "#" + n;
			return go.transform.parent == null ? segment : PathOf(go.transform.parent.gameObject) + "/" + segment;
		}

		public static GameObject Find(string path)
		{
			GameObject go = Active().FirstOrDefault(g => PathOf(g) == path);
			if (go == null) throw new ArgumentException("no active object at " + path);
			return go;
		}

		public static void Show()
		{
			output.WriteLine("scene " + sceneIndex);
			foreach (GameObject go in Active())
				foreach (Component c in go.components)
				{
					string shown = Shows(c);
					if (!string.IsNullOrEmpty(shown)) output.WriteLine(PathOf(go) + ": " + shown);
				}
		}

		static string Shows(Component c)
		{
			if (c is Behaviour b && !b.enabled) return null;
			if (c is Text text) return text.text;
			if (c is InputField field) return field.text;
			if (c is Toggle toggle) return toggle.isOn ? "[x]" : "[ ]";
			if (c is Slider slider) return slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (c is Image image) return (image.overrideSprite ?? image.sprite)?.name;
			if (c is RawImage raw) return raw.texture == null || (raw.texture is Texture2D t && t.blank) ? null : string.IsNullOrEmpty(raw.texture.name) ? "(picture " + raw.texture.width + "x" + raw.texture.height + ")" : raw.texture.name;
			return null;
		}

		// "Type.Method args" or "Type[n].Method args": the n-th active component of that type.
		static void Call(string rest)
		{
			string[] words = rest.Split(' ');
			string target = words[0];
			int dot = target.LastIndexOf('.');
			string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
			int n = 0;
			int bracket = typeName.IndexOf('[');
			if (bracket > 0)
			{
				n = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']'));
				typeName = typeName.Substring(0, bracket);
			}
			Component c = Active().SelectMany(g => g.components).Where(x => x.GetType().Name == typeName && !(x is Behaviour b && !b.enabled)).ElementAtOrDefault(n);
			if (c == null) throw new ArgumentException("no active " + typeName + "[" + n + "]");
			string[] args = words.Skip(1).ToArray();
			MethodInfo mi = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (mi == null) throw new ArgumentException("no public " + typeName + "." + method + " with " + args.Length + " arguments");
			object[] values = mi.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			mi.Invoke(c, values);
		}

		static void Click(GameObject go)
		{
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			if (button != null) button.onClick.Invoke();
			else if (toggle != null) toggle.isOn = !toggle.isOn;
			else throw new ArgumentException("nothing to click at " + PathOf(go));
		}

		static void SetValue(GameObject go, string value)
		{
			var culture = System.Globalization.CultureInfo.InvariantCulture;
			if (go.GetComponent<InputField>() is InputField field) field.text = value;
			else if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "true" || value == "1" || value == "[x]";
			else if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, culture);
			else if (go.GetComponent<Text>() is Text text) text.text = value;
			else throw new ArgumentException("nothing to set at " + PathOf(go));
		}
	}
}
