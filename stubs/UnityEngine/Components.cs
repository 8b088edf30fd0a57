// Stand-in for the Unity 4 engine: the built-in components reached through the Unity 4 shortcuts
// (.renderer, .collider, .camera, .audio), as plain data.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Camera : Behaviour
	{
	}

}
