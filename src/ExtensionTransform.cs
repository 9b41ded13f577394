using UnityEngine;

public static class ExtensionTransform
{
    public static void SetWithCurrentZ(this Transform trans, Vector3 position)
    {
        Vector3 vector = new Vector3(position.x, position.y, trans.localPosition.z);
        trans.localPosition = vector;
    }

    public static void SetX(this Transform trans, float x)
    {
        Vector3 vector = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
        trans.localPosition = vector;
    }

    public static void SetY(this Transform trans, float y)
    {
        Vector3 vector = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
        trans.localPosition = vector;
    }

    public static void SetZ(this Transform trans, float z)
    {
        Vector3 vector = new Vector3(trans.localPosition.x, trans.localPosition.y, z);
        trans.localPosition = vector;
    }
}
