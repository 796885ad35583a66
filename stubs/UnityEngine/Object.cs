// Stand-in for the Unity engine (Object): names, null-on-destroy, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string ownName = "";

		public virtual string name { get => ownName; set => ownName = value ?? ""; }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => EngineHost.Destroy(obj);
		public static void DontDestroyOnLoad(Object target) => EngineHost.DontDestroyOnLoad(target);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.LiveObjects()
			.Where(go => go.activeInHierarchy)
			.SelectMany(go => typeof(T) == typeof(GameObject) ? new Object[] { go } : go.components.Cast<Object>())
			.OfType<T>().ToArray();

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is MonoBehaviour mb) Remap(mb, map);
			clone.sceneData = parent != null ? parent.gameObject.scene.data : EngineHost.TargetScene;
			if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
			EngineHost.Register(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false);
			go.isActiveSelf = source.isActiveSelf;
			map[source] = go;
			var t = (Transform)source.transform.MemberwiseClone();
			t.ResetClone(go);
			t.parentT = null;
			t.children = new List<Transform>();
			go.components[0] = t;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and unserialized ones too, and
				// leaves reference values shared with the original; Unity's Instantiate copies
				// only serialized fields.
				var copy = (Component)c.MemberwiseClone();
				copy.ResetClone(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToList())
				if (!child.destroyed) CloneTree(child.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		static void Remap(object target, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(target, m);
					else if (v is IList list && !(v is Array arr && arr.Rank != 1) && list.Cast<object>().Any(e => e is Object eo && map.ContainsKey(eo)))
					{
						// Only a list that holds an object of the cloned tree is copied; any other
						// list stays the same instance in clone and original, while Unity gives
						// each clone its own.
						IList copy = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
						for (int i = 0; i < copy.Count; i++)
							if (copy[i] is Object eo && map.TryGetValue(eo, out Object em)) copy[i] = em;
						f.SetValue(target, copy);
					}
				}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
