/// <summary>
/// Holds the tick handler of an event-driven timer; the tick reports whole seconds.
/// </summary>
public class EDrivenTimer
{
	OnTimerTick onTick;

	public EDrivenTimer(OnTimerTick onTick)
	{
		this.onTick = onTick;
	}
}
