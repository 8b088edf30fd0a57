// Stand-in for the Unity 4 engine (UnityEngine.ScriptableObject): the base of the data assets an
// inspector field can hold (DbSystem's script assets).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
