using UnityEngine;

/// <summary>
/// The start: initialises what SceneMain needs and loads it.
/// </summary>
public class SceneLoad : MonoBehaviour
{
    void Awake()
    {
        Globals.TheSceneLoad = this;
        Globals.TextManager = new TextManager();
        Globals.Is4x = (tk2dSystem.CurrentPlatform == Globals.TK2DSYSTEM_4X);
        Globals.HasRunInit = true;
        Application.LoadLevel(Globals.SCENE_MAIN);
    }
}
