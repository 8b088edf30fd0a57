/*
 * States of a task, from init through running, ending as done, cancelled or error.
 */
namespace CielaSpike
{
	public enum TaskState
	{
		Init = 0,
		Running = 1,
		Done = 2,
		Cancelled = 3,
		Error = 4,
	}
}
