using System;

/// <summary>
/// Stands for UserAccountMgr.cs while that file is out of the build (Game.csproj leaves this one out
/// once it is in): the members the boot path, ConnectionMgr and the request files use, with no account
/// loaded (no login request is ever started).
/// </summary>
public partial class UserAccountMgr : SubSystem<UserAccountMgr>
{
	public WebRequest LoginRequest = new WebRequest();

	public bool IsRegistrationRequired { get; set; }

	public DateTime ServerTime { get; set; }

	public int UserId
	{
		get { return -1; }
	}

	public string LoginAuth
	{
		get { return "invalid"; }
	}

	public int EulaId
	{
		get { return 0; }
	}

	public int TosId
	{
		get { return 0; }
	}
}
