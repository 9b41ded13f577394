// Stand-in for 2D Toolkit's tk2dSpriteCollectionSize.
public class tk2dSpriteCollectionSize
{
}
