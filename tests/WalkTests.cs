using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WalkTests
{
    [Fact]
    public void WalkingMovesThePlayerAheadAndPlaysAStepOnTheFloor()
    {
        Scene.Build();
        Scene.Run("20 Vertical=1");
        Assert.True(Scene.player.position.z > 3);
        Assert.StartsWith("Wood", Scene.foot.clip.name);
        Assert.True(Scene.foot.plays > 0);
    }
}
