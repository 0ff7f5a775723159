using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One text event of a stage: its lines, each block ending with an End entry.
/// </summary>
[Serializable]
public class TextEvent
{
    public string event_name;
    public List<TextParameter> parameters = new List<TextParameter>();
}

[Serializable]
public class TextParameter
{
    public SelectCharacter character;
    public SelectSituation situation;
    public int text_position;
    public Color text_color = Color.white;
    public Sprite face;
    public string text = string.Empty;
    public List<TextTag> tags = new List<TextTag>();
}

/// <summary>
/// A tag_code with "[" wraps target (colour, or [w] wait); without it the line's gimmick.
/// </summary>
[Serializable]
public class TextTag
{
    public string target = string.Empty;
    public string tag_code = string.Empty;
}

/// <summary>
/// The speaker of a line; End marks the entry after a block's last line.
/// </summary>
public enum SelectCharacter
{
    None,
    Girl,
    End
}

public enum SelectSituation
{
    None,
    Single_Left,
    Single_Right,
    Single_Center,
    Multi_Left,
    Multi_Right,
    Multi_Center,
    TextOnly
}
