using UnityEngine;

/// <summary>
/// The pause menu.
/// </summary>
public class UI_Menu : MonoBehaviour
{
    public GameObject obj;

    public void MenuChange(bool show)
    {
        obj.SetActive(show);
    }
}
