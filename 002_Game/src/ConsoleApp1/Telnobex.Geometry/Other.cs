namespace Telnobex.Geometry
{
  public static partial class Other
  {
  }
}
