/*
 * Results state type with no members of its own, only State<T> behavior.
 */
using UnityEngine;

public class Results_Continue : State<Results_Continue> { }
