using UnityEngine;

/// <summary>
/// Places its object at an anchor point of the screen plus anchorOffset. Registered in
/// Globals.ListGuiAnchor so that a layout pass can place every anchor.
/// </summary>
public class GuiAnchor : MonoBehaviour
{
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
    public Vector2 anchorOffset = Vector2.zero;
    /// <summary>
    /// How much smaller than the screen a sliced sprite background on this object is drawn.
    /// </summary>
    public Vector2 slicedSpriteSubtractDimensions = Vector2.zero;

    void Awake()
    {
        Globals.ListGuiAnchor.Add(this);
    }

    void OnDestroy()
    {
        Globals.ListGuiAnchor.Remove(this);
    }

    public void Setup()
    {
        Rect extents = SceneMain.Instance.tk2dCameraGame.ScreenExtents;
        int column = (int)anchor % 3;
        int row = (int)anchor / 3;
        float x = extents.x + extents.width * column / 2.0f;
        float y = extents.y + extents.height * row / 2.0f;
        transform.localPosition = new Vector3(x + anchorOffset.x, y + anchorOffset.y, transform.localPosition.z);
    }
}
