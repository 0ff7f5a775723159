// Stand-in for NGUI, the UI library: widgets keep their text, colours, sprites and anchors, and the
// tweens change their values over simulated time. Nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { Left, Center, Right }

    public Pivot pivot { get; set; }
    public Color color { get; set; } = Color.white;
}

public class UILabel : UIWidget
{
    public enum Overflow { ResizeHeight }

    public string text { get; set; } = string.Empty;
    public Overflow overflowMethod { get; set; }

    /// <summary>
    /// Empty body here; NGUI fits the label's collider to its text.
    /// </summary>
    public void ResizeCollider() { }
}

public class UI2DSprite : UIWidget
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public Sprite sprite2D { get; set; }
    public AnchorPoint topAnchor { get; } = new AnchorPoint();
    public AnchorPoint bottomAnchor { get; } = new AnchorPoint();
}

public class UISpriteData
{
    public string name;
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; } = string.Empty;

    /// <summary>
    /// Never null here; NGUI gives null when the atlas lacks the sprite.
    /// </summary>
    public UISpriteData GetAtlasSprite() => new UISpriteData { name = spriteName };
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Empty body here; NGUI moves the view's content back to its start.
    /// </summary>
    public void ResetPosition() { }
}

/// <summary>Moves its factor from 0 to 1 (forward) or back to 0 (reverse) over duration.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration { get; set; } = 1f;
    float factor;
    int direction;

    public void PlayForward() => Play(1);
    public void PlayReverse() => Play(-1);

    public void ResetToBeginning()
    {
        factor = 0;
        Apply(0);
    }

    void Play(int way)
    {
        direction = way;
        if (duration <= 0) Advance(way);
    }

    private void Update()
    {
        if (direction != 0) Advance(Time.deltaTime / duration * direction);
    }

    void Advance(float step)
    {
        factor = Math.Clamp(factor + step, 0f, 1f);
        if (factor == 0f || factor == 1f) direction = 0;
        Apply(factor);
    }

    protected abstract void Apply(float t);
}

public class TweenAlpha : UITweener
{
    public float from { get; set; }
    public float to { get; set; } = 1f;
    public float value { get; set; } = 1f;

    protected override void Apply(float t) => value = from + (to - from) * t;
}

public class TweenPosition : UITweener
{
    public Vector3 from { get; set; }
    public Vector3 to { get; set; }

    protected override void Apply(float t) => transform.localPosition = Vector3.Lerp(from, to, t);
}

public class TweenRotation : UITweener
{
    public Vector3 from { get; set; }
    public Vector3 to { get; set; }

    protected override void Apply(float t) => transform.localEulerAngles = Vector3.Lerp(from, to, t);
}
