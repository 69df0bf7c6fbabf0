// Stand-in for Unity's UI Slider and Scrollbar (uGUI): values kept in range, onValueChanged raised on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[System.Serializable]
		public class SliderEvent : UnityEvent<float> { }

		/// <summary>
		/// Plain fields in this stub, so changing minValue or maxValue leaves the current value
		/// unclamped, unlike Unity, which re-clamps it.
		/// </summary>
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();
		[SerializeField] float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[System.Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		public ScrollEvent onValueChanged = new ScrollEvent();
		[SerializeField] float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
