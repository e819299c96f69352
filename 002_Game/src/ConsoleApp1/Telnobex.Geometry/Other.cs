namespace Telnobex.Geometry
{
  public static class Other
  {
  }
}
