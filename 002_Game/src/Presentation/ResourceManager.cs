// The game's IResourceManager: textures, fonts, models and sprite sheets by name, each loaded once.
//
// Content layout (Content/, the ContentManager's RootDirectory at run time):
//   Texture(name), Font(name)   <name>.xnb, built by Content/Content.mgcb        (e.g. "UI/Border", "Fonts/UI")
//   Model(name)                 Models/<name>.obj, a Wavefront text file copied to the output
//                               (the content builder's model importer cannot run here)
//   SpriteSheet(name)           SpriteSheets/<name>.yaml: texture, spriteWidth, spriteHeight
//
// A model is built the way Telnobex.Geometry.Model3D.triangles reads it back: one ModelMesh with
// one ModelMeshPart holding position+normal vertices (24 bytes; MonoGame has no VertexPositionNormal,
// so the struct is below) and 16-bit indices (readable buffers),
// and a BasicEffect. The .obj faces (counter-clockwise seen from +Z, as Wavefront files are) are
// stored clockwise, MonoGame's front face; their order is kept, so the first height in the file
// stays the first group Model3D.parse finds (the ground).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VecI = Telnobex.Common.DomainTypes.VecI;

namespace Telnobex.Presentation
{
    public sealed class ResourceManager : DomainTypes.IResourceManager, IDisposable
    {
        public const string ModelFolder = "Models";
        public const string SpriteSheetFolder = "SpriteSheets";

        private readonly ContentManager content;
        private GraphicsDevice graphicsDevice;

        private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        private readonly Dictionary<string, SpriteFont> fonts = new Dictionary<string, SpriteFont>();
        private readonly Dictionary<string, Microsoft.Xna.Framework.Graphics.Model> models = new Dictionary<string, Microsoft.Xna.Framework.Graphics.Model>();
        private readonly Dictionary<string, DomainTypes.SpriteSheet> spriteSheets = new Dictionary<string, DomainTypes.SpriteSheet>();

        /// <summary>Models get their GraphicsDevice from the content manager's services when the first one is read.</summary>
        public ResourceManager(ContentManager content)
            : this(content, null)
        {
        }

        public ResourceManager(ContentManager content, GraphicsDevice graphicsDevice)
        {
            this.content = content ?? throw new ArgumentNullException(nameof(content));
            this.graphicsDevice = graphicsDevice;
        }

        public Texture2D Texture(string name)
        {
            if (!textures.TryGetValue(name, out var texture))
            {
                texture = content.Load<Texture2D>(name);
                textures[name] = texture;
            }
            return texture;
        }

        public SpriteFont Font(string name)
        {
            if (!fonts.TryGetValue(name, out var font))
            {
                font = content.Load<SpriteFont>(name);
                fonts[name] = font;
            }
            return font;
        }

        public Microsoft.Xna.Framework.Graphics.Model Model(string name)
        {
            if (!models.TryGetValue(name, out var model))
            {
                string path = AssetPath(ModelFolder, name, ".obj");
                model = BuildModel(Device(), name, ReadText(path), path);
                models[name] = model;
            }
            return model;
        }

        public DomainTypes.SpriteSheet SpriteSheet(string name)
        {
            if (!spriteSheets.TryGetValue(name, out var sheet))
            {
                string path = AssetPath(SpriteSheetFolder, name, ".yaml");
                FSharpList<Legivel.Serialization.DeserializeResult<SpriteSheetInfo>> results =
                    Legivel.Serialization.Serialization.Deserialize<SpriteSheetInfo>(ReadText(path));
                if (results.IsEmpty)
                    throw new InvalidDataException(path + ": no sprite-sheet descriptor");

                Tuple<string, VecI> parsed = new Adapters.SpriteSheetParsing.SpriteSheetParser().Invoke(results.Head);
                string textureName = parsed.Item1;
                VecI frameSize = parsed.Item2;
                if (frameSize.x <= 0 || frameSize.y <= 0)
                    throw new InvalidDataException(path + ": spriteWidth and spriteHeight must be positive");

                Texture2D texture = Texture(textureName);
                // FrameSize: one frame in pixels; Size: the sheet in frames (columns, rows).
                var frames = new VecI(texture.Width / frameSize.x, texture.Height / frameSize.y);
                sheet = new DomainTypes.SpriteSheet(texture, frameSize, frames);
                spriteSheets[name] = sheet;
            }
            return sheet;
        }

        /// <summary>Disposes the models' buffers and effects (textures and fonts belong to the ContentManager).</summary>
        public void Dispose()
        {
            foreach (var model in models.Values)
            {
                foreach (var mesh in model.Meshes)
                {
                    foreach (var part in mesh.MeshParts)
                    {
                        part.VertexBuffer?.Dispose();
                        part.IndexBuffer?.Dispose();
                        part.Effect?.Dispose();
                    }
                }
            }
            models.Clear();
        }

        private GraphicsDevice Device()
        {
            if (graphicsDevice == null)
            {
                var service = content.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                graphicsDevice = service?.GraphicsDevice
                    ?? throw new InvalidOperationException("ResourceManager.Model needs a GraphicsDevice: none is registered with the content manager's services yet");
            }
            return graphicsDevice;
        }

        private string AssetPath(string folder, string name, string extension) =>
            Path.Combine(content.RootDirectory, folder, name + extension);

        // Same lookup as ContentManager: a rooted path is a file, a relative one is read through TitleContainer.
        private static string ReadText(string path)
        {
            using (Stream stream = Path.IsPathRooted(path) ? File.OpenRead(path) : TitleContainer.OpenStream(path))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>Builds a Model from Wavefront .obj text: v, vn and f lines (f: v, v/vt, v//vn or v/vt/vn; polygons as fans); other lines are ignored.</summary>
        public static Microsoft.Xna.Framework.Graphics.Model BuildModel(GraphicsDevice graphicsDevice, string name, string objText, string source)
        {
            var positions = new List<Vector3>();
            var normals = new List<Vector3>();
            var vertices = new List<PositionNormal>();
            var vertexIds = new Dictionary<(int, int), int>();
            var indices = new List<short>();

            string[] lines = objText.Split('\n');
            for (int lineNumber = 1; lineNumber <= lines.Length; lineNumber++)
            {
                string line = lines[lineNumber - 1];
                int comment = line.IndexOf('#');
                if (comment >= 0)
                    line = line.Substring(0, comment);
                string[] tokens = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0)
                    continue;

                string where = source + ":" + lineNumber;
                switch (tokens[0])
                {
                    case "v":
                        positions.Add(ReadVector(tokens, where));
                        break;
                    case "vn":
                        normals.Add(ReadVector(tokens, where));
                        break;
                    case "f":
                        if (tokens.Length < 4)
                            throw new InvalidDataException(where + ": a face needs at least three corners");
                        var corners = new (int position, int normal)[tokens.Length - 1];
                        for (int i = 1; i < tokens.Length; i++)
                            corners[i - 1] = ReadCorner(tokens[i], positions.Count, normals.Count, where);

                        Vector3 p0 = positions[corners[0].position];
                        Vector3 faceNormal = Vector3.Cross(positions[corners[1].position] - p0, positions[corners[2].position] - p0);
                        faceNormal = faceNormal == Vector3.Zero ? Vector3.UnitZ : Vector3.Normalize(faceNormal);

                        int VertexId((int position, int normal) corner)
                        {
                            if (!vertexIds.TryGetValue(corner, out int id))
                            {
                                Vector3 normal = corner.normal >= 0 ? normals[corner.normal] : faceNormal;
                                id = vertices.Count;
                                if (id > short.MaxValue)
                                    throw new InvalidDataException(where + ": more than " + (short.MaxValue + 1) + " vertices (16-bit indices)");
                                vertices.Add(new PositionNormal(positions[corner.position], normal));
                                vertexIds[corner] = id;
                            }
                            return id;
                        }

                        // fan (0, i, i+1), counter-clockwise in the file, stored clockwise
                        for (int i = 1; i + 1 < corners.Length; i++)
                        {
                            indices.Add((short)VertexId(corners[0]));
                            indices.Add((short)VertexId(corners[i + 1]));
                            indices.Add((short)VertexId(corners[i]));
                        }
                        break;
                    default:
                        break; // o, g, s, vt, usemtl, mtllib, ...
                }
            }

            if (indices.Count == 0)
                throw new InvalidDataException(source + ": the model has no faces");

            var vertexBuffer = new VertexBuffer(graphicsDevice, PositionNormal.VertexDeclaration, vertices.Count, BufferUsage.None);
            vertexBuffer.SetData(vertices.ToArray());
            var indexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.SixteenBits, indices.Count, BufferUsage.None);
            indexBuffer.SetData(indices.ToArray());

#pragma warning disable CS0618 // ModelMeshPart() is marked obsolete, but it is the public way to build a part
            var part = new ModelMeshPart
#pragma warning restore CS0618
            {
                VertexBuffer = vertexBuffer,
                IndexBuffer = indexBuffer,
                VertexOffset = 0,
                StartIndex = 0,
                NumVertices = vertices.Count,
                PrimitiveCount = indices.Count / 3,
            };

            var bone = new ModelBone { Name = name, Index = 0, Transform = Matrix.Identity };
            var mesh = new ModelMesh(graphicsDevice, new List<ModelMeshPart> { part })
            {
                Name = name,
                ParentBone = bone,
                BoundingSphere = BoundingSphere.CreateFromPoints(positions),
            };
            bone.AddMesh(mesh);
            part.Effect = new BasicEffect(graphicsDevice); // after the ModelMesh exists: this also fills mesh.Effects

            return new Microsoft.Xna.Framework.Graphics.Model(graphicsDevice, new List<ModelBone> { bone }, new List<ModelMesh> { mesh })
            {
                Root = bone,
            };
        }

        /// <summary>A 24-byte vertex, position then normal (MonoGame has no VertexPositionNormal): what Model3D.triangles reads.</summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct PositionNormal : IVertexType
        {
            public Vector3 Position;
            public Vector3 Normal;

            public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0));

            public PositionNormal(Vector3 position, Vector3 normal)
            {
                Position = position;
                Normal = normal;
            }

            VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;
        }

        private static Vector3 ReadVector(string[] tokens, string where)
        {
            if (tokens.Length < 4)
                throw new InvalidDataException(where + ": '" + tokens[0] + "' needs three numbers");
            return new Vector3(ReadFloat(tokens[1], where), ReadFloat(tokens[2], where), ReadFloat(tokens[3], where));
        }

        private static float ReadFloat(string token, string where)
        {
            if (!float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                throw new InvalidDataException(where + ": '" + token + "' is not a number");
            return value;
        }

        // "v", "v/vt", "v//vn" or "v/vt/vn"; 1-based, negative = counted back from the last one read.
        private static (int position, int normal) ReadCorner(string token, int positionCount, int normalCount, string where)
        {
            string[] parts = token.Split('/');
            int position = ReadReference(parts[0], positionCount, "vertex", where);
            int normal = parts.Length >= 3 && parts[2].Length > 0 ? ReadReference(parts[2], normalCount, "normal", where) : -1;
            return (position, normal);
        }

        private static int ReadReference(string token, int count, string what, string where)
        {
            if (!int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) || number == 0)
                throw new InvalidDataException(where + ": bad " + what + " reference '" + token + "'");
            int index = number > 0 ? number - 1 : count + number;
            if (index < 0 || index >= count)
                throw new InvalidDataException(where + ": " + what + " " + number + " is not defined");
            return index;
        }
    }
}
