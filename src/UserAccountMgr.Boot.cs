/// <summary>
/// Stands for UserAccountMgr.cs while that file is out of the build (Game.csproj leaves this one out
/// once it is in): the members the boot path uses, with no account loaded.
/// </summary>
public partial class UserAccountMgr : SubSystem<UserAccountMgr>
{
	public bool IsRegistrationRequired { get; set; }

	public int UserId
	{
		get { return -1; }
	}
}
