namespace JaldaTra
{
	// Something that the agent checks once a minute.
	public abstract class MonitorObject
	{
		public abstract void RunMonitor();
	}
}
