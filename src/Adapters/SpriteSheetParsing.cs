/*
 * Turns a YAML deserialization result of sprite sheet info into its texture name and per-sprite
 * size, and throws when the parse failed.
 */
namespace Adapters;

using System;
using Legivel.Serialization;
using Microsoft.FSharp.Core;
using Telnobex.Presentation;
using VecI = Telnobex.Common.DomainTypes.VecI;

internal static class SpriteSheetParsing
{
	[Serializable]
	internal sealed class SpriteSheetParser : FSharpFunc<DeserializeResult<SpriteSheetInfo>, Tuple<string, VecI>>
	{
		internal SpriteSheetParser()
		{
		}

		public override Tuple<string, VecI> Invoke(DeserializeResult<SpriteSheetInfo> result)
		{
			// An Error result raises a plain Exception carrying the error's text; any other result
			// is cast to Success.
			if (result is DeserializeResult<SpriteSheetInfo>.Error error)
				throw new Exception(error.Item.ToString());

			var success = (DeserializeResult<SpriteSheetInfo>.Success)result;
			SpriteSheetInfo info = success.Item.Data;
			return new Tuple<string, VecI>(info.texture, new VecI(info.spriteWidth, info.spriteHeight));
		}
	}
}
