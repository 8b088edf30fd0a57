using UnityEngine;
using System.Collections;
using System.Collections.Generic; // List<>

public class FacebookLink_Ready : State<FacebookLink_Ready>
{
	private List<string> facebookUserIdsToAdd;
	
	/// <summary>
	/// True only while the account state is ready and the screenshot-share state is not.
	/// </summary>
	bool UserAccount_State_IsReady
	{
		get
		{
			bool IsReady = 
				 State<       UserAccount_Ready>.Instance.IsActive
			  &&!State<Results_Ready_ShareScreenshot>.Instance.IsActive;	 // bit of screenshot stuff going on
			return IsReady;	
		}
	}
	
	public override void Init (StateMachine sm)
    {
    	base.Init(sm);
		// Started once at Init rather than on each state entry; it polls every 3 seconds and idles
		// until every account and platform condition holds.
		StartCoroutine(FriendTagRoutine());
	
    }

	protected override void Update()
	{
		base.Update();

		if(UserAccount_State_IsReady == false)
			return;
		
		if(SubSystem<UserAccountMgr>.Instance.IsGuest)
			return;	

		if(false == SubSystem<SocialMgr>.Instance.isFacebookSupported)
			// not on a facebook compatible platform
			return;

		// cached facebook user
		//
		if( SubSystem<SocialMgr>.Instance.originalId.NotNull())
		{
			// The ids are compared case-insensitively. On a mismatch the player is sent to the
			// prompt instead. Friends to add are loaded only once, while the list is still null.
			if(string.Compare(SubSystem<SocialMgr>.Instance.originalId, SubSystem<UserAccountMgr>.Instance.FacebookId, true )!= 0)
			{
				// the cached user is not the same as the server user	
				StateMachine.GotoState(State<FacebookLink_Prompt>.Instance);
			}	
			// we have not already loaded the friends to add
			//
			else if( facebookUserIdsToAdd.Null() && SubSystem<UserAccountMgr>.Instance.FacebookAutoPost)
			{
				// Load the Facebook IDs for friends that need to be
				//	added as Friends in the game
				facebookUserIdsToAdd	= SubSystem<SocialMgr>.Instance.piendsToAdd;
				
				// start the coroutine that will trigger the web service call
				if(facebookUserIdsToAdd.NotNull())
					StartCoroutine(ShareFriendRoutine());
			}
		}
		
	}

	IEnumerator FriendTagRoutine()
	{
	  while(true)
	  {
	    if(UserAccount_State_IsReady
	      && !SubSystem<UserAccountMgr>.Instance.IsGuest
	      && SubSystem<SocialMgr>.Instance.isFacebookSupported
	      && SubSystem<UserAccountMgr>.Instance.FacebookAutoPost
	      && SubSystem<UserAccountMgr>.Instance.HasFriends)
	    {
	      // ToArray takes a snapshot, so changes to Friends while this routine is suspended do not
	      // affect the loop.
	      foreach(Friend friend in SubSystem<UserAccountMgr>.Instance.Friends.ToArray())
	      {
		    if(string.IsNullOrEmpty(friend.facebookId) == false	// no blank FB Ids
			  && SubSystem<SocialMgr>.Instance.piendsToAdd.NotNull())	// all Ids have been loaded
		    {
			  FacebookUserInfo facebookFriend  = SubSystem<SocialMgr>.Instance.GetFacebookFriendById(friend.facebookId);
			
			  if(friend.hasRealName && facebookFriend.NotNull())
				friend.FacebookRealName = facebookFriend.First + " " + facebookFriend.Last;
			  else
				friend.FacebookRealName = Game.StringHolder.Text;

			  // After Accept, the loop waits on changeRequest, so only one friend update is
			  // outstanding at a time.
			  if(facebookFriend.NotNull() && friend.hasChanged && SubSystem<UserAccountMgr>.Instance.FacebookAutoPost)
			  {
				friend.Accept();
				
				while(friend.changeRequest)
					yield return new WaitForSeconds(0.1f);
			  }
		    }
		    else
			  friend.FacebookRealName = Game.StringHolder.Text;

			// dont hammer the service
		    yield return new WaitForSeconds(0.1f);
	      }

	      yield return new WaitForSeconds(3f);
	    }
	    else
	      yield return new WaitForSeconds(3f);
	  }
	}
	
	// this method will trigger Facebook friends who arent already friends
	// in the game to be added as friends, one at a time.
	IEnumerator ShareFriendRoutine()
	{
	  // Both callbacks clear the flag, so the wait below ends on success and on failure alike.
	  bool requestInProgress = false;

	  WebRequest.RequestSucceededEvent onAddSucceeded = (bool bReturn) => 
	    // flag completion
	    requestInProgress = false;
	  WebRequest.RequestFailedEvent onAddFailed = (int error, string message, bool willRetry) => 
	    // flag completion
	    requestInProgress = false;

	  while(facebookUserIdsToAdd.NotNull() && facebookUserIdsToAdd.Count>0)
	  {
	    // wait till the account state is ready
	    while(! UserAccount_State_IsReady) 
	      yield return new WaitForSeconds(3f);

	    if(SubSystem<UserAccountMgr>.Instance.IsGuest || ! SubSystem<SocialMgr>.Instance.isFacebookSupported)
	    {
	      facebookUserIdsToAdd = Game.StringListHolder.Strings;
	      yield break;
	    }

	    //Send the web service message to add the Facebook Friend
	    string facebookUserToAdd	= facebookUserIdsToAdd[0];
	    // The id is removed before the request is sent, so it is not sent again if the add fails.
	    facebookUserIdsToAdd.RemoveAt(0);
	    
	    requestInProgress = true;

	    // completion handlers - need to turn this on for each trigger
	    SubSystem<UserAccountMgr>.Instance.AddFacebookFriendRequest.OnRequestSucceeded += onAddSucceeded;
	    SubSystem<UserAccountMgr>.Instance.AddFacebookFriendRequest.OnRequestFailed += onAddFailed;
	    
	    SubSystem<UserAccountMgr>.Instance.AddFacebookFriendRequest.Execute(facebookUserToAdd);
	      
	    // wait for process to finish, give the server time to respond
	    while(requestInProgress)
	        yield return new WaitForSeconds(0.1f);

	    yield return new WaitForSeconds(0.2f);
	  }
	}
}
