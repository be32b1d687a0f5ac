/*
 * Draws nothing by clearing its mesh, yet stays a UI raycast target.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvisibleGraphic : Graphic {
 
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);

		vh.Clear();
	}
}
