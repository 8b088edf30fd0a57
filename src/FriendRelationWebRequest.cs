using System;
using UnityEngine;
using Game;

/// <summary>
/// Changes the relation to a friend on the server: remove_friend (also cancels an outgoing request
/// or ignores an incoming one), block_friend or unblock_friend.
/// </summary>
public class FriendRelationWebRequest : WebRequest
{
	public FriendRelationWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();

		RegisterError(13, "USER_NOT_FOUND");
	}

	public void Execute(string action, string username)
	{
		string urlRequest = SubSystem<ConnectionMgr>.Instance.UrlRequestAction(action) +
														"&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
														"&auth=" + (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid") +
														"&friend=" + (username != null ? Uri.EscapeDataString(username) : string.Empty);
		Start(urlRequest, StringHolder.Text);
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
