/*
 * Hosts the game in a MonoGame window and forwards each Update and Draw tick to a Telnobex.Game.
 */
using System;
using Microsoft.Xna.Framework;

public static class Program {

    public static void Main() {
        // The using declaration disposes the game once Run returns.
        using var g = new MonoGame();
        g.Run();
    }

    [Serializable]
    public class MonoGame : Microsoft.Xna.Framework.Game {
        public MonoGame() {
            gdm = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize() {
            base.Initialize();
            // The game field stays null until this runs; Update and Draw both rely on it.
            game = new Telnobex.Game(this, this.gdm);
        }

        protected override void Update(GameTime gameTime) {
            game.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {
            game.Draw(gameTime);
        }

        internal GraphicsDeviceManager gdm;
        internal Telnobex.Game game;
    }
}
