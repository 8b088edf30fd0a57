using UnityEngine;

/// <summary>
/// A friend of the logged-in user: UserAccountMgr keeps one on a child object for each friend relation
/// of the account.
/// </summary>
public class Friend : MonoBehaviour
{
	/// <summary>
	/// The user id of the friend.
	/// </summary>
	public int FriendPlayerId { get; protected set; }

	public void Init(int friendUserId)
	{
		FriendPlayerId = friendUserId;
	}
}
