using UnityEngine;

namespace Norvitia
{
    /// <summary>
    /// One tile of the board: its place on the half-tile grid and layer, and its face.
    /// </summary>
    public class Tile : MonoBehaviour
    {
        public int X;
        public int Y;
        public int Z;
        public int Kind;
        public bool IsRemoved = false;
        public tk2dSprite Sprite;
    }
}
