/*
 * Checks that the shared game's resource manager caches textures and loads fonts and sprite
 * sheets, and that every level chunk model parses into flat layers.
 */
using System.Linq;
using Xunit;

[Collection("Game")]
public class ResourceTests
{
    readonly GameFixture fixture;
    public ResourceTests(GameFixture fixture) => this.fixture = fixture;

    [Fact]
    public void TheGamesResourceManagerLoadsEachKindOfAssetAndTheLevelMeshesParse()
    {
        var rm = fixture.Game.resourceManager;
        // Two loads of one name must give the same object.
        Assert.Same(rm.Texture("Worker"), rm.Texture("Worker"));
        Assert.True(rm.Font("Fonts/UI").MeasureString("Menu").X > 0);
        var explosion = rm.SpriteSheet("Explosion");
        // The sheet's texture width equals frame width times frames across, and it holds more than
        // one frame.
        Assert.Equal(explosion.Texture.Width, explosion.FrameSize.x * explosion.Size.x);
        Assert.True(explosion.Size.x * explosion.Size.y > 1);

        // Every chunk, the choke chunk and Test-Corner must parse to layers whose first layer is
        // not empty.
        var names = Telnobex.Environment.ChunkSet.ChunkNames.Append(Telnobex.Environment.ChunkSet.ChokeName).Append("Test-Corner");
        foreach (var name in names)
        {
            var layers = Telnobex.Geometry.Model3D.parse.Invoke(rm.Model(name));
            Assert.NotNull(layers);
            Assert.NotEmpty(layers.Value.First().Item2);
        }
    }
}
