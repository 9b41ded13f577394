// Stand-in for 2D Toolkit's tk2dUIItem: the bounds settings that collider fitting reads. A press
// is the host's SendMessage.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public Transform[] editorIgnoreBounds = new Transform[0];
    public Transform[] editorExtraBounds = new Transform[0];
}
