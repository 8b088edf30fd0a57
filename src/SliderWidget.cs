using UnityEngine;

/// <summary>
/// Model of a slider: a button (its label, pressed when the slider is grabbed) and the delegates that
/// read and write its value between a minimum and a maximum in a number of steps. Letting go calls the
/// drag-ended handler.
/// </summary>
public class SliderWidget
{
	public delegate void SldrDragEndedEvent(SliderWidget slider);
	public delegate float SldrValueGet();
	public delegate float SldrValueSet(float value);
	public delegate float SldrLimit();
	public delegate int SldrSteps();

	private readonly SldrValueGet m_Get;
	private readonly SldrValueSet m_Set;
	private readonly SldrLimit m_Min;
	private readonly SldrLimit m_Max;
	private readonly SldrSteps m_Steps;
	private readonly SldrDragEndedEvent m_OnDragEnded;

	public SliderWidget(Label2 label, SldrValueGet get, SldrValueSet set, SldrLimit min, SldrLimit max, SldrSteps steps, Btn.BtnPressEvent onPressed, SldrDragEndedEvent onDragEnded)
	{
		Button = new Btn(label, onPressed);
		m_Get = get;
		m_Set = set;
		m_Min = min;
		m_Max = max;
		m_Steps = steps;
		m_OnDragEnded = onDragEnded;
	}

	public Btn Button { get; private set; }

	public Label2 Label
	{
		get { return Button.Label; }
	}

	public float Min
	{
		get { return m_Min != null ? m_Min() : 0f; }
	}

	public float Max
	{
		get { return m_Max != null ? m_Max() : 1f; }
	}

	public int Steps
	{
		get { return m_Steps != null ? m_Steps() : 0; }
	}

	/// <summary>The value, set to the nearest step within the limits.</summary>
	public float Value
	{
		get { return m_Get != null ? m_Get() : Min; }
		set
		{
			float v = Mathf.Clamp(value, Min, Max);
			if (Steps > 1)
			{
				float step = (Max - Min) / (Steps - 1);
				v = Min + Mathf.Round((v - Min) / step) * step;
			}
			if (m_Set != null)
			{
				m_Set(v);
			}
		}
	}

	public void Slide(float value)
	{
		if (!Button.Enabled || Button.Hidden)
		{
			return;
		}
		Button.Press();
		Value = value;
		if (m_OnDragEnded != null)
		{
			m_OnDragEnded(this);
		}
	}
}
