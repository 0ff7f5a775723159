using UnityEngine;

/// <summary>
/// The speaking characters: their name and their place on screen (left, right, center).
/// </summary>
public class UI_Chara : MonoBehaviour
{
    public UILabel name_labels;
    public UI2DSprite[] chara_left;     // one per character
    public UI2DSprite[] chara_right;
    public UI2DSprite[] chara_center;

    public string CharacterName(SelectCharacter chara)
    {
        if (chara == SelectCharacter.None || chara == SelectCharacter.End)
        {
            return string.Empty;
        }
        return chara.ToString();
    }

    /// <summary>
    /// White keeps the line's own colour.
    /// </summary>
    public Color GetCharacterColor(SelectCharacter chara)
    {
        return Color.white;
    }

    public void CharacterShow(SelectCharacter chara, string pos)
    {
        // None and End show no one; "None" keeps who is shown, "TextOnly" shows no one.
        if (chara == SelectCharacter.None || chara == SelectCharacter.End)
        {
            return;
        }

        switch (pos)
        {
            case "Left":
                chara_left[(int)chara].gameObject.SetActive(true);
                break;
            case "Right":
                chara_right[(int)chara].gameObject.SetActive(true);
                break;
            case "Center":
                chara_center[(int)chara].gameObject.SetActive(true);
                break;
        }
    }

    public void CharacterHide(string which)
    {
        for (int i = 0; i < chara_left.Length; i++)
        {
            if (which == "all" || which == "left") chara_left[i].gameObject.SetActive(false);
            if (which == "all" || which == "right") chara_right[i].gameObject.SetActive(false);
            if (which == "all" || which == "center") chara_center[i].gameObject.SetActive(false);
        }
    }

    public void CharacterFace(SelectCharacter chara, Sprite face)
    {
        chara_left[(int)chara].sprite2D = face;
        chara_right[(int)chara].sprite2D = face;
        chara_center[(int)chara].sprite2D = face;
    }
}
