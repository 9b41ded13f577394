// Stand-in for 2D Toolkit's tk2dSlicedSprite.
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
