using static Telnobex.Common.DomainTypes;
using Microsoft.FSharp.Collections;

namespace StartupCode.Pathfind
{
	/// <summary>
	/// Jump Point Search Plus.
	/// </summary>
	internal static class JPSPlus
	{
		/// <summary>
		/// All of the neighbour offsets.
		/// </summary>
		internal static readonly FSharpList<VecI> Directions;

		internal static int init;

		static JPSPlus()
		{
			// Diagonal offsets come first, then straight ones. This order differs from
			// StartupCode.Environment.Pathfind.Directions.
			Directions = ListModule.OfArray(new[]
			{
				new VecI(-1, -1),
				new VecI(1, -1),
				new VecI(-1, 1),
				new VecI(1, 1),
				new VecI(1, 0),
				new VecI(0, 1),
				new VecI(-1, 0),
				new VecI(0, -1)
			});
		}
	}
}
