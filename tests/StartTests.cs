/*
 * Loads a level by console command and checks the running game, then toggles settings and loads
 * and resets worlds, each through GameFixture.Type, which queues the command and runs one frame.
 */
using Xunit;

[Collection("Game")]
public class StartTests
{
    readonly GameFixture fixture;
    public StartTests(GameFixture fixture) => this.fixture = fixture;

    [Fact]
    public void GameStartsOnALevelWithTheHudAndTakesTypedCommands()
    {
        fixture.Type("level square-cave");
        var game = fixture.Game;
        Assert.NotEmpty(game.world.Units);
        Assert.False(game.paused);
        Assert.NotEmpty(game.ui.elements);

        var fog = game.world.Settings.fogOfWar;
        fixture.Type("fog toggle");
        Assert.NotEqual(fog, game.world.Settings.fogOfWar);
        fixture.Type("grid toggle");
        Assert.True(game.world.Settings.renderGrid);
        fixture.Type("logging toggle");
        Assert.True(game.world.Settings.logging);

        var before = game.world;
        fixture.Type("load line-of-fire");
        Assert.NotSame(before, game.world);
        Assert.DoesNotContain(game.world.Units, u => u is Telnobex.Unit.Mothership);
        before = game.world;
        fixture.Type("reset");
        Assert.NotSame(before, game.world);

        // Type returns the parser's error instead of queueing, so an unknown level, an empty line
        // and an unknown command must each give text.
        Assert.NotNull(fixture.Type("level nowhere"));
        Assert.NotNull(fixture.Type(""));
        Assert.NotNull(fixture.Type("dance"));
    }
}
