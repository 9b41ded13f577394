using UnityEngine;
using Norvitia;

/// <summary>
/// A matched tile pair kept for undo, with its sprite in the undo list.
/// </summary>
public class UndoMatch
{
	public Tile TileA;
	public Tile TileB;
	public Transform TransformUndoListItem; // the sprite item of the list
	public bool IsFlying; // true when item is flying towards new location
	public float TimeMatched; // when the item was matched
}
