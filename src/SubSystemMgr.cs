/// <summary>
/// Reaches the running managers from the behaviour a request is bound to.
/// </summary>
public static class SubSystemMgr
{
	public static T Get<T>(EnhancedMonoBehavior behavior) where T : SubSystem<T>
	{
		return SubSystem<T>.Instance;
	}
}
