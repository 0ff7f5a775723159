using UnityEngine;

/// <summary>
/// The UI parts of a scene.
/// </summary>
public class UIManager : MonoBehaviour
{
    public UI_Toolbar tool;
    public UI_Text text;
    public UI_Hint hint;
    public UI_Clear clear;
    public UI_Fade top_fade;            // screen fade (black)
    public UI_Fade mid_fade;            // fade behind the toolbars
    public UI_Chara chara;
    public UI_Menu menu;
    public UI_Joint joint;
    public UI_TextDownloader text_dl;

    public void InitUI()
    {
        tool.Init();
        hint.Init();
        clear.Init();
    }

    /// <summary>
    /// Black until the scene fades in.
    /// </summary>
    public void SetBlackScreen()
    {
        top_fade.Init(1f);
    }
}
