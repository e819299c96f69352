// The game's IResourceManager: textures, fonts, models and sprite sheets by name, each loaded once.
// Textures and fonts are built by Content/Content.mgcb. A model is read at run time from Content/Models/<name>.obj
// (the content builder's model importer cannot run here) into the layout Telnobex.Geometry.Model3D.triangles reads
// back: one mesh, one part, position+normal vertices, 16-bit indices, a BasicEffect. A sprite sheet is
// Content/SpriteSheets/<name>.yaml (texture, spriteWidth, spriteHeight).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VecI = Telnobex.Common.DomainTypes.VecI;

namespace Telnobex.Presentation
{
    public sealed class ResourceManager : DomainTypes.IResourceManager
    {
        readonly ContentManager content;
        readonly GraphicsDevice graphicsDevice;
        readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        public ResourceManager(ContentManager content, GraphicsDevice graphicsDevice)
        {
            this.content = content;
            this.graphicsDevice = graphicsDevice;
        }

        T Cached<T>(string kind, string name, Func<T> load)
        {
            // The kind prefix keeps a texture and a model with the same name apart. If load
            // throws, nothing is cached and the next call retries.
            if (!cache.TryGetValue(kind + name, out var value)) cache[kind + name] = value = load();
            return (T)value;
        }

        string Text(string folder, string name, string extension)
        {
            using var reader = new StreamReader(TitleContainer.OpenStream(Path.Combine(content.RootDirectory, folder, name + extension)));
            return reader.ReadToEnd();
        }

        public Texture2D Texture(string name) => Cached("texture:", name, () => content.Load<Texture2D>(name));

        public SpriteFont Font(string name) => Cached("font:", name, () => content.Load<SpriteFont>(name));

        public Microsoft.Xna.Framework.Graphics.Model Model(string name) => Cached("model:", name, () => BuildModel(name, Text("Models", name, ".obj")));

        // FrameSize: one frame in pixels; Size: the sheet in frames (columns, rows).
        public DomainTypes.SpriteSheet SpriteSheet(string name) => Cached("sheet:", name, () =>
        {
            var results = Legivel.Serialization.Serialization.Deserialize<SpriteSheetInfo>(Text("SpriteSheets", name, ".yaml"));
            var parsed = new Adapters.SpriteSheetParsing.SpriteSheetParser().Invoke(results.Head);
            var texture = Texture(parsed.Item1);
            // Integer division drops partial frames. For example, a 256-wide texture with 64-wide
            // frames gives 4 columns. A zero frame size throws DivideByZeroException.
            return new DomainTypes.SpriteSheet(texture, parsed.Item2, new VecI(texture.Width / parsed.Item2.x, texture.Height / parsed.Item2.y));
        });

        /// Wavefront .obj text (v and f lines; faces as fans) into a Model; the faces, counter-clockwise in the file, are stored clockwise.
        Microsoft.Xna.Framework.Graphics.Model BuildModel(string name, string obj)
        {
            var positions = new List<Vector3>();
            var vertices = new List<PositionNormal>();
            // Splitting on '\n' and dropping '\r' reads both LF and CRLF files.
            foreach (var tokens in obj.Split('\n').Select(line => line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                // Blank lines and every line kind except v and f are ignored.
                if (tokens.Length == 0) continue;
                if (tokens[0] == "v")
                    positions.Add(new Vector3(float.Parse(tokens[1], CultureInfo.InvariantCulture), float.Parse(tokens[2], CultureInfo.InvariantCulture), float.Parse(tokens[3], CultureInfo.InvariantCulture)));
                else if (tokens[0] == "f")
                {
                    // Only the position index before '/' is used. It is 1-based, and its vertex
                    // must appear earlier in the file.
                    var corners = tokens.Skip(1).Select(corner => positions[int.Parse(corner.Split('/')[0], CultureInfo.InvariantCulture) - 1]).ToList();
                    // One flat normal per face, taken from its first three corners. A face with
                    // fewer than three corners throws.
                    var normal = Vector3.Normalize(Vector3.Cross(corners[1] - corners[0], corners[2] - corners[0]));
                    for (var i = 1; i + 1 < corners.Count; i++)
                        vertices.AddRange(new[] { corners[0], corners[i + 1], corners[i] }.Select(p => new PositionNormal { Position = p, Normal = normal }));
                }
            }
            var vertexBuffer = new VertexBuffer(graphicsDevice, PositionNormal.VertexDeclaration, vertices.Count, BufferUsage.None);
            vertexBuffer.SetData(vertices.ToArray());
            // Vertices are not shared, so each vertex gets its own index. 16-bit indices address
            // at most 65,536 vertices.
            var indexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.SixteenBits, vertices.Count, BufferUsage.None);
            indexBuffer.SetData(Enumerable.Range(0, vertices.Count).Select(i => (short)i).ToArray());
#pragma warning disable CS0618 // ModelMeshPart() is obsolete, yet the public way to build a part
            // Every three vertices make one triangle.
            var part = new ModelMeshPart { VertexBuffer = vertexBuffer, IndexBuffer = indexBuffer, NumVertices = vertices.Count, PrimitiveCount = vertices.Count / 3 };
#pragma warning restore CS0618
            var bone = new ModelBone { Name = name, Index = 0, Transform = Matrix.Identity };
            // The sphere covers every declared position, including ones no face uses.
            var mesh = new ModelMesh(graphicsDevice, new List<ModelMeshPart> { part }) { Name = name, ParentBone = bone, BoundingSphere = BoundingSphere.CreateFromPoints(positions) };
            bone.AddMesh(mesh);
            part.Effect = new BasicEffect(graphicsDevice); // once the mesh exists: this also fills mesh.Effects
            return new Microsoft.Xna.Framework.Graphics.Model(graphicsDevice, new List<ModelBone> { bone }, new List<ModelMesh> { mesh }) { Root = bone };
        }

        /// A 24-byte vertex, position then normal (MonoGame has no VertexPositionNormal).
        struct PositionNormal : IVertexType
        {
            public Vector3 Position;
            public Vector3 Normal;

            /// <summary>
            /// Normal starts at byte 12 because a Vector3 takes 12 bytes.
            /// </summary>
            public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0));

            VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;
        }
    }
}
