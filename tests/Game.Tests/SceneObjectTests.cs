/*
 * Checks that Score applies its MedalsShow flags to the matching Medals objects once the engine
 * host runs a frame. The fields are set first, EngineHost.Frame runs the loop, and then each
 * medal's activeSelf must match its flag.
 */
using UnityEngine;
using Xunit;

public class SceneObjectTests
{
    [Fact]
    public void MedalsShowAsTheirFlagsSayOnceTheFrameLoopStartsTheScore()
    {
        EngineHost.Reset();
        var medals = new[] { new GameObject("gold"), new GameObject("silver"), new GameObject("bronze") };
        var score = new GameObject("Score").AddComponent<Score>();
        score.Medals = medals;
        score.MedalsShow = new[] { true, false, true };

        EngineHost.Frame();

        Assert.True(medals[0].activeSelf);
        Assert.False(medals[1].activeSelf);
        Assert.True(medals[2].activeSelf);
    }
}
