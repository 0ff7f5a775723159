using System.Collections;
using UnityEngine;

/// <summary>
/// Fades its object's alpha: FadeIn to 1, FadeOut to 0, from the given alpha or the current one.
/// </summary>
public class UI_Fade : MonoBehaviour
{
    public void Init(float alpha = 0f)
    {
        TweenAlpha tween = GetComponent<TweenAlpha>();
        tween.from = alpha;
        tween.to = alpha;
        tween.ResetToBeginning();
    }

    public IEnumerator FadeIn(float time = 1f, float alpha = -1f)
    {
        return Fade(time, alpha, 1f);
    }

    public IEnumerator FadeOut(float time, float alpha = -1f)
    {
        return Fade(time, alpha, 0f);
    }

    private IEnumerator Fade(float time, float from, float to)
    {
        TweenAlpha tween = GetComponent<TweenAlpha>();
        // A negative alpha starts from where the fade stands now.
        tween.from = from < 0 ? tween.value : from;
        tween.to = to;
        tween.duration = time;
        tween.ResetToBeginning();
        tween.PlayForward();
        yield return new WaitForSeconds(time);
    }
}
