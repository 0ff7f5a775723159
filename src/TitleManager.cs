using System.Collections;

public class TitleManager : GameManager
{
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(ui.top_fade.FadeOut(2f));
    }
}
