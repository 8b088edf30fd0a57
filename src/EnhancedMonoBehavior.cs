using UnityEngine;

/// <summary>
/// The game's base for components that own coroutines handed to web requests and loaders.
/// </summary>
public class EnhancedMonoBehavior : MonoBehaviour
{
}
