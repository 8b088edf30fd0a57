/*
 * Empty state class that declares no members and inherits everything from State<T>.
 */
using UnityEngine;

public class PlaySong_UserValidationActionRequired : State<PlaySong_UserValidationActionRequired>
{
}
