/*
 * Holds a sprite-sheet descriptor read from YAML: the texture name and one sprite's width and
 * height, each set once in the constructor and read-only afterwards.
 */
namespace Telnobex.Presentation
{
  /// <summary>The YAML sprite-sheet descriptor read by Adapters.SpriteSheetParsing.SpriteSheetParser.</summary>
  public sealed class SpriteSheetInfo
  {
    public SpriteSheetInfo(string texture, int spriteWidth, int spriteHeight)
    {
      this.texture = texture;
      this.spriteWidth = spriteWidth;
      this.spriteHeight = spriteHeight;
    }

    public string texture { get; }
    public int spriteWidth { get; }
    public int spriteHeight { get; }
  }
}
