// Stand-in for 2D Toolkit's tk2dSpriteFromTexture: keeps the texture it was made from.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
    public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
    public Texture texture;

    public void Create(tk2dSpriteCollectionSize size, Texture tex, tk2dBaseSprite.Anchor spriteAnchor)
    {
        spriteCollectionSize = size;
        texture = tex;
        anchor = spriteAnchor;
    }
}
