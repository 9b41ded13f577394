using UnityEngine;

/// <summary>
/// The progress popup's component; the download notices use PopupMessageBehaviour.
/// </summary>
public class PopupProgressBehaviour : MonoBehaviour
{
}
