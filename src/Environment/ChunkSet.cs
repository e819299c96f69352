using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Environment
{
    /// The chunk meshes the cave generator builds from (level data, read through the resource manager).
    public static class ChunkSet
    {
        /// the regular chunks, each also used in its turned variants
        public static readonly string[] ChunkNames = { "Chunk-End", "Chunk-Straight", "Chunk-Corner", "Chunk-T", "Chunk-Cross" };

        /// the first chunk of the cave (the player's base): one opening, at the bottom
        public const string ChokeName = "Chunk-Choke";

        /// a chunk from a model: its ground layer, open on a side where the ground reaches that side's middle
        public static DomainTypes.Chunk load(Telnobex.Presentation.DomainTypes.IResourceManager rm, string name)
        {
            // The model is stored in the chunk as well as parsed.
            var model = rm.Model(name);
            // Only the first mesh of the parsed model is used. This throws when parsing yields
            // None or an empty sequence.
            var mesh = SeqModule.Head(OptionModule.GetValue(Telnobex.Geometry.Model3D.parse.Invoke(model))).Item2;
            bool open(double x, double y) => Telnobex.Geometry.Mesh.contains(new Vec(x, y), mesh);
            // Samples each side 0.95 from the centre. The tuple order is (+x, -y, -x, +y) in mesh
            // space, and rotation starts at 0.
            return new DomainTypes.Chunk(Tuple.Create(open(0.95, 0.0), open(0.0, -0.95), open(-0.95, 0.0), open(0.0, 0.95)), mesh, model, 0.0);
        }

        public static DomainTypes.ChunkSet create(Telnobex.Presentation.DomainTypes.IResourceManager rm) =>
            new DomainTypes.ChunkSet(
                SeqModule.ToList(ChunkNames.SelectMany(name => Chunk.allVariants(load(rm, name)))),
                load(rm, ChokeName));
    }
}
