using System;
using Microsoft.Xna.Framework;

public static class Program {

    [Serializable]
    public class MonoGame : Microsoft.Xna.Framework.Game {
        protected override void Initialize() {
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
