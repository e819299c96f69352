// The tests drive the game through its own members (Program.MonoGame.game, Telnobex.Game.console, ui, world).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Telnobex.Tests")]
