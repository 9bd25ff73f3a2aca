// Stand-in for XNA 3.1: the game loop, its components and services. One frame a tick: the keyboard
// takes its line, the game updates by TargetElapsedTime, draws and presents.
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public GameTime() { }
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime) { TotalGameTime = totalGameTime; ElapsedGameTime = elapsedGameTime; }

        public TimeSpan TotalGameTime { get; }
        public TimeSpan ElapsedGameTime { get; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider) => services.Add(type, provider);
        public object GetService(Type type) => services.TryGetValue(type, out object service) ? service : null;
    }

    /// <summary>
    /// In this stub, this is a plain collection, so a component added after Initialize is never
    /// initialized. XNA's Game initializes components that are added while it runs.
    /// </summary>
    public class GameComponentCollection : Collection<GameComponent> { }

    public class GameComponent : IDisposable
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; }
        public bool Enabled { get; set; } = true;

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }

        public bool Visible { get; set; } = true;
        public GraphicsDevice GraphicsDevice => Game.GraphicsDevice;

        public override void Initialize()
        {
            base.Initialize();
            if (GraphicsDevice != null) LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        public virtual void Draw(GameTime gameTime) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) UnloadContent();
            base.Dispose(disposing);
        }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game game;

        public GraphicsDeviceManager(Game game) { this.game = game; game.graphicsDeviceManager = this; }

        internal void CreateDevice() => game.GraphicsDevice = new GraphicsDevice();
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphicsDeviceManager;
        private bool exiting;
        private GameTime gameTime = new GameTime();

        public Game() { Content = new ContentManager(Services); }

        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public GameServiceContainer Services { get; } = new GameServiceContainer();
        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }
        public bool IsFixedTimeStep { get; set; } = true;
        public TimeSpan TargetElapsedTime { get; set; } = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        public void Run()
        {
            graphicsDeviceManager?.CreateDevice();
            Keyboard.Start(Console.In);
            Initialize();
            Stopwatch clock = Stopwatch.StartNew();
            while (!exiting)
            {
                Tick();
                TimeSpan wait = gameTime.TotalGameTime - clock.Elapsed;
                if (IsFixedTimeStep && wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
        }

        public void Tick()
        {
            Keyboard.NextFrame(!IsFixedTimeStep);
            gameTime = new GameTime(gameTime.TotalGameTime + TargetElapsedTime, TargetElapsedTime);
            Update(gameTime);
            Draw(gameTime);
            GraphicsDevice?.Present();
        }

        public void Exit() => exiting = true;

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components.ToArray()) component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Components update in list order here, whereas XNA orders them by UpdateOrder.
            foreach (GameComponent component in Components.ToArray())
                if (component.Enabled) component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Drawing also follows list order in this stub, whereas XNA uses DrawOrder.
            foreach (GameComponent component in Components.ToArray())
                if (component is DrawableGameComponent drawable && drawable.Visible) drawable.Draw(gameTime);
        }

        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) foreach (GameComponent component in Components) component.Dispose();
        }
    }
}
