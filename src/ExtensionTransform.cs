/*
 * Extension methods that overwrite chosen parts of a Transform's local position and keep the rest,
 * so SetX(5) on a local position of (1, 2, 3) gives (5, 2, 3).
 */
using UnityEngine;

public static class ExtensionTransform
{
    /// <summary>
    /// Takes x and y from the argument but keeps the current local z and ignores position.z.
    /// </summary>
    public static void SetWithCurrentZ(this Transform trans, Vector3 position)
    {
        trans.localPosition = new Vector3(position.x, position.y, trans.localPosition.z);
    }

    public static void SetX(this Transform trans, float x)
    {
        trans.localPosition = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
    }

    public static void SetY(this Transform trans, float y)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
    }

    public static void SetZ(this Transform trans, float z)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, z);
    }
}
