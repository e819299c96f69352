using System;
using Xunit;

// One real game for every test that needs a GraphicsDevice (run under Xvfb): MonoGame allows one at a time.
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

public sealed class GameFixture : IDisposable
{
    /// <summary>
    /// All tests in the "Game" collection share this one program, because MonoGame allows only one
    /// GraphicsDevice at a time.
    /// </summary>
    public readonly global::Program.MonoGame Program = new global::Program.MonoGame();

    public GameFixture() => Program.RunOneFrame();

    public Telnobex.Game Game => Program.game;

    /// A typed command, the way the console's reader thread takes a line: parsed, then queued (or its error returned).
    public string Type(string line)
    {
        var parsed = Telnobex.Internal.parseConsoleCommand(line);
        if (parsed.IsError) return parsed.ErrorValue;
        Game.console.enqueue(parsed.ResultValue);
        // The queued command is taken in this frame. Null means the line parsed.
        Program.RunOneFrame();
        return null;
    }

    public void Step(int frames)
    {
        for (var i = 0; i < frames; i++) Program.RunOneFrame();
    }

    public void Dispose() => Program.Dispose();
}
