// Part of the stand-in for the Unity engine (not the engine): objects, game objects,
// components, behaviours with their messages and coroutines, and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { Component c = this as Component; return c != null && c.go != null ? c.go.name : objectName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.name = value; else objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>The original must be a game object.</summary>
		public static Object Instantiate(Object original)
		{
			// The cast means only a game object can be cloned here, and any other Object throws
			// InvalidCastException. Unity also clones a component, copying its game object, and
			// returns the clone's component.
			GameObject go = (GameObject)original;
			GameObject clone = Cloner.Clone(go);
			clone.name = go.name + "(Clone)";
			return clone;
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if ((object)obj != null) Engine.toDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				while (go.transform.children.Count > 0) DestroyImmediate(go.transform.children[0].gameObject);
				go.transform.SetParent(null);
				// Neither this nor the component branch sends OnDisable or OnDestroy to the
				// behaviours, which Unity's DestroyImmediate does.
				foreach (Component k in go.components) k.destroyed = true;
				Engine.scene.Remove(go);
			}
			else if (c is Transform)
			{
				// Destroying a Transform here destroys its whole game object; Unity refuses,
				// logging an error and leaving the object in place.
				DestroyImmediate(c.gameObject);
				return;
			}
			else if (c != null) c.gameObject.components.Remove(c);
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		/// <summary>Game objects or components of the type on active scene objects, as an array
		/// of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.scene)
			{
				if (!go.active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		bool activeSelf = true;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			Transform t = new Transform();
			t.go = this;
			components.Add(t);
			if (!isAsset) Engine.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; }
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

		public Component AddComponent(Type type)
		{
			// The new component gets no Awake or OnEnable call here, unlike Unity, which calls
			// both at once for a behaviour on an active object.
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component class of that name from the loaded assemblies; null if
		/// there is none.</summary>
		public Component AddComponent(string className)
		{
			Type t = Messages.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string className)
		{
			foreach (Component c in components) if (c.GetType().Name == className) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found) where T : Component
		{
			foreach (Component c in go.components) if (c is T) found.Add((T)c);
			foreach (Transform child in go.transform.children) if (child.gameObject.active) Collect(child.gameObject, found);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				if (Messages.Send((MonoBehaviour)c, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// Names are compared whole, so a path such as "a/b" finds nothing unless a name equals
			// it; Unity's Find walks such a path down the hierarchy.
			foreach (GameObject go in Engine.scene) if (go.active && go.name == name) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An unknown tag gives an empty array in this stub, unlike Unity, which throws for a
			// tag that is not defined.
			return Engine.scene.FindAll(go => go.active && go.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public Camera camera { get { return go.camera; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Light light { get { return go.light; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field here: setting it sends no OnEnable or OnDisable, as Unity's
		/// property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		/// <summary>Starts the coroutine method of that name, private or inherited ones too.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.routines) if (c.owner == this && c.methodName == methodName) c.done = true;
		}
	}

	/// <summary>A running coroutine. It waits on what it yielded: a coroutine until that one ends,
	/// anything else (downloads and requests are done at once) for the next frame.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingFor;
		internal bool done;
		internal int lastFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			Engine.routines.Add(c);
			c.Step();
			return c;
		}

		internal bool Ready
		{
			get
			{
				if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
				return true;
			}
		}

		internal void Step()
		{
			if (done) return;
			if (owner == null) { done = true; return; }
			lastFrame = Time.frameCount;
			try
			{
				if (routine.MoveNext()) waitingFor = routine.Current;
				else done = true;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogError(e);
			}
			// a coroutine waiting on this one goes on in the same frame
			if (done) foreach (Coroutine c in Engine.routines.ToArray()) if (c.waitingFor == this) c.Step();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		/// <summary>
		/// There is no scale in this stub, so position and rotation combine parents by rotation and
		/// offset alone, while Unity also applies each parent's scale.
		/// </summary>
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * p; }
		internal Vector3 InverseTransformPoint(Vector3 p) { return Quaternion.Inverse(rotation) * (p - position); }

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child by name, or a descendant by a path such as "a/b".</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
		}
	}

	/// <summary>Reflection helpers: messages found by name on a class or its base classes,
	/// private ones included, and classes found by name.</summary>
	internal static class Messages
	{
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Calls the message if the behaviour's class has it, with the argument if the
		/// method takes one; an exception in it is logged. False when there is no such method.</summary>
		internal static bool Send(MonoBehaviour b, string message, object arg)
		{
			MethodInfo m = Find(b.GetType(), message);
			if (m == null) return false;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
				}
			}
			methods[key] = m;
			return m;
		}

		/// <summary>A component class by its full name or by its class name alone.</summary>
		internal static Type FindType(string name)
		{
			Type found = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != typeof(Component).Assembly && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine")) continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
					if (t.FullName == name) return t;
					if (t.Name == name && found == null) found = t;
				}
			}
			return found;
		}
	}

	/// <summary>Instantiate's copy of a game object tree: children, components and the field
	/// values a scene file would keep, references into the copied tree pointing at the copies.</summary>
	internal static class Cloner
	{
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject clone = CopyTree(original, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			return clone;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.active = src.active;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			for (int i = 1; i < src.components.Count; i++)
			{
				// Copies get no Awake or OnEnable here, which Unity's Instantiate calls on an
				// active clone's behaviours.
				Component c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
				c.go = dst;
				dst.components.Add(c);
				map[src.components[i]] = c;
			}
			foreach (Transform child in src.transform.children)
			{
				CopyTree(child.gameObject, map).transform.SetParent(dst.transform);
			}
			return dst;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Outside engine classes, only public fields are copied, including ones marked
					// NonSerialized, and private SerializeField ones are skipped; Unity copies by
					// its serialization rules, which keep the latter and drop the former.
					if (!engine && !f.IsPublic) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
			if (src is MonoBehaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = value as Array;
			if (a != null && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			// Other reference values, such as lists or plain class instances, are shared with the
			// original, where Unity's Instantiate deep-copies serializable ones.
			return value;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
