/*
 * Exposes the signed-in user's profile to states as read-only properties. Each property reads the
 * user account manager again on every access, so values are never cached.
 */
using UnityEngine;

public abstract class Common_UserProfileBase<T> : State<T> where T : Common_UserProfileBase<T>
{
	/// <summary>
	/// True for any user who is not a guest.
	/// </summary>
	public bool IsActive
	{
		get
		{
			return !SubSystem<UserAccountMgr>.Instance.IsGuest;
		}
	}

	public string DisplayName
	{
		get
		{
			return SubSystem<UserAccountMgr>.Instance.Username;
		}
	}

	public Texture2D Avatar
	{
		get
		{
			return SubSystem<UserAccountMgr>.Instance.Avatar;
		}
	}

	public float Rating
	{
		get
		{
			return SubSystem<UserAccountMgr>.Instance.Level;
		}
	}

	public uint Level
	{
		get
		{
			return SubSystem<UserAccountMgr>.Instance.Level;
		}
	}

	public uint Experience
	{
		get
		{
			return (uint)SubSystem<UserAccountMgr>.Instance.Experience;
		}
	}
}
