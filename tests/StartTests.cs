/*
 * Starts the Game scene and checks its first state: ten ground bricks, the lowest in the start
 * palette's first colour, and a brick flying in from far off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartFillsTheGroundAndFliesInTheFirstBrick()
    {
        TestHost.Start();
        Brick[] bricks = Object.FindObjectsOfType<Brick>();
        Brick[] ground = bricks.Where(b => b.groundBrick).OrderBy(b => b.transform.position.y).ToArray();
        // The highest brick that is not ground is the one moving.
        Brick moving = bricks.Where(b => !b.groundBrick).OrderBy(b => b.transform.position.y).Last();
        ColorPalette start = BrickManager.Instance.colorPaletteScreen.StartColorPalette;

        Assert.Equal(10, ground.Length);
        Assert.Equal(start.colors[0], ground[0].SpriteRenderer.color);
        Assert.True(Mathf.Abs(moving.transform.position.x) > 5f);

        string screen = TestHost.Run("wait 2.5", "screen");

        // After 2.5 s the brick swings within half of movingDistance, plus 0.01, and the first
        // tutorial line shows.
        Assert.True(Mathf.Abs(moving.transform.position.x) <= BrickManager.Instance.movingDistance / 2f + 0.01f);
        Assert.Contains("text MessageText: " + BrickManager.Instance.entranceTutorialText[0], screen);
    }
}
