using Microsoft.Xna.Framework;
using Xunit;

public class PresentationTests
{
    [Fact]
    public void PaletteColoursParseFromHexWithAndWithoutAlpha()
    {
        Assert.Equal(new Color(220, 50, 47, 255), Telnobex.Presentation.Color.enemy);
        Assert.Equal(new Color(1, 2, 3, 4), Telnobex.Presentation.Color.color("01020304"));
        Assert.Throws<System.Exception>(() => Telnobex.Presentation.Color.color("0102"));
    }
}
