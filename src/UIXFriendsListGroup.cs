using UnityEngine;

/// <summary>
/// One group of the account menu's friends list (friends, incoming, outgoing, blocked).
/// </summary>
public class UIXFriendsListGroup : MonoBehaviour
{
}
