using UnityEngine;

namespace BackgroundEffect
{
	/// <summary>
	/// All BackgroundEffect scene adding extra mesh object will create MeshController, aslo you can create your MeshController for objects that you wan to build by using script.
	/// </summary>
	[AddComponentMenu("BackgroundEffect/MeshController")]
	public class MeshController : MonoBehaviour
	{
		MeshFilter filter;
		MeshRenderer renderer;
		
		/// <summary>
		/// Pass in mesh and material for initializing the MeshController.
		/// </summary>
		/// <param name="mesh">Mesh.</param>
		/// <param name="material">Material.</param>
		public void Initialize(Mesh mesh, Material material) {
			filter = gameObject.AddComponent<MeshFilter>();
			// Assigns the shared assets as they are, so changes to them show on every object using
			// them.
			filter.sharedMesh = mesh;
			
			renderer = gameObject.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = material;
		}
		
		/// <summary>
		/// Releases this mesh. (Dereference)
		/// </summary>
		public void Release() {
			// The Unity null check skips components that were never added or have been destroyed;
			// the components themselves stay on the object.
			if (filter) {
				filter.sharedMesh = null;
			}
			
			if (renderer) {
				renderer.sharedMaterial = null;
			}
		}
	}
}
