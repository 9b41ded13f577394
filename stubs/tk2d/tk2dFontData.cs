// Stand-in for 2D Toolkit's tk2dFontData.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
