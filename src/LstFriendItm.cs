/*
 * Builds the text for one row of a friends list: the username line, an online-status label, a
 * rich-presence label and localized captions for the buttons of each relation (friend, incoming
 * request, outgoing request, blocked). Status text is chosen by priority: blocked first, then any
 * pending kind, then the Friend's Status value. The button captions come from static methods, each
 * stored once in a Label2.GetText delegate field.
 */
using UnityEngine;
using Game;

public partial class LstFriendItm : ItemList< Friend, LstFriendItm >.Item
{
  public Label2 LblUsername;

  // Friend
  public Btn BtnFriendBlock;
  public Btn BtnFriendRemove;

  // Incoming request
  public Btn BtnIncomingAccept;
  public Btn BtnIncomingBlock;
  public Btn BtnIncomingIgnore;

  // Outgoing request
  public Btn BtnOutgoingCancel;

  // Blocked user
  public Btn BtnBlockedUnblock;

  // Online Status
  public Label2 LblOnlineStatus;

  // Rich Presence Status
  public Label2 LblRichPresenceStatus;

  /// <summary>
  /// Each delegate wraps the matching static method below, so the caption is looked up through
  /// Localize each time the delegate is invoked, not when the class loads.
  /// </summary>
  private static Label2.GetText GetTextBlock = GetTextBlock_;
  private static Label2.GetText GetTextRemove = GetTextRemove_;
  private static Label2.GetText GetTextAccept = GetTextAccept_;
  private static Label2.GetText GetTextIncomingBlock = GetTextIncomingBlock_;
  private static Label2.GetText GetTextIgnore = GetTextIgnore_;
  private static Label2.GetText GetTextCancel = GetTextCancel_;
  private static Label2.GetText GetTextUnblock = GetTextUnblock_;

  private string GetTextOnlineStatus_( Friend friend )
  {
    // Blocked comes before every other flag, so a blocked user who also has a pending request
    // still shows the blocked text.
    if( friend.IsBlocked )
    {
      return Localize.GetText( "ONLINE_STATUS_BLOCKED" );
    }
    else if( friend.IsIncoming || friend.IsOutgoing || friend.IsPending )
    {
      return Localize.GetText( "ONLINE_STATUS_PENDING" );
    }
    else
    {
      // Every listed status other than Offline maps to the same online text; the finer detail
      // appears only in the rich presence label.
      switch( friend.Status )
      {
        case RichPresenceStatus.Online:
          return Localize.GetText( "ONLINE_STATUS_ONLINE" );

        case RichPresenceStatus.InMeuns:
          return Localize.GetText( "ONLINE_STATUS_ONLINE" );

        case RichPresenceStatus.SelectingASong:
          return Localize.GetText( "ONLINE_STATUS_ONLINE" );

        case RichPresenceStatus.Playing:
          return Localize.GetText( "ONLINE_STATUS_ONLINE" );

        case RichPresenceStatus.ViewingResults:
          return Localize.GetText( "ONLINE_STATUS_ONLINE" );

        case RichPresenceStatus.Offline:
          return Localize.GetText( "ONLINE_STATUS_OFFLINE" );
      }
    }

    // Reached for a Status value that has no case above, which is shown as offline.
    return Localize.GetText( "ONLINE_STATUS_OFFLINE" );
  }

  private string GetTextRichPresenceStatus_( Friend friend )
  {
    // Blocked, pending and offline users get an empty string instead of a presence line; an
    // outgoing request whose Status is Playing, for example, still returns empty.
    if( friend.IsBlocked )
    {
      return string.Empty;
    }
    else if( friend.IsIncoming || friend.IsOutgoing || friend.IsPending )
    {
      return string.Empty;
    }
    else
    {
      switch( friend.Status )
      {
        case RichPresenceStatus.Online:
          return Localize.GetText( "ONLINE_RICH_PRESENCE_ONLINE" );

        case RichPresenceStatus.InMeuns:
          return Localize.GetText( "ONLINE_RICH_PRESENCE_IN_MENUS" );

        case RichPresenceStatus.SelectingASong:
          return Localize.GetText( "ONLINE_RICH_PRESENCE_SELECTING_SONG" );

        case RichPresenceStatus.Playing:
          return Localize.GetText( "ONLINE_RICH_PRESENCE_PLAYING" );

        case RichPresenceStatus.ViewingResults:
          return Localize.GetText( "ONLINE_RICH_PRESENCE_VIEWING_RESULTS" );

        case RichPresenceStatus.Offline:
          return string.Empty;
      }
    }

    return string.Empty;
  }

  private string GetTextPlayerName_( Friend friend )
  {
    string result = friend.Username;

    // The real name is added on a second line only when Social is non-null and FacebookAccount is
    // true; otherwise the result is just Username.
    if( friend.Social.NotNull() )
    {
      if( friend.FacebookAccount )
      {
        result = string.Concat( result, "\n", friend.FacebookRealName );
      }
    }

    return result;
  }

  private static string GetTextBlock_() { return Localize.GetText( "BLOCK_BTN" ); }
  private static string GetTextRemove_() { return Localize.GetText( "REMOVE_BTN" ); }
  private static string GetTextAccept_() { return Localize.GetText( "ACCEPT_BTN" ); }
  /// <summary>
  /// The incoming-request block button uses the same BLOCK_BTN key as the friend block button.
  /// </summary>
  private static string GetTextIncomingBlock_() { return Localize.GetText( "BLOCK_BTN" ); }
  private static string GetTextIgnore_() { return Localize.GetText( "IGNORE_BTN" ); }
  private static string GetTextCancel_() { return Localize.GetText( "CANCEL_BTN" ); }
  private static string GetTextUnblock_() { return Localize.GetText( "UNBLOCK_BTN" ); }
}
