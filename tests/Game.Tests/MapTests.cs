using Xunit;

/// <summary>Job S (world map): travelling to an open area loads tsMainEvent with that area's events; a locked area can't be entered.</summary>
public class MapTests
{
    [Fact]
    public void AnOpenAreaLoadsTheEventSceneWithItsNpcsAndALockedOneIsRefused()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonAdentureClicked");
            Assert.Contains("TextObject=\"城鎮廣場 0/3\" TextObject=\"迷霧森林 \"", run.Do("show"));
            // The forest opens only once battle 101004 is won.
            run.Do("call MapPanel.OnMapObjectClicked MapObject#2");
            string screen = run.Do("show");
            Assert.Contains("scene tsMainGame", screen);
            Assert.Contains("TextMessage=\"1:map locked\"", screen);
            run.Do("call MessageBox.OnClose");
            run.Do("call MapPanel.OnMapObjectClicked MapObject#1");
            run.Do("wait 5");
            screen = run.Do("show");
            Assert.Contains("scene tsMainEvent", screen);
            Assert.Contains("BubbleName(Clone)=\"1001_Mayor\"", screen);
        }
    }
}
