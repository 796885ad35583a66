// Stand-in for the Unity engine (UnityEngine.UI and UnityEngine.Events): the UI widgets' state, no drawing.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		internal T CopyTo<T>(T copy) where T : UnityEvent { copy.listeners.AddRange(listeners); return copy; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	/// A tap is a call to onClick.Invoke() (what the host does for the player).
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		internal override void ResetClone(GameObject owner) { base.ResetClone(owner); onClick = onClick.CopyTo(new ButtonClickedEvent()); }
	}

	public class Slider : Selectable
	{
		float current;
		public float value { get => current; set => current = Mathf.Clamp01(value); }
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
