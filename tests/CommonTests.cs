using Xunit;

public class CommonTests
{
    [Fact]
    public void Stage01StartsWithItsIntroText()
    {
        var play = new Play("Stage01").Do("wait 8");
        Assert.Equal("TextUp", play.gm.up_screen.now_up);
        Assert.Equal("Intro_01", play.gm.ui.text.now_event.event_name);
        play.NoErrors();
    }
}
