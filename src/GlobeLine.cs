using UnityEngine;

/// <summary>
/// Pairs a line with the texture tiling to apply whenever its material is set.
/// </summary>
public class GlobeLine
{
	public LineRenderer line;
	public Vector2 uvScale;
	
	public void SetMaterial(Material mat)
	{
		line.material = mat;
		// Tiling is reapplied after each assignment because a new material brings its own scale.
		line.material.mainTextureScale = uvScale;
	}
}
