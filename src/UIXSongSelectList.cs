/*
 * Declares the song-select list as a wrapped list with nothing added.
 */
using UnityEngine;

public class UIXSongSelectList : UIXWrappedList {
}
