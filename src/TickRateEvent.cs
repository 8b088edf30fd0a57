/// <summary>
/// Event that copies the Rate value out of a TickRateData when constructed.
/// </summary>
public class TickRateEvent : EventBase
{
    public float Rate;
    public TickRateEvent(TickRateData data)
        : base(data)
    {
        Rate = data.Rate;
    }
}
