// Stand-in for UnityEngine.UI and UnityEngine.Events: the UI components keep their values and fire
// their listeners as Unity does; nothing is drawn (`show` in Player.cs prints them).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T value);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> call) { listeners.Add(call); }
		public void Invoke(T value) { foreach (UnityAction<T> a in listeners.ToArray()) a(value); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		Sprite overriding;
		public Sprite overrideSprite { get { return overriding ?? sprite; } set { overriding = value; } }
	}

	public class RawImage : Graphic
	{
		// A scene's picture holds its art until the code replaces it.
		public Texture texture = Texture2D.Blank();
	}

	public class Outline : MonoBehaviour { }

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal readonly List<Toggle> toggles = new List<Toggle>();
	}

	public class Toggle : MonoBehaviour
	{
		bool on;
		ToggleGroup toggleGroup;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public ToggleGroup group
		{
			get { return toggleGroup; }
			set
			{
				toggleGroup?.toggles.Remove(this);
				toggleGroup = value;
				value?.toggles.Add(this);
			}
		}

		// A change fires the listeners; turning one on turns the others of its group off.
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (value && toggleGroup != null)
					foreach (Toggle other in toggleGroup.toggles.ToArray()) if (other != this) other.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : MonoBehaviour
	{
		float current, min, max = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }

		// Kept between minValue and maxValue; a change fires the listeners.
		public float value
		{
			get { return current; }
			set
			{
				float v = System.Math.Min(System.Math.Max(value, min), max);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
		public void Select() { }
		public void ActivateInputField() { }
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}
}
