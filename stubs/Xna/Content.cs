// Stand-in for XNA 3.1: content is read from text files beside the program, named as the asset
// with ".txt" added. The first token names the reader: Texture2D, SpriteFont, Effect, Model, or the
// full name of one of the project's ContentTypeReader<T> subclasses.
using System.Globalization;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        private readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        /// <summary>
        /// This stub ignores the service provider, whereas XNA's ContentManager keeps it as
        /// ServiceProvider so that readers can get services.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider) { }

        public T Load<T>(string assetName)
        {
            if (assets.TryGetValue(assetName, out object asset)) return (T)asset;
            string path = Path.Combine(AppContext.BaseDirectory, assetName.Replace('\\', '/') + ".txt");
            if (!File.Exists(path)) throw new ContentLoadException("The asset file " + path + " does not exist.");
            T result = new ContentReader(File.ReadAllText(path)).ReadObject<T>();
            assets[assetName] = result;
            return result;
        }
    }

    public class ContentReader
    {
        private readonly Queue<string> tokens;

        internal ContentReader(string text) { tokens = new Queue<string>(text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }

        public string ReadString() => tokens.Dequeue();
        public int ReadInt32() => int.Parse(ReadString(), CultureInfo.InvariantCulture);
        public float ReadSingle() => float.Parse(ReadString(), CultureInfo.InvariantCulture);

        public T ReadObject<T>()
        {
            string reader = ReadString();
            switch (reader)
            {
                case "null": return default;
                case "Texture2D": return (T)(object)new Texture2D(ReadInt32(), ReadInt32());
                case "SpriteFont": return (T)(object)new SpriteFont(ReadInt32(), ReadInt32());
                case "Effect": return (T)(object)new Effect();
                case "Model": return (T)(object)new Model(this);
            }
            // The token is looked up as a type name in every loaded assembly, so it must be a full
            // name; an unknown name throws ContentLoadException.
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(reader)).FirstOrDefault(found => found != null)
                ?? throw new ContentLoadException("No content reader is named " + reader + ".");
            return (T)((ContentTypeReader)Activator.CreateInstance(type)).Read(this);
        }
    }

    public abstract class ContentTypeReader
    {
        internal abstract object Read(ContentReader input);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        internal override object Read(ContentReader input) => Read(input, default);
        protected internal abstract T Read(ContentReader input, T existingInstance);
    }
}
