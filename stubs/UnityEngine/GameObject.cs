// Stand-in for the Unity engine (GameObject, Transform, RectTransform): the object tree and its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isActiveSelf = true;
		internal SceneData sceneData;
		internal bool isAsset, registered, dying;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			var t = new RectTransform { go = this };
			components.Add(t);
			if (!register) return;
			sceneData = EngineHost.TargetScene;
			EngineHost.Register(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => isActiveSelf;
		public bool activeInHierarchy => !destroyed && !isAsset && isActiveSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
		public Scene scene => new Scene(transform.root.gameObject.sceneData);

		public void SetActive(bool value)
		{
			if (isActiveSelf == value) return;
			isActiveSelf = value;
			EngineHost.Refresh(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInChildren<T>(bool includeInactive = false) =>
			Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (registered && !destroyed)
			{
				if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
				EngineHost.Refresh(this);
			}
			return c;
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				if (!child.destroyed)
					foreach (GameObject g in child.gameObject.Tree()) yield return g;
		}

		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in EngineHost.LiveObjects())
			{
				if (!g.activeInHierarchy || g.name != parts[0] || (rootOnly && g.transform.parentT != null)) continue;
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public void SetSiblingIndex(int index)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentT != null) gameObject.sceneData = gameObject.scene.data;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			if (worldPositionStays && ps.x != 0 && ps.y != 0 && ps.z != 0)
			{
				position = pos;
				rotation = rot;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			EngineHost.Refresh(gameObject);
		}

		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition);
			set
			{
				if (parentT == null) { localPosition = value; return; }
				Vector3 v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
				localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
			}
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
				if ((t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part)) == null) return null;
			return t;
		}
	}

	/// Every GameObject's transform is a RectTransform, so UI objects need no special set-up.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
