using System;
using UnityEngine;

#pragma warning disable 168 // variable declared but not used.
#pragma warning disable 219 // variable assigned but not used.
#pragma warning disable 414 // private field assigned but not used.

public static class kTools
{
	/// <summary>
	/// Both bounds are inclusive because the int Range excludes its upper bound. Random(1, 6)
	/// returns 1 to 6.
	/// </summary>
	public static int Random(int minInclusive, int maxInclusive)
	{
		return UnityEngine.Random.Range(minInclusive, maxInclusive+1);
	}
	
	/// <summary>
	/// Mathf.RoundToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
	/// </summary>
	public static Vector3 RoundToIntVector3(Vector3 org)
	{
		return new Vector3(Mathf.RoundToInt(org.x), Mathf.RoundToInt(org.y), Mathf.RoundToInt(org.z));
	}

	/// <summary>
	/// Shows text on a text mesh: the mesh is sized to the whole text and committed.
	/// </summary>
	public static void SetText(tk2dTextMesh mesh, string text)
	{
		mesh.text = text;
		mesh.maxChars = text.Length;
		mesh.Commit();
	}

	public static Vector4 RoundToIntVector4(Vector4 org)
	{
		return new Vector4(Mathf.RoundToInt(org.x), Mathf.RoundToInt(org.y), Mathf.RoundToInt(org.z), Mathf.RoundToInt(org.w));
	}	
}
