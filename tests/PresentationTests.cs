/*
 * Checks the palette's hex parsing without a device, then drives the shared game's renderer,
 * window resize and minimap through the real GraphicsDevice. RendererTests joins the Game
 * collection, so it shares one GameFixture with the other game tests and loads its levels by typed
 * console commands.
 */
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework;
using Telnobex.UI;
using Xunit;
using static Telnobex.Geometry.DomainTypes;
using P = Telnobex.Presentation.DomainTypes;
using VecI = Telnobex.Common.DomainTypes.VecI;

public class PresentationTests
{
    [Fact]
    public void PaletteColoursParseFromHexWithAndWithoutAlpha()
    {
        // enemy must equal (220, 50, 47) with alpha 255, and eight digits give all four channels
        // in order: 01, 02, 03, 04.
        Assert.Equal(new Color(220, 50, 47, 255), Telnobex.Presentation.Color.enemy);
        Assert.Equal(new Color(1, 2, 3, 4), Telnobex.Presentation.Color.color("01020304"));
        // Four digits fit neither form; Assert.Throws matches the type exactly, so the error must
        // be System.Exception itself.
        Assert.Throws<System.Exception>(() => Telnobex.Presentation.Color.color("0102"));
    }
}

[Collection("Game")]
public class RendererTests
{
    readonly GameFixture fixture;
    public RendererTests(GameFixture fixture) => this.fixture = fixture;

    [Fact]
    public void EndDrawsEveryCollectedInstructionOnceAndEmptiesTheLists()
    {
        // Loads the test-corner level, whose map model supplies the floor triangle drawn below.
        fixture.Type("level test-corner");
        var r = fixture.Game.renderer;
        // Between Begin and End each draw call only collects an instruction; End draws them.
        r.Begin(fixture.Game.world.HumanPlayer.Camera);
        r.Draw(new P.Sprite(P.SpriteTarget.NewScreen((new VecI(5, 5), new VecI(4, 4))), 0, Color.White, 0.5f, P.SpriteImage.WhiteSquare));
        r.DrawFog(new P.Sprite(P.SpriteTarget.NewWorld((vec(0, 0), vec(4, 4))), 0, Color.White, 0.59f, P.SpriteImage.WhiteSquare));
        r.Draw(new P.Text("hi", P.SpriteTarget.NewScreen((new VecI(5, 5), new VecI(50, 50))), fixture.Game.ui.font, Color.White, 0.9f, 1f));
        r.Draw(new P.Path(Color.Cyan, ListModule.OfArray(new[] { vec(0, 0), vec(10, 0), vec(10, 10) }), 1f));
        r.Draw(new P.ScreenPath(Color.White, ListModule.OfArray(new[] { new VecI(0, 0), new VecI(5, 5) }), 1f));
        r.DrawMinimap(new VecI(1, 1), new VecI(0, 0), 0.75f, Color.Red);
        var model = fixture.Game.world.Map.model;
        // A box of ±100000 around the origin takes the first triangle of the map model.
        var floor = Telnobex.Geometry.QuadTree.find(vec(-1e5, -1e5), vec(1e5, 1e5), model).First();
        r.Draw(0.1f, floor.Item1, floor.Item2, floor.Item3, Color.White);
        r.End();
        // sprite + fog sprite + text + two world segments + one screen segment + minimap pixel + model
        Assert.Equal(8, r.RenderInstructionCount);
        // End must leave every collection empty, including each layer's third item, and
        // minimapDrawTarget null, so the next frame starts from nothing.
        Assert.Empty(r.sprites); Assert.Empty(r.fogSprites); Assert.Empty(r.texts); Assert.Empty(r.paths); Assert.Empty(r.screenPaths); Assert.Empty(r.minimapPixels);
        Assert.All(r.layers, l => Assert.Empty(l.Item3));
        Assert.Null(r.minimapDrawTarget);
    }

    [Fact]
    public void WindowResizeRebuildsTheFullScreenTargets()
    {
        var game = fixture.Game;
        // The old resolution is restored in finally because the fixture is shared and the other
        // tests expect the original size.
        var old = game.resolution();
        try
        {
            game.setResolution(new VecI(640, 400));
            // One frame lets the game rebuild its targets for 640 by 400 before they are checked.
            fixture.Step(1);
            Assert.Equal(new VecI(640, 400), game.resolution());
            Assert.Equal((640, 400), (game.renderer.fogLayer.Width, game.renderer.fogLayer.Height));
            Assert.NotEmpty(game.renderer.layers); // the floor models' layer
            // Every layer's render target must match the new size, like the fog layer.
            Assert.All(game.renderer.layers, l => Assert.Equal((640, 400), (l.Item2.Width, l.Item2.Height)));
        }
        finally { game.setResolution(old); fixture.Step(1); }
    }

    [Fact]
    public void MinimapClickMovesTheCameraThroughTheUi()
    {
        fixture.Type("level square-cave");
        var game = fixture.Game;
        var res = game.resolution();
        // the minimap element: (3, 417), 180 x 180 in the 800 x 600 UI; click its centre
        var click = Element.toDisplayPos(res, new VecI(3 + 90, 417 + 90));
        var down = DomainTypes.Event.NewButtonDown(DomainTypes.ButtonPress.Left, SetModule.Empty<DomainTypes.ButtonModifier>(), click);
        // The UI root must turn the click into exactly one action, which game.handle then applies.
        var actions = Root.handle(down, res, game.ui).ToList();
        Assert.Single(actions);
        game.handle(actions[0]);
        var size = Telnobex.Environment.WorldMap.size.Invoke(game.world.Map);
        var cam = game.world.HumanPlayer.Camera.Offset;
        // The camera offset must land within 2% of the map's middle on both axes.
        Assert.InRange(cam.xComponent, size.xComponent * 0.48, size.xComponent * 0.52);
        Assert.InRange(cam.yComponent, size.yComponent * 0.48, size.yComponent * 0.52);
    }
}
