/// <summary>
/// The row's widgets: the name and status of its friend, and the buttons that open the matching
/// AccountSettings dialog for that friend.
/// </summary>
public partial class LstFriendItm
{
	public LstFriendItm()
	{
		LblUsername = new Label2( () => GetTextPlayerName_( Data ) );
		LblOnlineStatus = new Label2( () => GetTextOnlineStatus_( Data ) );
		LblRichPresenceStatus = new Label2( () => GetTextRichPresenceStatus_( Data ) );

		BtnFriendBlock = new Btn( new Label2( GetTextBlock ), b => AccountSettings.Instance.RequestBlockFriend( Data ) );
		BtnFriendRemove = new Btn( new Label2( GetTextRemove ), b => AccountSettings.Instance.RequestRemoveFriend( Data ) );
		BtnIncomingAccept = new Btn( new Label2( GetTextAccept ), b => AccountSettings.Instance.RequestAcceptFriend( Data ) );
		BtnIncomingBlock = new Btn( new Label2( GetTextIncomingBlock ), b => AccountSettings.Instance.RequestBlockFriend( Data ) );
		BtnIncomingIgnore = new Btn( new Label2( GetTextIgnore ), b => AccountSettings.Instance.RequestRemoveFriend( Data ) );
		BtnOutgoingCancel = new Btn( new Label2( GetTextCancel ), b => AccountSettings.Instance.RequestRemoveFriend( Data ) );
		BtnBlockedUnblock = new Btn( new Label2( GetTextUnblock ), b => AccountSettings.Instance.RequestUnblockFriend( Data ) );
	}
}
