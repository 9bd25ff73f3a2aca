// Stand-in for XNA 3.1: the graphics device draws nothing, but its draw calls throw as the real
// device does when a count reaches past the array or buffer. Text drawn with a SpriteBatch is the
// screen: at Present, when the frame's strings differ from the last frame's, they are printed.
using N4 = System.Numerics.Vector4;

namespace Microsoft.Xna.Framework.Graphics
{
    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }
    public enum PrimitiveType { LineList = 2, TriangleList = 4 }
    public enum FillMode { WireFrame = 2, Solid }
    public enum TextureAddressMode { Wrap = 1 }
    public enum SurfaceFormat { Single = 1 }

    public struct Viewport
    {
        public int X, Y, Width, Height;

        public float AspectRatio => (float)Width / Height;
        public Rectangle TitleSafeArea => new Rectangle(X + Width / 10, Y + Height / 10, Width * 8 / 10, Height * 8 / 10);

        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            N4 point = new N4((source.X - X) / Width * 2 - 1, 1 - (source.Y - Y) / Height * 2, source.Z, 1);
            point = N4.Transform(point, Matrix.Invert(world * view * projection));
            return new Vector3(point.X, point.Y, point.Z) / point.W;
        }
    }

    public class RenderState
    {
        public FillMode FillMode { get; set; } = FillMode.Solid;
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class VertexStream
    {
        internal VertexBuffer source;

        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) => source = vertexBuffer;
    }

    public class GraphicsDevice
    {
        private List<string> text = new List<string>();
        private List<string> shownText = new List<string>();

        public Viewport Viewport { get; set; } = new Viewport { Width = 1280, Height = 720 };
        public RenderState RenderState { get; } = new RenderState();
        public SamplerState[] SamplerStates { get; } = { new SamplerState() };
        public VertexStream[] Vertices { get; } = { new VertexStream() };
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) =>
            Check(vertexData.Length, vertexOffset, VertexCount(primitiveType, primitiveCount), null, 0, 0);

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount) =>
            Check(vertexData.Length, vertexOffset, numVertices, indexData, indexOffset, VertexCount(primitiveType, primitiveCount));

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) =>
            Check(Vertices[0].source.data.Length, baseVertex + minVertexIndex, numVertices, Indices.data, startIndex, VertexCount(primitiveType, primitiveCount));

        internal static void Check(int vertexCount, int firstVertex, int numVertices, Array indices, int startIndex, int indexCount)
        {
            if (firstVertex < 0 || firstVertex + numVertices > vertexCount)
                throw new InvalidOperationException("The vertex range reaches past the vertex data.");
            if (indices == null) return;
            if (startIndex < 0 || startIndex + indexCount > indices.Length)
                throw new InvalidOperationException("The primitive count reaches past the index data.");
            for (int i = startIndex; i < startIndex + indexCount; i++)
                if (Convert.ToInt32(indices.GetValue(i)) >= numVertices)
                    throw new InvalidOperationException("An index reaches past the vertices drawn.");
        }

        private static int VertexCount(PrimitiveType primitiveType, int primitiveCount) =>
            primitiveType == PrimitiveType.TriangleList ? primitiveCount * 3 : primitiveCount * 2;

        internal void DrawText(string value) => text.Add(value);

        public void Present()
        {
            if (!text.SequenceEqual(shownText))
            {
                foreach (string line in text) Console.WriteLine(line);
                Console.WriteLine();
            }
            shownText = text;
            text = new List<string>();
        }
    }

    public class Texture2D
    {
        public Texture2D(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
    }

    public class RenderTarget2D : IDisposable
    {
        private readonly int width, height;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format) { this.width = width; this.height = height; }

        public Texture2D GetTexture() => new Texture2D(width, height);
        public void Dispose() { }
    }

    public class SpriteFont
    {
        private readonly int characterWidth;

        internal SpriteFont(int lineSpacing, int characterWidth) { LineSpacing = lineSpacing; this.characterWidth = characterWidth; }

        public int LineSpacing { get; }

        /// <summary>
        /// Every character counts as the same fixed width here, where XNA adds up each glyph's own
        /// width and spacing, so measured widths only match for text that XNA would also measure as
        /// evenly spaced.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            return new Vector2(lines.Max(line => line.Length) * characterWidth, lines.Length * LineSpacing);
        }
    }

    public enum SpriteBlendMode { AlphaBlend = 1 }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { SaveState = 1 }
    public enum SpriteEffects { None }

    public class SpriteBatch : IDisposable
    {
        private readonly GraphicsDevice graphicsDevice;

        public SpriteBatch(GraphicsDevice graphicsDevice) { this.graphicsDevice = graphicsDevice; }

        /// <summary>
        /// Begin and End keep no state here, so a Draw or DrawString outside Begin and End is
        /// accepted, where XNA throws an InvalidOperationException.
        /// </summary>
        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Color color) { }

        /// <summary>
        /// Text that is not white is recorded with its colour appended, so a colour change alone
        /// counts as a different screen at Present.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) =>
            graphicsDevice.DrawText(color == Color.White ? text : text + " [" + color + "]");

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) =>
            DrawString(spriteFont, text, position, color);

        public void Dispose() { }
    }

    public struct VertexElement { }

    public class VertexDeclaration : IDisposable
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }

        public void Dispose() { }
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }

        public static readonly VertexElement[] VertexElements = new VertexElement[3];
        public const int SizeInBytes = 32;
    }

    public class VertexBuffer
    {
        internal readonly VertexPositionNormalTexture[] data;

        internal VertexBuffer(VertexPositionNormalTexture[] data) { this.data = data; }

        public int SizeInBytes => data.Length * VertexPositionNormalTexture.SizeInBytes;
        public void GetData<T>(T[] data) => Array.Copy(this.data, data, data.Length);
    }

    public class IndexBuffer
    {
        internal readonly short[] data;

        internal IndexBuffer(short[] data) { this.data = data; }

        public int SizeInBytes => data.Length * sizeof(short);
        public void GetData<T>(T[] data) => Array.Copy(this.data, data, data.Length);
    }
}
