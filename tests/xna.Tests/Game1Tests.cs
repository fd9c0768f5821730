/*
 * Runs one frame of the game, then reads its back buffer and checks the first, middle and last
 * pixels are CornflowerBlue.
 */
using Microsoft.Xna.Framework;
using Xunit;

public class Game1Tests
{
    [Fact]
    public void OneFrameClearsTheWindow()
    {
        using var game = new Project1.Game1();
        game.RunOneFrame();
        var graphics = game.GraphicsDevice;
        var pixels = new Color[graphics.PresentationParameters.BackBufferWidth * graphics.PresentationParameters.BackBufferHeight];
        graphics.GetBackBufferData(pixels);
        Assert.All(new[] { pixels[0], pixels[pixels.Length / 2], pixels[pixels.Length - 1] }, p => Assert.Equal(Color.CornflowerBlue, p));
    }
}
