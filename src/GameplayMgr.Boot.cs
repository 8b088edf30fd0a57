/// <summary>
/// Stands for GameplayMgr.cs while that file is out of the build (Game.csproj leaves this one out once
/// it is in): the member AudioMgr uses.
/// </summary>
public partial class GameplayMgr : SubSystem<GameplayMgr>
{
	public float VisualOffset
	{
		get { return DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "visual_offset", 0f, true); }
	}
}
