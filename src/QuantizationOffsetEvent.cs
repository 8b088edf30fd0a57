/// <summary>
/// Shifts the beat used to pick the colour of notes without an explicit quantization, from its beat
/// on.
/// </summary>
public class QuantizationOffsetEvent : EventBase
{
	public float Offset;

	public QuantizationOffsetEvent(QuantizationOffsetData data)
		: base(data)
	{
		Offset = data.Offset;
	}
}
