// Stand-in for XNA 3.1: effects keep their parameter values by name (a parameter or technique is
// made on first use); beginning, ending and committing have nothing to do. Models hold one mesh.
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectParameter
    {
        public object Value { get; private set; }

        public void SetValue(object value) => Value = value;
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public List<EffectPass> Passes { get; } = new List<EffectPass> { new EffectPass() };
    }

    public class EffectCollection<T> where T : new()
    {
        private readonly Dictionary<string, T> items = new Dictionary<string, T>();

        /// <summary>
        /// In this stub, a name the effect lacks gets a new, empty entry. XNA's parameter and
        /// technique collections give null for such a name.
        /// </summary>
        public T this[string name] => items.TryGetValue(name, out T item) ? item : items[name] = new T();
    }

    public class EffectPool { }

    public class Effect : IDisposable
    {
        internal Effect() { }
        protected Effect(GraphicsDevice graphicsDevice, Effect cloneSource) { GraphicsDevice = graphicsDevice; }

        public GraphicsDevice GraphicsDevice { get; }
        public EffectCollection<EffectParameter> Parameters { get; } = new EffectCollection<EffectParameter>();
        public EffectCollection<EffectTechnique> Techniques { get; } = new EffectCollection<EffectTechnique>();
        public EffectTechnique CurrentTechnique { get; set; } = new EffectTechnique();

        public void Begin() { }
        public void End() { }
        public void CommitChanges() { }
        public void Dispose() { }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice graphicsDevice, EffectPool effectPool) : base(graphicsDevice, null) { }

        /// <summary>
        /// In this stub, these properties can only be set; XNA's BasicEffect can also read them
        /// back.
        /// </summary>
        public Matrix World { set => Parameters["World"].SetValue(value); }
        public Matrix View { set => Parameters["View"].SetValue(value); }
        public Matrix Projection { set => Parameters["Projection"].SetValue(value); }
        public Texture2D Texture { set => Parameters["BasicTexture"].SetValue(value); }
        public bool TextureEnabled { set => Parameters["TextureEnabled"].SetValue(value); }
        public bool PreferPerPixelLighting { set => Parameters["PreferPerPixelLighting"].SetValue(value); }

        /// <summary>
        /// In this stub, this only sets a LightingEnabled value, while XNA's EnableDefaultLighting
        /// also sets up three directional lights.
        /// </summary>
        public void EnableDefaultLighting() => Parameters["LightingEnabled"].SetValue(true);
    }

    public class ModelMeshPart
    {
        public VertexDeclaration VertexDeclaration { get; internal set; }
        public int StreamOffset { get; internal set; }
        public int VertexStride { get; internal set; }
        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int StartIndex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
        public Effect Effect { get; internal set; }
    }

    public class ModelMesh
    {
        public List<ModelMeshPart> MeshParts { get; } = new List<ModelMeshPart>();
        public List<Effect> Effects { get; } = new List<Effect>();
        public VertexBuffer VertexBuffer { get; internal set; }
        public IndexBuffer IndexBuffer { get; internal set; }

        /// <summary>
        /// Unlike XNA, which draws each part with its effect, this only hands the vertex count and
        /// each part's vertex and index ranges to GraphicsDevice.Check.
        /// </summary>
        public void Draw()
        {
            foreach (ModelMeshPart part in MeshParts)
                GraphicsDevice.Check(VertexBuffer.data.Length, part.BaseVertex, part.NumVertices, IndexBuffer.data, part.StartIndex, part.PrimitiveCount * 3);
        }
    }

    public class Model
    {
        // Read from its asset file: the vertex count and each vertex's position, normal and texture
        // coordinate, the index count and the indices, then the Tag as another object or null.
        internal Model(ContentReader input)
        {
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[input.ReadInt32()];
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] = new VertexPositionNormalTexture(
                    new Vector3(input.ReadSingle(), input.ReadSingle(), input.ReadSingle()),
                    new Vector3(input.ReadSingle(), input.ReadSingle(), input.ReadSingle()),
                    new Vector2(input.ReadSingle(), input.ReadSingle()));
            short[] indices = new short[input.ReadInt32()];
            for (int i = 0; i < indices.Length; i++) indices[i] = (short)input.ReadInt32();

            ModelMesh mesh = new ModelMesh { VertexBuffer = new VertexBuffer(vertices), IndexBuffer = new IndexBuffer(indices) };
            ModelMeshPart part = new ModelMeshPart
            {
                VertexDeclaration = new VertexDeclaration(null, VertexPositionNormalTexture.VertexElements),
                VertexStride = VertexPositionNormalTexture.SizeInBytes,
                NumVertices = vertices.Length,
                PrimitiveCount = indices.Length / 3,
                Effect = new Effect(),
            };
            mesh.MeshParts.Add(part);
            mesh.Effects.Add(part.Effect);
            Meshes.Add(mesh);
            Tag = input.ReadObject<object>();
        }

        public List<ModelMesh> Meshes { get; } = new List<ModelMesh>();
        public object Tag { get; set; }
    }
}
