/*
 * A UI graphic with an empty mesh: it draws nothing but keeps its rect for raycasts.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class EmptyForRaycast : MaskableGraphic
	{
		protected EmptyForRaycast ()
		{
			useLegacyMeshGeneration = false;
		}

		protected override void OnPopulateMesh (VertexHelper toFill)
		{
			toFill.Clear ();
		}
	}
}
