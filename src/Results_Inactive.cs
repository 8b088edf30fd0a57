/*
 * Inactive results state type with no members, only State<T> behavior.
 */
using UnityEngine;

public class Results_Inactive : State<Results_Inactive> { }
