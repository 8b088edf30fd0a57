/*
 * Sends an add_friend request that names another user by username or email. It maps the same five
 * friendship error strings as the Facebook variant to codes 13 to 17. ParseResponse reports
 * Succeeded without reading, so the outcome comes from the base class's handling of the response.
 */
using System;
using UnityEngine;
using Game;

using Random = UnityEngine.Random;

public class AddFriendWebRequest : WebRequest
{
	public enum AddFriendFailedReason
	{
		Aborted = 1,
		NoConnection = 2,
		NoServer = 3,
		ServerClosed = 4,
		ServerDatabase = 5,
		ServerFormat = 6,
		InvalidParameters = 7,
		SessionInvalid = 8,
		ClientUpdateRequired = 9,
		Unknown = 12,
		UserNotFound = 13,
		UserFriendshipAlreadyBlocked = 14,
		UserFriendshipAlreadyRequested = 15,
		UserFriendshipAlreadyExists = 16,
		UserFriendshipWithSelfIsInvalid = 17,
	};

	public AddFriendWebRequest() : base() {}

	override protected void SetupErrors()
	{
		base.SetupErrors();

		// Each call ties a server error string to a failure code; base.SetupErrors runs first, so
		// its registrations are made before these.
		RegisterError((int)AddFriendFailedReason.UserNotFound, "USER_NOT_FOUND");
		RegisterError((int)AddFriendFailedReason.UserFriendshipAlreadyBlocked, "USER_FRIENDSHIP_ALREADY_BLOCKED");
		RegisterError((int)AddFriendFailedReason.UserFriendshipAlreadyRequested, "USER_FRIENDSHIP_ALREADY_REQUESTED");
		RegisterError((int)AddFriendFailedReason.UserFriendshipAlreadyExists, "USER_FRIENDSHIP_ALREADY_EXISTS");
		RegisterError((int)AddFriendFailedReason.UserFriendshipWithSelfIsInvalid, "USER_FRIENDSHIP_WITH_SELF_IS_INVALID");
	}

	public void Execute(string usernameOrEmail)
	{
		// The name is escaped with Uri.EscapeDataString, so characters such as & or spaces stay
		// inside the friend value. A null name gives an empty value rather than the text invalid.
		string urlRequest = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("add_friend") +
														"&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId +
														"&auth=" + (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid") +
														"&friend=" + (usernameOrEmail != null ? Uri.EscapeDataString(usernameOrEmail) : string.Empty);
		Start(urlRequest, StringHolder.Text);
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;
		return result;
	}
}
